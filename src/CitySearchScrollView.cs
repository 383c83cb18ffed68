/*
 * Shows search results in a fixed pool of row objects that are recycled while dragging. Each row
 * is named "ButtonCity" followed by its result index, and UpdateView, OnTouchButton and the drag
 * handlers parse that suffix to find which entry of search_index_list the row shows.
 * ResetScrollList must run before any drag, because it sets the list, the count and the starting
 * positions. Dragging moves rows from one end of the pool to the other and shifts their index by
 * the pool size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CitySearchScrollView : BaseObject, IBeginDragHandler, IDragHandler, IEndDragHandler, IEventSystemHandler
{
	public enum SEARCH_CATEGORY
	{
		SEARCH_AIRPORT_NAME,
		SEARCH_AIRPORT_CODE
	}

	public RectTransform _rectTransform;

	public RectTransform scrolling_layer;

	public RectTransform rectTrBackground;

	public List<GameObject> item_list;

	private List<int> search_index_list;

	private Vector2 begin_scroll_view_rect;

	private Vector3 begin_drag_position;

	private const float SCROLL_VIEW_WIDTH = 164f;

	private int total_item_num;

	private int ofs;

	private int start_main_idx;

	/// <summary>
	/// 0 searches city names and 1 searches airport codes, the same order as the enum above.
	/// </summary>
	private int search_category;

	private string prefab_name = "ButtonCity";

	/// <summary>
	/// Size of the row pool, and the step by which a recycled row's index jumps.
	/// </summary>
	private int max_display_scroll_num = 17;

	private int scroll_item_distance = 40;

	public int SearchCategory
	{
		get
		{
			return search_category;
		}
		set
		{
			search_category = value;
		}
	}

	private void Start()
	{
		// The starting content position is the reference for measuring how far a drag has
		// scrolled.
		begin_drag_position = scrolling_layer.localPosition;
		begin_scroll_view_rect = new Vector2(164f, 500f);
		// Adds 16 clones of the first item, so a list holding one item becomes a 17-row pool.
		for (int i = 0; i < 17 - 1; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(item_list[0]);
			gameObject.transform.SetParent(scrolling_layer.transform, worldPositionStays: false);
			item_list.Add(gameObject);
		}
	}

	private void OnEnable()
	{
		rectTrBackground.gameObject.SetActive(value: true);
	}

	private void OnDisable()
	{
		rectTrBackground.gameObject.SetActive(value: false);
	}

	public void ResetScrollList(int item_num, List<int> idx_list)
	{
		total_item_num = item_num;
		search_index_list = idx_list;
		// Content height is one 40-unit row per result, e.g. 5 results give 200.
		scrolling_layer.sizeDelta = new Vector2(164f, total_item_num * scroll_item_distance);
		scrolling_layer.localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0f);
		scrolling_layer.anchoredPosition = new Vector2(0f, scrolling_layer.anchoredPosition.y);
		Vector3 position = scrolling_layer.GetComponent<RectTransform>().position;
		int row = 0;
		foreach (GameObject item in item_list)
		{
			// Rows are renamed 0, 1, 2 and so on from the top, discarding indices left over from
			// earlier recycling.
			item.name = prefab_name + row;
			RectTransform component = item.GetComponent<RectTransform>();
			component.localScale = Vector3.one;
			component.position = position;
			component.localPosition = new Vector3(scrolling_layer.localPosition.x, component.localPosition.y - (float)ofs - (float)row * (float)scroll_item_distance, 0f);
			component.anchoredPosition = new Vector2(0f, component.anchoredPosition.y);
			row++;
		}
		start_main_idx = 0;
		for (int i = 0; i < item_list.Count; i++)
		{
			item_list[i].SetActive(value: true);
		}
		// Up to 14 results are shown without scrolling: the ScrollRect is disabled, unused rows
		// are hidden and the view shrinks to the content height. More results use the fixed 164 by
		// 500 view.
		if (total_item_num <= 14)
		{
			GetComponent<ScrollRect>().enabled = false;
			for (int j = total_item_num; j < item_list.Count; j++)
			{
				item_list[j].SetActive(value: false);
			}
			_rectTransform.sizeDelta = new Vector2(begin_scroll_view_rect.x, scrolling_layer.rect.height);
		}
		else
		{
			GetComponent<ScrollRect>().enabled = true;
			_rectTransform.sizeDelta = begin_scroll_view_rect;
		}
		if (total_item_num <= 0)
		{
			rectTrBackground.sizeDelta = _rectTransform.sizeDelta;
		}
		else
		{
			// The background is 24 taller than the view when there is at least one result.
			rectTrBackground.sizeDelta = _rectTransform.sizeDelta + new Vector2(0f, 24f);
		}
		UpdateView();
	}

	private void UpdateView()
	{
		int row = 0;
		foreach (GameObject item in item_list)
		{
			if (gl == null)
			{
				break;
			}
			// Stops at the first inactive row or after total_item_num rows, so hidden rows are
			// never filled.
			if (!item.activeSelf)
			{
				break;
			}
			if (row >= total_item_num)
			{
				break;
			}
			int result_idx = int.Parse(item.name.Replace(prefab_name, string.Empty));
			if (search_category == 0)
			{
				item.GetComponent<CitySearchContentPointer>().nation_name.text = gl.City[search_index_list[result_idx]].name;
			}
			else if (search_category == 1)
			{
				item.GetComponent<CitySearchContentPointer>().nation_name.text = gl.AirportInfo[search_index_list[result_idx] / 10].code;
			}
			row++;
		}
	}

	/// <summary>
	/// Forward (first &lt; last) moves the top row one row below the bottom row and adds 17 to its
	/// index; backward moves the bottom row above the top and subtracts 17. E.g. going forward,
	/// "ButtonCity0" becomes "ButtonCity17". Equal indices do nothing.
	/// </summary>
	private void UpdateScrollList(int first_idx, int last_idx)
	{
		int step;
		if (first_idx < last_idx)
		{
			step = 1;
		}
		else
		{
			if (first_idx <= last_idx)
			{
				return;
			}
			step = -1;
		}
		Vector3 localPosition = item_list[last_idx].GetComponent<RectTransform>().localPosition;
		item_list[first_idx].GetComponent<RectTransform>().localPosition = new Vector3(localPosition.x, localPosition.y - (float)(step * scroll_item_distance), 0f);
		string s = item_list[first_idx].transform.name;
		int old_idx = int.Parse(s.Replace(prefab_name, string.Empty));
		int new_idx = old_idx + step * max_display_scroll_num;
		item_list[first_idx].transform.name = prefab_name + new_idx;
		GameObject item = item_list[first_idx];
		item_list.RemoveAt(first_idx);
		// Keeps the order of item_list the same as the on-screen order, so index 0 is the top row.
		if (first_idx < last_idx)
		{
			item_list.Add(item);
		}
		else
		{
			item_list.Insert(0, item);
		}
		UpdateView();
	}

	public void OnBeginDrag(PointerEventData ev)
	{
		if (total_item_num > max_display_scroll_num)
		{
			// Records the result index of the top row when the drag starts.
			start_main_idx = int.Parse(item_list[0].transform.name.Replace(prefab_name, string.Empty));
		}
	}

	public void OnDrag(PointerEventData ev)
	{
		if (scroll_item_distance != 0 && total_item_num > max_display_scroll_num)
		{
			Vector3 localPosition = scrolling_layer.GetComponent<RectTransform>().localPosition;
			// Rows scrolled since the start position; e.g. moving the content up 130 gives 3.25.
			float rows_moved = (localPosition.y - begin_drag_position.y) / (float)scroll_item_distance;
			if (start_main_idx + max_display_scroll_num < total_item_num && rows_moved > (float)(start_main_idx + 1))
			{
				// E.g. with the top row at index 0 and 3.25 rows moved, three rows are recycled
				// forward; recycling stops once the pool's last row reaches the final result.
				int forward = (int)rows_moved - start_main_idx;
				for (int i = 0; i < forward; i++)
				{
					UpdateScrollList(0, max_display_scroll_num - 1);
					start_main_idx = int.Parse(item_list[0].transform.name.Replace(prefab_name, string.Empty));
					if (start_main_idx + max_display_scroll_num >= total_item_num)
					{
						break;
					}
				}
			}
			else if (start_main_idx > 0 && rows_moved < (float)start_main_idx)
			{
				// Scrolling back recycles bottom rows to the top until the top index catches up
				// with the rows moved or reaches 0.
				int back = start_main_idx - (int)rows_moved;
				for (int j = 0; j < back; j++)
				{
					UpdateScrollList(max_display_scroll_num - 1, 0);
					start_main_idx = int.Parse(item_list[0].transform.name.Replace(prefab_name, string.Empty));
					if (start_main_idx <= 0)
					{
						break;
					}
				}
			}
		}
	}

	public void OnEndDrag(PointerEventData ev)
	{
		if (total_item_num > max_display_scroll_num)
		{
			// One last pass so the rows match where the content came to rest.
			OnDrag(ev);
		}
	}

	public void OnTouchButton()
	{
		// The selected button's name gives the result index, which is decoded by category back
		// into a city index.
		int result_idx = int.Parse(EventSystem.current.currentSelectedGameObject.name.Replace(prefab_name, string.Empty));
		int city_idx = 0;
		if (search_category == 0)
		{
			city_idx = search_index_list[result_idx];
		}
		else if (search_category == 1)
		{
			city_idx = search_index_list[result_idx] / 10;
		}
		// Choosing the city that is already selected only closes the list. Pmgr is notified only
		// for company index 0, with the airport-code remainder when searching by code.
		if (gl.SelectedCity != city_idx)
		{
			gl.PlaySound_SelectCity();
			SceneLoader.Cmgr.MoveToCity(city_idx, true);
			if (gl.CompanyIndex == 0)
			{
				if (search_category == 1)
				{
					SceneLoader.Pmgr.searchCity(city_idx, search_index_list[result_idx] % 10);
				}
				else
				{
					SceneLoader.Pmgr.TouchCitySymbol(city_idx);
				}
			}
		}
		base.gameObject.SetActive(value: false);
	}
}
