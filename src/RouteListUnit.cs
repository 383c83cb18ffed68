/*
 * Fills one row of a route list scroll view with one route of the current company and passes row
 * taps back to the owning RouteList. Init caches the controlling RouteList and the shared
 * SceneLoader.gl state, so it must run before UpdateUnit, which reads both. UpdateUnit maps its
 * row index through route_list.route to an entry of gl.Route for gl.CompanyIndex, then sets texts,
 * colors, icons and arrows; blocks near its end overwrite earlier ones for routes started this
 * turn and for routes with cs 1. The main_idx stored by UpdateUnit is what Click and
 * SelectFavorite hand back to RouteList.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RouteListUnit : ScrollViewUnit {
	public Text			textCity0;
	public Text			textCity1;
	public Text			textDistance;
	public Text			textPlane;
	public Image		iconChangeSchedule;
	public Text			textSchedule;
	public Image		iconChangeFare;
	public Text			textFare;
	public Text			textSatisfaction;
	public Text			textPassenger;
	public Text			textOccupancy;
	public Text			textProfit;
	public Image		imageBackground;
	public Image		imageCodeshare;
	public Image		imagePassengerVariation;
	public Image		imageOccupancyVariation;
	public Image		imageProfitVariation;
	public Image		imagePromotion0;
	public Image		imagePromotion1;
	public Button		buttonFavorite;
	public Image		imageButtonFavorite;

	/// <summary>
	/// Set in Init by casting the controller; it is null if the controller is not a RouteList.
	/// </summary>
	RouteList			route_list;

	Global				gl;


	/// <summary>
	/// Caches the controller and global state that every other method here reads, and sizes both
	/// city labels from the list's shared FontSize.
	/// </summary>
	public override void Init (MonoBehaviour _unit_controller) {
		base.Init(_unit_controller);
		route_list = _unit_controller as RouteList;
		gl = SceneLoader.gl;

		textCity0.fontSize = route_list.FontSize;
		textCity1.fontSize = route_list.FontSize;
	}


	/// <summary>
	/// Here _main_idx is a position in route_list.route, not a route number;
	/// route_list.route[main_idx] gives the index into gl.Route and gl.RoutePre for the current
	/// company.
	/// </summary>
	public override void UpdateUnit (int _main_idx) {
		main_idx = _main_idx;
		// Slot 0 holds the first assigned plane; a value above 0 is treated below as a plane being
		// present.
		int plane_idx = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[0];

		textCity0.text = gl.City[gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0]].name;
		textCity1.text = gl.City[gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1]].name;
		// Counts the companies on this city pair from RouteSum, picked for the cargo or passenger
		// side by gl.IsCargo.
		int company_num = gl.RouteSum[gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1]].company_num[gl.IsCargo];
		// Black when viewing another company whose user has is_mna_user set; otherwise green when
		// at most one company (company_num 0 or 1) flies the pair, red for two or more.
		if (gl.CompanyIndex > 0 && gl.OtherUser.is_mna_user) {
			textCity0.color = ImageColor._Black;
			textCity1.color = ImageColor._Black;
		} else if (company_num <= 1) {
			textCity0.color = new Color(0.0784313725f, 0.6274509804f, 0.0784313725f, 1f);		// green
			textCity1.color = new Color(0.0784313725f, 0.6274509804f, 0.0784313725f, 1f);		// green
		} else {
			textCity0.color = ImageColor._Red;
			textCity1.color = ImageColor._Red;
		}

		// 좌석 프로모션 여부
		if (gl.UserAirport[gl.CompanyIndex, gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0]].promotion > 0) {
			// Each endpoint's promotion is read from that city's UserAirport entry, so the two
			// icons can differ.
			imagePromotion0.gameObject.SetActive(true);
		} else {
			imagePromotion0.gameObject.SetActive(false);
		}
		if (gl.UserAirport[gl.CompanyIndex, gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1]].promotion > 0) {
			imagePromotion1.gameObject.SetActive(true);
		} else {
			imagePromotion1.gameObject.SetActive(false);
		}

		// DistanceUnits 0 shows kilometres; any other value converts to miles.
		if (gl.DistanceUnits == 0) {
			textDistance.text = Currency.currency(gl.GetDistance(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1])) + "km";
		} else {
			textDistance.text = Currency.currency(gl.Kilometers2Miles(gl.GetDistance(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1]))) + "mi";
		}

		textPlane.color = ImageColor._Black;
		// Counts occupied extra slots 1 to 4; for example slots [7,3,0,0,0] give plane_count 1 and
		// the text "model name +1" for the first plane.
		if (plane_idx > 0) {
			int	plane_count = 0;
			for (int p = 1; p < 5; p ++) {
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[p] > 0) {
					plane_count ++;
				}
			}
			// The second leg of a stop-over route (stop_over 2) shows no plane name.
			if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].stop_over == 2) {
				textPlane.text = string.Empty;
			} else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[1] > 0) {
				textPlane.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.CompanyIndex, plane_idx)].model].name + " +" + plane_count;
			} else {
				textPlane.text = gl.PlaneInfo[gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.CompanyIndex, plane_idx)].model].name;
			}
		} else {
			// With no first plane, a route with cs 2 shows nothing, any other shows a red "No
			// plane".
			if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].cs == 2) {
				textPlane.text = string.Empty;
			} else {
				textPlane.text = "No plane";
				textPlane.color = ImageColor._Red;
			}
			
		}

		textSchedule.text = string.Empty + gl.Route[gl.CompanyIndex, route_list.route[main_idx]].schedule;
		// The change icon appears whenever this turn's schedule differs from the RoutePre copy.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].schedule != gl.RoutePre[gl.CompanyIndex, route_list.route[main_idx]].schedule) {
			iconChangeSchedule.gameObject.SetActive(true);
		} else {
			iconChangeSchedule.gameObject.SetActive(false);
		}

		int	max_schedule = 0;
		// Sums the maximum schedule for every slot whose value is 0 or more, using that plane's
		// speed; the city set depends on stop_over.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].stop_over == 0) {
			for (int p = 0; p < 5; p ++) {
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[p] >= 0) {
					max_schedule += gl.GetMaxSchedule(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1],
								gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[p])].speed);
				}
			}
		} else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].stop_over == 1) {
			// For stop_over 1 the third city is the destination of the next gl.Route entry, so
			// that entry is read as the continuing leg.
			for (int p = 0; p < 5; p ++) {
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[p] >= 0) {
					max_schedule += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1],
											gl.Route[gl.CompanyIndex, route_list.route[main_idx]+1].city[1], gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[p])].speed)
					;
				}
			}
		} else {
			// For other stop_over values the first city is the origin of the previous gl.Route
			// entry.
			for (int p = 0; p < 5; p ++) {
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[p] >= 0) {
					max_schedule += gl.GetMaxScheduleStopOver(gl.Route[gl.CompanyIndex, route_list.route[main_idx]-1].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1],
												gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[p])].speed);
				}
			}
		}
		// Green only when the schedule is positive and reaches the summed maximum; a schedule of 0
		// stays black even if the maximum is 0.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].schedule >= max_schedule && gl.Route[gl.CompanyIndex, route_list.route[main_idx]].schedule > 0) {
			textSchedule.color = ImageColor._Green;
		} else {
			textSchedule.color = ImageColor._Black;
		}

		bool fare_changed = false;
		// Checks each of the three classes: a class counts as offered if any assigned plane (slot
		// above 0) has seats in it.
		for (int c = 0; c < 3; c ++) {
			bool class_check = false;
			for (int p = 0; p < 5; p ++) {
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[p] > 0 && gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[p])].seat_num[c] > 0) {
					class_check = true;
					break;
				}
			}
			// The change test runs before the reset below, so it compares the fare as stored at
			// the start of this call.
			if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].fare[c] != gl.RoutePre[gl.CompanyIndex, route_list.route[main_idx]].fare[c]) {
				fare_changed = true;
			}
			if (!class_check) {
				// Writes back to gl.Route, so refreshing the row also sets the fare of a class no
				// assigned plane offers to 0.
				gl.Route[gl.CompanyIndex, route_list.route[main_idx]].fare[c] = 0;
			}
		}
		int basic_fare = gl.GetBasicFare(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[0], gl.Route[gl.CompanyIndex, route_list.route[main_idx]].city[1], gl.IsCargo);
		// For plane model 106 in slot 0 the basic fare is multiplied by 2.5 and truncated; for
		// example 200 becomes 500.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[0] > 0 && gl.Plane[gl.CompanyIndex, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[gl.CompanyIndex, route_list.route[main_idx]].plane_idx[0])].model == 106) {
			basic_fare = (int)(basic_fare * 2.5f);
		}
		int f1 = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].fare[0];
		int f2 = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].fare[1];
		int f3 = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].fare[2];
		// The reference for class 0 is the basic fare, for class 1 it is 2.5 times that, for class
		// 2 it is 5 times; with basic 200 and fares 300/1000/2000 the rates are 1.50/2.00/2.00.
		float	fareRate1 = (float)f1 / (float)basic_fare;
		float	fareRate2 = f2 / ((float)basic_fare * 2.5f);
		float	fareRate3 = f3 / ((float)basic_fare * 2.5f * 2.0f);
		// FareType 1 shows rates with two decimals, any other value shows raw fares; cargo shows
		// only the first fare, and a zero fare prints as a dash.
		if (route_list.FareType == 1) {
			// Rate
			if (gl.IsCargo == 1) {
				if (fareRate1 == 0f) {
					textFare.text = "-";
				} else {
					textFare.text = string.Format("{0:0.00}", fareRate1);
				}
			} else {
				string	f1R = (fareRate1 == 0f ? " - " : string.Format("{0:0.00}", fareRate1));
				string	f2R = (fareRate2 == 0f ? "/ - " : string.Format("/{0:0.00}", fareRate2));
				string	f3R = (fareRate3 == 0f ? "/ - " : string.Format("/{0:0.00}", fareRate3));
				textFare.text = f1R + f2R + f3R;
			}
		} else {
			if (gl.IsCargo == 1) {
				if (fareRate1 == 0f) {
					textFare.text = "-";
				} else {
					textFare.text = string.Format("{0}", f1);
				}
			} else {
				string	f1R = (f1 == 0 ? " - " : string.Format("{0}", f1));
				string	f2R = (f2 == 0 ? "/ - " : string.Format("/{0}", f2));
				string	f3R = (f3 == 0 ? "/ - " : string.Format("/{0}", f3));
				textFare.text = f1R + f2R + f3R;
			}
		}

		if (fare_changed) {
			iconChangeFare.gameObject.SetActive(true);
		} else {
			iconChangeFare.gameObject.SetActive(false);
		}

		// Satisfaction below 30 is red, anything else gray.
		textSatisfaction.text = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].satisfaction + "%";
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].satisfaction < 30) {
			textSatisfaction.color = ImageColor._Red;
		} else {
			textSatisfaction.color = ImageColor._Gray;
		}

		textPassenger.text = Currency.currency(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].passenger[0]);
		textOccupancy.text = gl.Route[gl.CompanyIndex, route_list.route[main_idx]].occupancy[0] + "%";
		textProfit.text = "$" + Currency.currencyL(gl.Route[gl.CompanyIndex, route_list.route[main_idx]].profit[0]);

		// Enabled first so a row left hidden by an earlier update shows again when one of the
		// cases below matches.
		imageCodeshare.enabled = true;
		// Codeshare states 2 and 4 take priority over the stop-over icons.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].cs == 2 || gl.Route[gl.CompanyIndex, route_list.route[main_idx]].cs == 4) {	// agreement
			imageCodeshare.sprite = route_list.spriteStopOver[0];		// CodeShare
		} else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].stop_over == 1) {
			imageCodeshare.sprite = route_list.spriteStopOver[1];		// Stop-over
		} else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].stop_over == 2) {
			imageCodeshare.sprite = route_list.spriteStopOver[2];		// Stop-over to
		} else {
			imageCodeshare.enabled = false;
		}

		int	idx = 0;
		// With IncrementRoutes 0 the arrows compare entry 0 of the history arrays with entry 1,
		// otherwise with entry 12.
		if (SceneLoader.gl.IncrementRoutes == 0) {
			idx = 1;
		} else {
			idx = 12;
		}
		// spriteUpDown[0] is used when the current value is lower, [1] when higher and [2] when
		// equal, for passengers, occupancy and profit alike.
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].passenger[ 0 ] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].passenger[ idx ] < 0) {
			imagePassengerVariation.sprite = route_list.spriteUpDown[0];
		} else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].passenger[ 0 ] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].passenger[ idx ] > 0) {
			imagePassengerVariation.sprite = route_list.spriteUpDown[1];
		} else {
			imagePassengerVariation.sprite = route_list.spriteUpDown[2];
		}
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].occupancy[ 0 ] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].occupancy[ idx ] < 0) {
			imageOccupancyVariation.sprite = route_list.spriteUpDown[0];
		} else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].occupancy[ 0 ] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].occupancy[ idx ] > 0) {
			imageOccupancyVariation.sprite = route_list.spriteUpDown[1];
		} else {
			imageOccupancyVariation.sprite = route_list.spriteUpDown[2];
		}
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].profit[ 0 ] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].profit[ idx ] < 0) {
			imageProfitVariation.sprite = route_list.spriteUpDown[0];
		} else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].profit[ 0 ] - gl.Route[gl.CompanyIndex, route_list.route[main_idx]].profit[ idx ] > 0) {
			imageProfitVariation.sprite = route_list.spriteUpDown[1];
		} else {
			imageProfitVariation.sprite = route_list.spriteUpDown[2];
		}

		// The favorite button exists only for company index 0; favorite 1 to 5 choose yellow, red,
		// blue, green and magenta tints on the filled sprite, and any other positive value stays
		// white.
		if (gl.CompanyIndex == 0) {
			buttonFavorite.gameObject.SetActive(true);
			if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite > 0) {
				imageButtonFavorite.sprite = route_list.spriteFavorite[1];
				if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite == 1) {
					imageButtonFavorite.color = new Color(240f / 255f, 240f / 255f, 0f / 255f);
				} else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite == 2) {
					imageButtonFavorite.color = new Color(240f / 255f, 60f / 255f, 60f / 255f);
				} else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite == 3) {
					imageButtonFavorite.color = new Color(60f / 255f, 60f / 255f, 240f / 255f);
				} else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite == 4) {
					imageButtonFavorite.color = new Color(60f / 255f, 240f / 255f, 60f / 255f);
				} else if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].favorite == 5) {
					imageButtonFavorite.color = new Color(240f / 255f, 60f / 255f, 240f / 255f);
				} else {
					imageButtonFavorite.color = Color.white;
				}
			} else {
				imageButtonFavorite.sprite = route_list.spriteFavorite[0];
				imageButtonFavorite.color = Color.white;
			}
		} else {
			buttonFavorite.gameObject.SetActive(false);
		}

		// Re-enabled on every update, since the two blocks below can disable them and nothing else
		// in this method turns them back on.
		imagePassengerVariation.enabled = true;
		imageOccupancyVariation.enabled = true;
		imageProfitVariation.enabled = true;

		// 최근 만들어진 노선
		// This must stay after the stats and arrows are filled in, because a route started this
		// turn blanks them and shows "New".
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].start_turn == gl.TurnNum) {
			textSatisfaction.color = ImageColor._Green;
			textSatisfaction.text = "New";
			textPassenger.text = string.Empty;
			textOccupancy.text = string.Empty;
			textProfit.text = string.Empty;
			imagePassengerVariation.enabled = false;
			imageOccupancyVariation.enabled = false;
			imageProfitVariation.enabled = false;
		}
		
		// CODESHARE 대기
		if (gl.Route[gl.CompanyIndex, route_list.route[main_idx]].cs == 1) {
			// Runs last so it overrides all earlier output, including the "New" state: a route
			// with cs 1 shows only the waiting text in green and hides every stat and both
			// promotion icons.
			textCity0.text = route_list.WaitingApprovalString;
			textCity0.color = new Color(0.0784313725f, 0.6274509804f, 0.0784313725f, 1f);		// green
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


	/// <summary>
	/// Opens the route's tab with the stored main_idx, except when the list was opened from an
	/// airport, where taps do nothing.
	/// </summary>
	public void Click () {
		if (!gl.IsRouteListFromAirport) {
			route_list.TabList(main_idx);
		}
	}


	/// <summary>
	/// Passes the row's anchored position so RouteList can place its favorite selection relative to
	/// this row.
	/// </summary>
	public void SelectFavorite () {
		route_list.TabFavorite(main_idx, GetComponent<RectTransform>().anchoredPosition);
	}
}
