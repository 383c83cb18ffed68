using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The title screen (scene "Title", object TitleVC): new game, load game, the full-version
/// purchase (shown while the game is the trial), the online game (login through the GameManager),
/// the account copy, the mail of the device's account, and the account id of the device.
/// </summary>
public class TitleManager : BaseObject
{
    public Button buttonNewGame;
    public Button buttonLoadGame;
    public Button buttonFullVersion;
    public Button buttonOnline;
    public Button buttonCopyAccount;
    public Button buttonMail;
    public Text textUserID;

    private Lang lang;

    private void Start()
    {
        lang = new Lang("language", "title_" + gl.Language);
        buttonNewGame.GetComponentInChildren<Text>().text = lang.getString("new_game");
        buttonLoadGame.GetComponentInChildren<Text>().text = lang.getString("load_game");
        buttonFullVersion.GetComponentInChildren<Text>(true).text = lang.getString("full_version");
        buttonOnline.GetComponentInChildren<Text>().text = lang.getString("online");
        buttonCopyAccount.GetComponentInChildren<Text>().text = lang.getString("copy_account");
        buttonMail.GetComponentInChildren<Text>(true).text = lang.getString("mail");
        gl.PlayMusic();
        ShowFullButton(gl.FullVersion == 0);
        updateView();
    }

    public void ShowFullButton(bool visible)
    {
        buttonFullVersion.gameObject.SetActive(visible);
    }

    /// <summary>Shows the account id kept on this device (CopyAccount replaces it).</summary>
    public void updateView()
    {
        string user_id = PlayerPrefs.GetString("CHECK_USER_ID");
        textUserID.text = string.IsNullOrEmpty(user_id) ? string.Empty : "ID : " + user_id;
        buttonMail.gameObject.SetActive(user_id.Length == 10);
    }

    /// <summary>No account on this device (or none the server knows): the nickname registration,
    /// whose result goes on with the login. visible: a social sign-in is there to link.</summary>
    public void loadRegisterNicknameVC(bool visible)
    {
        GameObject vc = Instantiate(Resources.Load<GameObject>("SubView/Title/RegisterNicknameVC"));
        vc.GetComponent<RegisterNickname>().Init(visible);
    }

    /// <summary>The online game: one player on this device, in a world of every city; the
    /// GameManager's login runs the version check, the account and its setup, then the data load.</summary>
    public void OnTouchOnline()
    {
        gl.PlaySound_NextButton();
        gl.PlayerNum = 1;
        gl.TotalPlayerNum = 1;
        for (int i = 0; i < gl.CitySelection.Length; i++)
        {
            gl.CitySelection[i] = 1;
        }
        GameObject.FindWithTag("GameManager").SendMessage("RequestLogin");
    }

    public void OnTouchCopyAccount()
    {
        gl.PlaySound_OpeningPage();
        Instantiate(Resources.Load<GameObject>("SubView/Title/CopyAccountVC"));
    }

    public void OnTouchMail()
    {
        gl.PlaySound_OpeningPage();
        gl.UserID = PlayerPrefs.GetString("CHECK_USER_ID");
        gl.Passwd = PlayerPrefs.GetString("CHECK_USER_PW");
        Instantiate(Resources.Load<GameObject>("SubView/Message/MessageVC"));
    }

    public void OnTouchNewGame()
    {
        gl.PlaySound_NextButton();
        SceneManager.LoadScene("GameSetting");
    }

    public void OnTouchLoadGame()
    {
        gl.PlaySound_OpeningPage();
        gl.SaveLoad = 1;
        Instantiate(Resources.Load<GameObject>("SubView/Misc/SaveLoadVC"));
    }

    public void OnTouchFullVersion()
    {
        gl.PlaySound_ClickButton();
        g.full_ver_mgr.CheckSavedFullVerState(FullVersion.FullVerMgr.CHECK_STATE.PURCHASE_IN_TITLE);
    }
}
