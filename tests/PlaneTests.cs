/*
 * Drives the plane screens of a new game that is past its tutorial, using scripted clicks and
 * touches. It checks the company's cash, its planes and the text on screen against values
 * recomputed in the tests. Each test starts with NewGamePastTutorial. Own can add delivered planes
 * without buying them, and OpenPlane reaches an owned plane's detail panel. Prices are read back
 * from the purchase state the screens fill, such as BuyPlanePrice and BuyPlaneSeatNum. The
 * expected charges are then derived from those figures with the same integer casts the assertions
 * compare.
 */
using System;
using UnityEngine;
using UnityPlayer;
using Xunit;

public class PlaneTests : Harness
{
    /// <summary>
    /// Path prefix of an owned plane's detail panel; its buttons are reached by appending their
    /// names, as with buttonSell, buttonUpgrade and buttonRenovation.
    /// </summary>
    const string Detail = "PlaneDetailVC(Clone)/objPlaneInfo/";

    /// <summary>A new game whose tutorial is over, as the tutorial's last step leaves it.</summary>
    Global NewGamePastTutorial()
    {
        NewGame(1);
        // Setting the step one short of TUTORIAL_END and then calling Next lets the tutorial
        // manager run its last step itself, so the game is in the state that finishing the
        // tutorial produces.
        g.gl.TutorialIdx = TutorialStep.TUTORIAL_END - 1;
        SceneLoader.tutorialMgr.Next();
        // Runs the engine for half a unit of time so the screens opened by that last step can come
        // up before the first scripted click.
        Engine.Run(0.5f);
        return g.gl;
    }

    /// <summary>
    /// Index of the named model in PlaneInfo, which the order screens also use as a row name;
    /// Array.FindIndex gives -1 when no model has that name.
    /// </summary>
    static int Model(string name) { return Array.FindIndex(g.gl.PlaneInfo, p => p.name == name); }

    /// <summary>Delivered planes the company owns, as bought planes are once they arrive.</summary>
    static void Own(int model, int count)
    {
        // Each call adds one plane of the model to company 0, so count calls give count planes;
        // tests read CompanyCash only after calling this, so these planes never appear as a
        // charge.
        for (int i = 0; i < count; i++) Function.AddPlaneForAI(0, model, 1);
    }

    /// <summary>The fleet, the model's planes, then the plane at that place of the list.</summary>
    void OpenPlane(int place)
    {
        // Opens row 0 of the fleet list, which every caller fills with a single model, then the
        // plane at index place in that model's detail list.
        Do("click GameMain/GameMainVC/buttonPlaneList",
           "click PlaneListVC(Clone)/scrollView/rectTrScrollLayer/PlaneListUnit(Clone)[0]",
           "click PlaneListDetailVC(Clone)/rectTrScrollLayer/" + place);
    }

    /// <summary>
    /// Copies the first five columns of one fleet-list row; FindObjectOfType finds the PlaneList
    /// only while its screen is open, so every caller opens the list first.
    /// </summary>
    static int[] FleetRow(int row)
    {
        var list = UnityEngine.Object.FindObjectOfType<PlaneList>();
        var r = new int[5];
        for (int i = 0; i < 5; i++) r[i] = list.inventory[row, i];
        return r;
    }

