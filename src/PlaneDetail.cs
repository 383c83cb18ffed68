using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

/// <summary>
/// One plane model in order mode, or one owned plane (prefab SubView/PlaneList/PlaneDetailVC).
/// While an order is open (gl.IsOrdering) it shows the model gl.BuyPlaneIdx under the order
/// overlay, whose Next goes on to the seats (or, for a freighter, the upgrades when buying and the
/// confirmation when leasing). Otherwise it shows the plane gl.SelectedPlaneIndex with its figures
/// and the sell, upgrade and seat renovation buttons.
/// </summary>
public class PlaneDetail : BaseObject
{
    private Lang lang_mgr;

    public BuyPlaneOverlay overlay;
    public GameObject objPlaneInfo;

    public Text textTitle;
    public Text textName;
    public Text textStatus;
    public Text textSeats;
    public Text textSatisfaction;
    public Text textRange;
    public Text textFuelEfficiency;
    public Text textSpeed;
    public Text textSchedule;
    public Text textLifespan;
    public Text textValue;

    public Image imageEngineUpgrade;
    public Image imageCoatingUpgrade;
    public Sprite[] spriteEngineUpgrade;
    public Sprite[] spriteCoatingUpgrade;

    public Button buttonSell;
    public Button buttonUpgrade;
    public Button buttonRenovation;
    public Button buttonBack;

    public PlaneModel plane_model;

    protected override void Awake()
    {
        base.Awake();
        g.plane_detail_vc = this;
    }

    void Start()
    {
        lang_mgr = new Lang("language", "planelist_" + gl.Language);

        overlay.gameObject.SetActive(gl.IsOrdering);
        objPlaneInfo.SetActive(!gl.IsOrdering);

        if (gl.IsOrdering)
        {
            plane_model.loadModel(gl.BuyPlaneIdx, false);
        }
        else
        {
            updateView();
            plane_model.loadModel(gl.Plane[0, gl.SelectedPlaneIndex].model, true);
        }
    }

