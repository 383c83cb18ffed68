/*
 * Drives the route screens through the harness and checks what they leave in the global game data.
 * Each test builds a game with Game, sets up any existing routes directly with Flies or
 * Function.AddNewRoute, then sends click, type, touch and wait commands through Do. It then
 * asserts on the route, plane, airport-slot and route-sum arrays in gl and on the text Screen
 * returns. City turns every city name into the index those arrays use. Notice covers a message box
 * that may or may not come up between steps.
 */
using System;
using UnityEngine;
using UnityPlayer;
using Xunit;

public class RouteTests : Harness
{
    /// <summary>
    /// Tests append a row index in brackets and then a button name to pick one plane row.
    /// </summary>
    const string Planes = "SelectPlanesVC(Clone)/scrollView/rectTrScrollLayer/SelectPlanesUnit(Clone)";
    const string Rows = "RouteListVC(Clone)/scrollView/rectTrScrollLayer/RouteListUnit(Clone)";
    /// <summary>
    /// Ends in a slash so that a button name can be appended directly.
    /// </summary>
    const string Manage = "GameMain/RouteManagementVC(Clone)/";

    /// <summary>
    /// Read through g.gl on every use, so it always refers to the game the current test started.
    /// </summary>
    static Global gl { get { return g.gl; } }
    /// <summary>
    /// Names must match exactly; Array.FindIndex gives -1 for an unknown name, which then fails as
    /// an array index.
    /// </summary>
    static int City(string name) { return Array.FindIndex(g.gl.City, c => c.name == name); }

    /// <summary>A game past the tutorial with an idle plane of each model, and 20 slots, a counter and
    /// an office at each named city (New York, the main hub, has its own from the start).</summary>
    void Game(string[] models, params string[] cities)
    {
        // Setting the index to one before the end and calling Next lets the tutorial manager run
        // its own last step, and the short run lets the frames that follow play out.
        NewGame(1);
        gl.TutorialIdx = TutorialStep.TUTORIAL_END - 1;
        SceneLoader.tutorialMgr.Next();
        Engine.Run(0.5f);
        // One plane is added to company 0 per entry, so the same model listed twice gives two
        // planes.
        foreach (var m in models) Function.AddPlaneForAI(0, Array.FindIndex(gl.PlaneInfo, p => p.name == m), 1);
        foreach (var c in cities)
        {
            var a = gl.UserAirport[0, City(c)];
            a.owned_slot = 20;
            a.counter = 1;
            a.office = 1;
        }
    }

    /// <summary>A direct route the company already flies with the plane, counted on its city pair
    /// as an opened route is.</summary>
    static void Flies(int user, int plane, string from, string to)
    {
        // AddNewRoute appends the route, so its schedule is read back at index RouteNum - 1.
        int a = City(from), b = City(to);
        Function.AddNewRoute(user, 0, new[] { a, b }, plane);
        int s = gl.Route[user, gl.RouteNum[user] - 1].schedule;
        // Both directions are counted because the tests read the pair either way round. Index 0 is
        // bumped to match the 0 given to AddNewRoute, and the cargo test reads index 1 for its
        // route.
        gl.RouteSum[a, b].company_num[0]++;
        gl.RouteSum[b, a].company_num[0]++;
        gl.RouteSum[a, b].schedule_num[0] += s;
        gl.RouteSum[b, a].schedule_num[0] += s;
    }

    void Touch(params string[] cities)
    {
        // Each name becomes a "city" command with its index, sent in order. The globe test touches
        // one city twice before it starts a new pair.
        foreach (var c in cities) Do("city " + City(c));
    }

    /// <summary>Presses OK on a notice if one is open, and lets a delayed box come up.</summary>
    void Notice()
    {
        // Player.Find gives null when no box is open, so the helper works whether or not the
        // capacity notice appears.
        if (Player.Find("MessageBoxVC(Clone)/buttonOK") != null) Do("click MessageBoxVC(Clone)/buttonOK", "wait 1");
    }

    /// <summary>
    /// The passenger test expects 1 here after opening its single route.
    /// </summary>
    static int Lines() { return UnityEngine.Object.FindObjectOfType<MapManager3D>().trUserLineContainer.childCount; }

