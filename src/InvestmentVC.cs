/*
 * Drives the company investment screen for city investment, customer-service level and fuel
 * storage. Awake registers the view as g.investment_vc and runs InitView once for localized labels
 * and the tank total. Each OnEnable and each plus or minus press calls UpdateView, which
 * recomputes totals from gl and redraws. Plus and minus move gl.InvestService within 0 to 7 and
 * flag the company management view. The other buttons instantiate sub-views from Resources, and
 * the advertisement and fuel-trade views get this object through SetParentVC.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;

using Etc.Classes.Lang;

public class InvestmentVC : BaseObject
{
    Lang lang_mgr;
    
    public RectTransform frame;
    
    public Text inveTitle;
    
    public Text textCityInvestText;
    public Text textCityNumText;
    public Text textCityNum;
    public Text textCityInvestCostText;
    public Text textCityInvestCost;
    public Text textButtonInvest;

    public Text textServiceText;
    public Text textCusomerServiceText;
    public Text textServiceValueText;
    public Text textServiceValue;
    public Text textServiceLevelText;
    public Text textServiceLevel;
    public Text textServiceCostText;
    public Text textServiceCost;
    public Text textPlaneServiceText;
    public Text textButtonSetService;
    public Button buttonCabinServiceSetting;

    public Text inveFuel;
    
    public Text textFuelTankText;
    public Text textCapacityText;
    
    public Text inveFuelTrade;
    public Text inveNoTank;
    
    public Text inveCurrentWholesalePrice;

    public Text serviceLevel;
    
    public Text customserviceLevel;
    public Text customserviceCurrent;

    public Button serviceMinusButton;
    public Button servicePlusButton;

    public Text customserviceCost;

    public Text[] textSettingText = new Text[6];
    public Text[] textSettingMemo = new Text[6];
    public Text[] textFood = new Text[6];
    public Text[] textServiceList = new Text[6];

    public GameObject haveStorage;
    public GameObject haveNotStorage;

    public Button fuelTradeButton;
    public Text fuelTradeButtonText;

    public Text totalFuel;

    public Slider fuelCapacity;
    public Text fuelCapacityText;
    public Image fuelCapacityFill;

    public Text holdingCapacity;
    public Text fuelStorageCapacity;
    public Text fuelAveragePrice;
    public Text currentWholesalePrice;
    
    /// <summary>
    /// Sum of fuel_tank over all user airports. It is set in InitView and toggled by OnTouchDebug,
    /// and UpdateView does not recompute it.
    /// </summary>
    int total_oil_storage;
    int[] invest_adv_exp_basic;
    int invest_svc_exp_basic;

    int pre_service_invest;

    Color full_color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    Color half_color = new Color(1.0f, 1.0f, 1.0f, 0.5f);

    /// <summary>
    /// Multiplier on the first fuel price history entry for the wholesale price shown; for example
    /// 2.0 becomes 1.5.
    /// </summary>
    float discountRate = 0.75f;

    protected override void Awake()
    {
        base.Awake();

        g.investment_vc = this;

        InitView();
    }

    void OnEnable()
    {
        // Keeps the service investment level as it was when the view was enabled.
        pre_service_invest = gl.InvestService[gl.CompanyIndex];

        UpdateView();
    }

    void InitView()
    {
        // Skips all setup when gl is missing; UpdateView makes the same check, so it never reads
        // the fields left unset here.
        if (gl == null)
            return;

        lang_mgr = new Lang("language", "investment_" + gl.Language.ToString());

        inveTitle.text = lang_mgr.getString("title");
        
        textCityInvestText.text = lang_mgr.getString("city_invest");
        textCityNumText.text = lang_mgr.getString("city_num");
        textCityInvestCostText.text = lang_mgr.getString("expense");
        
        textButtonInvest.text = lang_mgr.getString("invest_detail");

        textServiceText.text = lang_mgr.getString("service_list");
        textCusomerServiceText.text = lang_mgr.getString("customerservice");
        textServiceValueText.text = lang_mgr.getString("service_value");
        textServiceLevelText.text = lang_mgr.getString("servicelevel");
        textServiceCostText.text = lang_mgr.getString("expense");
        textPlaneServiceText.text = lang_mgr.getString("set_plane_service");
        textButtonSetService.text = lang_mgr.getString("set_service");

        inveFuel.text = lang_mgr.getString("fuel");
        textFuelTankText.text = lang_mgr.getString("tank_num");
        textCapacityText.text = lang_mgr.getString("tank_capacity");
        inveFuelTrade.text = lang_mgr.getString("fueltrade");

        inveNoTank.text = lang_mgr.getString("notank");
        
        inveCurrentWholesalePrice.text = lang_mgr.getString("currentwholesaleprice") + " : ";

        customserviceLevel.text = Currency.currency(gl.InvestService[gl.CompanyIndex]);
        customserviceCurrent.text = "( " + lang_mgr.getString("current") + " : " + Currency.currency(gl.InvestService[gl.CompanyIndex]) + " )";

        invest_adv_exp_basic = new int[6];
        
        total_oil_storage = 0;
        // Tank counts are summed once here; for example tanks of 2 and 1 give 3, which UpdateView
        // turns into a 240 Mℓ capacity.
        for (int i = 0; i < Global.CityNum; i++)
            total_oil_storage += gl.UserAirport[gl.CompanyIndex, i].fuel_tank;
    }

    public void UpdateView()
    {
        if (gl == null)
            return;

        int value_temp = 0;

        // Counts cities with any investment level and sums their invest_cost; for example costs
        // 120 and 80 give 200, shown between "$" and "K".
        int invest_cost = 0;
        for (int i = 0; i < Global.CityNum; i++)
        {
            if (gl.UserCity[gl.CompanyIndex, i].invest_level > 0)
            {
                value_temp++;
                invest_cost += gl.UserCity[gl.CompanyIndex, i].invest_cost;
            }
        }

        textCityNum.text = value_temp.ToString();
        textCityInvestCost.text = "$" + Currency.currency(invest_cost) + "K";

        for (int i = 0; i < invest_adv_exp_basic.Length; i++)
            invest_adv_exp_basic[i] = 0;

        invest_svc_exp_basic = 0;

        // For the basic service expense, each used slot of the five per route adds the plane
        // model's max_payload / 15 with integer division, so 300 gives 20. A slot holding -1, or a
        // plane id that getPlaneArrayIndex cannot resolve, adds nothing.
        for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                if (gl.Route[gl.CompanyIndex, i].plane_idx[j] != -1)
                {
                    int index = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, i].plane_idx[j]);

                    if (index >= 0)
                    {
                        invest_svc_exp_basic += gl.PlaneInfo[gl.Plane[gl.CompanyIndex, index].model].max_payload / 15;
                    }
                }
            }
        }

        for (int i = 0; i < Global.CityNum; i++)
        {
            // own holds the owning company index plus one; each owned airport adds (level + 1) *
            // 20, so level 2 adds 60.
            if (gl.AirportInfo[i].own == gl.CompanyIndex + 1)
            {
                invest_svc_exp_basic += ((gl.AirportInfo[i].level + 1) * 20);
            }
        }

        // Monthly cost grows with the level to the power 1.7. For example, basic 100 at level 2
        // gives about 324.9, cut to 324 for display, and level 0 costs nothing.
        float customer_invest_cost = invest_svc_exp_basic * Mathf.Pow((float)gl.InvestService[gl.CompanyIndex], 1.7f) * 1.0f;
        customserviceCost.text = Currency.currencyL((long)customer_invest_cost) + "/" + lang_mgr.getString("month");



        // The buttons follow the 0 to 7 range kept by the touch handlers: minus is off at 0 and
        // plus is off at 7.
        if (gl.InvestService[gl.CompanyIndex] <= 0)
        {
            SetGui.SetButtonDisable(serviceMinusButton);
            SetGui.SetButtonEnable(servicePlusButton);
        }
        else if (gl.InvestService[gl.CompanyIndex] >= 7)
        {
            SetGui.SetButtonEnable(serviceMinusButton);
            SetGui.SetButtonDisable(servicePlusButton);
        }
        else
        {
            SetGui.SetButtonEnable(serviceMinusButton);
            SetGui.SetButtonEnable(servicePlusButton);
        }

        serviceLevel.text = CustomCurrency(string.Empty, gl.ServiceLevel[gl.CompanyIndex], string.Empty);
        customserviceLevel.text = gl.InvestService[gl.CompanyIndex].ToString();

        // UI rows 0 to 5 show cabin service sets 1 to 6; set 0 is not listed here.
        for (int i = 0; i < 6; i++)
        {
            if (gl.UserCabinService[gl.CompanyIndex, i + 1].description != null)
                textSettingMemo[i].text = gl.UserCabinService[gl.CompanyIndex, i + 1].description;
            else                
                textSettingMemo[i].text = string.Empty;

            if (gl.UserCabinService[gl.CompanyIndex, i + 1].meal_count > 0)
                textFood[i].text = string.Format("{0} / {1}{2}",
                    lang_mgr.getString(string.Format("meal_type_{0}", gl.UserCabinService[gl.CompanyIndex, i + 1].meal_level)),
                    gl.UserCabinService[gl.CompanyIndex, i + 1].meal_count.ToString(), lang_mgr.getString("meal_count"));
            else
                textFood[i].text = "-";

            // Counts how many of the 11 supply goods have a positive amount; zero shows a dash.
            int temp = 0;
            for (int j = 0; j < 11; j++)
            {
                if (gl.UserCabinService[gl.CompanyIndex, i + 1].supply_goods[j] > 0) temp++;
            }

            if (temp > 0)
                textServiceList[i].text = string.Format("{0} {1}", temp.ToString(), lang_mgr.getString("service_count"));
            else
                textServiceList[i].text = "-";
        }

        if (total_oil_storage > 0)
        {
            haveStorage.SetActive(true);
            haveNotStorage.SetActive(false);

            SetGui.SetButtonEnable(fuelTradeButton);

            // Capacity is 80 Mℓ per tank, and the slider gets the filled fraction; for example 60
            // held of 240 gives 0.25, shown as "25.0%".
            fuelCapacity.value = gl.HoldingFuel[gl.CompanyIndex] / (80 * total_oil_storage);
            holdingCapacity.text = Currency.currency((int)gl.HoldingFuel[gl.CompanyIndex]) + " Mℓ";
            fuelCapacityText.text = string.Format("{0:f1}%", (fuelCapacity.value * 100.0f));
            fuelStorageCapacity.text = Currency.currency(80 * total_oil_storage) + " Mℓ";
            totalFuel.text = total_oil_storage.ToString();

            fuelAveragePrice.text = "( " + lang_mgr.getString("averagepurchaseprice") + " : $ " + Currency.currencyL(gl.AveFuelPrice[gl.CompanyIndex]) + "/Mℓ )";
            currentWholesalePrice.text = "$ " + string.Format("{0:#.0}", gl.FuelPriceHistory[0] * discountRate) + "K/Mℓ";
        }
        else
        {
            haveStorage.SetActive(false);
            haveNotStorage.SetActive(true);
            totalFuel.text = "0";

            SetGui.SetButtonDisable(fuelTradeButton);
        }

        // Runs last so it overrides the enabling above: the service, fuel-trade and cabin-service
        // buttons are usable only for company 0.
        if (gl.CompanyIndex > 0)
        {
            SetGui.SetButtonDisable(serviceMinusButton);
            SetGui.SetButtonDisable(servicePlusButton);
            SetGui.SetButtonDisable(fuelTradeButton);
            SetGui.SetButtonDisable(buttonCabinServiceSetting);
        }
    }

    public void OnFuelValueChanged()
    {
        if (gl == null)
            return;

        // Only the percentage label follows the slider; the held fuel is not changed here.
        fuelCapacityText.text = string.Format("{0:f1}%", (fuelCapacity.value * 100.0f));
    }

    #region Requests

    public void requestServiceInvestChange()
    {
        // Goes through response, where CHANGE_SERVICE_INVEST makes the company management view
        // change tab.
        response(REQUEST.CHANGE_SERVICE_INVEST);
    }

    #endregion

    #region OnClick Methods

    public void OnTouchMinusButton()
    {
        // The guard keeps the level at 0 or above. UpdateView runs before SvcInvestChanged is set,
        // so the cost and buttons already show the new level.
        if (gl.InvestService[gl.CompanyIndex] > 0)
        {
            gl.PlaySound_PlusMinus();
            gl.InvestService[gl.CompanyIndex]--;

            UpdateView();

            g.company_management_vc.SvcInvestChanged = true;
        }
    }

    public void OnTouchPlusButton()
    {
        // The upper bound 7 matches UpdateView turning the plus button off at 7.
        if (gl.InvestService[gl.CompanyIndex] < 7)
        {
            gl.PlaySound_PlusMinus();
            gl.InvestService[gl.CompanyIndex]++;
            UpdateView();

            g.company_management_vc.SvcInvestChanged = true;
        }
    }

    public void OnTouchModify()
    {
        gl.PlaySound_OpeningPage();

        GameObject adv = Instantiate(Resources.Load<GameObject>("SubView/Investment/AdvertisementVC"));
        // DontRequireReceiver lets the prefab lack a SetParentVC handler without raising an error.
        adv.SendMessage("SetParentVC", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }

    public void OnCityInvestment()
    {
        gl.PlaySound_OpeningPage();
        Instantiate(Resources.Load<GameObject>("SubView/Investment/CityInvestmentListVC"));
    }

    public void OnTouchSetService()
    {
        gl.PlaySound_OpeningPage();

        gl.MakeRouteIdx = 0; //0인덱스에 등록을 할것이기 때문에 설정.
        // Selects cabin service set 1 in slot 0 before the CabinServiceVC prefab is instantiated.
        gl.SelectServiceSet[0] = 1;

        Instantiate(Resources.Load<GameObject>("SubView/Investment/CabinServiceVC"));
    }

    public void OnTouchTrade()
    {
        gl.PlaySound_OpeningPage();
        GameObject fuelTrade = Instantiate(Resources.Load<GameObject>("SubView/Investment/FuelTradeVC"));
        fuelTrade.SendMessage("SetParentVC", this.gameObject, SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    void response(REQUEST request_idx)
    {
        if (request_idx == REQUEST.CHANGE_SERVICE_INVEST)
        {
            g.company_management_vc.changeTab();
        }
    }

	#region Util Methods
    /// <summary>
    /// The inner Format turns the doubled braces into literal ones and builds a custom pattern;
    /// with empty head and tail it yields "{0:#,0.00}", so 1234.5 prints as 1,234.50 under the
    /// current culture. The long and int overloads drop the decimals.
    /// </summary>
    string CustomCurrency(string head, float value, string tail)
    {
        return string.Format(string.Format("{{0:{0}#,0.00{1}}}", head, tail), value);
    }

    string CustomCurrency(string head, long value, string tail)
    {
        return string.Format(string.Format("{{0:{0}#,0{1}}}", head, tail), value);
    }

    string CustomCurrency(string head, int value, string tail)
    {
        return string.Format(string.Format("{{0:{0}#,0{1}}}", head, tail), value);
    }
    #endregion    

    #region Debug methods
    public void OnTouchDebug()
    {
        if (gl == null)
            return;

		Debug.Log("#\tD E B U G\t#");
        
        Debug.Log(string.Empty);
        // Switches total_oil_storage between 0 and 2 and redraws, so both the tank and no-tank
        // layouts can be seen.
        if (total_oil_storage > 0)
        {
            total_oil_storage = 0;
            UpdateView();
        }
        else
        {
            total_oil_storage = 2;
            UpdateView();
        }

        Debug.Log(string.Empty);
        Debug.Log("################");
    }
    #endregion

    enum REQUEST
    {
        CHANGE_SERVICE_INVEST = 0
    }
}
