/*
 * Controls a UI button's look: select and deselect swap its sprite and toggle a highlight object,
 * enable and disable switch the Button and grey its image, and setText sets its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftSideButton : MonoBehaviour {


	public GameObject objSelectedEffect;
	public Sprite[] spriteEffect;

	public Button buttonSelf;
	public Text textSelf;

	void Awake () {
		this.buttonSelf = this.GetComponent<Button>();
		this.textSelf = this.GetComponentInChildren<Text>();
	}

	/// <summary>
	/// spriteEffect needs at least two entries: index 1 for selected, 0 for deselected.
	/// </summary>
	public void select() {
		this.buttonSelf.image.sprite = this.spriteEffect[1];
		this.objSelectedEffect.gameObject.SetActive(true);
	}
	public void deselect() {
		this.buttonSelf.image.sprite = this.spriteEffect[0];
		this.objSelectedEffect.gameObject.SetActive(false);
	}
	public void enable() {
		this.buttonSelf.enabled = true;
		this.buttonSelf.image.color = Color.white;
	}
	public void disable() {
		this.buttonSelf.enabled = false;
		this.buttonSelf.image.color = new Color(0.5f,0.5f,0.5f,1);
	}
	public void setText(string button_text) {
		this.textSelf.text = button_text;
	}

  
}
