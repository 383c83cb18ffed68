/*
 * Builds and shows the list of routes that compete with one route. On start it picks the passenger
 * or cargo icon, restores the saved fare display mode, fills gl.CompetitorRoute for the current
 * gl.MakeRouteIdx and then hands the row count to the scroll view. Each row is drawn by a unit
 * that reads back the same gl.CompetitorRoute slot and this list's FareType, so the table must be
 * filled before scrollView.Init runs. Picking a row replaces this view with the other company's
 * data. Back replaces it with either the route builder or route management view, and both paths
 * destroy the parent object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompetitorList : BaseObject
{

	public Text textTitle;
	public Image imageClass;
	public Sprite spritePassenger;
	public Sprite spriteCargo;
	public ScrollViewController scrollView;

	private int codeshare_idx;

	public Sprite spriteStopOver1;
	public Sprite spriteStopOver2;
	private Vector2 touch_pos = Vector2.zero;
	private Vector2 past_touch_pos = Vector2.zero;
	private Vector2 touch_vec = Vector2.zero;
	private float touch_offset = 12.0f;
	private enum REQUEST
	{
		GET_COMPETITOR,
	}

	private int fare_type = 0;
	/// <summary>
	/// Display mode for fares, read by every row: 0 shows fares as entered and 1 shows them
	/// relative to the basic fare. Fare toggles it, and it persists under the FARE_TYPE preference
	/// key.
	/// </summary>
	public int FareType
	{
		get
		{
			return fare_type;
		}
	}
  
	// Use this for initialization
	void Start ()
	{
		if (gl.IsCargo == 0) {
			imageClass.sprite = spritePassenger;
		} else {
			imageClass.sprite = spriteCargo;
		}
		
		// Read before init, because init builds the rows that consult FareType.
		fare_type = PlayerPrefs.GetInt ("FARE_TYPE", 0);
		init ();
	}

	void init ()
	{
		requestCompanyData ();
		transform.Find ("ImageFrame").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -31f);
		updateText ();
	}

	public void updateText ()
	{
		// Returns early while gl is not available, leaving the title unchanged.
		if (gl == null)
			return;
		
		Etc.Classes.Lang.Lang lang_mgr = new Etc.Classes.Lang.Lang ("language", "competitor_" + gl.Language);

		textTitle.text = lang_mgr.getString ("title");
	}

	void requestCompanyData ()
	{
		response (REQUEST.GET_COMPETITOR);
	}

	public void Fare ()
	{
		gl.PlaySound_SortingButton ();
		// Cycles 0 → 1 → 0. The value is saved at once and the scroll view is redrawn so that
		// every row picks up the new mode.
		fare_type++;
		fare_type = fare_type % 2;
		PlayerPrefs.SetInt ("FARE_TYPE", fare_type);
		scrollView.UpdateScrollView ();
	}

	public void SelectView (int idx)
	{
		// The row index maps back through the same gl.CompetitorRoute slot the list was built
		// into, so on an existing route row 0 is the player's own company.
		gl.OtherCompanyIndex = gl.CompetitorRoute [gl.MakeRouteIdx, idx].user_idx;
		gl.OtherUser.is_mna_user = false;
		
		g.game_main_vc.requestOtherCompanyData ();
		// Destroys the parent, not just this object, so the whole competitor view closes once the
		// other company's data has been requested.
		Destroy (gameObject.transform.parent.gameObject);
	}

	public void Back ()
	{
		gl.PlaySound_ClosingPage ();
		// The flag chooses which screen reopens. It is cleared afterwards so that a later opening
		// from route management does not return to the route builder.
		if (gl.IsViewCompetitorFromMakeRoute) {
			GameObject makeroute_vc = Instantiate (Resources.Load<GameObject> ("SubView/MakeRoute/MakeRouteVC"));
			makeroute_vc.transform.SetParent (SceneLoader.GameMainScene.transform);
		}
		else
		{
			GameObject route_mgr = Instantiate (Resources.Load<GameObject> ("SubView/MakeRoute/RouteManagementVC"));
			route_mgr.transform.SetParent (SceneLoader.GameMainScene.transform);
		}
		gl.IsViewCompetitorFromMakeRoute = false;
		Destroy (gameObject.transform.parent.gameObject);
	}


	/// <summary>
	/// Fills gl.CompetitorRoute[gl.MakeRouteIdx, n] from n = 0 upward, stores the count in
	/// gl.CompetitorRouteNum and then initialises the scroll view with that count. When an existing
	/// route is edited, row 0 is the player's own route and competitors start at 1; for a new
	/// route, competitors start at 0.
	/// </summary>
	void response (REQUEST request_idx)
	{
		switch (request_idx) {
		case REQUEST.GET_COMPETITOR:
			{
				int c_route_num = 0;
				int[] city_idx = new int[2];
				// For a new route the city pair comes from gl.CityForRoute. Leg 0 uses cities 0
				// and 1, and any other gl.MakeRouteIdx uses cities 1 and 2; for example, a route
				// A–B–C with gl.MakeRouteIdx 1 searches for B–C.
				if (gl.IsNewRoute) {
    					if (gl.MakeRouteIdx == 0) {
						city_idx [0] = gl.CityForRoute [0];
						city_idx [1] = gl.CityForRoute [1];
					} else {
						city_idx [0] = gl.CityForRoute [1];
						city_idx [1] = gl.CityForRoute [2];
					}
				} else {
    					// For an existing route the pair is the selected route's cities, and the
    					// player's own route is copied into row 0 with the same fields as each
    					// competitor row.
    					city_idx [0] = gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [0];
					city_idx [1] = gl.Route [gl.CompanyIndex, gl.SelectedRoute].city [1];
					// Make 'My Route' for Competitor's List
					gl.CompetitorRoute [gl.MakeRouteIdx, 0].user_idx = gl.CompanyIndex;
					gl.CompetitorRoute [gl.MakeRouteIdx, 0].company_name = gl.CompanyName [gl.CompanyIndex];
					gl.CompetitorRoute [gl.MakeRouteIdx, 0].name_value [0] = gl.UserCity [gl.CompanyIndex, city_idx [0]].name_value;
					gl.CompetitorRoute [gl.MakeRouteIdx, 0].name_value [1] = gl.UserCity [gl.CompanyIndex, city_idx [1]].name_value;
					// Each of the five plane slots gets an aircraft model, or -1 when the slot's
					// plane index is 0 or less; rows read -1 as an empty slot.
					for (int i = 0; i < 5; i++) {
						if (gl.Route [gl.CompanyIndex, gl.SelectedRoute].plane_idx [i] > 0) {
							gl.CompetitorRoute [gl.MakeRouteIdx, 0].model [i] = gl.
                        Plane [gl.CompanyIndex, gl.getPlaneArrayIndex (gl.CompanyIndex, gl.Route [gl.CompanyIndex, gl.SelectedRoute].plane_idx [i])].model;
						} else {
							gl.CompetitorRoute [gl.MakeRouteIdx, 0].model [i] = -1;
						}
					}
					gl.CompetitorRoute [gl.MakeRouteIdx, 0].schedule = gl.Route [gl.CompanyIndex, gl.SelectedRoute].schedule;
					for (int i = 0; i < 3; i++) {
						gl.CompetitorRoute [gl.MakeRouteIdx, 0].fare [i] = gl.Route [gl.CompanyIndex, gl.SelectedRoute].fare [i];
					}
					gl.CompetitorRoute [gl.MakeRouteIdx, 0].satisfaction = gl.Route [gl.CompanyIndex, gl.SelectedRoute].satisfaction;
					// Only index 0 of the occupancy, passenger and profit arrays is copied.
					gl.CompetitorRoute [gl.MakeRouteIdx, 0].occupancy = gl.Route [gl.CompanyIndex, gl.SelectedRoute].occupancy [0];
					gl.CompetitorRoute [gl.MakeRouteIdx, 0].passenger = gl.Route [gl.CompanyIndex, gl.SelectedRoute].passenger [0];
					gl.CompetitorRoute [gl.MakeRouteIdx, 0].profit = gl.Route [gl.CompanyIndex, gl.SelectedRoute].profit [0];
					gl.CompetitorRoute [gl.MakeRouteIdx, 0].stop_over = gl.Route [gl.CompanyIndex, gl.SelectedRoute].stop_over;
					c_route_num = 1;
				}		
				// Scans every running player and checks that player's routes in order. The first
				// route that qualifies is copied, and the break then moves on to the next player,
				// so each company contributes at most one row.
				for (int c_user=0; c_user < gl.TotalPlayerNum; c_user++) {
					if (gl.User [c_user].running == 0)
						continue;
					for (int c_j = 0; c_j < gl.RouteNum [c_user]; c_j++) {
						// Routes whose classify differs from gl.IsCargo are skipped, so passenger
						// and cargo lists stay separate.
						if (gl.Route [c_user, c_j].classify != gl.IsCargo)
							continue;
						// Search Route: Equally
						if (gl.Route [c_user, c_j].city [0] != city_idx [0] || gl.Route [c_user, c_j].city [1] != city_idx [1])
						{
							// A route matches in either direction: both A–B and B–A match a search
							// for A–B.
							if (gl.Route [c_user, c_j].city [0] != city_idx [1] || gl.Route [c_user, c_j].city [1] != city_idx [0])
							{
								continue;
							}
						}
						// The player's own company is skipped here; on an existing route it
						// already occupies row 0.
						if (c_user == gl.CompanyIndex)
							continue;
						// If 'Dummy'
						if (gl.Route [c_user, c_j].schedule == 0)
							continue;
						gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].user_idx = c_user;
						gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].company_name = gl.CompanyName [c_user];
						gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].name_value [0] = gl.UserCity [c_user, city_idx [0]].name_value;
						gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].name_value [1] = gl.UserCity [c_user, city_idx [1]].name_value;
						for (int i = 0; i < 5; i++) {
							if (gl.Route [c_user, c_j].plane_idx [i] > 0) {
								gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].model [i] = gl.Plane [c_user, gl.getPlaneArrayIndex (c_user, gl.Route [c_user, c_j].plane_idx [i])].model;
							} else {
								gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].model [i] = -1;
							}
						}			
						gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].schedule = gl.Route [c_user, c_j].schedule;			
						for (int i = 0; i < 3; i++) {
							gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].fare [i] = gl.Route [c_user, c_j].fare [i];
						}
						gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].satisfaction = gl.Route [c_user, c_j].satisfaction;
						gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].occupancy = gl.Route [c_user, c_j].occupancy [0];
						gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].passenger = gl.Route [c_user, c_j].passenger [0];
						gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].profit = gl.Route [c_user, c_j].profit [0];
						gl.CompetitorRoute [gl.MakeRouteIdx, c_route_num].stop_over = gl.Route [c_user, c_j].stop_over;
						c_route_num++;
        				break;
					}
				}
				// This count bounds how many rows the scroll view creates and the units read.
				gl.CompetitorRouteNum [gl.MakeRouteIdx] = c_route_num;				
				Canvas pop_up = transform.root.GetComponent<Canvas> ();
				scrollView.Init (pop_up, this, (int)ScrollViewController.COLUMN.ONE, gl.CompetitorRouteNum [gl.MakeRouteIdx]);
			}
			break;
		}
	}
}
