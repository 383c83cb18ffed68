/*
 * Fills one purchase-list row from the PlaneInfo entry at the given model index. It shows the
 * sprite loaded from Resources by model name, the price, class and payload icons, a stop-over
 * badge, payload, range in km or miles per DistanceUnits, fuel efficiency, speed and a
 * satisfaction percentage. The inspector-assigned sprites are chosen by classnum, where 0 marks a
 * cargo model.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPlaneModelUnit : MonoBehaviour {
	public Sprite spriteCargo;
	public Sprite spriteEconomy;
	public Sprite spritePassengerIcon;
	public Sprite spriteCargoIcon;

	public Text textPlaneName;
	public Text textPrice;
	public Text textMaxPayload;
	public Text textRange;
	public Text textFuelEfficiency;
	public Text textSpeed;
	public Text textSatisfaction;

	public Image imagePlane;
	public Image imageStopOver;
	public Image imagePayload;
	public Image[] imageClass;
	public Button buttonUnit;

	Global gl;

	void Awake() {
		gl = SceneLoader.gl;
	}

	public void updateUnit(int model) {
		imagePlane.sprite = Resources.Load<Sprite>("Sprite/Airplane/" + gl.PlaneInfo[model].name);
		textPlaneName.text = gl.PlaneInfo[model].name.ToString();
		textPrice.text = Currency.currencyDollorK(gl.PlaneInfo[model].price);

		if (gl.PlaneInfo[model].classnum == 0) {
			imageClass[0].sprite = spriteCargo;
			imagePayload.sprite = spriteCargoIcon;
		}
		else {
			imageClass[0].sprite = spriteEconomy;
			imagePayload.sprite = spritePassengerIcon;
		}

		// Icon 1 shows for two or more classes, icon 2 only for three.
		imageClass[1].enabled = gl.PlaneInfo[model].classnum >= 2;
		imageClass[2].enabled = gl.PlaneInfo[model].classnum == 3;

		if (gl.PlaneInfo[model].flight_range >= 7500 && gl.PlaneInfo[model].classnum > 0) {
			imageStopOver.enabled = true;
		}
		else {
			imageStopOver.enabled = false;
		}

		textMaxPayload.text = gl.PlaneInfo[model].max_payload.ToString();

		if (gl.DistanceUnits == 0) {
			textRange.text = Currency.currency(gl.PlaneInfo[model].flight_range) + "km";
		}
		else {
			textRange.text = Currency.currency(gl.Kilometers2Miles(gl.PlaneInfo[model].flight_range)) + "mi";
		}

		textFuelEfficiency.text = string.Format("{0:0.0}", gl.PlaneInfo[model].fuel_efficiency);
		textSpeed.text = string.Format("{0:0.00} mach", gl.PlaneInfo[model].speed);
		// Preference is scaled down as TurnNum grows: preference 30 at turn 120 gives 3000 / (10 +
		// 40) = 60, and the int cast drops any fraction before formatting.
		textSatisfaction.text = string.Format("{0:0.0}%", (int)(gl.PlaneInfo[model].preference * 100f / (gl.TurnNum / 12f + 40)));
	}
}
