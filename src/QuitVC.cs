/*
 * Quit-confirmation popup that fills its labels from a language table, then quits the application
 * or destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Etc.Classes.Lang;


public class QuitVC : MonoBehaviour {

	Lang lang_mgr;
	Global gl;

	[HideInInspector]
	public Text textMessage;
	[HideInInspector]
	public Text textCancel;
	[HideInInspector]
	public Text textQuit;

	// Use this for initialization
	void Start () {
		gl = g.gl;
		// The table name carries the language suffix, so each language needs its own quit table.
		lang_mgr = new Lang("language", "quit_" + gl.Language.ToString());

		textMessage.text = lang_mgr.getString("message");
		textCancel.text = lang_mgr.getString("cancel");
		textQuit.text = lang_mgr.getString("appquit");
	}
		
	public void OnTouchQuit() {
		Application.Quit();
	}

	public void OnTouchClose() {
		Destroy(this.gameObject);
	}
}