    [Fact]
    public void BuyingChargesTheShownTotalAndThePlanesArriveTwoTurnsLater()
    {
        var gl = NewGamePastTutorial();
        int model = Model("B707-320");
        long cash = gl.CompanyCash[0];
        Do("click GameMain/GameMainVC/buttonOrderPlane",
           "click OrderPlaneVC(Clone)/buy_plane/Models/Layer/" + model,
           "click PlaneDetailVC(Clone)/overlay/buttonNext",
           "click SeatConfigurationVC(Clone)/buttonNext",
           "click UpgradePlaneVC(Clone)/Super/buttonUnit",
           "click UpgradePlaneVC(Clone)/buttonNextOrUpgrade");
        // Nine presses of plus (i from 1 to 9) raise the quantity by nine, an order the screen
        // refuses with message 44, and the two asserts below check that no cash moved.
        for (int i = 1; i < 10; i++) Do("click ConfirmBuyPlaneVC(Clone)/buttonQuantityPlus");
        Do("click ConfirmBuyPlaneVC(Clone)/buttonNormalOrder");
        Assert.Contains(gl.MessageContent[44], Screen());
        Assert.Equal(cash, gl.CompanyCash[0]);

        Do("click MessageBoxVC(Clone)/buttonOK");
        // Eight presses of minus (i from 2 to 9) lower the quantity by eight, and PlaneNum below
        // confirms that the order ends at two planes.
        for (int i = 2; i < 10; i++) Do("click ConfirmBuyPlaneVC(Clone)/buttonQuantityMinus");
        // Read only after the quantity settles, because the total follows the quantity; it is the
        // figure the screen shows and the sum the order must take.
        int total = gl.BuyPlaneTotalPrice;
        Assert.Contains(Currency.currencyDollorK(total), Screen());
        Do("click ConfirmBuyPlaneVC(Clone)/buttonNormalOrder", "click MessageBoxVC(Clone)/buttonOK");
        Assert.Equal(cash - total, gl.CompanyCash[0]);
        Assert.Equal(2, gl.PlaneNum[0]);
        // The second plane also carries engine 3, the Super upgrade picked on the way, so the
        // choice applies to each plane of a multi-plane order.
        Assert.Equal(3, gl.Plane[0, 1].engine);

        Do("click GameMain/GameMainVC/buttonPlaneList");
        // Before any turn passes, both ordered planes sit in column 3 of the model's row; two
        // TurnOver calls later column 3 is empty and columns 1 and 2 each hold 2.
        Assert.Equal(new[] { model, 0, 0, 2, 0 }, FleetRow(0));
        // The list is closed before the turns pass and opened again after them, so the second
        // FleetRow reads the list as built after the turns.
        Do("click PlaneListVC(Clone)/buttonBack");
        TurnOverMgr.TurnOver(0);
        TurnOverMgr.TurnOver(0);
        Do("click GameMain/GameMainVC/buttonPlaneList");
        Assert.Equal(new[] { model, 2, 2, 0, 0 }, FleetRow(0));
    }

    [Fact]
    public void SeatStylesAndOptionsAddTheirPricePerSeatAndShipWithThePlane()
    {
        var gl = NewGamePastTutorial();
        gl.TurnNum = 400; // 1993: four seat styles and every option
        int model = Model("B737-400");
        Do("click GameMain/GameMainVC/buttonOrderPlane",
           "click OrderPlaneVC(Clone)/buy_plane/" + gl.PlaneInfo[model].family,
           "click OrderPlaneVC(Clone)/buy_plane/Models/Layer/" + model,
           "click PlaneDetailVC(Clone)/overlay/buttonNext");
        // The base price and the class-0 seat count and seat price are taken before the seat
        // detail changes anything; the expected price below is built from these three.
        int price = gl.BuyPlanePrice, seats = gl.BuyPlaneSeatNum[0];
        float seat_price = gl.SeatPrice[0];
        // Moves the class-0 seat style one step right and turns on option 0, which the screen then
        // shows as Lv. 2.
        Do("click SeatConfigurationVC(Clone)/buttonSeatDetail_0",
           "click SeatConfigurationVC(Clone)/SeatDetailVC/buttonSeatStyleRight",
           "click SeatConfigurationVC(Clone)/SeatDetailVC/buttonOptions_0");
        Assert.Contains("Lv. 2", Screen());
        Do("click SeatConfigurationVC(Clone)/SeatDetailVC/ButtonOK");
        // Each style step adds 40% to the seat price; the first economy option adds 1 a seat.
        price += (int)(seats * seat_price * 1.4f) - (int)(seats * seat_price) + seats * 10 / 10;
        // A worked case of the line above: 100 seats at a seat price of 5 add (int)700 - (int)500
        // + 100 = 300, and the style change leaves the seat count where it was.
        Assert.Equal(seats, gl.BuyPlaneSeatNum[0]);
        Assert.Equal(price, gl.BuyPlanePrice);
        Assert.Contains(Currency.currencyDollorK(price), Screen());

        Do("click SeatConfigurationVC(Clone)/buttonNext",
           "click UpgradePlaneVC(Clone)/buttonNextOrUpgrade",
           "click ConfirmBuyPlaneVC(Clone)/buttonNormalOrder", "click MessageBoxVC(Clone)/buttonOK");
        // Style 1 in the low bits, option 0 in bit 3.
        Assert.Equal(1 + 8, gl.Plane[0, 0].seat_classify[0]);
        // The plane is booked at the configured price, so its value includes both the style and
        // the option additions.
        Assert.Equal(price, gl.Plane[0, 0].value);
    }

