/*
 * Builds the panel for opening a new route from the cities in gl.CityForRoute; a third entry of -1
 * means a direct route, anything else a stopover route. Start fills the localized labels, lays out
 * two or three MakeRouteUnit rows, then calls GetAvailablePlanes before UpdateView, because
 * UpdateView reads the plane count, name list and range flag that GetAvailablePlanes leaves in
 * fields. UpdateView checks planes, slots, counter or warehouse, and office at each airport, and
 * enables the open button only when every check passes. The button handlers store the chosen city,
 * airport or facility in gl fields before opening another view.
 */
using System;
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

public class MakeRoute : BaseObject
{
	// 1.[Variable for Language Setting]
	Lang lang_mgr;

	// 2.[Variable for UI]
	// 2-2)Image
	// Route
	public Image imageIcon;
	// Competitor
	public Image imageSingleCompetitor;
	/// <summary>
	/// One entry per leg of a stopover route: index 0 is the first to second city, index 1 the
	/// second to third; the distance, flight time and competitor arrays use the same indexing.
	/// </summary>
	public Image[] imageStopOverCompetitor;

	// 2-3)Text
	// Title
	public Text textTitle;
	
	// Route Planes Info
	public Text textPlane;
	public Text textPlaneValue;
	public Text textRange;
	public Text textCompany;
	public Text textSchedule;
	
	// Route Info
	public Text textSingleDistance;
	public Text textSingleFlightTime;
	public Text[] textStopOverDistance;
	public Text[] textStopOverFlightTime;

	// 2-4)Button
	public Button buttonPlane;
	public Button buttonOpen;
	public Button buttonSingleCompetitor;
	public Button[] buttonStopOverCompetitor;
	
	// 2-5)Sprite
	public Sprite[] spriteIcon = new Sprite[3];	// passenger, cargo, stopover
	public Sprite spriteCounter;
	public Sprite spriteWarehouse;
	public Sprite spriteCompetitor;
	public Sprite spriteCodeshare;
	
	// 3-8)MakeRouteUnit
	public MakeRouteUnit[] make_route_unit = new MakeRouteUnit[3];
	
	/// <summary>
	/// ASCII_FONT_SIZE is used for languages 0, 2 and 3, and UNICODE_FONT_SIZE for the others; only
	/// textPlane gets this size.
	/// </summary>
	const int ASCII_FONT_SIZE = 30;
	const int UNICODE_FONT_SIZE = 25;
	
	// 4.[Variable
	int available_planes;
	/// <summary>
	/// Holds at most two plane model names, then the "and_more" text; it is rebuilt by
	/// GetAvailablePlanes.
	/// </summary>
	string available_planes_name;
	/// <summary>
	/// Set to 0 for a model with classnum above 0 and 1 otherwise, so that it can be compared
	/// directly with gl.IsCargo.
	/// </summary>
	int plane_type;
	/// <summary>
	/// Starts true in each UpdateView call and is cleared by any failing requirement; it alone
	/// decides whether buttonOpen is enabled.
	/// </summary>
	bool check_route;
	/// <summary>
	/// Set true when any unassigned plane can fly the route distance, whatever its type, order
	/// status or lifetime; it only controls the warning text in UpdateView.
	/// </summary>
	bool range_enough;
	
	// 5.[Object]
	public GameObject objSingleRouteGroup;
	public GameObject objStopOverRouteGroup;
	
	enum REQUEST
	{
		COMPETITOR_DATA,
		STOPVER_COMPETITOR_DATA,
	}