    [Fact]
    public void PassengerRouteOpensThroughTheScreens()
    {
        Game(new[] { "B707-120" }, "Boston");
        int ny = City("New York"), boston = City("Boston");
        Touch("New York", "Boston");
        Do("click GameMain/RouteTypeSelect/buttonPassenger");
        // The passenger button opens the make-route screen, which lists the idle plane's model.
        Assert.Contains("B707-120", Screen());
        // A raised fare outlasts going back and declining to discard the route.
        Do("click MakeRouteVC(Clone)/buttonOpen", "click " + Planes + "[0]/buttonCheck", "click SelectPlanesVC(Clone)/buttonNext",
           "click ScheduleFareVC(Clone)/Economy/Plus", "click ScheduleFareVC(Clone)/buttonBack",
           "click SelectPlanesVC(Clone)/buttonClose", "click MessageBoxVC(Clone)/buttonNo", "click SelectPlanesVC(Clone)/buttonNext",
           "click ScheduleFareVC(Clone)/buttonNext");
        Notice();   // Boston's 20 slots allow fewer flights than the plane could fly
        Do("click SelectServiceVC(Clone)/Set1", "click SelectServiceVC(Clone)/buttonNext");
        Assert.Contains("Message: Open this route with the current settings?", Screen());
        Do("click MessageBoxVC(Clone)/buttonYes");

        // Route 0 and plane 0 point at each other: the route's plane_idx holds the plane's idx,
        // and the plane's route_idx holds the route's idx.
        Assert.Equal(1, gl.RouteNum[0]);
        var r = gl.Route[0, 0];
        Assert.Equal(new[] { ny, boston }, r.city);
        Assert.Equal(r.idx, gl.Plane[0, 0].route_idx);
        Assert.Equal(gl.Plane[0, 0].idx, r.plane_idx[0]);
        // 20 flights fill Boston's 20 slots and use 20 at New York as well. The fare is the basic
        // fare plus the one Plus press made before going back.
        Assert.Equal(20, r.schedule);
        Assert.Equal(gl.GetBasicFare(ny, boston, 0) + 1, r.fare[0]);
        Assert.Equal(1, r.cabin_service_set);
        Assert.Equal(20, gl.UserAirport[0, ny].used_slot);
        Assert.Equal(20, gl.UserAirport[0, boston].used_slot);
        // The city pair's counts are checked in both directions to show both were updated.
        Assert.Equal(1, gl.RouteSum[boston, ny].company_num[0]);
        Assert.Equal(20, gl.RouteSum[ny, boston].schedule_num[0]);
        Assert.Equal(1, Lines());
        Assert.Contains("Your new route is open!", Screen());
        Do("click EndMakeRouteVC(Clone)/ButtonOK", "click GameMain/GameMainVC/buttonRouteList");
        // Carriage returns are stripped so the row's newline-and-indent layout compares the same
        // on any platform.
        Assert.Contains("New York\n  Boston\n  306km\n  B707-120\n  20\n", Screen().Replace("\r", ""));
        // Orlando has no airport yet in 1960: its panel says so and offers none of an airport's buttons.
        Do("click RouteListVC(Clone)/ButtonBack", "type GameMain/CitySearch/InputSearch Orlando",
           "click GameMain/CitySearch/ResultList/Layer/ButtonCity0");
        var screen = Screen();
        Assert.Contains("No Airport", screen);
        Assert.DoesNotContain("buttonGoAirport", screen);
        Assert.DoesNotContain("buttonRequestSlot", screen);
    }

    [Fact]
    public void CargoRouteWaitsForItsWarehouses()
    {
        Game(new[] { "B727-100C" }, "Boston");
        int ny = City("New York"), boston = City("Boston");
        Touch("New York", "Boston");
        Do("click GameMain/RouteTypeSelect/buttonCargo");
        // Without warehouses, the panel reports the cargo terminal as missing and the open button
        // does not respond, so player.Do returns false.
        Assert.Contains("Cargo Terminal\n  Not Yet", Screen().Replace("\r", ""));
        Assert.False(player.Do("click MakeRouteVC(Clone)/buttonOpen"));

        // The warehouses are set directly, and the screen is then closed and reopened from the
        // cargo button.
        gl.UserAirport[0, ny].warehouse = 1;
        gl.UserAirport[0, boston].warehouse = 1;
        Do("click MakeRouteVC(Clone)/ButtonClose", "click GameMain/RouteTypeSelect/buttonCargo",
           "click MakeRouteVC(Clone)/buttonOpen", "click " + Planes + "[0]/buttonCheck", "click SelectPlanesVC(Clone)/buttonNext",
           "click ScheduleFareVC(Clone)/buttonNext");
        // Unlike the passenger route, no service screen follows the fare screen, so the
        // confirmation comes next.
        Notice();
        Do("click MessageBoxVC(Clone)/buttonYes");

        var r = gl.Route[0, 0];
        Assert.Equal(1, gl.RouteNum[0]);
        Assert.Equal(1, r.classify);
        // A cargo route keeps only the first fare slot, set to the cargo basic fare; the other two
        // stay 0.
        Assert.Equal(new[] { gl.GetBasicFare(ny, boston, 1), 0, 0 }, r.fare);
        Assert.Equal(r.schedule, gl.UserAirport[0, boston].used_slot);
        // Index 1 of the pair's counts holds cargo routes, matching classify 1.
        Assert.Equal(1, gl.RouteSum[ny, boston].company_num[1]);
        Assert.Contains("Your new route is open!", Screen());
    }

