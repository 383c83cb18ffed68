/*
 * Runs the login sequence against a game server and then loads the player's state into the shared
 * `gl` object. `checkVersion` sends the first request. `ResponseFromServer` branches on the
 * request index it receives back, and that reply decides what happens next: an account check, the
 * nickname registration view, a login check, or a scene change. After a login reply ending in
 * "login_ok_ch_hb", seven numbered data stages run one after another. Each stage's reply is parsed
 * by `loadUserData` before the next stage is requested, and the last stage starts the game or
 * processes a turn over. Request payloads and replies are fields joined by a backtick and a space,
 * and the last reply field is a status token. A single lazily created loading view is shown during
 * requests and destroyed on completion or error.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using System.Globalization;

/// <summary>
/// Every request passes a value from `REQUEST` as its index, and the overridden
/// `ResponseFromServer` compares the index it is given against those same values to pick how the
/// reply is read.
/// </summary>
public class Login : NetworkObject
{
    /// <summary>
    /// The one loading view currently shown, or null when none is open; `loadLoadingVC` and
    /// `closeLoadingVC` keep at most one instance alive.
    /// </summary>
    LoadingMgr loading_vc;
    /// <summary>
    /// Chosen when a data load starts and read again when replies arrive. It decides the turn
    /// number sent in stage 1, whether history series are shifted before new entries are written,
    /// and whether the final stage calls `startGame` or `processTurnOver`.
    /// </summary>
    bool is_redownload = false;
    /// <summary>
    /// The `LOAD_USER_DATA_n` values are 100 + n, and `requestUserData` relies on that offset to
    /// compute loading progress.
    /// </summary>
    enum REQUEST
    {
        CHECK_VERSION = 97,
        CHECK_LOGIN = 98,
        LOAD_USER_DATA_1 = 101,
        LOAD_USER_DATA_2 = 102,
        LOAD_USER_DATA_3 = 103,
        LOAD_USER_DATA_4 = 104,
        LOAD_USER_DATA_5 = 105,
        LOAD_USER_DATA_6 = 106,
        LOAD_USER_DATA_7 = 107,
        GET_TURN_NUM = 300,
        GET_VERSION = 500,
        CHECK_ACCOUNT = 600,
        COPY_SOCIAL_ACCOUNT = 601,
        REGISTER_SOCIAL = 602,
    }

    // 버전 정보를 체크한다.
    public void checkVersion()
    {
        // The loading view is opened before the request so it is visible while waiting; every
        // failure branch of the version reply closes it again.
        loadLoadingVC();

        // Sends no payload; the reply is expected as exactly two fields, the first being the
        // minimum client version.
        RequestToServer("login/check_version_1.php", string.Empty, (int)REQUEST.CHECK_VERSION);
    }

    //! 로그인을 체크한다.
    void checkLogin()
    {
        // Sends user id, password and the developer-login flag; the reply's last field selects a
        // scene or starts the data load.
        RequestToServer("login/check_login.php", string.Format("{0}` {1}` {2}", gl.UserID, gl.Passwd, gl.DeveloperLogin), (int)REQUEST.CHECK_LOGIN);
    }

    // 데이터 로딩을 시작한다.
    public void startRequestLoadUserData(bool is_redownload)
    {
        // Stored on the instance because the value is needed again when later stage replies come
        // back, not only when this request is built.
        this.is_redownload = is_redownload;
        // Only stage 1 is requested here; each following stage is requested from
        // `ResponseFromServer` after the previous reply parsed successfully.
        requestUserData(REQUEST.LOAD_USER_DATA_1);
    }

    // 유저 데이터를 요청한다.
    void requestUserData(REQUEST idx)
    {
        // Stage 1 creates the loading view and resets its progress; later stages assume the view
        // already exists from stage 1.
        if (idx == REQUEST.LOAD_USER_DATA_1)
        {
            loadLoadingVC();
            loading_vc.initProgress();
        }
        else
        {
            // Progress is (index − 100) / 8. For example, `LOAD_USER_DATA_3` (103) gives 0.375 and
            // stage 7 gives 0.875; the bar reaches 1 only after the stage 7 reply on a fresh load.
            loading_vc.setProgress(((int)idx - 100) / 8.0f);
        }

        // Base payload shared by every stage: user id, password and a literal 0.
        string data = string.Format("{0}` {1}` {2}", gl.UserID, gl.Passwd, 0);

        if (idx == REQUEST.LOAD_USER_DATA_1)
        {
            // Stage 1 appends the clear flag, a literal 1, a turn number and the developer flag. A
            // fresh login sends -1 as the turn, for example "id` pw` 0` 1` 1` -1` 0".
            string clear_flag = "1";
            int turn_num = is_redownload ? gl.TurnNum : -1;
            data = string.Format("{0}` {1}` {2}` {3}` {4}", data, clear_flag, 1, turn_num, gl.DeveloperLogin);
            RequestToServer("login/load_user_data1_2.php", data, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_2)
        {
            RequestToServer("login/load_user_data2.php", data, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_3)
        {
            RequestToServer("login/load_user_data3.php", data, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_4)
        {
            RequestToServer("login/load_user_data4.php", data, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_5)
        {
            // Stage 5 additionally sends the language value as its enum name, through `ToString`.
            data = data + "` " + gl.Language.ToString();
            RequestToServer("login/load_user_data5.php", data, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_6)
        {
            RequestToServer("login/load_user_data6_2.php", data, (int)idx);
        }
        else if (idx == REQUEST.LOAD_USER_DATA_7)
        {
            RequestToServer("login/load_user_data7.php", data, (int)idx);
        }
    }

    // 유저 데이터를 불러온다.
    bool loadUserData(string content, REQUEST req_idx)
    {
        // Stage fields start at index 0. The status token is the last element, so it is checked
        // but never parsed as data.
        int idx = 0;
        // All response parsing is positional: idx advances one field per read, so adding, removing
        // or reordering a read here must match the server's output exactly or every later field is
        // misread. Floats are read with the invariant culture, as the server writes them. int.Parse
        // and float.Parse throw on malformed text rather than returning false.
        string[] temp = Regex.Split(content, "` ");

        // Only a reply whose final field is "load_ok" is parsed; any other reply shows a network
        // error, closes the loading view and returns false.
        if(temp[temp.Length-1].Equals("load_ok"))
        {
            if (req_idx == REQUEST.LOAD_USER_DATA_1)
            {
                // Fixed-position header fields come first; most are stored for company slot 0,
                // while per-user values go through `gl.CompanyIndex`.
                gl.TutorialDone = int.Parse(temp[idx++]);
                gl.IsNewMail = int.Parse(temp[idx++]) > 0;
                gl.TurnNum = int.Parse(temp[idx++]);
                gl.EndTurnNum = int.Parse(temp[idx++]);
                gl.Nickname = temp[idx++];
                gl.CompanyCash[0] = long.Parse(temp[idx++]);
                gl.CompanyValue[0] = long.Parse(temp[idx++]);
                gl.User[gl.CompanyIndex].level = int.Parse(temp[idx++]);
                gl.Credit = int.Parse(temp[idx++]);
                gl.CompanyName[0] = temp[idx++];
                gl.CountryIndex[0] = int.Parse(temp[idx++]);
                gl.CompanyLogoIndex[0] = int.Parse(temp[idx++]);
                gl.MainCity[0] = int.Parse(temp[idx++]);

                // Eight plane colors, each packed in one integer with the lowest byte in channel
                // 0. For example, 658188 (0x0A0B0C) gives channel 0 = 12, channel 1 = 11 and
                // channel 2 = 10.
                for (int i = 0; i < 8; ++i)
                {
                    int rgb;
                    rgb = int.Parse(temp[idx++]);
                    gl.CompanyPlaneColor[0, i, 0] = rgb % 256;
                    rgb /= 256;
                    gl.CompanyPlaneColor[0, i, 1] = rgb % 256;
                    rgb /= 256;
                    gl.CompanyPlaneColor[0, i, 2] = rgb % 256;
                }

                gl.ServiceLevel[0] = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                gl.InvestService[0] = int.Parse(temp[idx++]);
                gl.User[gl.CompanyIndex].salary_basis = int.Parse(temp[idx++]);
                gl.SalaryRate[gl.CompanyIndex] = int.Parse(temp[idx++]);
                gl.EmployeeRate[gl.CompanyIndex] = int.Parse(temp[idx++]);
                gl.HoldingFuel[gl.CompanyIndex] = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                gl.AveFuelPrice[gl.CompanyIndex] = int.Parse(temp[idx++]);
                gl.User[gl.CompanyIndex].fuel_exp_save = int.Parse(temp[idx++]);
                gl.User[gl.CompanyIndex].maintenance_exp_save = int.Parse(temp[idx++]);
                gl.User[gl.CompanyIndex].airport_value = long.Parse(temp[idx++]);
                gl.User[gl.CompanyIndex].request_slot_max = int.Parse(temp[idx++]);
                // Consumed so that the following fields keep their positions; the value is not
                // stored.
                int initial_mna_user_idx = int.Parse(temp[idx++]);

                // The integer's decimal digits give ten quest progress values, with the rightmost
                // digit landing in index 9. For example, 1200000003 sets `QuestComplete[0]` = 1,
                // `[1]` = 2 and `[9]` = 3. Shorter numbers leave leading entries at 0.
                long quest_complete = long.Parse(temp[idx++]);
                for (int i = 0; i < 10; ++i)
                {
                    gl.QuestComplete[9 - i] = (int)(quest_complete % 10);
                    quest_complete /= 10;
                }

                gl.User[gl.CompanyIndex].mna_user_idx = int.Parse(temp[idx++]);
                gl.PromotionCard = int.Parse(temp[idx++]);
                int get_promotion_card_turn = int.Parse(temp[idx++]);
                // Any positive turn value counts as having received the promotion card; zero or
                // negative means not.
                gl.IsGetPromotionCardTurn = get_promotion_card_turn > 0 ? true : false;

                // Traveler and fuel price values arrive interleaved in pairs, one pair per history
                // entry; entries from `history_count` up to index 59 are then zeroed.
                int history_count = int.Parse(temp[idx++]);
                for (int i = 0; i < history_count; ++i)
                {
                    gl.TravelerHistory[i] = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                    gl.FuelPriceHistory[i] = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                }
                for (int i = history_count; i < 60; ++i)
                {
                    gl.TravelerHistory[i] = 0;
                    gl.FuelPriceHistory[i] = 0;
                }

                // Number of newest entries supplied for each of the 28 user history series.
                int history_count2 = int.Parse(temp[idx++]);

                // 데이터 확장을 어떻게 처리해야 할 지 결정하기 위해 다시 서버에서 넘어 온 경우임
                if (is_redownload && history_count2 < 60)
                {
                    // 차이나는 만큼 우측으로 뒤집기
                    for (int j = 0; j < 28; ++j)
                    {
                        // On a re-download, existing entries move right by `history_count2` so the
                        // new values can fill the front. The loop walks downward so no source is
                        // overwritten before it is copied: with 2, index 59 takes 57 and so on
                        // down to index 2 taking 0.
                        for (int i = 59; i >= history_count2; --i)
                        {
                            gl.UserHistory[gl.CompanyIndex, j, i] = gl.UserHistory[gl.CompanyIndex, j, i - history_count2];
                        }
                    }
                }

                // Values arrive series by series: all `history_count2` entries of series 0, then
                // series 1, and so on. Without a re-download shift, entries past `history_count2`
                // keep whatever they held before.
                for (int j = 0; j < 28; ++j)
                {
                    for (int i = 0; i < history_count2; ++i)
                    {
                        gl.UserHistory[gl.CompanyIndex, j, i] = int.Parse(temp[idx++]);
                    }
                }

                // All seven cabin service slots are reset to defaults, with point 15, because the
                // reply lists only the slots that have data.
                for (int i = 0; i < 7; ++i)
                {
                    gl.UserCabinService[gl.CompanyIndex, i].idx = 0;
                    gl.UserCabinService[gl.CompanyIndex, i].description = string.Empty;
                    gl.UserCabinService[gl.CompanyIndex, i].meal_count = 0;
                    gl.UserCabinService[gl.CompanyIndex, i].meal_level = 0;
                    for (int j = 0; j < 11; ++j)
                    {
                        gl.UserCabinService[gl.CompanyIndex, i].supply_goods[j] = 0;
                    }
                    for (int j = 0; j < 3; ++j)
                    {
                        gl.UserCabinService[gl.CompanyIndex, i].cost[j] = 0;
                    }
                    gl.UserCabinService[gl.CompanyIndex, i].point = 15;
                }

                int user_cabin_service_num = int.Parse(temp[idx++]);
                for (int i = 0; i < user_cabin_service_num; ++i)
                {
                    // Each record names its own slot index, so records can arrive sparse and in
                    // any order.
                    int user_cabin_service_idx = int.Parse(temp[idx++]);
                    gl.UserCabinService[gl.CompanyIndex, user_cabin_service_idx].idx = int.Parse(temp[idx++]);
                    gl.UserCabinService[gl.CompanyIndex, user_cabin_service_idx].description = temp[idx++];
                    gl.UserCabinService[gl.CompanyIndex, user_cabin_service_idx].meal_count = int.Parse(temp[idx++]);
                    gl.UserCabinService[gl.CompanyIndex, user_cabin_service_idx].meal_level = int.Parse(temp[idx++]);
                    // A bitmask of 11 supply items, where bit j sets item j to 0 or 1. For
                    // example, 5 turns on items 0 and 2.
                    int supply_goods = int.Parse(temp[idx++]);
                    for (int j = 0; j < 11; ++j)
                    {
                        gl.UserCabinService[gl.CompanyIndex, user_cabin_service_idx].supply_goods[j] = (supply_goods >> j) & 0x01;
                    }
                    for (int j = 0; j < 3; ++j)
                    {
                        gl.UserCabinService[gl.CompanyIndex, user_cabin_service_idx].cost[j] = int.Parse(temp[idx++]);
                    }
                    gl.UserCabinService[gl.CompanyIndex, user_cabin_service_idx].point = int.Parse(temp[idx++]);
                }

                gl.AirportBuildTurn = int.Parse(temp[idx++]);
                gl.BranchOpenCost = int.Parse(temp[idx++]);
                gl.RouteNumForBranchOpen = int.Parse(temp[idx++]);
                gl.NameValueForBranchOpen = int.Parse(temp[idx++]);
                gl.InvestmentConstValue = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                gl.NameValueConstValue = float.Parse(temp[idx++], CultureInfo.InvariantCulture);                       
            }
            else if (req_idx == REQUEST.LOAD_USER_DATA_2)
            {
                // Stage 2 clears every city's facilities for this company before applying the
                // sparse records. A promotion start turn of -120 is the default kept when the
                // server sends a negative start turn.
                for (int i = 0; i < Global.CityNum; ++i)
                {
                    gl.UserAirport[gl.CompanyIndex, i].owned_slot = 0;
                    gl.UserAirport[gl.CompanyIndex, i].used_slot = 0;
                    gl.UserAirport[gl.CompanyIndex, i].request_slot = 0;
                    gl.UserAirport[gl.CompanyIndex, i].counter = 0;
                    gl.UserAirport[gl.CompanyIndex, i].counter_usage = 0.0f;
                    gl.UserAirport[gl.CompanyIndex, i].office = 0;
                    gl.UserAirport[gl.CompanyIndex, i].office_usage = 0.0f;
                    gl.UserAirport[gl.CompanyIndex, i].lounge = 0;
                    gl.UserAirport[gl.CompanyIndex, i].fuel_tank = 0;
                    gl.UserAirport[gl.CompanyIndex, i].mnt_depot = 0;
                    gl.UserAirport[gl.CompanyIndex, i].warehouse = 0;
                    gl.UserAirport[gl.CompanyIndex, i].hotel = 0;
                    gl.UserAirport[gl.CompanyIndex, i].travel_agency = 0;
                    gl.UserAirport[gl.CompanyIndex, i].limousine = 0;
                    gl.UserAirport[gl.CompanyIndex, i].hotel_profit = 0;
                    gl.UserAirport[gl.CompanyIndex, i].travel_agency_profit = 0;
                    gl.UserAirport[gl.CompanyIndex, i].limousine_profit = 0;

                    gl.UserAirport[gl.CompanyIndex, i].promotion = 0;
                    gl.UserAirport[gl.CompanyIndex, i].promotion_start_turn = -120;
                }

                // City branch data is reset and later written in row 0, while airport facilities
                // use `gl.CompanyIndex`.
                for (int i = 0; i < Global.CityNum; ++i)
                {
                    gl.UserCity[0, i].branch = 0;
                    gl.UserCity[0, i].name_value = 0;
                    gl.UserCity[0, i].invest_level = 0;
                    gl.UserCity[0, i].branch_exp = 0;
                    gl.UserCity[0, i].invest_cost = 0;
                }

                // Number of airport records; each one names its city and carries a fixed sequence
                // of facility values.
                int count = int.Parse(temp[idx++]);

                for (int i = 0; i < count; ++i)
                {
                    int city_idx = int.Parse(temp[idx++]);
                    // The airport index is read only to advance past its field.
                    int airport_idx = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].owned_slot = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].used_slot = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].request_slot = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].counter = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].counter_usage = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                    gl.UserAirport[gl.CompanyIndex, city_idx].office = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].office_usage = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                    gl.UserAirport[gl.CompanyIndex, city_idx].lounge = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].fuel_tank = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].mnt_depot = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].warehouse = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].hotel = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].travel_agency = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].limousine = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].hotel_profit = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].travel_agency_profit = int.Parse(temp[idx++]);
                    gl.UserAirport[gl.CompanyIndex, city_idx].limousine_profit = int.Parse(temp[idx++]);

                    int promotion = int.Parse(temp[idx++]);
                    int promotion_start_turn = int.Parse(temp[idx++]);
                    // A promotion is applied only when its start turn is zero or more; otherwise
                    // the defaults from the reset above remain.
                    if (promotion_start_turn >= 0)
                    {
                        gl.UserAirport[gl.CompanyIndex, city_idx].promotion = promotion;
                        gl.UserAirport[gl.CompanyIndex, city_idx].promotion_start_turn = promotion_start_turn;
                    }

                    // Consumed to keep later fields aligned; it is not stored.
                    long global_cargo_income = long.Parse(temp[idx++]);
                }

                // City records are sparse in the same way: each starts with the city index it
                // updates.
                int count2 = int.Parse(temp[idx++]);
                for (int i = 0; i < count2; ++i)
                {
                    int city_idx = int.Parse(temp[idx++]);
                    gl.UserCity[0, city_idx].branch = int.Parse(temp[idx++]);
                    gl.UserCity[0, city_idx].name_value = float.Parse(temp[idx++], CultureInfo.InvariantCulture);                    
                    gl.UserCity[0, city_idx].invest_level = int.Parse(temp[idx++]);
                    gl.UserCity[0, city_idx].branch_exp = int.Parse(temp[idx++]);
                    gl.UserCity[0, city_idx].invest_cost = int.Parse(temp[idx++]);                    
                }
            }
                // 보유 비행기 정보 로드
            else if (req_idx == REQUEST.LOAD_USER_DATA_3)
            {
                // 보유 비행기 정보 로드
                for (int i = 0; i < 6000; ++i)
                {
                    // Stage 3 clears all 6000 plane slots by id and route (route -1) before
                    // refilling. Planes are then written contiguously from slot 0, `PlaneNum` of
                    // them.
                    gl.Plane[0, i].idx = 0;
                    gl.Plane[0, i].route_idx = -1;
                }

                gl.PlaneNum[0] = int.Parse(temp[idx++]);
                for (int i = 0; i < gl.PlaneNum[0]; ++i)
                {
                    // Each plane record has a fixed layout: 11 scalar fields, three groups of
                    // three seat values, then route, sell price and renovation turn.
                    gl.Plane[0, i].idx = int.Parse(temp[idx++]);			// 고유번호
                    gl.Plane[0, i].model = int.Parse(temp[idx++]);            // 모델

                    gl.Plane[0, i].order_status = int.Parse(temp[idx++]);		// 발주 상태
                    gl.Plane[0, i].value = int.Parse(temp[idx++]);
                    gl.Plane[0, i].lifetime_left = int.Parse(temp[idx++]);
                    gl.Plane[0, i].satisfaction = int.Parse(temp[idx++]);     // 비행기 서비스 레벨
                    gl.Plane[0, i].engine = int.Parse(temp[idx++]);
                    gl.Plane[0, i].coating = int.Parse(temp[idx++]);
                    gl.Plane[0, i].speed = float.Parse(temp[idx++], CultureInfo.InvariantCulture);			// 속도
                    gl.Plane[0, i].flight_range = int.Parse(temp[idx++]);		// 거리
                    gl.Plane[0, i].fuel_efficiency = float.Parse(temp[idx++], CultureInfo.InvariantCulture); // 연비

                    for (int j = 0; j < 3; ++j)
                    {
                        gl.Plane[0, i].seat_num[j] = int.Parse(temp[idx++]);	// 좌석 수
                    }
                    for (int j = 0; j < 3; ++j)
                    {
                        gl.Plane[0, i].seat_pitch[j] = int.Parse(temp[idx++]); // 좌석 간격
                    }
                    for (int j = 0; j < 3; ++j)
                    {
                        gl.Plane[0, i].seat_classify[j] = int.Parse(temp[idx++]);
                    }
                    gl.Plane[0, i].route_idx = int.Parse(temp[idx++]);		// 운항 노선
                    gl.Plane[0, i].sell_price = int.Parse(temp[idx++]);		// 판매 가격
                    gl.Plane[0, i].renovated_turn = int.Parse(temp[idx++]);
                }

                // Called only after the plane array has been cleared and refilled.
                gl.ResetPlaneArrayIndex(0);
            }
                // 노선 수익 정보 로드
            else if (req_idx == REQUEST.LOAD_USER_DATA_4)
            {
                // 노선 수익 정보 로드
                for (int i = 0; i < 4000; ++i)
                {
                    // Stage 4 clears only the id of each of the 4000 route slots; the other fields
                    // of the routes read below are overwritten field by field.
                    gl.Route[0, i].idx = 0;
                }

                gl.RouteNum[0] = int.Parse(temp[idx++]);
                for (int i = 0; i < gl.RouteNum[0]; ++i)
                {
                    gl.Route[0, i].idx = int.Parse(temp[idx++]);
                    gl.Route[0, i].classify = int.Parse(temp[idx++]);		// 셔틀 분류
                    gl.Route[0, i].cs = int.Parse(temp[idx++]);				// cs 유무

                    // Routes with cs > 0 carry three extra fields in the reply; for other routes
                    // those fields are absent and local defaults are filled in instead, so the
                    // cursor must not advance.
                    if (gl.Route[0, i].cs > 0)
                    {
                        gl.Route[0, i].cs_user_idx = int.Parse(temp[idx++]);	// 제휴 유저 인덱스
                        gl.Route[0, i].cs_route_idx = int.Parse(temp[idx++]);	// 제휴 노선 인덱스
                        gl.Route[0, i].cs_company_name = temp[idx++];			// 항공사 이름
                    }
                    else
                    {
                        gl.Route[0, i].cs_user_idx = 0;
                        gl.Route[0, i].cs_route_idx = 0;
                        gl.Route[0, i].cs_company_name = " "; // change NULL -> " "
                    }

                    gl.Route[0, i].stop_over = int.Parse(temp[idx++]);		// 경유지 정보

                    // City and airport indices arrive interleaved: city 0, airport 0, city 1,
                    // airport 1.
                    for (int j = 0; j < 2; ++j)											// 운항 도시
                    {
                        gl.Route[0, i].city[j] = int.Parse(temp[idx++]);
                        gl.Route[0, i].airport[j] = int.Parse(temp[idx++]);	// 공항
                    }
                    for (int j = 0; j < 5; ++j)											// 운항 비행기
                    {
                        gl.Route[0, i].plane_idx[j] = int.Parse(temp[idx++]);
                    }
                    for (int j = 0; j < 3; ++j)											// 요금
                    {
                        gl.Route[0, i].fare[j] = int.Parse(temp[idx++]);
                    }

                    gl.Route[0, i].schedule = int.Parse(temp[idx++]);		// 스케쥴
                    gl.Route[0, i].cabin_service_set = int.Parse(temp[idx++]); // Cabin 서비스
                    for (int j = 0; j < 3; ++j)											// 마지막 턴 요금
                    {
                        // The `RoutePre` entries hold the previous turn's fare, schedule, cabin
                        // set and class occupancy for the same route slot.
                        gl.RoutePre[0, i].fare[j] = int.Parse(temp[idx++]);	
                    }

                    gl.RoutePre[0, i].schedule = int.Parse(temp[idx++]);	// 마지막 턴 스케쥴
                    gl.RoutePre[0, i].cabin_service_set = int.Parse(temp[idx++]);

                    gl.Route[0, i].service_satisfaction = int.Parse(temp[idx++]);
                    gl.Route[0, i].satisfaction = int.Parse(temp[idx++]);	    // 고객 만족도
                    gl.Route[0, i].fare_income = int.Parse(temp[idx++]);	    // 수익 - 운임
                    gl.Route[0, i].additional_income = int.Parse(temp[idx++]);// 수익 - 부가서비스
                    
                    gl.Route[0, i].personal_exp = int.Parse(temp[idx++]);	    // 운영 비용 - 인건비
                    gl.Route[0, i].depreciation_exp = int.Parse(temp[idx++]); // 운영 비용 - 감가 상각
                    gl.Route[0, i].flight_exp = int.Parse(temp[idx++]);	    // 운영 비용 - 운항
                    gl.Route[0, i].slot_exp = int.Parse(temp[idx++]);	        // 운영 비용 - 이착슬롯
                    gl.Route[0, i].fuel_exp = int.Parse(temp[idx++]);	        // 운영 비용 - 연료비
                    gl.Route[0, i].maintenance_exp = int.Parse(temp[idx++]);   // 운영 비용 - 유지 비용

                    for (int j = 0; j < 3; ++j)
                    {
                        gl.Route[0, i].occupancy_class[j] = int.Parse(temp[idx++]);   // 승객 수 - 클래스별
                    }
                    for (int j = 0; j < 3; ++j)
                    {
                        gl.RoutePre[0, i].occupancy_class[j] = int.Parse(temp[idx++]); // 지난 턴 승객 수 - 클래스별
                    }

                    // Three 13-entry arrays follow in order: occupancy, passenger and profit.
                    for (int j = 0; j < 13; ++j)
                    {
                        gl.Route[0, i].occupancy[j] = int.Parse(temp[idx++]);		// 승객 수
                    }
                    for (int j = 0; j < 13; ++j)
                    {
                        gl.Route[0, i].passenger[j] = int.Parse(temp[idx++]);
                    }
                    for (int j = 0; j < 13; ++j)
                    {
                        gl.Route[0, i].profit[j] = int.Parse(temp[idx++]);		// 수익
                    }

                    gl.Route[0, i].start_turn = int.Parse(temp[idx++]);
                    gl.Route[0, i].favorite = int.Parse(temp[idx++]);
                }
                // Called after the route array has been refilled, as is done for planes in stage
                // 3.
                gl.ResetRouteArrayIndex(0);
            }
                // 업무동향 정보 로드
            else if (req_idx == REQUEST.LOAD_USER_DATA_5)
            {

                // Stage 5 is not sparse: every city gets three price fields, in city order,
                // followed by a second pass of five fields per city.
                for (int i = 0; i < Global.CityNum; ++i)
                {
                    gl.City[i].hotel_price = int.Parse(temp[idx++]);
                    gl.City[i].travel_agency_price = int.Parse(temp[idx++]);
                    gl.City[i].limousine_price = int.Parse(temp[idx++]);
                }

                for (int i = 0; i < Global.CityNum; ++i)
                {
                    gl.City[i].exist = int.Parse(temp[idx++]);
                    gl.City[i].hub = int.Parse(temp[idx++]);
                    float level1 = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                    float level2 = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                    float level3 = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                    // Levels are products truncated toward zero; for example, 1.5 × 3.0 = 4.5 is
                    // stored as 4.
                    gl.City[i].busi_level = (int)(level1 * level3);
                    gl.City[i].tour_level = (int)(level2 * level3);
                }

                // NEWS
                gl.NewNewsCount = 0;
                // News flags are reset before the news records are read.
                gl.IsNewAlarm = false;
                gl.IsNewAnnounce = false;
                gl.NewsNum = int.Parse(temp[idx++]);
                // The news count is capped at 30 records.
                if (gl.NewsNum > 30) gl.NewsNum = 30;
                for (int j = 0; j < gl.NewsNum; ++j)
                {
                    gl.News[j].msg_index = int.Parse(temp[idx++]);
                    for (int k = 0; k < 3; ++k)
                        gl.News[j].arg[k] = int.Parse(temp[idx++]);
                    gl.News[j].turn = int.Parse(temp[idx++]);

                    // Counts news stamped with the current turn, using `TurnNum` from stage 1,
                    // which has already run by the time stage 5's reply is parsed.
                    if (gl.News[j].turn == gl.TurnNum) gl.NewNewsCount++;
                }

                // ANNOUNCE
                gl.AnnounceNum = int.Parse(temp[idx++]);
                // Each announcement takes three fields: title, content and a long time value. The
                // count is not capped.
                for (int j = 0; j < gl.AnnounceNum; ++j)
                {
                    gl.AnnounceContentTitle[j] = temp[idx++];
                    gl.AnnounceContent[j] = temp[idx++];
                    gl.AnnounceTime[j] = long.Parse(temp[idx++]);
                }

                if (gl.AnnounceNum > 0)
                {
                }

                // ALARM
                gl.AlarmNum = int.Parse(temp[idx++]);
                // The alarm count is capped at 50; the alarm list is cleared and no alarm records
                // are read in this stage.
                if (gl.AlarmNum > 50) gl.AlarmNum = 50;

                gl.Alarm.Clear();

                if (gl.IsNewAlarm)
                {
                    // Do Nothing
                }
            }
            else if (req_idx == REQUEST.LOAD_USER_DATA_6)
            {
                for (int i = 0; i < Global.CityNum; i++)
                {
                    // Stage 6 resets airport info for every city to the defaults level -3 and
                    // owner "National" before applying sparse records.
                    gl.AirportInfo[i].own = 0;
                    gl.AirportInfo[i].level = -3;
                    gl.AirportInfo[i].owner = "National";
                    gl.AirportInfo[i].used_slot = 0;
                    gl.AirportInfo[i].total_slot = 0;
                }

                // The build fields default to 0 and are replaced only by a record whose build turn
                // is positive; if several are positive, the last one read wins.
                gl.AirportBuildEndTurn = 0;
                gl.AirportBuildCityIdx = 0;
                gl.AirportBuildAirportIdx = 0;

                int count = int.Parse(temp[idx++]);
                for (int j = 0; j < count; ++j)
                {
                    int city_idx = int.Parse(temp[idx++]);
                    int airport_idx = int.Parse(temp[idx++]);
                    int own = int.Parse(temp[idx++]);

                    // Owner, name, code and background fields are present only when the airport is
                    // owned or has a nonzero airport index; the same condition gates the build
                    // turn and income fields further down.
                    if (own > 0 || airport_idx > 0)
                    {
                        gl.AirportInfo[city_idx].own = own;
                        gl.AirportInfo[city_idx].owner = temp[idx++];
                        gl.AirportInfo[city_idx].name = temp[idx++];
                        gl.AirportInfo[city_idx].code = temp[idx++];
                        gl.AirportInfo[city_idx].background_img = int.Parse(temp[idx++]);

                    }
                    gl.AirportInfo[city_idx].airport_style = int.Parse(temp[idx++]);
                    // The style is reduced modulo 2, so a non-negative value becomes 0 or 1; for
                    // example, 5 becomes 1.
                    gl.AirportInfo[city_idx].airport_style = gl.AirportInfo[city_idx].airport_style % 2;
                    gl.AirportInfo[city_idx].level = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].runaway_num = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].total_slot = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].used_slot = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].passanger_num = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].cargo_ton = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].route_num = int.Parse(temp[idx++]);

                    gl.AirportInfo[city_idx].slot_cost = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].landing_cost = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].office_cost = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].counter_cost = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].lounge_cost = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].fueltank_cost = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].mnt_depot_cost = int.Parse(temp[idx++]);
                    gl.AirportInfo[city_idx].warehouse_cost = int.Parse(temp[idx++]);

                    if (own > 0 || airport_idx > 0)
                    {

                        int build_turn = int.Parse(temp[idx++]);
                        if (build_turn > 0)
                        {
                            gl.AirportBuildEndTurn = build_turn;
                            gl.AirportBuildCityIdx = city_idx;
                            gl.AirportBuildAirportIdx = airport_idx;
                        }

                        gl.AirportInfo[city_idx].slot_income = int.Parse(temp[idx++]);
                        gl.AirportInfo[city_idx].office_income = int.Parse(temp[idx++]);
                        gl.AirportInfo[city_idx].counter_income = int.Parse(temp[idx++]);
                        gl.AirportInfo[city_idx].lounge_income = int.Parse(temp[idx++]);
                        gl.AirportInfo[city_idx].storage_income = int.Parse(temp[idx++]);
                        gl.AirportInfo[city_idx].maintenance_income = int.Parse(temp[idx++]);
                        gl.AirportInfo[city_idx].fueltank_income = int.Parse(temp[idx++]);
                        gl.AirportInfo[city_idx].tax_income = int.Parse(temp[idx++]);
                    }
                }

                int plane_count = int.Parse(temp[idx++]);
                for (int j = 0; j < plane_count; ++j)
                {
                    // Plane info records are indexed by the model number sent in each record, not
                    // by their position in the reply.
                    int model = int.Parse(temp[idx++]);
                    gl.PlaneInfo[model].time_test = int.Parse(temp[idx++]);
                    gl.PlaneInfo[model].time_production = int.Parse(temp[idx++]);
                    gl.PlaneInfo[model].time_prod_end = int.Parse(temp[idx++]);
                    gl.PlaneInfo[model].price = int.Parse(temp[idx++]);
                    gl.PlaneInfo[model].leasing = int.Parse(temp[idx++]) > 0 ? true : false;
                    gl.PlaneInfo[model].max_payload = int.Parse(temp[idx++]);
                    gl.PlaneInfo[model].flight_range = int.Parse(temp[idx++]);
                    gl.PlaneInfo[model].speed = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                    gl.PlaneInfo[model].fuel_efficiency = float.Parse(temp[idx++], CultureInfo.InvariantCulture);
                    gl.PlaneInfo[model].preference = int.Parse(temp[idx++]);
                }

                int rgb;
                // Colors for company slots 1 to 19, eight each, packed the same way as company 0's
                // colors in stage 1.
                for (int i = 1; i < 20; ++i)
                {
                    for (int j = 0; j < 8; ++j)
                    {
                        rgb = int.Parse(temp[idx++]);
                        gl.CompanyPlaneColor[i, j, 0] = rgb % 256;
                        rgb /= 256;
                        gl.CompanyPlaneColor[i, j, 1] = rgb % 256;
                        rgb /= 256;
                        gl.CompanyPlaneColor[i, j, 2] = rgb % 256;
                    }
                }
            }
            else if (req_idx == REQUEST.LOAD_USER_DATA_7)
            {
                // Stage 7 reads a count and then a city index and airport index per record;
                // nothing from these records is stored.
                int count = int.Parse(temp[idx++]);
                for (int j = 0; j < count; ++j)
                {
                    int city_idx = int.Parse(temp[idx++]);
                    int airport_idx = int.Parse(temp[idx++]);

                    for (int i = 0; i < 2; ++i)
                    {
                    }
                }
            }

            // Reaching here means every field for the stage was read; a malformed number would
            // already have thrown out of the method.
            return true;
        }

        // Reached when the status token is missing.
        showNetworkErrorMessage(content);
        closeLoadingVC();
        return false;
    }

	// 서버에서 응답이 왔다.
	protected override void ResponseFromServer(string content, int request_idx)
	{
        if (request_idx == (int)REQUEST.CHECK_VERSION)
        {
	        // The version reply must split into exactly two fields, and the first must be five
	        // characters long; any other shape shows message 75.
	        var temp = Regex.Split(content, "` ");
			string current_ver = "1.0.4";
			if (temp.Length == 2)
			{
				string min_ver = temp[0];
				if (min_ver.Length == 5)
				{
					// Versions are compared as strings, which orders correctly only for
					// single-digit "x.y.z" parts. For example, "1.2.3" against a minimum of
					// "1.3.0" compares lower, so message 14 is shown.
					if (string.Compare(current_ver, min_ver) < 0)
					{
						closeLoadingVC();
						showMessageBox(3, 14, min_ver, false);
					}
					else if (string.Compare(min_ver, "0.0.0") == 0)
					{
						closeLoadingVC();
						showMessageBox(2, 75);
					}
					else
					{
						// `PlayerPrefs` returns an empty string and 0 for missing keys, so a first
						// run has no stored id and counts as not rejected.
						string user_id = PlayerPrefs.GetString("CHECK_USER_ID");
						int social_rejected = PlayerPrefs.GetInt("SOCIAL_REJECTED");
                        // The order matters. Developer login wins; then a social id that was not
                        // rejected triggers an account check; then a stored id not exactly 10
                        // characters long sends the user to registration; otherwise login
                        // proceeds.
                        if (gl.DeveloperLogin > 0)
                        {
                            checkLogin();
                        }
                        else if (Global.SocialID.Length > 0 && social_rejected == 0)
                        {
                            int mode = 1;
                            string data = string.Format("{0}` {1}` {2}` {3}", mode, Global.SocialID, gl.UserID, gl.Passwd);
                            RequestToServer("account/check_account.php", data, (int)REQUEST.CHECK_ACCOUNT);
                        }
                        else if (user_id.Length != 10)
                        {
                            closeLoadingVC();
                            GameObject vc = GameObject.Find("TitleVC");
                            vc.SendMessage("loadRegisterNicknameVC", false, SendMessageOptions.RequireReceiver);
                        }
                        else
                        {
                            checkLogin();
                        }
					}
				}
				else
				{
					closeLoadingVC();
					showMessageBox(2, 75);
				}
			}
			else
			{
				closeLoadingVC();
				showMessageBox(2, 75);
			}
        }
        // CHECK_ACCOUNT
        else if (request_idx == (int)REQUEST.CHECK_ACCOUNT)
        {
            // Account check outcomes: ok proceeds to login, "exist_social_id" asks message 206
            // about the id in the first field, "empty_social" asks message 207, and "no_userid"
            // opens registration with true.
            var temp = Regex.Split(content, "` ");
            if (content.Equals("check_account_ok") == true)
            {
                checkLogin();
            }
            else if (temp[temp.Length - 1].Equals("exist_social_id") == true)
            {
                closeLoadingVC();
                showMessageBox(3, 206, temp[0], false);
            }
            else if (content.Equals("empty_social") == true)
            {
                closeLoadingVC();

				//20180202 - 변경 방식에서 추가방식으로 변경.
				string platform = "GooglePlay";
				showMessageBox(3, 207, platform, false);
            }
            else if (content.Equals("no_userid") == true)
            {
                closeLoadingVC();
                GameObject vc = GameObject.Find("TitleVC");
                vc.SendMessage("loadRegisterNicknameVC", true, SendMessageOptions.RequireReceiver);
            }
            else
            {
                closeLoadingVC();
                showNetworkErrorMessage(content);
            }
        }
        // COPY_SOCIAL_ACCOUNT
        else if (request_idx == (int)REQUEST.COPY_SOCIAL_ACCOUNT)
        {
            // On success the returned user id replaces the current one and is saved, so the login
            // check that follows uses the copied account.
            var temp = Regex.Split(content, "` ");
            if (temp[temp.Length - 1].Equals("copy_account_ok") == true)
            {
                gl.UserID = temp[0];
                PlayerPrefs.SetString("CHECK_USER_ID", gl.UserID);
                PlayerPrefs.Save();
                checkLogin();
            }
            else
            {
                closeLoadingVC();
                showNetworkErrorMessage(content);
            }
        }
        // REGISTER_SOCIAL
        else if (request_idx == (int)REQUEST.REGISTER_SOCIAL)
        {
            // Only the exact reply "register_social_ok" continues to login; anything else shows a
            // network error.
            if (content.Equals("register_social_ok") == true)
            {
                checkLogin();
            }
            else
            {
                closeLoadingVC();
                showNetworkErrorMessage(content);
            }
        }
        // CHECK_LOGIN
        else if (request_idx == (int)REQUEST.CHECK_LOGIN)
        {
            // A login reply needs at least two fields, and its last field picks the next step. A
            // single-field reply is either "server_busy", shown as message 225, or a network
            // error.
            var temp = Regex.Split(content, "` ");
            if (temp.Length > 1)
            {
                if (temp[temp.Length - 1].Equals("login_ok") == true)
                {
                    closeLoadingVC();
                    SceneManager.LoadScene("SelectChannel");
                }
                else if (temp[temp.Length - 1].Equals("login_ok_ch") == true)
                {
                    closeLoadingVC();
                    SceneManager.LoadScene("RegisterCompany");
                }
                else if (temp[temp.Length - 1].Equals("login_ok_ch_co") == true)
                {
                    closeLoadingVC();
                    // `MapType` 0 selects the 3D hub selection scene, and any other value selects
                    // the 2D one.
                    if (gl.MapType == 0)
                    {
                        SceneManager.LoadScene("SelectMainHub_3D");
                    }
                    else
                    {
                        SceneManager.LoadScene("SelectMainHub_2D");
                    }
                }
                else if (temp[temp.Length - 1].Equals("login_ok_ch_hb") == true)
                {
                    // This path is always a fresh load, so `is_redownload` is forced off: stage 1
                    // then sends -1 as the turn and stage 7 starts the game.
                    is_redownload = false;
                    requestUserData(REQUEST.LOAD_USER_DATA_1);
                }
                else if (temp[temp.Length - 1].Equals("no_userid") == true)
                {
                    closeLoadingVC();
                    // Clearing the stored id means the next version check routes to registration,
                    // since an empty id is not 10 characters long.
                    PlayerPrefs.SetString("CHECK_USER_ID", string.Empty);
                    GameObject vc = GameObject.Find("TitleVC");
                    if (vc != null)
                    {
                        vc.SendMessage("updateView", SendMessageOptions.RequireReceiver);
                        // The boolean passed to the registration view tells it whether a social id
                        // is present.
                        if (Global.SocialID.Length == 0)
                        {
                            vc.SendMessage("loadRegisterNicknameVC", false, SendMessageOptions.RequireReceiver);
                        }
                        else
                        {
                            vc.SendMessage("loadRegisterNicknameVC", true, SendMessageOptions.RequireReceiver);
                        }
                    }
                }
                else
                {
                    closeLoadingVC();
                    showNetworkErrorMessage(content);
                }
            }
            else if (content.Equals("server_busy"))
            {
                closeLoadingVC();
                showMessageBox(2, 225);
            }
            else
            {
                closeLoadingVC();
                showNetworkErrorMessage(content);
            }
        }
		else if(request_idx == (int)REQUEST.LOAD_USER_DATA_1)
		{
			// Each stage follows the same pattern: on success request the next stage, otherwise
			// show the error and close the view.
			if(loadUserData(content, REQUEST.LOAD_USER_DATA_1))
			{
				requestUserData(REQUEST.LOAD_USER_DATA_2);
			}
			else
			{
                showNetworkErrorMessage(content);
                closeLoadingVC();
			}
		}
		else if(request_idx == (int)REQUEST.LOAD_USER_DATA_2)
		{
			if(loadUserData(content, REQUEST.LOAD_USER_DATA_2))
			{
				requestUserData(REQUEST.LOAD_USER_DATA_3);
			}
			else
			{
                showNetworkErrorMessage(content);
                closeLoadingVC();
			}
		}
		else if (request_idx == (int)REQUEST.LOAD_USER_DATA_3)
		{
			if(loadUserData(content, REQUEST.LOAD_USER_DATA_3))
			{
				requestUserData(REQUEST.LOAD_USER_DATA_4);
			}
			else
			{
                showNetworkErrorMessage(content);
                closeLoadingVC();
			}
		}
		else if (request_idx == (int)REQUEST.LOAD_USER_DATA_4)
		{
			if(loadUserData(content, REQUEST.LOAD_USER_DATA_4))
			{
				requestUserData(REQUEST.LOAD_USER_DATA_5);
			}
			else
			{
                showNetworkErrorMessage(content);
                closeLoadingVC();
			}
		}
		else if(request_idx == (int)REQUEST.LOAD_USER_DATA_5)
		{
			if(loadUserData(content, REQUEST.LOAD_USER_DATA_5))
			{
				requestUserData(REQUEST.LOAD_USER_DATA_6);
			}
			else
			{
                showNetworkErrorMessage(content);
                closeLoadingVC();
			}
		}
        else if(request_idx == (int)REQUEST.LOAD_USER_DATA_6)
        {
            if(loadUserData(content, REQUEST.LOAD_USER_DATA_6))
            {
                requestUserData(REQUEST.LOAD_USER_DATA_7);
            }
            else
            {
                showNetworkErrorMessage(content);
                closeLoadingVC();
            }
        }
		else if (request_idx == (int)REQUEST.LOAD_USER_DATA_7)
		{
			if(loadUserData(content, REQUEST.LOAD_USER_DATA_7))
			{
				// Both end flags come from the turn and end turn read in stage 1.
				gl.IsEndTurn = (gl.TurnNum >= gl.EndTurnNum);
				gl.IsEnding = gl.IsEndTurn;
				gl.CurrentRunningPlaneModelNum = 0;
				// Collects models that are in production this turn: started at or before it,
				// ending after it, with a positive `classnum`, and not among the listed excluded
				// indices.
				for (int i = 0; i < Global.PlaneModelNum; ++i)
				{
					if (gl.PlaneInfo[i].time_production <= gl.TurnNum && gl.PlaneInfo[i].time_prod_end > gl.TurnNum && gl.PlaneInfo[i].classnum > 0 && i != 106 && i != 112 
                        && i != 113 && i != 114 && i != 115 && i != 118 && i != 127 && i != 149 && i != 131 && i != 153 && i != 154 && i != 155)
					{
						gl.CurrentRunningPlaneModelIdx[gl.CurrentRunningPlaneModelNum++] = i;
					}
				}

                gl.IsNewQuestComplete = false;
                // Counts routes whose cs value is 0, 3 or 4 toward the route quest.
                int route_num = 0;
                for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; ++i)
                {
                    if (gl.Route[0, i].cs == 0 || gl.Route[0, i].cs == 3 || gl.Route[0, i].cs == 4)
                    {
                        route_num++;
                    }
                }
                // For each tier i from 0 to 4, a quest is new when its threshold is met and its
                // progress digit is at most i. For example, route progress 2 with `route_num` at
                // or above `QuestRouteNum[2]` sets the flag. History index 0 holds the newest
                // entry after any shift, and the first hit stops the loop.
                for (int i = 0; i < 5; ++i)
                {
                    if (route_num >= gl.QuestRouteNum[i] && gl.QuestComplete[0] - 1 < i) { gl.IsNewQuestComplete = true; break; }
                    else if(gl.UserHistory[gl.CompanyIndex, History.PassengerNum, 0] >= gl.QuestPassengerNum[i] && gl.QuestComplete[1] - 1 < i) { gl.IsNewQuestComplete = true; break; }
                    else if(gl.UserHistory[gl.CompanyIndex, History.CargoTon, 0] >= gl.QuestCargoNum[i] && gl.QuestComplete[2] - 1 < i) { gl.IsNewQuestComplete = true; break; }
                }

				// A fresh load fills the bar, turns the tutorial on when it was never done, starts
				// it at step 0 with no planes or step 12 otherwise, then starts the game; a
				// re-download only processes the turn over.
				if(!is_redownload)
				{
					loading_vc.setProgress(1);
					gl.TutorialOn = gl.TutorialDone == 0;
				    if (gl.TutorialOn)
				    {
				        gl.TutorialIdx = gl.PlaneNum[0] == 0 ? 0 : 12;
				    }
				    g.game_mgr.startGame();
				}
				else
				{
					g.game_mgr.processTurnOver();
				}
                // Closed after either path so the view never outlives the load.
                closeLoadingVC();
			}
			else
			{
                showNetworkErrorMessage(content);
                closeLoadingVC();
			}
		}
	}

    // 응답 에러가 왔다.
    protected override void ResponseErrorFromServer(string error, int request_idx)
    {
        // The base class handles the error first; the loading view is then removed so it does not
        // stay on screen.
        base.ResponseErrorFromServer(error, request_idx);
        closeLoadingVC();
    }

    // 예를 선택하였다.
    protected override void closeMessageYes(int message_index)
    {
        // Message 14 updates the app; messages 206, 207 and 213 handle the account copy and
        // registration choices.
        base.closeMessageYes(message_index);
        if (message_index == 14)
        {
            g.game_mgr.updateApp();
        }
        else if(message_index == 206)
        {
            // The stored id length chooses the path: any length other than 10 sends a direct copy
            // request, while a 10-character id opens the copy view in mode 0.
            string user_id = PlayerPrefs.GetString("CHECK_USER_ID");
            if (user_id.Length != 10)
            {
                // 21년 이전 계정 복사 처리 방식
                loadLoadingVC();
                // The loading view opened above stays up until the copy reply arrives.
                int mode = 1;
                string data = string.Format("{0}` {1}` {2}` {3}", mode, Global.SocialID, gl.UserID, gl.Passwd);
                RequestToServer("account/copy_social_account.php", data, (int)REQUEST.COPY_SOCIAL_ACCOUNT);
            }
            else
            {
                // 21년 이후 처리 방식
                GameObject vc = (GameObject)Instantiate(Resources.Load("SubView/Title/CopySocialAccountVC"));
                // The copy view is created from a resource prefab, and `Init` receives the mode it
                // should run in.
                CopySocialAccount copy_social_account = vc.GetComponent<CopySocialAccount>();
                copy_social_account.Init(0);
            }
        }
        else if(message_index == 207)
        {
            // 21년 이전 계정 등록 처리 방식
            loadLoadingVC();
            // This registration sends 0 as its third field, whereas `OkFromCopySocialAccount`
            // sends 1 for the same request.
            int mode = 1;    // 등록
            string data = string.Format("{0}` {1}` {2}` {3}` {4}", mode, Global.SocialID, 0, gl.UserID, gl.Passwd);
            RequestToServer("account/register_social.php", data, (int)REQUEST.REGISTER_SOCIAL);
        }
        else if(message_index == 213)
        {
            GameObject vc = (GameObject)Instantiate(Resources.Load("SubView/Title/CopySocialAccountVC"));
            CopySocialAccount copy_social_account = vc.GetComponent<CopySocialAccount>();
            // Mode 1 here matches the registration branch of `OkFromCopySocialAccount`.
            copy_social_account.Init(1);
        }
    
    }

    // 아니오를 선택하였다.
    protected override void closeMessageNo(int message_index)
    {
        base.closeMessageNo(message_index);
        // Declining 206 either opens registration, when the stored id is not 10 characters, or
        // asks a follow-up with message 213.
        if (message_index == 206)
        {
            string user_id = PlayerPrefs.GetString("CHECK_USER_ID");
            if (user_id.Length != 10)
            {
                closeLoadingVC();
                GameObject vc = GameObject.Find("TitleVC");
                vc.SendMessage("loadRegisterNicknameVC", false, SendMessageOptions.RequireReceiver);
            }
            else
            {

                // 20210326 이전 계정 연결 시 거부한 계정을, 21년 이후 계정으로 계정 연결하시겠습니까 물어보기
                string platform = "GooglePlay";
                showMessageBox(3, 213, platform, false);
            }      
        }
        else if (message_index == 207 || message_index == 213)
        {
            // 21년 이전 계정으로 이전하시겠습니까? 거절
            PlayerPrefs.SetInt("SOCIAL_REJECTED", 1);
            // The saved rejection makes later version checks skip the account check, because
            // `social_rejected` is no longer 0; login then proceeds directly.
            PlayerPrefs.Save();
            GameObject vc = GameObject.Find("TitleVC");
            if (vc != null)
            {
                vc.SendMessage("updateView", SendMessageOptions.RequireReceiver);
            }
            loadLoadingVC();
            checkLogin();
        }
    }



    // 페이스북 계정 복사 및 연결 확인.
    public void OkFromCopySocialAccount(int mode)
    {
        // Mode 0 sends a copy request, and any other mode sends a registration with 1 as the third
        // field; both replies continue to login on success.
        loadLoadingVC();
        int type = 1;
        if (mode == 0)
        {
            // 21년 이전 계정 복사 처리 방식
            string data = string.Format("{0}` {1}` {2}` {3}", type, Global.SocialID, gl.UserID, gl.Passwd);
            RequestToServer("account/copy_social_account.php", data, (int)REQUEST.COPY_SOCIAL_ACCOUNT);
        }
        else
        {
            // 21년 이전 계정 등록 처리 방식
            string data = string.Format("{0}` {1}` {2}` {3}` {4}", type, Global.SocialID, 1, gl.UserID, gl.Passwd);
            RequestToServer("account/register_social.php", data, (int)REQUEST.REGISTER_SOCIAL);
        }
    }

    // 페이스북 계정 복사 및 연결 취소.
    public void CancelFromCopySocialAccount(int mode)
    {
        // The mode is ignored: cancelling always reopens the loading view and checks login with
        // the current id.
        loadLoadingVC();
        checkLogin();
    }

    // Loading VC 로딩
    void loadLoadingVC()
    {
        // Repeated calls reuse the existing view instead of creating another.
        if (loading_vc == null)
        {
            GameObject vc = (GameObject)Instantiate(Resources.Load("Prefabs/Misc/LoadingVC"));
            loading_vc = vc.GetComponent<LoadingMgr>();
        }
    }

    // Loading VC 닫기
    void closeLoadingVC()
    {
        // Does nothing when no view is open; clearing the field lets `loadLoadingVC` create a
        // fresh one next time.
        if (loading_vc != null)
        {
            Destroy(loading_vc.gameObject);
            loading_vc = null;
        }
    }


}
