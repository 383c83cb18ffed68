/*
 * Lets the user enter a copy code and switch the stored account to the one it names. OnInputEnd
 * gates the OK button, and OnConfirm posts the code with the stored ID and PW values to
 * account/confirm_copy_code.php. ResponseFromServer then either stores the returned user ID and
 * refreshes the TitleVC object, or shows a message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using Etc.Classes.Lang;

public class CopyAccount : NetworkObject {

	public Text         textTitle;
	public Text         textDescription;
	public Text         textCaution;
	public InputField   inputCode;
	public Button       buttonOk;
	public Text         textOK;
	public Text         textCancel;

	void Start () {
		Lang lang_mgr = new Lang("language", "copy_account_" + gl.Language);

		textTitle.text      = lang_mgr.getString("title");
		textCaution.text    = lang_mgr.getString("caution");
		textDescription.text= lang_mgr.getString("description");
		textOK.text         = lang_mgr.getString("ok");
		textCancel.text     = lang_mgr.getString("cancel");

		inputCode.text = "";

		buttonOk.interactable = false;
	}

	public void OnInputEnd() {
		// OK is enabled only for exactly 10 characters; the characters themselves are not checked.
		if ( inputCode.text.Length == 10 ) {
			buttonOk.interactable = true;
		} else {
			buttonOk.interactable = false;
		}
	}

	public void OnClose() {
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}

	public void OnConfirm() {
		gl.PlaySound_ClickButton();
		gl.UserID = PlayerPrefs.GetString("CHECK_USER_ID");
		gl.Passwd = PlayerPrefs.GetString("CHECK_USER_PW");

		string str = inputCode.text + "` " + gl.UserID + "` " + gl.Passwd;

		RequestToServer("account/confirm_copy_code.php", str, 0, Message.SHOW_MESSAGE);
	}


	protected override void ResponseFromServer(string content, int request_idx) {
		string[] arr1 = Regex.Split(content, "` ");
		// On success the first reply field replaces the stored CHECK_USER_ID, CHECK_ENDING and
		// SOCIAL_REJECTED are reset to 0, and all are saved before the dialog closes.
		if ( arr1[arr1.Length - 1].Equals("cofirm_copy_code_ok") ) {
			gl.UserID = arr1[0];
			PlayerPrefs.SetString("CHECK_USER_ID", gl.UserID);
			PlayerPrefs.SetInt("CHECK_ENDING", 0);
			PlayerPrefs.SetInt("SOCIAL_REJECTED", 0);
			PlayerPrefs.Save();

			GameObject go = GameObject.Find("TitleVC");

			if ( go != null ) {
				go.SendMessage("updateView", SendMessageOptions.DontRequireReceiver);
			}

			Destroy(gameObject);
		} else if ( content.Equals("not_match_code") ) {
			showMessageBox((int)MessageBoxType.OK, 193);
		} else if ( content.Equals("time_out") ) {
			showMessageBox((int)MessageBoxType.OK, 194);
		} else {
			showNetworkErrorMessage(content, false);
		}
	}
}