    [Fact]
    public void StopoverRouteFliesTwoLegsOverItsHub()
    {
        Game(new[] { "B747-100" }, "London", "Dubai");
        int ny = City("New York"), london = City("London"), dubai = City("Dubai");
        Touch("New York", "London");
        Do("click GameMain/RouteTypeSelect/buttonStopover");
        // After choosing a stopover, the passenger button does not respond until the third city is
        // touched.
        Assert.False(player.Do("click GameMain/RouteTypeSelect/buttonPassenger"));
        Touch("Dubai");
        Do("click GameMain/RouteTypeSelect/buttonPassenger", "click MakeRouteVC(Clone)/buttonOpen",
           "click " + Planes + "[0]/buttonCheck", "click SelectPlanesVC(Clone)/buttonNext",
           "click ScheduleFareVC(Clone)/buttonNext");
        Notice();
        // Declining to discard the route leaves each screen on the second leg.
        Do("click SelectServiceVC(Clone)/buttonNext",
           "click ScheduleFareVC(Clone)/buttonClose", "click MessageBoxVC(Clone)/buttonNo", "click ScheduleFareVC(Clone)/buttonNext");
        Notice();
        Do("click SelectServiceVC(Clone)/buttonClose", "click MessageBoxVC(Clone)/buttonNo");
        // After the second decline, the service screen still shows the second leg.
        Assert.Contains("London - Dubai", Screen());
        Do("click SelectServiceVC(Clone)/buttonNext", "click MessageBoxVC(Clone)/buttonYes");

        Assert.Equal(2, gl.RouteNum[0]);
        var first = gl.Route[0, 0];
        var second = gl.Route[0, 1];
        // stop_over is 1 on the first leg and 2 on the second.
        Assert.Equal(new[] { ny, london, 1 }, new[] { first.city[0], first.city[1], first.stop_over });
        Assert.Equal(new[] { london, dubai, 2 }, new[] { second.city[0], second.city[1], second.stop_over });
        // Both legs fly what the plane can fly over the whole route, and both land in London.
        int schedule = gl.GetMaxScheduleStopOver(ny, london, dubai, gl.Plane[0, 0].speed);
        Assert.Equal(schedule, first.schedule);
        Assert.Equal(schedule, second.schedule);
        // London is the end of one leg and the start of the other, so it uses the schedule twice.
        Assert.Equal(2 * schedule, gl.UserAirport[0, london].used_slot);
        // The plane is linked to the first leg's idx.
        Assert.Equal(first.idx, gl.Plane[0, 0].route_idx);
        Assert.Contains("New York\n  London\n  Dubai\n", Screen().Replace("\r", ""));
    }

