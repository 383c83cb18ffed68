/*
 * Drives the new-game flow through the UI harness: Do clicks, types or drags named screen objects,
 * Screen returns the rendered text, and the tests then check the resulting game fields. One test
 * checks the opening scene of a fresh game, and another plays the whole tutorial from ordering a
 * plane to the first turn over. Two more stay on the setting pages and check which presses are
 * refused, asserting a refusal as player.Do returning false.
 */
using System.Linq;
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
        // Three players in all: the one human player plus the two rivals requested.
        Assert.Equal(3, gl.TotalPlayerNum);
        Assert.Equal("New York", gl.City[gl.MainCity[0]].name);
        Assert.Equal("Blue Sky Air", gl.CompanyName[0]);
        Assert.Equal(0, gl.TurnNum);
        var screen = Screen();
        Assert.Contains("Blue Sky Air", screen);
        // Turn 0 reads as 1960.1 on screen.
        Assert.Contains("1960.1", screen);
        // At the start the turn button is disabled while the Welcome tutorial text is showing.
        Assert.Contains("[GameMain/GameMainVC/buttonTurnOver] (disabled)", screen);
        Assert.Contains("Welcome", screen);
    }

    [Fact]
    public void TutorialWalksAPlaneARouteAnAirportAndATurn()
    {
        NewGame(rivals: 1);
        var gl = g.gl;
        // Five Next presses take the tutorial from its opening pages to the step that points at
        // the plane order button.
        for (int i = 0; i < 5; i++) Do("click TutorialCanvas/Tutorial/objPanel/ButtonNext");
        Assert.Equal(TutorialStep.ORDER_PLANE_BUTTON, gl.TutorialIdx);
        // Buys the first listed model, presses Next through the seat and upgrade pages, then
        // touches the main hub, which moves the tutorial on to touching the route's far city.
        Do("click GameMain/GameMainVC/buttonOrderPlane",
           "click OrderPlaneVC(Clone)/buy_plane/Models/Layer/0",
           "click PlaneDetailVC(Clone)/overlay/buttonNext",
           "click SeatConfigurationVC(Clone)/buttonNext",
           "click UpgradePlaneVC(Clone)/buttonNextOrUpgrade",
           "click ConfirmBuyPlaneVC(Clone)/buttonNormalOrder",
           "city " + gl.MainCity[0]);
        Assert.Equal(TutorialStep.TOUCH_END_CITY, gl.TutorialIdx);
        // The tutorial names its chosen end city on screen, taken from the tutorial manager's
        // EndIdx.
        Assert.Contains(gl.City[SceneLoader.tutorialMgr.EndIdx].name, Screen());
        // Opens a passenger route to that city, requests slots at its airport, assigns the one
        // bought plane, picks Meal2 for cabin service and confirms the route.
        Do("city " + SceneLoader.tutorialMgr.EndIdx,
           "click GameMain/RouteTypeSelect/buttonPassenger",
           "click MakeRouteVC(Clone)/Airport1/buttonGoAirport", "wait 1",
           "click AirportUI/buttonSlot",
           "click RequestSlotsVC(Clone)/buttonRequest", "wait 1",
           "click AirportUI/buttonBack",
           "click GameMain/MakeRouteVC(Clone)/buttonOpen",
           "click SelectPlanesVC(Clone)/scrollView/rectTrScrollLayer/SelectPlanesUnit(Clone)[0]/buttonCheck",
           "click SelectPlanesVC(Clone)/buttonNext",
           "click ScheduleFareVC(Clone)/buttonNext",
           "click MessageBoxVC(Clone)/buttonOK",
           "click SelectServiceVC(Clone)/buttonChangeSet",
           "click CabinServiceVC(Clone)/Meal2",
           "click CabinServiceVC(Clone)/buttonConfirm",
           "click SelectServiceVC(Clone)/buttonNext",
           "click MessageBoxVC(Clone)/buttonYes", "wait 1",
           "click EndMakeRouteVC(Clone)/ButtonOK");
        // Exactly one route for player 0, and the tutorial now points at the turn button.
        Assert.Equal(1, gl.RouteNum[0]);
        Assert.Equal(TutorialStep.TURNOVER_BUTTON, gl.TutorialIdx);
        // Ends the turn, steps through the turn report and route display, and dismisses the last
        // tutorial panel.
        Do("click GameMain/GameMainVC/buttonTurnOver",
           "click MessageBoxVC(Clone)/buttonYes", "wait 2",
           "click TurnOverInfoVC(Clone)/objReport/buttonNext",
           "click TurnOverInfoVC(Clone)/objShowRoute/buttonNext",
           "click TutorialCanvas/Tutorial/objPanel/ButtonNext");
        Assert.False(gl.TutorialOn);
        Assert.Equal(1, gl.TutorialDone);
        // With the tutorial over, a searched city shows the cargo and stopover route buttons and
        // an enabled manage button; First throws if no line names buttonManage.
        Do("type GameMain/CitySearch/InputSearch Boston", "click GameMain/CitySearch/ResultList/Layer/ButtonCity0");
        Assert.Contains("[GameMain/RouteTypeSelect/buttonCargo]\n[GameMain/RouteTypeSelect/buttonStopover]\n", Screen());
        Assert.DoesNotContain("(disabled)", Screen().Split('\n').First(l => l.Contains("buttonManage")));
    }

    [Fact]
    public void CitySettingNeedsAHundredCitiesAndEnoughHubs()
    {
        // No NewGame here, so the setting pages are reached from the title screen.
        player.Start();
        Do("click TitleVC/buttonNewGame", "click GameSettingCanvas/GameSettingVC/ButtonNext");
        // Next is refused before City100 is pressed, and City100 selects exactly 100 cities.
        Assert.False(player.Do("click GameSettingCanvas/CitySettingVC/ButtonNext"));
        Do("click GameSettingCanvas/CitySettingVC/City100");
        Assert.Equal(100, g.gl.SelectedCityNum);
        // The first press makes every selected city a hub, the second clears them all.
        Do("click GameSettingCanvas/CitySettingVC/ButtonAllHub", "click GameSettingCanvas/CitySettingVC/ButtonAllHub");
        Assert.False(player.Do("click GameSettingCanvas/CitySettingVC/ButtonNext"));
        // A third press makes every city a hub again, after which Next opens the main hub page.
        Do("click GameSettingCanvas/CitySettingVC/ButtonAllHub", "click GameSettingCanvas/CitySettingVC/ButtonNext");
        Assert.Contains("Select Main Hub", Screen());
    }

    [Fact]
    public void TrialKeepsModeAndPeriodStartLocked()
    {
        player.Start();
        Do("click TitleVC/buttonNewGame");
        Assert.Equal(0, g.gl.FullVersion);
        // With FullVersion at 0, the game mode plus button refuses the press.
        Assert.False(player.Do("click GameSettingCanvas/GameSettingVC/buttonGameModePlus"));
        // Two decades later on each handle: only the end moves.
        Do("drag GameSettingCanvas/GameSettingVC/GamePeriod/LeftHandle 160 0",
           "drag GameSettingCanvas/GameSettingVC/GamePeriod/RightHandle -160 0");
        // The start stays at turn 0 while the end moves to 600, which is the fifty years 1960 to
        // 2010 shown on screen at twelve turns a year.
        Assert.Equal(0, g.gl.StartTurnNum);
        Assert.Equal(600, g.gl.EndTurnNum);
        Assert.Contains("1960 - 2010", Screen());
    }
}
