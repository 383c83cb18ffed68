using System.Text.RegularExpressions;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Writes and sends a mail (prefab SubView/Message/SendMessageVC): a new one, a reply
/// (the nickname filled in) or a report to the administrator (the nickname "admin"). A sent mail
/// is kept in the mail view's sent list.</summary>
public class SendMessageVC : NetworkObject
{
    public Text textTitle;
    public Text textToText;
    public Text textMessageText;
    public InputField inputNickname;
    public InputField inputMessage;
    public Button buttonSend;
    public Text textSend;
    public Text textCancel;

    private GameObject parent_vc;
    // [0] the nickname written to, [1] the kind of mail (0 a plain one), as MessageVC gives them.
    private string[] message_info = { string.Empty, "0" };

    protected override void Awake()
    {
        base.Awake();
        Lang lang_mgr = new Lang("language", "send_message_" + gl.Language);
        textTitle.text = lang_mgr.getString("title");
        textToText.text = lang_mgr.getString("to");
        textMessageText.text = lang_mgr.getString("message");
        textSend.text = lang_mgr.getString("send");
        textCancel.text = lang_mgr.getString("cancel");
        SetGui.SetButtonDisable(buttonSend);
    }

    public void SetParentVC(GameObject vc)
    {
        parent_vc = vc;
    }

    public void SetMessageInfo(string[] info)
    {
        message_info = info;
        inputNickname.text = info[0];
        // A reply or a report goes to the nickname it was opened with.
        inputNickname.interactable = info[0].Length == 0;
        OnInputEnd();
    }

    public void OnInputEnd()
    {
        SetGui.SetButton(buttonSend, inputNickname.text.Trim().Length > 0 && inputMessage.text.Trim().Length > 0);
    }

    public void OnSend()
    {
        gl.PlaySound_ClickButton();
        string data = string.Format("{0}` {1}` {2}` {3}` {4}` {5}", inputNickname.text.Trim(), inputMessage.text.Trim(), message_info[1], -1, gl.UserID, gl.Passwd);
        RequestToServer("message/send_message.php", data, 0, Message.SHOW_MESSAGE);
    }

    public void OnClose()
    {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        string[] result = Regex.Split(content, "` ");
        if (result[result.Length - 1].Equals("message_send_ok"))
        {
            if (parent_vc != null)
            {
                parent_vc.GetComponent<MessageVC>().writeSendMessage(new string[] { inputNickname.text.Trim(), inputMessage.text.Trim() });
            }
            Destroy(gameObject);
        }
        else
        {
            showNetworkErrorMessage(content, false);
        }
    }
}
