using System.Linq;
using FairyGUI;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static int Page(string path) => Example.Game.Find(path).asCom.GetController("c1").selectedIndex;

    /// <summary>Waits for the hint's animation, then taps the tutorial overlay.</summary>
    static void Tap(Example.Game game)
    {
        game.Wait(1.5f);
        Assert.Equal("ok", game.Run("click Guide/NewGuide").Split('\n')[1]);
    }

    [Fact]
    public void TutorialRunsFromTheFirstStartToTheEndOfItsHomeTour()
    {
        string log = World.Log(() =>
        {
            var game = World.Boot();
            game.Wait(0.5f);
            Assert.Equal(6, Page("Guide/NewGuide"));
            game.Run("click Guide/NewGuide");
            game.Run("touch FightUI/joystick");
            game.Wait(2.5f);
            Assert.Equal(2, Page("Guide/NewGuide"));
            Assert.Equal(0f, Time.timeScale);
            Tap(game);
            Tap(game);
            Assert.True(Drive.Until(game, () => Time.timeScale == 1));

            // The first point: drive in, stop, and all 50 passengers board.
            GameObject first = Drive.Points().Single();
            Assert.True(Drive.To(game, () => first, 0.2f));
            Assert.True(Drive.Until(game, () => first == null));
            Assert.Equal(50, Drive.MyCar.GetComponent<PeopleNum>().num);

            // The second point: the first boarding brings the rival.
            GameObject second = Drive.Points().Single();
            Assert.True(Drive.To(game, () => second, 0.2f));
            Assert.True(Drive.Until(game, () => GameObject.FindWithTag("Enemy") != null, 5));
            Tap(game);
            Tap(game);
            Assert.True(Drive.Until(game, () => Time.timeScale == 1));

            // Boarding goes on at the second point and the extra one, until none is left.
            Assert.True(Drive.Until(game, () =>
            {
                GameObject point = Drive.Points().FirstOrDefault();
                if (point != null && Vector3.Distance(point.transform.position, Drive.MyCar.transform.position) > 0.3f)
                    Drive.To(game, () => point, 0.2f, 3);
                return Time.timeScale == 0 && Page("Guide/NewGuide") == 5;
            }, 120));
            Tap(game);
            Assert.True(Drive.Until(game, () => Time.timeScale == 1));

            // Two hits on the rival bring the police.
            int hits = 0;
            EventManager.GetInstance.AddEventListener("hit", data => hits++);
            GameObject rival = GameObject.FindWithTag("Enemy");
            Assert.True(Drive.Until(game, () =>
            {
                Drive.To(game, () => rival, 0.05f, 1);
                return GameObject.FindWithTag("Cop") != null;
            }, 120));
            Assert.True(hits >= 2);
            Tap(game);
            Tap(game);
            Assert.True(Drive.Until(game, () => Example.Game.Find("FightUI/n102").visible));
            Tap(game);

            // The countdown ends the race with the results.
            Assert.Equal("10", Example.Game.Find("FightUI/n102").text);
            Assert.True(Drive.Until(game, () => Example.Game.Find("ResultUI") != null, 12));
            Assert.Equal(2, Example.Game.Find("ResultUI/rankList").asCom.children.Count);
            Assert.True(UserManager.GetInstance().getExp() > 0);

            // Back home, the tutorial points at the name, the garage and the leaderboard.
            game.Wait(3);
            game.Run("click ResultUI/backHome");
            Assert.NotNull(Example.Game.Find("LoginUI"));
            Assert.Equal(5, Page("Guide/NewGuide"));
            game.Run("type LoginUI/nameTf 张三");
            Assert.Equal(Example.Game.Find("LoginUI/skinUI").x + 90, Example.Game.Find("Guide/NewGuide/ope2").x);
            Tap(game);
            Assert.Equal(Example.Game.Find("LoginUI/n81").x + 90, Example.Game.Find("Guide/NewGuide/ope2").x);
            Tap(game);
            Assert.Null(Example.Game.Find("Guide/NewGuide"));
            Assert.Equal(0, PlayerPrefs.GetInt("isNewGuide", 1));

            // No timer goes on reading the emptied points, the police car or the closed HUD.
            game.Wait(1);
        });
        Assert.DoesNotContain("ERROR", log);
    }
}
