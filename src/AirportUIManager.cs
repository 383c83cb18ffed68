/*
 * Drives the airport screen's HUD for the company's selected city. On enable it either switches to
 * an ending overlay or shows the info panels and refreshes them. updateView fills the slot,
 * counter, office, fuel-tank, cargo, maintenance and lounge widgets from
 * gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport] and
 * gl.AirportInfo[gl.SelectedCityforAirport]. The button handlers set gl.SelectedFacility and
 * gl.IsAirportSubView, then instantiate a Resources prefab and parent it beside this object.
 * updateTotalView recounts totalFuelTank before any refresh, because the tank gauge divides by it.
 * Back clears the airport flags, refreshes the airport list scroll view and loads the main scene.
 */
using Etc.Classes.Lang;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class AirportUIManager : BaseObject
{
    public AirportManager _AirportManager;
    /// <summary>
    /// Fetched in Awake; AirportDesign toggles its IsUIHide bool.
    /// </summary>
    private Animator _uiAnimator;

    public AirportInfoManager _AirportInfoManager;
    public CItyInfoManager _CityInfoManager;

    public GameObject _ButtonFrame;

    public Button buttonSlot;
    public Text textSlotCost;
    public Text textUsedSlot;
    public Text textOwnedSlot;
    public Text textSlotPer;
    public Image imageSlotPer;

    public Button buttonCounter;
    public Text textCounterNum;
    public Text textCounterPer;
    public Image imageCounterPer;
    public Text textCounterCost;

    public Button buttonOffice;
    public Text textOfficeNum;
    public Text textOfficePer;
    public Image imageOfficePer;
    public Text textOfficeCost;

    public Button buttonTank;
    public Text textTankNum;
    public Text textTankPer;
    public Image imageTankPer;
    public Text textTankCost;

    public Button buttonCargo;
    public Text textCargoCost;

    public Button buttonMaintenance;
    public Text textMaintenanceCost;

    public Button buttonLounge;
    public Text textLoungeCost;

    // Icon Button
    public Button buttonHelp;
    public Button buttonBack;

    // ETC
    private int totalFuelTank;

    public AirportUIManager()
    {
    }

    /// <summary>
    /// Publishes this instance through g.airport_ui_manager, which Back sets to null again, and
    /// caches the Animator that AirportDesign drives.
    /// </summary>
    protected override void Awake()
    {
        g.airport_ui_manager = this;
        base.Awake();
        this._uiAnimator = this.GetComponent<Animator>();
    }

    /// <summary>
    /// Runs each time the HUD becomes active. In the ending state the panels are hidden and an
    /// overlay chosen by the active scene name is spawned; otherwise the panels follow
    /// gl.IsAirportView.
    /// </summary>
    private void OnEnable()
    {
        if (g.gl.IsEnding)
        {
            setEndingUI();
            if(SceneManager.GetActiveScene().name.Equals("Airport"))
            {
                // The Airport scene gets EndingVC, and AirportNight gets GameCompleteVC plus the
                // camera rig's ending particle; any other scene name spawns nothing.
                Instantiate(Resources.Load<GameObject>("SubView/Misc/EndingVC"));
            }
            else if(SceneManager.GetActiveScene().name.Equals("AirportNight"))
            {
                Instantiate(Resources.Load<GameObject>("SubView/Misc/GameCompleteVC"));
                // CameraControl sits two levels above the airport camera in the hierarchy, the
                // same lookup the facility handlers use.
                _AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>()._endingParticle.SetActive(true);
            }
        }
        else
        {
            if (gl.IsAirportView)
            {
                this._AirportInfoManager.gameObject.SetActive(true);
                this._CityInfoManager.gameObject.SetActive(true);
                this._ButtonFrame.SetActive(true);

                // Recounted before updateView, which uses totalFuelTank for the tank gauge.
                this.countFuelTank();

                if (gl.TutorialOn == true && gl.TutorialIdx == TutorialStep.AIRPORT_LOADING)
                {
                    // Advances the tutorial past the loading step once the airport view is shown.
                    SceneLoader.tutorialMgr.Next();
                }

                this.updateView();
            }
            else
            {
                this._AirportInfoManager.gameObject.SetActive(false);
                this._CityInfoManager.gameObject.SetActive(false);
                this._ButtonFrame.SetActive(false);
            }
        }

    }

    public void setEndingUI()
    {
        this._AirportInfoManager.gameObject.SetActive(false);
        this._CityInfoManager.gameObject.SetActive(false);
        this._ButtonFrame.SetActive(false);
    }

    /// <summary>
    /// Sums fuel_tank for the current company over all Global.CityNum cities. For example, tanks of
    /// 2, 0 and 3 give 5, so the tank gauge capacity becomes 80 * 5 = 400.
    /// </summary>
    private void countFuelTank()
    {
        this.totalFuelTank = 0;

        for (int j = 0; j < Global.CityNum; j++)
        {            
            this.totalFuelTank += gl.UserAirport[gl.CompanyIndex, j].fuel_tank;
        }
    }

    /// <summary>
    /// Refreshes every panel after airport data changes. countFuelTank runs first so updateView
    /// sees the new total, then _AirportManager rebuilds the sub-buildings and sub-businesses.
    /// </summary>
    public void updateTotalView()
    {
        this.countFuelTank();

        this._AirportInfoManager.updateView();
        this._CityInfoManager.updateView();
        this.updateView();

        this._AirportManager.updateSubBuiding();
        this._AirportManager.updateSubBusiness();
    }

    /// <summary>
    /// Recomputes the button states and every gauge from the selected city's airport record. It
    /// returns early if gl is null.
    /// </summary>
    private void updateView()
    {
        if(gl == null)
        {
            return;
        }
        // The airport_ui_ string table for the current language is only used here for the "month"
        // suffix on cost labels.
        Lang lang = new Lang("language", "airport_ui_" + gl.Language.ToString());
        if (gl.TutorialOn == false)
        {
            // Outside the tutorial, the slot button is always enabled.
            SetGui.SetButtonEnable(buttonSlot);
            // Button Enable Disable
            if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot == 0)
            {
                // With no owned slots, each facility button is enabled only if that facility
                // already exists (a nonzero count). With at least one slot, all six are enabled.
                if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter == 0)
                {
                    SetGui.SetButtonDisable(buttonCounter);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonCounter);
                }
                if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office == 0)
                {
                    SetGui.SetButtonDisable(buttonOffice);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonOffice);
                }
                if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].lounge == 0)
                {
                    SetGui.SetButtonDisable(buttonLounge);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonLounge);
                }
                if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank == 0)
                {
                    SetGui.SetButtonDisable(buttonTank);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonTank);
                }
                if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].warehouse == 0)
                {
                    SetGui.SetButtonDisable(buttonCargo);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonCargo);
                }
                if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].mnt_depot == 0)
                {
                    SetGui.SetButtonDisable(buttonMaintenance);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonMaintenance);
                }
            }
            else
            {
                SetGui.SetButtonEnable(buttonCounter);
                SetGui.SetButtonEnable(buttonOffice);
                SetGui.SetButtonEnable(buttonLounge);
                SetGui.SetButtonEnable(buttonTank);
                SetGui.SetButtonEnable(buttonCargo);
                SetGui.SetButtonEnable(buttonMaintenance);
            }
        }
        else
        {
            // During the tutorial every facility button and the help button are disabled; the slot
            // button is enabled only at the SLOT_BUTTON step.
            if (gl.TutorialIdx == TutorialStep.SLOT_BUTTON)
            {
                SetGui.SetButtonEnable(buttonSlot);
            }
            else
            {
                SetGui.SetButtonDisable(buttonSlot);
            }
            SetGui.SetButtonDisable(buttonCounter);
            SetGui.SetButtonDisable(buttonOffice);
            SetGui.SetButtonDisable(buttonLounge);
            SetGui.SetButtonDisable(buttonTank);
            SetGui.SetButtonDisable(buttonCargo);
            SetGui.SetButtonDisable(buttonMaintenance);
            SetGui.SetButtonDisable(buttonHelp);
        }

        // Slot
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot > 0)
        {
            this.buttonSlot.image.color = Color.white;
            this.textSlotCost.text = gl.AirportInfo[gl.SelectedCityforAirport].slot_cost.ToString() + "K/" + lang.getString("month");
            this.textUsedSlot.text = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].used_slot.ToString();
            this.textOwnedSlot.text = "/" + gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot.ToString();
            if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].used_slot > 0)
            {
                // The fill maps usage into the 0.11 to 0.89 range: a = 0.89 - 0.78 * t, so fill =
                // 0.11 + 0.78 * t. For example, 3 of 4 slots used gives t = 0.75 and fill 0.695.
                float a = 0.89f - 0.78f * Mathf.InverseLerp(0.0f, (float)gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot, (float)gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].used_slot);
                this.imageSlotPer.fillAmount = 1.0f - a;
                // The text uses the plain ratio. For example, 3/4 gives 75.0%, which is tinted
                // yellow: red is above 80 and yellow is above 60.
                float b = (float)gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].used_slot / (float)gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot * 100.0f;
                this.textSlotPer.text = string.Format("{0:f1}", b) + "%";
                if (b > 80.0f)
                {
                    this.imageSlotPer.color = ImageColor._Red;
                }
                else if (b > 60.0f)
                {
                    this.imageSlotPer.color = ImageColor._Yellow;
                }
                else
                {
                    this.imageSlotPer.color = ImageColor._LightGreen;
                }
            }
            else
            {
                // With slots owned but none used, the gauge colour keeps whatever was set earlier.
                this.imageSlotPer.fillAmount = 0.0f;
                this.textSlotPer.text = "0%";
            }
        }
        else
        {
            // With no slots owned, the button turns grey and the labels are zeroed; the cost label
            // here is a fixed literal, not the localised AirportInfo cost.
            this.buttonSlot.image.color = Color.gray;
            this.textSlotCost.text = "0 /mo";
            this.textUsedSlot.text = "0";
            this.textOwnedSlot.text = "/ 0";
            this.imageSlotPer.fillAmount = 0.0f;
            this.textSlotPer.text = "0%";
        }

        // Cost labels are filled even when the facility count is zero.
        this.textCounterCost.text = gl.AirportInfo[gl.SelectedCityforAirport].counter_cost.ToString() + "K/" + lang.getString("month");
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter > 0)
        {
            this.buttonCounter.image.color = Color.white;
            this.textCounterNum.text = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter.ToString();
            // Zero usage skips the gauge maths and leaves the previous colour.
            if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter_usage == 0.0f)
            {
                this.imageCounterPer.fillAmount = 0.0f;
                this.textCounterPer.text = "0%";
            }
            else
            {
                // Usage is already a percentage, so InverseLerp over 0 to 100 gives t. For
                // example, a usage of 50 gives fill 0.11 + 0.39 = 0.50.
                float a = 0.89f - 0.78f * Mathf.InverseLerp(0.0f, 100.0f, gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter_usage);
                imageCounterPer.fillAmount = 1.0f - a;
                this.textCounterPer.text = string.Format("{0:f1}", gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter_usage) + "%";
                // The warning thresholds rise with the company's employee rate. For example, a
                // rate of 2 gives red above 90 and yellow above 70.
                if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter_usage > (gl.EmployeeRate[gl.CompanyIndex] * 5 + 80.0f))
                {
                    this.imageCounterPer.color = ImageColor._Red;
                }
                else if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter_usage > (gl.EmployeeRate[gl.CompanyIndex] * 5 + 60.0f))
                {
                    this.imageCounterPer.color = ImageColor._Yellow;
                }
                else
                {
                    this.imageCounterPer.color = ImageColor._LightGreen;
                }
            }
        }
        else
        {
            this.buttonCounter.image.color = Color.gray;
            // The percentage text is not reset here, so it keeps its previous string.
            this.textCounterNum.text = "-";
            this.imageCounterPer.fillAmount = 0.0f;
        }

        // Uses the same gauge and threshold rules as the counter, applied to office_usage.
        this.textOfficeCost.text = gl.AirportInfo[gl.SelectedCityforAirport].office_cost.ToString() + "K/" + lang.getString("month");
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office > 0)
        {
            this.buttonOffice.image.color = Color.white;
            this.textOfficeNum.text = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office.ToString();
            if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office_usage == 0.0f)
            {
                this.imageOfficePer.fillAmount = 0.0f;
                this.textOfficePer.text = "0%";
            }
            else
            {
                float a = 0.89f - 0.78f * Mathf.InverseLerp(0.0f, (float)100, (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office_usage));
                imageOfficePer.fillAmount = 1.0f - a;
                this.textOfficePer.text = string.Format("{0:f1}", gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office_usage) + "%";
                if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office_usage > (gl.EmployeeRate[gl.CompanyIndex] * 5 + 80.0f))
                {
                    this.imageOfficePer.color = ImageColor._Red;
                }
                else if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office_usage > (gl.EmployeeRate[gl.CompanyIndex] * 5 + 60.0f))
                {
                    this.imageOfficePer.color = ImageColor._Yellow;
                }
                else
                {
                    this.imageOfficePer.color = ImageColor._LightGreen;
                }
            }
        }
        else
        {
            this.buttonOffice.image.color = Color.gray;
            this.textOfficeNum.text = "-";
            this.imageOfficePer.fillAmount = 0.0f;
        }

        this.textTankCost.text = gl.AirportInfo[gl.SelectedCityforAirport].fueltank_cost.ToString() + "K/" + lang.getString("month");
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank > 0)
        {
            this.buttonTank.image.color = Color.white;
            this.textTankNum.text = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank.ToString();
            // Capacity is 80 per tank summed over every city, while HoldingFuel is company-wide.
            // The zero checks keep the division below from running with zero capacity.
            if (gl.HoldingFuel[gl.CompanyIndex] == 0.0f || 80 * this.totalFuelTank == 0)
            {
                this.imageTankPer.fillAmount = 0.0f;
                this.textTankPer.text = "0%";
            }
            else
            {
                // For example, 200 fuel with 5 tanks gives 200/400 = 0.5, so fill is 0.50 and the
                // text reads 50.0%. InverseLerp clamps the fill at 1, but the text is unclamped
                // and can exceed 100%. This gauge has no colour thresholds.
                float a = 0.89f - 0.78f * Mathf.InverseLerp(0.0f, 1, gl.HoldingFuel[gl.CompanyIndex] / (80 * totalFuelTank));
                this.imageTankPer.fillAmount = 1.0f - a;

                this.textTankPer.text = string.Format("{0:f1}", gl.HoldingFuel[gl.CompanyIndex] / (80 * totalFuelTank) * 100.0f) + "%";
            }
        }
        else
        {
            this.buttonTank.image.color = Color.gray;
            this.textTankNum.text = "-";
            this.imageTankPer.fillAmount = 0.0f;
        }

        this.textCargoCost.text = gl.AirportInfo[gl.SelectedCityforAirport].warehouse_cost.ToString() + "K/" + lang.getString("month");
        // Cargo, maintenance and lounge have no gauge, only a cost label and a white or grey tint
        // by ownership.
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].warehouse > 0)
            this.buttonCargo.image.color = Color.white;
        else
            this.buttonCargo.image.color = Color.gray;

        this.textMaintenanceCost.text = gl.AirportInfo[gl.SelectedCityforAirport].mnt_depot_cost.ToString() + "K/" + lang.getString("month");
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].mnt_depot > 0)
            this.buttonMaintenance.image.color = Color.white;
        else
            this.buttonMaintenance.image.color = Color.gray;

        this.textLoungeCost.text = gl.AirportInfo[gl.SelectedCityforAirport].lounge_cost.ToString() + "K/" + lang.getString("month");
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].lounge > 0)
            this.buttonLounge.image.color = Color.white;
        else
            this.buttonLounge.image.color = Color.gray;

        // Back button active
        if(SceneLoader.gl.TutorialOn)
        {
            // The back button is gated only during the tutorial, where it is enabled at
            // GO_GAME_MAIN; outside the tutorial its state is left as it was.
            if (SceneLoader.gl.TutorialIdx == TutorialStep.GO_GAME_MAIN)
            {
                SetGui.SetButtonEnable(this.buttonBack);
            }
            else
            {
                SetGui.SetButtonDisable(this.buttonBack);
            }
        }
    }

    /// <summary>
    /// Sets SelectedFacility to 0, then opens RequestSlotsVC unless the owned slots already reach
    /// the airport's total_slot, in which case a message box is shown instead.
    /// </summary>
    public void Slot()
    {
        gl.SelectedFacility = 0;
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot >= gl.AirportInfo[gl.SelectedCityforAirport].total_slot)
        {
            this.showMessageBox(2, 215);
            return;
        }
        gl.PlaySound_OpeningPage();
        gl.IsAirportSubView = true;
        GameObject tGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSlotsVC"));
        // The sub-view becomes a sibling of this HUD under the same parent.
        tGameObject.transform.SetParent(base.transform.parent);
        if (gl.TutorialOn == true && gl.TutorialIdx == TutorialStep.SLOT_BUTTON)
        {
            // The tutorial advances only after the slot view has been created.
            SceneLoader.tutorialMgr.Next();
        }
        tGameObject = null;
    }

    /// <summary>
    /// A shared click handler: the facility id is parsed from the clicked object's Unity tag, so
    /// every button wired here needs an integer tag or int.Parse throws. Id 3 also starts a camera
    /// animation before RequestSubVC opens.
    /// </summary>
    public void RequestSub()
    {
        gl.PlaySound_OpeningPage();
        gl.SelectedFacility = int.Parse(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.tag);
        gl.IsAirportSubView = true;

        if (gl.SelectedFacility == 3)
        {
            this._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setCameraAnimation(gl.SelectedFacility);
        }
        GameObject tGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSubVC"));
        tGameObject.transform.SetParent(base.transform.parent);
        tGameObject = null;
    }

    /// <summary>
    /// Uses the same tag-parsing scheme as RequestSub; ids 4 and 5 move the camera, then BuildSubVC
    /// opens.
    /// </summary>
    public void BuildSub()
    {
        gl.PlaySound_OpeningPage();
        gl.SelectedFacility = int.Parse(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.tag);
        gl.IsAirportSubView = true;
        if (gl.SelectedFacility == 4 || gl.SelectedFacility == 5)
        {
            this._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setCameraAnimation(gl.SelectedFacility);
        }
        GameObject tGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/BuildSubVC"));
        tGameObject.transform.SetParent(base.transform.parent);
        tGameObject = null;
    }

    public void AirportManagement()
    {
        gl.PlaySound_OpeningPage();
        gl.IsAirportSubView = true;
        GameObject tGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/AirportManagementVC"));
        tGameObject.transform.SetParent(base.transform.parent);
        tGameObject = null;
    }

    /// <summary>
    /// Unlike the other openers, it leaves gl.IsAirportSubView unchanged.
    /// </summary>
    public void ViewRoute()
    {
        gl.PlaySound_OpeningPage();
        GameObject tGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/RouteList/RouteListByAirportVC"));
        tGameObject.transform.SetParent(base.transform.parent);
        tGameObject = null;
    }
    public void CompanyList()
    {
        gl.PlaySound_OpeningPage();
        gl.IsAirportSubView = true;
        GameObject tGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/CompanyListVC"));
        tGameObject.transform.SetParent(base.transform.parent);
        tGameObject = null;
    }

    /// <summary>
    /// BuyAirportVC opens only when own is 0, and UpgradeAirport needs own == 1, so any other value
    /// opens neither view.
    /// </summary>
    public void BuyAirport()
    {
        if (gl.AirportInfo[gl.SelectedCityforAirport].own == 0)
        {
            gl.PlaySound_OpeningPage();
            gl.IsAirportSubView = true;
            GameObject tGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/BuyAirportVC"));
            tGameObject.transform.SetParent(base.transform.parent);
            tGameObject = null;
        }
    }

    public void UpgradeAirport()
    {
        if (gl.AirportInfo[gl.SelectedCityforAirport].own == 1)
        {
            gl.PlaySound_OpeningPage();
            gl.IsAirportSubView = true;
            GameObject tGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/UpgradeAirportVC"));
            tGameObject.transform.SetParent(base.transform.parent);
            tGameObject = null;
        }
    }


    /// <summary>
    /// business_type drives both the camera animation and the spawned SubBusinessManager.
    /// </summary>
    public void SubBusiness(int business_type)
    {
        gl.PlaySound_OpeningPage();
        gl.IsAirportSubView = true;
        this._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setCameraAnimation(business_type);
            GameObject tGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/AirportScene/SubBusinessVC"));
        tGameObject.transform.SetParent(base.transform.parent);
        tGameObject.GetComponent<SubBusinessManager>().setBusinessType(business_type);
        tGameObject = null;
    }
    /// <summary>
    /// Flips design mode on _AirportManager and mirrors it into the animator's IsUIHide bool, so
    /// the HUD hides while designing.
    /// </summary>
    public void AirportDesign()
    {
        this._AirportManager.isAirportDesingMode = !this._AirportManager.isAirportDesingMode;
        this._uiAnimator.SetBool("IsUIHide", this._AirportManager.isAirportDesingMode);
        Debug.Log("Design Mode State :" + this._AirportManager.isAirportDesingMode);
    }
    public void Promotion()
    {
        gl.PlaySound_OpeningPage();
        gl.IsAirportSubView = true;
        GameObject tGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SubView/PromotionVC"));
        tGameObject.transform.SetParent(base.transform.parent);
        tGameObject = null;
    }

    /// <summary>
    /// Leaves the airport. It clears both airport flags, refreshes whichever airport list frame is
    /// active, loads the main scene, and then drops the global reference set in Awake.
    /// </summary>
    public void Back()
    {
        gl.PlaySound_BackButton();
        gl.IsAirportSubView = false;
        gl.IsAirportView = false;
        // The list manager may not exist, hence the null check.
        if (g.airport_list_manager_vc != null)
        {
            if (g.airport_list_manager_vc.FrameAirportList.activeSelf)
            {
                g.airport_list_manager_vc.FrameAirportList.GetComponent<AirportList>().scrollView.UpdateScrollView();
            }
            else
            {
                g.airport_list_manager_vc.FrameUserAirportList.GetComponent<UserAirportList>().scrollView.UpdateScrollView();
            }
        }
        


        SceneLoader.LoadGameMainScene(false, SubviewType.AirportUI, SubviewType.None);       
        g.airport_ui_manager = null;
    }

    /// <summary>
    /// Closes the airport view without loading a scene, updates the city labels, and advances the
    /// tutorial at any step from TURNOVER_BUTTON onward.
    /// </summary>
    public void BackForRouteOpen()
    {
        gl.PlaySound_ClosingPage();
        gl.IsAirportSubView = false;
        gl.IsAirportView = false;
        SceneLoader.Cmgr.SetCityLabel();
        if (gl.TutorialOn == true && gl.TutorialIdx >= TutorialStep.TURNOVER_BUTTON)
        {
            SceneLoader.tutorialMgr.Next();
        }
    }

}
