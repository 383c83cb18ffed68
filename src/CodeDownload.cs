/*
 * Shows a code fetched from the server. Start fills the localized labels, then posts the stored
 * CHECK_USER_ID and CHECK_USER_PW values, joined by "` ", to account/code_download.php. The reply
 * arrives in ResponseFromServer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using Etc.Classes.Lang;

public class CodeDownload : NetworkObject {

	public Text textTitle;
	public Text textDescription;
	public Text textCode;

	void Start () {
		Lang lang_mgr = new Lang("language", "code_download_" + gl.Language);

		textTitle.text      = lang_mgr.getString("title");
		textDescription.text= lang_mgr.getString("description");
		textCode.text       = "";

		gl.UserID = PlayerPrefs.GetString("CHECK_USER_ID");
		gl.Passwd = PlayerPrefs.GetString("CHECK_USER_PW");

		string str = gl.UserID + "` " + gl.Passwd;

		RequestToServer("account/code_download.php", str, 0, Message.SHOW_MESSAGE);
	}

	public void OnClose() {
		gl.PlaySound_ClosingPage();
		Destroy(gameObject);
	}

	protected override void ResponseFromServer(string content, int request_idx) {
		// The reply uses the same separator. When its last field is code_download_ok, the first
		// field is the code shown; any other reply goes to the error message.
		string[] arr1 = Regex.Split(content, "` ");
		if ( arr1[arr1.Length - 1].Equals("code_download_ok") ) {
			textCode.text = arr1[0];
		} else {
			showNetworkErrorMessage(content, false);
		}
	}
}