    void OnEnable()
    {
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 2);
    }

    void OnDisable()
    {
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }

    void OnDestroy()
    {
        if (g.plane_detail_vc == this)
        {
            g.plane_detail_vc = null;
        }
    }

    void updateView()
    {
        int idx = gl.SelectedPlaneIndex;
        int model = gl.Plane[0, idx].model;

        textTitle.text = lang_mgr.getString("plane_detail");
        textName.text = gl.PlaneInfo[model].name;
        textStatus.text = StatusText(gl, lang_mgr, idx);

        if (gl.PlaneInfo[model].classnum == 0)
        {
            textSeats.text = string.Format("{0}: {1}t", lang_mgr.getString("payload"), gl.Plane[0, idx].seat_num[0]);
        }
        else
        {
            textSeats.text = string.Format("{0}: {1} ({2} / {3} / {4})", lang_mgr.getString("seats"),
                gl.Plane[0, idx].seat_num[0] + gl.Plane[0, idx].seat_num[1] + gl.Plane[0, idx].seat_num[2],
                gl.Plane[0, idx].seat_num[0], gl.Plane[0, idx].seat_num[1], gl.Plane[0, idx].seat_num[2]);
        }
        // Satisfaction is kept in tenths of a percent, so 875 shows as 87%.
        textSatisfaction.text = string.Format("{0}: {1}%", lang_mgr.getString("satisfaction"), gl.Plane[0, idx].satisfaction / 10);

        if (gl.DistanceUnits == 0)
        {
            textRange.text = string.Format("{0}: {1}km", lang_mgr.getString("range"), Currency.currency(gl.Plane[0, idx].flight_range));
        }
        else
        {
            textRange.text = string.Format("{0}: {1}mi", lang_mgr.getString("range"), Currency.currency(gl.Kilometers2Miles(gl.Plane[0, idx].flight_range)));
        }
        textFuelEfficiency.text = string.Format("{0}: {1:0.0}", lang_mgr.getString("fuel_efficiency"), gl.Plane[0, idx].fuel_efficiency);
        textSpeed.text = string.Format("{0}: {1:0.00} mach", lang_mgr.getString("speed"), gl.Plane[0, idx].speed);
        // The power and super engines (2 and 3) add 10% to the weekly flights.
        textSchedule.text = string.Format("{0}: +{1}%", lang_mgr.getString("schedule"),
            (gl.Plane[0, idx].engine == 2 || gl.Plane[0, idx].engine == 3) ? 10 : 0);
        textLifespan.text = string.Format("{0}: {1}", lang_mgr.getString("lifespan"), LifespanText(lang_mgr, gl.Plane[0, idx].lifetime_left));

        // A leased plane has no value of its own; it shows the rent stored in sell_price.
        if (gl.Plane[0, idx].value == 0)
        {
            textValue.text = string.Format("{0}: {1}/{2}", lang_mgr.getString("lease"), Currency.currencyDollorK(gl.Plane[0, idx].sell_price), lang_mgr.getString("per_month"));
        }
        else
        {
            textValue.text = string.Format("{0}: {1}", lang_mgr.getString("value"), Currency.currencyDollorK(gl.Plane[0, idx].value));
        }

        imageEngineUpgrade.sprite = spriteEngineUpgrade[gl.Plane[0, idx].engine];
        imageCoatingUpgrade.sprite = spriteCoatingUpgrade[gl.Plane[0, idx].coating];

        buttonSell.GetComponentInChildren<Text>().text = lang_mgr.getString("sell_plane");
        buttonUpgrade.GetComponentInChildren<Text>().text = lang_mgr.getString("upgrade");
        buttonRenovation.GetComponentInChildren<Text>().text = lang_mgr.getString("renovate_seats");
        buttonBack.GetComponentInChildren<Text>().text = lang_mgr.getString("back");

        // Only a delivered plane the company owns (value above 0) can be upgraded or refitted, and
        // a freighter has no seats to refit; only an idle one is sold, as SellPlane's idle planes.
        bool owned = gl.Plane[0, idx].value > 0 && gl.Plane[0, idx].order_status == 0;
        SetGui.SetButton(buttonSell, owned && gl.Plane[0, idx].route_idx == -1);
        SetGui.SetButton(buttonUpgrade, owned);
        SetGui.SetButton(buttonRenovation, owned && gl.PlaneInfo[model].classnum > 0);
    }

    /// <summary>
    /// On order, on a route (its cities), or idle, marked when leased.
    /// </summary>
    public static string StatusText(Global gl, Lang lang, int idx)
    {
        string status;
        int route = gl.Plane[0, idx].route_idx > 0 ? gl.getRouteArrayIndex(0, gl.Plane[0, idx].route_idx) : -1;
        if (gl.Plane[0, idx].order_status > 0)
        {
            status = lang.getString("on_order");
        }
        else if (route >= 0)
        {
            status = gl.City[gl.Route[0, route].city[0]].name + " - " + gl.City[gl.Route[0, route].city[1]].name;
        }
        else
        {
            status = lang.getString("unused");
        }

        if (gl.Plane[0, idx].value == 0)
        {
            status += " (" + lang.getString("lease") + ")";
        }
        return status;
    }

    /// <summary>
    /// lifetime_left counts tenths of a month, so 120 is a year: 275 shows as 2y 3m.
    /// </summary>
    public static string LifespanText(Lang lang, int lifetime_left)
    {
        int l = Mathf.Abs(lifetime_left);
        StringBuilder lifetime = new StringBuilder();
        if (lifetime_left < 0)
        {
            lifetime.Append("-");
        }
        if (l / 120 > 0)
        {
            lifetime.Append(l / 120);
            lifetime.Append(lang.getString("year"));
        }
        lifetime.Append((l / 10) % 12);
        lifetime.Append(lang.getString("month_short"));
        return lifetime.ToString();
    }

    /// <summary>
    /// Puts an owned plane's model and seat layout into the order's seat fields, unpacking the
    /// seat type (low three bits) and the four options (bits 3 to 6) as the order screen does.
    /// </summary>
    public static void SetSeatFromPlane(Global gl, int idx)
    {
        gl.BuyPlaneIdx = gl.Plane[0, idx].model;
        for (int i = 0; i < 3; i++)
        {
            gl.BuyPlaneSeatNum[i] = gl.Plane[0, idx].seat_num[i];
            gl.BuyPlanePitch[i] = gl.Plane[0, idx].seat_pitch[i];
            gl.BuyPlaneSeat[i] = gl.Plane[0, idx].seat_classify[i];
            gl.BuyPlaneSeatType[i] = gl.BuyPlaneSeat[i] % 8;
            for (int j = 0; j < 4; j++)
            {
                gl.BuyPlaneSeatOption[i, j] = ((gl.BuyPlaneSeat[i] >> (j + 3)) & 1) == 1;
            }
        }
    }

    // ---- order mode --------------------------------------------------------------------
    public void Next()
    {
        gl.PlaySound_OpeningPage();

        if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.PLANE_DETAIL)
        {
            SceneLoader.tutorialMgr.Next();
        }

        // A freighter (classnum 0) has no seats to set.
        if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 0)
        {
            if (gl.IsBuying)
            {
                Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/UpgradePlaneVC"));
            }
            else
            {
                Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/ConfirmBuyPlaneVC"));
            }
        }
        else
        {
            Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/SeatConfigurationVC"));
        }
        Destroy(gameObject);
    }

    public void Close()
    {
        if (gl.TutorialOn)
        {
            return;
        }

        gl.PlaySound_ClosingPage();
        g.order_plane_vc.gameObject.SetActive(true);
        Destroy(gameObject);
    }

    // ---- owned plane -------------------------------------------------------------------
    public void Sell()
    {
        gl.PlaySound_OpeningSubMenu();
        Instantiate(Resources.Load<GameObject>("SubView/PlaneList/SellPlaneVC"));
    }

    public void Upgrade()
    {
        gl.PlaySound_OpeningPage();
        gl.IsBuying = false;
        gl.IsRenovation = true;
        Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/UpgradePlaneVC"));
        Destroy(gameObject);
    }

    public void Renovation()
    {
        gl.PlaySound_OpeningPage();
        gl.IsRenovation = true;
        gl.IsSelectSeatFromPlaneDetail = true;
        SetSeatFromPlane(gl, gl.SelectedPlaneIndex);
        Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/SeatConfigurationVC"));
        Destroy(gameObject);
    }

    /// <summary>
    /// Back to the route's plane selection when opened from it, else to the plane list.
    /// </summary>
    public void Back()
    {
        gl.PlaySound_BackButton();
        if (gl.IsPlaneDetailFromSelectPlanes)
        {
            gl.IsPlaneDetailFromSelectPlanes = false;
            Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/SelectPlanesVC"));
        }
        else
        {
            Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC"));
        }
        Destroy(gameObject);
    }
}