    [Fact]
    public void RouteManagementChangesTheScheduleAndFareTheListShows()
    {
        Game(new[] { "B707-120" });
        int ny = City("New York"), boston = City("Boston");
        Flies(0, 0, "New York", "Boston");
        // One turn gives the route the passenger and profit figures that the list and the
        // management screen show.
        TurnOverMgr.TurnOver(0);
        var r = gl.Route[0, 0];
        int schedule = r.schedule, fare = r.fare[0], used = gl.UserAirport[0, boston].used_slot;

        Do("click GameMain/GameMainVC/buttonRouteList");
        Assert.Contains(Currency.currency(r.passenger[0]), Screen());
        Do("click " + Rows + "[0]");
        Assert.Contains("Passengers: " + Currency.currency(r.passenger[0]), Screen());
        Assert.Contains("Profit: $" + Currency.currencyL(r.profit[0]), Screen());

        // One Minus and two Pluses: with a schedule of 20 and a fare of 100, the route ends at 19
        // flights and 102. Each end airport frees one slot, and the pair's schedule count drops by
        // one.
        Do("click " + Manage + "buttonScheduleFare", "click ScheduleFareVC(Clone)/ScheduleMinus",
           "click ScheduleFareVC(Clone)/Economy/Plus", "click ScheduleFareVC(Clone)/Economy/Plus",
           "click ScheduleFareVC(Clone)/buttonConfirm");
        Assert.Equal(schedule - 1, r.schedule);
        Assert.Equal(fare + 2, r.fare[0]);
        Assert.Equal(used - 1, gl.UserAirport[0, boston].used_slot);
        Assert.Equal(used - 1, gl.UserAirport[0, ny].used_slot);
        Assert.Equal(schedule - 1, gl.RouteSum[boston, ny].schedule_num[0]);
        Assert.Contains("Fare: $" + (fare + 2), Screen());

        Do("click " + Manage + "ButtonClose");
        // The list row shows the schedule, then the economy fare followed by a slash.
        Assert.Contains("  " + (schedule - 1) + "\n  " + (fare + 2) + "/", Screen().Replace("\r", ""));
    }

    [Fact]
    public void RouteManagementChangesPlanesAndServiceAndListsCompetitors()
    {
        Game(new[] { "B707-120", "B707-120" });
        Function.AddPlaneForAI(1, 0, 1);
        Flies(0, 0, "New York", "Boston");
        // The rival's new plane is its last, at PlaneNum[1] - 1.
        Flies(1, gl.PlaneNum[1] - 1, "New York", "Boston");
        var r = gl.Route[0, 0];

        // The globe opens an owned route's management instead of a new route.
        Touch("New York", "Boston");
        Do("click GameMain/RouteTypeSelect/buttonPassenger");
        // Touching a pair the company already flies sets the management screen's origin to the
        // main screen and skips the make-route screen.
        Assert.Equal(RouteManagement.FromViewType.GameMain, RouteManagement.FromView);
        Assert.Null(Player.Find("MakeRouteVC(Clone)"));

        // Checking row 1 adds the second plane alongside the first, and that plane's route_idx is
        // pointed at the route.
        Do("click " + Manage + "buttonPlanes", "click " + Planes + "[1]/buttonCheck", "click SelectPlanesVC(Clone)/buttonConfirm");
        Assert.Equal(new[] { gl.Plane[0, 0].idx, gl.Plane[0, 1].idx }, new[] { r.plane_idx[0], r.plane_idx[1] });
        Assert.Equal(r.idx, gl.Plane[0, 1].route_idx);
        Assert.Contains("Planes: B707-120, B707-120", Screen());

        Do("click " + Manage + "buttonService", "click SelectServiceVC(Clone)/Set2", "click SelectServiceVC(Clone)/buttonNext");
        Assert.Equal(2, r.cabin_service_set);
        Assert.Contains("Cabin Service: Set 2", Screen());

        Do("click " + Manage + "buttonCompetitor");
        var screen = Screen();
        Assert.Contains("Blue Sky Air", screen);
        Assert.Contains(gl.CompanyName[1], screen);
        Do("click CompetitorListVC(Clone)/CompetitorList/ButtonBack", "click " + Manage + "ButtonClose");
        // Once closed, the management screen's close button is no longer found.
        Assert.Null(Player.Find(Manage + "ButtonClose"));
    }

