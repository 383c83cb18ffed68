/*
 * Runs the plane-picking step of building a new route or editing an existing one. InitData builds
 * available_plane_list from the shared gl state: planes already on the selected route come first,
 * then idle, in-range planes with lifetime left and of the matching passenger or cargo kind.
 * Tapping a row through CheckPlane toggles that plane in gl.SelectedPlanes, a packed array of up
 * to five gl.Plane array indices, and then UpdatePlaneInfo, UpdateView and the scroll view are
 * refreshed in that order. For a new route, Next saves the selection and scroll position and opens
 * the following step. For an existing route, OnConfirm derives the schedule and class fares, and
 * response writes planes, fares, schedule, route sums and airport slots back into gl before
 * returning to route management.
 */
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// Overrides closeMessageYes from BaseObject to handle the discard prompt raised by Close.
/// </summary>
public class SelectPlanes : BaseObject
{
    /// <summary>
    /// Language table loaded in Start from "makeroute_" plus gl.Language; every label set in Start
    /// reads its text from it.
    /// </summary>
    private Etc.Classes.Lang.Lang lang_mgr;

    public Canvas _Canvas;

    public Transform ModelPlane;
    /// <summary>
    /// Entries 0 and 1 are picked by gl.IsCargo for a direct route, and entry 2 is used when the
    /// route has a third city.
    /// </summary>
    public Sprite[] spriteIcon = new Sprite[3];

    public Image imageIcon;

    public Image imageEconomy;
    public Image imageBusiness;
    public Image imageFirst;
    public Image imagePayload;

    public Text textTitle;

    public Text textRoute;
    public RectTransform rectFrameRoute;

    public Text textName;
    public Text textSlotScheduleText;
    public Text textPlaneScheduleText;

    public Text textSlotSchedule;
    public Text textPlaneSchedule;

    public Image iconLease;

    public Text textTotalSeatsValue;
    public Text textEconomyValue;
    public Text textBusinessValue;
    public Text textFirstValue;

    public Text textSatisfactionValue;

    public Text textRangeValue;
    public Text textFuelEfficiencyValue;
    public Text textSpeedValue;
    public Text textScheduleUp;

    public Image imageEngineUpgrade;
    public Image imageCoatingUpgrade;

    public Text textLifespanValue;

    public Button buttonBack;
    public Button buttonNext;
    public Button buttonClose;
    public Button buttonHelp;
    public Button buttonView;
    public Button buttonCancel;
    public Button buttonConfirm;

    public Text textButtonBack;
    public Text textButtonNext;
    public Text textButtonCancel;
    public Text textButtonConfirm;

    public Sprite[] spriteCheckbox = new Sprite[2];
    public Sprite[] spriteEngineUpgrade;
    public Sprite[] spriteCoatingUpgrade;
    /// <summary>
    /// Entry 1 replaces the payload image on cargo routes.
    /// </summary>
    public Sprite[] spritePayload = new Sprite[2];

    public ScrollViewController scrollView;
    /// <summary>
    /// Receives the model of gl.SelectedPlaneIndex whenever the list has at least one row.
    /// </summary>
    public PlaneModel plane_model;

    [HideInInspector]
    public int total_item_num = 0;

    /// <summary>
    /// Maps a list row to a gl.Plane array index. Rows 0 to available_planes - 1 are valid, and the
    /// 500 capacity matches the stop in InitData's second loop.
    /// </summary>
    public int[] available_plane_list = new int[500];

    /// <summary>
    /// Scratch value: 0 for a model with passenger classes (classnum &gt; 0) and 1 otherwise, so it
    /// can be compared directly with gl.IsCargo.
    /// </summary>
    int plane_type = 0;
    int available_planes = 0;
    /// <summary>
    /// True while the selection holds model 106 planes; CheckPlane uses it so that a selection is
    /// either all model 106 or holds none of them.
    /// </summary>
    bool selected_concorde = false;
    /// <summary>
    /// True when at least one plane is selected; UpdateView enables the Next button from it.
    /// </summary>
    bool check_plane = false;

    GameObject model_plane;

    /// <summary>
    /// Row in available_plane_list shown in the detail panel; it is a list position, not a gl.Plane
    /// index.
    /// </summary>
    public int touched_idx;

    /// <summary>
    /// Set by UpdateView when the selection differs from the route's stored plane_idx; OnConfirm
    /// writes back only when it is true.
    /// </summary>
    bool changed_plane = false;
    /// <summary>
    /// Schedule computed in OnConfirm and applied to the route, route sums and airport slots in
    /// response.
    /// </summary>
    int changed_schedule = 0;


    /// <summary>
    /// Per-class fares for the selected route entry, filled by OnConfirm and copied into the route
    /// by response; class_fare_so holds the fares for the following entry of a stop_over 1 route.
    /// </summary>
    int[] class_fare = new int[3];
    int[] class_fare_so = new int[3];

    bool check_change_selected_planes = false;
    /// <summary>
    /// Snapshot of the existing route's selection taken by InitData; OnConfirm compares it with
    /// gl.SelectedPlanes to decide whether the schedule is recomputed.
    /// </summary>
    int[] past_selected_planes = new int[5];
    /// <summary>
    /// Request kinds handled by response; CHANGE_PLANE is its only value.
    /// </summary>
    enum REQUEST
    {
        CHANGE_PLANE = 0,

    };

