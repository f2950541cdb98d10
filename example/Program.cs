using System;

namespace Example
{
    /// <summary>
    /// Starts the game and reads one command a line from standard input until "quit" or the end:
    /// wait SECONDS, click PATH, type PATH TEXT, touch PATH, drag PATH DX DY, release PATH, show,
    /// quit. A PATH names UI objects from the top, as LoginUI/setView/soundBtn. The game's log
    /// goes to standard error.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var game = Game.Start();
            Console.WriteLine("CrazyBus started. Commands: wait SECONDS | click PATH | type PATH TEXT | touch PATH | drag PATH DX DY | release PATH | show | quit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                string output = game.Run(line);
                if (output != null) Console.WriteLine(output);
            }
        }
    }
}
