/*
 * Plays the airport screens on a seeded new game past its tutorial, using the harness's click and
 * type commands, then checks the shared state in g.gl and the text that Screen() returns. Each
 * test reaches an airport from the globe's city panel and often requests slots first. Index 0 of
 * the per-company arrays is the player's company. The tests drive the slot, facility, building,
 * hotel, ownership, route and company views, then assert counts, cash and which views are open.
 * Some tests write g.gl fields directly to set up a case, such as a nearly full airport or a
 * rival's slots, before the view reads them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityPlayer;
using Xunit;

public class AirportTests : Harness
{
    /// <summary>
    /// Unity's Instantiate appends "(Clone)" to a copied prefab's name, so paths to the slot view
    /// name the clone.
    /// </summary>
    const string SlotView = "RequestSlotsVC(Clone)";

    /// <summary>A new game whose tutorial is over, as the tutorial's last step leaves it.</summary>
    void NewGamePastTutorial(int rivals = 2)
    {
        NewGame(rivals);
        // Next advances from one step short of the end, so the state comes from the tutorial's own
        // last step rather than from fields set by hand. Engine.Run(0.5f) then lets frames run
        // before the first click.
        g.gl.TutorialIdx = TutorialStep.TUTORIAL_END - 1;
        SceneLoader.tutorialMgr.Next();
        Engine.Run(0.5f);
    }

    /// <summary>
    /// Gives the index of the city with exactly that name in g.gl.City, or -1 when no city matches.
    /// </summary>
    static int City(string name) { return System.Array.FindIndex(g.gl.City, c => c.name == name); }

    /// <summary>The airport of a city, opened as a player does from the city's panel on the globe.</summary>
    void VisitAirport(int city)
    {
        // The "city" command selects the city on the globe so that its info panel exists. The
        // scene check makes a failed change of scene fail here rather than at a later click.
        Do("city " + city, "click GameMain/CityInfo/imageAirportInfoBg/buttonGoAirport");
        Assert.Equal("Airport", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Opens the slot view, presses plus count times and confirms. In a fresh airport the count
    /// starts at 0, so RequestSlots(10) ends with 10 slots owned.
    /// </summary>
    void RequestSlots(int count)
    {
        Do("click AirportUI/buttonSlot");
        for (int i = 0; i < count; i++) Do("click " + SlotView + "/buttonPlus");
        Do("click " + SlotView + "/buttonRequest");
    }

    [Fact]
    public void CityPanelOpensTheAirportAndBackShowsTheMapAgain()
    {
        NewGamePastTutorial();
        int basel = City("Basel");
        VisitAirport(basel);
        var screen = Screen();
        // The title shows the airport name with its code in parentheses. While the airport scene
        // is up, the globe's main view and the company name are absent.
        Assert.Contains(g.gl.AirportInfo[basel].name + "(" + g.gl.AirportInfo[basel].code + ")", screen);
        Assert.DoesNotContain("GameMain/GameMainVC", screen);
        Assert.DoesNotContain("Blue Sky Air", screen);

        Do("click AirportUI/buttonBack");
        // Back loads GameMain_3D again, where the city panel's airport button and the company name
        // return to the screen.
        Assert.Equal("GameMain_3D", SceneManager.GetActiveScene().name);
        screen = Screen();
        Assert.Contains("[GameMain/CityInfo/imageAirportInfoBg/buttonGoAirport]", screen);
        Assert.Contains("Blue Sky Air", screen);
        Assert.DoesNotContain("AirportUI", screen);
        // No active object tagged UICanvas is left, and the airport flag is cleared once the globe
        // is back.
        Assert.Null(GameObject.FindWithTag("UICanvas"));
        Assert.False(g.gl.IsAirportView);
    }

    [Fact]
    public void SlotRequestWithStarterCounterAndOffice()
    {
        NewGamePastTutorial();
        var gl = g.gl;
        int basel = City("Basel");
        // Read before the request so the check can add 10 to whatever the airport already had in
        // use.
        int airport_used = gl.AirportInfo[basel].used_slot;
        long cash = gl.CompanyCash[0];
        VisitAirport(basel);
        RequestSlots(10);

        // The first request also gives one counter and one office. The facilities test relies on
        // this when it expects 3 counters after two plus presses.
        Assert.Equal(10, gl.UserAirport[0, basel].owned_slot);
        Assert.Equal(airport_used + 10, gl.AirportInfo[basel].used_slot);
        Assert.Equal(1, gl.UserAirport[0, basel].counter);
        Assert.Equal(1, gl.UserAirport[0, basel].office);
        // Slots are paid month by month, not at the request.
        Assert.Equal(cash, gl.CompanyCash[0]);
        var screen = Screen();
        // The "/10" and the per-month cost show that the airport screen refreshed after the slot
        // view closed.
        Assert.Contains("/10", screen);
        Assert.Contains(gl.AirportInfo[basel].slot_cost + "K/month", screen);
        Assert.DoesNotContain(SlotView, screen);

        // Slots are given back through the same view, down to those in use; the starter
        // facilities are not offered again.
        Do("click AirportUI/buttonSlot");
        // With slots already owned, the view opens without its request sub frame.
        Assert.DoesNotContain("imageRequestSubFrame", Screen());
        // Four minus presses from 10 leave 6. The same Request button then returns 4 slots, and
        // the airport's used count drops by the same 4.
        for (int i = 0; i < 4; i++) Do("click " + SlotView + "/buttonMinus");
        Do("click " + SlotView + "/buttonRequest");
        Assert.Equal(6, gl.UserAirport[0, basel].owned_slot);
        Assert.Equal(airport_used + 6, gl.AirportInfo[basel].used_slot);
    }

    [Fact]
    public void SlotRequestStopsAtTheFreeSlotsAndAFullShareIsRefused()
    {
        NewGamePastTutorial();
        var gl = g.gl;
        int basel = City("Basel");
        // Leaves exactly 3 free slots at Basel before the view opens, so Max can reach only 3.
        gl.AirportInfo[basel].used_slot = gl.AirportInfo[basel].total_slot - 3;
        VisitAirport(basel);
        Do("click AirportUI/buttonSlot", "click " + SlotView + "/buttonMax");
        // Once the count reaches the free slots, the plus button is shown as disabled.
        Assert.Contains("[" + SlotView + "/buttonPlus] (disabled)", Screen());
        Do("click " + SlotView + "/buttonRequest");
        Assert.Equal(3, gl.UserAirport[0, basel].owned_slot);

        // Ownership of every slot is set directly. The slot button then shows message 215 from the
        // game's MessageContent table instead of opening the view.
        gl.UserAirport[0, basel].owned_slot = gl.AirportInfo[basel].total_slot;
        Do("click AirportUI/buttonSlot");
        Assert.Contains("Message: " + gl.MessageContent[215], Screen());
        Assert.DoesNotContain(SlotView, Screen());
    }

    [Fact]
    public void CountersOfficesAndFuelTanksAreRented()
    {
        NewGamePastTutorial();
        var gl = g.gl;
        int basel = City("Basel");
        VisitAirport(basel);
        // Five slots are requested first, which also brings the starter counter and office.
        RequestSlots(5);
        Do("click AirportUI/_ButtonFrame/Counter", "click RequestSubVC(Clone)/buttonPlus", "click RequestSubVC(Clone)/buttonPlus",
           "click RequestSubVC(Clone)/buttonRequest");
        Do("click AirportUI/_ButtonFrame/Office", "click RequestSubVC(Clone)/buttonMinus", "click RequestSubVC(Clone)/buttonRequest");
        Do("click AirportUI/_ButtonFrame/FuelTank", "click RequestSubVC(Clone)/buttonPlus", "click RequestSubVC(Clone)/buttonRequest");
        // Counter 1 plus two presses is 3, office 1 minus one press is 0, and fuel tank 0 plus one
        // press is 1. Each view commits on Request and closes.
        Assert.Equal(3, gl.UserAirport[0, basel].counter);
        Assert.Equal(0, gl.UserAirport[0, basel].office);
        Assert.Equal(1, gl.UserAirport[0, basel].fuel_tank);
        Assert.DoesNotContain("RequestSubVC", Screen());
    }

    [Fact]
    public void WarehouseMaintenanceAndLoungeAreBuiltAndRemoved()
    {
        NewGamePastTutorial();
        var gl = g.gl;
        int basel = City("Basel");
        VisitAirport(basel);
        RequestSlots(5);
        // Each BuildSubVC clone is opened from its frame button and confirmed with buttonBuild.
        // For a building that is not there yet, that button builds one.
        Do("click AirportUI/_ButtonFrame/Warehouse", "click BuildSubVC(Clone)/buttonBuild");
        Do("click AirportUI/_ButtonFrame/Maintenance", "click BuildSubVC(Clone)/buttonBuild");
        Do("click AirportUI/_ButtonFrame/Lounge", "click BuildSubVC(Clone)/buttonBuild");
        Assert.Equal(1, gl.UserAirport[0, basel].warehouse);
        Assert.Equal(1, gl.UserAirport[0, basel].mnt_depot);
        Assert.Equal(1, gl.UserAirport[0, basel].lounge);

        // Opening the lounge again while it exists turns the same view into a removal, and
        // buttonBuild now removes the lounge.
        Do("click AirportUI/_ButtonFrame/Lounge");
        Assert.Contains("Remove", Screen());
        Do("click BuildSubVC(Clone)/buttonBuild");
        Assert.Equal(0, gl.UserAirport[0, basel].lounge);
    }

    [Fact]
    public void WarehouseOfACargoRouteCannotBeRemoved()
    {
        NewGamePastTutorial();
        var gl = g.gl;
        int ny = City("New York"), boston = City("Boston");
        // The first plane model with class number 0 is bought for company 0. The route then takes
        // that newest plane, at index PlaneNum[0] - 1.
        int model = System.Array.FindIndex(gl.PlaneInfo, p => p.classnum == 0);
        Function.AddPlaneForAI(0, model, 1);
        Function.AddNewRoute(0, 1, new[] { ny, boston }, gl.PlaneNum[0] - 1);
        // The route's second argument here is 1, where the other route tests pass 0. The warehouse
        // at the Boston end is set by hand, with no slots requested.
        gl.UserAirport[0, boston].warehouse = 1;
        VisitAirport(boston);
        Do("click AirportUI/_ButtonFrame/Warehouse", "click BuildSubVC(Clone)/buttonBuild");
        // Trying to remove the warehouse shows message 59 and leaves the warehouse count at 1.
        Assert.Contains("Message: " + gl.MessageContent[59], Screen());
        Assert.Equal(1, gl.UserAirport[0, boston].warehouse);
    }

    [Fact]
    public void RouteListOfTheAirportShowsItsRoutes()
    {
        NewGamePastTutorial();
        var gl = g.gl;
        int ny = City("New York"), boston = City("Boston");
        // A B707-120 flies New York - Boston for the player. The list is opened from Boston, the
        // route's second city.
        Function.AddPlaneForAI(0, System.Array.FindIndex(gl.PlaneInfo, p => p.name == "B707-120"), 1);
        Function.AddNewRoute(0, 0, new[] { ny, boston }, gl.PlaneNum[0] - 1);
        VisitAirport(boston);
        Do("click AirportUI/AirportInfo/buttonShowRoute");
        var screen = Screen();
        Assert.Contains("1 Routes", screen);
        // Carriage returns are stripped so the row's text lines match on either line-ending
        // convention. The row lists the route's cities in order, New York then Boston.
        Assert.Contains("[RouteListByAirportVC(Clone)/scrollView/rectTrScrollLayer/RouteListByAirportUnit(Clone)[0]]\n  New York\n  Boston", screen.Replace("\r", ""));

        // A row opens the route over the map; closing it returns to the airport's list.
        Do("click RouteListByAirportVC(Clone)/scrollView/rectTrScrollLayer/RouteListByAirportUnit(Clone)[0]");
        // Choosing the row selects route index 0, the only route.
        Assert.Equal(0, gl.SelectedRoute);
        Assert.NotNull(Player.Find("GameMain/RouteManagementVC(Clone)"));
        Do("click GameMain/RouteManagementVC(Clone)/ButtonClose");
        // Closing the route view leaves the airport scene in place: the flag stays set, AirportUI
        // still exists, and the route list stays open until its own back button is pressed.
        Assert.True(gl.IsAirportView);
        Assert.NotNull(Player.Find("AirportUI"));
        Do("click RouteListByAirportVC(Clone)/ButtonBack");
        Assert.DoesNotContain("RouteListByAirportVC", Screen());
    }

    [Fact]
    public void AirportBoughtUpgradedRenamedAndSold()
    {
        NewGamePastTutorial();
        var gl = g.gl;
        int basel = City("Basel");
        // Ten million in cash keeps the purchase and the upgrade from being refused for lack of
        // money.
        gl.CompanyCash[0] = 10000000;
        int price = gl.getAirportBuyCost(basel);
        VisitAirport(basel);
        Do("click AirportUI/AirportInfo/buttonBuyAirport");
        // When Basel is not a hub city (hub 0), a notice comes first, and only then is its OK
        // pressed.
        if (gl.City[basel].hub == 0) Do("click MessageBoxVC(Clone)/buttonOK");
        // The buy view quotes the price from getAirportBuyCost, formatted by Currency.currency
        // with a K suffix.
        Assert.Contains(Currency.currency(price) + "K", Screen());
        Do("click BuyAirportVC(Clone)/buttonBuy", "click MessageBoxVC(Clone)/buttonYes");
        Assert.Equal(1, gl.AirportInfo[basel].own);
        Assert.Equal(10000000 - price, gl.CompanyCash[0]);
        Assert.Contains("Blue Sky Air", Screen());

        int level = gl.AirportInfo[basel].level;
        // An upgrade costs the step between the value table's entries for the next and the current
        // level. For example, at level 1 it is AirportValueByLevel[2] - AirportValueByLevel[1].
        int cost = gl.AirportValueByLevel[level + 1] - gl.AirportValueByLevel[level];
        Do("click AirportUI/AirportInfo/buttonUpgradeAirport");
        Assert.Contains(Currency.currency(cost) + "K", Screen());
        Do("click UpgradeAirportVC(Clone)/buttonUpgrade", "click MessageBoxVC(Clone)/buttonYes");
        Assert.Equal(level + 1, gl.AirportInfo[basel].level);
        // The airport scene's manager switches on the model for the new level.
        Assert.True(SceneLoader.AirportScene._AirportUIManager._AirportManager.Airport[level + 1].activeSelf);
        Assert.Equal(10000000 - price - cost, gl.CompanyCash[0]);

        // The settings are changed once and confirmed. The name view is then opened from the same
        // settings screen.
        Do("click AirportUI/AirportInfo/buttonAirportSetting", "click AirportManagementVC(Clone)/buttonsPlusMinus_1",
           "click AirportManagementVC(Clone)/buttonSetting", "click MessageBoxVC(Clone)/buttonOK");
        Do("click AirportUI/AirportInfo/buttonAirportSetting", "click AirportManagementVC(Clone)/buttonAirportName",
           "type AirportManagementVC(Clone)/_AirportManagementSub/AirportName Blue Field", "type AirportManagementVC(Clone)/_AirportManagementSub/AirportCode bfx",
           "click AirportManagementVC(Clone)/_AirportManagementSub/ButtonOk", "click MessageBoxVC(Clone)/buttonOK");
        Assert.Equal("Blue Field", gl.AirportInfo[basel].name);
        // The code is typed as "bfx" in lower case and stored upper-cased.
        Assert.Equal("BFX", gl.AirportInfo[basel].code);

        long cash = gl.CompanyCash[0];
        int value = gl.getAirportBuyCost(basel);
        Do("click AirportManagementVC(Clone)/buttonSellAirport");
        // The sale pays 90% of the value read just before it, truncated by the int cast: a value
        // of 12345 gives 11110.
        Assert.Contains(Currency.currency((int)(value * 0.9)) + "K", Screen());
        // wait 1 lets the sale finish before the result message's OK is pressed. The management
        // view closes with it.
        Do("click MessageBoxVC(Clone)/buttonYes", "wait 1", "click MessageBoxVC(Clone)/buttonOK");
        Assert.Equal(0, gl.AirportInfo[basel].own);
        Assert.Equal(cash + (int)(value * 0.9), gl.CompanyCash[0]);
        Assert.DoesNotContain("AirportManagementVC", Screen());
    }

    [Fact]
    public void HotelBoughtAndSoldForNinetyPercent()
    {
        NewGamePastTutorial();
        var gl = g.gl;
        int basel = City("Basel");
        VisitAirport(basel);
        RequestSlots(5);
        long cash = gl.CompanyCash[0];
        // The hotel's price comes from the city row, not from the airport.
        int price = gl.City[basel].hotel_price;
        Do("click AirportUI/AirportInfo/buttonSubBusiness_0", "click SubBusinessVC(Clone)/buttonBusiness", "click MessageBoxVC(Clone)/buttonYes");
        Assert.Equal(1, gl.UserAirport[0, basel].hotel);
        Assert.Equal(cash - price, gl.CompanyCash[0]);

        // Once the hotel is owned, the same business button sells it for 90% of the price,
        // truncated. A price of 1234 refunds 1110, so cash ends 124 below where it started.
        Do("click SubBusinessVC(Clone)/buttonBusiness", "click MessageBoxVC(Clone)/buttonYes", "click SubBusinessVC(Clone)/ButtonClose");
        Assert.Equal(0, gl.UserAirport[0, basel].hotel);
        Assert.Equal(cash - price + (int)(price * 0.9f), gl.CompanyCash[0]);
    }

    [Fact]
    public void CompanyListOpensARivalOnTheMap()
    {
        NewGamePastTutorial();
        var gl = g.gl;
        int basel = City("Basel");
        // Rival 1 is given 20 slots at Basel by hand, which is more than the player's 5.
        gl.UserAirport[1, basel].owned_slot = 20;
        VisitAirport(basel);
        RequestSlots(5);
        Do("click AirportUI/AirportInfo/buttonCompanyList");
        var screen = Screen();
        Assert.Contains(gl.CompanyName[1], screen);
        Assert.Contains("Blue Sky Air", screen);

        // The rival holds more slots, so it comes first.
        Do("click CompanyListVC(Clone)/scrollView/rectTrScrollLayer/CompanyListUnit(Clone)[0]/buttonView", "wait 0.5");
        // Viewing from the list returns to the globe and shows the rival as company 1. The button
        // for changing back appears, and no airport canvas remains active.
        Assert.Equal("GameMain_3D", SceneManager.GetActiveScene().name);
        Assert.Equal(1, gl.CompanyIndex);
        Assert.Contains("[GameMain/GameMainVC/buttonChangeCompany]", Screen());
        Assert.Null(GameObject.FindWithTag("UICanvas"));
    }

    [Fact]
    public void AirportListsOpenTheAirportAndBackShowsTheListAgain()
    {
        NewGamePastTutorial();
        var gl = g.gl;
        int basel = City("Basel");
        VisitAirport(basel);
        // Ten slots at Basel put it in the airport list next to New York, the main hub chosen
        // during setup.
        RequestSlots(10);
        Do("click AirportUI/buttonBack", "click GameMain/GameMainVC/buttonAirportList");
        const string list = "GameMain/AirportListManager(Clone)/Frames/FrameAirportList/";
        // Sorted by city name by default: Basel before New York.
        Assert.Contains("[" + list + "scrollView/rectTrScrollLayer/AirportListUnit(Clone)[0]]\n  Basel\n", Screen().Replace("\r", ""));
        // The same column again turns the order round.
        Do("click " + list + "buttonSorts_0");
        Assert.Contains("[" + list + "scrollView/rectTrScrollLayer/AirportListUnit(Clone)[0]]\n  New York\n", Screen().Replace("\r", ""));

        // After the reversal Basel is the second row, which the SelectedCityforAirport check
        // confirms once the airport opens.
        Do("click " + list + "scrollView/rectTrScrollLayer/AirportListUnit(Clone)[1]");
        Assert.Equal("Airport", SceneManager.GetActiveScene().name);
        Assert.Equal(basel, gl.SelectedCityforAirport);
        Do("click AirportUI/buttonBack");
        // Back from the airport returns to the same list rather than to the globe's main view.
        Assert.Contains("[" + list + "scrollView/rectTrScrollLayer/AirportListUnit(Clone)[1]]", Screen());

        // The owned-airport tab lists the airports the company bought.
        gl.AirportInfo[basel].own = 1;
        // own is set by hand. After the tab switch, the first row of the owned list opens an
        // airport, and back returns to that tab's list.
        Do("click GameMain/AirportListManager(Clone)/Tab1");
        Do("click GameMain/AirportListManager(Clone)/Frames/FrameUserAirportList/scrollView/rectTrScrollLayer/UserAirportListUnit(Clone)[0]");
        Assert.Equal("Airport", SceneManager.GetActiveScene().name);
        Do("click AirportUI/buttonBack");
        Assert.Contains("FrameUserAirportList/scrollView/rectTrScrollLayer/UserAirportListUnit(Clone)[0]", Screen());
    }
}
