/*
 * Runs a popup that lets the player change how many counters, offices or fuel tanks
 * (gl.SelectedFacility 1, 2 or 3) the company keeps at the selected airport. Start scans routes
 * and sums fuel tanks. updateView then loads the stored count into setNum and remembers it as
 * preNum and tempNum. OnPlus and OnMinus step setNum within per-facility limits, and
 * updateSetRequest redraws the cost, the projected usage rate and the button states after every
 * step. RequestSub writes setNum and the projected rate back into gl.UserAirport, refreshes other
 * views and destroys the popup, while Close destroys it without saving.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class RequestSubManager : BaseObject
{
    /// <summary>
    /// The only request kind response handles; RequestSub passes it.
    /// </summary>
    enum REQUEST {
        REQUEST_FACILITY,
    }

    AirportUIManager _AirportUIManager;

    public RectTransform FrameMain;

    public Image imageTitle;
    public Sprite spriteCounter;
    public Sprite spriteOffice;
    public Sprite spriteTank;
    
    public Text textTitle;
    public Text textMonthlyChargeText;
    public Text textMonthlyCharge;
    public Text textUsingCounterText;
    public Text textUsingCounter;
    public Button buttonMinus;
    public Button buttonPlus;
    public Text textUsingRateText;
    public Text textUsingRate;
    
    public Image imageIcon;
    public Sprite spriteCash;
    
    public Text textTotalMonthlyCostText;
    public Text textTotalMonthlyCost;
    public Button buttonRequest;
    
    /// <summary>
    /// Set in Start for counters and offices only. They record whether any route in gl.Route[0,
    /// ...] touching this city and airport has classify 0 (isOpenRoute) or classify 1
    /// (isCargoRoute) with cs of 0 or above 2. They decide how far the count may drop.
    /// </summary>
    bool isOpenRoute;
    bool isCargoRoute;

    /// <summary>
    /// Sum of fuel_tank over every city for the company, built by countFuelTank; the fuel-tank
    /// usage rate is holding fuel divided by the capacity of this many tanks.
    /// </summary>
    int totalFuelTank;

    /// <summary>
    /// Per-unit cost of the selected facility, multiplied by setNum for the total shown.
    /// </summary>
    int monthlyCharge;
    int setNum;
    /// <summary>
    /// Usage rate projected for setNum; response saves it for counters and offices.
    /// </summary>
    float newUsageRate;

    /// <summary>
    /// Stored count and usage rate when the popup opened. Projected rates scale preUsageRate by
    /// preNum/setNum, so the same load spread over more units shows a lower rate.
    /// </summary>
    int preNum;
    float preUsageRate;
    /// <summary>
    /// Baseline copy of the starting count; buttonRequest is enabled only while setNum differs from
    /// it.
    /// </summary>
    int tempNum;

    float buttonDelayTime = 0;

    Lang lang;

    /// <summary>
    /// Units above the stored count that OnPlus allows for counters and offices, e.g. 4 counters
    /// may go up to 14.
    /// </summary>
    private const int marginSub = 10;

    void Start()
    {
        if (gl.IsAirportView) {
            _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
        }
        
        lang = new Lang("language", "requestsub_"+gl.Language.ToString());
        
        // Only counters and offices center the frame and check routes; for fuel tanks both route
        // flags stay false.
        if (gl.SelectedFacility == 1 || gl.SelectedFacility == 2) {
            FrameMain.anchorMin = new Vector2 ( 0.5f , 0.5f);
            FrameMain.anchorMax = new Vector2 ( 0.5f , 0.5f);
            FrameMain.pivot = new Vector2 ( 0.5f , 0.5f);
            FrameMain.anchoredPosition = new Vector2 ( 0, 0);
        
            isOpenRoute = false;
            isCargoRoute = false;
            // Either end of a route (index 0 or 1) may match the selected city and airport; one
            // qualifying route is enough, so the loop breaks.
            for (int i5=0; i5<gl.RouteNum[0]; i5++) {
                if ((gl.Route[0, i5].city[0] == gl.SelectedCityforAirport && gl.Route[0, i5].airport[0] == gl.SelectedAirportforAirport && gl.Route[0, i5].classify == 0)
                    || (gl.Route[0, i5].city[1] == gl.SelectedCityforAirport && gl.Route[0, i5].airport[1] == gl.SelectedAirportforAirport && gl.Route[0, i5].classify == 0)) {
                    if (gl.Route[0, i5].cs == 0 || gl.Route[0, i5].cs > 2) {
                        isOpenRoute = true;
                        break;
                    }
                }
            }
            // Same scan for classify 1 routes sets isCargoRoute.
            for (int i5=0; i5<gl.RouteNum[0]; i5++) {
                if ((gl.Route[0, i5].city[0] == gl.SelectedCityforAirport && gl.Route[0, i5].airport[0] == gl.SelectedAirportforAirport && gl.Route[0, i5].classify == 1)
                    || (gl.Route[0, i5].city[1] == gl.SelectedCityforAirport && gl.Route[0, i5].airport[1] == gl.SelectedAirportforAirport && gl.Route[0, i5].classify == 1)) {
                    if (gl.Route[0, i5].cs == 0 || gl.Route[0, i5].cs > 2) {
                        isCargoRoute = true;
                        break;
                    }
                }
            }
        }

        // Request starts disabled. countFuelTank must run before updateView, which divides by
        // totalFuelTank.
        SetGui.SetButtonDisable(buttonRequest);
        countFuelTank();
        updateText();
        updateView();
        updateSetRequest();
    }

    public void OnMinus () {
        if (setNum > 0) {
            if (gl.SelectedFacility == 3) {
                // A tank may be removed only if the tanks left afterwards still hold the current
                // fuel. E.g. 5 tanks in total, 2 here, setNum 2 and fuel needing 4 tanks: 5-2+1 =
                // 4 allows dropping to 1, then 5-2+0 = 3 blocks any further drop.
                if (Mathf.Ceil(gl.HoldingFuel[0]/Global.FuelCapacityPerTank) <= totalFuelTank-gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank + (setNum-1)) {
                    gl.PlaySound_PlusMinus();
                    setNum--;

                    updateSetRequest();
                }
            } else {
                // With no qualifying passenger route the count may drop freely to 0.
                if (isOpenRoute == false) {
                    gl.PlaySound_PlusMinus();
                    setNum--;

                    updateSetRequest();
                } else {
                    // Otherwise the count must stay at least 1, and the rate after the drop must
                    // stay under 100. E.g. preUsageRate 60 and preNum 3: dropping to 2 gives 90
                    // and is allowed, but dropping to 1 gives 180 and is refused.
                    if ((setNum-1) > 0 && preUsageRate * ((float)preNum/(float)(setNum-1)) < 100.0f) {
                        gl.PlaySound_PlusMinus();
                        setNum--;

                        updateSetRequest();
                    }
                }
            }
        }
    }

    public void OnPlus () {
        // Upper limits are the stored count plus marginSub for counters and offices, and 3 for
        // fuel tanks.
        if ((gl.SelectedFacility == 1 && setNum < gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter+marginSub)
            || (gl.SelectedFacility == 2 && setNum < gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office+marginSub)
            || (gl.SelectedFacility == 3 && setNum < 3)) {
            gl.PlaySound_PlusMinus();
            setNum++;

            updateSetRequest();
        }
    }

    void countFuelTank () {
        totalFuelTank = 0;
        for (int i=0; i<Global.CityNum; i++) {
            totalFuelTank = totalFuelTank + gl.UserAirport[gl.CompanyIndex, i].fuel_tank;
        }
    }

    /// <summary>
    /// Loads the stored count and rate for the selected facility into setNum, preNum and
    /// preUsageRate, so calling it again discards any unsaved steps.
    /// </summary>
    void updateView () {
        textTitle.text = lang.getString("title_"+gl.SelectedFacility.ToString());

        if (gl.SelectedFacility == 1) {
            imageTitle.sprite = spriteCounter;
            
            textUsingCounterText.text = lang.getString("usingcounter");
            
            imageIcon.sprite = spriteCash;

            monthlyCharge = gl.AirportInfo[gl.SelectedCityforAirport].counter_cost;
            textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].counter_cost) + "K";

            setNum = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter;
            preNum = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter;
            preUsageRate = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter_usage;
            // A zero rate shows as plain 0% rather than 0.0%.
            if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter_usage == 0) {
                textUsingRate.text = "0%";
            } else {
                textUsingRate.text = string.Format("{0:f1}",gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter_usage) + "%";
            }
            textTotalMonthlyCostText.text = lang.getString("totalcost");
        } else if (gl.SelectedFacility == 2) {
            imageTitle.sprite = spriteOffice;
            
            textUsingCounterText.text = lang.getString("usingoffice");

            imageIcon.sprite = spriteCash;

            monthlyCharge = gl.AirportInfo[gl.SelectedCityforAirport].office_cost;
            textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].office_cost) + "K";

            setNum = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office;
            preNum = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office;
            preUsageRate = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office_usage;
            if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office_usage == 0) {
                textUsingRate.text = "0%";
            } else {
                textUsingRate.text = string.Format("{0:f1}",gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office_usage) + "%";
            }
            
            textTotalMonthlyCostText.text = lang.getString("totalcost");
        } else if (gl.SelectedFacility == 3) {
            imageTitle.sprite = spriteTank;
            
            textUsingCounterText.text = lang.getString("usingtank");

            imageIcon.sprite = spriteCash;

            monthlyCharge = gl.AirportInfo[gl.SelectedCityforAirport].fueltank_cost;
            textMonthlyCharge.text = "$" + Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].fueltank_cost) + "K";

            setNum = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank;
            
            // Fuel usage is holding fuel as a percentage of total tank capacity; the displayed
            // value falls back to 0% when no tanks exist.
            if (totalFuelTank > 0) {
                textUsingRate.text = string.Format("{0:f1}",((gl.HoldingFuel[gl.CompanyIndex]/(Global.FuelCapacityPerTank*totalFuelTank))*100.0f)) + "%";
            } else {
                textUsingRate.text = "0%";
            }
            preNum = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank;
            preUsageRate = (gl.HoldingFuel[gl.CompanyIndex]/(Global.FuelCapacityPerTank*totalFuelTank))*100.0f;
            
            textTotalMonthlyCostText.text = lang.getString("totalcost");
        }

        // The freshly loaded count becomes the baseline that keeps buttonRequest disabled until a
        // change.
        tempNum = setNum;
        updateSetRequest();
    }

    /// <summary>
    /// Sets the fixed labels, and the request button caption through its child object named Text.
    /// </summary>
    public void updateText () {
        if (gl == null) {
            return;
        }
        
        textMonthlyChargeText.text = lang.getString("monthlycharge");

        textUsingRateText.text = lang.getString("usingrate");

        buttonRequest.transform.Find("Text").GetComponent<Text>().text = lang.getString("request");
    }

    /// <summary>
    /// Redraws the count, total cost and projected rate for the current setNum and sets each
    /// button's enabled state; every change to setNum is followed by a call here.
    /// </summary>
    void updateSetRequest () {
        textUsingCounter.text = setNum.ToString();

        // Cost is per-unit charge times count, e.g. a charge of 120 with setNum 3 shows
        // Currency.currency(360) followed by K.
        textTotalMonthlyCost.text = Currency.currency(monthlyCharge * setNum) + "K";

        if (gl.SelectedFacility == 3) {
            // Tank rate scales by old total over new total, where the new total swaps this
            // airport's stored tanks for setNum. E.g. preUsageRate 50, 4 tanks in total, 1 here,
            // setNum 2 gives 50*4/5 = 40.0%.
            if (preUsageRate * ((float)totalFuelTank/(float)(totalFuelTank - gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank + setNum)) > 0) {
                textUsingRate.text = string.Format("{0:f1}",preUsageRate * ((float)totalFuelTank/(float)(totalFuelTank-gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank + setNum))) + "%";
                newUsageRate = preUsageRate * ((float)totalFuelTank/(float)(totalFuelTank-gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank + setNum));
            } else {
                textUsingRate.text = "0%";
                newUsageRate = 0;
            }

            if (setNum >= 3) {
                SetGui.SetButtonDisable(buttonPlus);
            } else {
                SetGui.SetButtonEnable(buttonPlus);
            }

            // Minus is disabled at zero tanks, or when fuel divided by tank capacity exceeds the
            // tanks left after removing one.
            if (setNum <= 0 || (gl.HoldingFuel[0]/Global.FuelCapacityPerTank > totalFuelTank - gl.UserAirport[0, gl.SelectedCityforAirport].fuel_tank + (setNum-1))) {
                SetGui.SetButtonDisable(buttonMinus);
            } else {
                SetGui.SetButtonEnable(buttonMinus);
            }
            
        } else {
            if (gl.SelectedFacility == 1) {
                // Plus is disabled once the count reaches the OnPlus limit of stored count plus
                // marginSub.
                if (setNum == gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter+marginSub) {
                    SetGui.SetButtonDisable(buttonPlus);
                } else {
                    SetGui.SetButtonEnable(buttonPlus);
                }
            } else if (gl.SelectedFacility == 2) {
                if (setNum == gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office+marginSub) {
                    SetGui.SetButtonDisable(buttonPlus);
                } else {
                    SetGui.SetButtonEnable(buttonPlus);
                }
            }
            
            // Projected rate spreads the old load over setNum, e.g. 60% on 3 units becomes 45.0%
            // on 4; at 0 units it reads 0%.
            if (setNum > 0) {
                textUsingRate.text = string.Format("{0:f1}",preUsageRate * ((float)preNum/(float)setNum)) + "%";
                newUsageRate = preUsageRate * ((float)preNum/(float)setNum);
            } else {
                textUsingRate.text = "0%";
                newUsageRate = 0;
            }

            // With no qualifying passenger route but a qualifying cargo route, a single counter
            // stays removable but a single office does not, and a step whose rate would pass 100
            // is blocked. With neither route, minus stays enabled.
            if (isOpenRoute == false) {
                if (isCargoRoute) {    
                    if (setNum == 1) {
                        if (gl.SelectedFacility == 1) {
                            SetGui.SetButtonEnable(buttonMinus);
                        } else if (gl.SelectedFacility == 2) {
                            SetGui.SetButtonDisable(buttonMinus);
                        }
                    } else if (setNum > 1 && (preUsageRate * ((float)preNum/(float)(setNum-1)) > 100f)) {
                        SetGui.SetButtonDisable(buttonMinus);
                    } else {
                        SetGui.SetButtonEnable(buttonMinus);
                    }
                } else {
                    SetGui.SetButtonEnable(buttonMinus);
                }
            } else {
                // With a passenger route the rate is recomputed, and minus is disabled at 1 unit
                // or when one fewer unit would push the rate above 100.
                textUsingRate.text = string.Format("{0:f1}",preUsageRate * ((float)preNum/(float)setNum)) + "%";
                newUsageRate = preUsageRate * ((float)preNum/(float)setNum);

                if (setNum == 1) {
                    SetGui.SetButtonDisable(buttonMinus);
                } else if (setNum > 1) {
                    if (preUsageRate * ((float)preNum/(float)(setNum-1)) > 100f) {
                        SetGui.SetButtonDisable(buttonMinus);
                    } else {
                        SetGui.SetButtonEnable(buttonMinus);
                    }
                } else {
                    SetGui.SetButtonEnable(buttonMinus);
                }
            }

            // In every route case, zero units leaves nothing to remove.
            if (setNum == 0) {
                SetGui.SetButtonDisable(buttonMinus);

            }
        }

        // Request is offered only for a count different from the one loaded.
        if (setNum != tempNum) {
            SetGui.SetButtonEnable(buttonRequest);
        } else {
            SetGui.SetButtonDisable(buttonRequest);
        }
    }

    /// <summary>
    /// Button handler that saves the edited count through response.
    /// </summary>
    public void RequestSub () {
        response(REQUEST.REQUEST_FACILITY);
    }

    /// <summary>
    /// Discards the edit. For fuel tanks in airport view, the camera is reset before the popup is
    /// destroyed.
    /// </summary>
    public void Close (){
        gl.PlaySound_ClosingPage();
        gl.IsAirportSubView = false;

        if (gl.IsAirportView && gl.SelectedFacility == 3) {
            _AirportUIManager._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().resetCameraPosition();
        }

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Writes setNum to the stored count. Counters and offices also take newUsageRate, while fuel
    /// tanks recount totalFuelTank instead.
    /// </summary>
    void response(REQUEST request_idx) {
        if (request_idx == REQUEST.REQUEST_FACILITY) {
            if (gl.SelectedFacility == 1) {
                gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter = setNum;
                gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter_usage = newUsageRate;
            } else if (gl.SelectedFacility == 2) {
                gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office = setNum;
                gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office_usage = newUsageRate;
            } else if (gl.SelectedFacility == 3) {
                gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank = setNum;

                countFuelTank();
            }

            // Other open views are refreshed after the data changes; for fuel tanks,
            // setBusinessObject is also called on the airport camera's CameraControl.
            if (gl.IsAirportView) {
                _AirportUIManager.updateTotalView();

                if (gl.SelectedFacility == 3) {
                    _AirportUIManager._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setBusinessObject();
                }
            }

            if (g.make_route_vc != null) {
                g.make_route_vc.UpdateView();
            }

            // Clears the sub-view flag before destroying itself, as Close does.
            gl.IsAirportSubView = false;

            Destroy(this.gameObject);
        }
    }
}
