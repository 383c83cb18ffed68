/*
 * Checks the monthly turn and what runs inside it: the turn button's confirmation and report
 * screens, route earnings over several turns, computer airlines building and reviewing networks,
 * bounded news and alarm lists, and time passing before the game starts. Most tests begin from
 * NewGamePastTutorial, then call game functions such as TurnOverMgr.TurnOver, AIPlayer.DoAIPlayer
 * and Info directly and assert on g.gl. The time-passing test instead sets up the new-game options
 * itself.
 */
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

public class TurnTests : Harness
{
    /// <summary>A new game whose tutorial is over, as the tutorial's last step leaves it.</summary>
    void NewGamePastTutorial(int rivals)
    {
        NewGame(rivals);
        g.gl.TutorialIdx = TutorialStep.TUTORIAL_END - 1;
        SceneLoader.tutorialMgr.Next();
        Engine.Run(0.5f);
    }

    static int City(string name) { return System.Array.FindIndex(g.gl.City, c => c.name == name); }

    [Fact]
    public void TurnButtonAdvancesTheMonthThroughTheReport()
    {
        NewGamePastTutorial(2);
        long cash = g.gl.CompanyCash[0];
        // Declining the confirmation leaves both the turn count and the cash unchanged.
        Do("click GameMain/GameMainVC/buttonTurnOver", "click MessageBoxVC(Clone)/buttonNo");
        Assert.Equal(0, g.gl.TurnNum);
        Assert.Equal(cash, g.gl.CompanyCash[0]);

        Do("click GameMain/GameMainVC/buttonTurnOver", "click MessageBoxVC(Clone)/buttonYes", "wait 2");
        Assert.Contains("Monthly Report", Screen());
        Assert.Contains(Currency.currencyLDollor(g.gl.CompanyCash[0]), Screen());
        // The turn count reads 1 only after both report pages have been passed.
        Do("click TurnOverInfoVC(Clone)/objReport/buttonNext", "click TurnOverInfoVC(Clone)/objShowRoute/buttonNext");
        Assert.Equal(1, g.gl.TurnNum);
        Assert.Contains("1960.2", Screen());
    }

    [Fact]
    public void RoutesEarnAndRivalsBuildTheirNetworks()
    {
        NewGamePastTutorial(3);
        var gl = g.gl;
        int ny = City("New York"), boston = City("Boston");
        int model = System.Array.FindIndex(gl.PlaneInfo, p => p.name == "B707-120");
        Function.AddPlaneForAI(0, model, 1);
        Function.AddNewRoute(0, 0, new[] { ny, boston }, gl.PlaneNum[0] - 1);
        Assert.Equal(1, gl.RouteNum[0]);
        Assert.True(gl.UserAirport[0, boston].used_slot > 0);

        // Six turns let the route accumulate passengers and results.
        for (int i = 0; i < 6; i++) TurnOverMgr.TurnOver(0);

        var r = gl.Route[0, 0];
        Assert.InRange(r.passenger[0], 1, r.total_seat[0]);
        // Profit equals fare plus additional income, minus the six expense fields checked here.
        Assert.Equal(r.fare_income + r.additional_income - r.personal_exp - r.slot_exp - r.depreciation_exp
                     - r.flight_exp - r.fuel_exp - r.maintenance_exp, r.profit[0]);
        // The computer airlines have bought planes and opened routes of their own, using slots.
        for (int ai = 1; ai < gl.TotalPlayerNum; ai++)
        {
            Assert.True(gl.PlaneNum[ai] > 0);
            Assert.True(gl.RouteNum[ai] > 0);
            var route = gl.Route[ai, 0];
            Assert.True(gl.UserAirport[ai, route.city[0]].used_slot > 0 && gl.UserAirport[ai, route.city[1]].used_slot > 0);
        }
    }

    [Fact]
    public void ARivalsReviewGivesItsSpareToABusyRouteAfterClosingALosingOne()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        int ny = City("New York"), chicago = City("Chicago"), boston = City("Boston");
        int model = System.Array.FindIndex(gl.PlaneInfo, p => p.name == "B707-120");
        // Company 1 is emptied and left without cash, then given three planes: plane 0 flies New
        // York - Chicago, plane 1 flies New York - Boston, and plane 2 stays idle.
        gl.PlaneNum[1] = gl.RouteNum[1] = 0;
        gl.CompanyCash[1] = 0;
        for (int i = 0; i < 3; i++) Function.AddPlaneForAI(1, model, 1);
        Function.AddNewRoute(1, 0, new[] { ny, chicago }, 0);
        Function.AddNewRoute(1, 0, new[] { ny, boston }, 1);
        var busy = gl.Route[1, 1];
        // Only the Boston route is given a profit and a doubled fare, which makes it the busy
        // route.
        busy.profit[0] = 1000;
        busy.fare[0] = gl.GetBasicFare(ny, boston, 0) * 2;
        int spare = gl.Plane[1, 2].idx;
        gl.TurnNum = 13;

        // The losing route closes and sells its plane; the spare, now one place lower, joins the busy route.
        AIPlayer.DoAIPlayer(1);
        Assert.Equal(1, gl.RouteNum[1]);
        // With route 0 closed, the busy route moves to index 0. getPlaneArrayIndex maps the
        // spare's idx to its new array position after the sale shifts the planes.
        Assert.Equal(spare, gl.Route[1, 0].plane_idx[1]);
        Assert.Equal(gl.Route[1, 0].idx, gl.Plane[1, gl.getPlaneArrayIndex(1, spare)].route_idx);
    }

    [Fact]
    public void NewsAndAlarmsStayBoundedAndAgeOut()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        // More items are added than the lists hold, so each count stays at its capacity: the News
        // array's length and the Alarm list's count.
        for (int i = 0; i < 40; i++) Info.AddNewNews(16, 0, 1, 0, gl.TurnNum);
        for (int i = 0; i < 70; i++) Info.AddNewAlarm(7, 0, 0, 0, gl.TurnNum);
        Assert.Equal(gl.News.Length, gl.NewsNum);
        Assert.Equal(gl.Alarm.Count, gl.AlarmNum);

        // Twelve turns on, every item is old enough to be deleted.
        gl.TurnNum += 12;
        Info.DeleteOldNews();
        Info.DeleteOldAlarm();
        Assert.Equal(0, gl.NewsNum);
        Assert.Empty(gl.Alarm);
        Assert.Equal(0, gl.AlarmNum);
    }

    [Fact]
    public void TimePassingRunsTwelveTurnsAYearBeforeTheGame()
    {
        player.Start();
        Do("click TitleVC/buttonNewGame");
        var gl = g.gl;
        // Time passing is set behind the full version, which a test starts from.
        gl.TotalPlayerNum = gl.AIPlayerNum + 1;
        gl.PlayerNum = 1;
        gl.TimePassing = 1;
        for (int i = 0; i < Global.CityNum; i++) gl.CitySelection[i] = 1;
        gl.MainCity[0] = City("New York");
        gl.CompanyName[0] = "Later Air";
        g.game_mgr.startNewGame();
        Engine.Run(4f);
        // After the run, time passing has taken 12 turns and the main scene is active.
        Assert.Equal(12, gl.TurnNum);
        Assert.Equal("GameMain_3D", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
