/*
 * Runs a popup for buying extra slots at the selected airport for the company. viewDidLoad loads
 * the owned count and any pending request into ownedSlot and setNum. OnPlus, OnMinus and MaxSlot
 * then move setNum within airport, per-request and unused-slot limits, and updateView redraws
 * totals, cost and button states after each change. When the company has nothing at the airport, a
 * frame of three toggles also offers one counter, office or warehouse, with the choices kept in
 * gl.CheckSlotRequestSub and PlayerPrefs. RequestSlot checks the ownership cap, then response adds
 * setNum to both company and airport slot counts, refreshes other views and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class SlotManager : BaseObject
{
    enum REQUEST {
        REQUEST_SLOT,
        REQUEST_CANCEL_SLOT,
    }

    AirportUIManager _AirportUIManager;

	public Text textTitle;

    public Text textRequestSlotText;
    public Text textRequestSlotNum;
    public Button buttonMinus;
    public Button buttonPlus;
    public Button buttonMax;
    public Button buttonClose;
    public Button buttonCloseFrame;

	public Image imageMessage;
	public Text textMessage;

    /// <summary>
    /// Index order is counter, office, warehouse (saved under the cargo key), the same as
    /// checkRequestSub and gl.CheckSlotRequestSub.
    /// </summary>
    public Toggle[] toggleRequestSub = new Toggle[3];
    public GameObject imageRequestSubFrame;

    public Text textAirportSlotsText;
    public Text textAirportSlots;
    public Text textTotalSlotsText;
    public Text textTotalSlots;
    public Text textMonthlyCostText;
    public Text textMonthlyCost;
    public Button buttonRequest;

    /// <summary>
    /// Slots owned when loaded; the requested change in setNum is added on top of it for display
    /// and cost.
    /// </summary>
    int ownedSlot;
    int setNum;
    int slot_request_type;

    bool[] checkRequestSub = new bool[3];

    /// <summary>
    /// Fraction of the airport's total slots the company may own before RequestSlot refuses; at 1
    /// the cap is the whole total.
    /// </summary>
    private const float maxOwnedPerInAirport = 1;
    /// <summary>
    /// Unused slots after the request (setNum + owned - used) must stay below this.
    /// </summary>
    private const int marginSlot = 50;
    /// <summary>
    /// Most slots one request can add.
    /// </summary>
    private const int maxRequestSlot = 25;

    void Start()
    {
        if (gl.IsAirportView) {
            _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
        }

        viewDidLoad();

        // The tutorial presets the largest request and ticks counter and office before the first
        // draw.
        if (gl.TutorialOn) {
            setNum = maxRequestSlot;
            gl.CheckSlotRequestSub[0] = true;
            gl.CheckSlotRequestSub[1] = true;
        }
        updateView();
        updateText();

        for (int i=0; i<3; i++) {
            checkRequestSub[i] = gl.CheckSlotRequestSub[i];
        }

        // The add-on frame appears only when the company has no slots, counters, offices or
        // warehouses here and no pending request_slot.
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot <= 0 && gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter <= 0 && gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office <= 0 && gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].warehouse <= 0) {
            if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].request_slot != 0) {
                imageRequestSubFrame.SetActive(false);
            } else {
                imageRequestSubFrame.SetActive(true);
            }
            for (int i=0; i<3; i++) {
                toggleRequestSub[i].isOn = checkRequestSub[i];
            }
        } else {
            imageRequestSubFrame.SetActive(false);
        }
    }

    /// <summary>
    /// Minus keeps unused slots above zero, so setNum may go negative to give back unused owned
    /// slots. E.g. owned 10, used 6, setNum 0: 0+10-6 = 4 &gt; 0, so setNum becomes -1.
    /// </summary>
    public void OnMinus () {
        if (setNum + gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].used_slot > 0) {
            gl.PlaySound_PlusMinus();
            setNum--;
            updateView();
        }
    }

    public void OnPlus () {
        // Plus needs all three limits to hold: free airport slots, maxRequestSlot, and unused
        // slots below marginSlot. E.g. 7 free airport slots cap setNum at 7.
        if (setNum < gl.AirportInfo[gl.SelectedCityforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport].used_slot 
            && setNum < maxRequestSlot
            && setNum + gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].used_slot < marginSlot) {
            gl.PlaySound_PlusMinus();
            setNum++;
            updateView();
        }
    }

    /// <summary>
    /// Reloads from gl and redraws, dropping any unsaved count.
    /// </summary>
    public void updateTotalView () {
        viewDidLoad();
        updateView();
    }

    /// <summary>
    /// Resets ownedSlot and setNum from stored data and shows the step buttons again; request stays
    /// disabled until updateView decides.
    /// </summary>
    void viewDidLoad () {
        ownedSlot = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot;
        setNum = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].request_slot;

        Lang lang1 = new Lang("language", "requestslot_"+gl.Language.ToString());
        buttonRequest.transform.Find("Text").GetComponent<Text>().text = lang1.getString("request");

        buttonMinus.gameObject.SetActive(true);
        buttonPlus.gameObject.SetActive(true);
        buttonMax.gameObject.SetActive(true);

        SetGui.SetButtonDisable(buttonRequest);

        // Initial limits: minus is off when no unused slots remain; otherwise plus and Max are off
        // when the airport has no free slots beyond setNum.
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].used_slot - gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot >= setNum) {
            SetGui.SetButtonDisable(buttonMinus);
        } else if (gl.AirportInfo[gl.SelectedCityforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport].used_slot <= setNum) {
            SetGui.SetButtonDisable(buttonPlus);
            SetGui.SetButtonDisable(buttonMax);
        }
    }

    void updateView () {
        textRequestSlotNum.text = setNum.ToString();
        // The message image shows once the request would use up every free airport slot.
        if (gl.AirportInfo[gl.SelectedCityforAirport].total_slot-gl.AirportInfo[gl.SelectedCityforAirport].used_slot-setNum <= 0) {
            imageMessage.gameObject.SetActive(true);
        } else {
            imageMessage.gameObject.SetActive(false);
        }
        textAirportSlots.text = gl.AirportInfo[gl.SelectedCityforAirport].used_slot + " / " + gl.AirportInfo[gl.SelectedCityforAirport].total_slot;
        // Company total shows used over owned plus requested. Monthly cost is that total times the
        // airport's slot_cost, e.g. 8 owned plus 2 requested at 30 each gives
        // Currency.currency(300).
        textTotalSlots.text = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].used_slot + " / " + (ownedSlot + setNum).ToString();
        textMonthlyCost.text = Currency.currency((ownedSlot + setNum) * gl.AirportInfo[gl.SelectedCityforAirport].slot_cost);
        
        // A request of zero has nothing to send.
        if (setNum == 0) {
            SetGui.SetButtonDisable(buttonRequest);
        } else {
            SetGui.SetButtonEnable(buttonRequest);
        }

        // Plus and Max switch off as soon as any OnPlus limit is reached.
        if (setNum == maxRequestSlot
            || setNum == gl.AirportInfo[gl.SelectedCityforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport].used_slot
            || setNum + gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].used_slot >= marginSlot) {
            SetGui.SetButtonDisable(buttonPlus);
            SetGui.SetButtonDisable(buttonMax);
        } else {
            SetGui.SetButtonEnable(buttonPlus);
            SetGui.SetButtonEnable(buttonMax);
        }

        // Minus switches off when no unused slots would remain.
        if (setNum + gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].used_slot == 0) {
            SetGui.SetButtonDisable(buttonMinus);
        } else {
            SetGui.SetButtonEnable(buttonMinus);
        }

        // During the slot-request tutorial step, the step buttons, Max, both close controls and
        // the toggles are locked, leaving buttonRequest as set above.
        if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.SLOT_REQUEST) {
            SetGui.SetButtonDisable(buttonMax);
            SetGui.SetButtonDisable(buttonMax);
            SetGui.SetButtonDisable(buttonMinus);
            SetGui.SetButtonDisable(buttonPlus);
            SetGui.SetButtonDisable(buttonClose);
            for (int i=0; i<3; i++) {
                toggleRequestSub[i].enabled = false;
            }
            buttonCloseFrame.interactable = false;
        }
    }

    /// <summary>
    /// Toggle handler that flips the option at index button, mirrors it into gl and saves it as 1
    /// or 0 under a PlayerPrefs key; any index other than 0 or 1 writes the cargo key.
    /// </summary>
    public void updateSubRequest (int button) {
        checkRequestSub[button] = !checkRequestSub[button];
        gl.CheckSlotRequestSub[button] = checkRequestSub[button];
        if (button == 0) {
            if (gl.CheckSlotRequestSub[button]) {
                PlayerPrefs.SetInt("SLOT_SUB_COUNTER", 1);
            } else {
                PlayerPrefs.SetInt("SLOT_SUB_COUNTER", 0);
            }
        } else if (button == 1) {
            if (gl.CheckSlotRequestSub[button]) {
                PlayerPrefs.SetInt("SLOT_SUB_OFFICE", 1);
            } else {
                PlayerPrefs.SetInt("SLOT_SUB_OFFICE", 0);
            }
        } else {
            if (gl.CheckSlotRequestSub[button]) {
                PlayerPrefs.SetInt("SLOT_SUB_CARGO", 1);
            } else {
                PlayerPrefs.SetInt("SLOT_SUB_CARGO", 0);
            }
        }
    }

    /// <summary>
    /// Fills the static labels from the requestslot_ language table; returns early when gl is null.
    /// </summary>
    public void updateText () {
        if (gl == null) {
            return;
        }
        
        Lang lang1 = new Lang("language", "requestslot_"+gl.Language.ToString());
        
        textTitle.text = lang1.getString("title");

        textRequestSlotText.text = lang1.getString("requestslottext");

        textMessage.text = lang1.getString("message");
        
        textAirportSlotsText.text = lang1.getString("airport_slot");
        textTotalSlotsText.text = lang1.getString("totalslot");
        textMonthlyCostText.text = lang1.getString("totalcost");
    }

    /// <summary>
    /// Counts up from 0 while the OnPlus limits still hold and sets setNum to that count. E.g. 7
    /// free airport slots with none owned or used: values 0 to 6 pass and 7 fails, so setNum
    /// becomes 7. The loop also stops at maxRequestSlot.
    /// </summary>
    public void MaxSlot () {
        int maxSetSlot = 0;
        for (int num1=0; num1<maxRequestSlot; num1++) {
            if (num1 < gl.AirportInfo[gl.SelectedCityforAirport].total_slot - gl.AirportInfo[gl.SelectedCityforAirport].used_slot
            && num1 < maxRequestSlot
            && num1 + gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].used_slot < marginSlot) {
                maxSetSlot += 1;
            } else {
                break;
            }
            // setNum is assigned only after a passing check, so if 0 already fails it keeps its
            // old value.
            setNum = maxSetSlot;
        }
        gl.PlaySound_ClickButton();
        updateView();
    }

    /// <summary>
    /// Refuses with a message box once owned slots reach total_slot times maxOwnedPerInAirport,
    /// truncated to int; otherwise applies the request.
    /// </summary>
    public void RequestSlot () {
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot >= (int)(gl.AirportInfo[gl.SelectedCityforAirport].total_slot * maxOwnedPerInAirport)) {
            showMessageBox (2,215);

        } else {
            response(REQUEST.REQUEST_SLOT);
        }
    }

    public void Close (){
        gl.PlaySound_ClosingPage();
        gl.IsAirportSubView = false;

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Adds setNum to the company's owned slots and the airport's used slots, and marks the company
    /// present in the city through UserCity.exist.
    /// </summary>
    void response(REQUEST request_idx) {
        if (request_idx == REQUEST.REQUEST_SLOT) {
            gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot += setNum;
            gl.AirportInfo[gl.SelectedCityforAirport].used_slot += setNum;
            gl.UserCity[gl.CompanyIndex, gl.SelectedCityforAirport].exist = 1;

            UpdateMoneyView();

            // Ticked add-ons apply only when the frame was shown, each setting one unit; counters
            // and offices start at zero usage.
            if (imageRequestSubFrame.activeSelf) {
                if (gl.CheckSlotRequestSub[0]) {
                    gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter = 1;
                    gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].counter_usage = 0;
                }
                if (gl.CheckSlotRequestSub[1]) {
                    gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office = 1;
                    gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].office_usage = 0;
                }
                if (gl.CheckSlotRequestSub[2]) {
                    gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].warehouse = 1;
                }
            }

            // Moves the tutorial past the slot step.
            if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.SLOT_REQUEST) {
                gl.TutorialIdx++;

                SceneLoader.tutorialMgr.Next();
            }

            if (gl.IsAirportView) {
                _AirportUIManager.updateTotalView();
            }

            if (g.make_route_vc != null) {
                g.make_route_vc.UpdateView();
            }

            // City labels and any open city panel are refreshed for the new presence. Close then
            // plays the sound, clears the sub-view flag and destroys the popup.
            SceneLoader.Cmgr.SetCityLabel();
            if (gl.CityInfoOn && gl.SelectedCity >= 0) {
                SceneLoader.Pmgr.UpdateCityInfo (gl.SelectedCity);
            }

            Close();
        }
    }
}
