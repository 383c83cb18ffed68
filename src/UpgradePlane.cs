/*
 * Drives the plane upgrade screen, both while buying a new plane and for an owned plane. The
 * engine choice lives in gl.BuyPlaneEngine (0 for none, or 1, 2 or 3 for the Fuel, Power and Super
 * units) and the coating in gl.BuyPlaneCoating (0 or 1). OnSelectItem changes these codes, and
 * updateView derives the selection marks, total credit and previewed stats from them. Prices come
 * from credit_weight, and for an owned plane the cost of parts it already has is subtracted. In
 * renovation mode a confirmed prompt applies the upgrade in response; otherwise the total goes on
 * to the purchase confirmation view.
 */
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using DG.Tweening;

public class UpgradePlane : BaseObject
{
    Etc.Classes.Lang.Lang lang_mgr;

    /// <summary>
    /// Indexes into upgrade_unit; for engine codes 1 to 3 the matching unit sits at the code minus
    /// one.
    /// </summary>
    private const int Fuel = 0;
    private const int Power = 1;
    private const int Super = 2;
    private const int Coating = 3;

    public UpgradePlaneUnit[] upgrade_unit;

    public Text textTitle;
    public Text textUpgrade;
    public Text textPlaneName;
    public Text textFuelEfficiencyText;
    public Text textFlightRangeText;
    public Text textSpeedText;
    public Text textScheduleChangeText;
    public Text textFuelEfficiency;
    public Text textFlightRange;
    public Text textSpeed;
    public Text textScheduleChange;
    public Text textEngineUpgrade;
    public Text textFuselageUpgrade;
    public Text textTotalCredit;

    public Button buttonNextOrUpgrade;
    public Button buttonBack;
    public Button buttonClose;
    public Button buttonHelp;
    public Sprite spriteNextButton;
    public Sprite spriteUpgradeButton;

    /// <summary>
    /// A tenth of the model price, truncated; fuel, power and coating each cost one weight and
    /// super costs two.
    /// </summary>
    private int credit_weight;
    /// <summary>
    /// The model shown: the one being bought, or the owned plane's model.
    /// </summary>
    private int model_idx;

    void Start ()
    {
        lang_mgr = new Etc.Classes.Lang.Lang ("language", "upgrade_plane_" + gl.Language);

        textTitle.text = lang_mgr.getString ("upgrade_center");
        textEngineUpgrade.text = lang_mgr.getString ("engine_upgrade");
        textFuselageUpgrade.text = lang_mgr.getString ("fuselage_upgrade");
        textFuelEfficiencyText.text = lang_mgr.getString ("fuel_efficiency");
        textFlightRangeText.text = lang_mgr.getString ("flight_range");
        textSpeedText.text = lang_mgr.getString ("speed");
        textScheduleChangeText.text = lang_mgr.getString ("schedule");
        buttonBack.GetComponentInChildren<Text> ().text = lang_mgr.getString ("back");

        // The same button reads "next" while buying and "upgrade" otherwise, with a matching
        // sprite.
        if (gl.IsBuying) {
            buttonNextOrUpgrade.GetComponentInChildren<Text> ().text = lang_mgr.getString ("next");
            buttonNextOrUpgrade.image.sprite = spriteNextButton;
        } else {
            buttonNextOrUpgrade.GetComponentInChildren<Text> ().text = lang_mgr.getString ("upgrade");
            buttonNextOrUpgrade.image.sprite = spriteUpgradeButton;
        }

        init ();

				// Tutorial 페이지에서 나갈수 없게 제한
        if (gl.TutorialOn) {
            SetGui.SetButtonDisable (buttonBack);
            SetGui.SetButtonDisable (buttonClose);
        }
    }

    void OnEnable ()
    {
        // Registers this view with the main view under its instance id; OnDisable unregisters the
        // same id.
        g.game_main_vc.addSubViewId (gameObject.GetInstanceID (), 2);
    }

    void OnDisable ()
    {
        g.game_main_vc.subViewClosed (gameObject.GetInstanceID ());
    }

