/*
 * Start fills the labels from the user_infomation language table, then draws the account lines and
 * buttons through updateView, which can be called again to refresh them. While enabled, the view
 * is registered with the main game view under its instance id. OnDisable takes it off again, and
 * it also runs when OnClose destroys the object. Each button plays a sound and instantiates its
 * prefab.
 */
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The user information of the main screen (prefab SubView/Option/UserInfomationVC): the account
/// of this device (nickname, id, channel), its company, and from it the account views: the
/// transfer code (CodeDownload), the account copy (CopyAccount), the mail (MessageVC) and, in an
/// online game, the quests (Quest).
/// </summary>
public class UserInfomationVC : BaseObject
{
    public Text textTitle;
    public Text textNickname;
    public Text textUserID;
    public Text textChannel;
    public Text textCompany;
    public Button buttonCode;
    public Button buttonCopyAccount;
    public Button buttonMail;
    public Button buttonQuest;
    public Image imageNewMail;
    public Image imageNewQuest;

    private Lang lang_mgr;

    /// <summary>
    /// lang_mgr is set here before updateView uses it, so a call to updateView before Start would
    /// throw on the null table.
    /// </summary>
    void Start()
    {
        lang_mgr = new Lang("language", "user_infomation_" + gl.Language);
        textTitle.text = lang_mgr.getString("title");
        buttonCode.GetComponentInChildren<Text>().text = lang_mgr.getString("code");
        buttonCopyAccount.GetComponentInChildren<Text>().text = lang_mgr.getString("copy_account");
        buttonMail.GetComponentInChildren<Text>().text = lang_mgr.getString("mail");
        buttonQuest.GetComponentInChildren<Text>().text = lang_mgr.getString("quest");
        updateView();
    }

    void OnEnable()
    {
        if (g.game_main_vc != null)
        {
            // This step is skipped when there is no main game view, so the panel then opens
            // without being registered.
            g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 0);
        }
    }

    void OnDisable()
    {
        if (g.game_main_vc != null)
        {
            g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
        }
    }

    /// <summary>The account views need an account on this device; the quests, an online game.</summary>
    public void updateView()
    {
        // PlayerPrefs gives an empty string for a missing key, so an absent id is treated like any
        // id that is not ten characters long: it shows "-" and leaves the code and mail buttons
        // disabled.
        string user_id = PlayerPrefs.GetString("CHECK_USER_ID");
        bool online = !string.IsNullOrEmpty(gl.Nickname);
        textNickname.text = string.Format(lang_mgr.getString("nickname"), online ? gl.Nickname : "-");
        textUserID.text = string.Format(lang_mgr.getString("user_id"), user_id.Length == 10 ? user_id : "-");
        textChannel.text = string.Format(lang_mgr.getString("channel"), online ? PlayerPrefs.GetInt("SAVE_CH").ToString() : "-");
        textCompany.text = string.Format(lang_mgr.getString("company"), gl.CompanyName[0]);
        SetGui.SetButton(buttonCode, user_id.Length == 10);
        SetGui.SetButton(buttonMail, user_id.Length == 10);
        SetGui.SetButton(buttonQuest, online);
        imageNewMail.enabled = gl.IsNewMail;
        // The quest mark stays hidden in an offline game even when a completed quest is flagged.
        imageNewQuest.enabled = online && gl.IsNewQuestComplete;
    }

    public void OnCode()
    {
        gl.PlaySound_OpeningPage();
        Instantiate(Resources.Load<GameObject>("SubView/Title/CodeDownloadVC"));
    }

    public void OnCopyAccount()
    {
        gl.PlaySound_OpeningPage();
        Instantiate(Resources.Load<GameObject>("SubView/Title/CopyAccountVC"));
    }

    public void OnMail()
    {
        gl.PlaySound_OpeningPage();
        Instantiate(Resources.Load<GameObject>("SubView/Message/MessageVC"));
    }

    public void OnQuest()
    {
        gl.PlaySound_OpeningPage();
        Instantiate(Resources.Load<GameObject>("SubView/QuestVC"));
    }

    public void OnClose()
    {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }
}
