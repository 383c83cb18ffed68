/*
 * Confirmation dialog whose wording and reported mode come from Init. OK stays disabled until the
 * user types yes. Either button sends the mode through SendMessage to the object tagged
 * GameManager, and then the dialog destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class CopySocialAccount : BaseObject {

	public Text         textDescription;
	public Text         textCaution;
	public InputField   inputFieldConfirm;
	public Button       buttonOk;
	public Text         textOK;
	public Text         textCancel;

	int                 mode = 0;

	/// <summary>
	/// Must be called before use, since there is no Start. Mode 0 uses the caution and description
	/// texts; any other value uses the register texts, with GooglePlay formatted into the caution.
	/// </summary>
	public void Init(int _mode) {
		mode = _mode;

		Lang lang_mgr = new Lang("language", "copy_social_account_" + gl.Language);

		textOK.text         = lang_mgr.getString("ok");
		textCancel.text     = lang_mgr.getString("cancel");

		if(mode == 0){
			textCaution.text    = lang_mgr.getString("caution");
			textDescription.text= lang_mgr.getString("description");
		}else{
			string sn = "GooglePlay";
			textCaution.text = string.Format(lang_mgr.getString("register_social_account_caution"), sn);
			textDescription.text = lang_mgr.getString("register_social_account_description");
		}

		SetGui.SetButtonDisable(buttonOk);
	}

	public void OnInputEnd() {
		// Equals is an exact, case-sensitive match, so "Yes" or " yes" keep OK disabled.
		if ( inputFieldConfirm.text.Equals("yes") ) {
			SetGui.SetButtonEnable(buttonOk);
		} else {
			SetGui.SetButtonDisable(buttonOk);
		}
	}

	public void OnClose() {
		gl.PlaySound_ClosingPage();

		GameObject go = GameObject.FindGameObjectWithTag("GameManager");
		if ( go != null ) {
			go.SendMessage("CancelFromCopySocialAccount", mode, SendMessageOptions.DontRequireReceiver);
		}
		Destroy(gameObject);
	}

	public void OnConfirm() {
		gl.PlaySound_ClickButton();

		GameObject go = GameObject.FindGameObjectWithTag("GameManager");
		if ( go != null ) {
			go.SendMessage("OkFromCopySocialAccount", mode, SendMessageOptions.DontRequireReceiver);
		}
		Destroy(gameObject);
	}
}
