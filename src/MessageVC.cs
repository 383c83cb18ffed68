/*
 * Shows a mailbox with a received tab, filled from a server reply, and a sent tab, kept in a local
 * text file, and carries out actions on single messages. Row handlers record the row in
 * selected_message and then either send a request at once or open a confirmation box, whose yes
 * handler closeMessageYes sends the request or edits the sent list. ResponseFromServer matches
 * each reply by its REQUEST index and updates the lists, route data and scroll views. Server data
 * and the sent-message file both join fields with a backquote and a space, and two helpers turn
 * packed numeric timestamps into DateTime values and relative-time labels.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Etc.Classes.Lang;

/// <summary>
/// NetworkObject supplies two callbacks that this class overrides: ResponseFromServer receives the
/// server replies and closeMessageYes receives the confirmations.
/// </summary>
public class MessageVC : NetworkObject 
{
	Lang lang_mgr;

	public ScrollViewController scrollViewReceive;
	public ScrollViewController scrollViewSend;

	public List<rcv_message_unit> rcv_message_list;
	public List<snd_message_unit> snd_message_list;
	/// <summary>
	/// Scratch list that every writeSendMessage call rebuilds: an optional new entry first, then
	/// every entry of snd_message_list, in the order they are written to the file.
	/// </summary>
	List<snd_message_unit> write_message_list;

	public Transform panel_rcv_message;
	public Transform panel_snd_message;

	public Button rcv_Tab;
	public Button snd_Tab;
	public Image messageNewMark;

	Vector2 codeshareBtn_panel_size;

	public Text messageNoRcvMessage;
	public Text messageNoSndMessage;

	public Sprite[] tabImages;

	public RectTransform msgTabPanel;

	public Image imageMask;

	/// <summary>
	/// -1 means no tab has been chosen yet, so the first selectTab call from Start skips the click
	/// sound; 0 is the received tab and 1 the sent tab.
	/// </summary>
	int now_tab = -1;
	/// <summary>
	/// Read and written under Application.persistentDataPath.
	/// </summary>
	string snd_message_fileName = "at5_send_message.txt";

	/// <summary>
	/// Row index into rcv_message_list, or into snd_message_list on the sent tab, set by the row
	/// handlers before a request or a confirmation box; the response and confirmation handlers read
	/// it later, so it has to name the same row when they run.
	/// </summary>
	int selected_message;
	bool is_admin;

	public bool IsAdmin{
		get{
			return is_admin;
		}
	}

	string to_nickname;
	string message;

	const int SECOND = 1;
	const int MINUTE = 60;
	const int HOUR = 3600;
	const int DAY = 86400;

	/// <summary>
	/// Values of rcv_message_unit.message_codeshare that confirmAllianceMessage and
	/// cancelAllianceMessage branch on; any other value, 0 included, gets no action there.
	/// </summary>
	public const int AL_MSG_REQUEST_CODE_SHARE = 2;
	public const int AL_MSG_ACCEPT_CODE_SHARE = 3;
	public const int AL_MSG_DENY_CODE_SHARE = 4;

	public const int AL_MSG_JOIN_ALLIANCE = 5;

	DateTime serverDateTime;
	public DateTime ServerDateTime{
		get{
			return serverDateTime;
		}
	}

	public Lang LangMgr{
		get{
			return lang_mgr;
		}
	}

	/// <summary>
	/// Order matters: initView creates lang_mgr and sets the new-mail mark, initData allocates both
	/// lists and sends the message request, and selectTab(0) then shows the received panel.
	/// </summary>
	void Start()
	{
		// The mask image is turned off only in the Title and CompanyLogo scenes.
		if (SceneManager.GetActiveScene ().name.Equals("Title") || SceneManager.GetActiveScene().name.Equals("CompanyLogo")) {
			imageMask.enabled = false;
		} else {
			imageMask.enabled = true;
		}

        Canvas canvas = GetComponent<Canvas>();
        scrollViewReceive.Init(canvas, this , 10);
        scrollViewSend.Init(canvas, this , 10);

		initView ();
		initData ();

        selectTab(0);

		// if use multiTouch, cannot touch Incoming
		Input.multiTouchEnabled = false;
	}

	/// <summary>
	/// Registers this view's instance id with g.game_main_vc, passing 1, whenever that object
	/// exists; OnDisable hands back the same id.
	/// </summary>
	void OnEnable()
	{
		if (g.game_main_vc != null) {
			g.game_main_vc.addSubViewId (gameObject.GetInstanceID (), 1);
		}
	}

	void OnDisable()
	{
		if (g.game_main_vc != null) {
			g.game_main_vc.subViewClosed (gameObject.GetInstanceID ());
		}
	}

	/// <summary>
	/// Long-press state for Update: before_vec is the touch-down point, temps is the time of
	/// touch-down, distance is the drift so far, and pressed says whether a press is still being
	/// timed.
	/// </summary>
	Vector2 before_vec;
	Vector2 after_vec;
	bool pressed;
	float temps;
	bool click;
	float distance;
	bool longClickDone;
	bool stationary;

	/// <summary>
	/// Detects a long press on a message text. Timing starts only for a single touch that begins
	/// while the selected UI object is named TextMessage. The press is dropped once the finger
	/// drifts 10 pixels or more or lifts, and after more than 0.5 s held in place OnCopyMessage
	/// runs once. A finger held 0.6 s with 4 pixels of drift copies the text; one that slides 12
	/// pixels cancels.
	/// </summary>
	void Update()
	{
		if (Input.touchCount > 0)
		{
			// A second finger stops processing for this frame but does not clear pressed.
			if (Input.touchCount > 1)
			{
				return;
			}
			if (!pressed)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					if (EventSystem.current.currentSelectedGameObject == null) {
						return;
					}
					if (!EventSystem.current.currentSelectedGameObject.name.Equals("TextMessage")) {
						return;
					}
					before_vec = after_vec = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
					distance = 0;
					temps = Time.time;
					pressed = true;
				}
			}
			// distance is measured from the touch-down point, not from the last frame, so slow
			// drift adds up.
			if (pressed)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					after_vec = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
					distance = Vector2.Distance(before_vec, after_vec);
				}
			}
			if (pressed && distance >= 10)
			{
				pressed = false;
			}

			if (pressed && Time.time - temps > 0.5f)
			{
				Debug.Log("LONG!!!!!");
				OnCopyMessage();
				// Cleared so that the same hold does not copy again on every frame.
				pressed = false;
			}
		} else{
			// Lifting every finger ends any press being timed.
			pressed = false;
		}
	}

	/// <summary>
	/// lang_mgr loads the messagevc table for gl.Language, and both empty-list labels take its
	/// nomessage string.
	/// </summary>
	void initView()
	{
		lang_mgr = new Lang ("language", "messagevc_" + gl.Language);

		messageNoRcvMessage.text = lang_mgr.getString("nomessage");
		messageNoSndMessage.text = lang_mgr.getString("nomessage");

		messageNewMark.enabled = gl.IsNewMail;
	}

	void initData()
	{
		rcv_message_list = new List<rcv_message_unit>();
		snd_message_list = new List<snd_message_unit>();

		RequestMessageData();
	}

	/// <summary>
	/// Only the visible tab's empty label is updated; an empty received list also clears
	/// gl.IsNewMail and hides the new-mail mark.
	/// </summary>
	void updateView()
	{
		if (now_tab == 0) {
			if (rcv_message_list.Count == 0) {
				messageNoRcvMessage.gameObject.SetActive(true);
				gl.IsNewMail = false;
				messageNewMark.enabled = false;
			} else {
				messageNoRcvMessage.gameObject.SetActive(false);
			}
		} else if (now_tab == 1) {
			messageNoSndMessage.gameObject.SetActive(snd_message_list.Count == 0);
		}
	}

	/// <summary>
	/// Returns the identity order for the tab's list, so three received messages give {0, 1, 2}.
	/// Tab 0 uses the received list and any other value the sent list; an empty list gives an empty
	/// array.
	/// </summary>
	int[] getOrder(int tab)
	{
		int[] reqOrder;
		if (tab == 0) {
			reqOrder = new int[rcv_message_list.Count] ;
		}else{
			reqOrder = new int[snd_message_list.Count] ;
		}
		for(int i =0; i< reqOrder.Length;i++){
			reqOrder[i] = i;
		}
		return reqOrder;
	}

	/// <summary>
	/// Each member's ordinal is the request index passed to RequestToServer and matched in
	/// ResponseFromServer; the literal 1 used for follow-up removals equals REMOVE_MESSAGE.
	/// </summary>
	enum REQUEST
	{
		GET_MESSAGE,
		REMOVE_MESSAGE,
		REMOVE_MESSAGE_ALL,
		REPORT_MESSAGE,
		APPROVE_ALLIANCE_MEMBER,	
		DENY_ALLIANCE_MEMBER,
		ACCEPT_CODESHARE,
		DENY_CODESHARE,
		ACCEPT_CODESHARE_RECEIVE,		
	};

	/// <summary>
	/// Sends gl.UserID and gl.Passwd joined by the backquote separator; the reply comes back to
	/// ResponseFromServer as GET_MESSAGE.
	/// </summary>
	public void RequestMessageData()
	{
		string data = gl.UserID + "` " + gl.Passwd;
		RequestToServer("message/get_message_1.php", data, (int)REQUEST.GET_MESSAGE);
	}

	/// <summary>
	/// Replies that carry data are split on the backquote separator. Success is recognised by a
	/// fixed token, either the whole reply or its last field, and any other reply goes to
	/// showNetworkErrorMessage. Handlers that act on one message use selected_message. Several
	/// error replies also send remove_message with index 1, so the message is dropped locally once
	/// that removal succeeds.
	/// </summary>
	protected override void ResponseFromServer(string content, int request_idx)
	{
        if (request_idx == (int)REQUEST.GET_MESSAGE) {
			int index = 0;
			rcv_message_unit rcv_msg_item;

			// The reply is the admin flag, the count, then 11 fields per message (13 for admins,
			// who also get from_userid first and user_in_app_num after user_ch), then
			// load_message_ok. With flag 0 and count 2, the first message fills fields 2 to 12 and
			// the second 13 to 23.
			string[] rcv_msg = Regex.Split (content, "` ");

			if(rcv_msg[rcv_msg.Length-1].Equals("load_message_ok")){
                is_admin = (int.Parse(rcv_msg [index++]) == 1);

				// count is parsed once when the loop starts, and entries are appended to the list
				// that initData created.
				for (int count = int.Parse(rcv_msg[index++]), i = 0; i < count; i++) {
					rcv_msg_item = new rcv_message_unit ();
					if (is_admin) {
						rcv_msg_item.from_userid = rcv_msg [index++];
                    }
					rcv_msg_item.message_id = int.Parse (rcv_msg [index++]);
					rcv_msg_item.user_nickname = rcv_msg [index++];
					rcv_msg_item.from_companyname = rcv_msg [index++];
					rcv_msg_item.message =  rcv_msg [index++];
					rcv_msg_item.receive_time = long.Parse(rcv_msg [index++]);
					rcv_msg_item.user_server = int.Parse (rcv_msg [index++]);
					rcv_msg_item.message_codeshare = int.Parse (rcv_msg [index++]);
                    rcv_msg_item.from_route_idx = int.Parse (rcv_msg [index++]);
					rcv_msg_item.user_ch = int.Parse (rcv_msg [index++]);
					if (is_admin) {
						rcv_msg_item.user_in_app_num = int.Parse (rcv_msg [index++]);
					}
					rcv_msg_item.from_company_logo_idx = int.Parse(rcv_msg[index++]);
                    rcv_msg_item.from_alliance_id = int.Parse(rcv_msg[index++]);
					// Outside play the codeshare value is stored as 0, which matches no AL_MSG_
					// constant, so the alliance handlers do nothing for this message.
					if (!gl.IsGamePlaying) {
						rcv_msg_item.message_codeshare = 0;
					}
                    rcv_message_list.Add (rcv_msg_item);
				}

				scrollViewReceive.SetItemOrder(getOrder(0));

                // The sent list is loaded from the file only after a successful receive reply.
                readSendMessage();
				updateView();
			} else {
                showNetworkErrorMessage(content, false);
			}
        } else if (request_idx == (int)REQUEST.REMOVE_MESSAGE) {
            // The row is removed locally only after the server confirms; it is the row chosen in
            // delete or in one of the follow-up removals.
            if (content.Equals("remove_message_ok")) {
                rcv_message_list.RemoveAt(selected_message);
                scrollViewReceive.SetItemOrder(getOrder(0));
                updateView();
			} else {
                showNetworkErrorMessage(content, true);
			}
		} else if (request_idx == (int)REQUEST.REMOVE_MESSAGE_ALL) {
			if (content.Equals ("remove_message_all_ok")) {
				rcv_message_list.Clear ();
                scrollViewReceive.SetItemOrder(getOrder(0));
				updateView ();
			} else {
                showNetworkErrorMessage(content, true);
			}
		} else if (request_idx == (int)REQUEST.REPORT_MESSAGE) {
			string[] rpt_result = Regex.Split (content, "` ");
			// On success the row keeps its place and only its from_route_idx changes, so the view
			// is refreshed without rebuilding the order.
			if(rpt_result[rpt_result.Length-1].Equals("message_send_ok")){
				showDelayMessageBox(1, 178);
                rcv_message_list[selected_message].from_route_idx = -2; // no action.
                scrollViewReceive.UpdateScrollView();
			} else {
				showNetworkErrorMessage(content, true);
			}
		} else if (request_idx == (int)REQUEST.APPROVE_ALLIANCE_MEMBER) {
            if (content.Equals("approve_alliance_new_member_ok")) {
                showDelayMessageBox(1, 137);
                removeLocalAllianceMessage();
			} else if (content.Equals("alliance_id_mismatch")) {
                showNetworkErrorMessage(content, true);
                // The alliance id did not match, so the message itself is removed on the server;
                // index 1 sends that reply to the REMOVE_MESSAGE branch.
                string reqData = (rcv_message_list[selected_message].message_id) + "` " + gl.UserID + "` " + gl.Passwd;
                RequestToServer("message/remove_message.php", reqData, 1);
            } else {
                showNetworkErrorMessage(content, true);
            }
        } else if (request_idx == (int)REQUEST.DENY_ALLIANCE_MEMBER) {
            if (content.Equals("approve_alliance_new_member_ok")) {
                showDelayMessageBox(1, 139);
                removeLocalAllianceMessage();
            } else if (content.Equals("alliance_id_mismatch")) {
                showNetworkErrorMessage(content, true);
                string reqData = (rcv_message_list[selected_message].message_id) + "` " + gl.UserID + "` " + gl.Passwd;
                RequestToServer("message/remove_message.php", reqData, 1);
            } else {
                showNetworkErrorMessage(content, true);
            }
        } else if (request_idx == (int)REQUEST.ACCEPT_CODESHARE) {
            string[] acCsResult = Regex.Split(content, "` ");
            // The first reply field is the share index, stored on the route row that
            // getRouteArrayIndex returns for the message's from_route_idx.
            if (acCsResult[acCsResult.Length - 1].Equals("accept_code_share_ok")) {
                int share_idx = int.Parse(acCsResult[0]);
                int cs_index = gl.getRouteArrayIndex (gl.CompanyIndex, rcv_message_list[selected_message].from_route_idx);

                gl.Route[0, cs_index].cs = (int)Global.CODE_SHARE.SHARE_ONLY;
                gl.Route[0, cs_index].cs_user_idx = share_idx;

                showDelayMessageBox(1, 146);
                removeLocalAllianceMessage();
            } else if (content.Equals("wrong_slave_route_info") ||
                       content.Equals("cannot_find_route") ||
                       content.Equals("cannot_deny_codeshare")) {
                showNetworkErrorMessage(content, true);
                string reqData = (rcv_message_list[selected_message].message_id) + "` " + gl.UserID + "` " + gl.Passwd;
                RequestToServer("message/remove_message.php", reqData, 1);
            } else {
                showNetworkErrorMessage(content, true);
            }

        } else if (request_idx == (int)REQUEST.DENY_CODESHARE) {
            if (content.Equals("deny_code_share_ok")) {
                int cs_index = gl.getRouteArrayIndex (gl.CompanyIndex, rcv_message_list[selected_message].from_route_idx);
                
                gl.Route[0, cs_index].cs = (int)Global.CODE_SHARE.NO_SHARE;

                showDelayMessageBox(1, 149);
                removeLocalAllianceMessage();
            } else if (content.Equals("wrong_slave_route_info") ||
                       content.Equals("cannot_find_route") ||
                       content.Equals("cannot_deny_codeshare")) {
                showNetworkErrorMessage(content, true);
                string reqData = (rcv_message_list[selected_message].message_id) + "` " + gl.UserID + "` " + gl.Passwd;
                RequestToServer("message/remove_message.php", reqData, 1);
            } else {
                showNetworkErrorMessage(content, true);
            }
        } else if (request_idx == (int)REQUEST.ACCEPT_CODESHARE_RECEIVE) {
            int index = 0;
            string[] result = Regex.Split(content, "` ");

            // Reply fields in order are schedule, three fares, cabin_service_set and then the ok
            // token; index walks them from 0 to 4.
            if (result[result.Length-1].Equals("accept_code_share_receive_ok")) {
                int route_idx = gl.getRouteArrayIndex (gl.CompanyIndex, rcv_message_list[selected_message].from_route_idx);
                gl.Route [0, route_idx].schedule = int.Parse (result [index++]);
                gl.Route [0, route_idx].fare [0] = int.Parse (result [index++]);
                gl.Route [0, route_idx].fare [1] = int.Parse (result [index++]);
                gl.Route [0, route_idx].fare [2] = int.Parse (result [index++]);
                gl.Route [0, route_idx].cabin_service_set = int.Parse (result [index++]);
                gl.Route [0, route_idx].cs = (int)Global.CODE_SHARE.RECEIVE;

                removeLocalAllianceMessage();
                
                g.game_main_vc.updateValueText ();        
            } else if (content.Equals("cannot_find_route")) {
                showNetworkErrorMessage(content, true);
                string reqData = (rcv_message_list[selected_message].message_id) + "` " + gl.UserID + "` " + gl.Passwd;
                RequestToServer("message/remove_message.php", reqData, 1);
            } else {
                
                showNetworkErrorMessage(content, true);
            }
        }
            
    }

    /// <summary>
    /// Shared success step: drops the selected row, rebuilds the receive order and refreshes the
    /// empty label. selected_message must still point at the handled message.
    /// </summary>
    void removeLocalAllianceMessage()
    {
		rcv_message_list.RemoveAt(selected_message);
		scrollViewReceive.SetItemOrder(getOrder(0));
		updateView();
    }

	/// <summary>
	/// Selecting the current tab does nothing; otherwise both panels are hidden and the chosen one
	/// is shown with its button highlighted. Values other than 0 or 1 leave both panels hidden.
	/// Opening the received tab clears gl.IsNewMail, while the mark itself is left to updateView.
	/// </summary>
	public void selectTab(int changeTab)
	{
		if (now_tab == changeTab) {
			return;
		}

		if (now_tab != -1) {
			gl.PlaySound_ClickButton ();
		}
		now_tab = changeTab;
        panel_rcv_message.gameObject.SetActive(false);
		panel_snd_message.gameObject.SetActive(false);

		switch(now_tab){
		case 0:
			rcv_Tab.GetComponent<LeftSideButton>().select();
			snd_Tab.GetComponent<LeftSideButton>().deselect();
			gl.IsNewMail = false;
            panel_rcv_message.gameObject.SetActive(true);
			break;
		case 1:
			rcv_Tab.GetComponent<LeftSideButton>().deselect();
			snd_Tab.GetComponent<LeftSideButton>().select();
			panel_snd_message.gameObject.SetActive(true);
			break;
		}
		updateView ();
	}

	/// <summary>
	/// The row index comes from the name of the pressed object's grandparent, so a grandparent
	/// named "3" copies entry 3 of the current tab's list; a name that is not a number makes
	/// Int32.Parse throw.
	/// </summary>
	public void OnCopyMessage()
	{
		gl.PlaySound_ClickButton ();
		GameObject btn = EventSystem.current.currentSelectedGameObject;
		int index = -1;
		string str = string.Empty;
		if (now_tab == 0) {
			index = Int32.Parse(btn.transform.parent.parent.gameObject.name);
			str = rcv_message_list[index].message;
		} else if (now_tab == 1){
			index = Int32.Parse(btn.transform.parent.parent.gameObject.name);
			str = snd_message_list[index].message;
		}

		copyMessage(str);
	}

	void copyMessage(string str)
	{
		ClipboardManager.clipboard = str;
	}

	/// <summary>
	/// Opens the compose view with the row's user_nickname taken from the list of the current tab.
	/// </summary>
	public void reply(int idx)
	{
		gl.PlaySound_OpeningPage();

		string nickName = string.Empty;

		if (now_tab == 0) {
			nickName = rcv_message_list[idx].user_nickname;
		} else if (now_tab == 1){
			nickName = snd_message_list[idx].user_nickname;
		}
		OnSendMessageVC (nickName);
	}

	/// <summary>
	/// Only stores the row and asks for confirmation with box 177; reportMessage runs later from
	/// closeMessageYes.
	/// </summary>
	public void report(int idx)
	{
		selected_message = idx;
		showMessageBox(3, 177);
	}

	/// <summary>
	/// Sends the reported text as a new message to the nickname admin. For nickname N and text T
	/// the body is "[Report]# N# T", followed by codeshare 0, the reported message_id and the
	/// user's two account fields, all joined by the backquote separator.
	/// </summary>
	public void reportMessage()
	{
		string nickName = string.Empty;
		string message = string.Empty;
		int msgIdx;

		nickName = rcv_message_list[selected_message].user_nickname;
        message = rcv_message_list[selected_message].message;
		msgIdx = rcv_message_list[selected_message].message_id;

		message = string.Format("[Report]# {0}# {1}", 
		                        nickName, 
		                        message);
		int message_codeshare = 0;
		string data = string.Format("{0}` {1}` {2}` {3}` {4}` {5}", 
		                            "admin", 
		                            message, 
			                        message_codeshare,
		                            msgIdx,
		                            gl.UserID,
		                            gl.Passwd);
		
		RequestToServer ("message/send_message.php", data, (int)REQUEST.REPORT_MESSAGE);
	}

	/// <summary>
	/// Box 98 leads to deleteMessage, which acts on whichever tab is open when the box is
	/// confirmed.
	/// </summary>
	public void delete(int idx)
	{
		selected_message = idx;
		showMessageBox(3, 98);
	}

	/// <summary>
	/// Received messages are removed only after the server confirms. Sent messages exist only in
	/// the local file, so the row is dropped, the file rewritten and the order rebuilt at once.
	/// </summary>
	void deleteMessage()
	{
		if (now_tab == 0) {
			string data = rcv_message_list [selected_message].message_id + "` " + gl.UserID + "` " + gl.Passwd;
			RequestToServer ("message/remove_message.php", data, (int)REQUEST.REMOVE_MESSAGE);
		} else if (now_tab == 1) {
			snd_message_list.RemoveAt (selected_message);
			writeSendMessage (null);
			scrollViewSend.SetItemOrder(getOrder(1));
			updateView ();
		}
    }

    /// <summary>
    /// A join request is refused at once by sending the nickname with flag 0, the same endpoint
    /// that confirmation 131 calls with flag 1; a codeshare request first asks through box 148.
    /// </summary>
    public void cancelAllianceMessage(int idx)
    { // if selected message is request -> no
        selected_message = idx;
        if (rcv_message_list [selected_message].message_codeshare == AL_MSG_JOIN_ALLIANCE) {
            gl.PlaySound_ClickButton();
            string reqData = rcv_message_list[selected_message].user_nickname + "` " + "0" + "` " + gl.UserID + "` " + gl.Passwd;
            RequestToServer("alliance/approve_alliance_new_member.php", reqData, (int)REQUEST.DENY_ALLIANCE_MEMBER);
        } else if (rcv_message_list [selected_message].message_codeshare == AL_MSG_REQUEST_CODE_SHARE) {
            showMessageBox (3, 148); // ask do you want to reject this request?
        }

    }

	/// <summary>
	/// Accept-codeshare requests wait for box 145 and join requests for box 131. An
	/// accepted-codeshare notice fetches the shared route data at once. A denied-codeshare notice
	/// removes the pending route locally and then removes the message on the server.
	/// </summary>
	public void confirmAllianceMessage(int idx)
	{
		gl.PlaySound_ClickButton ();
		selected_message = idx;
		if (rcv_message_list [selected_message].message_codeshare == AL_MSG_REQUEST_CODE_SHARE) {
			showMessageBox (3, 145);
		} else if (rcv_message_list [selected_message].message_codeshare == AL_MSG_ACCEPT_CODE_SHARE) {
			//message_codeshare = 3 => 제휴 요청했던 회사가 받아들였다는 메세지로 변경 && 제휴 정보 불러오기.
			string reqData = rcv_message_list [selected_message].from_route_idx + "` " + gl.UserID + "` " + gl.Passwd;
			RequestToServer ("alliance/accept_code_share_receive.php", reqData, (int)REQUEST.ACCEPT_CODESHARE_RECEIVE);
		} else if (rcv_message_list [selected_message].message_codeshare == AL_MSG_DENY_CODE_SHARE) {
			// Finds the first route whose idx equals the message's from_route_idx and whose cs is
			// REQUEST, passes each pair j, j+1 from there to the copy calls, then decrements the
			// count. With 5 routes and a match at 2, pairs (2,3) and (3,4) are copied and the
			// count becomes 4.
			for (int i = 0; i < gl.RouteNum [0]; i++) {
				if (gl.Route [0, i].idx == rcv_message_list [selected_message].from_route_idx &&
				    gl.Route [0, i].cs == (int)GameValue.CODE_SHARE.REQUEST) {
					for (int j = i; j < gl.RouteNum [0] - 1; j++) {
						gl.CopyRouteData (gl.CompanyIndex, j, j + 1);
						gl.CopyRoutePreData (gl.CompanyIndex, j, j + 1);
					}
					gl.RouteNum [0]--;

                    break;
				}
			}
			// Runs whether or not a route matched.
			gl.ResetRouteArrayIndex (0);
			g.game_main_vc.updateValueText ();

			string reqData = rcv_message_list [selected_message].message_id + "` " + gl.UserID + "` " + gl.Passwd;
			RequestToServer ("message/remove_message.php", reqData, (int)REQUEST.REMOVE_MESSAGE);
		} else if (rcv_message_list [selected_message].message_codeshare == AL_MSG_JOIN_ALLIANCE) {
			showMessageBox(3, 131);
		}
	}

    /// <summary>
    /// gl.SelectedRoute is set from the message's from_route_idx, and RouteManagement.FromView is
    /// set to Mail, before the prefab is created. The view is parented to the main scene with
    /// worldPositionStays false, so it keeps its local layout.
    /// </summary>
    public void checkRoute(int idx)
    {
        gl.PlaySound_ClickButton();
        selected_message = idx;
        gl.SelectedRoute = gl.getRouteArrayIndex(gl.CompanyIndex, rcv_message_list [selected_message].from_route_idx);

        RouteManagement.FromView = RouteManagement.FromViewType.Mail;
        
        GameObject route_management_vc = Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC"));
        route_management_vc.transform.SetParent(SceneLoader.GameMainScene.transform, false);
    }

    /// <summary>
    /// File layout is a count, then nickname, sendTime and message for each entry, all joined by
    /// the backquote separator. Entry i sits at fields 3i+1 to 3i+3, so "2` A` 0` x` B` 0` y"
    /// yields two entries. A missing file leaves snd_message_list as it was; otherwise the list is
    /// replaced, not appended to.
    /// </summary>
    public void readSendMessage()
    {
    	if (!File.Exists (Application.persistentDataPath + "/" + snd_message_fileName)) {
            Debug.Log("File not found! " + Application.persistentDataPath + "/" + snd_message_fileName);
			return;
		}
		snd_message_list = new List<snd_message_unit>();
		StreamReader sr = File.OpenText (Application.persistentDataPath + "/" + snd_message_fileName);
        Debug.Log("File Opened! " + Application.persistentDataPath + "/" + snd_message_fileName);
		string input_str = sr.ReadToEnd ();
		string[] snd_message_data = Regex.Split (input_str, "` ");
		int cnt = int.Parse (snd_message_data [0]);
		for (int i = 0; i < cnt; i++) {
			snd_message_unit unit = new snd_message_unit();
			unit.user_nickname = snd_message_data [i*3+1];
			unit.sendTime = long.Parse (snd_message_data [i*3 + 2]);
			unit.message =  snd_message_data [i*3 + 3];
			snd_message_list.Add (unit);
		}
		Debug.Log ("Send Message Read! cnt = " + cnt);
		sr.Close ();
		scrollViewSend.SetItemOrder(getOrder(1));
    }

	/// <summary>
	/// Rewrites the whole file. data, when given, is a new entry placed first (data[0] is the
	/// nickname, data[1] the text), followed by every existing entry. The file is then read back,
	/// so snd_message_list and the scroll order match what was written. Passing null just saves the
	/// current list, as the delete paths do.
	/// </summary>
	public void writeSendMessage(string[] data)
	{
		write_message_list = new List<snd_message_unit>();

		if (data != null) {
			snd_message_unit tempItem = new snd_message_unit();
			tempItem.user_nickname = data[0];
			tempItem.message = data[1];
			write_message_list.Add (tempItem);
		}
		for (int i = 0; i < snd_message_list.Count; i++) {
			write_message_list.Add (snd_message_list[i]);
		}
		StreamWriter sw = File.CreateText (Application.persistentDataPath + "/" + snd_message_fileName);
		sw.Write (write_message_list.Count);
		for (int i = 0; i < write_message_list.Count; i++) {
			sw.Write ("` {0}` {1}` {2}", write_message_list[i].user_nickname, write_message_list[i].sendTime, write_message_list[i].message);
		}

		Debug.Log (sw);
		sw.Close ();

		readSendMessage ();
    }

    /// <summary>
    /// Creates the compose prefab and calls its SetParentVC and SetMessageInfo methods through
    /// Unity's SendMessage; the info is the nickname and "0". OnTouchWrite passes an empty nickname
    /// and OnTouchDebug passes admin.
    /// </summary>
    public void OnSendMessageVC(string nickName)
    {
		gl.PlaySound_OpeningPage();

		GameObject send_message_vc = Instantiate(Resources.Load<GameObject>("SubView/Message/SendMessageVC"));
		send_message_vc.SendMessage("SetParentVC", gameObject);

		string[] messageInfo = new string[2];
		messageInfo [0] = nickName;
		messageInfo [1] = "0";
		Debug.Log ("Send = " + messageInfo [0] + ", " + messageInfo [1]);
		send_message_vc.SendMessage ("SetMessageInfo", messageInfo);
    }

    public void OnTouchWrite()
    {
		gl.PlaySound_OpeningPage();
		Debug.Log("Write");
		OnSendMessageVC (string.Empty);
    }

    public void OnTouchDebug()
    {
		gl.PlaySound_OpeningPage();
		Debug.Log("Debug");
		OnSendMessageVC ("admin");
    }

	/// <summary>
	/// Box 53 leads to deleteAllMessage, which acts on whichever tab is open when the box is
	/// confirmed.
	/// </summary>
	public void DeleteAll()
	{
		showMessageBox (3, 53);
    }

    /// <summary>
    /// Received messages are cleared only when the server confirms; the sent list is cleared at
    /// once and the file rewritten with a count of 0.
    /// </summary>
    public void deleteAllMessage()
    {
		if (now_tab == 0) {
			string reqData = gl.UserID + "` " + gl.Passwd;
			RequestToServer ("message/remove_message_all.php", reqData, (int)REQUEST.REMOVE_MESSAGE_ALL);
		} else if (now_tab == 1) {
			snd_message_list.Clear ();
			writeSendMessage (null);
			scrollViewSend.SetItemOrder (getOrder (1));
			updateView ();
		}
    }

	public void TestMessage()
	{
	}

    /// <summary>
    /// Turns multi-touch back on, since Start turned it off, before destroying the view.
    /// </summary>
    public void OnTouchClose()
    {
		Input.multiTouchEnabled = true;
		gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }

    /// <summary>
    /// Maps each confirmation box id back to its action: 53 deletes all, 98 deletes one, 177
    /// reports, 145 accepts a codeshare, 148 denies a codeshare and 131 approves a join. The base
    /// handler runs first, and ids not listed here do nothing more.
    /// </summary>
    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);
        if (message_index == 53)
        {
            deleteAllMessage();
        }
        else if (message_index == 98)
        {
            deleteMessage();
		} else if (message_index == 177) {
			reportMessage();
		} else if (message_index == 145) {
			string reqData = rcv_message_list [selected_message].from_route_idx + "` " + gl.UserID + "` " + gl.Passwd;
			RequestToServer ("alliance/accept_code_share.php", reqData, (int)REQUEST.ACCEPT_CODESHARE);
		} else if (message_index == 148) {
			string reqData = rcv_message_list [selected_message].from_route_idx + "` " + gl.UserID + "` " + gl.Passwd;
			RequestToServer ("alliance/deny_code_share.php", reqData, (int)REQUEST.DENY_CODESHARE);
		} else if (message_index == 131) {
			string reqData = rcv_message_list[selected_message].user_nickname + "` " + "1" + "` " + gl.UserID + "` " + gl.Passwd;
			RequestToServer ("alliance/approve_alliance_new_member.php", reqData, (int)REQUEST.APPROVE_ALLIANCE_MEMBER);
		}
    }

	/// <summary>
	/// Values of 10^13 or more are read as 14 digits: year, month, day, hour, minute, second. Each
	/// field is taken by subtracting the larger fields and dividing by the next lower power of 100,
	/// so the year is everything above the lowest ten digits. Smaller values are read as 12 digits
	/// with no seconds, which become 0. A field out of range makes the DateTime constructor throw.
	/// </summary>
	public DateTime LongToDateTime(long time)
	{
		DateTime dTime;
		if (time >= 10000000000000L) {
			long year, month, day, hour, minute, second;
			year = time / 10000000000L;
			month = (time - year*10000000000L) / 100000000L;
			day = (time - year*10000000000L - month*100000000L) / 1000000L;
			hour = (time - year*10000000000L - month*100000000L - day*1000000L) / 10000L;
			minute = (time - year*10000000000L - month*100000000L - day*1000000L - hour*10000L) / 100L;
			second = time - year*10000000000L - month*100000000L - day*1000000L - hour*10000L - minute*100L;
			dTime = new DateTime((int)year, (int)month, (int)day, (int)hour, (int)minute, (int)second);
		} else{
			long year, month, day, hour, minute, second;
			year = time / 100000000L;
			month = (time - year*100000000L) / 1000000L;
			day = (time - year*100000000L - month*1000000L) / 10000L;
			hour = (time - year*100000000L - month*1000000L - day*10000L) / 100L;
			minute = time - year*100000000L - month*1000000L - day*10000L - hour*100L;
			second = 0;
			dTime = new DateTime((int)year, (int)month, (int)day, (int)hour, (int)minute, (int)second);
		}

		return dTime;
	}

	/// <summary>
	/// Labels the gap between the two times. Under 60 s it returns "now", which is also the result
	/// when msgDateTime is later. Under an hour it gives minutes, under a day hours and minutes,
	/// and under 31 days days and hours. Beyond that a month counts as 31 days and a year as 365,
	/// and m then means months. For 40 days, 40/31 floors to 1 and leaves 9, giving "1m 9d ago";
	/// for 400 days, 1 year is taken and 35/31 gives 1, so "1y 1m ago".
	/// </summary>
	public String TimeToMessage(DateTime serverDateTime, DateTime msgDateTime)
	{
		TimeSpan diff = new TimeSpan (serverDateTime.Ticks - msgDateTime.Ticks);

		double seconds = diff.TotalSeconds;
		if (seconds < MINUTE) {
			return "now";
		} else if (seconds < HOUR) {
			return diff.Minutes + "m ago";
		} else if (seconds < DAY) {
			return diff.Hours + "h " + diff.Minutes + "m ago";
		} else if (seconds < DAY * 31) {
			return diff.Days + "d " + diff.Hours + "h ago";
		} else if (seconds < DAY * 365) {
			int days_m = Convert.ToInt32 (Math.Floor(diff.Days/31.0));
			return days_m + "m " + (diff.Days - days_m*31) + "d ago";
		} else {
			int days_y = Convert.ToInt32 (Math.Floor(diff.Days/365.0));
			int days_m = Convert.ToInt32 (Math.Floor((double)(diff.Days - 365*days_y)/31.0));
			return days_y + "y " + (days_m) + "m ago";
		}
	}

	/// <summary>
	/// One received message as parsed from GET_MESSAGE. from_userid and user_in_app_num are filled
	/// only for admins and otherwise keep their defaults; from_route_idx is set to -2 after a
	/// successful report.
	/// </summary>
	public class rcv_message_unit
	{
        public int message_id;
        public int user_in_app_num;
        public int user_server;
		public int user_ch;
        public string user_nickname;
		public string from_companyname;
        public string from_userid;
		public long receive_time;
		public int from_company_logo_idx;
        public int from_alliance_id;
        public int message_codeshare;
        public int from_route_idx;
        public string message;
    }

	/// <summary>
	/// One sent-message record as stored in the local file, three fields per entry.
	/// </summary>
	public class snd_message_unit
	{
		public string user_nickname;
		public long sendTime;
		public string message;
	}
}
