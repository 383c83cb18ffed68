/*
 * Runs the credit store: it shows two cash packages, checks the game server version, attaches the
 * Android store component, and takes a purchase through server recording and receipt verification
 * before adding cash. The store component sends its callbacks to this same GameObject by method
 * name, and the buy buttons stay disabled until prices arrive. The buttons also drive
 * gl.IsInAppPurchase, which is true whenever they are disabled. The server reply handlers go from
 * state to state by request index, and a version check that fails on the first address is retried
 * once on a second one.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class InApp : NetworkObject
{
    public Text textTitle;
    public Text[] textCost;
    public Text[] textCostText;
    public Text[] textCash;
    public Button[] buttonBuys;

    private GameObject local_connecting_vc;
    private int[] cash_num;

    private int verify_cnt;
    private int chk_iap_idx;
    private string receipt;
    private string signature;
    private string signed_data;
    private string payload;

    private Lang lang;

    private const int item_num = 2;

    private enum REQUEST
    {
        CHECK_SERVER_0,
        CHECK_SERVER_1,
        SAVE_TRY_TO_BUY,
        VERIFY_RECEIPT
    }

    protected override void Awake()
    {
        base.Awake();
        // The GameObject is renamed so iOSInApp.GetInstance can find it by this name.
        gameObject.name = "InAppVC";
    }

	void Start()
    {
        cash_num = new int[item_num];
        // Package i credits cash_num[i] to the company's cash and value once verification
        // succeeds.
        cash_num[0] = 200000;
        cash_num[1] = 600000;

        lang = new Lang("language", "inapp_" + gl.Language.ToString());
        textTitle.text = lang.getString("store");
        for (int i = 0; i < textCostText.Length; i++)
        {
            textCostText[i].text = lang.getString("cost");
        }
        for (int i = 0; i < textCost.Length; i++)
        {
            textCost[i].text = string.Empty;
        }
        
		updateView();
        enableBuyButton(false);

        // The Android activity reports back through NetworkState with "0" for no connection; any
        // other value starts the version check.
        AndroidManager.curActivity.Call("javaNetworkState", 1);
	}

    void OnDestroy()
    {
        gl.IsInAppPurchase = false;
    }

    private void updateView()
    {
        for (int i = 0; i < item_num; i++)
        {
            textCash[i].text = string.Format("$ {0}K", Currency.currency(cash_num[i]));
        }
    }

    private void enableBuyButton(bool enable)
    {
        if (enable)
        {
            for (int i = 0; i < buttonBuys.Length; i++)
            {
                SetGui.SetButtonEnable(buttonBuys[i]);
            }
        }
        else
        {
            for (int i = 0; i < buttonBuys.Length; i++)
            {
                SetGui.SetButtonDisable(buttonBuys[i]);
            }
        }

        // The flag is the opposite of the button state, so it is true from the moment the buttons
        // are disabled until prices arrive, a purchase ends, or the view is destroyed.
        gl.IsInAppPurchase = !enable;
    }

    public void NetworkState(string _state)
    {
        int state = int.Parse(_state);
        if (state == 0)
        {
            closeLocalConnectingVC();
            showMessageBox(2, 80);
        }
        else
        {
            www_timeout = 10;
            RequestToServer("version.php", string.Empty, (int)REQUEST.CHECK_SERVER_0);
        }
    }

    public void localFailedInAppInit()
    {
        closeLocalConnectingVC();
    }

    public void updatePrice(string products)
    {
        closeLocalConnectingVC();

        // The product string must split on "` " into exactly three parts; parts 1 and 2 become the
        // prices of packages 0 and 1, and part 0 is not shown. Any other count leaves the buttons
        // disabled.
        string[] tmpArr = Regex.Split(products, "` ");
        if (tmpArr.Length != 3)
        {
            return;
        }
        for (int i = 0; i < item_num; i++)
        {
            textCost[i].text = tmpArr[i + 1];
        }
        enableBuyButton(true);
    }

    public void localTimerFired()
    {
        closeLocalConnectingVC();

        string error = "Sorry. No response from Google in-app server. Please try it later.";
        showMessageBox(2, -1, error, false);
    }

    public void localFailedTransaction()
    {
        closeLocalConnectingVC();
        enableBuyButton(true);
        showDelayMessageBox(1, 84, null, false);
    }

    public void OnPurchased(string receipt)
    {
        this.receipt = receipt;
        saveTryToBuy();
    }

    public void OnPurchased_Android(string data)
    {
        // Android purchase data must split into exactly three parts (signature, signed data,
        // payload), or the purchase is dropped without a message.
        string[] tmpArr = Regex.Split(data, "` ");
        if (tmpArr.Length != 3)
        {
            return;
        }

        signature = tmpArr[0];
        signed_data = tmpArr[1];
        payload = tmpArr[2];
        
        saveTryToBuy();
    }

    private void saveTryToBuy()
    {
        // The server-side attempt record holds the package index and this os value; verify_cnt is
        // reset here so each attempt starts with its full set of verification retries.
        int os = 1;

        www_timeout = 10;
        verify_cnt = 0;
        string send_data = string.Format("{0}` {1}", chk_iap_idx, os);
        RequestToServer("in_app/save_try_to_buy.php", send_data, (int)REQUEST.SAVE_TRY_TO_BUY);
    }

    private void verifyReceipt()
    {
        www_timeout = 15;
        string send_data = string.Format("{0}` {1}` {2}", signature, signed_data, payload);
        RequestToServer("in_app/verify_receipt_android.php", send_data, (int)REQUEST.VERIFY_RECEIPT);
    }

    public void OnBuyCredit(int item)
    {
        gl.PlaySound_CreditPurchase();

        chk_iap_idx = item;
        loadLocalConnectingVC();
        enableBuyButton(false);

        // RequireReceiver reports an error if no component on this GameObject, such as
        // AndroidInApp, has a BuyItem method.
        gameObject.SendMessage("BuyItem", item, SendMessageOptions.RequireReceiver);
    }

    public void OnClose()
    {
        gl.PlaySound_ClosingPage();

        Destroy(gameObject);
    }

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);

        // Message 214 is the one shown when recording the attempt fails; Yes retries that step and
        // No gives the buttons back.
        if (message_index == 214)//query failed
        {
            loadLocalConnectingVC();
            saveTryToBuy();
        }
    }

    protected override void closeMessageNo(int message_index)
    {
        base.closeMessageNo(message_index);

        if (message_index == 214)//query failed
        {
            enableBuyButton(true);
        }
    }

    protected override void ResponseErrorFromServer(string error, int request_idx)
    {
        // A failed version check on the first address switches Global.IP and retries once; if that
        // also fails, the address is switched again and base error handling takes over.
        if (request_idx == (int)REQUEST.CHECK_SERVER_0)
        {
            Global.IP = "http://203.0.113.10:8284/AT5/";
            RequestToServer("version.php", string.Empty, (int)REQUEST.CHECK_SERVER_1);
        }
        else if (request_idx == (int)REQUEST.CHECK_SERVER_1)
        {
            Global.IP = "http://game-server.example:8284/AT5/";
            base.ResponseErrorFromServer(error, request_idx);
        }
        else if(request_idx == (int)REQUEST.SAVE_TRY_TO_BUY)
        {
            showMessageBox(3, 214);
            closeLocalConnectingVC();
        }
        else
        {
            base.ResponseErrorFromServer(error, request_idx);
        }
    }
	
	protected override void ResponseFromServer(string content, int request_idx)
    {
        if(request_idx == (int)REQUEST.CHECK_SERVER_0 || request_idx == (int)REQUEST.CHECK_SERVER_1)
        {
            // Only an exact match of the expected version string attaches the Android store
            // component, whose Start asks for prices. Any other reply shows a message and leaves
            // buying disabled.
            if (content.Equals("1.0.0"))
            {
                loadLocalConnectingVC();

                gameObject.AddComponent<InAppPlugin.Android.AndroidInApp>();
            }
            else
            {
                showMessageBox(2, 75);
            }
        }
        else if(request_idx == (int)REQUEST.SAVE_TRY_TO_BUY)
        {
            if(content.Equals("save_try_to_buy_ok"))
            {
                verifyReceipt();
            }
            else
            {
                showMessageBox(3, 214);
                closeLocalConnectingVC();
            }
        }
        else if(request_idx == (int)REQUEST.VERIFY_RECEIPT)
        {
            // "0" means the receipt is valid. Any other reply retries verification up to three
            // more times, so four attempts in all, before failing.
            if (content.Equals("0"))
            {
                showDelayMessageBox(1, 82, null, false);
                closeLocalConnectingVC();
                enableBuyButton(true);
                
                gl.CompanyCash[0] += cash_num[chk_iap_idx];
                gl.CompanyValue[0] += cash_num[chk_iap_idx];
                UpdateMoneyView();
                // The game is saved right after the cash is credited.
                GameSlotManager.SaveGameSlot(5);
            }
            else
            {
                if (verify_cnt < 3)
                {
                    verify_cnt++;
                    verifyReceipt();
                }
                else
                {
                    showDelayMessageBox(2, 85, null, false);
                    closeLocalConnectingVC();
                    enableBuyButton(true);
                }
            }
        }
    }

    private void loadLocalConnectingVC()
    {
        // At most one connecting overlay exists, so repeated calls do not stack overlays.
        if(local_connecting_vc == null)
        {
            local_connecting_vc = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ConnectingVC"));
        }
    }

    private void closeLocalConnectingVC()
    {
        if(local_connecting_vc != null)
        {
            Destroy(local_connecting_vc);
            local_connecting_vc = null;
        }
    }
}
