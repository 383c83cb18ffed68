using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message box (prefab Prefabs/Misc/MessageBoxVC) that BaseObject opens: its text, OK for an
/// info or error box, Yes and No for a question. Only its own buttons answer its owner.
/// </summary>
public class MessageBox : MonoBehaviour
{
    public Text textMessage;
    public Button buttonOK;
    public Button buttonYes;
    public Button buttonNo;

    private BaseObject owner;
    private int type;
    private int message_index;
    private bool change_view;
    private bool typed;

    public void Init(BaseObject owner, int type, int message_index, string text, bool change_view, bool typed)
    {
        this.owner = owner;
        this.type = type;
        this.message_index = message_index;
        this.change_view = change_view;
        this.typed = typed;
        textMessage.text = text;
        bool question = type == (int)BaseObject.MSGTYPE.YESNO;
        buttonOK.gameObject.SetActive(!question);
        buttonYes.gameObject.SetActive(question);
        buttonNo.gameObject.SetActive(question);
    }

    public void OK() { Close(true); }
    public void Yes() { Close(true); }
    public void No() { Close(false); }

    private void Close(bool yes)
    {
        Destroy(gameObject);
        if (owner != null)
        {
            owner.OnMessageBoxClosed(type, message_index, yes, change_view, typed);
        }
    }
}
