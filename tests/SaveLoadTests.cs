/*
 * Covers saving, loading, deleting and mailing saved games, exiting to the title, alarms, options
 * with the 2D map, help, city search and the end of a game, mostly through scripted clicks.
 * SavedState turns the fields a save keeps into one line of text for each city, company, plane,
 * route, news item and alarm, reading named fields by reflection. A snapshot taken before saving
 * can therefore be compared, line by line, with one taken after a restart and a load. player.Start
 * restarts at the title, and Device.Calls records the calls made to the device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityPlayer;
using Xunit;

/// <summary>Save, load, delete and exit; alarms; options and the flat map; city search; the end.</summary>
public class SaveLoadTests : Harness
{
    /// <summary>
    /// Path prefix of the main screen's menu buttons.
    /// </summary>
    const string Menu = "GameMain/GameMainVC/";

    void NewGamePastTutorial(int rivals)
    {
        // rivals goes to NewGame; the save test passes 2, so rival companies also appear in the
        // snapshot.
        NewGame(rivals);
        g.gl.TutorialIdx = TutorialStep.TUTORIAL_END - 1;
        SceneLoader.tutorialMgr.Next();
        Engine.Run(0.5f);
    }

    static int City(string name) { return Array.FindIndex(g.gl.City, c => c.name == name); }

    /// <summary>A company with a plane on a route, two months played and an alert.</summary>
    static void PlayTwoMonthsWithARoute()
    {
        var gl = g.gl;
        int model = Array.FindIndex(gl.PlaneInfo, p => p.name == "B707-120");
        Function.AddPlaneForAI(0, model, 1);
        // The route uses the plane just added, at PlaneNum - 1, between New York and Boston.
        Function.AddNewRoute(0, 0, new[] { City("New York"), City("Boston") }, gl.PlaneNum[0] - 1);
        TurnOverMgr.TurnOver(0);
        TurnOverMgr.TurnOver(0);
        // Alarm 12 is added after the turns, at the current turn, so the saved state also holds an
        // alarm.
        Info.AddNewAlarm(12, 0, 0, 0, gl.TurnNum);
    }

    void SaveTo(int slot)
    {
        // Opens the menu and then Save, picks the slot, answers Yes, confirms the notice and
        // closes; the slot must be one the player is allowed to save to.
        Do("click " + Menu + "lsButtonMenu", "click " + Menu + "rectTrMenuGroup/ButtonSave",
           "click SaveLoadVC/Slot" + slot + "/buttonSlot", "click MessageBoxVC(Clone)/buttonYes",
           "click MessageBoxVC(Clone)/buttonOK", "click SaveLoadVC/buttonClose");
    }

    // ---- the state a save keeps, as text, field by field --------------------------------
    static string Show(object v)
    {
        // Any enumerable except a string is written as [a;b;...], recursively, so a
        // multi-dimensional array comes out flat in row-major order; strings stay whole instead of
        // splitting into characters.
        if (v is IEnumerable e && !(v is string)) return "[" + string.Join(";", e.Cast<object>().Select(Show)) + "]";
        // InvariantCulture writes numbers in one format whatever the machine's culture, for
        // example 1.5 and never 1,5, so snapshots taken at different times compare equal.
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    static string F(object o, string names)
    {
        // Writes name=value for each space-separated field name; GetField finds only public
        // fields, so a misspelt name gives null and throws at GetValue instead of leaving a silent
        // gap.
        return string.Join(" ", names.Split(' ').Select(n => n + "=" + Show(o.GetType().GetField(n).GetValue(o))));
    }

    static List<string> SavedState()
    {
        var gl = g.gl;
        var s = new List<string>
        {
            F(gl, "TurnNum GameLevel StartTurnNum EndTurnNum TutorialDone GameMode PlayerNum AIPlayerNum TotalPlayerNum"
                + " TimePassing SelectedCityNum EconomyGrowth EconomyCrisis CrisisStartTurn CrisisFallingPeriod"
                + " CrisisBottomPeriod FuelPrice FuelPriceGrowth FuelCrisis FuelCrisisStartTurn FuelCrisisRisingPeriod"
                + " PlaneAutoReplace SetAutoChangePreviousPlaneLife SetAutoChangeNewPlaneLife SetAutoChangeNewPlaneSize"
                + " TravelerHistory FuelPriceHistory NewsNum NewNewsCount AlarmNum IsNewAlarm IsEndTurn"),
        };
        // One line per city joins the selection flag, the city's fields and its airport's fields.
        for (int i = 0; i < Global.CityNum; i++)
        {
            s.Add("city " + i + " selected=" + gl.CitySelection[i] + " "
                  + F(gl.City[i], "exist hub busi_level_pre tour_level_pre development_rate developing busi_level tour_level") + " "
                  + F(gl.AirportInfo[i], "own level airport_style background_img runaway_num total_slot used_slot passanger_num"
                      + " cargo_ton route_num slot_cost landing_cost office_cost counter_cost lounge_cost fueltank_cost"
                      + " mnt_depot_cost warehouse_cost slot_income office_income counter_income lounge_income storage_income"
                      + " maintenance_income fueltank_income tax_income total_income name code build_turn upgrade_turn"
                      + " upgrade_airport_style turn order_status full_count"));
        }
        for (int u = 0; u < gl.TotalPlayerNum; u++)
        {
            // The colour table is read flat as 8 by 3: i from 0 to 23 maps to [i / 3, i % 3], so i
            // = 7 is entry [2, 1].
            s.Add("company " + u + " " + gl.CompanyName[u] + " logo=" + gl.CompanyLogoIndex[u] + " cash=" + gl.CompanyCash[u]
                  + " value=" + gl.CompanyValue[u] + " pre=" + gl.CompanyCashPre[u] + "/" + gl.CompanyValuePre[u]
                  + " main=" + gl.MainCity[u] + " country=" + gl.CountryIndex[u] + " service=" + Show(gl.ServiceLevel[u])
                  + "/" + gl.InvestService[u] + " fuel=" + Show(gl.HoldingFuel[u]) + "/" + gl.AveFuelPrice[u]
                  + " staff=" + gl.SalaryRate[u] + "/" + gl.EmployeeRate[u]
                  + " salary=" + Show(Enumerable.Range(0, 5).Select(i => gl.EmployeeSalary[u, i]))
                  + " employees=" + Show(Enumerable.Range(0, 6).Select(i => gl.EmployeeNum[u, i]))
                  + " colors=" + Show(Enumerable.Range(0, 24).Select(i => gl.CompanyPlaneColor[u, i / 3, i % 3])));
            s.Add("user " + u + " " + F(gl.User[u], "running level cash_save salary_basis fuel_exp_save maintenance_exp_save"
                  + " airport_value mna_user_idx company_profit ai_character branch_build_exp buyplane_exp sellplane_income asset_sales_loss"));
            // History is 28 rows of 60 entries read flat: i = 61 maps to row 1, entry 1.
            s.Add("history " + u + " " + Show(Enumerable.Range(0, 28 * 60).Select(i => gl.UserHistory[u, i / 60, i % 60])));
            for (int i = 0; i < Global.CityNum; i++)
            {
                s.Add("user city " + u + " " + i + " " + F(gl.UserAirport[u, i], "owned_slot used_slot counter counter_usage office"
                      + " office_usage lounge fuel_tank mnt_depot warehouse hotel limousine travel_agency hotel_profit limousine_profit"
                      + " travel_agency_profit passenger_num cargo_ton route_num") + " "
                      + F(gl.UserCity[u, i], "exist branch name_value invest_level branch_exp invest_cost"));
            }
            // Only planes below PlaneNum are listed, so array entries beyond the fleet are not
            // compared.
            for (int i = 0; i < gl.PlaneNum[u]; i++)
            {
                s.Add("plane " + u + " " + i + " " + F(gl.Plane[u, i], "idx model order_status value lifetime_left satisfaction engine"
                      + " coating seat_num seat_pitch seat_classify route_idx flight_range speed fuel_efficiency sell_price renovated_turn"));
            }
            for (int i = 0; i < gl.RouteNum[u]; i++)
            {
                // Each route line also carries the route's copy in RoutePre and the RouteSum entry
                // for its city pair in the route's own direction.
                s.Add("route " + u + " " + i + " " + F(gl.Route[u, i], "idx classify schedule cabin_service_set service_satisfaction"
                      + " satisfaction start_turn stop_over favorite fare_income additional_income personal_exp depreciation_exp"
                      + " flight_exp slot_exp fuel_exp maintenance_exp city airport plane_idx fare fare_base occupancy_class"
                      + " passenger_class occupancy passenger profit") + " pre " + F(gl.RoutePre[u, i], "schedule cabin_service_set fare occupancy_class")
                      + " sum " + F(gl.RouteSum[gl.Route[u, i].city[0], gl.Route[u, i].city[1]], "company_num schedule_num"));
            }
            // Cabin sets 1 to 6 are included; index 0 is not.
            for (int j = 1; j < 7; j++)
            {
                s.Add("cabin " + u + " " + j + " " + F(gl.UserCabinService[u, j], "meal_count meal_level supply_goods cost point description"));
            }
        }
        for (int i = 0; i < gl.NewsNum; i++) s.Add("news " + F(gl.News[i], "msg_index arg turn"));
        // News is written up to NewsNum, while alarms are a list and are written in full.
        foreach (var a in gl.Alarm) s.Add("alarm " + F(a, "msg_index arg turn"));
        return s;
    }

    // ---- save and load -----------------------------------------------------------------
    [Fact]
    public void SaveThenLoadAfterARestartRestoresTheGameFieldByField()
    {
        NewGamePastTutorial(2);
        PlayTwoMonthsWithARoute();
        // The snapshot and the cash are taken before saving, so they can be compared after the
        // load.
        var before = SavedState();
        long cash = g.gl.CompanyCash[0];

        Do("click " + Menu + "lsButtonMenu", "click " + Menu + "rectTrMenuGroup/ButtonSave");
        // Slot 5 is the autosave: the player cannot save over it.
        Assert.Contains("[SaveLoadVC/Slot5/buttonSlot] (disabled)", Screen());
        // Saves into slot 1, with Yes confirming.
        Do("click SaveLoadVC/Slot1/buttonSlot", "click MessageBoxVC(Clone)/buttonYes");
        Assert.Contains("The game has been saved.", Screen());

        // Restarts at the title, so the comparison below checks what the load puts back and not
        // what was left over from play.
        player.Start();
        Do("click TitleVC/buttonLoadGame");
        Assert.Contains("1960.03", Screen());
        Assert.Contains("Blue Sky Air", Screen());
        Do("click SaveLoadVC/Slot1/buttonSlot", "click MessageBoxVC(Clone)/buttonYes", "wait 1");

        Assert.Equal("GameMain_3D", SceneManager.GetActiveScene().name);
        Assert.Equal(before, SavedState());
        // The main screen writes the month without the leading zero that the slot list uses.
        Assert.Contains("1960.3", Screen());
        Assert.Contains(Currency.currencyLDollor(cash), Screen());
    }

    [Fact]
    public void LoadingInGameGoesBackToTheSlotAndSlotsAreDeletedOrMailed()
    {
        NewGamePastTutorial(1);
        // Saved at turn 0, before the cash and the turn are changed.
        SaveTo(0);
        long cash = g.gl.CompanyCash[0];
        // Changes the load must undo: 12345 more cash and one more turn.
        g.gl.CompanyCash[0] += 12345;
        TurnOverMgr.TurnOver(0);

        Do("click " + Menu + "lsButtonMenu", "click " + Menu + "rectTrMenuGroup/ButtonLoad",
           "click SaveLoadVC/Slot0/buttonSlot", "click MessageBoxVC(Clone)/buttonYes", "wait 1");
        // The load is back at turn 0, with the cash as saved.
        Assert.Equal(0, g.gl.TurnNum);
        Assert.Equal(cash, g.gl.CompanyCash[0]);
        Assert.Contains("1960.1", Screen());

        Do("click " + Menu + "lsButtonMenu", "click " + Menu + "rectTrMenuGroup/ButtonSave",
           "click SaveLoadVC/Slot0/buttonDeleteOrSendMail", "click MessageBoxVC(Clone)/buttonYes");
        // The deleted slot's file is gone and the slot reads Empty.
        Assert.False(File.Exists(Path.Combine(data_path, "savedgame_0.dat")));
        Assert.Contains("Empty", Screen());

        // In the bug-report mode the slot's button mails the save through the device.
        SaveTo(3);
        Do("click " + Menu + "lsButtonMenu", "click " + Menu + "rectTrMenuGroup/ButtonLoad",
           "click SaveLoadVC/buttonBugReport", "click SaveLoadVC/Slot3/buttonDeleteOrSendMail");
        // Device.Calls holds the mail request with the data path and slot 3, and the file stays in
        // place.
        Assert.Contains("javaPostEmail(" + Application.persistentDataPath + ", 3)", Device.Calls);
        Assert.True(File.Exists(Path.Combine(data_path, "savedgame_3.dat")));
    }

    [Fact]
    public void AGameFromTheThirdYearLoadsOnlyThroughTheFullVersionCheck()
    {
        NewGamePastTutorial(1);
        // Two turns are called two months above, so turn 24 is the first month of the third year.
        g.gl.TurnNum = 24;
        SaveTo(2);
        player.Start();
        // Cleared after the restart so that the device-info call checked below comes from the load
        // itself.
        Device.Calls.Clear();
        Do("click TitleVC/buttonLoadGame", "click SaveLoadVC/Slot2/buttonSlot", "click MessageBoxVC(Clone)/buttonYes", "wait 1");

        // The load does not leave the title, and the game is not the full version.
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.Equal(0, g.gl.FullVersion);
        Assert.Contains("javaGetDeviceInfo()", Device.Calls);
    }

    [Fact]
    public void ExitSavesTheGameAndReturnsToTheTitle()
    {
        NewGamePastTutorial(1);
        Do("click " + Menu + "buttonExit");
        Assert.Contains("Save and return to the title screen?", Screen());
        Do("click MessageBoxVC(Clone)/buttonYes", "wait 1");

        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        // Exiting writes the save into slot 6's file.
        Assert.True(File.Exists(Path.Combine(data_path, "savedgame_6.dat")));
        Assert.False(g.gl.IsGamePlaying);
        // The title offers the full-version button again.
        Assert.Contains("[TitleVC/buttonFullVersion]", Screen());
        // The title works as at the start: a new game can be set up again.
        Do("click TitleVC/buttonNewGame");
        Assert.Equal("GameSetting", SceneManager.GetActiveScene().name);
    }

    // ---- alarms ------------------------------------------------------------------------
    [Fact]
    public void AlarmsAreListedAndDeletedOneOrAll()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        Info.AddNewAlarm(10, 0, 0, 0, gl.TurnNum);
        Info.AddNewAlarm(12, 0, 0, 0, gl.TurnNum);
        // Three alarms: kinds 10 and 12 for the company, and kind 7 with Boston's index as its
        // argument, which puts that airport's name into the text.
        Info.AddNewAlarm(7, City("Boston"), 0, 0, gl.TurnNum);

        Do("click " + Menu + "buttonAlarm", "wait 0.5");
        const string rows = "GameMain/AlarmVC(Clone)/frameAlarm/ScrollView/rectTrScrollLayer/";
        string screen = Screen();
        Assert.Contains("Your staff expect higher pay.", screen);
        Assert.Contains("Your fuel reserve has run out.", screen);
        Assert.Contains("Check-in counters at Logan International Airport (Boston, United States) are overloaded.", screen);
        Assert.Contains("[" + rows + "AlarmItem(Clone)[0]/goBtn]", screen);
        // Opening the list clears the new-alarm flag.
        Assert.False(gl.IsNewAlarm);

        Do("click " + rows + "AlarmItem(Clone)[0]/deleteBtn");
        // Deleting one row lowers both the count and the list to 2, and the two must agree.
        Assert.Equal(2, gl.AlarmNum);
        Assert.Equal(2, gl.Alarm.Count);

        Do("click GameMain/AlarmVC(Clone)/frameAlarm/ButtonRemoveAll");
        Assert.Contains("Delete all items in this list?", Screen());
        Do("click MessageBoxVC(Clone)/buttonYes");
        Assert.Empty(gl.Alarm);
        Assert.Equal(0, gl.AlarmNum);
        Assert.DoesNotContain("AlarmItem(Clone)", Screen());

        Do("click GameMain/AlarmVC(Clone)/TabNotice");
        // The notices tab is empty, since only alarms were added.
        Assert.Contains("No notices.", Screen());
        Do("click GameMain/AlarmVC(Clone)/ButtonClose");
        Assert.DoesNotContain("AlarmVC", Screen());
    }

    [Fact]
    public void AlarmGoOpensItsTargetAndBackReturnsToTheList()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        Info.AddNewAlarm(7, City("Boston"), 0, 0, gl.TurnNum);
        const string row = "GameMain/AlarmVC(Clone)/frameAlarm/ScrollView/rectTrScrollLayer/AlarmItem(Clone)[0]/";
        // goBtn on the Boston alarm opens that city's airport scene; back then returns to the main
        // scene with the alarm list still open.
        Do("click " + Menu + "buttonAlarm", "wait 0.5", "click " + row + "goBtn", "wait 1");
        Assert.Equal("Airport", SceneManager.GetActiveScene().name);
        Assert.Contains("Logan International Airport", Screen());
        Do("click AirportUI/buttonBack", "wait 1");
        Assert.Equal("GameMain_3D", SceneManager.GetActiveScene().name);
        Assert.Contains("[" + row + "goBtn]", Screen());
    }

    // ---- options and the flat map ------------------------------------------------------
    [Fact]
    public void OptionsAreKeptAcrossARestartAndTheFlatMapIsUsed()
    {
        NewGamePastTutorial(1);
        Do("click " + Menu + "buttonOption",
           "click OptionVC(Clone)/CityLabelSizePlus", "click OptionVC(Clone)/CityLabelSizePlus",
           "click OptionVC(Clone)/toggleMusic", "click OptionVC(Clone)/buttonMapType");
        // Two presses of plus give label size 27.
        Assert.Contains("City label size 27", Screen());
        Assert.Contains("Map: 2D map", Screen());
        // Toggling music stops the music speaker.
        Assert.False(g.gl.Speaker_Music.isPlaying);
        Do("click OptionVC(Clone)/buttonClose", "wait 1");
        // Closing the options after switching the map type loads the 2D main scene.
        Assert.Equal("GameMain_2D", SceneManager.GetActiveScene().name);

        player.Start();
        var gl = g.gl;
        // After a restart all three options read back as set, so they outlast the running game.
        Assert.Equal(27, gl.CityLabelSize);
        Assert.Equal(0, gl.MusicOn);
        // MapType 1 is the 2D map.
        Assert.Equal(1, gl.MapType);

        // A new game after the restart also opens on the 2D map.
        NewGame(1);
        Assert.Equal("GameMain_2D", SceneManager.GetActiveScene().name);
        var map = Assert.IsType<MapManager2D>(SceneLoader.Mmgr);
        Assert.Same(map, g.map_mgr_2d);
        // The stored label size reaches the map's city labels.
        Assert.Equal(27, map.labels[0].cityName.fontSize);
        // The map is moved onto the main hub, and the other cities lie as City.position places them.
        int ny = gl.MainCity[0], boston = City("Boston");
        Assert.Equal(Vector3.zero, map.GetCityPosition(ny));
        Vector3 offset = map.GetCityPosition(boston);
        Assert.Equal((gl.City[boston].position[0] - gl.City[ny].position[0]) * map.MapScale, offset.x, 3);
        // x is taken as city minus hub and y as hub minus city: a hub at (100, 50) and a city at
        // (110, 40) with MapScale 2 give (20, 20).
        Assert.Equal((gl.City[ny].position[1] - gl.City[boston].position[1]) * map.MapScale, offset.y, 3);
        Assert.Contains("New York", Screen());
    }

    // ---- help --------------------------------------------------------------------------
    [Fact]
    public void HelpShowsThePageItsScreenSetsAndFreesTheAirportOnClose()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        // The screens with a help button (theirs come with their own parts of the game) set the page
        // and open the help; the airport's help also counts as one of the airport's sub views.
        gl.HelpNum = 0;
        gl.IsAirportView = gl.IsAirportSubView = true;
        // HelpVC is created straight from Resources, and the engine run lets it start up before
        // the checks.
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/HelpVC"));
        Engine.Run(0.5f);
        Assert.Contains("Help", Screen());
        // HelpNum 0 with the airport flags set shows the airport's page.
        Assert.Contains("Airport: see who owns this airport", Screen());
        Do("click HelpVC(Clone)/buttonClose");
        Assert.DoesNotContain("HelpVC", Screen());
        // Closing help clears IsAirportSubView again.
        Assert.False(gl.IsAirportSubView);
    }

    // ---- city search -------------------------------------------------------------------
    [Fact]
    public void CitySearchFindsACityByNameOrAirportCodeAndSelectsIt()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        // Typing part of a name lists the matching cities.
        Do("type GameMain/CitySearch/InputSearch Seo");
        Assert.Contains("Seoul", Screen());
        Do("click GameMain/CitySearch/ResultList/Layer/ButtonCity0");
        Assert.Equal(City("Seoul"), gl.SelectedCity);
        Assert.True(gl.CityInfoOn);
        // Choosing a result selects the city, opens its info and clears the result list.
        Assert.DoesNotContain("ResultList/Layer/ButtonCity", Screen());

        // The category button switches the search to airport codes, and lowercase input still
        // finds BOS.
        Do("click GameMain/CitySearch/ButtonCategory", "type GameMain/CitySearch/InputSearch bos");
        Assert.Contains("BOS", Screen());
        Do("click GameMain/CitySearch/ResultList/Layer/ButtonCity0");
        Assert.Equal(City("Boston"), gl.SelectedCity);
    }

    // ---- the end of the game -----------------------------------------------------------
    [Fact]
    public void TheLastTurnEndsTheGameWithTheResultAndTheEnding()
    {
        NewGamePastTutorial(1);
        var gl = g.gl;
        // The end turn is set one ahead, so the next turn over is the last.
        gl.EndTurnNum = gl.TurnNum + 1;
        // Turn over, confirm, then step past the report page and the route page.
        Do("click " + Menu + "buttonTurnOver", "click MessageBoxVC(Clone)/buttonYes", "wait 2",
           "click TurnOverInfoVC(Clone)/objReport/buttonNext", "click TurnOverInfoVC(Clone)/objShowRoute/buttonNext");
        Assert.True(gl.IsEndTurn);
        Assert.Contains("End Turn", Screen());
        Do("click TurnOverVC(Clone)/ButtonClose", "wait 1");
        Assert.True(gl.IsEnding);
        // The ending is also marked in PlayerPrefs under CHECK_ENDING.
        Assert.Equal(1, PlayerPrefs.GetInt("CHECK_ENDING"));

        // The night airport shows the result; its OK opens the day airport with the ending.
        Assert.Equal("AirportNight", SceneManager.GetActiveScene().name);
        // The long wait lets the night scene reach its result.
        Do("wait 14");
        string screen = Screen();
        Assert.Contains(Currency.currencyL(gl.CompanyValue[0]), screen);
        Assert.Contains(Currency.currencyL(gl.CompanyCash[0]), screen);
        Do("click GameCompleteVC(Clone)/buttonOk", "wait 1");
        Assert.Equal("Airport", SceneManager.GetActiveScene().name);
        Assert.Contains("Blue Sky Air", Screen());
        // The ending shows the company's rank, entry 0 of row 4 in its history.
        Assert.Contains("rank " + gl.UserHistory[0, 4, 0], Screen());
        Do("click EndingVC(Clone)/buttonContinue", "wait 1");

        // The finished game stays open to look at, but no month can be played.
        Assert.False(gl.IsEnding);
        Assert.Equal("GameMain_3D", SceneManager.GetActiveScene().name);
        // Turn over stays disabled after the ending.
        Assert.Contains("[" + Menu + "buttonTurnOver] (disabled)", Screen());
        // Nor after a rival is viewed and left.
        Do("click " + Menu + "buttonRank",
           "click RankVC(Clone)/scrollView/rectTrScrollLayer/RankUnit(Clone)[" + (gl.UserHistory[0, 4, 0] == 1 ? 1 : 0) + "]/buttonView",
           "click " + Menu + "buttonChangeCompany");
        // Row 1 is viewed when the player ranks first and row 0 otherwise, so the row is a rival's
        // if rows follow rank; changing company then goes back to company 0.
        Assert.Equal(0, gl.CompanyIndex);
        Assert.Contains("[" + Menu + "buttonTurnOver] (disabled)", Screen());
        Do("click " + Menu + "buttonAlarm", "wait 0.5");
        // The alarm list still opens on the finished game.
        Assert.Contains("[GameMain/AlarmVC(Clone)/ButtonClose]", Screen());
    }
}
