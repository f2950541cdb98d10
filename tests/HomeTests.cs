using Game.CrazyBus.Scripts.UI;
using UnityEngine;
using Xunit;

public class HomeTests
{
    [Fact]
    public void HomeScreenShowsNameLevelExperienceAndCoins()
    {
        var game = World.PastTutorial();
        Assert.Equal(UserManager.GetInstance().getName(), Example.Game.Find("LoginUI/nameTf").text);
        Assert.Equal("0/300", Example.Game.Find("LoginUI/expTxt").text);
        Assert.Equal("0", Example.Game.Find("LoginUI/n166").text);
        Assert.Equal(0, Example.Game.Find("LoginUI/icon").asCom.GetController("c1").selectedIndex);
    }

    [Fact]
    public void TopLevelPlayersHomeScreenOpensWhole()
    {
        World.PastTutorial();
        PlayerPrefs.SetInt("levels", 4);
        PlayerPrefs.SetInt("exp", 120);
        var game = World.Boot(false);
        Assert.Equal("120/999999", Example.Game.Find("LoginUI/expTxt").text);
        Assert.Equal(4, Example.Game.Find("LoginUI/title").asCom.GetController("c1").selectedIndex);
        // The rest of uiComplete ran: the settings buttons got their listeners.
        game.Run("click LoginUI/setBtn");
        Assert.Equal(1, Example.Game.Find("LoginUI/setView").asCom.GetController("c1").selectedIndex);
    }
}