    [Fact]
    public void RouteListSortsFiltersAndOpensThePressedRow()
    {
        Game(new[] { "B707-120", "B707-120", "B727-100C" });
        Flies(0, 0, "New York", "Boston");
        Flies(0, 1, "New York", "Chicago");
        // A third route is added with 1 as its second argument and the cargo plane, index 2. The
        // header below counts only 2 of the 3 routes.
        Function.AddNewRoute(0, 1, new[] { City("New York"), City("Washington") }, 2);
        Do("click GameMain/GameMainVC/buttonRouteList");
        Assert.Contains("2 Routes", Screen());

        // By distance, the longest route first: its row opens that route.
        Do("click RouteListVC(Clone)/SortDistance", "click " + Rows + "[0]");
        // Chicago sorts first by distance. Pressing its row opens route index 1, and SelectedRoute
        // holds that array index, not the row number.
        Assert.Contains("New York - Chicago", Screen());
        Assert.Equal(1, gl.SelectedRoute);
        Do("click " + Manage + "ButtonClose");

        // A favourite mark, then the favourites alone.
        Do("click " + Rows + "[0]/buttonFavorite", "click RouteListVC(Clone)/FrameRouteMarking/Mark3");
        // The chosen mark is stored as the route's favorite value.
        Assert.Equal(3, gl.Route[0, 1].favorite);
        Do("click RouteListVC(Clone)/ButtonRouteListType", "click RouteListVC(Clone)/frameSelectRouteType/Type4");
        // With the favourites filter, only the marked Chicago route is counted, so Boston is gone.
        Assert.Contains("1 Routes", Screen());
        Assert.DoesNotContain("Boston", Screen());

        Do("click RouteListVC(Clone)/buttonCargo");
        // The cargo button under the favourites filter shows 0; going back to Type0 brings back
        // the Washington route.
        Assert.Contains("0 Routes", Screen());
        Do("click RouteListVC(Clone)/ButtonRouteListType", "click RouteListVC(Clone)/frameSelectRouteType/Type0");
        Assert.Contains("Washington", Screen());

        // Fares as ratios of the basic fare.
        Do("click RouteListVC(Clone)/buttonPassenger", "click RouteListVC(Clone)/buttonFare");
        // Each route's fares are shown as ratios of the basic fare, slash-separated, with a dash
        // in the last place.
        Assert.Contains("1.00/1.00/ - ", Screen());
    }

    [Fact]
    public void SetAllRoutesRaisesEveryListedFare()
    {
        Game(new[] { "B707-120", "B707-120" });
        Flies(0, 0, "New York", "Boston");
        Flies(0, 1, "New York", "Chicago");
        int[] fares = { gl.Route[0, 0].fare[0], gl.Route[0, 1].fare[0] };
        Do("click GameMain/GameMainVC/buttonRouteList", "click RouteListVC(Clone)/buttonAllRouteSet");
        for (int i = 0; i < 10; i++) Do("click GameMain/SetAllRouteVC(Clone)/Economy/Plus");
        Do("click GameMain/SetAllRouteVC(Clone)/buttonConfirm", "click MessageBoxVC(Clone)/buttonYes", "wait 1");
        Assert.Contains("Completed successfully.", Screen());
        // Ten presses raise each fare by 10 percent, rounded up: 100 becomes 110, and 101 becomes
        // 101 + 11 = 112.
        for (int i = 0; i < 2; i++) Assert.Equal(fares[i] + (int)Math.Ceiling(fares[i] * 0.1f), gl.Route[0, i].fare[0]);
        Do("click MessageBoxVC(Clone)/buttonOK", "click GameMain/SetAllRouteVC(Clone)/buttonBack");
        Assert.Contains("2 Routes", Screen());
    }

    [Fact]
    public void GlobeRefusesShortRoutesRoutesWithoutBranchesAndOwnedStopovers()
    {
        Game(new[] { "B747-100" }, "Philadelphia", "Boston", "Washington", "London", "Dubai");
        Touch("New York", "Philadelphia");
        Do("click GameMain/RouteTypeSelect/buttonPassenger");
        // New York and Philadelphia fall under the 150 km minimum, so the globe shows a notice
        // instead of a route screen.
        Assert.Contains("Message: These cities are too close together for a route (less than 150 km).", Screen());
        Do("click MessageBoxVC(Clone)/buttonOK");
        Touch("New York", "New York");

        Touch("Boston", "Washington");
        Do("click GameMain/RouteTypeSelect/buttonPassenger");
        Assert.Contains("Message: You need a branch office in at least one city on this route.", Screen());
        Do("click MessageBoxVC(Clone)/buttonOK");
        Touch("Boston", "Boston");

        // Because New York - London is already flown, the stopover over it is refused: no route is
        // added and the make-route screen never opens.
        Flies(0, 0, "New York", "London");
        Touch("New York", "London");
        Do("click GameMain/RouteTypeSelect/buttonStopover");
        Touch("Dubai");
        Do("click GameMain/RouteTypeSelect/buttonPassenger");
        Assert.Contains("Message: You already own one of these routes, so it cannot be bought again.", Screen());
        Assert.Equal(1, gl.RouteNum[0]);
        Assert.Null(Player.Find("MakeRouteVC(Clone)"));
    }
}
