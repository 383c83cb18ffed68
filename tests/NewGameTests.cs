using UnityEngine.SceneManagement;
using UnityPlayer;
using Xunit;

public class NewGameTests : Harness
{
    [Fact]
    public void SetupPagesStartTheGameAsChosen()
    {
        NewGame(rivals: 2);
        var gl = g.gl;
        Assert.Equal("GameMain_3D", SceneManager.GetActiveScene().name);
        Assert.Equal(1, gl.PlayerNum);
        Assert.Equal(3, gl.TotalPlayerNum);
        Assert.Equal("New York", gl.City[gl.MainCity[0]].name);
        Assert.Equal("Blue Sky Air", gl.CompanyName[0]);
        Assert.Equal(0, gl.TurnNum);
        var screen = Screen();
        Assert.Contains("Blue Sky Air", screen);
        Assert.Contains("1960.1", screen);
        Assert.Contains("[GameMain/GameMainVC/buttonTurnOver] (disabled)", screen);
        Assert.Contains("Welcome", screen);

        // The welcome pages are read through; then the order button is let through.
        for (int i = 0; i < 5; i++) Do("click TutorialCanvas/Tutorial/objPanel/ButtonNext");
        Assert.Equal(TutorialStep.ORDER_PLANE_BUTTON, gl.TutorialIdx);
        Assert.Contains("[GameMain/GameMainVC/buttonOrderPlane]\n", Screen().Replace("\r", ""));
    }

    [Fact]
    public void CitySettingNeedsAHundredCitiesAndEnoughHubs()
    {
        player.Start();
        Do("click TitleVC/buttonNewGame", "click GameSettingCanvas/GameSettingVC/ButtonNext");
        Assert.False(player.Do("click GameSettingCanvas/CitySettingVC/ButtonNext"));
        Do("click GameSettingCanvas/CitySettingVC/City100");
        Assert.Equal(100, g.gl.SelectedCityNum);
        // The first press makes every selected city a hub, the second clears them all.
        Do("click GameSettingCanvas/CitySettingVC/ButtonAllHub", "click GameSettingCanvas/CitySettingVC/ButtonAllHub");
        Assert.False(player.Do("click GameSettingCanvas/CitySettingVC/ButtonNext"));
        Do("click GameSettingCanvas/CitySettingVC/ButtonAllHub", "click GameSettingCanvas/CitySettingVC/ButtonNext");
        Assert.Contains("Select Main Hub", Screen());
    }

    [Fact]
    public void TrialKeepsModeAndPeriodLocked()
    {
        player.Start();
        Do("click TitleVC/buttonNewGame");
        Assert.Equal(0, g.gl.FullVersion);
        Assert.False(player.Do("click GameSettingCanvas/GameSettingVC/buttonGameModePlus"));
        Assert.False(player.Do("click GameSettingCanvas/GameSettingVC/buttonLeftGamePeriod"));
    }
}
