using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The edit hub of an existing route (prefab SubView/MakeRoute/RouteManagementVC): the route's
/// figures, and the screens that change its planes, its schedule and fares, its cabin service, or
/// list its competitors. Those screens open this view again when they end and leave FromView as it
/// is, so it still knows what opened it: a route list (None), the globe (GameMain) or a mail (Mail).
/// </summary>
public class RouteManagement : NetworkObject
{
    public enum FromViewType { None, GameMain, Mail }

    public static FromViewType FromView;

    // Set when an edit screen is opened, so the list this view returns to is built again.
    static bool routes_changed;
    // Set while the route was opened from the airport's route list, the airport set aside.
    static bool from_airport;

    public Text textTitle;
    public Text textRoute;
    public Text textDistance;
    public Text textPlanes;
    public Text textSchedule;
    public Text textFare;
    public Text textService;
    public Text textSatisfaction;
    public Text textPassenger;
    public Text textOccupancy;
    public Text textProfit;

    public Button buttonPlanes;
    public Button buttonScheduleFare;
    public Button buttonService;
    public Button buttonCompetitor;

    private Lang lang_mgr;

    void Start()
    {
        g.route_management_vc = this;
        lang_mgr = new Lang("language", "makeroute_" + gl.Language);

        // The airport's route list hands on only the pressed row's position in its order.
        if (FromView == FromViewType.None && (g.route_list_vc == null || g.route_list_vc.gameObject.activeSelf)
            && g.route_list_by_airport != null && !g.route_list_by_airport.gameObject.activeSelf)
        {
            for (int i = 0; i < gl.OrderMaxNum; i++)
            {
                if (gl.ItemOrder[i] == gl.ItemOrderIndex)
                {
                    gl.SelectedRoute = g.route_list_by_airport.route[i];
                    break;
                }
            }
            // Opened from the airport, which stepped aside for the route (RouteListByAirportUnit).
            from_airport = SceneLoader.AirportScene != null && !SceneLoader.AirportScene.gameObject.activeSelf;
        }

        // The edit screens read these while they start.
        gl.IsNewRoute = false;
        gl.MakeRouteIdx = 0;
        setRouteCities();

        textTitle.text = lang_mgr.getString("route_management");
        buttonPlanes.GetComponentInChildren<Text>().text = lang_mgr.getString("airplane_selection");
        buttonScheduleFare.GetComponentInChildren<Text>().text = lang_mgr.getString("schedule_fare");
        buttonService.GetComponentInChildren<Text>().text = lang_mgr.getString("cabin_service");
        buttonCompetitor.GetComponentInChildren<Text>().text = lang_mgr.getString("competitors");

        updateView();
    }

    /// <summary>
    /// The cities and airports of the whole route: a second leg (stop_over 2) follows its first leg
    /// (stop_over 1) in the route array.
    /// </summary>
    void setRouteCities()
    {
        Global.route r = gl.Route[gl.CompanyIndex, gl.SelectedRoute];
        gl.IsCargo = r.classify;

        if (r.stop_over == 0)
        {
            gl.CityForRoute[0] = r.city[0];
            gl.CityForRoute[1] = r.city[1];
            gl.CityForRoute[2] = -1;
            gl.AirportForRoute[0] = r.airport[0];
            gl.AirportForRoute[1] = r.airport[1];
            gl.AirportForRoute[2] = -1;
        }
        else if (r.stop_over == 1)
        {
            Global.route next = gl.Route[gl.CompanyIndex, gl.SelectedRoute + 1];
            gl.CityForRoute[0] = r.city[0];
            gl.CityForRoute[1] = r.city[1];
            gl.CityForRoute[2] = next.city[1];
            gl.AirportForRoute[0] = r.airport[0];
            gl.AirportForRoute[1] = r.airport[1];
            gl.AirportForRoute[2] = next.airport[1];
        }
        else
        {
            Global.route first = gl.Route[gl.CompanyIndex, gl.SelectedRoute - 1];
            gl.CityForRoute[0] = first.city[0];
            gl.CityForRoute[1] = r.city[0];
            gl.CityForRoute[2] = r.city[1];
            gl.AirportForRoute[0] = first.airport[0];
            gl.AirportForRoute[1] = r.airport[0];
            gl.AirportForRoute[2] = r.airport[1];
        }
    }