    /// <summary>
    /// Resets the total and unit states, then prices each unit. For an owned plane it also seeds
    /// the engine and coating codes from the plane and locks parts already installed, and it ends
    /// by calling updateView.
    /// </summary>
    void init ()
    {
        gl.BuyPlaneTotalCredit = 0;
        for (int i = 0; i < upgrade_unit.Length; i++) {
            // Setting index makes each unit load its own texts, and setting selected redraws it.
            upgrade_unit [i].index = i;
            upgrade_unit [i].selected = false;
        }

        if (gl.IsBuying) {
            model_idx = gl.BuyPlaneIdx;
        } else {
            model_idx = gl.Plane [0, gl.SelectedPlaneIndex].model;
        }

        textPlaneName.text = gl.PlaneInfo [model_idx].name;

        int price = 0;
        if (gl.IsBuying) {
            price = gl.PlaneInfo [gl.BuyPlaneIdx].price;
        } else {
            price = gl.PlaneInfo [gl.Plane [0, gl.SelectedPlaneIndex].model].price;
        }
        // For example, a price of 50000 gives credit_weight 5000, so super shows 10000 on a plane
        // with no engine upgrade.
        credit_weight = (int)(price * 0.1f);
        if (gl.IsBuying) {
            upgrade_unit [Super].textCredit.text = Currency.currencyDollorK (credit_weight * 2);
        } else {
            // Starting from the plane's installed parts makes the preview and total begin at no
            // change.
            gl.BuyPlaneEngine = gl.Plane [0, gl.SelectedPlaneIndex].engine;
            gl.BuyPlaneCoating = gl.Plane [0, gl.SelectedPlaneIndex].coating;

            // The installed engine's unit is marked and locked; with no engine upgrade installed,
            // super costs the full double weight.
            if (gl.Plane [0, gl.SelectedPlaneIndex].engine > 0) {
                upgrade_unit [gl.Plane [0, gl.SelectedPlaneIndex].engine - 1].selected = true;
                upgrade_unit [gl.Plane [0, gl.SelectedPlaneIndex].engine - 1].buttonUnit.interactable = false;
            } else {
                upgrade_unit [Super].textCredit.text = Currency.currencyDollorK (credit_weight * 2);
            }

            if (gl.Plane [0, gl.SelectedPlaneIndex].coating == 1) {
                upgrade_unit [Coating].selected = true;
                upgrade_unit [Coating].buttonUnit.interactable = false;
                upgrade_unit [Coating].textCredit.enabled = false;
            }

            // With fuel or power installed, the other single upgrade is locked and super costs one
            // weight, its two weights minus the one already paid. With super installed, all three
            // engine units are locked and their prices hidden.
            if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 1) {
                upgrade_unit [Fuel].textCredit.enabled = false;
                upgrade_unit [Power].textCredit.enabled = false;
                upgrade_unit [Power].buttonUnit.interactable = false;

                upgrade_unit [Super].textCredit.text = Currency.currencyDollorK (credit_weight);

            } else if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 2) {
                upgrade_unit [Fuel].textCredit.enabled = false;
                upgrade_unit [Power].textCredit.enabled = false;
                upgrade_unit [Fuel].buttonUnit.interactable = false;

                upgrade_unit [Super].textCredit.text = Currency.currencyDollorK (credit_weight);

            } else if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 3) {
                upgrade_unit [Fuel].buttonUnit.interactable = false;
                upgrade_unit [Power].buttonUnit.interactable = false;
                upgrade_unit [Fuel].textCredit.enabled = false;
                upgrade_unit [Power].textCredit.enabled = false;
                upgrade_unit [Super].textCredit.enabled = false;
            }

        }

        // credit
        for (int i = 0; i < 4; i++) {
            // Every unit except super gets the single-weight price text, including units whose
            // text was hidden above.
            if (i != Super) {
                upgrade_unit [i].textCredit.text = Currency.currencyDollorK (credit_weight);
            }
        }

        updateView ();
    }

    /// <summary>
    /// Recomputes the total credit, selection marks, previewed stats, their colours and the button
    /// state from the current codes.
    /// </summary>
    void updateView ()
    {

        // total credit
        gl.BuyPlaneTotalCredit = 0;

        // Selection marks are rebuilt from the engine and coating codes, so they always match gl
        // regardless of what OnSelectItem set.
        for (int i = 0; i < 4; i++) {
            upgrade_unit [i].selected = false;
        }
        // Engine 1 or 2 adds one weight, engine 3 adds two, and coating adds one.
        if (gl.BuyPlaneEngine > 0 && gl.BuyPlaneEngine < 3) {
            gl.BuyPlaneTotalCredit += credit_weight;

            if (gl.BuyPlaneEngine == 1) {
                upgrade_unit [Fuel].selected = true;
            } else {
                upgrade_unit [Power].selected = true;
            }
        }
        if (gl.BuyPlaneEngine == 3) {
            gl.BuyPlaneTotalCredit += credit_weight * 2;
            upgrade_unit [Super].selected = true;
        }
        if (gl.BuyPlaneCoating == 1) {
            gl.BuyPlaneTotalCredit += credit_weight;
            upgrade_unit [Coating].selected = true;
        }

        // For an owned plane, the cost of installed parts is subtracted; for example, with fuel
        // installed and super chosen at weight 5000, the total is 10000 − 5000 = 5000.
        // BuyPlanePrice is zeroed so that only the upgrade cost is shown.
        if (!gl.IsBuying) {		// 기능 추가. Order plane에서 업그레이드는 제외시킴.
            if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 1 || gl.Plane [0, gl.SelectedPlaneIndex].engine == 2) {
                gl.BuyPlaneTotalCredit -= credit_weight;
            }
            if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 3) {
                gl.BuyPlaneTotalCredit -= credit_weight * 2;
            }
            if (gl.Plane [0, gl.SelectedPlaneIndex].coating == 1) {
                gl.BuyPlaneTotalCredit -= credit_weight;
            }

            gl.BuyPlanePrice = 0;
        }

        // While buying, this shows the plane price plus the chosen upgrades.
        textTotalCredit.text = Currency.currencyDollorK (gl.BuyPlanePrice + gl.BuyPlaneTotalCredit);

        int tmp_flight_range = gl.PlaneInfo [model_idx].flight_range;				//원래 Float로 되어 있었는데 int 로 바꿈
        float tmp_fuel_efficiency = gl.PlaneInfo [model_idx].fuel_efficiency;
        float tmp_speed = gl.PlaneInfo [model_idx].speed;
        int tmp_increased_rev = 0;
        // Each part adds 10% of the model's base value. Engine 1 raises range and efficiency,
        // engine 2 raises speed and adds 10% to schedule, and engine 3 does both. Coating adds
        // range and efficiency again, so engine 1 with coating gives +20%. Range gains are
        // truncated, so a base of 5555 gains 555 each time.
        if (gl.BuyPlaneEngine == 1) {
            tmp_flight_range += (int)(gl.PlaneInfo [model_idx].flight_range * 0.1f);
            tmp_fuel_efficiency += gl.PlaneInfo [model_idx].fuel_efficiency * 0.1f;
        } else if (gl.BuyPlaneEngine == 2) {
            tmp_speed += gl.PlaneInfo [model_idx].speed * 0.1f;
            tmp_increased_rev += 10;
        } else if (gl.BuyPlaneEngine == 3) {
            tmp_flight_range += (int)(gl.PlaneInfo [model_idx].flight_range * 0.1f);
            tmp_fuel_efficiency += gl.PlaneInfo [model_idx].fuel_efficiency * 0.1f;
            tmp_speed += gl.PlaneInfo [model_idx].speed * 0.1f;
            tmp_increased_rev += 10;
        }
        if (gl.BuyPlaneCoating == 1) {
            tmp_flight_range += (int)(gl.PlaneInfo [model_idx].flight_range * 0.1f);
            tmp_fuel_efficiency += gl.PlaneInfo [model_idx].fuel_efficiency * 0.1f;
        }

        textFuelEfficiency.text = string.Format ("{0:0.0}", tmp_fuel_efficiency);

        // Range is shown in km when DistanceUnits is 0 and converted to miles otherwise.
        if (gl.DistanceUnits == 0) {
            textFlightRange.text = Currency.currency (tmp_flight_range) + "km";
        } else {
            textFlightRange.text = Currency.currency (gl.Kilometers2Miles (tmp_flight_range)) + "mi";
        }
        textSpeed.text = string.Format ("{0:0.00} mach", tmp_speed);

        textScheduleChange.text = string.Format ("+ {0}%", tmp_increased_rev);

        Color color_gray = ImageColor._Gray;
        Color color_opus = ImageColor._Green;

        // Each stat is green when above the model's base value and gray otherwise.
        if (tmp_fuel_efficiency > gl.PlaneInfo [model_idx].fuel_efficiency) {
            textFuelEfficiency.color = color_opus;
        } else {
            textFuelEfficiency.color = color_gray;
        }

        if (tmp_flight_range > gl.PlaneInfo [model_idx].flight_range) {
            textFlightRange.color = color_opus;
        } else {
            textFlightRange.color = color_gray;
        }

        if (tmp_speed > gl.PlaneInfo [model_idx].speed) {
            textSpeed.color = color_opus;
        } else {
            textSpeed.color = color_gray;
        }

        if (tmp_increased_rev > 0) {
            textScheduleChange.color = color_opus;
        } else {
            textScheduleChange.color = color_gray;
        }

        // When upgrading an owned plane, the button stays disabled until the selection costs more
        // than zero.
        if (!gl.IsBuying && gl.BuyPlaneTotalCredit <= 0) {
            SetGui.SetButtonDisable (buttonNextOrUpgrade);
        } else {
            SetGui.SetButtonEnable (buttonNextOrUpgrade);
        }
    }

    /// <summary>
    /// The three engine units are mutually exclusive and toggling one on clears the other two,
    /// while coating toggles on its own. Toggling off fuel or power sets the engine code to 0.
    /// </summary>
    public void OnSelectItem (int item)
    {
        gl.PlaySound_ClickButton ();

        if (item == Fuel) {
            upgrade_unit [Fuel].selected = !upgrade_unit [Fuel].selected;
            upgrade_unit [Power].selected = false;
            upgrade_unit [Super].selected = false;

            gl.BuyPlaneEngine = (upgrade_unit [Fuel].selected) ? 1 : 0;

        } else if (item == Power) {
            upgrade_unit [Fuel].selected = false;
            upgrade_unit [Power].selected = !upgrade_unit [Power].selected;
            upgrade_unit [Super].selected = false;

            gl.BuyPlaneEngine = (upgrade_unit [Power].selected) ? 2 : 0;
        } else if (item == Super) {
            upgrade_unit [Fuel].selected = false;
            upgrade_unit [Power].selected = false;
            upgrade_unit [Super].selected = !upgrade_unit [Super].selected;

            // Toggling super off falls back to 0 while buying, or to the owned plane's installed
            // engine otherwise.
            if (upgrade_unit [Super].selected) {
                gl.BuyPlaneEngine = 3;
            } else if (gl.IsBuying) {
                gl.BuyPlaneEngine = 0;
            } else {
                gl.BuyPlaneEngine = gl.Plane [0, gl.SelectedPlaneIndex].engine;
            }
        } else if (item == Coating) {
            upgrade_unit [Coating].selected = !upgrade_unit [Coating].selected;
            gl.BuyPlaneCoating = (upgrade_unit [Coating].selected) ? 1 : 0;
        }

        updateView ();
    }

    public void OnNextOrUpgrade ()
    {
        gl.PlaySound_ClickButton ();

        if (gl.IsRenovation) {
            // Asks for confirmation; a yes to message 21 reaches response through closeMessageYes.
            showMessageBox (3, 21);
        } else {
            // Advances the tutorial only when it is waiting on this step.
            if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.UPGRADE_PLANE) {
                SceneLoader.tutorialMgr.Next ();
            }
            // The total is copied into BuyPlaneCredit before this view is destroyed, so the
            // confirmation view can still read it.
            gl.BuyPlaneCredit = gl.BuyPlaneTotalCredit;
            Instantiate (Resources.Load<GameObject> ("SubView/BuyPlane/ConfirmBuyPlaneVC"));
            Destroy (gameObject);
        }
    }

    public void OnBack ()
    {
        gl.PlaySound_BackButton ();

        // Goes back to plane detail when renovating or when the model's classnum is 0; otherwise
        // it goes back to seat configuration.
        if (gl.IsRenovation) {
            Instantiate (Resources.Load<GameObject> ("SubView/PlaneList/PlaneDetailVC"));
        } else {
            if (gl.PlaneInfo [model_idx].classnum == 0) {	// first class that dosen't need class setting.
                Instantiate (Resources.Load<GameObject> ("SubView/PlaneList/PlaneDetailVC"));
            } else {
                Instantiate (Resources.Load<GameObject> ("SubView/BuyPlane/SeatConfigurationVC"));
            }            
        }
        Destroy (gameObject);
    }

    public void OnClose ()
    {
        if (gl.TutorialOn)
            return;

        // Closing needs a confirmation; a yes arrives in closeMessageYes as index 50.
        showMessageBox (3, 50);
    }

    public void OnHelp ()
    {
        gl.PlaySound_HelpButton ();
        gl.HelpNum = 11;
        GameObject tm = Resources.Load<GameObject> ("SubView/HelpVC");
        Instantiate (tm);
    }

    protected override void closeMessageYes (int message_index)
    {
        base.closeMessageYes (message_index);

        // Index 50 reopens the order plane view when not renovating and that view exists, then
        // destroys this one. Index 21 applies the upgrade.
        if (message_index == 50) {
            if (!gl.IsRenovation && g.order_plane_vc != null) {
                g.order_plane_vc.gameObject.SetActive (true);
            }
            Destroy (gameObject);
        } else if (message_index == 21) {
            response (REQUEST.UPGRADE_PLANE);
        }
    }

    protected override void ChangeViewByMessageClose (int message_index)
    {
        base.ChangeViewByMessageClose (message_index);
        // Message 24 is the one response shows after an upgrade; when it closes during a
        // renovation, the screen returns to plane detail.
        if (message_index == 24 && gl.IsRenovation == true) {
            Instantiate (Resources.Load<GameObject> ("SubView/PlaneList/PlaneDetailVC"));
            Destroy (gameObject);
        }
    }

    private enum REQUEST
    {
        UPGRADE_PLANE = 0
    }
    /// <summary>
    /// Charges the total credit to cash and adds it to the plane's value. It then writes the chosen
    /// codes and rebuilds the plane's stats from the model's base values with the same 10% rules as
    /// the preview, so later upgrades do not stack on earlier gains.
    /// </summary>
    private void response (REQUEST request_idx)
    {
        switch (request_idx) {
        case REQUEST.UPGRADE_PLANE:
            gl.CompanyCash [0] -= gl.BuyPlaneTotalCredit;
            gl.Plane [0, gl.SelectedPlaneIndex].value += gl.BuyPlaneTotalCredit;
            
            UpdateMoneyView ();
            showDelayMessageBox (1, 24, null, true);

            gl.Plane [0, gl.SelectedPlaneIndex].engine = gl.BuyPlaneEngine;
            gl.Plane [0, gl.SelectedPlaneIndex].coating = gl.BuyPlaneCoating;

            int tmp_flight_range = gl.PlaneInfo [gl.Plane [0, gl.SelectedPlaneIndex].model].flight_range;
            float tmp_fuel_efficiency = gl.PlaneInfo [gl.Plane [0, gl.SelectedPlaneIndex].model].fuel_efficiency;
            float tmp_speed = gl.PlaneInfo [gl.Plane [0, gl.SelectedPlaneIndex].model].speed;

            gl.Plane [0, gl.SelectedPlaneIndex].flight_range = tmp_flight_range;
            gl.Plane [0, gl.SelectedPlaneIndex].fuel_efficiency = tmp_fuel_efficiency;
            gl.Plane [0, gl.SelectedPlaneIndex].speed = tmp_speed;

            if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 1) {
                gl.Plane [0, gl.SelectedPlaneIndex].flight_range += (int)(tmp_flight_range * 0.1f);
                gl.Plane [0, gl.SelectedPlaneIndex].fuel_efficiency += tmp_fuel_efficiency * 0.1f;
            } else if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 2) {
                // Speed was just reset to the base value, so this adds 10% of base speed.
                gl.Plane [0, gl.SelectedPlaneIndex].speed += gl.Plane [0, gl.SelectedPlaneIndex].speed * 0.1f;
            } else if (gl.Plane [0, gl.SelectedPlaneIndex].engine == 3) {
                gl.Plane [0, gl.SelectedPlaneIndex].flight_range += (int)(tmp_flight_range * 0.1f);
                gl.Plane [0, gl.SelectedPlaneIndex].fuel_efficiency += tmp_fuel_efficiency * 0.1f;
                gl.Plane [0, gl.SelectedPlaneIndex].speed += gl.Plane [0, gl.SelectedPlaneIndex].speed * 0.1f;
            }

            if (gl.Plane [0, gl.SelectedPlaneIndex].coating == 1) {
                gl.Plane [0, gl.SelectedPlaneIndex].flight_range += (int)(tmp_flight_range * 0.1f);
                gl.Plane [0, gl.SelectedPlaneIndex].fuel_efficiency += tmp_fuel_efficiency * 0.1f;
            }

            // init reads the plane again, so the new parts are locked and the total drops to zero,
            // which disables the button.
            init ();

            break;
        }
    }
}
