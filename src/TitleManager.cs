using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The title screen (scene "Title", object TitleVC): new game, load game, the full-version
/// purchase (shown while the game is the trial) and the account id of the device.
/// </summary>
public class TitleManager : BaseObject
{
    public Button buttonNewGame;
    public Button buttonLoadGame;
    public Button buttonFullVersion;
    public Text textUserID;

    private Lang lang;

    private void Start()
    {
        lang = new Lang("language", "title_" + gl.Language);
        buttonNewGame.GetComponentInChildren<Text>().text = lang.getString("new_game");
        buttonLoadGame.GetComponentInChildren<Text>().text = lang.getString("load_game");
        buttonFullVersion.GetComponentInChildren<Text>(true).text = lang.getString("full_version");
        gl.PlayMusic();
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
    }

    public void loadRegisterNicknameVC(bool visible)
    {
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