    [Fact]
    public void HoldingThePitchArrowRepeatsItsStepAndThePriceFollows()
    {
        var gl = NewGamePastTutorial();
        Do("click GameMain/GameMainVC/buttonOrderPlane",
           "click OrderPlaneVC(Clone)/buy_plane/Models/Layer/" + Model("B707-320"),
           "click PlaneDetailVC(Clone)/overlay/buttonNext",
           "click SeatConfigurationVC(Clone)/buttonSeatDetail_0");
        // Pitch, seat count and price are all taken before the first press, so each later check
        // compares with the untouched configuration.
        int pitch = gl.BuyPlanePitch[0], seats = gl.BuyPlaneSeatNum[0], price = gl.BuyPlanePrice;
        // A touch with no duration is a single step, so pitch rises by exactly 1.
        Do("touch SeatConfigurationVC(Clone)/SeatDetailVC/buttonPitchPlus");
        Assert.Equal(pitch + 1, gl.BuyPlanePitch[0]);
        // The trailing 1 keeps the button held, and the repeated steps must take pitch more than
        // three above the start; on failure the message shows the value reached.
        Do("touch SeatConfigurationVC(Clone)/SeatDetailVC/buttonPitchPlus 1");
        Assert.True(gl.BuyPlanePitch[0] > pitch + 3, "pitch " + gl.BuyPlanePitch[0]);
        // Wider seats: fewer of them, and a lower price.
        Assert.True(gl.BuyPlaneSeatNum[0] < seats && gl.BuyPlanePrice < price);
        Do("click SeatConfigurationVC(Clone)/SeatDetailVC/ButtonOK");
        // The panel's OK must carry the lower price onto the configuration screen's total.
        Assert.Contains(Currency.currencyDollorK(gl.BuyPlanePrice), Screen());
    }

    [Fact]
    public void SellingAPlaneFromItsDetailPaysSixtyPercentOfItsValue()
    {
        var gl = NewGamePastTutorial();
        // Two planes, so that one remains after the sale and the fleet count can be checked as 1.
        Own(Model("B707-120"), 2);
        long cash = gl.CompanyCash[0];
        int value = gl.Plane[0, 0].value;
        OpenPlane(0);
        Assert.Contains("Value: " + Currency.currencyDollorK(value), Screen());

        // The wait gives the confirmation box time to come up after the sell-now option closes.
        Do("click " + Detail + "buttonSell",
           "click SellPlaneVC(Clone)/SellPlane/buttonSellNow",
           "click SellPlaneVC(Clone)/SellPlane/sell_now_option_vc/ButtonOK",
           "wait 1",
           "click MessageBoxVC(Clone)/buttonOK");
        // The sale pays (int)(value * 0.6f): a plane valued at 1000 brings 600.
        Assert.Equal(cash + (int)(value * 0.6f), gl.CompanyCash[0]);
        Assert.Equal(1, gl.PlaneNum[0]);
        Assert.Contains("Planes: 1", Screen());
    }

