/*
 * Checks the game's rules outside the race track through its singletons and saved PlayerPrefs:
 * skin tasks, experience levels, the home screen's typed name and daily sign-in, the race HUD's
 * direction arrows and the results screen. Each test starts from World.Boot or World.PastTutorial,
 * so singletons and prefs begin empty or just past the tutorial. A later World.Boot(false) keeps
 * the saved prefs, as a relaunch would. Race and FinishRace chain together: FinishRace starts a
 * race, sets the player's record and every car's passenger count, then dispatches GameOver and
 * runs one frame so ResultUI exists.
 */
using System;
using System.Linq;
using FairyGUI;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

/// <summary>The rules kept off the race track: the player's record, the home screen's name and
/// sign-in, the HUD's arrows and the results.</summary>
public class RuleTests
{
    [Fact]
    public void TasksMarkSkinsNewUntilTheGarageIsSeen()
    {
        World.Boot();
        var user = UserManager.GetInstance();
        // Skin entries are "id,state" strings. The asserts show state 0 before the task is met, 1
        // once it is met, and 2 after resetNewSkin; hasNewSkin turns true only on a 1. Here four
        // games leave skin 2 at 0 and the fifth sets it to 1.
        for (int i = 0; i < 4; i++) user.setTotalGame();
        Assert.Equal("2,0", user.isNewSkins[1]);
        Assert.False(user.hasNewSkin());
        user.setTotalGame();
        Assert.Equal("2,1", user.isNewSkins[1]);
        Assert.True(user.hasNewSkin());

        // 599 falls one short of what skin 3 needs. 600 sets skin 3 but leaves skin 4 at 0, and
        // 900 then sets skin 4.
        user.setMaxPeople(599);
        Assert.Equal("3,0", user.isNewSkins[2]);
        user.setMaxPeople(600);
        Assert.Equal("3,1", user.isNewSkins[2]);
        Assert.Equal("4,0", user.isNewSkins[3]);
        user.setMaxPeople(900);
        Assert.Equal("4,1", user.isNewSkins[3]);

        // Two firsts leave skin 5 at 0 and the third sets it.
        user.setTotalFirst();
        user.setTotalFirst();
        Assert.Equal("5,0", user.isNewSkins[4]);
        user.setTotalFirst();
        Assert.Equal("5,1", user.isNewSkins[4]);

        user.resetNewSkin();
        Assert.False(user.hasNewSkin());
        Assert.Equal(new[] { "2,2", "3,2", "4,2", "5,2" }, user.isNewSkins.Skip(1).Take(4));
        // resetNewSkin also saves the list to the "isNewSkin" pref, joined by '|'. Skin 1's entry
        // stays at state 0 because no task here touches it.
        Assert.Equal("1,0|2,2|3,2|4,2|5,2", string.Join("|", PlayerPrefs.GetString("isNewSkin").Split('|').Take(5)));
        // A seen skin is not marked new again by the next task count.
        user.setTotalGame();
        Assert.Equal("2,2", user.isNewSkins[1]);
    }

    [Fact]
    public void ExperienceMovesTheLevelUpAndDownBetweenZeroAndFour()
    {
        World.Boot();
        var user = UserManager.GetInstance();
        // From level 0, 299 exp stays below the step. Adding 11 makes 310, which becomes level 1
        // with 10 left, so the level 0 step is 300.
        user.addExp(299);
        Assert.Equal((0, 299), (user.getLevel(), user.getExp()));
        user.addExp(11);
        Assert.Equal((1, 10), (user.getLevel(), user.getExp()));
        Assert.Equal((1, 10), (PlayerPrefs.GetInt("levels"), PlayerPrefs.GetInt("exp")));

        // A loss can cross back down: 10 - 30 becomes level 0 with 300 + 10 - 30 = 280.
        user.addExp(-30);
        Assert.Equal((0, 280), (user.getLevel(), user.getExp()));
        Assert.Equal((0, 280), (PlayerPrefs.GetInt("levels"), PlayerPrefs.GetInt("exp")));
        // A loss larger than the stored exp still leaves the level at 0, never below.
        user.addExp(-300);
        Assert.Equal(0, user.getLevel());

        // Six addLevel calls stop at 4, and 5000 exp at level 4 adds no level either, in memory or
        // in the "levels" pref.
        for (int i = 0; i < 6; i++) user.addLevel();
        Assert.Equal(4, user.getLevel());
        user.setExp(0);
        user.addExp(5000);
        Assert.Equal(4, user.getLevel());
        Assert.Equal(4, PlayerPrefs.GetInt("levels"));
    }

