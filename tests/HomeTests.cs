/*
 * These tests cover the home screen: the LoginUI node texts and controller indices, the settings,
 * renaming, the daily sign-in, the leaderboard, the garage and the start button. Each test drives
 * the game through Example.Game commands such as click, type and wait. It then checks the UI tree
 * alongside singletons like UserManager, AudioManager and InitGame, or PlayerPrefs values. Many
 * tests change a value and call World.Boot(false) again, then check that the change is still
 * visible. What carries across that second boot lives in PlayerPrefs and the static singletons,
 * not in the local variables.
 */
using System.Linq;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

public class HomeTests
{
    [Fact]
    public void HomeScreenShowsNameLevelExperienceAndCoins()
    {
        // Opens from the resources with nothing missing: no script error is printed.
        Assert.DoesNotContain("ERROR", World.Log(() => World.PastTutorial().Wait(1.2f)));
        // The field is compared with whatever name UserManager holds, so the check does not depend
        // on the profile's starting name.
        Assert.Equal(UserManager.GetInstance().getName(), Example.Game.Find("LoginUI/nameTf").text);
        // A fresh profile has 0 experience out of the 300 that level 0 needs;
        // ProfileIsKeptBetweenLaunches traces the same threshold.
        Assert.Equal("0/300", Example.Game.Find("LoginUI/expTxt").text);
        Assert.Equal("0", Example.Game.Find("LoginUI/n166").text);
        Assert.Equal(0, Example.Game.Find("LoginUI/icon").asCom.GetController("c1").selectedIndex);
    }

    [Fact]
    public void TopLevelPlayersHomeScreenOpensWhole()
    {
        World.PastTutorial();
        // Both keys are written before the next boot so that the home screen is built from them;
        // at level 4 the expected threshold is 999999.
        PlayerPrefs.SetInt("levels", 4);
        PlayerPrefs.SetInt("exp", 120);
        var game = World.Boot(false);
        Assert.Equal("120/999999", Example.Game.Find("LoginUI/expTxt").text);
        Assert.Equal(4, Example.Game.Find("LoginUI/title").asCom.GetController("c1").selectedIndex);
        // The rest of uiComplete ran: the settings buttons got their listeners.
        game.Run("click LoginUI/setBtn");
        Assert.Equal(1, Example.Game.Find("LoginUI/setView").asCom.GetController("c1").selectedIndex);
    }

    [Fact]
    public void SoundAndVibrationSettingsFlipAndAreRememberedOnTheNextLaunch()
    {
        var game = World.PastTutorial();
        game.Run("click LoginUI/setBtn");
        game.Run("click LoginUI/setView/soundBtn");
        game.Run("click LoginUI/setView/ShakeBtn");
        // With vibration switched off isShake is false, and with sound off playHit adds nothing to
        // AudioSource.played.
        Assert.False(AudioManager.instance.isShake);
        AudioManager.instance.playHit();
        Assert.Empty(AudioSource.played);

        // After the relaunch, the same two checks plus the selected buttons show that both toggles
        // were read back rather than reset.
        World.Boot(false);
        Assert.True(Example.Game.Find("LoginUI/setView/soundBtn").asButton.selected);
        Assert.True(Example.Game.Find("LoginUI/setView/ShakeBtn").asButton.selected);
        Assert.False(AudioManager.instance.isShake);
        AudioManager.instance.playHit();
        Assert.Empty(AudioSource.played);
    }

    [Fact]
    public void RenameMasksABannedWordAndFillsAnEmptyName()
    {
        var game = World.PastTutorial();
        // The typed name is stored as six asterisks in UserManager, whatever the length of the
        // typed text.
        game.Run("type LoginUI/nameTf 笨蛋");
        Assert.Equal("******", UserManager.GetInstance().getName());
        // A type command with no text leaves the name empty, and the field is then filled with the
        // default name.
        game.Run("type LoginUI/nameTf");
        Assert.Equal("勤劳的司机", Example.Game.Find("LoginUI/nameTf").text);
        game.Run("type LoginUI/nameTf 快乐司机");
        World.Boot(false);
        Assert.Equal("快乐司机", Example.Game.Find("LoginUI/nameTf").text);
    }