    void updateView()
    {
        Global.route r = gl.Route[gl.CompanyIndex, gl.SelectedRoute];

        string route = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name;
        if (gl.CityForRoute[2] > -1)
        {
            route += " - " + gl.City[gl.CityForRoute[2]].name;
        }
        textRoute.text = route;

        int distance = gl.GetDistance(r.city[0], r.city[1]);
        if (gl.DistanceUnits == 0)
        {
            textDistance.text = figure("distance", Currency.currency(distance) + "km");
        }
        else
        {
            textDistance.text = figure("distance", Currency.currency(gl.Kilometers2Miles(distance)) + "mile");
        }

        string planes = string.Empty;
        for (int i = 0; i < 5; i++)
        {
            if (r.plane_idx[i] > 0)
            {
                string name = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.CompanyIndex, r.plane_idx[i])].model].name;
                planes = planes.Length == 0 ? name : planes + ", " + name;
            }
        }
        textPlanes.text = figure("planes", planes.Length > 0 ? planes : lang_mgr.getString("no"));

        textSchedule.text = figure("schedule", r.schedule + lang_mgr.getString("schedules"));

        // A class the planes do not carry has the fare 0 and shows "-", as in the route list.
        if (gl.IsCargo == 1)
        {
            textFare.text = figure("fare", r.fare[0] == 0 ? "-" : "$" + r.fare[0]);
        }
        else
        {
            textFare.text = figure("fare", string.Format("{0}/{1}/{2}", r.fare[0] == 0 ? "-" : "$" + r.fare[0],
                r.fare[1] == 0 ? "-" : "$" + r.fare[1], r.fare[2] == 0 ? "-" : "$" + r.fare[2]));
        }

        if (r.cabin_service_set > 0)
        {
            textService.text = figure("cabin_service", string.Format("{0} {1} ({2}%)", lang_mgr.getString("service_set_no"), r.cabin_service_set, r.service_satisfaction));
        }
        else
        {
            textService.text = figure("cabin_service", lang_mgr.getString("no"));
        }

        // A route opened this month has no figures yet.
        if (r.start_turn == gl.TurnNum)
        {
            textSatisfaction.text = figure("satisfaction", "New");
            textPassenger.text = string.Empty;
            textOccupancy.text = string.Empty;
            textProfit.text = string.Empty;
        }
        else
        {
            textSatisfaction.text = figure("satisfaction", r.satisfaction + "%");
            textPassenger.text = figure("passengers", Currency.currency(r.passenger[0]));
            textOccupancy.text = figure("load_factor", r.occupancy[0] + "%");
            textProfit.text = figure("profit", "$" + Currency.currencyL(r.profit[0]));
        }

        // Only the player's own routes are changed here. The second leg of a stopover route flies
        // the first leg's planes, and a cargo route has no cabin service.
        bool own = gl.CompanyIndex == 0;
        SetGui.SetButton(buttonPlanes, own && r.stop_over != 2);
        SetGui.SetButton(buttonScheduleFare, own);
        SetGui.SetButton(buttonService, own && gl.IsCargo == 0);
    }

    string figure(string key, string value)
    {
        return lang_mgr.getString(key) + ": " + value;
    }

    public void OnPlanes()
    {
        openEditView("SubView/MakeRoute/SelectPlanesVC");
    }

    public void OnScheduleFare()
    {
        openEditView("SubView/MakeRoute/ScheduleFareVC");
    }

    public void OnService()
    {
        openEditView("SubView/MakeRoute/SelectServiceVC");
    }

    public void OnCompetitor()
    {
        gl.PlaySound_OpeningPage();
        gl.IsViewCompetitorFromMakeRoute = false;
        Instantiate(Resources.Load<GameObject>("SubView/CompetitorList/CompetitorListVC"));
        g.route_management_vc = null;
        Destroy(gameObject);
    }

    void openEditView(string path)
    {
        gl.PlaySound_OpeningPage();
        routes_changed = true;
        Instantiate(Resources.Load<GameObject>(path));
        g.route_management_vc = null;
        Destroy(gameObject);
    }

    public void Close()
    {
        gl.PlaySound_ClosingPage();

        if (FromView == FromViewType.GameMain)
        {
            gl.IsMapView = true;
        }
        else if (FromView == FromViewType.None)
        {
            // The list that opened this view was hidden, not closed.
            if (g.route_list_vc != null && !g.route_list_vc.gameObject.activeSelf)
            {
                g.route_list_vc.gameObject.SetActive(true);
                if (routes_changed)
                {
                    g.route_list_vc.ReInit();
                }
                g.route_list_vc.RestoreScrollViewPosition();
            }
            else if (g.route_list_by_airport != null && !g.route_list_by_airport.gameObject.activeSelf)
            {
                if (from_airport)
                {
                    from_airport = false;
                    gl.IsAirportView = true;
                    SceneLoader.GameMainScene.SetGameMainObject(false, false);
                    SceneLoader.AirportScene.SetAirportObject(true);
                    g.airport_ui_manager.gameObject.SetActive(true);
                }
                g.route_list_by_airport.gameObject.SetActive(true);
                if (routes_changed)
                {
                    g.route_list_by_airport.ReInit();
                }
                g.route_list_by_airport.RestoreScrollViewPosition();
            }
        }

        routes_changed = false;
        g.route_management_vc = null;
        Destroy(gameObject);
    }
}