    void Start()
    {
        // Publishes this instance through g.select_planes_vc so other code can reach the open
        // screen.
        g.select_planes_vc = this;
        lang_mgr = new Etc.Classes.Lang.Lang("language", "makeroute_"+gl.Language);
        textTitle.text = lang_mgr.getString("airplane_selection");
        textSlotScheduleText.text = lang_mgr.getString("schedule_by_slot");
        textPlaneScheduleText.text = lang_mgr.getString("schedule_by_plane");

        textButtonBack.text = lang_mgr.getString("back");
        textButtonNext.text = lang_mgr.getString("next");
        textButtonCancel.text = lang_mgr.getString("cancel");
        textButtonConfirm.text = lang_mgr.getString("confirm");

        gl.HelpNum = 3;

        // At the route-confirm tutorial step, the tutorial advances and Close and View are locked
        // so the player stays on the scripted path.
        if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.CONFIRM_MAKE_ROUTE)
        {
            SceneLoader.tutorialMgr.Next();

            buttonClose.interactable = false;
            buttonView.interactable = false;
        }

        // InitData must come first, because UpdatePlaneInfo and UpdateView index
        // available_plane_list with touched_idx.
        InitData();
        UpdatePlaneInfo(touched_idx);
        UpdateView();

        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // Defers the scroll setup past Start by a 0.01 s wait.
        yield return new WaitForSeconds(0.01f);