    [Fact]
    public void UpgradingAndRefittingAnOwnedPlaneChargeWhatTheScreensShow()
    {
        var gl = NewGamePastTutorial();
        int model = Model("B707-120");
        Own(model, 1);
        long cash = gl.CompanyCash[0];
        OpenPlane(0);
        Do("click " + Detail + "buttonUpgrade",
           "click UpgradePlaneVC(Clone)/Super/buttonUnit",
           "click UpgradePlaneVC(Clone)/buttonNextOrUpgrade",
           "click MessageBoxVC(Clone)/buttonYes", "wait 1",
           "click MessageBoxVC(Clone)/buttonOK");
        // The Super upgrade on a plane with nothing fitted costs two shares of (int)(price *
        // 0.1f): a model priced at 5000 costs 500 twice, 1000 in all. cash keeps this running
        // total so the refit below is checked against it.
        cash -= (int)(gl.PlaneInfo[model].price * 0.1f) * 2;
        Assert.Equal(cash, gl.CompanyCash[0]);
        Assert.Equal(3, gl.Plane[0, 0].engine);
        Assert.Contains("Weekly Flights: +10%", Screen());

        // Opens the refit for this plane and holds the bar's right arrow to change the seat split;
        // the refit's price then sits in BuyPlanePrice.
        Do("click " + Detail + "buttonRenovation", "touch SeatConfigurationVC(Clone)/buttonMoveBarRight 1");
        int price = gl.BuyPlanePrice;
        Assert.Contains(Currency.currencyDollorK(price), Screen());
        Do("click SeatConfigurationVC(Clone)/buttonNext",
           "click MessageBoxVC(Clone)/buttonYes", "wait 1",
           "click MessageBoxVC(Clone)/buttonOK");
        Assert.Equal(cash - price, gl.CompanyCash[0]);
        var seats = gl.Plane[0, 0].seat_num;
        // The plane's class-1 seats come from the configuration just confirmed.
        Assert.Equal(gl.BuyPlaneSeatNum[1], seats[1]);
        // An example of the expected text: 40 and 80 seats give Seats: 120 (40 / 80 / 0), with the
        // third figure written as 0.
        Assert.Contains(string.Format("Seats: {0} ({1} / {2} / 0)", seats[0] + seats[1], seats[0], seats[1]), Screen());
    }

    [Fact]
    public void AModelRefitCoversThePlanesInItsRangesAtTheShownCost()
    {
        var gl = NewGamePastTutorial();
        int model = Model("B707-120");
        Own(model, 3);
        // Two aged planes fall in the default ranges; the new one (2400 months left) does not.
        gl.Plane[0, 0].lifetime_left = 1500;
        gl.Plane[0, 1].lifetime_left = 2000;
        gl.Plane[0, 0].satisfaction = gl.Plane[0, 1].satisfaction = 600;
        // Clone makes a separate array, so a refit that wrote into this plane's seat_num would
        // show up as a difference from the copy.
        int[] untouched = (int[])gl.Plane[0, 2].seat_num.Clone();
        long cash = gl.CompanyCash[0];

        Do("click GameMain/GameMainVC/buttonPlaneList",
           "click PlaneListVC(Clone)/scrollView/rectTrScrollLayer/PlaneListUnit(Clone)[0]",
           "click PlaneListDetailVC(Clone)/buttonRenovation");
        Assert.Contains("Planes", Screen());
        // OK keeps the dialog's default ranges, and the held right arrow then changes the seat
        // split for every plane those ranges cover.
        Do("click SetRenovationVC(Clone)/buttonOK", "touch SeatConfigurationVC(Clone)/buttonMoveBarRight 1");
        // A plane with more than 1800 months left pays 40% of the refit.
        int price = gl.BuyPlanePrice;
        // A BuyModelPrice of 1000 gives 1400: the full price for the plane with 1500 months left,
        // plus 400 for the one with 2000.
        Assert.Equal(gl.BuyModelPrice + (int)(gl.BuyModelPrice * 0.4f), price);
        Assert.Contains(Currency.currencyDollorK(price), Screen());
        Do("click SeatConfigurationVC(Clone)/buttonNext",
           "click MessageBoxVC(Clone)/buttonYes", "wait 1",
           "click MessageBoxVC(Clone)/buttonOK");
        Assert.Equal(cash - price, gl.CompanyCash[0]);
        Assert.Equal(gl.BuyPlaneSeatNum[1], gl.Plane[0, 0].seat_num[1]);
        Assert.Equal(gl.BuyPlaneSeatNum[1], gl.Plane[0, 1].seat_num[1]);
        // Guards the two checks above: if the refit had left class 1 as it was, they would pass
        // without any refit happening.
        Assert.NotEqual(gl.BuyPlaneSeatNum[1], untouched[1]);
        Assert.Equal(untouched, gl.Plane[0, 2].seat_num);
    }

