using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the mail view (MessageVC), in its inbox or its sent list: who, when, the text, and the
/// actions a mail of its kind takes (reply, report, delete; accept or decline an alliance or
/// code-share request, view the route it is about). The row is named after its item, as
/// MessageVC.OnCopyMessage reads it from the long-pressed text.
/// </summary>
public class MessageUnit : ScrollViewUnit
{
    public Text textNickname;
    public Text textCompany;
    public Text textTime;
    public Text textMessage;
    public Text textKind;
    public Button buttonReply;
    public Button buttonReport;
    public Button buttonDelete;
    public Button buttonAccept;
    public Button buttonDecline;
    public Button buttonCheckRoute;

    private MessageVC vc;
    private bool sent;

    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);
        vc = (MessageVC)_unit_controller;
        sent = transform.parent == vc.scrollViewSend.rectTrScrollLayer;
    }

    private void setLabels()
    {
        buttonReply.GetComponentInChildren<Text>(true).text = vc.LangMgr.getString("reply");
        buttonReport.GetComponentInChildren<Text>(true).text = vc.LangMgr.getString("report");
        buttonDelete.GetComponentInChildren<Text>(true).text = vc.LangMgr.getString("delete");
        buttonAccept.GetComponentInChildren<Text>(true).text = vc.LangMgr.getString("accept");
        buttonDecline.GetComponentInChildren<Text>(true).text = vc.LangMgr.getString("decline");
        buttonCheckRoute.GetComponentInChildren<Text>(true).text = vc.LangMgr.getString("check_route");
    }

    public override void UpdateUnit(int main_idx)
    {
        this.main_idx = main_idx;
        gameObject.name = main_idx.ToString();
        setLabels();
        if (sent)
        {
            MessageVC.snd_message_unit unit = vc.snd_message_list[main_idx];
            textNickname.text = unit.user_nickname;
            textCompany.text = string.Empty;
            textTime.text = string.Empty;
            textMessage.text = unit.message;
            textKind.text = string.Empty;
            buttonReport.gameObject.SetActive(false);
            buttonAccept.gameObject.SetActive(false);
            buttonDecline.gameObject.SetActive(false);
            buttonCheckRoute.gameObject.SetActive(false);
            return;
        }

        MessageVC.rcv_message_unit msg = vc.rcv_message_list[main_idx];
        int kind = msg.message_codeshare;
        textNickname.text = vc.IsAdmin ? string.Format("{0} ({1})", msg.user_nickname, msg.from_userid) : msg.user_nickname;
        textCompany.text = msg.from_companyname;
        textTime.text = vc.LongToDateTime(msg.receive_time).ToString("yyyy.MM.dd HH:mm");
        textMessage.text = msg.message;
        textKind.text = kind == MessageVC.AL_MSG_REQUEST_CODE_SHARE ? vc.LangMgr.getString("code_share_request")
            : kind == MessageVC.AL_MSG_ACCEPT_CODE_SHARE ? vc.LangMgr.getString("code_share_accepted")
            : kind == MessageVC.AL_MSG_DENY_CODE_SHARE ? vc.LangMgr.getString("code_share_declined")
            : kind == MessageVC.AL_MSG_JOIN_ALLIANCE ? vc.LangMgr.getString("alliance_request") : string.Empty;
        // A plain mail can be answered and reported once (a reported one is marked -2); a request
        // is accepted or declined, and an answer to one is taken note of.
        buttonReply.gameObject.SetActive(kind == 0);
        buttonReport.gameObject.SetActive(kind == 0 && msg.from_route_idx != -2);
        buttonAccept.gameObject.SetActive(kind >= MessageVC.AL_MSG_REQUEST_CODE_SHARE);
        buttonDecline.gameObject.SetActive(kind == MessageVC.AL_MSG_REQUEST_CODE_SHARE || kind == MessageVC.AL_MSG_JOIN_ALLIANCE);
        buttonCheckRoute.gameObject.SetActive(kind == MessageVC.AL_MSG_REQUEST_CODE_SHARE);
    }

    public void Reply() { vc.reply(main_idx); }
    public void Report() { vc.report(main_idx); }
    public void Delete() { vc.delete(main_idx); }
    public void Accept() { vc.confirmAllianceMessage(main_idx); }
    public void Decline() { vc.cancelAllianceMessage(main_idx); }
    public void CheckRoute() { vc.checkRoute(main_idx); }
}