    [Fact]
    public void DailySignInOpensByItselfGivesTheDaysRewardOnceADay()
    {
        var game = World.PastTutorial();
        // Controller c4 is still 0 straight after entering home and becomes 1 within 1.1 s, so the
        // sign-in panel opens on a delay rather than at once.
        Assert.Equal(0, Example.Game.Find("LoginUI").asCom.GetController("c4").selectedIndex);
        game.Wait(1.1f);
        Assert.Equal(1, Example.Game.Find("LoginUI").asCom.GetController("c4").selectedIndex);
        // Claiming the day's reward adds 100 coins, labels the reward x100, shows the coin graphic
        // and switches n177 off and node 1 on.
        game.Run("click LoginUI/n162");
        Assert.Equal(100, UserManager.GetInstance().coin);
        Assert.Equal("x100", Example.Game.Find("LoginUI/n189").text);
        Assert.Equal("jingbi3(Clone)", Example.Game.Find("LoginUI/n91").asGraph.nativeObject.wrapTarget.name);
        Assert.False(Example.Game.Find("LoginUI/n177").visible);
        Assert.True(Example.Game.Find("LoginUI/1").visible);

        // Booting again on the same day and waiting the same 1.1 s leaves c4 at 0, and the claim
        // button stays hidden.
        World.Boot(false).Wait(1.1f);
        Assert.Equal(0, Example.Game.Find("LoginUI").asCom.GetController("c4").selectedIndex);
        Assert.False(Example.Game.Find("LoginUI/n162").visible);
    }

    [Fact]
    public void LeaderboardListsTheRankServersEntriesWithThePlayersPlace()
    {
        World.PastTutorial();
        // Before any entry for this device exists, the player's place reads "--".
        Assert.Equal("--", Example.Game.Find("LoginUI/n201/numTf").text);
        HttpNet.instance.SendMes("甲", "other", 2, 300, "p");
        // The player's entry is sent under the device id from AndroidManager.GetImei with 120, the
        // other under a different id with 300. The other ranks first, which puts the player second
        // with 120 shown on row 1.
        HttpNet.instance.SendMes("我", AndroidManager.GetImei(), 1, 120, "p");
        World.Boot(false).Run("click LoginUI/n81");
        Assert.Equal(2, Example.Game.Find("LoginUI").asCom.GetController("c4").selectedIndex);
        Assert.Equal("2", Example.Game.Find("LoginUI/n201/numTf").text);
        Assert.Equal("甲", Example.Game.Find("LoginUI/n190/0/nameTf").text);
        Assert.Equal("120", Example.Game.Find("LoginUI/n190/1/num").text);
        Assert.Equal(0, Example.Game.Find("LoginUI/n190/1").asCom.GetController("c1").selectedIndex);
    }

    [Fact]
    public void GarageEquipsClaimsAndTriesSkins()
    {
        var game = World.PastTutorial();
        // Unlocking skin 3 and counting five finished games sets up the equip and claim buttons
        // that the rest of the test presses.
        UserManager.GetInstance().unlockSkin(3);
        for (int i = 0; i < 5; i++) UserManager.GetInstance().setTotalGame();
        game.Run("click LoginUI/skinUI");
        // The garage list holds 13 skin rows, and row index equals skin number, as the clicks on
        // rows 3, 1 and 12 rely on.
        Assert.Equal(13, Example.Game.Find("SkinUI/list").asCom.children.Count);
        game.Run("click SkinUI/list/3/useBtn");
        Assert.Equal(3, UserManager.GetInstance().currentSkin);
        Assert.Equal(3, Example.Game.Find("SkinUI/list/3").asCom.GetController("c1").selectedIndex);

        // Claiming skin 1 closes the garage, stores "2,999" as its entry in skins, and shows the
        // skin's name in n189 on the home screen.
        game.Run("click SkinUI/list/1/getBtn");
        Assert.Null(Example.Game.Find("SkinUI"));
        Assert.Equal("2,999", UserManager.GetInstance().skins[1]);
        Assert.Equal("一道绿光", Example.Game.Find("LoginUI/n189").text);
        Assert.False(Example.Game.Find("LoginUI/n93").visible);

        game.Run("click LoginUI/skinUI");
        // Trying skin 12 stores it under currentTry and shows n93; the ljjs button then sets isTry
        // to 1 and opens matchmaking.
        game.Run("click SkinUI/list/12/tryBtn");
        Assert.Equal(12, PlayerPrefs.GetInt("currentTry"));
        Assert.True(Example.Game.Find("LoginUI/n93").visible);
        game.Run("click LoginUI/ljjs");
        Assert.Equal(1, PlayerPrefs.GetInt("isTry"));
        Assert.NotNull(Example.Game.Find("MatchUI"));
    }

