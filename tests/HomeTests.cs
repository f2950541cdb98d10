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
}
