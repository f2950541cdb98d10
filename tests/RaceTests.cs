/*
 * These tests play whole rounds through the UI. Matchmaking is sampled every 0.1 s with
 * Drive.Until, which records each new slot count and the head icons, and the test then checks the
 * cars in the scene. The full-race test waits through the 60 s countdown to the results and
 * replays once. It ends a second race by dispatching GameOver itself, then returns home and checks
 * the counters and the leaderboard.
 */
using System.Linq;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

public class RaceTests
{
    [Fact]
    public void MatchmakingFillsFiveSlotsOneAtATimeThenStartsTheRace()
    {
        var game = World.PastTutorial();
        game.Run("click LoginUI/playBtn");
        var match = Example.Game.Find("MatchUI").asCom;
        Assert.InRange(InitGame.fightBuff, 1, 5);
        // The match icon's controller index is fightBuff minus one, so buffs 1 to 5 map to indices
        // 0 to 4.
        Assert.Equal(InitGame.fightBuff - 1, match.GetChild("icon").asCom.GetController("c1").selectedIndex);
        var counts = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> heads = null;
        Assert.True(Drive.Until(game, () =>
        {
            if (match.isDisposed) return true;
            if (counts.LastOrDefault() != match.GetChild("num").text) counts.Add(match.GetChild("num").text);
            // The five rivals' head urls are read while the sixth count is shown, before MatchUI
            // is disposed.
            if (counts.Count == 6) heads = Enumerable.Range(1, 5).Select(i => match.GetChild("icon" + i).asLoader.url).ToList();
            return false;
        }, 5));
        Assert.Equal(new[] { "1/6已就位", "2/6已就位", "3/6已就位", "4/6已就位", "5/6已就位", "6/6已就位" }, counts);
        Assert.Equal(5, heads.Distinct().Count());
        Assert.All(heads, url => Assert.Contains(url, FightUI.headIcons));

        Assert.NotNull(GameObject.Find("MyCar"));
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Assert.NotNull(GameObject.FindWithTag("Cop"));
        // carList plus one comes to seven, the same number as the player, five rivals and the
        // police car found above.
        Assert.Equal(7, UIManager.GetInstance().getFight().carList.Count + 1);
    }

    [Fact]
    public void RaceRunsToTheCountdownsEndThenReplayAndHomeWithTheLeaderboard()
    {
        var game = World.PastTutorial();
        game.Run("click LoginUI/playBtn");
        Assert.True(Drive.Until(game, () => Example.Game.Find("FightUI") != null, 5));
        Assert.Equal("60", Example.Game.Find("FightUI/n102").text);
        var rivals = GameObject.FindGameObjectsWithTag("Enemy");
        // Halfway through the countdown, the rivals have picked up passengers.
        game.Wait(30);
        Assert.True(rivals.Sum(r => r.GetComponent<PeopleNum>().num) > 0);
        Assert.True(Drive.Until(game, () => Example.Game.Find("ResultUI") != null, 31));
        Assert.Null(Example.Game.Find("FightUI"));
        Assert.Equal(6, Example.Game.Find("ResultUI/rankList").asCom.children.Count);
        Assert.Equal(1, UserManager.GetInstance().totalGame);

        game.Wait(3);
        game.Run("click ResultUI/replayBtn");
        Assert.Null(GameObject.Find("MyCar"));
        // A video that ends after the results closed refunds nothing.
        int exp = UserManager.GetInstance().getExp();
        // A successful ad for level_fail_mfzs that ends after replay has closed the results must
        // leave the experience unchanged.
        ADManager.Instance.adsSucceed = true;
        ADManager.Instance.OpenAd("level_fail_mfzs");
        ADManager.Instance.adsSucceed = false;
        Assert.Equal(exp, UserManager.GetInstance().getExp());
        Assert.NotNull(Example.Game.Find("MatchUI"));
        game.Wait(4);
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("Enemy").Length);
        // Setting a count and dispatching GameOver ends the second race without waiting out its
        // clock.
        Drive.MyCar.GetComponent<PeopleNum>().num = 42;
        EventManager.GetInstance.DispatchEvent("GameOver");
        game.Wait(3);
        game.Run("click ResultUI/backHome");
        Assert.Null(GameObject.FindWithTag("Cop"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        Assert.Equal(2, UserManager.GetInstance().totalGame);
        game.Run("click LoginUI/n81");
        // After the two finished games, the player holds first place, and the first row shows the
        // player's points.
        Assert.Equal("1", Example.Game.Find("LoginUI/n201/numTf").text);
        Assert.Equal(UserManager.GetInstance().getPoint().ToString(), Example.Game.Find("LoginUI/n190/0/num").text);
    }
}
