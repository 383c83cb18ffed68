/*
 * Switches a family tab between its two images (index 0 when unselected, index 1 when selected)
 * and sets its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPlaneFamilyUnit : MonoBehaviour {
	public Image[] imageFamily;
	public Text textFamily;

	public void setSeleted(bool selected) {
		imageFamily[0].gameObject.SetActive(!selected);
		imageFamily[1].gameObject.SetActive(selected);
	}

	public void setText(string _text) {
		textFamily.text = _text;
	}
}
