/*
 * Views derive from this class to reach Global and to open message boxes. Every showMessageBox and
 * showDelayMessageBox overload ends in openMessageBox, which builds the text and creates the box
 * with this object as its owner. When the box closes, it calls OnMessageBoxClosed, which sends the
 * answer to either the int hooks or the MESSAGE_T hooks, depending on the typed flag. A subclass
 * must therefore override the hook set that matches the overload it used to open the box.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the game's views: the Global reference and the message box (1 info, 2 error/notice,
/// 3 yes-no). The box's own buttons call back the hooks below: Yes and No on a yes-no box, and
/// ChangeViewByMessageClose on close when the caller asked for it.
/// </summary>
public class BaseObject : MonoBehaviour
{
    /// <summary>
    /// The int type argument uses these same numbers, and only YESNO changes what happens when the
    /// box closes.
    /// </summary>
    public enum MSGTYPE { INFO = 1, NOTICE = 2, YESNO = 3 }

    protected Global gl;

    /// <summary>
    /// A subclass that overrides Awake without calling base leaves gl null, and when no object
    /// carries the Global tag, gl also stays null.
    /// </summary>
    protected virtual void Awake()
    {
        GameObject global = GameObject.FindWithTag("Global");
        if (global != null)
        {
            gl = global.GetComponent<Global>();
        }
    }

    // ---- message box -------------------------------------------------------------------
    public void showMessageBox(int type, int message_index)
    {
        showMessageBox(type, message_index, null, false);
    }

    public void showMessageBox(int type, int message_index, string message_add)
    {
        showMessageBox(type, message_index, message_add, false);
    }

    public void showMessageBox(int type, int message_index, string message_add, bool change_view)
    {
        openMessageBox(type, message_index, message_add, change_view, false);
    }

    /// <summary>
    /// This overload and the next two cast the enum to int and open an untyped box, so the answer
    /// reaches the int hooks, not the MESSAGE_T ones.
    /// </summary>
    public void showMessageBox(USER_MESSGE_TYPE type, int message_index, string message_add = null, bool change_view = false)
    {
        showMessageBox((int)type, message_index, message_add, change_view);
    }

    public void showMessageBox(MessageState type, int message_index, string message_add = null, bool change_view = false)
    {
        showMessageBox((int)type, message_index, message_add, change_view);
    }

    public void showMessageBox(MESSAGE_TYPE type, int message_index, string message_add = null, bool change_view = false)
    {
        showMessageBox((int)type, message_index, message_add, change_view);
    }

    public void showMessageBox(MESSAGE_TYPE type, MESSAGE_T message_index, string message_add = null, bool change_view = false)
    {
        // This is the only immediate overload that passes typed true, so the box's answer comes
        // back through the MESSAGE_T hooks.
        openMessageBox((int)type, (int)message_index, message_add, change_view, true);
    }

    public void showDelayMessageBox(int type, int message_index, string message_add = null, bool change_view = false)
    {
        StartCoroutine(delayMessageBox(type, message_index, message_add, change_view, false));
    }

    public void showDelayMessageBox(MessageState type, int message_index, string message_add = null, bool change_view = false)
    {
        showDelayMessageBox((int)type, message_index, message_add, change_view);
    }

    public void showDelayMessageBox(MESSAGE_TYPE type, MESSAGE_T message_index, string message_add = null, bool change_view = false)
    {
        StartCoroutine(delayMessageBox((int)type, (int)message_index, message_add, change_view, true));
    }

    /// <summary>
    /// The typed flag is carried through the wait, so a delayed box calls the same hooks as an
    /// immediate box opened the same way.
    /// </summary>
    private IEnumerator delayMessageBox(int type, int message_index, string message_add, bool change_view, bool typed)
    {
        // The box opens once the view that asked for it has settled, a moment later.
        yield return new WaitForSeconds(Global.DelayInitSeconds);
        openMessageBox(type, message_index, message_add, change_view, typed);
    }

    private void openMessageBox(int type, int message_index, string message_add, bool change_view, bool typed)
    {
        string text = message_add ?? string.Empty;
        // Falls back to g.gl when Awake found no tagged Global object.
        Global global = gl != null ? gl : g.gl;
        // When the index is negative or out of range, or no Global is found, the box shows
        // message_add alone, or an empty string if that is null.
        if (message_index >= 0 && global != null && message_index < global.MessageContent.Length)
        {
            string content = global.MessageContent[message_index] ?? string.Empty;
            if (message_add == null)
            {
                text = content;
            }
            else if (content.Contains("{0}"))
            {
                // For example, the content "Pay {0}?" with the add "$5" gives "Pay $5?", while
                // content without {0} gets the add appended after a space.
                text = string.Format(content, message_add);
            }
            else
            {
                text = content + " " + message_add;
            }
        }
        GameObject box = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/MessageBoxVC"));
        // Passing this as the owner is what lets the box call OnMessageBoxClosed on this view
        // later.
        box.GetComponent<MessageBox>().Init(this, type, message_index, text, change_view, typed);
    }

    /// <summary>Called by the message box when it closes; only the box calls it.</summary>
    public void OnMessageBoxClosed(int type, int message_index, bool yes, bool change_view, bool typed)
    {
        // INFO and NOTICE boxes skip the yes and no hooks and go straight to the change_view
        // check.
        if (type == (int)MSGTYPE.YESNO)
        {
            if (yes)
            {
                if (typed) closeMessageYes((MESSAGE_T)message_index); else closeMessageYes(message_index);
            }
            else
            {
                if (typed) closeMessageNo((MESSAGE_T)message_index); else closeMessageNo(message_index);
            }
        }
        // The view change runs after the yes or no hook and whatever the answer was.
        if (change_view)
        {
            if (typed) ChangeViewByMessageClose((MESSAGE_T)message_index); else ChangeViewByMessageClose(message_index);
        }
    }

    /// <summary>
    /// The defaults are empty, so a subclass overrides only the hooks it needs, and any hook it
    /// leaves alone does nothing.
    /// </summary>
    protected virtual void closeMessageYes(int message_index) { }
    protected virtual void closeMessageNo(int message_index) { }
    protected virtual void ChangeViewByMessageClose(int message_index) { }
    protected virtual void closeMessageYes(MESSAGE_T message_index) { }
    protected virtual void closeMessageNo(MESSAGE_T message_index) { }
    protected virtual void ChangeViewByMessageClose(MESSAGE_T message_index) { }

    /// <summary>Opens the in-app cash store over this view.</summary>
    protected void LoadInAppVC()
    {
        Instantiate(Resources.Load<GameObject>("SubView/Misc/InAppVC"));
    }

    /// <summary>Shows the company's cash on the money bar of the main screen, when it is open.</summary>
    public void UpdateMoneyView()
    {
        // MoneyVCmgr is null when the main screen's money bar is not loaded, and then nothing is
        // updated.
        if (SceneLoader.MoneyVCmgr != null)
        {
            SceneLoader.MoneyVCmgr.UpdateMoneyVC();
        }
    }
}