	// Use this for initialization
	void Start () {
		// Registers this panel in g.make_route_vc; Close sets it back to null.
		g.make_route_vc = this;
		lang_mgr = new Lang("language", "makeroute_" + gl.Language);

		int unicode_font_size = UNICODE_FONT_SIZE;
		// language(0=en,1=ko,2=fr,3=ge,4=jp,5=cn)
		if (gl.Language == 0 || gl.Language == 2 || gl.Language == 3) {
			unicode_font_size = ASCII_FONT_SIZE;
		}
			
		textTitle.text = lang_mgr.getString("new_route_open");

		for (int i=0; i<3; i++) {
			make_route_unit[i].textSlot.text = lang_mgr.getString("available_slot");
			make_route_unit[i].textOffice.text = lang_mgr.getString("office");
			if (gl.IsCargo == 0) {
				make_route_unit[i].textCounter.text = lang_mgr.getString("counter");
			} else {
				make_route_unit[i].textCounter.text = lang_mgr.getString("cargo_storage");
			}
		}
		
		textPlane.text 	= lang_mgr.getString("available_planes");
		textPlane.fontSize = unicode_font_size;

		buttonOpen.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("open_route");

		// For a direct route, row 1 moves to row 2's position and row 2 is hidden, so the
		// destination row sits where the last city of a stopover route would be.
		if (gl.CityForRoute[2] == -1) {
			make_route_unit[1].GetComponent<RectTransform>().anchoredPosition = make_route_unit[2].GetComponent<RectTransform>().anchoredPosition;
			make_route_unit[2].gameObject.SetActive(false);
			objSingleRouteGroup.SetActive(true);
			objStopOverRouteGroup.SetActive(false);
		} else {
			make_route_unit[2].gameObject.SetActive(true);
			objSingleRouteGroup.SetActive(false);
			objStopOverRouteGroup.SetActive(true);
			// Both leg competitor buttons start disabled; updateCompetitor, called from
			// UpdateView, enables them per leg.
			SetGui.SetButtonDisable(buttonStopOverCompetitor[0]);
			SetGui.SetButtonDisable(buttonStopOverCompetitor[1]);
		}

		// Must run before UpdateView, which reads available_planes, available_planes_name and
		// range_enough.
		GetAvailablePlanes();
		UpdateView();

		// In the tutorial the first airport's slot, counter and office buttons are locked; at the
		// CONFIRM_MAKE_ROUTE step the second airport's buttons are locked too.
		if (gl.TutorialOn) {
			SetGui.SetButtonDisable(make_route_unit[0].buttonSlot);
			SetGui.SetButtonDisable(make_route_unit[0].buttonCounter);
			SetGui.SetButtonDisable(make_route_unit[0].buttonOffice);
			make_route_unit[0].buttonGoAirport.enabled = false;
			if (gl.TutorialIdx == TutorialStep.CONFIRM_MAKE_ROUTE) {
				SetGui.SetButtonDisable(make_route_unit[1].buttonSlot);
				SetGui.SetButtonDisable(make_route_unit[1].buttonCounter);
				SetGui.SetButtonDisable(make_route_unit[1].buttonOffice);
				SetGui.SetButtonDisable(make_route_unit[1].buttonGoAirport);
				make_route_unit[1].buttonGoAirport.enabled = false;
			}
		}
	}

