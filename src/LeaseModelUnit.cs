/*
 * Fills one lease-list row from PlaneInfo at the given model index. It shows the same stats as the
 * purchase row plus a down payment and a monthly cost, whose labels come from the lease_plane
 * language table on every call.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaseModelUnit : MonoBehaviour {
	public Text textPlaneName;
	public Image imagePlane;
	public Image imageStopOver;
	public Image[] imageClass;
	public Text textMaxPayload;
	public Text textRange;
	public Text textFuelEfficiency;
	public Text textSpeed;
	public Text textSatisfaction;

	public Text textDownPayment;
	public Text textDownPaymentValue;
	public Text textMonthlyCost;
	public Text textMonthlyCostValue;
	
	public Button buttonUnit;

	Global gl;

	void Awake() {
		gl = SceneLoader.gl;
	}

	public void updateUnit(int model) {
		imagePlane.sprite = Resources.Load<Sprite>("Sprite/Airplane/" + gl.PlaneInfo[model].name);
		textPlaneName.text = gl.PlaneInfo[model].name.ToString();

		Etc.Classes.Lang.Lang lang_mgr = new Etc.Classes.Lang.Lang("language", "lease_plane_" + gl.Language.ToString());
		textDownPayment.text = lang_mgr.getString("down_payment");
		textMonthlyCost.text = lang_mgr.getString("monthly_cost");

		// Class icon 1 shows for two or more classes and icon 2 only for three; icon 0 is left as
		// set in the prefab.
		if (gl.PlaneInfo[model].classnum >= 2) {
			imageClass[1].enabled = true;
		}
		else {
			imageClass[1].enabled = false;
		}

		if (gl.PlaneInfo[model].classnum == 3) {
			imageClass[2].enabled = true;
		}
		else {
			imageClass[2].enabled = false;
		}

		// The stop-over badge needs a passenger model with a range of at least 7500.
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
		// Preference 30 at turn 120 gives 3000 / 50 = 60, shown as 60.0%.
		textSatisfaction.text = string.Format("{0:0.0}%", (int)(gl.PlaneInfo[model].preference * 100f / (gl.TurnNum / 12f + 40)));
		
		// The down payment is 20% and the monthly cost 1.5% of the list price, each truncated: a
		// price of 100000 gives 20000 and 1500 per month.
		textDownPaymentValue.text = Currency.currencyDollorK((int)(gl.PlaneInfo[model].price * 0.2f));
		textMonthlyCostValue.text = Currency.currencyDollorK((int)(gl.PlaneInfo[model].price * 0.015f)) + "/"  + lang_mgr.getString("month");
	}
}
