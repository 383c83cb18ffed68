/*
 * Edits one city's investment for the current company; the city is gl.SelectedInvestmentCityIdx,
 * which must be set before Start. Start copies the stored invest_level into a pending
 * investment_level. Plus and minus change that value, and setInvestment redraws the gauge, cost
 * and buttons. Only OnConfirm writes it back, and only when the city has a route with a plane.
 * updateView also works out whether a branch may be opened or closed. OnBranchOpen turns that into
 * a message, and a yes answer reaches response through closeMessageYes. After a change, the
 * registered list screen is refreshed and this screen destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class CityInvestmentVC : BaseObject
{
    public Text textTitle;
    public Image imageFlag;
    public Text textCityName;
    public Image imagePromo;
    public Image imageHub;

    public Text textBusinessValueText;
    public Text textBusinessValue;
    public Text textTravelValueText;
    public Text textTravelValue;
    public Text textCityAwarenessText;
    public Text textCityAwareness;
    public Text textBranchText;
    public Text textBranchCostText;
    public Text textBranchCost;
    public Button buttonBranch;
    public Image iconRoutePlane;
    public Text textRouteNum;
    public Text textAwareness;
    public Text textStandardAwareness;
    public GameObject FrameNoneHub;
    public Text textNonHub;

    public Sprite[] spriteButton = new Sprite[2];

    public Text textInvestmentText;
    public Button buttonMinus;
    public Button buttonPlus;
    public Text textInvestmentCostText;
    public Text textInvestmentCost;
    public Button buttonConfirm;

    public Image[] imageGuage = new Image[9];

    public Sprite[] spriteGuage = new Sprite[10];

    /// <summary>
    /// The pending level, from 0 to 9. It differs from the stored invest_level until response
    /// writes it back.
    /// </summary>
    int investment_level;

    Lang lang_mgr;

    /// <summary>
    /// Filled in by updateView and read by OnBranchOpen and OnConfirm, so they reflect the state at
    /// the last updateView call.
    /// </summary>
    bool enableBranchOpen;
    bool runningRoute;
    bool insert_plane;

    /// <summary>
    /// Index of the first branch city found with too few routes. It is used only for the city name
    /// in message 229 and stays -1 while enableBranchOpen is true.
    /// </summary>
    int not_enough_route_branch_idx = -1;

    enum REQUEST
    {
        BRANCH_OPEN,
        SET_INVEST_LEVEL
    }

	bool _check_owned_airport = false;

	void Start () {
        // The screen starts from the stored level, so the confirm button begins disabled until the
        // level is changed.
        investment_level = gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].invest_level;
        updateText();
        updateView();
	}

    void updateText()
    {
        lang_mgr = new Lang("language", "city_investment_" + gl.Language);
        textTitle.text = lang_mgr.getString("city_investment");
        textBusinessValueText.text = lang_mgr.getString("business_value");
        textTravelValueText.text = lang_mgr.getString("travel_value");
        textCityAwarenessText.text = lang_mgr.getString("namevalue");
        textBranchText.text = lang_mgr.getString("branch");
        textInvestmentText.text = lang_mgr.getString("set_invest_level");
        textInvestmentCostText.text = lang_mgr.getString("monthly_invest_cost");
        buttonConfirm.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("confirm");

        textNonHub.text = lang_mgr.getString("non_hub");
    }

    void updateView()
    {
        imageFlag.sprite = gl.createNationalFlagSprite(gl.SelectedInvestmentCityIdx);
        textCityName.text = gl.City[gl.SelectedInvestmentCityIdx].name;

        textBusinessValue.text = gl.City[gl.SelectedInvestmentCityIdx].busi_level.ToString();
        textTravelValue.text = gl.City[gl.SelectedInvestmentCityIdx].tour_level.ToString();
        // Floor to one decimal place truncates rather than rounds, so a fractional value of 3.47
        // shows as 3.4.
        float _awareness = Mathf.Floor(gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].name_value * 10) / 10;
        textCityAwareness.text = string.Format("{0:F1}", _awareness);

		if( gl.UserAirport[gl.CompanyIndex,gl.SelectedInvestmentCityIdx].promotion <= 0 )
            imagePromo.color = new Color(0,0,0,0.2f);
        else
            imagePromo.color = new Color(1, 1, 1);



        // Opening a branch is allowed only if every city that already has a branch ends at least
        // RouteNumForBranchOpen routes with a plane in slot 0. The loop stops at the first city
        // that falls short.
        enableBranchOpen = true;
        for(int i=0;i<Global.CityNum;i++)
        {
            if(gl.UserCity[gl.CompanyIndex,i].branch>0)
            {
                int route_num = 0;
                for(int j=0;j<gl.RouteNum[gl.CompanyIndex];j++)
                {
                    if(gl.Route[gl.CompanyIndex,j].city[0]==i||gl.Route[gl.CompanyIndex,j].city[1]==i)
                    {
                        // A route counts only when plane_idx[0] is 0 or more, which is the plane
                        // test used throughout this file.
                        if(gl.Route[gl.CompanyIndex,j].plane_idx[0]>=0)
                        {
                            route_num+=1;
                        }
                    }
                }

                Debug.Log(string.Empty + gl.City[i].name + " : Route - " + route_num);

                if(route_num<gl.RouteNumForBranchOpen)
                {
                    enableBranchOpen = false;
					not_enough_route_branch_idx = i;
                    break;
                }
            }
        }

        int _route_num = 0;
        bool exist_non_branch_city = false;
        insert_plane = false;
        // Counts this city's routes that have a plane and notes whether any such route with
        // stop_over 0 or 1 leads to a city without a branch. That flag later disables closing this
        // branch.
        for(int i=0;i<gl.RouteNum[gl.CompanyIndex];i++)
        {
            if(gl.Route[gl.CompanyIndex,i].city[0]==gl.SelectedInvestmentCityIdx||gl.Route[gl.CompanyIndex,i].city[1]==gl.SelectedInvestmentCityIdx)
            {
                if(gl.Route[gl.CompanyIndex,i].plane_idx[0]>=0)
                {
                    _route_num+=1;
                    if(gl.Route[gl.CompanyIndex,i].plane_idx[0]>=0)
                        insert_plane = true;

                    if(gl.Route[gl.CompanyIndex,i].stop_over==0 || gl.Route[gl.CompanyIndex,i].stop_over==1)
                    {
                        // Checks whichever endpoint is not the selected city and sets the flag
                        // when that endpoint's branch is 0 or less.
                        if(gl.Route[gl.CompanyIndex,i].city[0]==gl.SelectedInvestmentCityIdx&&gl.UserCity[gl.CompanyIndex,gl.Route[gl.CompanyIndex,i].city[1]].branch<=0 ||
                            gl.Route[gl.CompanyIndex,i].city[1]==gl.SelectedInvestmentCityIdx&&gl.UserCity[gl.CompanyIndex,gl.Route[gl.CompanyIndex,i].city[0]].branch<=0)
                        {
                            exist_non_branch_city = true;
                            Debug.Log("linked non branch city");
                        }

                    }
                }
            }
        }
        // OnConfirm needs this: the investment level can only be saved while the city has at least
        // one route with a plane.
        runningRoute = (_route_num>0);

        if(gl.City[gl.SelectedInvestmentCityIdx].hub==1)
        {
            imageHub.gameObject.SetActive(true);
        }
        else
        {
            imageHub.gameObject.SetActive(false);
        }
        FrameNoneHub.SetActive(false);

		_check_owned_airport = false;
		// The airport counts as owned when its own field equals CompanyIndex + 1. Owning it lets
		// OnBranchOpen skip the awareness requirement.
		if( gl.AirportInfo[gl.SelectedInvestmentCityIdx].own == gl.CompanyIndex+1 )
			_check_owned_airport = true;

		if(insert_plane)
            iconRoutePlane.color = new Color(1, 1, 1);
        else
            iconRoutePlane.color = new Color(0,0,0,0.2f);

        textRouteNum.text = _route_num.ToString();
        textStandardAwareness.text = string.Format("/ {0:0.0}", ((float)gl.NameValueForBranchOpen));
        _awareness = Mathf.Floor(gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].name_value * 10) / 10;
        textAwareness.text = string.Format("{0:0.0}", (_awareness));
        // Sky blue means awareness has reached the branch-opening threshold shown beside it; red
        // means it has not.
        if (gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].name_value >= gl.NameValueForBranchOpen)
            textAwareness.color = ImageColor._SkyBlue;
        else textAwareness.color = ImageColor._Red;

        // The branch button has three states. A non-hub city gets a disabled open button with no
        // cost. A hub without a branch gets an enabled open button priced at BranchOpenCost. A hub
        // with a branch gets a close button showing a running cost.
        if (gl.City[gl.SelectedInvestmentCityIdx].hub <= 0)
        {
            textBranchCostText.text = string.Empty;
            textBranchCost.text = string.Empty;
            buttonBranch.image.sprite = spriteButton[0];
            buttonBranch.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("branch_open");
            buttonBranch.transform.Find("Text").GetComponent<Text>().color = ImageColor._White;
            SetGui.SetButtonDisable(buttonBranch);
        }
        else
        {
            if (gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].branch <= 0)
            {
                textBranchCostText.text = lang_mgr.getString("branch_build_cost");
                textBranchCost.text = Currency.currencyDollorK(gl.BranchOpenCost);
                buttonBranch.image.sprite = spriteButton[0];
                buttonBranch.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("branch_open");
                buttonBranch.transform.Find("Text").GetComponent<Text>().color = ImageColor._White;
                SetGui.SetButtonEnable(buttonBranch);
            }
            else
            {
                textBranchCostText.text = lang_mgr.getString("branch_running_cost");

                int active_slot_cost = 0;
                // Adds owned_slot three times, so the cost is 150 × owned_slot + 5000. For
                // example, 4 slots give 600 + 5000 = 5600.
                for (int i = 0; i < 3; i++)
                {
                    active_slot_cost += gl.UserAirport[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].owned_slot;
                }
                int close_branch_cost = active_slot_cost * 50 + 5000;
                textBranchCost.text = Currency.currencyDollorK(close_branch_cost);

                SetGui.SetButtonEnable(buttonBranch);
                buttonBranch.image.sprite = spriteButton[1];
                buttonBranch.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("branch_close");
                buttonBranch.transform.Find("Text").GetComponent<Text>().color = ImageColor._Gray;

                // This overrides the enable just above. Closing is blocked while a planed route
                // from this city leads to a city without a branch.
                if (exist_non_branch_city)
                {
                    SetGui.SetButtonDisable(buttonBranch);
                }
                else
                {
                    SetGui.SetButtonEnable(buttonBranch);
                }
            }
        }

        // Called last so the gauge and cost reflect the pending level after the rest of the view
        // is rebuilt.
        setInvestment();
    }

    public void setInvestment()
    {
        // Gauge segment i shows sprite i+1 when filled and sprite 0 when empty. For example, level
        // 3 fills segments 0–2 with sprites 1–3 and leaves segments 3–8 on sprite 0.
        for (int i = 0; i < 9; i++)
            if (i < investment_level)
                imageGuage[i].sprite = spriteGuage[i + 1];
            else
                imageGuage[i].sprite = spriteGuage[0];

        // Everything before the final ×100 is truncated to an int, so the shown cost is always a
        // multiple of 100. A product of 57.9 becomes 57, then 5700. InvestmentCostPercent must
        // have an entry for each level from 0 to 9.
        int invest_cost = (int)(gl.InvestmentCostPercent[investment_level] * gl.InvestmentConstValue * Mathf.Pow(gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].name_value + 10, 0.8f) * ((gl.City[gl.SelectedInvestmentCityIdx].busi_level * 2.0f) + gl.City[gl.SelectedInvestmentCityIdx].tour_level) * 0.01f) * 100;
        textInvestmentCost.text = Currency.currencyDollorK(invest_cost);

        if (investment_level <= 0)
            SetGui.SetButtonDisable(buttonMinus);
        else
            SetGui.SetButtonEnable(buttonMinus);

        if (investment_level >= 9)
            SetGui.SetButtonDisable(buttonPlus);
        else
            SetGui.SetButtonEnable(buttonPlus);

        // Confirm is enabled only while the pending level differs from the stored one, so
        // re-saving the same level is not offered.
        if (gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].invest_level != investment_level)
            SetGui.SetButtonEnable(buttonConfirm);
        else SetGui.SetButtonDisable(buttonConfirm);
    }

    public void OnPlus()
    {
        if (investment_level < 9)
        {
            // For a non-hub city the level is not raised directly. Message 227 asks first, and
            // closeMessageYes raises the level if the answer is yes.
            if (gl.City[gl.SelectedInvestmentCityIdx].hub <= 0)
            {
                showMessageBox(MESSAGE_TYPE.NOTICE, 227);
            }
            else
            {
                investment_level += 1;
                setInvestment();
            }
            
        }
    }

    public void OnMinus()
    {
        if (investment_level > 0)
        {
            investment_level -= 1;
            setInvestment();
        }
    }

    /// <summary>
    /// With no branch, the checks run in this order: cash, then airport ownership or awareness,
    /// then the route requirement from updateView. With a branch, message 220 offers to close it.
    /// Either yes answer leads to response(BRANCH_OPEN).
    /// </summary>
    public void OnBranchOpen()
    {
        if (gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].branch <= 0)
        {
            // Checks cash in CompanyCash[0], the same entry response deducts from.
            if (gl.CompanyCash[0] < gl.BranchOpenCost)
            {
                showMessageBox(MESSAGE_TYPE.ERROR, 44);
            }
            else
            {
                if (_check_owned_airport)
                {
                    if (enableBranchOpen)
                        showMessageBox(MESSAGE_TYPE.NOTICE, 219);
                    else
                        showMessageBox(MESSAGE_TYPE.ERROR, 229, gl.City[not_enough_route_branch_idx].name);
                }
                else if (!_check_owned_airport && gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].name_value >= gl.NameValueForBranchOpen ) 
                {
                    if (enableBranchOpen)
                        showMessageBox(MESSAGE_TYPE.NOTICE, 219);
                    else
                        showMessageBox(MESSAGE_TYPE.ERROR, 229, gl.City[not_enough_route_branch_idx].name);
                }
                else
                    showMessageBox(MESSAGE_TYPE.ERROR, 230);
            }
        }
        else
        {
            showMessageBox(MESSAGE_TYPE.NOTICE, 220);
        }
    }

    /// <summary>
    /// 219 (open) and 220 (close) share one request, because response decides between opening and
    /// closing from the branch's current value.
    /// </summary>
    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);
        if (message_index == 219 || message_index == 220)
            response(REQUEST.BRANCH_OPEN);
        else if (message_index == 227)
        {
            investment_level += 1;
            setInvestment();
        }
    }

    public void OnConfirm()
    {
        if(runningRoute)
            response(REQUEST.SET_INVEST_LEVEL);
        else
        {
            showMessageBox(MESSAGE_TYPE.ERROR, 223);
        }
    }

    /// <summary>
    /// For BRANCH_OPEN, a city without a branch gets one, the cost leaves cash and company value
    /// and is added to branch_build_exp. A city with a branch has it set to 0, with no change to
    /// cash. The view and list are then refreshed. Unity's Destroy takes effect after the current
    /// frame, so the calls before and after it still run.
    /// </summary>
    void response(REQUEST request_idx)
    {
        if (request_idx == REQUEST.BRANCH_OPEN)
        {
            if (gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].branch <= 0)
            {
                gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].branch = 1;
                gl.CompanyCash[0] -= gl.BranchOpenCost;
                gl.CompanyValue[0] -= gl.BranchOpenCost;

                gl.User[gl.CompanyIndex].branch_build_exp += gl.BranchOpenCost;

				UpdateMoneyView();

                // The airport camera controller is touched only while the airport view is active.
                if (gl.IsAirportView)
                {
                    g.airport_camera_control.setCameraAnimation(7);
                    g.airport_camera_control.setBusinessObject();
                }

            }
            else
            {
                gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].branch = 0;
            }
            updateView();
            if (g.city_investment_list_vc != null)
            {
                g.city_investment_list_vc.scrollView.UpdateScrollView();
            }
            Destroy(this.gameObject);
        }
        else if (request_idx == REQUEST.SET_INVEST_LEVEL)
        {
            gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].invest_level = investment_level;
            // Recomputes the cost from the same factors as setInvestment and stores it, so the
            // list's total_invest_cost uses this value.
            int invest_cost = (int)(gl.InvestmentCostPercent[investment_level] * gl.InvestmentConstValue * Mathf.Pow(gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].name_value + 10, 0.8f) * ((gl.City[gl.SelectedInvestmentCityIdx].busi_level * 2.0f) + gl.City[gl.SelectedInvestmentCityIdx].tour_level) / 100) * 100;
            gl.UserCity[gl.CompanyIndex, gl.SelectedInvestmentCityIdx].invest_cost = invest_cost;
			// Marks the city record with exist = 1 whenever a level is saved, including level 0.
			gl.UserCity[gl.CompanyIndex,gl.SelectedInvestmentCityIdx].exist = 1;
            if (g.city_investment_list_vc != null)
            {
                g.city_investment_list_vc.scrollView.UpdateScrollView();
                // Totals are recomputed after the scroll refresh, because updateTotalInfo reads
                // the invest_level and invest_cost just written.
                g.city_investment_list_vc.updateTotalInfo();
            }
            OnClose();
        }
    }

    public void OnClose()
    {
        gl.PlaySound_ClosingPage();
        Destroy(this.gameObject);
    }
}
