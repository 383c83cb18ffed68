/*
 * Fills one row of a scrollable route list with the state of one route owned by the current
 * company, read from the shared game data in SceneLoader.gl. Init must run first, since it stores
 * the owning list controller and the game data that UpdateUnit then reads. UpdateUnit maps the row
 * index through the controller's route array to a slot in gl.Route and writes city names,
 * distance, aircraft, schedule, fares, satisfaction, traffic, profit, trend arrows and the
 * favorite marker. Later steps overwrite earlier ones for routes started this turn and for routes
 * whose cs is 1. UpdateUnit also writes zero fares back into gl.Route, and Click and
 * SelectFavorite hand the row index back to the controller.
 */
using UnityEngine;
using UnityEngine.UI;
public class RouteListByAirportUnit : ScrollViewUnit {
	public Text textCity0;
	public Text textCity1;

	public Text textDistance;
	public Text textPlane;
	public Image iconChangeSchedule;
	public Text textSchedule;

	public Image iconChangeFare;
	public Text textFare;
	public Text textSatisfaction;
	public Text textPassenger;
	public Text textOccupancy;
	public Text textProfit;
	public Image imageBackground;
	public Image imageCodeshare;
	public Image imagePassengerVariation;
	public Image imageOccupancyVariation;
	public Image imageProfitVariation;
	public Image imagePromotion0;
	public Image imagePromotion1;
	public Button buttonFavorite;
	public Image imageButtonFavorite;
	/// <summary>
	/// Owning list, set in Init; it supplies the route slot indices, font size, fare display mode,
	/// sprites and the waiting-approval text.
	/// </summary>
	private RouteListByAirport route_list_by_airport;
	/// <summary>
	/// Shared game data taken from SceneLoader.gl in Init; nearly every lookup below indexes its
	/// arrays first by gl.CompanyIndex.
	/// </summary>
	private Global gl;

	public override void Init(MonoBehaviour _unit_controller)
	{
		base.Init(_unit_controller);

		// The cast gives null if the controller is any other component, and the font size lines
		// and every later use of route_list_by_airport would then throw, so this unit only works
		// under a RouteListByAirport.
		route_list_by_airport = _unit_controller as RouteListByAirport;
		gl = SceneLoader.gl;
		textCity0.fontSize = route_list_by_airport.FontSize;
		textCity1.fontSize = route_list_by_airport.FontSize;
	}

	public override void UpdateUnit(int _main_idx)
	{
		// main_idx is the row position; route_list_by_airport.route[main_idx] is the slot in
		// gl.Route, e.g. row 3 with route[3] = 17 reads gl.Route[CompanyIndex, 17] throughout.
		main_idx = _main_idx;

		// Aircraft slot 0; a value above zero is treated as an assigned plane id and resolved to
		// an array position through getPlaneArrayIndex.
		int plane_id = gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx [0];

		textCity0.text = gl.City [gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [0]].name;
		textCity1.text = gl.City [gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [1]].name;

		// Number of companies serving this city pair, read from RouteSum on the cargo or passenger
		// side chosen by gl.IsCargo.
		int cntCompetitive = gl.RouteSum [gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [0], gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [1]].company_num [gl.IsCargo];
		// Another company's list whose owner is flagged is_mna_user shows black names; otherwise
		// one or no competitor shows green and two or more show red.
		if ((gl.CompanyIndex > 0) && (gl.OtherUser.is_mna_user == true))
		{
			textCity0.color = ImageColor._Black;
			textCity1.color = ImageColor._Black;
		}
		else if (cntCompetitive <= 1) {
			textCity0.color = new Color( 20f/255f , 160f/255f , 20f/255f);
			textCity1.color = new Color( 20f/255f , 160f/255f , 20f/255f);
		} else {
			textCity0.color = ImageColor._Red;
			textCity1.color = ImageColor._Red;
		}

		// Each endpoint has its own promotion icon, shown when the company's airport record for
		// that city has promotion above zero.
		if( gl.UserAirport[gl.CompanyIndex, gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[0]].promotion > 0)
		{
			imagePromotion0.gameObject.SetActive(true);
		}
		else
		{
			imagePromotion0.gameObject.SetActive(false);
		}

		if( gl.UserAirport[gl.CompanyIndex, gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].city[1]].promotion > 0)
		{
			imagePromotion1.gameObject.SetActive(true);
		}
		else
		{
			imagePromotion1.gameObject.SetActive(false);
		}

		//거리
		if (gl.DistanceUnits == 0)
		{
			// DistanceUnits 0 shows kilometers; any other value converts through Kilometers2Miles,
			// and both pass through Currency.currency formatting.
			textDistance.text = Currency.currency(gl.GetDistance(gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [0], gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [1])) + "km";
		} else {
			textDistance.text = Currency.currency(gl.Kilometers2Miles(gl.GetDistance(gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [0], gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [1]))) + "mi";
		}

