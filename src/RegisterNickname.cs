using System.Text.RegularExpressions;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The nickname registration the title opens when the device has no account: the server makes the
/// account (its 10-character id and password are kept in the player prefs) and the login goes on.
/// With a social sign-in present, its id is sent along to be linked to the new account.
/// </summary>
public class RegisterNickname : NetworkObject
{
    public Text textTitle;
    public Text textDescription;
    public InputField inputNickname;
    public Button buttonOk;
    public Text textOK;
    public Text textCancel;

    private bool link_social;
    private Lang lang_mgr;

    public void Init(bool social)
    {
        link_social = social;
        lang_mgr = new Lang("language", "register_nickname_" + gl.Language);
        textTitle.text = lang_mgr.getString("title");
        textDescription.text = lang_mgr.getString("description");
        textOK.text = lang_mgr.getString("ok");
        textCancel.text = lang_mgr.getString("cancel");
        SetGui.SetButtonDisable(buttonOk);
    }

    public void OnInputEnd()
    {
        // A nickname is 2 to 12 characters.
        int length = inputNickname.text.Trim().Length;
        SetGui.SetButton(buttonOk, length >= 2 && length <= 12);
    }

    public void OnConfirm()
    {
        gl.PlaySound_ClickButton();
        string social_id = link_social ? Global.SocialID : string.Empty;
        RequestToServer("account/register_nickname.php", inputNickname.text.Trim() + "` " + social_id, 0, Message.SHOW_MESSAGE);
    }

    public void OnClose()
    {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        string[] arr = Regex.Split(content, "` ");
        if (arr[arr.Length - 1].Equals("register_nickname_ok"))
        {
            gl.UserID = arr[0];
            gl.Passwd = arr[1];
            PlayerPrefs.SetString("CHECK_USER_ID", gl.UserID);
            PlayerPrefs.SetString("CHECK_USER_PW", gl.Passwd);
            PlayerPrefs.SetInt("CHECK_ENDING", 0);
            PlayerPrefs.Save();

            GameObject title = GameObject.Find("TitleVC");
            if (title != null)
            {
                title.SendMessage("updateView", SendMessageOptions.DontRequireReceiver);
            }
            GameObject.FindWithTag("GameManager").SendMessage("RequestLogin");
            Destroy(gameObject);
        }
        else if (content.Equals("exist_nickname"))
        {
            textDescription.text = lang_mgr.getString("exist_nickname");
            SetGui.SetButtonDisable(buttonOk);
        }
        else
        {
            showNetworkErrorMessage(content, false);
        }
    }
}
