/*
 * Builds a sortable list of every city where the current company holds airport slots, has
 * requested slots, or has counters or offices, and feeds it to a one-column scroll view. GetOrder
 * filters the cities into ary_idx and returns a rank for each row. Row units read ary_idx and
 * subbiz_type back from this component when they draw. The sort key and direction are static, so
 * they carry over to the next list opened. Awake must run GetOrder before handing total_item_num
 * to the scroll view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Etc.Classes.Lang;

public class AirportList : MonoBehaviour {
	public int subbiz_type;
	/// <summary>
	/// Shared by all instances. It flips when the active sort button is pressed again, and when it
	/// is true GetOrder mirrors the ranks.
	/// </summary>
	static bool sort_up = false;


	/// <summary>
	/// Indexed by sort_by, so every SortBy value used must be a valid index here; updateView
	/// highlights the matching button.
	/// </summary>
	public Button[] buttonSorts = new Button[8];
	public GameObject[] frameType = new GameObject[2];

	public Sprite spriteListUnit;
	public Sprite spriteListUnitDn;
	public Sprite spriteListTab;
	public Sprite spriteListTabDn;

	public ScrollViewController scrollView;

	public Sprite[] spriteBusinessTab1Icons = new Sprite[3];
	public Sprite[] spriteBusinessTab2Icons = new Sprite[3];

	/// <summary>
	/// Holds city index times three for each listed row, in filter order. Rows index it by their
	/// main_idx, and dividing by three recovers the city.
	/// </summary>
	[HideInInspector]
	public int[] ary_idx;
	/// <summary>
	/// Static, so the chosen key survives closing and reopening the list.
	/// </summary>
	static int sort_by = (int)SortBy.City;

	int total_item_num;
	Global gl;

	void Awake()
	{
		gl = SceneLoader.gl;

		// Sized for the largest possible list so GetOrder can refill it in place; only the first
		// total_item_num entries are current.
		ary_idx = new int[Global.CityNum * 3];

		updateView();

		// Requires the Canvas to sit on the grandparent of this object.
		Canvas main_canvas = this.transform.parent.parent.GetComponent<Canvas> ();
		// GetOrder sets total_item_num as it runs, so it is called before that field is read as an
		// argument here.
		int[] order = GetOrder(sort_by);
		scrollView.Init (main_canvas, this, (int)ScrollViewController.COLUMN.ONE, total_item_num, order);

	}

	/// <summary>
	/// Marks the active sort tab and shows the frame for the current subbiz_type: 0 shows the first
	/// frame, and any other value shows the second.
	/// </summary>
	void updateView()
	{
		for (int i = 0; i < buttonSorts.Length; i++) {
			buttonSorts [i].image.sprite = spriteListTab;
		}

		buttonSorts [sort_by].image.sprite = spriteListTabDn;

		if (subbiz_type == 0) {
			frameType [0].SetActive (true);
			frameType [1].SetActive (false);
		} else {
			frameType [0].SetActive (false);
			frameType [1].SetActive (true);
		}
	}

	public void SortUnit(int _sort_by)
	{
		gl.PlaySound_SortingButton ();

		// Pressing the same tab again reverses direction; switching to another tab keeps the
		// current direction.
		if (sort_by == _sort_by) {
			sort_up = !sort_up;
		}

		sort_by = _sort_by;

		scrollView.SetItemOrder(GetOrder(_sort_by));
	}

	/// <summary>
	/// Returns each listed row's rank in the chosen key. Every pair is compared once and the
	/// greater of the two gains a point, so the largest ends with total_item_num - 1 and the
	/// smallest with 0. On a tie the later row gains the point, which keeps the ranks distinct. For
	/// example, owned slots 5, 2, 9 give ranks 1, 0, 2. The parameter shadows the static field, but
	/// the highlight in updateView follows the field.
	/// </summary>
	int[] GetOrder(int sort_by)
	{
		// Recounted on every call, because the filter can match different cities between sorts.
		total_item_num = 0;

		for (int i = 0; i < Global.CityNum; i++) {
			if (gl.UserAirport [ gl.CompanyIndex, i].owned_slot > 0 || gl.UserAirport [ gl.CompanyIndex, i].request_slot > 0 || gl.UserAirport [ gl.CompanyIndex, i].counter > 0 || gl.UserAirport [ gl.CompanyIndex, i].office > 0) {
				ary_idx [total_item_num] = i * 3;
				total_item_num++;
			}
		}

		int[] order = new int[total_item_num];

		// A row gains the point only when CompareTo returns 1 for its name against the other row's
		// name.
		if (sort_by == (int)SortBy.City) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
					if (gl.City [ary_idx [i] / 3].name.CompareTo (gl.City [ary_idx [j] / 3].name) == 1) {
						order [i]++;
					} else {
						order [j]++;
					}
				}
			}
		} else if (sort_by == (int)SortBy.Owned) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
					if (gl.UserAirport [ gl.CompanyIndex, ary_idx [i] / 3].owned_slot > gl.UserAirport [ gl.CompanyIndex, ary_idx [j] / 3].owned_slot) {
						order [i]++;
					} else {
						order [j]++;
					}
				}
			}
		} else if (sort_by == (int)SortBy.Used) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
					if (gl.UserAirport [ gl.CompanyIndex, ary_idx [i] / 3].used_slot > gl.UserAirport [ gl.CompanyIndex, ary_idx [j] / 3].used_slot) {
						order [i]++;
					} else {
						order [j]++;
					}
				}
			}
		} else if (sort_by == (int)SortBy.Unused) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
					// Unused is owned minus used slots, worked out per row for the comparison.
					if (gl.UserAirport [ gl.CompanyIndex, ary_idx [i] / 3].owned_slot - gl.UserAirport [ gl.CompanyIndex, ary_idx [i] / 3].used_slot > gl.UserAirport [ gl.CompanyIndex, ary_idx [j] / 3].owned_slot - gl.UserAirport [ gl.CompanyIndex, ary_idx [j] / 3].used_slot) {
						order [i]++;
					} else {
						order [j]++;
					}
				}
			}
		} else if (sort_by == (int)SortBy.Request) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
					if (gl.UserAirport [ gl.CompanyIndex, ary_idx [i] / 3].request_slot > gl.UserAirport [ gl.CompanyIndex, ary_idx [j] / 3].request_slot) {
						order [i]++;
					} else {
						order [j]++;
					}
				}
			}
		} else if (sort_by == (int)SortBy.Counter) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
					if (gl.UserAirport [ gl.CompanyIndex, ary_idx [i] / 3].counter_usage > gl.UserAirport [ gl.CompanyIndex, ary_idx [j] / 3].counter_usage) {
						order [i]++;
					} else {
						order [j]++;
					}
				}
			}
		} else if (sort_by == (int)SortBy.Office) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
					if (gl.UserAirport [ gl.CompanyIndex, ary_idx [i] / 3].office_usage > gl.UserAirport [ gl.CompanyIndex, ary_idx [j] / 3].office_usage) {
						order [i]++;
					} else {
						order [j]++;
					}
				}
			}
		} else if (sort_by == (int)SortBy.CityId) {
			for (int i = 0; i < total_item_num - 1; i++) {
				for (int j = i + 1; j < total_item_num; j++) {
					if (gl.UserCity [ gl.CompanyIndex, ary_idx [i] / 3].name_value > gl.UserCity [ gl.CompanyIndex, ary_idx [j] / 3].name_value) {
						order [i]++;
					} else {
						order [j]++;
					}
				}
			}
		}

		// Mirrors ascending ranks into descending ones: with 3 rows, ranks 1, 0, 2 become 1, 2, 0.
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

	/// <summary>
	/// Alternates between business icon sets 0 and 1, then has the scroll view redraw so each unit
	/// picks up the matching icons.
	/// </summary>
	public void SortBusinessType()
	{
		subbiz_type++;
		subbiz_type = subbiz_type % 2;

		updateView();

		scrollView.UpdateScrollView ();
	}

	public void SelectUnit(int main_idx)
	{
		// Opens the airport screen only for company index 0 and only when the turn has not ended;
		// otherwise the tap does nothing.
		if (gl.CompanyIndex == 0 && !gl.IsEndTurn)
		{
			gl.SelectedCityforAirport = ary_idx [main_idx] / 3;
			// Entries are stored as city times three, so this remainder is 0 for every row of this
			// list.
			gl.SelectedAirportforAirport = ary_idx [main_idx] % 3;
			gl.IsAirportView = true;

			// Registers this list with the main scene before loading the airport scene. The scene
			// gets the city's background image and the AirportList subview type.
			SceneLoader.GameMainScene.SetGameMainObject(this.gameObject);
			SceneLoader.LoadAirportScene (gl.AirportInfo [gl.SelectedCityforAirport].background_img, SubviewType.AirportList);
		}
	}

	public void CloseAirportList()
	{
		gl.PlaySound_ClosingPage ();

		Destroy (this.gameObject);
	}
}
