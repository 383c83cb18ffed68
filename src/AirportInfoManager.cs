/*
 * Fills the airport information panel from shared game state held by a Global component found by
 * tag in Awake, always for the city in gl.SelectedCityforAirport and the company in
 * gl.CompanyIndex. Each time the panel is enabled it calls updateView, which localizes the labels,
 * decides which action buttons are shown and which respond, writes the airport's name, level,
 * owner, slot, traffic and route figures, and picks on or off sprites for the three sub-business
 * frames. The player's own route counts come from getRouteNuminAirport. OnShowAirportInfo slides
 * the frame open or closed through animator triggers, and Help opens a help view.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirportInfoManager : MonoBehaviour
{
    Global gl;
    public Text textAirportLevel;
    public Text textAirportName;
    public Text textOwnerText;
    public Text textOwner;
    public Text textSlotText;
    public Text textUsedSlot;
    public Text textTotalSlot;
    public Text textPassengerText;
    public Text textPassenger;
    public Text textCargoText;
    public Text textCargo;
    public Button buttonShowRoute;
    public Text textTotalRouteText;
    public Text textTotalRoute;
    public Text textMyRouteText;
    public Text textMyRoute;
    public Text textSubBusinessText;
    public UnityEngine.UI.Image FrameHotel;
    public UnityEngine.UI.Image FrameLimousine;
    public UnityEngine.UI.Image FrameTravel;
    public Button[] buttonSubBusiness = new Button[3];
    public Button buttonCompanyList;
    public Button buttonBuyAirport;
    public Button buttonUpgradeAirport;
    public Button buttonAirportSetting;
    public Sprite spriteSubBusinessOn;
    public Sprite spriteSubBusinessOff;
    public Animator aniAirportInfoFrame;

    /// <summary>
    /// Starts true, so the first OnShowAirportInfo call flips it to false and fires Close.
    /// </summary>
    bool showAirportInfo = true;

    void Awake()
    {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
    }

    private void OnEnable()
    {
        updateView();

        // Route and company-list buttons are hidden when the panel is opened while making a route;
        // the else branch shows them again because an earlier enable may have hidden them.
        if (gl.IsAirportFromMakeRoute)
        {
            buttonShowRoute.gameObject.SetActive(false);
            buttonCompanyList.gameObject.SetActive(false);
        }
        else
        {
            buttonShowRoute.gameObject.SetActive(true);
            buttonCompanyList.gameObject.SetActive(true);
        }
    }

    public void updateView()
    {
        // Without gl every lookup below would fail, so nothing is drawn until Awake has found it.
        if (gl == null)
            return;

        // The table name is built from gl.Language, so each language reads its own set of label
        // strings.
        Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "airport_ui_" + gl.Language.ToString());

        textOwnerText.text = lang.getString("owner");
        textSlotText.text = lang.getString("slot");
        textPassengerText.text = lang.getString("passenger");
        textCargoText.text = lang.getString("cargo");
        textTotalRouteText.text = lang.getString("totalroute");
        textMyRouteText.text = lang.getString("myroute");
        textSubBusinessText.text = lang.getString("sub_business");

        // Outside the tutorial, owning at least one slot here unlocks all three sub-business
        // buttons; with no slot, a button responds only if that business (hotel, limousine, travel
        // agency) is already exactly 1. The tutorial locks all three.
        if (gl.TutorialOn == false)
        {
            if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot > 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    buttonSubBusiness[i].interactable = true;
                }
            }
            else
            {
                if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].hotel == 1)
                    buttonSubBusiness[0].interactable = true;
                else
                    buttonSubBusiness[0].interactable = false;
                if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].limousine == 1)
                    buttonSubBusiness[1].interactable = true;
                else
                    buttonSubBusiness[1].interactable = false;
                if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].travel_agency == 1)
                    buttonSubBusiness[2].interactable = true;
                else
                    buttonSubBusiness[2].interactable = false;
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                buttonSubBusiness[i].interactable = false;
            }
        }

        // own == 1 swaps the buy button for upgrade and settings; own == 0 shows only buy; any
        // other own value hides all three.
        if (gl.AirportInfo[gl.SelectedCityforAirport].own == 1)
        {
            buttonBuyAirport.gameObject.SetActive(false);
            buttonUpgradeAirport.gameObject.SetActive(true);
            buttonAirportSetting.gameObject.SetActive(true);

            // Level is zero-based (displayed as level + 1), so upgrading is enabled for stored
            // levels 0 to 6, shown as 1 to 7.
            if (gl.AirportInfo[gl.SelectedCityforAirport].level < 7)
                SetGui.SetButtonEnable(buttonUpgradeAirport);
            else
                SetGui.SetButtonDisable(buttonUpgradeAirport);
        }
        else
        {
            buttonUpgradeAirport.gameObject.SetActive(false);
            buttonAirportSetting.gameObject.SetActive(false);

            if (gl.AirportInfo[gl.SelectedCityforAirport].own == 0)
                buttonBuyAirport.gameObject.SetActive(true);
            else
                buttonBuyAirport.gameObject.SetActive(false);
        }

        textAirportName.text = string.Format("{0}({1})",
                                               gl.AirportInfo[gl.SelectedCityforAirport].name,
                                               gl.AirportInfo[gl.SelectedCityforAirport].code);
        textAirportLevel.text = string.Format("{0}", (gl.AirportInfo[gl.SelectedCityforAirport].level + 1).ToString());
        // own above 0 is read as a one-based index into CompanyName: own 3 shows CompanyName[2]; 0
        // shows "National".
        if (gl.AirportInfo[gl.SelectedCityforAirport].own > 0)
            textOwner.text = string.Format("{0}", gl.CompanyName[gl.AirportInfo[gl.SelectedCityforAirport].own - 1]);
        else
            textOwner.text = "National";
        textUsedSlot.text = string.Format("{0} ", gl.AirportInfo[gl.SelectedCityforAirport].used_slot.ToString());
        textTotalSlot.text = string.Format("/ {0}", gl.AirportInfo[gl.SelectedCityforAirport].total_slot.ToString());
        // Places the used count just left of the total text, offset by the total's preferred width
        // plus 6, so "12 " sits before "/ 40" whatever the total's length.
        textUsedSlot.GetComponent<RectTransform>().anchoredPosition = new Vector2(-textTotalSlot.preferredWidth - 6, 0);
        textPassenger.text = string.Format("{0}", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].passanger_num));
        textCargo.text = string.Format("{0}", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].cargo_ton));
        textTotalRoute.text = string.Format("{0}", Currency.currency(gl.AirportInfo[gl.SelectedCityforAirport].route_num));

        // Counts use player slot 0; classify 0 fills the first figure and 1 the second, shown as
        // first/second/sum, e.g. 2 and 1 give "2/1/3".
        int routenum_passenger = getRouteNuminAirport(0, gl.SelectedCityforAirport, gl.SelectedAirportforAirport, 0);
        int routenum_cargo = getRouteNuminAirport(0, gl.SelectedCityforAirport, gl.SelectedAirportforAirport, 1);
        textMyRoute.text = string.Format("{0}/{1}/{2}", routenum_passenger.ToString(), routenum_cargo.ToString(), (routenum_passenger + routenum_cargo).ToString());

        // Frames test value > 0, while the button checks above test == 1.
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].hotel > 0)
            FrameHotel.sprite = spriteSubBusinessOn;
        else
            FrameHotel.sprite = spriteSubBusinessOff;

        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].limousine > 0)
            FrameLimousine.sprite = spriteSubBusinessOn;
        else
            FrameLimousine.sprite = spriteSubBusinessOff;

        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].travel_agency > 0)
            FrameTravel.sprite = spriteSubBusinessOn;
        else
            FrameTravel.sprite = spriteSubBusinessOff;

        // Runs after all visibility choices, so the tutorial keeps the same buttons visible but
        // disables every one of them.
        if (gl.TutorialOn)
        {
            SetGui.SetButtonDisable(buttonBuyAirport);
            SetGui.SetButtonDisable(buttonUpgradeAirport);        
            SetGui.SetButtonDisable(buttonCompanyList);            
            SetGui.SetButtonDisable(buttonShowRoute);            
            SetGui.SetButtonDisable(buttonAirportSetting);

            for(int i=0;i<3; i++)
                SetGui.SetButtonDisable(buttonSubBusiness[i]);
        }
    }

    /// <summary>
    /// Scans the first gl.RouteNum[_player] entries of gl.Route for that player and counts those of
    /// the given classify where either endpoint (index 0 or 1) matches both city and airport; a
    /// route matching at both ends still counts once.
    /// </summary>
    private int getRouteNuminAirport(int _player, int _city, int _airport, int _classify)
    {
        int num = 0;

        for (int i = 0; i < gl.RouteNum[_player]; i++)
        {
            if (gl.Route[_player, i].classify == _classify)
            {
                if ((gl.Route[_player, i].city[0] == _city && gl.Route[_player, i].airport[0] == _airport)
                     || (gl.Route[_player, i].city[1] == _city && gl.Route[_player, i].airport[1] == _airport))                          
                {
                    num++;
                }
            }
        }

        return num;
    }

    public void OnShowAirportInfo()
    {
        // Both triggers are cleared first so one set earlier but not yet consumed cannot fire
        // after the new one.
        aniAirportInfoFrame.ResetTrigger("Close");
        aniAirportInfoFrame.ResetTrigger("Show");

        showAirportInfo = !showAirportInfo;
        
        if (showAirportInfo)
        {
            aniAirportInfoFrame.SetTrigger("Show");
        }
        else
        {
            aniAirportInfoFrame.SetTrigger("Close");
        }
    }

    public void Help()
    {
        if (gl != null)
        {
            // HelpNum 0 selects the help content for this panel before the help view is created.
            gl.HelpNum = 0;
        }

        gl.PlaySound_HelpButton();

        // Flags that help was opened from the airport view; the help view instance is not kept by
        // this class.
        gl.IsAirportSubView = true;

        GameObject prefab = Resources.Load<GameObject>("SubView/HelpVC");
        GameObject.Instantiate(prefab);
    }
}
