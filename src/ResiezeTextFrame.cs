/*
 * Whenever enabled, copies this object's Text string into SetText.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResiezeTextFrame : MonoBehaviour {

	public Text SetText;
	void OnEnable() {
		updateFrame();
	}
	
	void updateFrame () {
		this.SetText.text = this.GetComponent<Text>().text;
	}
}
