/*
 * Lets the player set the weekly flight count and the economy, business and first fares for a
 * route that is being created or edited, reading and writing the shared game state in gl. Start
 * loads localized labels and then runs InitData, which fills fare_class, check_class, the slot
 * limits and the slider ranges before UpdateCost and UpdateView draw anything. Sliders, plus/minus
 * buttons and suggested-price buttons all write fare_class or gl.Schedules and end in UpdateCost,
 * which enables or disables the buttons. Leaving through Back, Next, OnConfirm, Close or OnCancel
 * zeroes classes the planes cannot carry and stores the fares per leg. Committing goes through
 * response, which updates gl.Route, gl.RouteSum and gl.UserAirport, opens the next view prefab and
 * destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScheduleFare : BaseObject
{
	/// <summary>
	/// Created in Start from the "makeroute_" table for the current gl.Language, so it is null
	/// until Start has run.
	/// </summary>
	private Etc.Classes.Lang.Lang lang_mgr;
	
	public RectTransform frame;
	
	public Text textTitle;
	public Text textSchedule;
	public Text textFare;
	public Text textWeek;
	public Text textScheduleBySlot;
	public Text textScheduleByPlane;
	public Text textSlotFromCity;
	public Text textScheduleBySlotValue;
	public Text textScheduleByPlaneValue;
	public Text textWeekValue;
	
	/// <summary>
	/// Airport frames in CityForRoute order; the third is hidden for a direct route and shown for a
	/// stop-over.
	/// </summary>
	public Image[] frameAirports = new Image[3];
	
	/// <summary>
	/// One line per leg of a stop-over route; UpdateView highlights the one that belongs to the leg
	/// being edited.
	/// </summary>
	public Image[] imageRouteLine = new Image[2];
	
	public Text[] textAirports = new Text[3];
	
	public Image imageCargo;
	
	/// <summary>
	/// One group per class (economy, business, first), shown or hidden from check_class in
	/// UpdateView.
	/// </summary>
	public GameObject[] groupClass = new GameObject[3];
	
	public Text[] textClassValue = new Text[3];
	
	public Text[] textClassRate = new Text[3];
	
	/// <summary>
	/// Minus/plus pairs per class: index 2*i lowers and 2*i+1 raises fare i, while 6 lowers and 7
	/// raises the weekly schedule count, matching the btn_idx values handled in MinusPlus.
	/// </summary>
	public Button[] buttonPlusMinus = new Button[8];
	
	public Button buttonNext;
	public Button buttonBack;
	public Button buttonClose;
	public Button buttonHelp;
	public Button buttonCancel;
	public Button buttonConfirm;
	
	public Text textButtonBack;
	public Text textButtonNext;
	public Text textButtonCancel;
	public Text textButtonConfirm;
	
	public Sprite spriteCargo;
	
	/// <summary>
	/// The ASCII size is used when gl.Language is 0, 2 or 3; every other language gets the smaller
	/// size.
	/// </summary>
	private const int ASCII_FONT_SIZE = 30;
	private const int UNICODE_FONT_SIZE = 25;
	
	/// <summary>
	/// Chooses which branch of response runs: creating a route record or rewriting the selected
	/// route's schedule and fares.
	/// </summary>
	private enum REQUEST{
		ADD_ROUTE	 		= 0,
		CHANGE_FARE_SCHEDULE 	= 1
	}
	
	/// <summary>
	/// Economy reference fare for the leg; business uses 2.5 times and first 5 times this value,
	/// both as slider centres and as the base of the displayed ratios.
	/// </summary>
	private int basic_fare;
	private int temp_schedule;
	
	/**********************************/
	/**		기본 data 지정			**/
	/**********************************/
	private int available_slot;
	/// <summary>
	/// Weekly schedule the edited route already holds, or 0 for a new route; it is added back to
	/// the displayed free slots because those slots belong to this route.
	/// </summary>
	private int current_route_schedule;
	/// <summary>
	/// Sum of the maximum weekly schedules that each selected plane can fly on this route.
	/// </summary>
	private int schedule_basic;
	/// <summary>
	/// Smaller of available_slot and schedule_basic; the plus button for schedules stops here.
	/// </summary>
	private int max_schedule;
	
	//Pricing Slider
	public Slider[] sliderClass = new Slider[3];
	/// <summary>
	/// Two fill bars per slider: index 2*i shows how far the fare sits below the slider midpoint,
	/// 2*i+1 how far above.
	/// </summary>
	public RectTransform[] rectSliderChangeValueFill = new RectTransform[6];
	
	/// <summary>
	/// Height, in UI units, given to the deviation fill bars.
	/// </summary>
	private int slider_height = 20; //make 20
	
	/// <summary>
	/// True for each class that at least one selected plane has seats for; classes left false are
	/// forced to fare 0 when leaving.
	/// </summary>
	bool[] check_class = new bool[3];
	/// <summary>
	/// Working fares per class, copied into gl's fare arrays for the current leg only when leaving
	/// or confirming.
	/// </summary>
	int[] fare_class = new int[3];
	/// <summary>
	/// Free slots (owned minus used) at each city in CityForRoute order; index 2 is only computed
	/// for stop-over routes.
	/// </summary>
	int[] unused_slot = new int[3];
	
	/**********************************/
	/**				Start			**/
	/**********************************/
	void Start()
	{
		// The language table has to be loaded first, since every label below is read from it.
		lang_mgr = new Etc.Classes.Lang.Lang("language", "makeroute_"+gl.Language);
		
		int FONT_SIZE = UNICODE_FONT_SIZE;
		if(gl.Language == 0 || gl.Language == 2 || gl.Language == 3) FONT_SIZE = ASCII_FONT_SIZE;
		
		textTitle.text 			= lang_mgr.getString("schedule_fare");
		textSchedule.text 		= lang_mgr.getString("schedule");
		textScheduleBySlot.text 	= lang_mgr.getString("schedule_by_slot");
		textScheduleByPlane.text	= lang_mgr.getString("schedule_by_plane");
		textFare.text 			= lang_mgr.getString("fare");
		textWeek.text 			= lang_mgr.getString("schedules_in_a_week");
		
		textScheduleBySlot.fontSize = FONT_SIZE;
		textScheduleByPlane.fontSize = FONT_SIZE;
		
		textButtonBack.text 		= lang_mgr.getString("back");
		textButtonNext.text 		= lang_mgr.getString("next");
		textButtonCancel.text 	= lang_mgr.getString("cancel");
		textButtonConfirm.text 	= lang_mgr.getString("confirm");
		
		// InitData has to run before UpdateCost and UpdateView, because both read fare_class,
		// schedule_basic, max_schedule and unused_slot, which only it sets.
		InitData();
		UpdateCost();
		UpdateView();
		
		// At this tutorial step the tutorial advances, and Close and Back are locked so the player
		// cannot leave the screen.
		if(gl.TutorialOn && gl.TutorialIdx == TutorialStep.CONFIRM_SELECT_PLANE){
			SceneLoader.tutorialMgr.Next();
			buttonClose.interactable = false;
			buttonBack.interactable = false;
		}
	}
	
	/**********************************/
	/**			Init				**/
	/**********************************/
	void InitData()
	{
		// Starts with every class unchecked; the plane scans below turn on the classes the
		// selected planes can carry.
		for(int i = 0; i < 3; i++)
		{
			check_class[i] = false;
		}
		
		// Cargo marks the economy slot as used. The economy scan that follows can overwrite this
		// from the planes' seat counts.
		if(gl.IsCargo == 1)
			check_class[0] = true;
		
		///////////////////////////////////////////////////////////////////////////////////////////
		// When user makes new route. use this part
		///////////////////////////////////////////////////////////////////////////////////////////
		if(gl.IsNewRoute)
		{
			// MakeRouteIdx chooses the leg: 0 prices the first city pair and 1 the second city
			// pair of a stop-over.
			basic_fare = gl.GetBasicFare(gl.CityForRoute[gl.MakeRouteIdx], gl.CityForRoute[gl.MakeRouteIdx + 1], gl.IsCargo);
			// Model 106 raises the reference fare by 2.5 times, for example 400 becomes 1000.
			if(gl.Plane[0, gl.SelectedPlanes[0]].model == 106)
					basic_fare = (int)(basic_fare * 2.5f);
			
			///////////////////////////////
			// init economy fare
			///////////////////////////////
			for(int i = 0; i < gl.SelectedPlaneNum; i++)
			{
				// The first selected plane with economy seats sets the fare and ends the scan. If
				// no plane has such seats, the else branch leaves fare 0 and the class unchecked.
				if(gl.Plane[0, gl.SelectedPlanes[i]].seat_num[0] > 0)
				{
					check_class[0] = true;
					// This flag is set by Back and Next for this leg, so a revisit restores the
					// fare the player left instead of recalculating it.
					if(gl.MakeRouteChanged[1 + gl.MakeRouteIdx])
					{
						fare_class[0] = gl.Economy_fare[gl.MakeRouteIdx];
					}
					else
					{
						// Averages only the competitors that charge more than zero; for example
						// 300 and 500 give 400, with integer division dropping any remainder. With
						// no such competitor the reference fare is used.
						int total_price = 0;
						int num = 0;
						for(int j = 0; j < gl.CompetitorRouteNum[gl.MakeRouteIdx]; j++)
						{
							if(gl.CompetitorRoute[gl.MakeRouteIdx, j].fare[0] > 0)
							{
								total_price += gl.CompetitorRoute[gl.MakeRouteIdx, j].fare[0];
								num++;
							}
						}
						if(num > 0)
							fare_class[0] = total_price / num;
						else
							fare_class[0] = basic_fare;
					}
					break;
				}
				else
				{
					fare_class[0] = 0;
					check_class[0] = false;
				}
			}
			
			///////////////////////////////
			// init business fare
			///////////////////////////////
			for(int i = 0; i < gl.SelectedPlaneNum; i++)
			{
				// The same scan for business; its fallback is 2.5 times the reference fare.
				if(gl.Plane[0, gl.SelectedPlanes[i]].seat_num[1] > 0)
				{
					check_class[1] = true;
					if(gl.MakeRouteChanged[1 + gl.MakeRouteIdx])
					{
						fare_class[1] = gl.Business_fare[gl.MakeRouteIdx];
					}
					else
					{
						int total_price = 0;
						int num = 0;
						for(int j = 0; j < gl.CompetitorRouteNum[gl.MakeRouteIdx]; j++)
						{
							if(gl.CompetitorRoute[gl.MakeRouteIdx, j].fare[1] > 0)
							{
								total_price += gl.CompetitorRoute[gl.MakeRouteIdx, j].fare[1];
								num++;
							}
							Debug.Log("gl.CompetitorRoute[j].fare[1] = " + gl.CompetitorRoute[gl.MakeRouteIdx, j].fare[1]);
						}
						if(num > 0)
							fare_class[1] = total_price / num;
						else
							fare_class[1] = (int)(basic_fare * 2.5f);
						Debug.Log("fare_class[1] = " + fare_class[1]);
					}
					break;
				}
				else
				{
					fare_class[1] = 0;
					check_class[1] = false;
				}
			}
			
			///////////////////////////////
			// init first fare
			///////////////////////////////
			for(int i = 0; i < gl.SelectedPlaneNum; i++)
			{
				// The same scan for first class; its fallback is 5 times the reference fare.
				if(gl.Plane[0, gl.SelectedPlanes[i]].seat_num[2] > 0)
				{
					check_class[2] = true;
					if(gl.MakeRouteChanged[1 + gl.MakeRouteIdx])
					{
						fare_class[2] = gl.First_fare[gl.MakeRouteIdx];
					}
					else
					{
						int total_price = 0;
						int num = 0;
						for(int j = 0; j < gl.CompetitorRouteNum[gl.MakeRouteIdx]; j++)
						{
							if(gl.CompetitorRoute[gl.MakeRouteIdx, j].fare[2] > 0)
							{
								total_price += gl.CompetitorRoute[gl.MakeRouteIdx, j].fare[2];
								num++;
							}
							Debug.Log("gl.CompetitorRoute[j].fare[2] = " + gl.CompetitorRoute[gl.MakeRouteIdx, j].fare[2]);
						}
						if(num > 0)
							fare_class[2] = total_price / num;
						else
							fare_class[2] = basic_fare * 5;
						Debug.Log("fare_class[2] = " + fare_class[2]);
					}
					break;
				}
				else
				{
					fare_class[2] = 0;
					check_class[2] = false;
				}
			}
		}
		///////////////////////////////////////////////////////////////////////////////////////////
		// When user changes existing route. use this part
		///////////////////////////////////////////////////////////////////////////////////////////
		else
		{
			// Editing path: SelectedPlanes and SelectedPlaneNum are rebuilt from the stored
			// route's plane_idx entries greater than 0, and the leg index is set to 0 so the
			// per-leg fare arrays use slot 0.
			gl.SelectedPlaneNum = 0;
			gl.MakeRouteIdx = 0;
			// Selected plane index
			for(int i = 0; i < 5; i++)
			{
				if(gl.Route[0, gl.SelectedRoute].plane_idx[i] > 0)
				{
					gl.SelectedPlanes[i] = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[0, gl.SelectedRoute].plane_idx[i]);
					gl.SelectedPlaneNum++;
				}
			}
			// Cargo & Passenger
			gl.IsCargo = gl.Route[0, gl.SelectedRoute].classify;
			
			///////////////////////////////
			// init economy fare
			///////////////////////////////
			for(int i = 0; i < gl.SelectedPlaneNum; i++)
			{
				// Each plane is looked up again through getPlaneArrayIndex, and the stored fare is
				// taken from the first plane that has seats in this class.
				if(gl.Plane[0, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[0, gl.SelectedRoute].plane_idx[i])].seat_num[0] > 0)
				{
					check_class[0] = true;
					fare_class[0] = gl.Route[0, gl.SelectedRoute].fare[0];
					break;
				}
				else
				{
					fare_class[0] = 0;
					check_class[0] = false;
				}
			}
			
			///////////////////////////////
			// init business fare
			///////////////////////////////
			for(int i = 0; i < gl.SelectedPlaneNum; i++)
			{
				if(gl.Plane[0, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[0, gl.SelectedRoute].plane_idx[i])].seat_num[1] > 0)
				{
					check_class[1] = true;
					fare_class[1] = gl.Route[0, gl.SelectedRoute].fare[1];
					break;
				}
				else
				{
					fare_class[1] = 0;
					check_class[1] = false;
				}
			}
			
			///////////////////////////////
			// init first fare
			///////////////////////////////
			for(int i = 0; i < gl.SelectedPlaneNum; i++)
			{
				if(gl.Plane[0, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[0, gl.SelectedRoute].plane_idx[i])].seat_num[2] > 0)
				{
					check_class[2] = true;
					fare_class[2] = gl.Route[0, gl.SelectedRoute].fare[2];
					break;
				}
				else
				{
					fare_class[2] = 0;
					check_class[2] = false;
				}
			}
			
			///////////////////////////////
			// init route cities, airports
			///////////////////////////////
			// 직항일 때
			if(gl.Route[0, gl.SelectedRoute].stop_over == 0)
			{
				// Direct route: two cities, and -1 in the third slot marks "no stop-over" for the
				// checks later in this method and in UpdateView.
				gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute].city[0];
				gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[1];
				gl.CityForRoute[2] = -1;
				
				gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute].airport[0];
				gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[1];
				gl.AirportForRoute[2] = -1;
			}
			// 1번 경유시 경유한 노선
			else if(gl.Route[0, gl.SelectedRoute].stop_over == 1)
			{
				// Stop-over 1 means the selected entry is the first leg; the next array entry
				// holds the second leg, whose destination becomes the third city.
				gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute].city[0];
				gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[1];
				gl.CityForRoute[2] = gl.Route[0, gl.SelectedRoute + 1].city[1];
				
				gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute].airport[0];
				gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[1];
				gl.AirportForRoute[2] = gl.Route[0, gl.SelectedRoute + 1].airport[1];
			}
			else
			{
				// Otherwise the selected entry is the second leg, so the previous array entry
				// supplies the origin and the selected leg supplies the stop and the destination.
				gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute-1].city[0];
				gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[0];
				gl.CityForRoute[2] = gl.Route[0, gl.SelectedRoute].city[1];
				
				gl.AirportForRoute[0] = gl.Route[0, gl.SelectedRoute-1].airport[0];
				gl.AirportForRoute[1] = gl.Route[0, gl.SelectedRoute].airport[0];
				gl.AirportForRoute[2] = gl.Route[0, gl.SelectedRoute].airport[1];
			}
			
			///////////////////////////////
			// fare default
			///////////////////////////////
			basic_fare = gl.GetBasicFare(gl.Route[0, gl.SelectedRoute].city[0], gl.Route[0, gl.SelectedRoute].city[1], gl.IsCargo);
			if(gl.Route[0, gl.SelectedRoute].plane_idx[0] > 0 && gl.Plane[0, gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[0, gl.SelectedRoute].plane_idx[0])].model == 106)
					basic_fare = (int)(basic_fare * 2.5f);
		}
		
		//////////////////////////////////////////////////////////////////////////////////////////////////////
		// calculate available slots and maximum schedules
		//////////////////////////////////////////////////////////////////////////////////////////////////////
		unused_slot[0] = gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[0]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[0]].used_slot;
		unused_slot[1] = gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[1]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[1]].used_slot;
		
		// Free slots for a direct route are the smaller of the two endpoints' free slots.
		if(unused_slot[0] < unused_slot[1])
			available_slot = unused_slot[0];
		else
			available_slot = unused_slot[1];
		
		// Each plane's weekly maximum depends on the cities and its speed; negative entries in
		// SelectedPlanes are skipped.
		schedule_basic = 0;
		if(gl.CityForRoute[2] == -1)
		{
			for(int i = 0; i < gl.SelectedPlaneNum; i++)
			{
				if(gl.SelectedPlanes[i] >= 0)
					schedule_basic += gl.GetMaxSchedule(gl.CityForRoute[0], gl.CityForRoute[1], gl.Plane[0, gl.SelectedPlanes[i]].speed);
			}
		}
		else
		{
			// The third city's free slots also cap the total.
			unused_slot[2] = gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[2]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[2]].used_slot;
			
			if(unused_slot[2] < available_slot)
				available_slot = unused_slot[2];
			// The middle city serves both legs, so each weekly schedule uses two slots there; for
			// example 7 free middle slots against an available count of 5 give 7 < 10, so the
			// count drops to 7 / 2 = 3.
			if(unused_slot[1] < available_slot * 2)
				available_slot = unused_slot[1] / 2;
			
			for(int i = 0; i < gl.SelectedPlaneNum; i++)
			{
				if(gl.SelectedPlanes[i] >= 0)
					schedule_basic += gl.GetMaxScheduleStopOver(gl.CityForRoute[0], gl.CityForRoute[1], gl.CityForRoute[2], gl.Plane[0, gl.SelectedPlanes[i]].speed);
			}
		}
		
		// The edited route's own schedule is added back because it is already counted as used; for
		// example 4 free plus a current schedule of 6 allows 10.
		if(!gl.IsNewRoute){
			available_slot += gl.Route[0, gl.SelectedRoute].schedule;
			current_route_schedule = gl.Route[0, gl.SelectedRoute].schedule;
		}
		else
			current_route_schedule = 0;
		
		// For example 10 free slots with planes able to fly 8 gives a maximum of 8.
		if(available_slot < schedule_basic)
			max_schedule = available_slot;
		else
			max_schedule = schedule_basic;
		//////////////////////////////////////////////////////////////////////////////////////////////////////
		
		// init frequency
		if(gl.IsNewRoute)
		{
			// A new route starts at the maximum unless the player already set this leg and that
			// value still fits under the maximum.
			if((gl.MakeRouteChanged[1 + gl.MakeRouteIdx] && gl.Schedules > max_schedule) || !gl.MakeRouteChanged[1 + gl.MakeRouteIdx])
				gl.Schedules = max_schedule;
		}
		else
			gl.Schedules = gl.Route[0, gl.SelectedRoute].schedule;
		
		//////////////////////////////////////////////////////////////////////////////////////////////////////
		// Slider
		//////////////////////////////////////////////////////////////////////////////////////////////////////
		int[] default_value = new int[3];
		// Keeps the initial fares aside before the ranges change, because a Slider clamps its
		// value when its range changes, and a value-changed listener that copies the slider into
		// fare_class would replace them.
		for(int i = 0; i < 3; i++)
		{
			default_value[i] = fare_class[i];
		}
		
		// Each range runs from 60% to 140% of that class's reference; for example a reference of
		// 1000 gives economy 600–1400, business 1500–3500 and first 3000–7000.
		sliderClass[0].minValue = (int)(basic_fare * 0.6f);
		sliderClass[0].maxValue = (int)(basic_fare * 1.4f);
		// The inner cast truncates the business reference before the percentage is applied,
		// matching BusinessMiddle.
		sliderClass[1].minValue = (int)((int)(basic_fare * 2.5f) * 0.6f);
		sliderClass[1].maxValue = (int)((int)(basic_fare * 2.5f) * 1.4f);
		sliderClass[2].minValue = (int)(basic_fare * 5 * 0.6f);
		sliderClass[2].maxValue = (int)(basic_fare * 5 * 1.4f);
		
		for(int i = 0; i < 3; i++)
		{
			// Setting the value clamps it to the range, so an unoffered class with fare 0 lands on
			// minValue; updateSliderFill then copies that value into fare_class, and the leaving
			// methods later reset it to 0 through check_class.
			sliderClass[i].value = default_value[i];
			
			updateSliderFill(i);
		}
	}
	
	/**********************************/
	/**		Pricing Slider			**/
	/**********************************/
	public void updateCostBySlider(int slider_idx){
		// Copies the slider position, truncated to an int, into the working fare and refreshes the
		// labels and buttons.
		fare_class[slider_idx] = (int)sliderClass[slider_idx].value;
		
		UpdateCost();
	}
	public void updateSliderFill(int slider_idx)
	{
		int changeValueIdx = slider_idx;
		// The midpoint equals the class reference fare when the range is symmetric; for example
		// 600–1400 gives 1000.
		int sliderValue = (int)((sliderClass[changeValueIdx].minValue + sliderClass[changeValueIdx].maxValue) / 2);
		
		if(sliderClass[changeValueIdx].value < sliderValue){
			// Bar length is the distance from the midpoint times the slider width per fare unit;
			// for a 400-wide slider over 800 units, a fare of 800 draws 200 * 0.5 = 100 units on
			// the lower bar.
			rectSliderChangeValueFill[changeValueIdx * 2].sizeDelta = new Vector2((sliderValue - sliderClass[changeValueIdx].value) * (sliderClass[changeValueIdx].GetComponent<RectTransform>().rect.width / (sliderClass[changeValueIdx].maxValue - sliderClass[changeValueIdx].minValue)), slider_height);
			rectSliderChangeValueFill[changeValueIdx * 2 + 1].sizeDelta = Vector2.zero;
		}
		else if(sliderClass[changeValueIdx].value > sliderValue){
			rectSliderChangeValueFill[changeValueIdx * 2].sizeDelta = Vector2.zero;
			rectSliderChangeValueFill[changeValueIdx * 2 + 1].sizeDelta = new Vector2((sliderClass[changeValueIdx].value - sliderValue) * (sliderClass[changeValueIdx].GetComponent<RectTransform>().rect.width / (sliderClass[changeValueIdx].maxValue - sliderClass[changeValueIdx].minValue)), slider_height);
		}
		else{
			rectSliderChangeValueFill[changeValueIdx * 2].sizeDelta = Vector2.zero;
			rectSliderChangeValueFill[changeValueIdx * 2 + 1].sizeDelta = Vector2.zero;
		}
		
		// Keeps the working fare in step with the slider as the fill bars are redrawn.
		fare_class[changeValueIdx] = (int)sliderClass[changeValueIdx].value;
		
		UpdateCost();
	}
	
	/**********************************/
	/**		Pricing Button			**/
	/**********************************/
	public void updateCostByButton()
	{
		// Pushes the fares changed by buttons back into the sliders, whose values get clamped to
		// their ranges.
		for(int i = 0; i < 3; i++)
		{
			// 슬라이더 값 조정
			sliderClass[i].value = fare_class[i];
		}
		
		UpdateCost();
	}
	
	/**********************************/
	/**	Update Cost					**/
	/**********************************/
	void UpdateCost()
	{
		// str display
		for(int i = 0; i < 3; i++)
		{
			// Writes each class's fare into its label.
			textClassValue[i].text = (string.Empty + fare_class[i]);
		}
		
		// color display
		if(gl.Schedules >= schedule_basic && gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule > 0)
			textWeekValue.color = new Color(0.0f, 230.0f/255.0f, 50.0f/255.0f);
		else
			textWeekValue.color = new Color(1.0f, 1.0f, 1.0f);
		
		textWeekValue.text = string.Empty + gl.Schedules;
		
		// button display
		if(gl.Schedules >= max_schedule)
		{
			SetGui.SetButtonDisable(buttonPlusMinus[7]);
		}
		else
		{
			SetGui.SetButtonEnable(buttonPlusMinus[7]);
		}
		
		if(gl.Schedules <= 1)
		{
			SetGui.SetButtonDisable(buttonPlusMinus[6]);
		}
		else
		{
			SetGui.SetButtonEnable(buttonPlusMinus[6]);
		}
		
		// When changing route, the second setting of stopover is unable to change the schedule.
		if((gl.IsNewRoute && gl.MakeRouteIdx == 1) || (!gl.IsNewRoute && gl.Route[0, gl.SelectedRoute].stop_over == 2))
		{
			SetGui.SetButtonDisable(buttonPlusMinus[6]);
			SetGui.SetButtonDisable(buttonPlusMinus[7]);
		}
		
		for(int i = 0; i < 3; i++)
		{
			// Each class's minus and plus buttons are disabled at the slider bounds, compared as
			// truncated ints.
			if(fare_class[i] <= (int)sliderClass[i].minValue)
			{
				SetGui.SetButtonDisable(buttonPlusMinus[i * 2]);
			}
			else
			{
				SetGui.SetButtonEnable(buttonPlusMinus[i * 2]);
			}
			if(fare_class[i] >= (int)sliderClass[i].maxValue)
			{
				SetGui.SetButtonDisable(buttonPlusMinus[i * 2 + 1]);
			}
			else
			{
				SetGui.SetButtonEnable(buttonPlusMinus[i * 2 + 1]);
			}
		}

		// Shows each fare as a ratio of its class reference with two decimals; for example 1200
		// against 1000 shows (1.20).
		textClassRate[0].text = string.Format("({0:0.00})", ((float)fare_class[0] / basic_fare));
		textClassRate[1].text = string.Format("({0:0.00})", (((float)fare_class[1]) / (basic_fare * 2.5f)));
		textClassRate[2].text = string.Format("({0:0.00})", ((float)fare_class[2] / (basic_fare * 5)));
		
		// Confirm is enabled only when the schedule or a fare differs from the stored route entry.
		if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule != gl.Schedules || gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0] != fare_class[0]
			|| gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[1] != fare_class[1] || gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[2] != fare_class[2])
			SetGui.SetButtonEnable(buttonConfirm);
		else
			SetGui.SetButtonDisable(buttonConfirm);
	}
	
	/**********************************/
	/**	Cost Adjustment				**/
	/**********************************/
	public void MinusPlus(int btn_idx)
	{
		// Each button moves one step, and the sound plays only when the value actually changes
		// inside its bounds.
		if(btn_idx == 0)
		{
			if(fare_class[0] > (int)sliderClass[0].minValue)
			{
				gl.PlaySound_PlusMinus();
				fare_class[0]--;
			}
		}
		else if(btn_idx == 1)
		{
			if(fare_class[0] < (int)sliderClass[0].maxValue)
			{
				gl.PlaySound_PlusMinus();
				fare_class[0]++;
			}
		}
		else if(btn_idx == 2)
		{
			if(fare_class[1] > (int)sliderClass[1].minValue)
			{
				gl.PlaySound_PlusMinus();
				fare_class[1]--;
			}
		}
		else if(btn_idx == 3)
		{
			if(fare_class[1] < (int)sliderClass[1].maxValue)
			{
				gl.PlaySound_PlusMinus();
				fare_class[1]++;
			}
		}
		else if(btn_idx == 4)
		{
			if(fare_class[2] > (int)sliderClass[2].minValue)
			{
				gl.PlaySound_PlusMinus();
				fare_class[2]--;
			}
		}
		else if(btn_idx == 5)
		{
			if(fare_class[2] < (int)sliderClass[2].maxValue)
			{
				gl.PlaySound_PlusMinus();
				fare_class[2]++;
			}
		}
		else if(btn_idx == 6)
		{
			// Schedule changes are ignored on the second leg of a stop-over.
			if(gl.Route[0, gl.SelectedRoute].stop_over != 2)
			{
				if(gl.Schedules > 1)
				{
					gl.PlaySound_PlusMinus();
					gl.Schedules--;
				}
			}
		}
		else if(btn_idx == 7)
		{
			if(gl.Route[0, gl.SelectedRoute].stop_over != 2)
			{
				if(gl.Schedules < max_schedule)
				{
					gl.PlaySound_PlusMinus();
					gl.Schedules++;
				}
			}
		}
		
		// Shared refresh step so the sliders show the new fare.
		updateCostByButton();
	}
	
	/**********************************/
	/**	Suggested Price				**/
	/**********************************/
	public void EconomyMiddle()
	{
		// Suggested price: resets the economy fare to the reference fare.
		gl.PlaySound_ClickButton();
		fare_class[0] = basic_fare;
		
		updateCostByButton();
	}
	public void BusinessMiddle()
	{
		gl.PlaySound_ClickButton();
		fare_class[1] = (int)(basic_fare * 2.5f);
		
		updateCostByButton();
	}
	public void FirstMiddle()
	{
		gl.PlaySound_ClickButton();
		fare_class[2] = basic_fare * 5;
		
		updateCostByButton();
	}
	
	/**********************************/
	/**		  Back 					**/
	/**********************************/
	public void Back()
	{
		// Classes that no selected plane offers are saved as 0 in the per-leg fare arrays.
		gl.PlaySound_BackButton();
		
		for(int i = 0; i < 3; i++)
		{
			if(!check_class[i]){
				fare_class[i] = 0;
			}
		}
		
		gl.Economy_fare[gl.MakeRouteIdx] = fare_class[0];
		gl.Business_fare[gl.MakeRouteIdx] = fare_class[1];
		gl.First_fare[gl.MakeRouteIdx] = fare_class[2];
		
		if(gl.IsNewRoute)
		{
			// Marks this leg as visited so that InitData restores these fares next time.
			gl.MakeRouteChanged[1 + gl.MakeRouteIdx] = true;
			
			// Leaving the second leg returns to service selection; leaving the first leg returns
			// to plane selection.
			if(gl.MakeRouteIdx == 1)
			{
				gl.MakeRouteIdx = 0;	// set init, 새로운 노선 생성시에는 반드시 이 return에서 index가 0으로 초기화 되어야 함.
				GameObject schedule_fare = Resources.Load<GameObject>("SubView/MakeRoute/SelectServiceVC");
				Instantiate(schedule_fare);
			}
			else
			{
				GameObject select_models = Resources.Load<GameObject>("SubView/MakeRoute/SelectPlanesVC");		// 항공기선택 창 생성
				Instantiate(select_models);
			}
			Destroy(this.gameObject);
		}
		else
		{
			// When editing, any change is committed through response, and with no change the
			// screen returns to route management without writing.
			if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule != gl.Schedules || gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0] != gl.Economy_fare[gl.MakeRouteIdx]
				|| gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[1] != gl.Business_fare[gl.MakeRouteIdx] || gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[2] != gl.First_fare[gl.MakeRouteIdx])
			{
				response(REQUEST.CHANGE_FARE_SCHEDULE);
			}
			else
			{
				GameObject route_management = Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC");
				var temp = GameObject.Instantiate(route_management);
				temp.transform.SetParent(SceneLoader.GameMainScene.transform);
				temp = null;
				Destroy(this.gameObject);
			}
		}
	}
	/**********************************/
	/**	  Route Management	 		**/
	/**********************************/
	public void OnCancel()
	{
		// Ignored during the tutorial; otherwise the edits are thrown away and route management
		// reopens under the main scene.
		if(gl.TutorialOn){
			return;
		}
		
		gl.PlaySound_BackButton();
		GameObject route_management = Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC");
		var temp = GameObject.Instantiate(route_management);
		temp.transform.SetParent(SceneLoader.GameMainScene.transform);
		temp = null;
		Destroy(this.gameObject);
	}
	
	/**********************************/
	/**		  Ok/Confirm 			**/
	/**********************************/
	public void OnConfirm()
	{
		// Saves the fares per leg like Back, but commits only when something differs; with no
		// change nothing happens.
		for(int i = 0; i < 3; i++)
		{
			if(!check_class[i])
				fare_class[i] = 0;
		}
		
		gl.Economy_fare[gl.MakeRouteIdx] = fare_class[0];
		gl.Business_fare[gl.MakeRouteIdx] = fare_class[1];
		gl.First_fare[gl.MakeRouteIdx] = fare_class[2];
		
		if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule != gl.Schedules || gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0] != fare_class[0]
			|| gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[1] != fare_class[1] || gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[2] != fare_class[2])
		{
			response(REQUEST.CHANGE_FARE_SCHEDULE);
		}
	}
	
	/**********************************/
	/**		  Close 				**/
	/**********************************/
	public void Close()
	{
		// Ignored during the tutorial; otherwise asks for confirmation, which closeMessageYes
		// handles under message 191.
		if(gl.TutorialOn){
			return;
		}
		
		showMessageBox(3, 191);
	}
	
	public void Help()
	{
		// HelpNum selects which help page the help view shows.
		gl.PlaySound_HelpButton();
		gl.HelpNum = 5;
		GameObject go = Resources.Load<GameObject>("SubView/HelpVC");
		Instantiate(go);
	}
	
	public void Next()
	{
		// Saves the fares per leg before any branch, so a warning dialog cannot lose them.
		for(int i = 0; i < 3; i++)
		{
			if(!check_class[i]){
				fare_class[i] = 0;
			}
		}
		
		gl.Economy_fare[gl.MakeRouteIdx] = fare_class[0];
		gl.Business_fare[gl.MakeRouteIdx] = fare_class[1];
		gl.First_fare[gl.MakeRouteIdx] = fare_class[2];
		
		// When free slots fall below what the planes can fly, warning 156 is shown and
		// ChangeViewByMessageClose continues once it closes.
		if(available_slot < schedule_basic) {
			showMessageBox (2, 156, null, true);
		}
		else if(gl.IsCargo == 0)
		{
			gl.PlaySound_OpeningPage();
			gl.MakeRouteChanged[1 + gl.MakeRouteIdx] = true;
			
			GameObject select_service = Resources.Load<GameObject>("SubView/MakeRoute/SelectServiceVC");
			Instantiate(select_service);
			
			Destroy(this.gameObject);
		}
		else
		{
			showMessageBox (3, 31);
		}
	}
	
	/**********************************/
	/**			UpdateView			**/
	/**********************************/
	public void UpdateView()
	{
		// Editing shows Cancel and Confirm; creating shows Back and Next.
		if(!gl.IsNewRoute)
		{
			buttonClose.gameObject.SetActive(false);
			buttonNext.gameObject.SetActive(false);
			buttonBack.gameObject.SetActive(false);
			buttonCancel.gameObject.SetActive(true);
			buttonConfirm.gameObject.SetActive(true);
		}
		else
		{
			buttonNext.gameObject.SetActive(true);
			buttonBack.gameObject.SetActive(true);
			buttonCancel.gameObject.SetActive(false);
			buttonConfirm.gameObject.SetActive(false);
		}
		
		for(int i = 0; i < 3; i++)
			frameAirports[i].color = Color.white;
		
		imageRouteLine[0].color = Color.white;
		imageRouteLine[1].color = Color.white;
		
		// Labels show free slots including the ones this route already holds; the middle city of a
		// stop-over counts them twice, for example 3 free plus a schedule of 4 shows 11.
		if(gl.CityForRoute[2] == -1){
			frameAirports[2].gameObject.SetActive(false);
			
			textAirports[0].text = gl.City[gl.CityForRoute[0]].name + " : " + (unused_slot[0] + current_route_schedule);
			textAirports[1].text = gl.City[gl.CityForRoute[1]].name + " : " + (unused_slot[1] + current_route_schedule);
		}
		else{
			frameAirports[2].gameObject.SetActive(true);
			
			textAirports[0].text = gl.City[gl.CityForRoute[0]].name + " : " + (unused_slot[0] + current_route_schedule);
			textAirports[1].text = gl.City[gl.CityForRoute[1]].name + " : " + (unused_slot[1] + current_route_schedule * 2);
			textAirports[2].text = gl.City[gl.CityForRoute[2]].name + " : " + (unused_slot[2] + current_route_schedule);
			
			// Highlights the frames of the leg being set: frames 1 and 2 for the second leg,
			// frames 0 and 1 for the first.
			if((gl.IsNewRoute && gl.MakeRouteIdx == 1) || (!gl.IsNewRoute && gl.Route[0, gl.SelectedRoute].stop_over == 2)){
				frameAirports[1].color = ImageColor._SkyBlue;
				frameAirports[2].color = ImageColor._SkyBlue;
				
				imageRouteLine[0].color = ImageColor._SkyBlue;
			}
			else{
				frameAirports[0].color = ImageColor._SkyBlue;
				frameAirports[1].color = ImageColor._SkyBlue;
				
				imageRouteLine[1].color = ImageColor._SkyBlue;
			}
		}
		
		// For cargo the class icon changes; the loop after it sets every group from check_class,
		// so that loop decides what is visible.
		if(gl.IsCargo == 1)
		{
			imageCargo.sprite = spriteCargo;
			
			for(int i = 1; i < 3; i++)
			{
				groupClass[i].SetActive(false);
			}
		}
		for(int i = 0; i < 3; i++)
		{
			groupClass[i].SetActive(check_class[i]);
		}
		
		textScheduleBySlotValue.text = (string.Empty + available_slot);
		textScheduleByPlaneValue.text = (string.Empty + schedule_basic);
		textWeekValue.text = (string.Empty + gl.Schedules);
		
		// The same confirm-button rule as in UpdateCost, applied when the view is first drawn.
		if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule != gl.Schedules || gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0] != fare_class[0]
			|| gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[1] != fare_class[1] || gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[2] != fare_class[2])
			SetGui.SetButtonEnable(buttonConfirm);
		else
			SetGui.SetButtonDisable(buttonConfirm);
	}
	
	/// <summary>
	/// After the slot warning closes, the flow continues just as Next would: passenger routes open
	/// service selection and cargo routes ask for confirmation 31.
	/// </summary>
	protected override void ChangeViewByMessageClose(int message_index) {
		if( message_index == 156 ) {
			if(gl.IsCargo == 0)
			{
				gl.MakeRouteChanged[1 + gl.MakeRouteIdx] = true;
				
				GameObject select_service = Resources.Load<GameObject>("SubView/MakeRoute/SelectServiceVC");
				Instantiate(select_service);
				
				Destroy(this.gameObject);
			}
			else
			{
				showDelayMessageBox (3, 31, null, false);
			}
		}
	}

	/// <summary>
	/// Yes on 31 creates the cargo route; yes on 191 drops the whole route creation, clears its
	/// progress flags and closes without opening another view.
	/// </summary>
	protected override void closeMessageYes(int message_index){
		base.closeMessageYes (message_index);
		
		if(message_index ==  31)
		{
			response(REQUEST.ADD_ROUTE);
		}
		else if(message_index == 191){
			gl.MakeRouteIdx = 0;	// set init, 새로운 노선 생성시에는 반드시 이 return에서 index가 0으로 초기화 되어야 함.
			for(int i = 0; i < 5; i++)
			{
				gl.MakeRouteChanged[i] = false;
			}
			gl.IsNewRoute = false;
			Destroy (this.gameObject);
		}
	}
	
	/**********************************/
	/**  Apply route changes 		**/
	/**********************************/
	void response(REQUEST request_idx)
	{
		// New route create
		if(request_idx == REQUEST.ADD_ROUTE)
		{
			/**********************************/
			/**		Generate new route		**/
			/**********************************/
			if(gl.RouteNum[0] == 0)
			{
				// The new route's idx is one past the idx of the last array entry, or 1 for the
				// first route.
				gl.Route[0, gl.RouteNum[0]].idx = 1;
			}
			else
			{
				gl.Route[0, gl.RouteNum[0]].idx = gl.Route[0, gl.RouteNum[0] - 1].idx + 1;
			}
			
			// The record is written at the next free array position, RouteNum[0], with every
			// statistic and expense set to zero.
			gl.Route[0, gl.RouteNum[0]].classify = gl.IsCargo;
			gl.Route[0, gl.RouteNum[0]].city[0] = gl.CityForRoute[0];
			gl.Route[0, gl.RouteNum[0]].city[1] = gl.CityForRoute[1];
			gl.Route[0, gl.RouteNum[0]].airport[0] = gl.AirportForRoute[0];
			gl.Route[0, gl.RouteNum[0]].airport[1] = gl.AirportForRoute[1];
			gl.Route[0, gl.RouteNum[0]].cs = 0;
			
			gl.Route[0, gl.RouteNum[0]].satisfaction = 0;
			// Links each selected plane and the route both ways; empty plane positions are stored
			// as -1.
			for(int i = 0; i < 5; i++)
			{
				if(gl.SelectedPlanes[i] >= 0)
				{
					gl.Route[0, gl.RouteNum[0]].plane_idx[i] = gl.Plane[0, gl.SelectedPlanes[i]].idx;
					gl.Plane[0, gl.SelectedPlanes[i]].route_idx = gl.Route[0, gl.RouteNum[0]].idx;
				}
				else
					gl.Route[0, gl.RouteNum[0]].plane_idx[i] = -1;
			}
			gl.Route[0, gl.RouteNum[0]].schedule = gl.Schedules;
			// Only the economy fare is taken from this leg's fare array; business and first are
			// stored as 0.
			gl.Route[0, gl.RouteNum[0]].fare[0] = gl.Economy_fare[gl.MakeRouteIdx];
			gl.Route[0, gl.RouteNum[0]].fare[1] = 0;
			gl.Route[0, gl.RouteNum[0]].fare[2] = 0;
			gl.Route[0, gl.RouteNum[0]].cabin_service_set = 0;
			gl.Route[0, gl.RouteNum[0]].service_satisfaction = 0;
			gl.Route[0, gl.RouteNum[0]].start_turn = gl.TurnNum;
			gl.Route[0, gl.RouteNum[0]].stop_over = 0;
			gl.Route[0, gl.RouteNum[0]].passenger[0] = 0;
			gl.Route[0, gl.RouteNum[0]].favorite = 0;
			gl.Route[0, gl.RouteNum[0]].fare_income = 0;
			gl.Route[0, gl.RouteNum[0]].additional_income = 0;
			gl.Route[0, gl.RouteNum[0]].personal_exp = 0;
			gl.Route[0, gl.RouteNum[0]].depreciation_exp = 0;
			gl.Route[0, gl.RouteNum[0]].flight_exp = 0;
			gl.Route[0, gl.RouteNum[0]].slot_exp = 0;
			gl.Route[0, gl.RouteNum[0]].fuel_exp = 0;
			gl.Route[0, gl.RouteNum[0]].maintenance_exp = 0;
			for(int j = 0; j < 3; j++)
				gl.Route[0, gl.RouteNum[0]].occupancy_class[j] = 0;
			for(int j = 0; j < 13; j++)
				gl.Route[0, gl.RouteNum[0]].occupancy[j] = 0;
			for(int j = 0; j < 13; j++)
				gl.Route[0, gl.RouteNum[0]].passenger[j] = 0;
			for(int j = 0; j < 13; j++)
				gl.Route[0, gl.RouteNum[0]].profit[j] = 0;
			
			// Maps the new idx to its array position before the count grows, then the map draws
			// the route line at that position.
			gl.RouteArrayIndex[0][gl.Route[0, gl.RouteNum[0]].idx] = gl.RouteNum[0];
			gl.RouteNum[0]++;
			
			List<int> newRouteIndexList = new List<int>();
			newRouteIndexList.Add(gl.RouteNum[0] - 1);
			
			SceneLoader.Mmgr.AddUserRouteLine(newRouteIndexList);
			SceneLoader.Cmgr.SetCityLabel();
			
			/////RouteSum
			gl.RouteSum[gl.CityForRoute[0], gl.CityForRoute[1]].company_num[gl.IsCargo]++;
			// The city-pair totals are kept symmetric: both directions get one more company and
			// this route's schedules, in the passenger or cargo slot.
			gl.RouteSum[gl.CityForRoute[0], gl.CityForRoute[1]].schedule_num[gl.IsCargo] += gl.Schedules;
			gl.RouteSum[gl.CityForRoute[1], gl.CityForRoute[0]].company_num[gl.IsCargo]++;
			gl.RouteSum[gl.CityForRoute[1], gl.CityForRoute[0]].schedule_num[gl.IsCargo] += gl.Schedules;
			
			// Each schedule takes one slot at both endpoints.
			gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[0]].used_slot += gl.Schedules;
			gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[1]].used_slot += gl.Schedules;
			
			// Clears the creation state so the next route starts again from leg 0.
			gl.MakeRouteIdx = 0;
			gl.IsNewRoute = false;
			for (int i = 0; i < 5; i++)
			{
				gl.MakeRouteChanged[i] = false;
			}
			g.game_main_vc.updateValueText();
			
			gl.PlaySound_AfterOpeningNewRoute();
			GameObject end_route = Resources.Load<GameObject>("SubView/MakeRoute/EndMakeRouteVC");
			Instantiate(end_route);
			Destroy(this.gameObject);
		}
		// Schedule fare edit
		else if(request_idx == REQUEST.CHANGE_FARE_SCHEDULE)
		{
			// Route totals move by the schedule change for the edited leg, and for both legs when
			// the first leg of a stop-over is edited; for example 5 to 8 adds 3 in each direction.
			// Second legs skip this step.
			if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over < 2){
				int count = 1;
				if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1)
					count = 2;
				for(int i=0; i<count; i++){
					// Read inside the loop, before the stored schedule is overwritten below, so
					// each leg gets the same change.
					int changed_schedule = gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule;
					gl.RouteSum[gl.CityForRoute[i], gl.CityForRoute[i+1]].schedule_num[gl.IsCargo] += (gl.Schedules - changed_schedule);
					gl.RouteSum[gl.CityForRoute[i+1], gl.CityForRoute[i]].schedule_num[gl.IsCargo] += (gl.Schedules - changed_schedule);
				}
			}
			
			// Slot usage is adjusted by the change before the new schedule is stored; reversing
			// this order would make the change zero.
			gl.UserAirport[gl.CompanyIndex, gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[0]].used_slot += (gl.Schedules - gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule);
			gl.UserAirport[gl.CompanyIndex, gl.Route[gl.CompanyIndex, gl.SelectedRoute].city[1]].used_slot += (gl.Schedules - gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule);
			
			gl.Route[gl.CompanyIndex, gl.SelectedRoute].schedule = gl.Schedules;
			gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[0] = gl.Economy_fare[gl.MakeRouteIdx];
			gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[1] = gl.Business_fare[gl.MakeRouteIdx];
			gl.Route[gl.CompanyIndex, gl.SelectedRoute].fare[2] = gl.First_fare[gl.MakeRouteIdx];
			// Editing the first leg of a stop-over carries the same schedule and slot change onto
			// the second leg in the next array entry, so both legs keep one frequency.
			if(gl.Route[gl.CompanyIndex, gl.SelectedRoute].stop_over == 1)
			{
				int second_int = gl.SelectedRoute + 1;
				gl.UserAirport[gl.CompanyIndex, gl.Route[gl.CompanyIndex, second_int].city[0]].used_slot += (gl.Schedules - gl.Route[gl.CompanyIndex, second_int].schedule);
				gl.UserAirport[gl.CompanyIndex, gl.Route[gl.CompanyIndex, second_int].city[1]].used_slot += (gl.Schedules - gl.Route[gl.CompanyIndex, second_int].schedule);
				
				gl.Route[gl.CompanyIndex, second_int].schedule = gl.Schedules;
			}

			// Returns to route management under the main scene and refreshes the city labels for
			// the new schedules.
			gl.PlaySound_OpeningPage();
			GameObject route_management = Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC");
			var temp = GameObject.Instantiate(route_management);
			temp.transform.SetParent(SceneLoader.GameMainScene.transform);
			temp = null;
			
			SceneLoader.Cmgr.SetCityLabel();
			
			Destroy(this.gameObject);
		}
	}

}
