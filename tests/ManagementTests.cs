/*
 * Plays the company management screens on a seeded game past its tutorial and checks each change
 * against g.gl and against the figures the views show. Text and Amount read labels by path, and
 * Amount turns a formatted figure into a number that can be compared with the game's counters.
 * Some tests run months directly with TurnOverMgr.TurnOver(0) to build history and then play one
 * month through the UI with PlayTurn. AddRoute gives the player a flown route where a view needs
 * one.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;

public class ManagementTests : Harness
{
    const string Manage = "CompanyManagementVC(Clone)";
    /// <summary>
    /// The investment tab's controls sit under Frame/_InvestmentVC of the management clone.
    /// </summary>
    const string Investment = Manage + "/Frame/_InvestmentVC";

    /// <summary>A new game whose tutorial is over, as the tutorial's last step leaves it.</summary>
    void NewGamePastTutorial(int rivals)
    {
        NewGame(rivals);
        // As in the airport tests, Next runs from the tutorial's last index so the tutorial closes
        // itself.
        g.gl.TutorialIdx = TutorialStep.TUTORIAL_END - 1;
        SceneLoader.tutorialMgr.Next();
        Engine.Run(0.5f);
    }

    /// <summary>A month played as the player plays it: the turn button, yes, the report's two pages.</summary>
    void PlayTurn()
    {
        // wait 2 separates the confirmation from the report pages, and each of those pages then
        // needs its own Next.
        Do("click GameMain/GameMainVC/buttonTurnOver", "click MessageBoxVC(Clone)/buttonYes", "wait 2",
           "click TurnOverInfoVC(Clone)/objReport/buttonNext", "click TurnOverInfoVC(Clone)/objShowRoute/buttonNext");
    }

    /// <summary>The player's plane flying New York - Boston, its route given cabin service set 1.</summary>
    static int AddRoute()
    {
        var gl = g.gl;
        int model = System.Array.FindIndex(gl.PlaneInfo, p => p.name == "B707-120");
        Function.AddPlaneForAI(0, model, 1);
        // The route takes the newest plane, at index PlaneNum[0] - 1, and becomes route
        // RouteNum[0] - 1, which is the value returned.
        Function.AddNewRoute(0, 0, new[] { City("New York"), City("Boston") }, gl.PlaneNum[0] - 1);
        gl.Route[0, gl.RouteNum[0] - 1].cabin_service_set = 1;
        return gl.RouteNum[0] - 1;
    }

    static int City(string name) { return System.Array.FindIndex(g.gl.City, c => c.name == name); }

    /// <summary>
    /// Expects the object to exist with a Text component. When Player.Find gives null, GetComponent
    /// throws.
    /// </summary>
    static string Text(string path) { return Player.Find(path).GetComponent<Text>().text; }

    /// <summary>A figure as the screen writes it ("$12,345K", "$ 1,950", "80 Mℓ").</summary>
    static long Amount(string path)
    {
        // Keeps only digits and minus signs, dropping currency signs, separators and units.
        // "$12,345K" becomes 12345, so K figures stay in thousands. A label with no digits leaves
        // an empty string, and long.Parse throws on it.
        string digits = new string(Text(path).Where(c => char.IsDigit(c) || c == '-').ToArray());
        return long.Parse(digits, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void SalaryRaiseGrowsThePayrollAndStaffingGrowsTheHeadcount()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        Do("click GameMain/GameMainVC/buttonManage");
        const string human = Manage + "/Frame/_HumanVC";
        // Payroll and headcount are read before any change so later reads can be compared with
        // them.
        long payroll = Amount(human + "/totalSalary");
        long staff = Amount(human + "/textTotalEmployee");

        // Already paid as the staff expect, so a raise asks first (message 99).
        Do("click " + human + "/empSalaryBtn_1");
        Assert.Contains("Raise the salary level anyway?", Screen());
        Do("click MessageBoxVC(Clone)/buttonYes");
        // Yes sets the salary level to 1, and the payroll label rises.
        Assert.Equal(1, gl.SalaryRate[0]);
        Assert.True(Amount(human + "/totalSalary") > payroll);

        // empRateBtn_1 raises staffing. The headcount label then matches EmployeeNum[0, 5].
        Do("click " + human + "/empRateBtn_1");
        Assert.True(Amount(human + "/textTotalEmployee") > staff);
        Assert.Equal(gl.EmployeeNum[0, 5], Amount(human + "/textTotalEmployee"));

        Do("click " + Manage + "/ButtonClose");
        Assert.Null(Player.Find(Manage));
    }

    [Fact]
    public void ServiceLevelAndCabinServiceSetReachTheRoutes()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        int route = AddRoute();
        // Satisfaction is taken before the cabin set changes, for the comparison after the
        // confirm.
        int satisfaction = gl.Route[0, route].service_satisfaction;
        Do("click GameMain/GameMainVC/buttonManage", "click " + Manage + "/TabInvestment",
           "click " + Investment + "/servicePlusButton", "click " + Investment + "/servicePlusButton");
        // Two presses give service level 2, and the label shows it.
        Assert.Equal(2, gl.InvestService[0]);
        Assert.Equal("2", Text(Investment + "/customserviceLevel"));

        // The advertisement view opens over the screen and closes, setting nothing.
        Do("click " + Investment + "/ButtonAdvertisement");
        Assert.Contains("Advertising", Screen());
        Do("click " + Manage + "/AdvertisementVC(Clone)/ButtonClose");
        Assert.Null(Player.Find(Manage + "/AdvertisementVC(Clone)"));

        // Meal3 picks meal level 3, one plus press makes the meal count 1, goods row 2 is switched
        // on, and the memo is typed before confirming.
        Do("click " + Investment + "/buttonCabinServiceSetting",
           "click CabinServiceVC(Clone)/Meal3", "click CabinServiceVC(Clone)/buttonMealCountPlus",
           "click CabinServiceVC(Clone)/rectTrGoodsScrollLayer/GoodsUnit(Clone)[2]",
           "type CabinServiceVC(Clone)/inputFieldMemo Long haul",
           "click CabinServiceVC(Clone)/buttonConfirm");
        // The confirmed set is read at index 1, the set AddRoute gave the route.
        var set = gl.UserCabinService[0, 1];
        Assert.Equal(3, set.meal_level);
        Assert.Equal(1, set.meal_count);
        Assert.Equal(1, set.supply_goods[2]);
        // cost[0] is the meal level's cost plus the chosen goods' cost, each from column 0 of its
        // table.
        Assert.Equal(gl.MealCost[3, 0] + gl.GoodsCost[2, 0], set.cost[0]);
        // The route flying set 1 is rated again with it, and the investment tab shows the set.
        Assert.Equal(gl.getServiceSatisfaction(City("New York"), City("Boston"), 0, 1), gl.Route[0, route].service_satisfaction);
        Assert.True(gl.Route[0, route].service_satisfaction > satisfaction);
        // The memo appears in the investment tab's first memo label.
        Assert.Equal("Long haul", Text(Investment + "/textSettingMemo_0"));

        // The staff and service changes are kept as the screen closes.
        Do("click " + Manage + "/ButtonClose");
        Assert.Null(Player.Find(Manage));
        Assert.Equal(2, gl.InvestService[0]);
    }

    [Fact]
    public void FuelIsBoughtAndSoldAtTheShownPrices()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        // One tank rented at the main hub's airport holds 80 Mℓ.
        Do("city " + City("New York"), "click GameMain/CityInfo/imageAirportInfoBg/buttonGoAirport",
           "click AirportUI/_ButtonFrame/FuelTank", "click RequestSubVC(Clone)/buttonPlus",
           "click RequestSubVC(Clone)/buttonRequest", "click AirportUI/buttonBack");
        // One rented tank at New York, the main hub, gives the capacity that Full fills.
        Assert.Equal(1, gl.UserAirport[0, City("New York")].fuel_tank);
        Do("click GameMain/GameMainVC/buttonManage", "click " + Manage + "/TabInvestment",
           "click " + Investment + "/fuelTradeButton");
        const string trade = "FuelTradeVC(Clone)";
        // The price graph runs over the months recorded, the price scaled to dollars.
        Assert.Equal(Currency.currency((long)gl.FuelPriceHistory[0] * 1000), Text(trade + "/graphPanel/YMax"));

        long cash = gl.CompanyCash[0];
        // Full fills the free capacity, which is 80 Mℓ with empty tanks.
        Do("click " + trade + "/Purchase/fuelPurchaseFull");
        Assert.Equal("80 Mℓ", Text(trade + "/Purchase/fuelPurchaseCount"));
        long price = Amount(trade + "/Purchase/fuelPurchasePrice");
        Do("click " + trade + "/Purchase/fuelPurchaseButton", "click MessageBoxVC(Clone)/buttonOK");
        // The price label is the whole charge: cash drops by exactly that amount, and the holding
        // and both capacity labels read 80.
        Assert.Equal(cash - price, gl.CompanyCash[0]);
        Assert.Equal(80f, gl.HoldingFuel[0]);
        Assert.Equal("80 Mℓ", Text(trade + "/holdingCapacity"));
        Assert.Equal("80 Mℓ", Text(Investment + "/haveStorage/holdingCapacity"));
        // Full tanks take no more.
        Assert.False(Player.Find(trade + "/Purchase/fuelPurchaseFull").GetComponent<Button>().interactable);

        Do("click " + trade + "/TabSell");
        // Five plus presses put 5 Mℓ up for sale, and 75 remain after the sale.
        for (int i = 0; i < 5; i++) Do("click " + trade + "/Sell/fuelSellPlus");
        long income = Amount(trade + "/Sell/fuelSellPrice");
        // Selling earns less per unit than buying cost. With a purchase price of 8000 for 80, five
        // units must bring in under 500.
        Assert.True(income < price * 5 / 80);
        Do("click " + trade + "/Sell/fuelSellButton", "click MessageBoxVC(Clone)/buttonOK");
        Assert.Equal(cash - price + income, gl.CompanyCash[0]);
        Assert.Equal(75f, gl.HoldingFuel[0]);
        // Selling below the average cost books the difference as a loss for the month.
        long loss = 5 * gl.AveFuelPrice[0] - income;
        // The range of 1 either side allows for rounding between the average price and the income.
        Assert.InRange(gl.User[0].asset_sales_loss, loss - 1, loss + 1);

        Do("click " + trade + "/ButtonClose");
        Assert.Null(Player.Find(trade));
    }

    [Fact]
    public void ABranchClosesAndOpensAndACityIsInvestedIn()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        int ny = City("New York");
        long cash = gl.CompanyCash[0];
        Do("click GameMain/GameMainVC/buttonManage", "click " + Manage + "/TabInvestment",
           "click " + Investment + "/ButtonCityInvestment");
        const string list = "CityInvestmentListVC(Clone)";
        const string row = list + "/scrollView/rectTrScrollLayer/CityInvestmentListUnit(Clone)[0]";
        // The first row is New York, the main hub chosen in setup.
        Assert.Equal("New York", Text(row + "/textCity"));

        // The main hub's branch is closed, then opened again at its price.
        Do("click " + row, "click CityInvestmentVC(Clone)/buttonBranch");
        Assert.Contains("Close the branch office in this city?", Screen());
        Do("click MessageBoxVC(Clone)/buttonYes");
        Assert.Equal(0, gl.UserCity[0, ny].branch);
        Do("click " + row, "click CityInvestmentVC(Clone)/buttonBranch");
        Assert.Contains("Open a branch office in this city?", Screen());
        Do("click MessageBoxVC(Clone)/buttonYes");
        Assert.Equal(1, gl.UserCity[0, ny].branch);
        // Cash ends BranchOpenCost below its starting value, so closing the branch returned
        // nothing.
        Assert.Equal(cash - gl.BranchOpenCost, gl.CompanyCash[0]);

        // Investing needs a route flown from the city.
        AddRoute();
        int level = gl.UserCity[0, ny].invest_level;
        Do("click " + row, "click CityInvestmentVC(Clone)/buttonPlus");
        // The cost label is read before confirming and must equal the invest_cost that gets
        // stored.
        long cost = Amount("CityInvestmentVC(Clone)/textInvestmentCost");
        Do("click CityInvestmentVC(Clone)/buttonConfirm");
        Assert.Equal(level + 1, gl.UserCity[0, ny].invest_level);
        Assert.Equal(cost, gl.UserCity[0, ny].invest_cost);
        // The list's totals are counted afresh, not added to the ones it opened with.
        Assert.Equal("1", Text(list + "/textInvestCity"));
        Assert.Equal(Currency.currencyDollorK(cost), Text(list + "/textInvestCost"));
        // Two cities have routes: New York and Boston, the two ends of the new route.
        Assert.Equal("2", Text(list + "/textRouteCity"));
    }

    [Fact]
    public void ARivalIsTakenOverWhenCashAllowsAndRefusedWhenNot()
    {
        NewGamePastTutorial(2);
        var gl = g.gl;
        // Six months run directly so that the rivals have planes and routes, as the assert below
        // requires.
        for (int i = 0; i < 6; i++) TurnOverMgr.TurnOver(0);
        // A rival that has offered itself for a merger, as User.CheckMnACompany marks it.
        int rival = gl.RouteNum[1] > gl.RouteNum[2] ? 1 : 2;
        // The rival with more routes is picked, with company 2 on a tie. It is the only row the
        // MnA tab then lists.
        gl.User[rival].mna_user_idx = -1;
        int planes = gl.PlaneNum[rival], routes = gl.RouteNum[rival];
        Assert.True(planes > 0 && routes > 0);

        Do("click GameMain/GameMainVC/buttonManage", "click " + Manage + "/TabMnA");
        const string row = Manage + "/Frame/_MnAVC/scrollView/rectTrScrollLayer/MnAUnit(Clone)[0]";
        Assert.Equal(gl.CompanyName[rival], Text(row + "/textCompanyName"));
        Assert.Null(Player.Find(Manage + "/Frame/_MnAVC/scrollView/rectTrScrollLayer/MnAUnit(Clone)[1]"));
        long price = Amount(row + "/textCost");
        // One below the quoted price is refused with a cash message, and the rival keeps running.
        gl.CompanyCash[0] = price - 1;
        Do("click " + row + "/ButtonTakeOver");
        Assert.Contains("You do not have enough cash.", Screen());
        Do("click MessageBoxVC(Clone)/buttonOK");
        Assert.Equal(1, gl.User[rival].running);

        // The rival is looked at on the map first, then the player's own company again.
        Do("click " + row + "/buttonView");
        Assert.Null(Player.Find(Manage));
        Assert.Equal(rival, gl.CompanyIndex);
        Do("click GameMain/GameMainVC/buttonChangeCompany", "click GameMain/GameMainVC/buttonManage", "click " + Manage + "/TabMnA");
        Assert.Equal(0, gl.CompanyIndex);

        // Cash of exactly the price is enough.
        gl.CompanyCash[0] = price;
        long cash = gl.CompanyCash[0], rival_cash = gl.CompanyCash[rival];
        Do("click " + row + "/ButtonTakeOver", "click MessageBoxVC(Clone)/buttonYes", "click MessageBoxVC(Clone)/buttonOK");
        Assert.Null(Player.Find(Manage));
        Assert.Equal(0, gl.User[rival].running);
        Assert.Equal(planes, gl.PlaneNum[0]);
        Assert.Equal(routes, gl.RouteNum[0]);
        // Cash ends as the cash before, minus the price, plus the rival's cash.
        Assert.Equal(cash - price + rival_cash, gl.CompanyCash[0]);
        // Each route flies the planes that now name it, under the player's own ids.
        Function.MakeArrayIndex();
        for (int r = 0; r < gl.RouteNum[0]; r++)
            foreach (int id in gl.Route[0, r].plane_idx.Where(id => id > 0))
                Assert.Equal(gl.Route[0, r].idx, gl.Plane[0, gl.getPlaneArrayIndex(0, id)].route_idx);
        // The main view's route count label reflects the merged routes.
        Assert.Equal(gl.RouteNum[0].ToString(), Text("GameMain/GameMainVC/textRouteNum"));
    }

    [Fact]
    public void TheRankListsEveryCompanyAndARivalIsViewedAndLeft()
    {
        NewGamePastTutorial(3);
        var gl = g.gl;
        // Two months run directly and one through the UI, so the rank view has values to order.
        for (int i = 0; i < 2; i++) TurnOverMgr.TurnOver(0);
        PlayTurn();
        Do("click GameMain/GameMainVC/buttonRank");
        const string rows = "RankVC(Clone)/scrollView/rectTrScrollLayer/RankUnit(Clone)";
        // The expected order sorts company indexes by CompanyValue, highest first. Each row shows
        // its 1-based rank and name, and no row follows the last company.
        var by_value = Enumerable.Range(0, gl.TotalPlayerNum).OrderByDescending(i => gl.CompanyValue[i]).ToArray();
        for (int n = 0; n < by_value.Length; n++)
        {
            Assert.Equal((n + 1).ToString(), Text(rows + "[" + n + "]/textRank"));
            Assert.Equal(gl.CompanyName[by_value[n]], Text(rows + "[" + n + "]/textCompanyName"));
        }
        Assert.Null(Player.Find(rows + "[" + by_value.Length + "]"));

        Do("click RankVC(Clone)/SortPassenger");
        // Sorting by passengers puts first the highest passenger count of the latest month,
        // history column 0.
        int most = Enumerable.Range(0, gl.TotalPlayerNum).Max(i => gl.UserHistory[i, History.PassengerNum, 0]);
        Assert.Equal(Currency.currency(most), Text(rows + "[0]/textValue"));
        Do("click RankVC(Clone)/SortValue");

        // The first company in value order that is not the player is viewed.
        int shown = by_value.First(i => i != 0);
        int n_shown = System.Array.IndexOf(by_value, shown);
        Do("click " + rows + "[" + n_shown + "]/buttonView");
        Assert.Null(Player.Find("RankVC(Clone)"));
        Assert.Equal(shown, gl.CompanyIndex);
        Assert.Contains(gl.CompanyName[shown], Screen());
        // While a rival is shown the turn button is disabled, and changing back enables it again.
        Assert.False(Player.Find("GameMain/GameMainVC/buttonTurnOver").GetComponent<Button>().interactable);

        Do("click GameMain/GameMainVC/buttonChangeCompany");
        Assert.Equal(0, gl.CompanyIndex);
        Assert.Contains(gl.CompanyName[0], Screen());
        Assert.True(Player.Find("GameMain/GameMainVC/buttonTurnOver").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ARivalsRankGraphDrawsTheRivalsRanks()
    {
        NewGamePastTutorial(3);
        var gl = g.gl;
        for (int i = 0; i < 4; i++) TurnOverMgr.TurnOver(0);
        PlayTurn();
        Do("click GameMain/GameMainVC/buttonRank");
        // n is the first list position held by a rival, so that rival's rank is n + 1.
        int n = System.Array.FindIndex(g.rank_vc.sortArray, c => c != 0);
        int rival = g.rank_vc.sortArray[n];
        Do("click RankVC(Clone)/scrollView/rectTrScrollLayer/RankUnit(Clone)[" + n + "]/ButtonGraph");
        Assert.Contains("Rank Graph", Screen());
        // Oldest month first; the newest point is the rival's row.
        int months = Enumerable.Range(0, Global.HistoryNum).TakeWhile(k => gl.UserHistory[rival, History.CompanyValueRank, k] != 0).Count();
        Assert.True(months > gl.TurnNum);
        for (int k = 0; k < months; k++)
            Assert.Equal(k == 0 ? n + 1 : gl.UserHistory[rival, History.CompanyValueRank, k], gl.GraphData[0, months - 1 - k]);
        // The top label is the largest plotted rank.
        Assert.Equal(Enumerable.Range(0, months).Max(k => gl.GraphData[0, k]).ToString(), Text("RankGraphVC(Clone)/graphPanel/YMax"));

        Do("click RankGraphVC(Clone)/ButtonClose");
        Assert.Null(Player.Find("RankGraphVC(Clone)"));
        Assert.NotNull(Player.Find("RankVC(Clone)"));

        // The player's own graph reads the player's ranks.
        int mine = System.Array.IndexOf(g.rank_vc.sortArray, 0);
        Do("click RankVC(Clone)/scrollView/rectTrScrollLayer/RankUnit(Clone)[" + mine + "]/ButtonGraph");
        // For the player, the newest point equals the stored rank for month 0.
        Assert.Equal(gl.UserHistory[0, History.CompanyValueRank, 0], gl.GraphData[0, months - 1]);
        Do("click RankGraphVC(Clone)/ButtonClose");
    }

    [Fact]
    public void TheReportSumsTheBooksByMonthQuarterAndYear()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        AddRoute();
        // Thirteen direct months plus one played give turn 14.
        for (int i = 0; i < 13; i++) TurnOverMgr.TurnOver(0);
        PlayTurn();
        Assert.Equal(14, gl.TurnNum);
        Do("click GameMain/GameMainVC/buttonReport");
        const string report = "ReportVC(Clone)";
        const string dates = report + "/scrollView/rectTrScrollLayer/DateListUnit(Clone)";

        // Last month: February 1961, each line the month's booking.
        Assert.Equal("1961.2", Text(report + "/textDate"));
        // Line0 and Line4 carry passenger income and personnel expense from history month 0.
        Assert.Equal(Currency.currencyDollorK(gl.UserHistory[0, History.PassengerIncome, 0]), Text(report + "/Line0/Value"));
        Assert.Equal(Currency.currencyDollorK(gl.UserHistory[0, History.PersonalExp, 0]), Text(report + "/Line4/Value"));
        AssertSums(report, 0, 1);

        // The quarter before last: July to September 1960.
        Do("click " + report + "/TabQuarter", "click " + dates + "[1]");
        Assert.Equal("1960.3/4", Text(report + "/textDate"));
        Assert.Equal("1960.3/4", Text(dates + "[1]/textDate"));
        // History index k counts months back from February 1961 at k 0, so July to September 1960
        // are k 7, 6 and 5. The sum therefore starts at 2 + 3 = 5 and covers three months.
        AssertSums(report, 2 + 3, 3);

        // The one whole year played: 1960, two months back.
        Do("click " + report + "/TabYear");
        Assert.Equal("1960", Text(report + "/textDate"));
        Assert.Null(Player.Find(dates + "[1]"));
        // 1960 runs from December at k 2 back to January at k 13, twelve months. Only one year row
        // exists.
        AssertSums(report, 2, 12);

        Do("click " + report + "/ButtonClose");
        // Closing the report clears g.report_vc.
        Assert.Null(g.report_vc);
    }

    /// <summary>The report's income, expenses and profit against the months the turn booked.</summary>
    void AssertSums(string report, int first, int months)
    {
        var gl = g.gl;
        // Sums one history row over k from first to first + months - 1, widening to long before
        // adding.
        long Sum(int row) { return Enumerable.Range(first, months).Sum(k => (long)gl.UserHistory[0, row, k]); }
        // The income figure is history rows 7 to 10 added together over the range.
        long income = new[] { 7, 8, 9, 10 }.Sum(Sum);
        long profit = Sum(History.CompanyProfit);
        // A positive income keeps the comparisons from being between zeros.
        Assert.True(income > 0);
        Assert.Equal(Currency.currencyDollorK(income), Text(report + "/textIncome"));
        Assert.Equal(Currency.currencyDollorK(profit), Text(report + "/textProfit"));
        // The expense is read back from its label and must equal income minus profit.
        Assert.Equal(income - profit, Amount(report + "/textExpense"));
    }
}
