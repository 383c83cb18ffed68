/*
 * Shows the name, length, height and wing span of the model at BuyPlaneIdx. Awake sets the fixed
 * labels once from the buy_plane language table for the current Language and, during the tutorial,
 * disables the close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPlaneOverlay : MonoBehaviour {
	public Text textPlaneName;
	public Text textLength;
	public Text textLengthValue;
	public Text textHeight;
	public Text textHeightValue;
	public Text textWingSpan;
	public Text textWingSpanValue;

	public Text textNext;
	public Button buttonNext;
	public Button buttonClose;

	Global gl;

	void Awake() {
		gl = SceneLoader.gl;

		Etc.Classes.Lang.Lang lang_mgr = new Etc.Classes.Lang.Lang("language", "buy_plane_" + gl.Language.ToString());
		textLength.text = lang_mgr.getString("length");
		textHeight.text = lang_mgr.getString("height");
		textWingSpan.text = lang_mgr.getString("wing_span");
		textNext.text = lang_mgr.getString("next");

		if (gl.TutorialOn) {
			SetGui.SetButtonDisable(buttonClose);
		}
	}

	/// <summary>
	/// Values are re-read on every activation, so BuyPlaneIdx must be set before the overlay is
	/// enabled.
	/// </summary>
	void OnEnable() {
		textPlaneName.text = gl.PlaneInfo[gl.BuyPlaneIdx].name;
		textLengthValue.text = gl.PlaneInfo[gl.BuyPlaneIdx].length + "m";
		textHeightValue.text = gl.PlaneInfo[gl.BuyPlaneIdx].height + "m";
		textWingSpanValue.text = gl.PlaneInfo[gl.BuyPlaneIdx].wing_span + "m";
	}
}
