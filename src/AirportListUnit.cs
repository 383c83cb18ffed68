/*
 * Draws one row of the airport list. It maps its row index through the owning list's ary_idx to a
 * city, then shows that city's airport name, slot counts, counter and office usage, city awareness
 * and facility icons. Which three icons appear depends on the list's subbiz_type. Tapping the row
 * hands its index back to the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class AirportListUnit : ScrollViewUnit {
	public Text textCity;
	public Text textAirport;
	public Text textOwned;
	public Text textUsed;
	public Text textUnused;
	public Text textRequest;
	public Text textCounter;
	public Text textOffice;
	public Text textCityAwareness;
	public Image[] imageIcons = new Image[3];
	public Image imageTankNum;
	public Text textTankNum;

	Global gl;
	AirportList airport_list;

	public override void Init (MonoBehaviour _unit_controller) {

		base.Init (_unit_controller);

		gl    = SceneLoader.gl;
		// The controller must be an AirportList, because the cast leaves airport_list null
		// otherwise and UpdateUnit dereferences it.
		airport_list = _unit_controller as AirportList;
	}

	public override void UpdateUnit (int _main_idx) {

		main_idx = _main_idx;

		// Entries are city index times three, so dividing gives the city.
		int a = airport_list.ary_idx [main_idx] / 3;

		textCity.text = gl.City [a].name;
		// City names show in sky blue where the company has a branch and in gray otherwise.
		if (gl.UserCity [gl.CompanyIndex, a].branch > 0) {
			textCity.color = ImageColor._SkyBlue;
		} else {
			textCity.color = ImageColor._Gray;
		}
		textAirport.text = gl.AirportInfo [a].name;

		// Zero counts show as a dash instead of 0.
		if (gl.UserAirport [gl.CompanyIndex, a].owned_slot == 0) {
			textOwned.text = "-";
		} else {
			textOwned.text = string.Format ("{0}", gl.UserAirport [gl.CompanyIndex, a].owned_slot);
		}
		if (gl.UserAirport [gl.CompanyIndex, a].used_slot == 0) {
			textUsed.text = "-";
		} else {
			textUsed.text = string.Format ("{0}", gl.UserAirport [gl.CompanyIndex, a].used_slot);
		}

		if (gl.UserAirport [gl.CompanyIndex, a].owned_slot - gl.UserAirport [gl.CompanyIndex, a].used_slot == 0) {
			textUnused.text = "-";
		} else {
			textUnused.text = (gl.UserAirport [gl.CompanyIndex, a].owned_slot - gl.UserAirport [gl.CompanyIndex, a].used_slot).ToString ();
		}

		if (gl.UserAirport [gl.CompanyIndex, a].request_slot == 0) {
			textRequest.text = "-";
		} else {
			textRequest.text = gl.UserAirport [gl.CompanyIndex, a].request_slot.ToString ();
		}

		// Usage turns red above a limit that rises with the company's employee rate. A rate of 2
		// gives 2 * 5 + 80 = 90, so 90.5 is red and 90 is not.
		if (gl.UserAirport[gl.CompanyIndex, a].counter_usage > gl.EmployeeRate[gl.CompanyIndex] * 5 + 80)
        {
			textCounter.color = ImageColor._Red;
		} else {
			textCounter.color = ImageColor._Gray;
		}
		// Usage is cut to a whole percent rather than rounded, and the count follows in brackets:
		// 87.9 with 3 counters reads 87% (3).
		textCounter.text = ((int)gl.UserAirport [gl.CompanyIndex, a].counter_usage).ToString () + "% (" + gl.UserAirport [gl.CompanyIndex, a].counter.ToString () + ")";

		if (gl.UserAirport[gl.CompanyIndex, a].office_usage > gl.EmployeeRate[gl.CompanyIndex] * 5 + 80)
        {
			textOffice.color = ImageColor._Red;
		} else {
			textOffice.color = ImageColor._Gray;
		}
		textOffice.text = ((int)gl.UserAirport [gl.CompanyIndex, a].office_usage).ToString () + "% (" + gl.UserAirport [gl.CompanyIndex, a].office.ToString () + ")";

		// Floors to one decimal before formatting, so 3.47 shows as 3.4; formatting alone would
		// round it to 3.5.
		float au = Mathf.Floor(gl.UserCity[gl.CompanyIndex, a].name_value * 10f) / 10f;
		textCityAwareness.text = string.Format("{0:0.0}", au);

		// The badge and icon dimming are reset on every call so nothing from an earlier UpdateUnit
		// remains. Icons then stay at 40% opacity unless their facility exists.
		imageTankNum.gameObject.SetActive (false);
		for (int i = 0; i < 3; i++) {
			imageIcons [i].color = new Color (1, 1, 1, 0.4f);
		}
		if (airport_list.subbiz_type == 0) {
			for (int i = 0; i < 3; i++) {
				imageIcons [i].sprite = airport_list.spriteBusinessTab1Icons [i];
			}

			if (gl.UserAirport [gl.CompanyIndex, a].fuel_tank > 0) {
				imageIcons [0].color = new Color (1, 1, 1, 1);
				// The tank count badge appears only for two or more tanks; a single tank just
				// lights the icon.
				if (gl.UserAirport [gl.CompanyIndex, a].fuel_tank > 1) {
					imageTankNum.gameObject.SetActive (true);
					textTankNum.text = gl.UserAirport [gl.CompanyIndex, a].fuel_tank.ToString ();
				}
			}
			// Depot, lounge, limousine and travel agency light only at exactly 1, while fuel tank
			// and hotel light for any positive count.
			if (gl.UserAirport [gl.CompanyIndex, a].mnt_depot == 1) {
				imageIcons [1].color = new Color (1, 1, 1, 1);
			}
			if (gl.UserAirport [gl.CompanyIndex, a].lounge == 1) {
				imageIcons [2].color = new Color (1, 1, 1, 1);
			}
		} else {
			for (int i = 0; i < 3; i++) {
				imageIcons [i].sprite = airport_list.spriteBusinessTab2Icons [i];
			}

			if (gl.UserAirport [gl.CompanyIndex, a].hotel > 0) {
				imageIcons [0].color = new Color (1, 1, 1, 1);
			}
			if (gl.UserAirport [gl.CompanyIndex, a].limousine == 1) {
				imageIcons [1].color = new Color (1, 1, 1, 1);
			}
			if (gl.UserAirport [gl.CompanyIndex, a].travel_agency == 1) {
				imageIcons [2].color = new Color (1, 1, 1, 1);
			}
		}

	}

	public void SelectUnit()
	{
		airport_list.SelectUnit (main_idx);
	}
}