	public void GetAvailablePlanes() {
		available_planes = 0;
		available_planes_name = string.Empty;

		// For a stopover route the required range is the longer leg, but never less than 7500.
		// Example: legs of 3000 and 5000 give 7500; legs of 9000 and 4000 give 9000. A direct
		// route uses its own distance with no floor.
		int distance = gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1]);
		if (gl.CityForRoute[2] > -1) {
			int distance2 = gl.GetDistance(gl.CityForRoute[1], gl.CityForRoute[2]);
			distance = Mathf.Max(distance, distance2, 7500);
		}
				
		for (int i=0; i<gl.PlaneNum[0]; i++) {
			// A route_idx of -1 marks a plane not yet assigned to a route; only these are
			// considered.
			if (gl.Plane[0, i].route_idx == -1) { // available plane
				if (gl.Plane[0, i].flight_range >= distance) {
					range_enough = true;
				}
					
				if (gl.PlaneInfo[gl.Plane[0, i].model].classnum > 0) {
					plane_type = 0;
				} else {
					plane_type = 1;
				}
						
				// A plane counts only if its type matches gl.IsCargo, order_status is 0, it has
				// lifetime left and enough range.
				if (plane_type == gl.IsCargo && gl.Plane[0, i].order_status == 0 && gl.Plane[0, i].lifetime_left > 0 && gl.Plane[0, i].flight_range >= distance) {
					available_planes++;
					// Example with four matching planes A, B, C, D: after A the text is "A", after
					// B it is "A, B", at C the "and_more" text is appended, and D changes nothing.
					if (available_planes == 1) {
						available_planes_name = gl.PlaneInfo[gl.Plane[0, i].model].name;
					} else if (available_planes < 3) {
						available_planes_name = available_planes_name + ", " + gl.PlaneInfo[gl.Plane[0, i].model].name;
					} else if (available_planes == 3) {
						available_planes_name = available_planes_name + " " + lang_mgr.getString("and_more");
					}
				}
			}
		}
	}
	
	public void UpdateView() {
		check_route = true;

		// 1) Route Info
		if (gl.CityForRoute[2] == -1) {
			// spriteIcon is indexed by gl.IsCargo for a direct route, and index 2 is used for a
			// stopover route.
			imageIcon.sprite = spriteIcon[gl.IsCargo];
			if (gl.DistanceUnits == 0) {
				textSingleDistance.text = Currency.currency(gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1])) + "km";
			} else {
				textSingleDistance.text = Currency.currency(gl.Kilometers2Miles(gl.GetDistance(gl.CityForRoute[0], gl.CityForRoute[1]))) + "mile";
			}
			int flighttime = gl.GetFlightTime(gl.CityForRoute[0], gl.CityForRoute[1], 0.8f);
			// The flight time is split by 60 with a zero-padded remainder; a value of 135 shows as
			// "EST 2:15".
			textSingleFlightTime.text = string.Format("EST {0}:{1:00}", flighttime/60, flighttime%60);
		} else {
			imageIcon.sprite = spriteIcon[2];
			for (int i=0; i<2; i++) {
				if (gl.DistanceUnits == 0) {
					textStopOverDistance[i].text = Currency.currency(gl.GetDistance(gl.CityForRoute[i], gl.CityForRoute[i+1])) + "km";
				} else {
					textStopOverDistance[i].text = Currency.currency(gl.Kilometers2Miles(gl.GetDistance(gl.CityForRoute[i], gl.CityForRoute[i+1]))) + "mile";
				}
						
				int flighttime = gl.GetFlightTime(gl.CityForRoute[i], gl.CityForRoute[i+1], 0.8f);
				textStopOverFlightTime[i].text = string.Format("EST {0}:{1:00}", flighttime/60, flighttime%60);
			}
		}
		
		// 2) Route Planes Info
		if (available_planes > 0) {
			textPlaneValue.text = available_planes_name;
		} else {
			textPlaneValue.text = lang_mgr.getString("no");
			check_route = false;
		}

		// 3) Route Airport Info
		int rowNumber = (gl.CityForRoute[2] == -1) ? 1 : 2;
		for (int i=0; i<=rowNumber; i++) {
			make_route_unit[i].imageNationalFlag.sprite = gl.createNationalFlagSprite(gl.CityForRoute[i]);
			
			make_route_unit[i].textCity.text = gl.City[gl.CityForRoute[i]].name;
			make_route_unit[i].textAirport.text = gl.AirportInfo[gl.CityForRoute[i]].name;	
			// The city name is light sky blue when the company has a branch there, and white
			// otherwise.
			if (gl.UserCity[gl.CompanyIndex, gl.CityForRoute[i]].branch > 0) {
				make_route_unit[i].textCity.color = ImageColor._LightSkyBlue;
			} else {
				make_route_unit[i].textCity.color = Color.white;
			}

			// The slot button stays enabled at every airport, even when free slots remain.
			SetGui.SetButtonEnable(make_route_unit[i].buttonSlot);
			// Free slots are owned_slot minus used_slot; zero or fewer shows "no" in red and
			// blocks opening.
			if (gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].used_slot > 0) {
				make_route_unit[i].textSlotValue.text = (gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].used_slot).ToString();
				make_route_unit[i].textSlotValue.color = ImageColor._Orange;
			} else {
				make_route_unit[i].textSlotValue.text = lang_mgr.getString("no");
				make_route_unit[i].textSlotValue.color = ImageColor._Red;
				check_route = false;
			}

			if (gl.IsCargo == 0) {
				make_route_unit[i].imageCounterIcon.sprite = spriteCounter; 
				// A missing counter, or one at 100% usage or more, blocks opening. Its button can
				// then be used unless the airport has neither a counter nor owned slots; a usable
				// counter disables the button and shows usage to one decimal, such as "42.5%".
				if (gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].counter == 0 || gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].counter_usage >= 100f) {
					if (gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].counter == 0 && gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].owned_slot == 0) {
						SetGui.SetButtonDisable(make_route_unit[i].buttonCounter);
					} else {
						SetGui.SetButtonEnable(make_route_unit[i].buttonCounter);
					}

					if (gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].counter == 0) {
						make_route_unit[i].textCounterValue.text = lang_mgr.getString("not_yet");
					} else {
						make_route_unit[i].textCounterValue.text = "100%";
					}
					make_route_unit[i].textCounterValue.color = ImageColor._Red;
					check_route = false;
				} else {
					SetGui.SetButtonDisable(make_route_unit[i].buttonCounter);
					make_route_unit[i].textCounterValue.text = string.Format("{0:0.0}", gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].counter_usage) + "%";
					make_route_unit[i].textCounterValue.color = ImageColor._Orange;
				}
			} else {
				make_route_unit[i].imageCounterIcon.sprite = spriteWarehouse;
				// For cargo, any warehouse counts as running and its usage is not checked; having
				// none blocks opening.
				if (gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].warehouse > 0) {
					SetGui.SetButtonDisable(make_route_unit[i].buttonCounter);
					make_route_unit[i].textCounterValue.text = lang_mgr.getString("running");
					make_route_unit[i].textCounterValue.color = ImageColor._Orange;
				} else {
					if (gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].warehouse == 0 && gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].owned_slot == 0) {
						SetGui.SetButtonDisable(make_route_unit[i].buttonCounter);
					} else {
						SetGui.SetButtonEnable(make_route_unit[i].buttonCounter);
					}
					make_route_unit[i].textCounterValue.text = lang_mgr.getString("not_yet");
					make_route_unit[i].textCounterValue.color = ImageColor._Red;
					check_route = false;
				}
			}

			// The office follows the same rules as the passenger counter: missing or at 100% usage
			// blocks opening, and the button stays disabled while the office is usable.
			if (gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].office == 0 || gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].office_usage >= 100f)  
			{
				if (gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].office == 0 && gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].owned_slot == 0) {
					SetGui.SetButtonDisable(make_route_unit[i].buttonOffice);
				} else {
					SetGui.SetButtonEnable(make_route_unit[i].buttonOffice);
				}
				if (gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].office == 0) {
					make_route_unit[i].textOfficeValue.text = lang_mgr.getString("not_yet");
				} else {
					make_route_unit[i].textOfficeValue.text = "100%";
				}
				make_route_unit[i].textOfficeValue.color = ImageColor._Red;
				check_route = false;
			} else {
				SetGui.SetButtonDisable(make_route_unit[i].buttonOffice);
				make_route_unit[i].textOfficeValue.text = string.Format("{0:0.0}", gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[i]].office_usage) + "%";
				make_route_unit[i].textOfficeValue.color = ImageColor._Orange;
			}
		}
		
		// 4) Range Check
		if (range_enough) {
			textRange.text = string.Empty;
		} else {
			textRange.text = lang_mgr.getString("not_enough_range");
		}

		// Called before the open button is set; the competitor buttons do not affect check_route.
		updateCompetitor ();

		if (check_route) {
			SetGui.SetButtonEnable(buttonOpen);
		} else {
			SetGui.SetButtonDisable(buttonOpen);
		}
	}

	void updateCompetitor ()
	{
		if (gl.CityForRoute[2] == -1) {
			// The company and schedule counts come from gl.RouteSum for the two cities, taken from
			// the column chosen by gl.IsCargo; with no competitors both texts are emptied and the
			// button is disabled.
			if (gl.RouteSum[gl.CityForRoute[0],gl.CityForRoute[1]].company_num[gl.IsCargo] > 0) {
				textCompany.text = gl.RouteSum [gl.CityForRoute [0], gl.CityForRoute [1]].company_num [gl.IsCargo] + lang_mgr.getString ("company");
				textSchedule.text = gl.RouteSum [gl.CityForRoute [0], gl.CityForRoute [1]].schedule_num [gl.IsCargo] + lang_mgr.getString ("schedules");
				// Competitor buttons stay disabled during the tutorial even when competitors
				// exist.
				if (!gl.TutorialOn) {
					SetGui.SetButtonEnable (buttonSingleCompetitor);
				} else {
					SetGui.SetButtonDisable (buttonSingleCompetitor);
				}
			} else {
				textCompany.text = string.Empty;
				textSchedule.text = string.Empty;
				SetGui.SetButtonDisable (buttonSingleCompetitor);
			}
			imageSingleCompetitor.sprite = spriteCompetitor;
		} else {
			for (int i = 0; i < 2; i++) {
				if (gl.RouteSum [gl.CityForRoute [i], gl.CityForRoute [i + 1]].company_num [gl.IsCargo] > 0) {
					if (!gl.TutorialOn) {
						SetGui.SetButtonEnable (buttonStopOverCompetitor [i]);
					} else {
						SetGui.SetButtonDisable (buttonStopOverCompetitor [i]);
					}
				} else {
					SetGui.SetButtonDisable (buttonStopOverCompetitor [i]);
				}
				imageStopOverCompetitor [i].sprite = spriteCompetitor;
			}
		}
	}
	
	/// <summary>
	/// btn_idx selects the route city and airport to show. Unity's Destroy takes effect at the end
	/// of the frame, so the tutorial step and scene load below still run after it is called.
	/// </summary>
	public void AirportFromMakeRoute(int btn_idx) {	
		gl.PlaySound_OpeningPage();
		
		gl.IsAirportView = true;
		gl.IsAirportFromMakeRoute = true;
		gl.SelectedCityforAirport = gl.CityForRoute[btn_idx];
		gl.SelectedAirportforAirport = gl.AirportForRoute[btn_idx];

		GameObject.Destroy(base.gameObject);
		
		// 튜토리얼모드
		if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.MAKE_ROUTE_VIEW) {
			SceneLoader.tutorialMgr.Next();
		}
		
		// load airport scene
		gl.IsAirportView = true;
		SceneLoader.LoadAirportScene(gl.AirportInfo[gl.SelectedCityforAirport].background_img, SubviewType.MakeRoute);
	}
	
	public void OnRequestSlot(int btn_idx) {
		gl.PlaySound_OpeningPage();
		
		gl.SelectedCityforAirport = gl.CityForRoute[btn_idx];
		gl.SelectedAirportforAirport = gl.AirportForRoute[btn_idx];
		// A slot request is refused with a message once owned slots reach 75% of the airport's
		// total; with 40 total slots, owning 30 blocks the request.
		if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].owned_slot >= gl.AirportInfo[gl.SelectedCityforAirport].total_slot * 0.75f) {
			showMessageBox(2, 215);
			return;
		}
		// The request view opens only when the airport level is 0 or more and the city exists;
		// otherwise the tap does nothing beyond the sound.
		if ((gl.AirportInfo[gl.SelectedCityforAirport].level >= 0) && (gl.City[gl.SelectedCityforAirport].exist == 1)) { // available request	
			Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSlotsVC"));
		}
	}
	
	public void OnRequestSub(int btn_idx) {
		gl.PlaySound_OpeningPage();

		// 1) selected facility num & airport
		if (btn_idx < 10) {
			gl.SelectedFacility = btn_idx;
			gl.SelectedCityforAirport = gl.CityForRoute[0];
			gl.SelectedAirportforAirport = gl.AirportForRoute[0];
		} else if (btn_idx < 100) {
			gl.SelectedFacility = btn_idx/10;
			gl.SelectedCityforAirport = gl.CityForRoute[1];
			gl.SelectedAirportforAirport = gl.AirportForRoute[1];
		} else {
			gl.SelectedFacility = btn_idx/100;
			gl.SelectedCityforAirport = gl.CityForRoute[2];
			gl.SelectedAirportforAirport = gl.AirportForRoute[2];
		}

		// 2) Check Requirement
		if ((gl.AirportInfo[gl.SelectedCityforAirport].level >= 0) && (gl.City[gl.SelectedCityforAirport].exist == 1)) { // available request
			if (gl.IsCargo == 0) {
				Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSubVC"));
			} else {
				// 화물기에선 취사시설 대신 창고가 필요
				if (gl.SelectedFacility == 1) {
					gl.SelectedFacility = 4;
					Instantiate(Resources.Load<GameObject>("SubView/AirportScene/BuildSubVC"));
				} else {
					Instantiate(Resources.Load<GameObject>("SubView/AirportScene/RequestSubVC"));
				}
			}
		}
	}
	
	public void ViewCompetitor(int idx)
	{
		gl.PlaySound_OpeningPage();

		// The leg index goes to gl.MakeRouteIdx, which the competitor list reads along with the
		// flag set below.
		gl.MakeRouteIdx = idx;
		gl.IsViewCompetitorFromMakeRoute = true;
		Instantiate(Resources.Load<GameObject>("SubView/CompetitorList/CompetitorListVC"));
		GameObject.Destroy (base.gameObject);
	}
	
	public void OrderPlane() {
		gl.IsBuyPlaneFromSeatOrUpgrade = false; // set as from MakeRoute
		Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/OrderPlaneVC"));
		// The panel is only deactivated, not destroyed, so it keeps its state while the order view
		// is open.
		base.gameObject.SetActive(false);
	}

	public void OpenRoute() {
		gl.PlaySound_OpeningPage();
		
		gl.IsSeatConfigurationFromPlaneDetail = true;

		// Resets the saved scroll state of the plane selection grid so that it opens at the start.
		gl.SaveSelectPlanesScrollStartIndex = 0; // For Grid View
		gl.SaveSelectPlanesScrollOffset = Vector3.zero;

		gl.MakeRouteIdx = 0;
		
		Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/SelectPlanesVC"));
		GameObject.Destroy(base.gameObject);
	}
	
	public void Help() {
		gl.PlaySound_HelpButton();
		
		gl.HelpNum = 2;
		Instantiate(Resources.Load<GameObject>("SubView/HelpVC"));
	}
	
	public void Close() {
		// Closing is ignored during the tutorial.
		if (gl.TutorialOn) return;
		
		gl.PlaySound_ClosingPage();

		g.make_route_vc = null;
		gl.IsMapView = true; // back declaration
		gl.IsNewRoute = false;
		GameObject.Destroy(base.gameObject);
	}
}