    [Fact]
    public void LeasingPaysAFifthDownChargesTheRentAndStaysUnderThirtyPercent()
    {
        var gl = NewGamePastTutorial();
        int f27 = Model("Fokker-F27");
        // Row button of the leasable model on the lease tab, used both for the refused lease and
        // for the accepted one.
        string lease_row = "click OrderPlaneVC(Clone)/lease_plane/Models/Layer/" + f27 + "/buttonUnit";
        Own(Model("B707-120"), 3);
        Do("click GameMain/GameMainVC/buttonOrderPlane", "click OrderPlaneVC(Clone)/LeaseTab", lease_row);
        // With three owned planes the 30% cap is 0.9 planes, below one, so even a single lease is
        // refused with message 104.
        Assert.Contains(gl.MessageContent[104], Screen());

        Do("click MessageBoxVC(Clone)/buttonOK");
        Own(Model("B707-120"), 1);
        long cash = gl.CompanyCash[0];
        // The down payment is a fifth of the model price: a price of 3000 gives 600.
        int down = (int)(gl.PlaneInfo[f27].price * 0.2f);
        Do(lease_row, "click PlaneDetailVC(Clone)/overlay/buttonNext", "click SeatConfigurationVC(Clone)/buttonNext");
        // On the lease path BuyPlanePrice holds the rent, which the screen shows followed by a
        // slash.
        int rent = gl.BuyPlanePrice;
        Assert.Contains(Currency.currencyDollorK(down), Screen());
        Assert.Contains(Currency.currencyDollorK(rent) + "/", Screen());
        // Four planes allow one leased plane (1.2 of 30%), not two.
        Do("click ConfirmBuyPlaneVC(Clone)/buttonQuantityPlus");
        Assert.Contains(gl.MessageContent[104], Screen());
        Do("click MessageBoxVC(Clone)/buttonOK",
           "click ConfirmBuyPlaneVC(Clone)/buttonNormalOrder", "click MessageBoxVC(Clone)/buttonOK");
        Assert.Equal(cash - down, gl.CompanyCash[0]);
        // Four owned planes plus the leased one; the leased plane carries value 0.
        Assert.Equal(5, gl.PlaneNum[0]);
        Assert.Equal(0, gl.Plane[0, 4].value);

        TurnOverMgr.TurnOver(0);
        // After one turn the rent appears as entry 0 of row 21 in company 0's history.
        Assert.Equal(rent, gl.UserHistory[0, 21, 0]);
    }

    [Fact]
    public void AnUpgradeOnAnOwnedPlaneChargesOnlyWhatItAdds()
    {
        var gl = NewGamePastTutorial();
        int model = Model("B707-120");
        Own(model, 1);
        // The power engine and the coating are already on the plane.
        gl.Plane[0, 0].engine = 2;
        gl.Plane[0, 0].coating = 1;
        long cash = gl.CompanyCash[0];
        // weight is one (int)(price * 0.1f) share, the same share that the full Super upgrade
        // charges twice in the earlier test.
        int weight = (int)(gl.PlaneInfo[model].price * 0.1f);
        OpenPlane(0);
        Do("click " + Detail + "buttonUpgrade");
        // With both parts already fitted and nothing picked yet, the upgrade button is disabled.
        Assert.Contains("[UpgradePlaneVC(Clone)/buttonNextOrUpgrade] (disabled)", Screen());
        Do("click UpgradePlaneVC(Clone)/Super/buttonUnit");
        Assert.Contains(Currency.currencyDollorK(weight), Screen());
        Do("click UpgradePlaneVC(Clone)/buttonNextOrUpgrade",
           "click MessageBoxVC(Clone)/buttonYes", "wait 1",
           "click MessageBoxVC(Clone)/buttonOK");
        Assert.Equal(cash - weight, gl.CompanyCash[0]);
        // Speed becomes 1.1 times the model's, and the range gains two shares of a tenth: a range
        // of 4000 becomes 4000 + 2 * 400 = 4800.
        Assert.Equal(gl.PlaneInfo[model].speed * 1.1f, gl.Plane[0, 0].speed, 3);
        Assert.Equal(gl.PlaneInfo[model].flight_range + 2 * (int)(gl.PlaneInfo[model].flight_range * 0.1f), gl.Plane[0, 0].flight_range);
    }
}