    [Fact]
    public void StartOpensTheTutorialFirstAndMatchmakingAfterwardsWithTheFields()
    {
        // World.Boot() without false shows the tutorial after 0.2 s instead of the home screen;
        // after PastTutorial the play button opens MatchUI.
        var game = World.Boot();
        game.Wait(0.2f);
        Assert.NotNull(Example.Game.Find("Guide/NewGuide"));
        Assert.Null(Example.Game.Find("LoginUI"));

        game = World.PastTutorial();
        // The number typed into per1 reaches InitGame.per1 only when play is pressed.
        game.Run("type LoginUI/per1 7");
        game.Run("click LoginUI/playBtn");
        Assert.Equal(7, InitGame.per1);
        Assert.NotNull(Example.Game.Find("MatchUI"));
        Assert.Null(Example.Game.Find("Guide"));
    }

    [Fact]
    public void ProfileIsKeptBetweenLaunches()
    {
        World.PastTutorial();
        var user = UserManager.GetInstance();
        user.AddCoin(250);
        // 310 experience at level 0 spends 300 on the level-up and leaves 10, so the home screen
        // reads "10/400", 400 being level 1's threshold.
        user.addExp(310);
        user.setPoint(77);
        World.Boot(false);
        user = UserManager.GetInstance();
        Assert.Equal(250, user.coin);
        Assert.Equal(1, user.getLevel());
        Assert.Equal(10, user.getExp());
        Assert.Equal(77, user.getPoint());
        Assert.Equal("10/400", Example.Game.Find("LoginUI/expTxt").text);
        Assert.Equal("250", Example.Game.Find("LoginUI/n166").text);

        // A start on a third day completes the login task, and the garage shows its badge.
        Assert.False(Example.Game.Find("LoginUI/red2").visible);
        // A login count of 2 and a last-login value from an earlier day make the next boot a
        // third-day login. This turns entry 5 of isNewSkins into "6,1" and shows the garage badge
        // red2.
        PlayerPrefs.SetInt("totalLogin", 2);
        PlayerPrefs.SetString("lastLoginData", "20000101");
        World.Boot(false);
        Assert.Equal("6,1", UserManager.GetInstance().isNewSkins[5]);
        Assert.True(Example.Game.Find("LoginUI/red2").visible);
    }

    [Fact]
    public void FpsOverlayShowsTheFrameRateOfEachHalfSecond()
    {
        var game = World.PastTutorial();
        var watch = System.Diagnostics.Stopwatch.StartNew();
        int frames = 0;
        // Frames are stepped for 0.6 s of real time, with a short sleep each time so that
        // wall-clock time truly passes between frames.
        while (watch.Elapsed.TotalSeconds < 0.6)
        {
            game.Wait(Example.Game.FrameTime);
            frames++;
            System.Threading.Thread.Sleep(10);
        }
        // One more frame lets the overlay post its reading, which is the single GUILayout label.
        game.Wait(Example.Game.FrameTime);
        float fps = float.Parse(GUILayout.labels.Single().Trim(), System.Globalization.CultureInfo.InvariantCulture);
        // The reading must lie between 0.6 and 1.5 times the measured rate; for example, 40 frames
        // give 66.7 per second and accept 40 to 100.
        Assert.InRange(fps, frames / 0.6f * 0.6f, frames / 0.6f * 1.5f);
    }

    [Fact]
    public void EventListenersMayRemoveThemselvesAndAddOthersWhileTheEventRuns()
    {
        World.Boot();
        var events = EventManager.GetInstance;
        var calls = new System.Collections.Generic.List<string>();
        System.Action<object> late = data => calls.Add("late");
        System.Action<object> once = null;
        once = data =>
        {
            calls.Add("once " + data);
            // Removing itself and adding late happens while "e" is being dispatched.
            events.RemoveEventListener("e", once);
            events.AddEventListener("e", late);
        };
        events.AddEventListener("e", once);
        events.AddEventListener("e", data => calls.Add("always"));
        events.DispatchEvent("e", 1);
        events.DispatchEvent("e");
        // The first dispatch calls once and always but not the just-added late. The second calls
        // always and then late, which was appended after always.
        Assert.Equal(new[] { "once 1", "always", "always", "late" }, calls);
    }
}
