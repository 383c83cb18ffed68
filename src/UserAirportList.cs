/*
 * Lists the cities whose airport is owned by the current company and ranks them by city name,
 * level or profit for a one-column scroll view. GetOrder fills ary_idx and returns each row's
 * rank, and row units read ary_idx back to draw themselves. Sort key and direction are static and
 * shared across instances, and pressing the active tab again reverses the direction. Rows open the
 * airport screen only for company 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Etc.Classes.Lang;

public class UserAirportList : MonoBehaviour {
	static bool sort_up = false;

	public Text textAirportNameText;
	public Text textTotalSlotText;
	public Text textUsedSlotText;

	public Sprite spriteListUnit;
	public Sprite spriteListUnitDn;
	public Sprite spriteListTab;
	public Sprite spriteListTabDn;

	public Button[] buttonSorts = new Button[3];

	public ScrollViewController scrollView;

	[HideInInspector]
	public int[] ary_idx;

	/// <summary>
	/// Static, so the chosen key persists to the next list opened. It also indexes buttonSorts, so
	/// it must stay below 3.
	/// </summary>
	static int sort_by = (int)UserSortBy.City;

	Global gl;
	int total_item_num;

	void Awake()
	{
		gl = SceneLoader.gl;

		// Sized for every city so GetOrder can refill it in place; only the first total_item_num
		// entries apply.
		ary_idx = new int[Global.CityNum * 3];

		updateView();

		// Requires the Canvas to sit on the grandparent of this object.
		Canvas main_canvas = this.transform.parent.parent.GetComponent<Canvas> ();
		// GetOrder runs first so that total_item_num holds the current count.
		int[] order = GetOrder(sort_by);
		scrollView.Init (main_canvas, this, (int)ScrollViewController.COLUMN.ONE, total_item_num, order);
		Debug.Log ("gogogo :");
	}

	void updateView()
	{
		for (int i = 0; i < 3; i++) {
			buttonSorts [i].image.sprite = spriteListTab;
		}

		buttonSorts [sort_by].image.sprite = spriteListTabDn;
	}

	public void SortUnit(int _sort_by)
	{
		gl.PlaySound_SortingButton();

		if (sort_by == _sort_by) {
			sort_up = !sort_up;
		}

		sort_by = _sort_by;

		scrollView.SetItemOrder(GetOrder(_sort_by));
	}

	int[] GetOrder(int sort_by)
	{
		total_item_num = 0;

		for (int i = 0; i < Global.CityNum; i++) {
			// Ownership is compared against company index plus one, so company 0 matches own == 1.
			if (gl.AirportInfo [i].own == gl.CompanyIndex + 1) {
				ary_idx [total_item_num] = i * 3;
				total_item_num++;
			}
		}

		int[] order = new int[total_item_num];

		// Each pair is compared once and the greater row gains a point, so ranks run from 0 for
		// the smallest to total_item_num - 1 for the largest. Ties give the point to the later
		// row: levels 1, 3, 3 give ranks 0, 1, 2.
		if (sort_by == (int)UserSortBy.City) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
					if (gl.City [ary_idx [i] / 3].name.CompareTo (gl.City [ary_idx [j] / 3].name) == 1) {
						order [i]++;
					} else {
						order [j]++;
					}
				}
			}
		} else if (sort_by == (int)UserSortBy.Level) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
					if (gl.AirportInfo [ary_idx [i] / 3].level > gl.AirportInfo [ary_idx [j] / 3].level) {
						order [i]++;
					} else {
						order [j]++;
					}
				}
			}
		} else if (sort_by == (int)UserSortBy.Profit) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
					// For company 0, profit is the sum of eight income fields. Other companies use
					// total_income instead, the same rule UserAirportListUnit applies when
					// displaying it.
					int inc_i = (gl.AirportInfo [ary_idx [i] / 3].slot_income + gl.AirportInfo [ary_idx [i] / 3].counter_income + gl.AirportInfo [ary_idx [i] / 3].office_income + gl.AirportInfo [ary_idx [i] / 3].lounge_income + gl.AirportInfo [ary_idx [i] / 3].fueltank_income + gl.AirportInfo [ary_idx [i] / 3].maintenance_income + gl.AirportInfo [ary_idx [i] / 3].storage_income + gl.AirportInfo [ary_idx [i] / 3].tax_income);
					int inc_j = (gl.AirportInfo [ary_idx [j] / 3].slot_income + gl.AirportInfo [ary_idx [j] / 3].counter_income + gl.AirportInfo [ary_idx [j] / 3].office_income + gl.AirportInfo [ary_idx [j] / 3].lounge_income + gl.AirportInfo [ary_idx [j] / 3].fueltank_income + gl.AirportInfo [ary_idx [j] / 3].maintenance_income + gl.AirportInfo [ary_idx [j] / 3].storage_income + gl.AirportInfo [ary_idx [j] / 3].tax_income);

					if (gl.CompanyIndex > 0) {
						inc_i = gl.AirportInfo [ary_idx [i] / 3].total_income;
						inc_j = gl.AirportInfo [ary_idx [j] / 3].total_income;
					}

					if (inc_i > inc_j) {
						order [i]++;
					} else {
						order [j]++;
					}
				}
			}
		}

		// Mirrors the ranks for descending order: with 3 rows, rank 0 becomes 2 and rank 2 becomes
		// 0.
		if (sort_up) {// Descending
			int[] tmp_order = new int[total_item_num];
			for (int i = 0; i < total_item_num; i++) {
				tmp_order [i] = order [i];
			}
			for (int i = 0; i < total_item_num; i++) {
				order [i] = total_item_num - tmp_order [i] - 1;
			}
		}

		updateView ();
		return order;
	}

	public void SelectUnit(int main_idx)
	{
		if (gl.CompanyIndex == 0 && !gl.IsEndTurn)
		{
			// The sound plays for any tap by company 0 before the turn ends, even when the level
			// check below stops the scene change.
			gl.PlaySound_SortingButton();
			gl.SelectedCityforAirport = ary_idx [main_idx] / 3;
			gl.SelectedAirportforAirport = ary_idx [main_idx] % 3;

			// Only airports with a level of 0 or more open the airport scene.
			if (gl.AirportInfo [gl.SelectedCityforAirport].level >= 0)
			{
				gl.IsAirportView = true;

				// Registers the grandparent as the main object, whereas AirportList registers its
				// own object.
				SceneLoader.GameMainScene.SetGameMainObject(this.transform.parent.parent.gameObject);
				SceneLoader.LoadAirportScene (gl.AirportInfo [gl.SelectedCityforAirport].background_img, SubviewType.UserAirportList);
			}
		}
	}

	public void CloseUserAirportList()
	{
		gl.PlaySound_ClosingPage ();

		// Destroys the parent object rather than this one, which takes the enclosing container
		// with it.
		GameObject tmp = this.transform.parent.gameObject;
		Destroy (tmp);
	}
}
