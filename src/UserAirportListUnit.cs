/*
 * Draws one row of the owned-airport list. It maps its row index through UserAirportList.ary_idx
 * to a city and shows the airport's level, slot totals and summed profit. Level text is marked
 * when the pending airport build targets this city and airport. Slot usage is colored by how full
 * the airport is.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserAirportListUnit : ScrollViewUnit {
	public Text textCity;
	public Text textAirport;
	public Text textLevel;
	public Text textTotalSlot;
	public Text textUsedSlot;
	public Text textProfit;

	Global gl;
	UserAirportList user_airport_list;

	public override void Init (MonoBehaviour _unit_controller) {

		base.Init (_unit_controller);

		gl    = SceneLoader.gl;
		user_airport_list = _unit_controller as UserAirportList;
	}

	public override void UpdateUnit (int _main_idx) {

		main_idx = _main_idx;
		// Rows store city times three, so a is the city and b is the remainder.
		int a = user_airport_list.ary_idx [main_idx] / 3;
		int b = user_airport_list.ary_idx [main_idx] % 3;


		textCity.text = gl.City [a].name;
		if (gl.UserCity [gl.CompanyIndex, a].branch > 0) {
			textCity.color = ImageColor._SkyBlue;
		} else {
			textCity.color = ImageColor._Gray;
		}

		textAirport.text = gl.AirportInfo [a].name;

		if (gl.UserAirport [gl.CompanyIndex, a].owned_slot == 0) {
			textTotalSlot.text = "-";
		} else {
			textTotalSlot.text = gl.UserAirport [gl.CompanyIndex, a].owned_slot.ToString ();
		}

		if (gl.UserAirport [gl.CompanyIndex, a].owned_slot - gl.UserAirport [gl.CompanyIndex, a].used_slot == 0) {
			textUsedSlot.text = "-";
		} else {
			textUsedSlot.text = (gl.UserAirport [gl.CompanyIndex, a].owned_slot - gl.UserAirport [gl.CompanyIndex, a].used_slot).ToString ();
		}
		if (gl.UserAirport [gl.CompanyIndex, a].request_slot == 0) {
			textProfit.text = "-";
		} else {
			textProfit.text = gl.UserAirport [gl.CompanyIndex, a].request_slot.ToString ();
		}


        // A build counts as pending while AirportBuildEndTurn is positive, and the row is marked
        // only if it matches the recorded build city and airport indices.
        if (gl.AirportBuildEndTurn > 0 && gl.AirportBuildCityIdx == a && gl.AirportBuildAirportIdx == b)
        {
            // Levels are stored one lower than shown: stored -1 reads Build, and stored 2 reads 3
            // (UP).
            if (gl.AirportInfo[a].level + 1 < 1)
            {
                textLevel.text = "Build";
            }
            else
            {
                textLevel.text = (gl.AirportInfo[a].level + 1).ToString() + " (UP)";
            }
            textLevel.color = ImageColor._LightGreen;
        }
        else
        {
            textLevel.text = (gl.AirportInfo[a].level + 1).ToString();
            textLevel.color = ImageColor._Gray;

        }


		textTotalSlot.text = (gl.AirportInfo [a].total_slot).ToString ();
		if (gl.AirportInfo [a].used_slot == 0) {
			textUsedSlot.color = ImageColor._Gray;
			textUsedSlot.text = "-";
		} else {
			// Float division gives the fill ratio. 18 of 20 is 0.9 and red, 15 of 20 is 0.75 and
			// yellow, and anything below 0.7 stays gray.
			if (gl.AirportInfo [a].used_slot * 1.0f / (gl.AirportInfo [a].total_slot * 1.0f) >= 0.9f) {
				textUsedSlot.color = ImageColor._Red;
			} else if (gl.AirportInfo [a].used_slot * 1.0f / (gl.AirportInfo [a].total_slot * 1.0f) >= 0.7f) {
				textUsedSlot.color = ImageColor._Yellow;
			} else {
				textUsedSlot.color = ImageColor._Gray;
			}

			textUsedSlot.text = (gl.AirportInfo [a].used_slot).ToString ();
		}

		// Uses the same income rule as the Profit sort, so the displayed value matches the sort
		// order.
		int inc = (gl.AirportInfo [a].slot_income + gl.AirportInfo [a].counter_income + gl.AirportInfo [a].office_income + gl.AirportInfo [a].lounge_income + gl.AirportInfo [a].fueltank_income + gl.AirportInfo [a].maintenance_income + gl.AirportInfo [a].storage_income + gl.AirportInfo [a].tax_income);

		if (gl.CompanyIndex > 0) {
			inc = gl.AirportInfo [a].total_income;
		}

		// Zero shows a dash; other amounts are formatted by Currency.currency with a dollar prefix
		// and K suffix.
		if (inc == 0) {
			textProfit.color = ImageColor._Gray;
			textProfit.text = "-";
		} else {
			textProfit.color = ImageColor._Gray;
			textProfit.text = "$" + Currency.currency (inc) + "K";
		}
	}

	public void SelectUnit()
	{
		user_airport_list.SelectUnit (main_idx);
	}
}
