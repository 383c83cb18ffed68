/*
 * Shows the server's channel list ten per page and lets the player join one. Start asks the server
 * for channel data, ResponseFromServer parses the reply into channel_info and total_channel, and
 * updateView draws the current page. Clicking a channel opens a confirmation, or a notice if it is
 * a star channel the user lacks stars for. Confirming sends a select request; on success the
 * channel number is saved in PlayerPrefs and an inform message is shown. ChangeViewByMessageClose
 * then loads the RegisterCompany scene.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectChannel : NetworkObject
{
    /// <summary>
    /// Ids passed to RequestToServer and received back in ResponseFromServer to tell the two
    /// replies apart.
    /// </summary>
    private enum REQUEST { CHANNEL_INFO, SELECT_CHANNEL };

    private Etc.Classes.Lang.Lang lang_mgr;

    public GameObject ConfirmVC;
    public GameObject buttonBack;
    public Button buttonPrevious;
    public Button buttonNext;
    public Button[] buttonChannel;
    public Image[] imageStar;
    public Text[] textChannel;
    public Text[] textDateText;
    public Text[] textUserNumText;
    public Text[] textDate;
    public Text[] textUserNum;
    public Text textTitle;
    public Text textConfirmText;
    public Text textSelectedChannel;
    public Text textSelectedDateText;
    public Text textSelectedUserNumText;
    public Text textSelectedDate;
    public Text textSelectedUserNum;
    public Text textConfirm;
    public Text textConfirmOk;
    public Text textConfirmCancel;
    public GameObject[] objIndicator;
    public Image[] imageIndicator;
    public Sprite[] spriteIndicator;

    /// <summary>
    /// Capacity of channel_info; channels beyond it are never stored or shown.
    /// </summary>
    private const int MaxChannelShowNum = 200;

    /// <summary>
    /// Index into channel_info of the channel opened in the confirm view, not the channel number;
    /// -1 until one is clicked.
    /// </summary>
    private int channel_idx = -1;
    private int channel_page_idx;
    private int total_channel;
    /// <summary>
    /// Star count from the server reply, compared against 10 before a star channel can be opened.
    /// </summary>
    private int user_star;
    private channel[] channel_info;

    // Use this for initialization
    void Start() {

        // Every slot is allocated up front so parsing can write fields into it directly.
        channel_info = new channel[MaxChannelShowNum];
        for (int i = 0; i < MaxChannelShowNum; i++) {
            channel_info[i] = new channel();
        }

        lang_mgr = new Etc.Classes.Lang.Lang("language", $"select_channel_{gl.Language}");
        textTitle.text = lang_mgr.getString("select_channel");
        textConfirm.text = lang_mgr.getString("confirm");
        textConfirmOk.text = lang_mgr.getString("ok");
        textConfirmCancel.text = lang_mgr.getString("cancel");

        for (int i = 0; i < textDateText.Length; i++) {
            textDateText[i].text = lang_mgr.getString("date");
            textUserNumText[i].text = lang_mgr.getString("users");
        }
        textConfirmText.text = lang_mgr.getString("channel");
        textSelectedDateText.text = lang_mgr.getString("date");
        textSelectedUserNumText.text = lang_mgr.getString("users");

        for (int i = 0; i < buttonChannel.Length; i++) {
            buttonChannel[i].gameObject.SetActive(false);
        }

        // User id and password are sent as two fields separated by "` ", the same separator the
        // replies are split on.
        string data_info = gl.UserID + "` " + gl.Passwd;
        if (gl.DeveloperLogin == 1) {
            // Developer logins use a different endpoint; both replies go through the same
            // CHANNEL_INFO parsing.
            RequestToServer("initial_set/channel_info_all.php", data_info, (int)REQUEST.CHANNEL_INFO, 1);
        } else {
            RequestToServer("initial_set/channel_info.php", data_info, (int)REQUEST.CHANNEL_INFO, 1);
        }
    }

    private void updateView() {

        // channel buttons
        for (int i = 0; i < 10; i++) {
            // Slot i on page p shows entry p*10+i; slots past total_channel are hidden.
            if ((i + (channel_page_idx * 10)) < total_channel) {
                if (channel_info[channel_page_idx * 10 + i].star_ch == 0) {
                    imageStar[i].gameObject.SetActive(false);
                } else {
                    imageStar[i].gameObject.SetActive(true);
                }

                buttonChannel[i].gameObject.SetActive(true);
                textChannel[i].text = $"Ch.{channel_info[channel_page_idx * 10 + i].channel_idx}";

                // turn counts months: 25 shows year BASE_YEAR + 2, month 2.
                int real_month = channel_info[channel_page_idx * 10 + i].turn;
                textDate[i].text = $"{(int)Global.Year_Range.BASE_YEAR + (real_month / 12):##}.{(real_month % 12 + 1):##}";
                textUserNum[i].text = channel_info[channel_page_idx * 10 + i].user_num.ToString();
            } else {
                buttonChannel[i].gameObject.SetActive(false);
            }
        }

        // Rounds up, so 23 channels give 3 pages.
        int total_page = (total_channel + (10 - 1)) / 10;
        if (channel_page_idx == 0) {
            SetGui.SetButtonDisable(buttonPrevious);
        } else {
            SetGui.SetButtonEnable(buttonPrevious);
        }

        if (channel_page_idx >= total_page - 1) {
            SetGui.SetButtonDisable(buttonNext);
        } else {
            SetGui.SetButtonEnable(buttonNext);
        }

        // Indicators past the page count are hidden; the rest keep their current active state.
        int cnt = Mathf.Min(total_page, objIndicator.Length);
        for (int i = cnt; i < objIndicator.Length; i++) {
            objIndicator[i].gameObject.SetActive(false);
        }

        // The current page's dot uses the second sprite at 10 by 10, and the others use the first
        // sprite at 8 by 8.
        for (int i = 0; i < imageIndicator.Length; i++) {
            if (i == channel_page_idx) {
                imageIndicator[i].sprite = spriteIndicator[(int)TitleGlobal.Indicator.INDICATOR_2];
                imageIndicator[i].rectTransform.sizeDelta = new Vector2(10, 10);
            } else {
                imageIndicator[i].sprite = spriteIndicator[(int)TitleGlobal.Indicator.INDICATOR_1];
                imageIndicator[i].rectTransform.sizeDelta = new Vector2(8, 8);
            }
        }
    }

    public void OnBack() {
        gl.PlaySound_BackButton();
        // Shared data is reset before returning to Title.
        gl.DataReInit();
        SceneManager.LoadScene("Title");
    }

    public void OnLeftPage() {

        gl.PlaySound_NextButton();

        if (channel_page_idx > 0) {
            channel_page_idx--;
            updateView();
        }
    }

    public void OnRightPage() {

        gl.PlaySound_NextButton();

        if (channel_page_idx <= total_channel / 10) {
            channel_page_idx++;
            updateView();
        }
    }

    public void OnShowChannelInfo(int _channel) {

        gl.PlaySound_OpeningPage();

        // channel info
        channel_idx = channel_page_idx * 10 + _channel;

        // channel_idx converts the clicked slot to an index into channel_info using the current
        // page. Star channels need at least 10 stars; otherwise a notice is shown instead of the
        // confirmation.
        if (channel_info[channel_idx].star_ch == 1 && user_star < 10) {
            showMessageBox((int)TitleGlobal.MESSAGE_INDEX.NOTICE_MESSAGE, (int)TitleGlobal.Notice.MESSAGE_169);
        } else {
            ConfirmVC.SetActive(true);
            textSelectedChannel.text = $"Ch.{channel_info[channel_idx].channel_idx}";

            int real_month = channel_info[channel_idx].turn;
            textSelectedDate.text = $"{(int)Global.Year_Range.BASE_YEAR + (real_month / 12):##}.{(real_month % 12 + 1):##}";
            textSelectedUserNum.text = channel_info[channel_idx].user_num.ToString();
        }
    }

    public void OnConfirmOk() {
        gl.PlaySound_ClickButton();

        // Fields, in order: request id, channel number, user id, password.
        string data_info = $"{Global.GetRequestID()}` {channel_info[channel_idx].channel_idx}` {gl.UserID}` {gl.Passwd}";
        RequestToServer("initial_set/select_channel_1.php", data_info, (int)REQUEST.SELECT_CHANNEL, 1);
    }

    public void OnConfirmCancel() {

        gl.PlaySound_ClosingPage();

        ConfirmVC.SetActive(false);
    }

    protected override void ChangeViewByMessageClose(int message_index) {

        // After the base handling, the scene changes to RegisterCompany whatever message index was
        // closed.
        base.ChangeViewByMessageClose(message_index);

        // Go to next scene
        SceneManager.LoadScene("RegisterCompany");
    }

    protected override void ResponseFromServer(string content, int request_idx) {

        if (request_idx == (int)REQUEST.CHANNEL_INFO) {
            int data_idx = 0;
            // Reply layout: the channel count, then four fields per channel (number, users, turn,
            // star flag), then the user's star count, then the ok marker. Two channels give 2,
            // c,u,t,s, c,u,t,s, stars, ok.
            string[] server_results = Regex.Split(content, "` ");
            if (server_results[server_results.Length - 1].Equals("get_channel_info_ok")) {
                // Counts add to those from earlier replies, so new entries are appended after the
                // ones already held.
                int prev_total_channel = total_channel;
                total_channel += int.Parse(server_results[data_idx++]);

                // Capped so writes stay inside channel_info; data for channels past the cap is
                // left unread, so user_star is read from the field before the marker.
                if (total_channel > MaxChannelShowNum) {
                    total_channel = MaxChannelShowNum;
                }

                for (int i = prev_total_channel; i < total_channel; i++) {
                    channel_info[i].channel_idx = int.Parse(server_results[data_idx++]);
                    channel_info[i].user_num = int.Parse(server_results[data_idx++]);
                    channel_info[i].turn = int.Parse(server_results[data_idx++]);
                    channel_info[i].star_ch = int.Parse(server_results[data_idx++]);
                }

                user_star = int.Parse(server_results[server_results.Length - 2]);

                updateView();
            } else {
                // Any reply without the marker is shown as a network error. A non-numeric field in
                // a marked reply makes int.Parse throw.
                showNetworkErrorMessage(content, false);
            }
        } else if (request_idx == (int)REQUEST.SELECT_CHANNEL) {
            // select channel
            if (content.Equals("channel_sel_ok")) {
                ConfirmVC.SetActive(false);
                // The saved value is the server's channel number, not the list index, and
                // CHECK_ENDING is reset to 0 alongside it.
                int _channel = channel_info[channel_idx].channel_idx;
                PlayerPrefs.SetInt("SAVE_CH", _channel);
                PlayerPrefs.SetInt("CHECK_ENDING", 0);

                showMessageBox((int)TitleGlobal.MESSAGE_INDEX.INFORM_MESSAGE, (int)TitleGlobal.Inform.MESSAGE_87, _channel.ToString(), true);
            } else {
                showNetworkErrorMessage(content, false);
            }
        }
    }

    /// <summary>
    /// Fields for one channel as parsed from the reply; a star_ch of 1 marks a star channel.
    /// </summary>
    private class channel
    {
        public int channel_idx;
        public int user_num;
        public int turn;
        public int star_ch;
    }
}