		//비행기
		textPlane.color = ImageColor._Black;
		// add_cnt counts planes in slots 1 to 4; slots [7,3,0,9,0] show the model name plus " +2",
		// while [7,0,0,9,0] show only the name because the suffix needs slot 1 to be filled.
		if (plane_id > 0) 
		{
			int add_cnt = 0;
			for (int i = 1; i < 5; i++) 
			{
				if (gl.Route[gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[i] > 0) 
				{
					add_cnt++;
				}
			}
			// A route with stop_over 2 shows no aircraft name even when planes are assigned.
			if ((gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].stop_over == 2))
			{
				textPlane.text = string.Empty;
			}
			else if (gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].plane_idx [1] > 0) 
			{
				textPlane.text = gl.PlaneInfo[gl.Plane [gl.CompanyIndex, gl.getPlaneArrayIndex (gl.CompanyIndex, plane_id)].model].name + " +" + add_cnt;
			} 
			else 
			{
				textPlane.text = gl.PlaneInfo[gl.Plane [gl.CompanyIndex, gl.getPlaneArrayIndex (gl.CompanyIndex, plane_id)].model].name;
			}
		} 
		else if(gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].cs == 2) 
		{
			// A route with cs 2 and no plane of its own shows a blank instead of the red "No
			// plane".
			textPlane.text = string.Empty;
		} 
		else 
		{
			textPlane.text = "No plane";
			textPlane.color = ImageColor._Red;
		}

		//스케줄
		textSchedule.text = "" + gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].schedule;

		// The change icon appears whenever the schedule differs from the RoutePre copy of the same
		// slot.
		if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].schedule != gl.RoutePre [gl.CompanyIndex, route_list_by_airport.route[main_idx]].schedule)
		{
			iconChangeSchedule.gameObject.SetActive(true);
		} 
		else
		{
			iconChangeSchedule.gameObject.SetActive(false);
		}

		// max_schedule sums the limit for every slot holding a value of zero or more; stop_over 0
		// uses the direct pair, 1 adds the next slot's destination as a third city, and any other
		// value uses the previous slot's origin as the first city, so the legs of a stop-over
		// route must sit in adjacent slots.
		int max_schedule = 0;
		if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].stop_over == 0) 
		{
			for (int k = 0; k < 5; k++) 
			{
				if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx [k] >= 0) 
				{
					max_schedule += gl.GetMaxSchedule (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [0], gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [1], gl.Plane [gl.CompanyIndex, gl.getPlaneArrayIndex (gl.CompanyIndex, gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx [k])].speed);
				}
			}
		} 
		else if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].stop_over == 1) 
		{
			for (int k = 0; k < 5; k++) 
			{
				if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx [k] >= 0) 
				{
					max_schedule += gl.GetMaxScheduleStopOver (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [0], gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [1], gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx] + 1].city [1], gl.Plane [gl.CompanyIndex, gl.getPlaneArrayIndex (gl.CompanyIndex, gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx [k])].speed);
				}
			}
		} 
		else 
		{
			for (int k = 0; k < 5; k++) 
			{
				if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx [k] >= 0) 
				{
					max_schedule += gl.GetMaxScheduleStopOver (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]-1].city [0], gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [0], gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [1], gl.Plane [gl.CompanyIndex, gl.getPlaneArrayIndex (gl.CompanyIndex, gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx [k])].speed);
				}
			}
		}

		// Green marks a schedule at or above that sum; a schedule of zero stays black even when
		// max_schedule is also zero.
		if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].schedule >= max_schedule && gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].schedule > 0)
		{
			textSchedule.color = ImageColor._Green;
		} 
		else 
		{
			textSchedule.color = ImageColor._Black;
		}

		bool isFareChanged = false;


		//운임
		for (int k = 0; k < 3; k++) 
		{
			bool seatAvailable = false;
			for (int l = 0; l < 5; l++) 
			{
				if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx [l] > 0 && gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx [l])].seat_num[k] > 0)
				{
					seatAvailable = true;
					break;
				}
			}
			// The change test runs before the zeroing below, so a fare cleared in this call is
			// compared against RoutePre only on a later call.
			if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[k] != gl.RoutePre [gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[k])
			{
				isFareChanged = true;
			}

			if (!seatAvailable) {
				// This writes into the shared gl.Route, so a class that no assigned plane can seat
				// keeps a fare of 0 for every other reader of the route.
				gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[k] = 0;
			}
		}

		int basic_fare = gl.GetBasicFare (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [0], gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].city [1], gl.IsCargo);

		if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[0] > 0 && gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].plane_idx[0])].model == 106)	// Twin Dream Jet
		{
			basic_fare = (int)(basic_fare*2.5f);
		}

		int fare1 = gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[0];
		int fare2 = gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[1];
		int fare3 = gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].fare[2];
		
		// The ratios compare the first class of fare with the basic fare, the second with 2.5
		// times it and the third with 5 times it; with a basic fare of 200 and fares 240/500/1500
		// the row reads "1.20/1.00/1.50".
		float fare_f1 = (float)fare1 / (float)basic_fare;
		float fare_f2 = (float)fare2 / (basic_fare * 2.5f);
		float fare_f3 = (float)fare3 / (basic_fare * 5f);

		// FareType 1 shows these ratios to two decimals and any other value shows the raw fares;
		// cargo shows only the first fare, and a zero fare shows a dash.
		if( route_list_by_airport.FareType == 1)
		{// %
			if(gl.IsCargo==1)
			{
				if(fare_f1==0)
				{
					textFare.text = "-";
				}
				else
				{
					textFare.text = string.Format("{0:0.00}",fare_f1);
				}
			}
			else
			{
				string str1 = ((fare_f1==0) ? " - " : string.Format("{0:0.00}",fare_f1));
				string str2 = ((fare_f2==0) ? "/ - " : string.Format("/{0:0.00}",fare_f2));
				string str3 = ((fare_f3==0) ? "/ - " : string.Format("/{0:0.00}",fare_f3));
				textFare.text = str1+str2+str3;
			}
		}
		else
		{// 달러
			if(gl.IsCargo==1)
			{
				if(fare_f1==0)
				{
					textFare.text = "-";
				}
				else
				{
					textFare.text = string.Format("{0}",fare1);
				}
			}
			else
			{
				string str1 = ((fare1==0) ? " - " : string.Format("{0}",fare1));
				string str2 = ((fare2==0) ? "/ - " : string.Format("/{0}",fare2));
				string str3 = ((fare3==0) ? "/ - " : string.Format("/{0}",fare3));
				textFare.text = str1+str2+str3;
			}
		}


		if (isFareChanged) 
		{
			iconChangeFare.gameObject.SetActive(true);
		} else {
			iconChangeFare.gameObject.SetActive(false);
		}

		// Below 30 percent the satisfaction text turns red here, but the color is set again
		// further down.
		textSatisfaction.text = gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].satisfaction+"%";

		if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].satisfaction < 30)
		{
			textSatisfaction.color = ImageColor._Red;
		} 
		else 
		{
			textSatisfaction.color = ImageColor._Gray;
		}
		// Index 0 of the passenger, occupancy and profit arrays is the value shown and the one the
		// trend arrows compare.
		textPassenger.text = Currency.currency(gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].passenger[0]);
		textOccupancy.text = gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].occupancy[0] + "%";
		textProfit.text = "$" + Currency.currencyL(gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].profit[0]);
		imageCodeshare.enabled = true;

		// cs 2 or 4 takes priority over stop_over when choosing the sprite; a route matching none
		// of these cases hides the image.
		if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].cs == 2 || gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].cs == 4)
		{
			// Codeshare & No plane
			imageCodeshare.sprite = route_list_by_airport.spriteStopOver[0];
		} 
		else if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].stop_over == 1) 
		{
			imageCodeshare.sprite = route_list_by_airport.spriteStopOver[1];
		} 
		else if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].stop_over == 2) 
		{
			imageCodeshare.sprite = route_list_by_airport.spriteStopOver[2];
		} 
		else
		{
			imageCodeshare.enabled = false;
		}

			// The arrows compare index 0 with index 1 when IncrementRoutes is 0, otherwise with
			// index 12; spriteUpDown[0] marks a drop, [1] a rise and [2] no change, e.g.
			// passenger[0] = 500 against 450 picks [1].
			int passenger_idx = 0;
			if (SceneLoader.gl.IncrementRoutes == 0) {
				passenger_idx = 1;
			} else {
				passenger_idx = 12;
			}

				if (gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].passenger [0] - gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].passenger [passenger_idx] < 0) {
					imagePassengerVariation.sprite = route_list_by_airport.spriteUpDown [0];
				} else if (gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].passenger [0] - gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].passenger [passenger_idx] > 0) {
					imagePassengerVariation.sprite = route_list_by_airport.spriteUpDown [1];
				} else {
					imagePassengerVariation.sprite = route_list_by_airport.spriteUpDown [2];
				}

				if (gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].occupancy [0] - gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].occupancy [passenger_idx] < 0) {
					imageOccupancyVariation.sprite = route_list_by_airport.spriteUpDown [0];
				} else if (gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].occupancy [0] - gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].occupancy [passenger_idx] > 0) {
					imageOccupancyVariation.sprite = route_list_by_airport.spriteUpDown [1];
				} else {
					imageOccupancyVariation.sprite = route_list_by_airport.spriteUpDown [2];
				}

				if (gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].profit [0] - gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].profit [passenger_idx] < 0) {
					imageProfitVariation.sprite = route_list_by_airport.spriteUpDown [0];
				} else if (gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].profit [0] - gl.Route [gl.CompanyIndex, route_list_by_airport.route [main_idx]].profit [passenger_idx] > 0) {
					imageProfitVariation.sprite = route_list_by_airport.spriteUpDown [1];
				} else {
					imageProfitVariation.sprite = route_list_by_airport.spriteUpDown [2];
				}
		//즐겨
		if (gl.CompanyIndex == 0)
		{
			// Only company index 0 gets the favorite button; favorite values 1 to 5 tint
			// spriteFavorite[1] with fixed colors, other positive values leave it white, and zero
			// or below shows spriteFavorite[0].
			buttonFavorite.gameObject.SetActive (true);
			
			//Favorite
			if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite > 0) {
				imageButtonFavorite.sprite = route_list_by_airport.spriteFavorite [1];
				if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite == 1) {
					imageButtonFavorite.color = new Color32 (240, 240, 0, 255);
				} else if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite == 2) {
					imageButtonFavorite.color = new Color32 (240, 60, 60, 255);
				} else if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite == 3) {
					imageButtonFavorite.color = new Color32 (60, 60, 240, 255);
				} else if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite == 4) {
					imageButtonFavorite.color = new Color32 (60, 240, 60, 255);
				} else if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].favorite == 5) {
					imageButtonFavorite.color = new Color32 (240, 60, 240, 255);
				} else {
					imageButtonFavorite.color = Color.white;
				}
			} else {
				imageButtonFavorite.sprite = route_list_by_airport.spriteFavorite [0];
				imageButtonFavorite.color = Color.white;
			}
		} 
		else 
		{
			buttonFavorite.gameObject.SetActive (false);
		}

		// The arrows are switched back on every call because the two branches below can disable
		// them, and a later call for another route needs them visible again.
		imagePassengerVariation.enabled = true;
		imageOccupancyVariation.enabled = true;
		imageProfitVariation.enabled = true;

		// Gray is the resting satisfaction color; a route whose start_turn equals the current
		// TurnNum shows "New" in green with traffic, profit and arrows cleared.
		textSatisfaction.color = ImageColor._Gray;
		if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].start_turn == gl.TurnNum) 
		{
			textSatisfaction.color = ImageColor._Green;
			textSatisfaction.text = "New";
			textPassenger.text = string.Empty;
			textOccupancy.text = string.Empty;
			textProfit.text = string.Empty;

			imagePassengerVariation.enabled = false;
			imageOccupancyVariation.enabled = false;
			imageProfitVariation.enabled = false;
		}

		// cs 1 is checked last so it overrides every field set above: only WaitingApprovalString
		// shows, in green, and all other text, arrows and promotion icons are cleared.
		if (gl.Route [gl.CompanyIndex, route_list_by_airport.route[main_idx]].cs == 1)
		{
			textCity0.text = route_list_by_airport.WaitingApprovalString;
			textCity0.color = new Color32( 20, 160, 20, 255);
			textCity1.text = string.Empty;
			textPlane.text = string.Empty;
			textDistance.text = string.Empty;
			textFare.text = string.Empty;
			textSchedule.text = string.Empty;
			textSatisfaction.text = string.Empty;
			textPassenger.text = string.Empty;
			imagePassengerVariation.enabled = false;
			textOccupancy.text = string.Empty;
			imageOccupancyVariation.enabled = false;
			textProfit.text = string.Empty;
			imageProfitVariation.enabled = false;
			imagePromotion0.gameObject.SetActive(false);
			imagePromotion1.gameObject.SetActive(false);
		}
	}

	public void Click()
	{
		// Over the airport, the airport leaves its view so that the route opens on the map.
		if (SceneLoader.AirportScene != null && gl.IsAirportView)
		{
			g.airport_ui_manager.BackForRouteOpen();
			SceneLoader.AirportScene.SetAirportObject(false);
			g.airport_ui_manager.gameObject.SetActive(false);
			SceneLoader.GameMainScene.SetGameMainObject(true, false);
		}
		// Whether or not the view switched above, the controller receives this row's index.
		route_list_by_airport.TabList(main_idx);
	}

	public void SelectFavorite()
	{
		// The controller gets the row index together with this row's anchored position in its
		// RectTransform.
		route_list_by_airport.TabFavorite (main_idx, gameObject.GetComponent<RectTransform> ().anchoredPosition);
	}
}