    [Fact]
    public void TypedNamesAreMaskedDefaultedOrKept()
    {
        // In these cases the first two strings become six asterisks, an empty name becomes the
        // default, and the others are kept as typed. Each result must match in the field, in
        // UserManager and in the "name" pref.
        var game = World.PastTutorial();
        var field = Example.Game.Find("LoginUI/nameTf");
        (string typed, string kept)[] cases =
        {
            ("笨蛋", "******"),
            ("笨蛋123", "******"),
            ("我是笨蛋啊", "我是笨蛋啊"),
            ("", "勤劳的司机"),
            ("Bob", "Bob"),
        };
        foreach (var (typed, kept) in cases)
        {
            // game.Run's reply ends in "ok" when the command went through.
            Assert.EndsWith("ok", game.Run("type LoginUI/nameTf " + typed));
            Assert.Equal(kept, field.text);
            Assert.Equal(kept, UserManager.GetInstance().getName());
            Assert.Equal(kept, PlayerPrefs.GetString("name"));
        }
    }

    [Fact]
    public void SameDayComparesTheDateOnly()
    {
        World.PastTutorial();
        var login = UIManager.GetInstance().GetLogin();
        // Only the calendar date counts: different times match, and the UTC/Local pair matches
        // without any conversion of its Kind. A different day, month or year fails.
        Assert.True(login.IsSameDay(new DateTime(2024, 5, 1, 0, 0, 1), new DateTime(2024, 5, 1, 23, 59, 59)));
        Assert.True(login.IsSameDay(new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc), new DateTime(2024, 5, 1, 3, 0, 0, DateTimeKind.Local)));
        Assert.False(login.IsSameDay(new DateTime(2024, 5, 1), new DateTime(2024, 5, 2)));
        Assert.False(login.IsSameDay(new DateTime(2024, 5, 1), new DateTime(2024, 6, 1)));
        Assert.False(login.IsSameDay(new DateTime(2024, 5, 1), new DateTime(2023, 5, 1)));
    }

    /// <summary>
    /// PastTutorial clears the prefs, so these two keys are the only sign-in state before
    /// Boot(false) reads them. isSign 0 leaves today's reward unclaimed, which shows n162.
    /// </summary>
    static Example.Game BootSigned(int signNum)
    {
        World.PastTutorial();
        PlayerPrefs.SetInt("SignNum", signNum);
        PlayerPrefs.SetInt("isSign", 0);
        return World.Boot(false);
    }

    [Fact]
    public void SigningInGivesTheDaysRewardOncePerDay()
    {
        // With SignNum 2, claiming unlocks and equips skin index 10 ("11,999"), saves it, and
        // raises SignNum to 3. n162 then hides and n163 shows.
        var game = BootSigned(2);
        Assert.True(Example.Game.Find("LoginUI/n162").visible);
        Assert.EndsWith("ok", game.Run("click LoginUI/n170"));
        Assert.EndsWith("ok", game.Run("click LoginUI/n162"));
        var user = UserManager.GetInstance();
        Assert.Equal(10, user.currentSkin);
        Assert.Equal("11,999", user.skins[10]);
        Assert.Equal(10, PlayerPrefs.GetInt("currentSkin"));
        Assert.Equal(3, PlayerPrefs.GetInt("SignNum"));
        Assert.False(Example.Game.Find("LoginUI/n162").visible);
        Assert.True(Example.Game.Find("LoginUI/n163").visible);

        // A relaunch with the same prefs still counts as signed, so no second reward is given and
        // the skin stays equipped.
        World.Boot(false);
        Assert.False(Example.Game.Find("LoginUI/n162").visible);
        Assert.True(Example.Game.Find("LoginUI/n163").visible);
        Assert.Equal(10, UserManager.GetInstance().currentSkin);

        // With SignNum 4 the reward is 500 coins on a fresh record, and the equipped skin stays 0.
        game = BootSigned(4);
        game.Run("click LoginUI/n170");
        game.Run("click LoginUI/n162");
        Assert.Equal(500, UserManager.GetInstance().coin);
        Assert.Equal(500, PlayerPrefs.GetInt("coin"));
        Assert.Equal(0, UserManager.GetInstance().currentSkin);
    }

    /// <summary>A race started from game's home screen, or from a new player's past the tutorial.</summary>
    internal static Example.Game Race(Example.Game game = null)
    {
        // A given game is reused, so FinishRace can race on a game that was already booted with
        // kept prefs.
        game ??= World.PastTutorial();
        game.Run("click LoginUI/playBtn");
        // Four seconds of game time pass before the player's car, MyCar, is expected to exist.
        game.Wait(4);
        Assert.NotNull(GameObject.Find("MyCar"));
        return game;
    }

    [Fact]
    public void ArrowPageFollowsItsNumber()
    {
        Race();
        var hud = UIManager.GetInstance().getFight().mainView;
        // Pairs of number and controller page from the constructor: 100→4, 7→1, 0→0, -1→2.
        foreach (var (num, page) in new[] { (100, 4), (7, 1), (0, 0), (-1, 2) })
            Assert.Equal(page, new ObjArrow(new GameObject("t"), hud, 0, "x", num).arrow.GetController("c1").selectedIndex);
    }

    [Fact]
    public void ArrowShowsItsIconOnlyWhileTheTargetIsOffScreen()
    {
        var game = Race();
        var target = new GameObject("t");
        // A target placed on the player's car counts as on screen. One frame at 30 fps is enough
        // for the arrow to update.
        target.transform.position = GameObject.Find("MyCar").transform.position;
        var arrow = new ObjArrow(target, UIManager.GetInstance().getFight().mainView, 0, "x", 0);
        game.Wait(1 / 30f);
        Assert.False(arrow.arrow.GetChild("icon").visible);
        Assert.True(arrow.isScreen);

        // Moving 100 units in x and z takes the target off screen and shows the icon. Moving it
        // back hides the icon again.
        target.transform.position += new Vector3(100, 0, 100);
        game.Wait(1 / 30f);
        Assert.True(arrow.arrow.GetChild("icon").visible);
        Assert.False(arrow.isScreen);

        target.transform.position -= new Vector3(100, 0, 100);
        game.Wait(1 / 30f);
        Assert.False(arrow.arrow.GetChild("icon").visible);
    }

    [Fact]
    public void OffScreenArrowsStackInTheirCornersSlots()
    {
        var game = World.PastTutorial();
        var arrows = ObjArrowManager.GetInstance();
        var first = (GComponent)UIPackage.CreateObject("UI_CrazyBus", "DirectionGuide");
        var second = (GComponent)UIPackage.CreateObject("UI_CrazyBus", "DirectionGuide");

        // A point outside the corner is applied at once. The corner point (10,10) is replaced by
        // the first slot at (43,49), reached by a tween that has finished within 0.4 seconds.
        arrows.ResetPoint(first, 30, 40);
        Assert.Equal((30f, 40f), (first.x, first.y));
        arrows.ResetPoint(first, 10, 10);
        game.Wait(0.4f);
        Assert.Equal((43f, 49f), (first.x, first.y));

        second.SetXY(5, 5);
        // A second arrow in the same corner takes the next slot, 100 lower, at (43,149).
        arrows.ResetPoint(second, 20, 20);
        game.Wait(0.4f);
        Assert.Equal((43f, 149f), (second.x, second.y));

        // Removing the first arrow frees the top slot, so the second moves up on its next
        // ResetPoint.
        arrows.RemoveItem(first);
        arrows.ResetPoint(second, 20, 20);
        game.Wait(0.4f);
        Assert.Equal((43f, 49f), (second.x, second.y));

        // Outside the corners an arrow goes to its own place and leaves the corner's slot.
        arrows.ResetPoint(second, 300, 500);
        game.Wait(0.4f);
        Assert.Equal((300f, 500f), (second.x, second.y));
        // The second arrow has left the corner, so the first gets the top slot again.
        arrows.ResetPoint(first, 10, 10);
        game.Wait(0.4f);
        Assert.Equal((43f, 49f), (first.x, first.y));
    }

    /// <summary>A race ended with the player at place (1 to 6) carrying people passengers; the race
    /// starts from game when it is given.</summary>
    static void FinishRace(int level, int exp, int point, int place, float people, Example.Game game = null)
    {
        // Without a game, Race boots through PastTutorial, which clears prefs, so level, exp,
        // point and coins start from zero and the asserted coins are this race's payout.
        Race(game);
        var user = UserManager.GetInstance();
        for (int i = 0; i < level; i++) user.addLevel();
        user.setExp(exp);
        user.setPoint(point);
        GameObject.Find("MyCar").GetComponent<PeopleNum>().num = people;
        var rivals = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < rivals.Length; i++)
            rivals[i].GetComponent<PeopleNum>().num = i < place - 1 ? people + 10 + i : people - 10 - i;
        // GameOver is dispatched directly instead of waiting out the race. One frame then builds
        // ResultUI.
        EventManager.GetInstance.DispatchEvent("GameOver");
        Host.Frame(1 / 30f);
        Assert.NotNull(Example.Game.Find("ResultUI"));
    }

    [Fact]
    public void ResultsPayExperienceAndCoinsByPlaceAndKeepTheBestCount()
    {
        var user = () => UserManager.GetInstance();
        // First place at level 0 gives +30 exp (100→130) and 300 coins, and the 60 passengers
        // become the best count.
        FinishRace(level: 0, exp: 100, point: 0, place: 1, people: 60);
        Assert.Equal((0, 130, 300), (user().getLevel(), user().getExp(), user().coin));
        Assert.Equal(60, user().getPoint());

        // 290 + 30 = 320 crosses the 300 step to level 1 with 20 left. 50 passengers does not beat
        // 60, so the best count stays.
        FinishRace(level: 0, exp: 290, point: 60, place: 1, people: 50);
        Assert.Equal((1, 20), (user().getLevel(), user().getExp()));
        Assert.Equal(60, user().getPoint());

        // Place 5 at level 1 gives +5 exp and 50 coins. Place 2 at level 2 gives +10 and 150.
        // Place 4 at level 3 gives -15 and 50. Place 3 at level 4 gives -20 and 100.
        FinishRace(level: 1, exp: 100, point: 0, place: 5, people: 40);
        Assert.Equal((1, 105, 50), (user().getLevel(), user().getExp(), user().coin));

        FinishRace(level: 2, exp: 100, point: 0, place: 2, people: 40);
        Assert.Equal((2, 110, 150), (user().getLevel(), user().getExp(), user().coin));

        FinishRace(level: 3, exp: 100, point: 0, place: 4, people: 40);
        Assert.Equal((3, 85, 50), (user().getLevel(), user().getExp(), user().coin));

        // Tying the best count of 40 keeps it and shows the lishizuigao2 effect. 41 then beats it
        // and shows lishizuigao1.
        FinishRace(level: 4, exp: 100, point: 40, place: 3, people: 40);
        Assert.Equal((4, 80, 100), (user().getLevel(), user().getExp(), user().coin));
        Assert.Equal(40, user().getPoint());
        Assert.Contains("lishizuigao2", ((GGraph)Example.Game.Find("ResultUI/effect2")).nativeObject.wrapTarget.name);

        FinishRace(level: 4, exp: 100, point: 40, place: 3, people: 41);
        Assert.Equal(41, user().getPoint());
        Assert.Contains("lishizuigao1", ((GGraph)Example.Game.Find("ResultUI/effect2")).nativeObject.wrapTarget.name);

        // The next day's first start begins the day's passenger count again.
        PlayerPrefs.SetString("lastLoginData", "20000101");
        // Boot(false) keeps the stored best of 41 but reads the old lastLoginData, so the result
        // text shows the day's count of 30.
        FinishRace(level: 4, exp: 100, point: 41, place: 3, people: 30, World.Boot(false));
        Assert.Contains("]30[", Example.Game.Find("ResultUI/n60").text);
    }
}
