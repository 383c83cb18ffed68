/*
 * Renders one row of the competitor list from gl.CompetitorRoute[gl.MakeRouteIdx, main_idx], which
 * the owning CompetitorList fills before the scroll view creates rows. Init must run first because
 * it caches gl and the owning list. UpdateUnit then formats the company, stop-over icon, planes,
 * schedule, fares, satisfaction, occupancy, passengers, profit and name values. Fares are shown
 * either as entered or divided by the route's basic fare, depending on the list's FareType, and
 * the view button sends this row's index back to the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CompetitorListUnit : ScrollViewUnit
{
	public Image imageCodeShare;
	public Text textCompany;
	public Text textPlane;
	public Text textSchedule;
	public Text textFare;
	public Text textSatisfaction;
	public Text textOccupancy;
	public Text textPassenger;
	public Text textProfit;
	public Text textNameValue;
	public Button buttonView;
    	private CompetitorList competitor_list;  
  
  	private Global gl;

	public override void Init (MonoBehaviour _unit_controller)
	{
		base.Init (_unit_controller);

		gl = SceneLoader.gl;
		// The controller is taken as the CompetitorList; the stop-over sprites and FareType are
		// read from it.
		competitor_list = _unit_controller as CompetitorList;
	}
  
	public override void UpdateUnit (int main_idx)
	{
		this.main_idx = main_idx;
  		string buffer = string.Empty;  		
  		
		textCompany.text = gl.CompetitorRoute [gl.MakeRouteIdx,main_idx].company_name;
			
  		if(gl.CompetitorRoute[gl.MakeRouteIdx,main_idx].stop_over > 0)
  		{
			// A stop_over of 1 shows the first sprite; any larger value shows the second.
			if(gl.CompetitorRoute[gl.MakeRouteIdx,main_idx].stop_over == 1)
			{
				imageCodeShare.sprite = competitor_list.spriteStopOver1;
			}
			else
			{
				imageCodeShare.sprite = competitor_list.spriteStopOver2;
			}
			imageCodeShare.gameObject.SetActive(true);
  		}
  		else
  		{
  			imageCodeShare.gameObject.SetActive(false);
  		}

	// Names the first model and, when the second slot is filled, adds the count of filled slots
	// after the first. For example, models 12, 7, 7, -1, -1 give the name of model 12 followed by
	// " + 2". If the second slot is empty, no count is shown even when later slots are filled.
	if(gl.CompetitorRoute[gl.MakeRouteIdx,main_idx].model[0]>=0)
	{
		buffer = gl.PlaneInfo [gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].model[0]].name;
		int plane_idx = 0;
		for (int i=1; i<5; i++) {
			if (gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].model [i] >= 0) {
				plane_idx++;
			}
		}

		if (gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].model [1] >= 0)
		{
			buffer += " + " + plane_idx;
		}

	}
	else if(gl.CompetitorRoute[gl.MakeRouteIdx,main_idx].cs != 2 )
	{
		buffer = "No plane";
	}
	else
	{
		buffer = string.Empty;
	}

	textPlane.text = buffer;

	textSchedule.text = gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].schedule.ToString ();
	// Fare
	int basicfare = 0;
	// Calculate Basic
	if (!gl.IsNewRoute) {
		// The basic fare comes from the route's city pair: the selected route when editing, or
		// gl.CityForRoute at gl.MakeRouteIdx and the next index for a new route.
		basicfare = gl.GetBasicFare (gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [0],
			gl.
                Route [gl.CompanyIndex, gl.SelectedRoute].city [1], gl.IsCargo);
	} else {
		basicfare = gl.GetBasicFare (gl.CityForRoute [gl.MakeRouteIdx],
			gl.CityForRoute [gl.MakeRouteIdx + 1], gl.IsCargo);
	}

	// If The Game was finished in 1.0 version, it may be failed to find competitor route data when play after in 1.1.
	// Therefore you should check whether CompetitorRoute[].model[] has enough information to calculate booking class size. 

	if (gl.CompetitorRoute[gl.MakeRouteIdx,main_idx].model[0] > 0)
	{
		// When the first model is 106 the basic fare is multiplied by 2.5 (400 becomes 1000),
		// which lowers every relative fare in that row.
		if (gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].model [0] == 106)
		{
			basicfare = (int)((float)basicfare * 2.5f);
		}
	}

	// Convert Absolute Fare Value --> Relative Fare Value
	int p_fare = gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].fare [0];
	int b_fare = gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].fare [1];
	int f_fare = gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].fare [2];
	// The first fare is divided by the basic fare, the second by 2.5 times it and the third by 5
	// times it. With a basic fare of 200 and fares of 300, 1000 and 2000, this gives 1.50, 2.00
	// and 2.00.
	float relative_p_fare = (float)p_fare / (float)basicfare;
	float relative_b_fare = (float)b_fare / ((float)basicfare * 2.5f);
	float relative_f_fare = (float)f_fare / ((float)basicfare * 5f);

	// In both modes a zero fare shows as a dash, and the second and third values are each prefixed
	// with a slash.
	if (competitor_list.FareType == 1)
	{
		string str_p_fare = relative_p_fare==0? " - ":string.Format("{0:0.00}",relative_p_fare);
		string str_b_fare = relative_b_fare==0? "/ - ":string.Format("/{0:0.00}",relative_b_fare);
		string str_f_fare = relative_f_fare==0? "/ - ":string.Format("/{0:0.00}",relative_f_fare);
		textFare.text = str_p_fare + str_b_fare + str_f_fare;
	}
	else
	{
		string str_p_fare = p_fare==0? " - ": string.Format("{0}",p_fare);
		string str_b_fare = b_fare==0? "/ - ": string.Format("/{0}",b_fare);
		string str_f_fare = f_fare==0? "/ - ": string.Format("/{0}",f_fare);
		textFare.text = str_p_fare + str_b_fare + str_f_fare;
	}
	textSatisfaction.text = gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].satisfaction.ToString () + "%";
	// Satisfaction below 30 percent is shown in red.
	if (gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].satisfaction < 30) {
		textSatisfaction.color = ImageColor._Red;
	} else {
		textSatisfaction.color = ImageColor._Gray;
	}
	textOccupancy.text = gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].occupancy.ToString () + "%";
	textPassenger.text = Currency.currency(gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].passenger);
	textProfit.text = "$" + Currency.currencyL (gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].profit);
	// Name Value
	float nv_start = Mathf.Floor (gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].name_value [0] * 10f) / 10f;
	float nv_end = Mathf.Floor (gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].name_value [1] * 10f) / 10f;
	textNameValue.text = string.Format ("{0:0.0}/{1:0.0}", nv_start, nv_end);
	// New --> 1.2
	if (!gl.IsNewRoute && main_idx == 0) {
		if (gl.Route [gl.CompanyIndex, gl.SelectedRoute].start_turn != gl.TurnNum) {
			textCompany.color = new Color (0.9490196f, 0.39607844f, 0.13333334f);
		} else {
			textCompany.color = new Color (0f, 0.44705883f, 0.21176471f);
			textSatisfaction.text = "New";
			textOccupancy.text = string.Empty;
			textProfit.text = string.Empty;
			textPassenger.text = string.Empty;
			textNameValue.text = string.Empty;

		}
  		}
	
		// When editing, the view button is hidden for the player's own row and for rows whose
		// user_idx is 0; for a new route every row shows it.
		if (!gl.IsNewRoute) {
		if (main_idx == 0 || gl.CompetitorRoute [gl.MakeRouteIdx, main_idx].user_idx == 0) {
			buttonView.gameObject.SetActive (false);
		} else {
			buttonView.gameObject.SetActive (true);
		}
		} else {
		buttonView.gameObject.SetActive (true);
  		}
  
	}

	public void ViewOtherCompany ()
	{
		competitor_list.SelectView (main_idx);
	}
}
