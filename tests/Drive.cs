using System;
using System.Linq;
using Game.CrazyBus.Scripts;
using UnityEngine;

/// <summary>
/// Steers the player's bus with the joystick, as a player reading the screen would: a drag by the
/// difference of the two places on the example's screen-aligned map.
/// </summary>
public static class Drive
{
    public static GameObject MyCar => GameObject.Find("MyCar");

    public static GameObject[] Points() => UnityEngine.Object.FindObjectsOfType<Shop>().Select(s => s.gameObject).ToArray();

    /// <summary>Runs the game until the condition holds, at most seconds long.</summary>
    public static bool Until(Example.Game game, Func<bool> condition, float seconds = 30)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f) game.Wait(0.1f);
        return condition();
    }

    /// <summary>Drives toward target until within distance or until the time runs out, then lets go.</summary>
    public static bool To(Example.Game game, Func<GameObject> target, float distance, float seconds = 20)
    {
        game.Run("touch FightUI/joystick");
        for (float t = 0; t < seconds; t += 0.1f)
        {
            GameObject goal = target();
            if (goal == null) break;
            Vector3 d = goal.transform.position - MyCar.transform.position;
            d.y = 0;
            if (d.magnitude < distance) break;
            Vector2 drag = Example.Game.Map(goal.transform.position) - Example.Game.Map(MyCar.transform.position);
            game.Run(FormattableString.Invariant($"drag FightUI/joystick {drag.x:0} {drag.y:0}"));
            game.Wait(0.1f);
        }
        game.Run("release FightUI/joystick");
        GameObject end = target();
        return end != null && Vector3.Distance(end.transform.position, MyCar.transform.position) < distance + 0.2f;
    }
}