        if (gl.IsNewRoute)
        {
            // Restores the row and scroll offset that Next saved, so coming back to this step
            // resumes at the same place in the list.
            touched_idx = gl.SaveSelectPlanesScrollStartIndex;
            scrollView.rectTrScrollLayer.localPosition = new Vector3(gl.SaveSelectPlanesScrollOffset.x, gl.SaveSelectPlanesScrollOffset.y, 0f);
        }
        // Hands the scroll view the canvas, this controller, the value 16, the row count and the
        // row order.
        scrollView.Init(_Canvas, this, 16, total_item_num, GetOrder(0));
    }

    /// <summary>
    /// Returns the identity order 0 to n-1 whatever sort_by is, so rows appear in
    /// available_plane_list order.
    /// </summary>
    int[] GetOrder(int sort_by)
    {
        int[] order = new int[total_item_num];

        for (int i = 0; i < total_item_num; i++)
        {
            order[i] = i;
        }

        return order;
    }

    /// <summary>
    /// Rebuilds the selection, the route's cities and airports, and the list of planes that may be
    /// chosen; it fills available_plane_list and total_item_num for every other method.
    /// </summary>
    public void InitData()
    {
        selected_concorde = false;

        if (!gl.IsNewRoute)
        {
            // Route plane_idx stores plane idx values, not array positions. getPlaneArrayIndex
            // converts each positive entry, and empty slots (≤ 0) become -1.
            gl.SelectedPlaneNum = 0;

            for (int i = 0; i < 5; i++)
            {
                if (gl.Route[0, gl.SelectedRoute].plane_idx[i] > 0)
                {
                    gl.SelectedPlanes[i] = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[0, gl.SelectedRoute].plane_idx[i]);
                    if (gl.Plane[0, gl.SelectedPlanes[i]].model == 106)
                        selected_concorde = true;
                    gl.SelectedPlaneNum++;
                }
                else
                {
                    gl.SelectedPlanes[i] = -1;
                }
                // The snapshot holds the same array indices as gl.SelectedPlanes, so OnConfirm can
                // compare the two entry by entry.
                past_selected_planes[i] = gl.SelectedPlanes[i];
            }

            // classify gives 0 for a passenger route and 1 for a cargo route, matching plane_type.
            gl.IsCargo = gl.Route[0, gl.SelectedRoute].classify;
            // stop_over 0 is a direct route and leaves the third city at -1. Value 1 means this
            // entry is the first leg and the next entry is the second leg. Any other value means
            // this entry is the second leg and the previous entry is the first.
            if (gl.Route[0, gl.SelectedRoute].stop_over == 0)
            {
                gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute].city[0];
                gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[1];
                gl.CityForRoute[2] = -1;
                gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute].airport[0];
                gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[1];
                gl.AirportForRoute[2] = -1;
            }
            else if (gl.Route[0, gl.SelectedRoute].stop_over == 1) // FROM
            {
                gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute].city[0];
                gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[1];
                // The third city is the destination of the next route entry.
                gl.CityForRoute[2] = gl.Route[0, gl.SelectedRoute + 1].city[1];
                gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute].airport[0];
                gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[1];
                gl.AirportForRoute[2] = gl.Route[0, gl.SelectedRoute + 1].airport[1];
            }
            else // TO
            {
                // The first city is the origin of the previous route entry, and this entry
                // supplies the middle and final cities.
                gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute - 1].city[0];
                gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[0];
                gl.CityForRoute[2] = gl.Route[0, gl.SelectedRoute].city[1];
                gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute - 1].airport[0];
                gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[0];
                gl.AirportForRoute[2] = gl.Route[0, gl.SelectedRoute].airport[1];
            }
        }
        else
        {
            // New Route

            if (gl.RouteNum[0] == 0)
            {
                // The first route ever made gets idx 1.
                gl.Route[0, gl.RouteNum[0]].idx = 1;
            }
            else
            {
                // A new route's idx is one past the last route's idx, or 1 for the first route.
                // The test that lists this route's planes compares route_idx with it, so only an
                // idx above 0 is a real plane assignment.
                gl.Route[0, gl.RouteNum[0]].idx = gl.Route[0, gl.RouteNum[0] - 1].idx + 1;
            }

            // A new route uses the route slot at RouteNum[0], just past the stored routes.
            gl.SelectedRoute = gl.RouteNum[0];

            // MakeRouteChanged[0] is set by Next. When returning from a later step, the earlier
            // selection in gl.SelectedPlanes is kept, and only the model 106 flag is rebuilt from
            // it.
            if (gl.MakeRouteChanged[0])
            {
                check_plane = true;
                for (int i = 0; i < gl.SelectedPlaneNum; i++)
                {
                    if (gl.SelectedPlanes[i] >= 0 && gl.Plane[0, gl.SelectedPlanes[i]].model == 106)
                    {
                        selected_concorde = true;
                    }
                }
            }
            else
            {
                // A fresh visit starts with an empty selection.
                gl.SelectedPlaneNum = 0;
                check_plane = false;

                for (int i = 0; i < 5; i++)
                {
                    gl.SelectedPlanes[i] = -1;
                }
            }

        }

        // First pass lists planes already assigned to this route. It stops at 5, which is the most
        // a route can hold.
        for (int i = 0; i < gl.PlaneNum[0]; i++)
        {
            if (gl.Plane[0, i].route_idx == gl.Route[0, gl.SelectedRoute].idx)
            {
                if (gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0)
                {
                    plane_type = 0;
                }
                else
                {
                    plane_type = 1;
                }

                if (plane_type == gl.IsCargo)
                {
                    available_plane_list[available_planes] = i;
                    available_planes++;

                    if (available_planes == 5)
                    {
                        break;
                    }
                }
            }
        }

        // The range test uses the longest leg. For example, legs of 3000 and 5200 give a distance
        // of 5200.
        int distance = gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1]);
        if (gl.CityForRoute[2] > -1)
        {
            if (distance < gl.GetDistance(gl.CityForRoute[1], gl.CityForRoute[2]))
            {
                distance = gl.GetDistance(gl.CityForRoute[1], gl.CityForRoute[2]);
            }
        }


        for (int i = 0; i < gl.PlaneNum[0]; i++)
        {
            // A free plane must reach the longest leg, have no route (route_idx -1), have
            // order_status 0 and have lifetime left.
            if (gl.Plane[0, i].flight_range >= distance && gl.Plane[0, i].route_idx == -1 && gl.Plane[0, i].order_status == 0 && gl.Plane[0, i].lifetime_left > 0)
            {
                // On a route with a third city, a plane is skipped when its model's base
                // flight_range in PlaneInfo is below 7500, even if the plane's own range would
                // pass the test above.
                if (gl.CityForRoute[2] > -1 && gl.PlaneInfo[gl.Plane[0, i].model].flight_range < 7500)
                {
                    continue;
                }

                if (gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0)
                {
                    plane_type = 0;
                }
                else
                {
                    plane_type = 1;
                }

                if (plane_type == gl.IsCargo)
                {
                    available_plane_list[available_planes] = i;
                    available_planes++;

                    if (available_planes == 500)
                    {
                        break;
                    }
                }
            }
        }
        // Row count includes both the already-assigned planes and the free ones.
        total_item_num = available_planes;
    }

    /// <summary>
    /// Refreshes the route header, the slot and plane schedule figures, and which buttons are shown
    /// or enabled, from the current selection.
    /// </summary>
    public void UpdateView()
    {
        textName.text = gl.PlaneInfo[gl.Plane[0, available_plane_list[touched_idx]].model].name;

        rectFrameRoute.gameObject.SetActive(true);
        if (gl.CityForRoute[2] == -1)
        {
            imageIcon.sprite = spriteIcon[gl.IsCargo];
            textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name;
        }
        else
        {
            imageIcon.sprite = spriteIcon[2];
            textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name + " - " + gl.City[gl.CityForRoute[2]].name;
        }
        // The frame is sized to the route text's preferred width plus 40, with a fixed height of
        // 70.
        rectFrameRoute.sizeDelta = new Vector2(textRoute.preferredWidth + 40f, 70f);

        int[] tmp_slot = new int[3];
        int slot_val = 0;

        // Free slots are owned minus used at each endpoint, and the slot figure is the smaller of
        // the two.
        tmp_slot[0] = gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[0]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[0]].used_slot;
        tmp_slot[1] = gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[1]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[1]].used_slot;

        if (tmp_slot[0] < tmp_slot[1])
        {
            slot_val = tmp_slot[0];
        }
        else
        {
            slot_val = tmp_slot[1];
        }

        int plane_val = 0;

        if (gl.CityForRoute[2] == -1)
        {
            // For a direct route, the plane figure is the sum of GetMaxSchedule for each selected
            // plane's speed.
            for (int i = 0; i < gl.SelectedPlaneNum; i++)
            {
                if (gl.SelectedPlanes[i] >= 0)
                {
                    plane_val += gl.GetMaxSchedule(gl.CityForRoute[0], gl.CityForRoute[1], gl.Plane[0, gl.SelectedPlanes[i]].speed);
                }
            }
        }
        else
        {
            tmp_slot[2] = gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[2]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[2]].used_slot;
            if (tmp_slot[2] < slot_val)
                slot_val = tmp_slot[2];
            // The middle airport serves both legs, so its free slots are halved. Example: free
            // slots 10, 8 and 12 give min(10, 8) = 8, then 12 is not lower, then 8 < 16 so the
            // result is 8 / 2 = 4.
            if (tmp_slot[1] < slot_val*2)
                slot_val = tmp_slot[1] / 2;
            for (int i = 0; i < gl.SelectedPlaneNum; i++)
            {
                if (gl.SelectedPlanes[i] >= 0)
                    plane_val += gl.GetMaxScheduleStopOver(gl.CityForRoute[0], gl.CityForRoute[1], gl.CityForRoute[2], gl.Plane[0, gl.SelectedPlanes[i]].speed);
            }
        }

        textSlotSchedule.text = "" + slot_val;
        textPlaneSchedule.text = "" + plane_val;


        // Editing an existing route shows Cancel and Confirm. A new route shows Next and Close
        // instead.
        if(!gl.IsNewRoute)
        {
            SetGui.SetButtonDisable(buttonNext);
            buttonClose.gameObject.SetActive(false);
            buttonNext.gameObject.SetActive(false);
            buttonBack.gameObject.SetActive(false);
            buttonCancel.gameObject.SetActive(true);
            buttonConfirm.gameObject.SetActive(true);
        }
        else
        {
            SetGui.SetButtonEnable(buttonNext);
            buttonNext.gameObject.SetActive(true);
            buttonClose.gameObject.SetActive(true);
            buttonBack.gameObject.SetActive(false);
            buttonCancel.gameObject.SetActive(false);
            buttonConfirm.gameObject.SetActive(false);
        }



        // Cargo routes swap in the payload icon and hide the three seat-class rows.
        if (gl.IsCargo == 1)
        {
            imagePayload.sprite = spritePayload[1];
            imageEconomy.gameObject.SetActive(false);
            imageBusiness.gameObject.SetActive(false);
            imageFirst.gameObject.SetActive(false);
            textEconomyValue.gameObject.SetActive(false);
            textBusinessValue.gameObject.SetActive(false);
            textFirstValue.gameObject.SetActive(false);
        }

        // check_plane has the final say over the Next button state set just above.
        if (check_plane == true)
        {
            SetGui.SetButtonEnable(buttonNext);
        }
        else
        {
            SetGui.SetButtonDisable(buttonNext);
        }

        // Converts the selection to plane idx values, which is the form stored in route plane_idx,
        // with -1 for empty slots.
        int[] tmp_selected_planes = new int[5];
        for (int i = 0; i < 5; i++)
        {
            if (gl.SelectedPlanes[i] >= 0)
            {
                tmp_selected_planes[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].idx;
            }
            else
            {
                tmp_selected_planes[i] = (-1);
            }
        }

        changed_plane = false;
        for (int i = 0; i < 5; i++)
        {
            // The comparison is slot by slot, so the same planes in a different order also count
            // as a change.
            if (tmp_selected_planes[i] != gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i])
            {
                changed_plane = true;
                break;
            }
        }

        if (changed_plane)
        {
            SetGui.SetButtonEnable(buttonConfirm);
        }
        else
        {
            SetGui.SetButtonDisable(buttonConfirm);
        }
    }

    /// <summary>
    /// Fills the detail panel for row idx and loads its 3D model; an idx outside the list leaves
    /// the stat fields unchanged.
    /// </summary>
    void UpdatePlaneInfo(int idx)
    {
        if (idx >= 0 && idx < available_planes)
        {
            // lifetime_left is in tenths of a month: 120 per year and 10 per month. Example: 275
            // gives 275 / 120 = 2 years and (275 / 10) % 12 = 3 months.
            int l = Mathf.Abs(gl.Plane[0, available_plane_list[idx]].lifetime_left);
            int lifetime_year = l / 120;
            int lifetime_month = (l / 10) % 12;
            StringBuilder lifetime = new StringBuilder();
            // The absolute value is formatted, so a negative lifetime shows as a leading "-"
            // followed by the same year and month parts.
            if (gl.Plane[0, available_plane_list[idx]].lifetime_left < 0)
                lifetime.Append("-");
            if (lifetime_year > 0)
            {
                lifetime.Append(lifetime_year);
                lifetime.Append(lang_mgr.getString("year"));
            }
            lifetime.Append(lifetime_month);
            lifetime.Append(lang_mgr.getString("month"));
            textLifespanValue.text = lifetime.ToString();
            // Negative lifetime is shown in red, under 120 (less than one year on this scale) in
            // yellow, and anything else in white.
            if (gl.Plane[0, available_plane_list[idx]].lifetime_left < 0)
            {
                textLifespanValue.color = ImageColor._Red;
            }
            else if (gl.Plane[0, available_plane_list[idx]].lifetime_left < 120)
            {
                textLifespanValue.color = ImageColor._Yellow;
            }
            else
            {
                textLifespanValue.color = ImageColor._White;
            }

            // A plane value of 0 shows the lease icon.
            if (gl.Plane[0, available_plane_list[idx]].value == 0)
            {
                iconLease.gameObject.SetActive(true);
            }
            else
            {
                iconLease.gameObject.SetActive(false);
            }

            textSpeedValue.text = string.Format("{0:0.00}", gl.Plane[0, available_plane_list[idx]].speed) + " mach";

            // DistanceUnits 0 shows kilometres; any other value converts the stored kilometre
            // range to miles.
            if (gl.DistanceUnits == 0)
            {
                textRangeValue.text = Currency.currency(gl.Plane[0, available_plane_list[idx]].flight_range) + "km";
            }
            else
            {
                textRangeValue.text = Currency.currency(gl.Kilometers2Miles(gl.Plane[0, available_plane_list[idx]].flight_range)) + "mi";
            }

            // Satisfaction is stored in tenths of a percent and truncated by integer division, so
            // 875 shows as "87%".
            textSatisfactionValue.text = gl.Plane[0, available_plane_list[idx]].satisfaction / 10 + "%";
            textFuelEfficiencyValue.text = "" + string.Format("{0:0.0}", gl.Plane[0, available_plane_list[idx]].fuel_efficiency);

            // Passenger routes show the seat sum and each class. Cargo routes reuse the total
            // field for the model's max_payload.
            if (gl.IsCargo == 0)
            {
                int total_seats = gl.Plane[0, available_plane_list[idx]].seat_num[0] + gl.Plane[0, available_plane_list[idx]].seat_num[1] + gl.Plane[0, available_plane_list[idx]].seat_num[2];
                textTotalSeatsValue.text = "" + total_seats;
                textEconomyValue.text = "" + gl.Plane[0, available_plane_list[idx]].seat_num[0];
                textBusinessValue.text = "" + gl.Plane[0, available_plane_list[idx]].seat_num[1];
                textFirstValue.text = "" + gl.Plane[0, available_plane_list[idx]].seat_num[2];
            }
            else
            {
                textTotalSeatsValue.text = "" + gl.PlaneInfo[gl.Plane[0, available_plane_list[idx]].model].max_payload;
            }

            // The engine and coating levels index the upgrade sprite arrays directly, so the
            // arrays need an entry for every level.
            imageEngineUpgrade.sprite = spriteEngineUpgrade[gl.Plane[0, available_plane_list[idx]].engine];

            imageCoatingUpgrade.sprite = spriteCoatingUpgrade[gl.Plane[0, available_plane_list[idx]].coating];

            // Engine levels 2 and 3 show a +10% schedule bonus, and all other levels show +0%.
            if (gl.Plane[0, available_plane_list[idx]].engine == 2 || gl.Plane[0, available_plane_list[idx]].engine == 3)
            {
                textScheduleUp.text = "+10%";
            }
            else
            {
                textScheduleUp.text = "+0%";
            }

            // The plane shown here is stored globally; the model load below reads it, and it is
            // still set when PlaneDetail opens.
            gl.SelectedPlaneIndex = available_plane_list[touched_idx];
        }

        // With an empty list the stat fields are blanked instead of loading a model.
        if (total_item_num > 0)
        {
            plane_model.loadModel(gl.Plane[gl.CompanyIndex, gl.SelectedPlaneIndex].model, true);
        }
        else
        {
            textLifespanValue.text = "";
            textSpeedValue.text = "";
            textRangeValue.text = "";
            textSatisfactionValue.text = "";
            textFuelEfficiencyValue.text = "";
            textTotalSeatsValue.text = "";
            textEconomyValue.text = "";
            textBusinessValue.text = "";
            textFirstValue.text = "";
        }
    }

    /// <summary>
    /// Linear search of the five selection slots for the row's gl.Plane array index.
    /// </summary>
    public bool CheckPlaneSelected(int list_idx)
    {
        bool selected = false;
        for (int i = 0; i < 5; i++)
        {
            if (gl.SelectedPlanes[i] == available_plane_list[list_idx])
            {
                selected = true;
                break;
            }
        }

        return selected;
    }

    /// <summary>
    /// Removes the row's plane and shifts later entries left to keep the selection packed. Example:
    /// [7, 3, 9, -1, -1] with 3 removed becomes [7, 9, -1, -1, -1]. It is called only after
    /// CheckPlaneSelected has confirmed the plane is present.
    /// </summary>
    void RemoveSelectPlanes(int list_idx)
    {
        int idx = 0;
        for (int i = 0; i < 5; i++)
        {
            if (gl.SelectedPlanes[i] == available_plane_list[list_idx])
            {
                idx = i;
                break;
            }
        }

        for (int i = idx; i < 4; i++)
        {
            gl.SelectedPlanes[i] = gl.SelectedPlanes[i + 1];
        }

        gl.SelectedPlanes[4] = -1;
    }

    /// <summary>
    /// Toggles the tapped row's plane in the selection. During the tutorial it responds only at the
    /// plane-selection step.
    /// </summary>
    public void CheckPlane(int btn_idx)
    {
        if (!gl.TutorialOn || gl.TutorialIdx == TutorialStep.SELECT_PLANE)
        {
            touched_idx = btn_idx;

            // Adding needs the row to be unselected and fewer than five planes chosen. A tap on an
            // unselected row when five are already chosen only refreshes the panel.
            if (!CheckPlaneSelected(touched_idx) && gl.SelectedPlaneNum < 5)
            {
                gl.PlaySound_ClickButton();
                // Model 106 planes and other models cannot be mixed. Switching kind clears the
                // current selection, and a message is shown first if anything was selected.
                if (!selected_concorde)
                {
                    if (gl.Plane[0, available_plane_list[touched_idx]].model == 106)
                    {
                        if (gl.SelectedPlaneNum != 0)
                        { // to select concorde at once
                            showMessageBox(1, 102);
                        }

                        for (int i = 0; i < 5; i++)
                        {
                            gl.SelectedPlanes[i] = -1;
                        }

                        gl.SelectedPlaneNum = 0;
                        selected_concorde = true;
                    }
                }
                else
                {
                    if (gl.Plane[0, available_plane_list[touched_idx]].model != 106)
                    {
                        if (gl.SelectedPlaneNum != 0)
                        { // to select other planes at once
                            showMessageBox(1, 103);
                        }

                        for (int i = 0; i < 5; i++)
                        {
                            gl.SelectedPlanes[i] = -1;
                        }

                        gl.SelectedPlaneNum = 0;
                        selected_concorde = false;
                    }
                }

                // The packed layout means the count is also the next free slot.
                gl.SelectedPlanes[gl.SelectedPlaneNum] = available_plane_list[touched_idx];

                gl.SelectedPlaneNum++;

                check_plane = true;
            }
            else if (CheckPlaneSelected(touched_idx) == true)
            {
                gl.PlaySound_ClickButton();
                RemoveSelectPlanes(touched_idx);

                gl.SelectedPlaneNum--;

                if (gl.SelectedPlaneNum == 0)
                {
                    check_plane = false;
                }
            }
            // The panel, the buttons and the list's checkmarks are refreshed after every tap.
            UpdatePlaneInfo(touched_idx);
            UpdateView();
            scrollView.UpdateScrollView();

            if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.SELECT_PLANE)
            {
                SceneLoader.tutorialMgr.Next();
            }
        }
    }

    /// <summary>
    /// Saves the list offset that Init restores on return to this step.
    /// </summary>
    void SaveScrollOffset()
    {
        gl.SaveSelectPlanesScrollOffset = scrollView.rectTrScrollLayer.localPosition;
    }

    /// <summary>
    /// Returns to route management without writing anything back, parenting the new view under the
    /// main scene.
    /// </summary>
    public void OnCancel()
    {
        gl.PlaySound_BackButton();
        GameObject newPrefab = Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC");
        GameObject newObject = Instantiate(newPrefab);
        newObject.transform.SetParent(SceneLoader.GameMainScene.transform);
        newObject = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// Computes the new schedule and per-class fares for an existing route, then hands off to
    /// response when UpdateView found the plane set changed.
    /// </summary>
    public void OnConfirm()
    {
        gl.IsSeatConfigurationFromPlaneDetail = false;

        int[] tmp_selected_planes = new int[5];
        for (int i = 0; i < 5; i++)
        {
            if (gl.SelectedPlanes[i] >= 0)
            {
                tmp_selected_planes[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].idx;
            }
            else
            {
                tmp_selected_planes[i] = (-1);
            }
        }

        // Average schedule by slot
        int avg_schedule_by_slot = 0;


        int[] tmp_slot = new int[3];
        int slot_val = 0;

        tmp_slot[0] = gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[0]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[0]].used_slot;
        tmp_slot[1] = gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[1]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[1]].used_slot;

        if (tmp_slot[0] < tmp_slot[1])
        {
            slot_val = tmp_slot[0];
        }
        else
        {
            slot_val = tmp_slot[1];
        }

        // Schedule totals use the route entries' own city pairs, chosen the same way as in
        // InitData.
        if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                if (gl.SelectedPlanes[i] >= 0)
                {
                    avg_schedule_by_slot += gl.GetMaxSchedule(gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].speed);
                }
            }
        }
        else
        {
            tmp_slot[2] = gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[2]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[2]].used_slot;
            if (tmp_slot[2] < slot_val)
                slot_val = tmp_slot[2];
            if (tmp_slot[1] < slot_val*2)
                slot_val = tmp_slot[1] / 2;
            if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (gl.SelectedPlanes[i] >= 0)
                    {
                        avg_schedule_by_slot += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Route[gl.CompanyIndex, gl.SelectedRoute + 1].city[1], gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].speed);
                    }
                }
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    if (gl.SelectedPlanes[i] >= 0)
                    {
                        avg_schedule_by_slot += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, gl.SelectedRoute - 1].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].speed);
                    }
                }
            }
        }

        // response keeps used_slot including this route's current schedule, so that schedule is
        // added back to the free slot count.
        if (!gl.IsNewRoute)
        {
            slot_val += gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
        }

        // Compares gl.Plane array indices against the snapshot that InitData took.
        check_change_selected_planes = false;
        for (int i = 0; i < 5; i++)
        {
            if (past_selected_planes[i] != gl.SelectedPlanes[i])
            {
                check_change_selected_planes = true;
                break;
            }
        }

        // The new schedule is capped by free slots. Example: 3 free slots plus a current schedule
        // of 7 gives 10; planes able to fly 12 give a schedule of 10.
        if (check_change_selected_planes)
        {
            if (slot_val < avg_schedule_by_slot)
            {
                changed_schedule = slot_val;
            }
            else
            {
                changed_schedule = avg_schedule_by_slot;
            }
        }
        else
        {
            // With an unchanged selection, the current schedule is kept.
            changed_schedule = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
        }


        // fare setting

        int tmp_idx = 0;

        // Only a stop_over 1 entry has a following entry whose fares are also set.
        if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1)
            tmp_idx = gl.SelectedRoute + 1;

        bool[] class_exists = new bool[3];
        int fare_base = gl.GetBasicFare(gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0], gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1], gl.IsCargo);
        int fare_base_so = 0;

        if (tmp_idx > 0)
            fare_base_so = gl.GetBasicFare(gl.Route[gl.CompanyIndex, tmp_idx].city[0], gl.Route[gl.CompanyIndex, tmp_idx].city[1], gl.IsCargo);


        // Because selections cannot mix model 106 with others, the first slot decides the 2.5x
        // base fare multiplier for the whole route.
        if (gl.SelectedPlanes[0] >= 0)
        {
            if (gl.Plane[0, gl.SelectedPlanes[0]].model == 106)
            {
                fare_base = (int)(fare_base * 2.5f);
                if (tmp_idx > 0)
                    fare_base_so = (int)(fare_base_so * 2.5f);
            }
        }

        for (int i = 0; i < 3; i++)
        {
            class_exists[i] = false;
            class_fare[i] = 0;
            class_fare_so[i] = 0;
        }
        // A class exists when any selected plane has seats in it; the inner loop stops once one is
        // found.
        for (int j = 0; j < 3; j++)
        {
            for (int i = 0; i < 5; i++)
            {
                if (class_exists[j])
                    break;

                if (gl.SelectedPlanes[i] >= 0)
                {
                    if (gl.Plane[0, gl.SelectedPlanes[i]].seat_num[j] > 0)
                    {
                        class_exists[j] = true;
                    }
                }
            }
        }

        // Fare precedence is the route's current fare, then the matching RoutePre fare, then a
        // default of base ×1, ×2.5 or ×5. Example: a base of 200 gives 200, 500 and 1000. A class
        // with no seats gets 0.
        if (class_exists[0])
        {
            if (gl.Route[0, gl.SelectedRoute].fare[0] == 0)
            {
                if (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0] == 0)
                    class_fare[0] = fare_base;
                else
                    class_fare[0] = gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[0];
            }
            else
            {
                class_fare[0] = gl.Route[0, gl.SelectedRoute].fare[0];
            }
        }
        else
        {
            class_fare[0] = 0;
        }

        if (class_exists[1])
        {
            if (gl.Route[0, gl.SelectedRoute].fare[1] == 0)
            {
                if (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[1] == 0)
                    class_fare[1] = (int)(fare_base * 2.5f);
                else
                    class_fare[1] = gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[1];
            }
            else
            {
                class_fare[1] = gl.Route[0, gl.SelectedRoute].fare[1];
            }
        }
        else
        {
            class_fare[1] = 0;
        }

        if (class_exists[2])
        {
            if (gl.Route[0, gl.SelectedRoute].fare[2] == 0)
            {
                if (gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[2] == 0)
                    class_fare[2] = fare_base * 5;
                else
                    class_fare[2] = gl.RoutePre[gl.CompanyIndex, gl.SelectedRoute].fare[2];
            }
            else
            {
                class_fare[2] = gl.Route[0, gl.SelectedRoute].fare[2];
            }
        }
        else
        {
            class_fare[2] = 0;
        }

        // The following entry uses its own current fare or the default multiples, with no RoutePre
        // fallback.
        if (tmp_idx > 0)
        {
            if (class_exists[0])
            {
                if (gl.Route[0, tmp_idx].fare[0] == 0)
                {
                    class_fare_so[0] = fare_base_so;
                }
                else
                {
                    class_fare_so[0] = gl.Route[0, tmp_idx].fare[0];
                }
            }
            else
            {
                class_fare_so[0] = 0;
            }

            if (class_exists[1])
            {
                if (gl.Route[0, tmp_idx].fare[1] == 0)
                {
                    class_fare_so[1] = (int)(fare_base_so * 2.5f);
                }
                else
                {
                    class_fare_so[1] = gl.Route[0, tmp_idx].fare[1];
                }
            }
            else
            {
                class_fare_so[1] = 0;
            }

            if (class_exists[2])
            {
                if (gl.Route[0, tmp_idx].fare[2] == 0)
                {
                    class_fare_so[2] = fare_base_so * 5;
                }
                else
                {
                    class_fare_so[2] = gl.Route[0, tmp_idx].fare[2];
                }
            }
            else
            {
                class_fare_so[2] = 0;
            }
        }

        // changed_plane comes from the most recent UpdateView.
        if (changed_plane)
        {
            response(REQUEST.CHANGE_PLANE);
        }
    }

    /// <summary>
    /// Returns to the route-making view only when building a new route; the selection stays in gl.
    /// </summary>
    public void Back()
    {
        if (gl.IsNewRoute)
        {
            gl.PlaySound_BackButton();
            GameObject newPrefab = Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteVC");
            Instantiate(newPrefab);
            Destroy(gameObject);
        }
    }

    public void Next()
    {
        gl.PlaySound_OpeningPage();
        gl.IsSeatConfigurationFromPlaneDetail = false;
        // Marks this step as visited, so InitData keeps the selection when this screen is opened
        // again.
        gl.MakeRouteChanged[0] = true;
        gl.SaveSelectPlanesScrollStartIndex = touched_idx;
        SaveScrollOffset();
        GameObject newPrefab = Resources.Load<GameObject>("SubView/MakeRoute/ScheduleFareVC");
        Instantiate(newPrefab);
        Destroy(gameObject);
    }

    /// <summary>
    /// The discard prompt is blocked during the tutorial.
    /// </summary>
    public void Close()
    {
        if (gl.TutorialOn)
            return;

        showMessageBox(3, 191);
    }

    public void Help()
    {
        gl.PlaySound_HelpButton();
        GameObject newPrefab = Resources.Load<GameObject>("SubView/HelpVC");
        Instantiate(newPrefab);
    }

    /// <summary>
    /// Opens the plane detail view for the plane last shown here, flagging in gl that it came from
    /// this screen.
    /// </summary>
    public void PlaneDetail()
    {
        gl.PlaySound_OpeningPage();
        gl.IsPlaneDetailFromSelectPlanes = true;
        Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows a row's details without changing the selection.
    /// </summary>
    public void TabList(int btn_idx)
    {
        gl.PlaySound_ClickButton();
        touched_idx = btn_idx;
        UpdatePlaneInfo(touched_idx);
        UpdateView();
        scrollView.UpdateScrollView();
    }

    /// <summary>
    /// Accepting the prompt discards the wizard by closing this screen.
    /// </summary>
    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);
        // Discarding abandons the whole wizard, so every step's changed flag is cleared.
        for (int i = 0; i < 5; i++)
        {
            gl.MakeRouteChanged[i] = false;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Applies OnConfirm's results to gl and returns to route management.
    /// </summary>
    void response(REQUEST request_idx)
    {
        switch (request_idx)
        {
            case REQUEST.CHANGE_PLANE:

                int tmp_idx = 0;

                if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1)
                    tmp_idx = gl.SelectedRoute + 1;

                // Releases every plane currently on the route before the new set is assigned, so
                // dropped planes become free again.
                for (int i = 0; i < 5; i++)
                {
                    if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] > 0)
                    {
                        gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i])].route_idx = -1;
                    }
                }

                // Each slot stores the plane idx and ties the plane to the route's idx. A
                // stop_over 1 entry mirrors the same planes onto the following entry.
                for (int i = 0; i < 5; i++)
                {
                    if (gl.SelectedPlanes[i] >= 0)
                    {
                        gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].idx;
                        gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].route_idx = gl.Route[gl.CompanyIndex, gl.SelectedRoute].idx;
                        if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1)
                        {
                            gl.Route[gl.CompanyIndex, tmp_idx].plane_idx[i] = gl.Plane[gl.CompanyIndex, gl.SelectedPlanes[i]].idx;
                        }
                    }
                    else
                    {
                        gl.Route[gl.CompanyIndex, gl.SelectedRoute].plane_idx[i] = -1;
                        if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1)
                        {
                            gl.Route[gl.CompanyIndex, tmp_idx].plane_idx[i] = (-1);
                        }
                    }
                }

                // Fares computed in OnConfirm replace the route's fares; the following entry gets
                // class_fare_so.
                for (int i = 0; i < 3; i++)
                {
                    gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[i] = class_fare[i];
                }

                if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        gl.Route[gl.CompanyIndex, tmp_idx].fare[i] = class_fare_so[i];
                    }
                }

                // For stop_over 1, both legs (cities 0-1 and 1-2) get route-sum updates. For
                // values above 1, leg starts at 1, so only the second leg, cities 1-2, is updated.
                if (changed_schedule != gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule)
                {
                    int loop = 1;
                    int leg = gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over > 1 ? 1 : 0;
                    if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1)
                    {
                        loop = 2;
                    }
                    for (int i = 0; i < loop; i++)
                    {
                        int tmp = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
                        // Each leg's route-sum count moves by the schedule delta, in both
                        // directions. The delta is read from the route before the schedule is
                        // overwritten below, so it is the same value on every pass.
                        gl.RouteSum[gl.CityForRoute[leg + i], gl.CityForRoute[leg + i + 1]].schedule_num[gl.IsCargo] += changed_schedule - tmp;
                        gl.RouteSum[gl.CityForRoute[leg + i + 1], gl.CityForRoute[leg + i]].schedule_num[gl.IsCargo] += changed_schedule - tmp;
                    }

                    // Used slots move by the schedule delta at this entry's endpoints. Example: a
                    // schedule going from 6 to 4 lowers used_slot by 2 at each endpoint.
                    gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[leg]].used_slot -= gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule - changed_schedule;
                    gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[leg + 1]].used_slot -= gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule - changed_schedule;
                    gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule = changed_schedule;

                    // For stop_over 1, the following entry's endpoints are adjusted by its own
                    // schedule delta and the new schedule is copied onto that entry.
                    if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1)
                    {
                        gl.UserAirport[gl.CompanyIndex, gl.Route[gl.CompanyIndex, tmp_idx].city[0]].used_slot -= gl.Route[gl.CompanyIndex, tmp_idx].schedule - changed_schedule;
                        gl.UserAirport[gl.CompanyIndex, gl.Route[gl.CompanyIndex, tmp_idx].city[1]].used_slot -= gl.Route[gl.CompanyIndex, tmp_idx].schedule - changed_schedule;
                        gl.Route[gl.CompanyIndex, tmp_idx].schedule = changed_schedule;
                    }
                }

                // Leaves for route management the same way OnCancel does.
                gl.PlaySound_BackButton();
                GameObject newPrefab = Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC");
                GameObject newObject = Instantiate(newPrefab);
                newObject.transform.SetParent(SceneLoader.GameMainScene.transform);
                newObject = null;
                Destroy(gameObject);

                break;
        }
    }
}
