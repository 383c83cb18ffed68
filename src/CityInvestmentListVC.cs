/*
 * Shows the current company's city investment list. It gathers the cities where that company's
 * name_value is above zero, passes a ranking of them to a scroll view, and shows three totals:
 * cities on the company's routes, cities with an investment level, and their summed investment
 * cost. Start fills the data, registers the instance in g.city_investment_list_vc, then writes the
 * labels and totals. CityInvestmentVC uses that registration to refresh the scroll view and totals
 * after a change. Selecting a row opens the single-city screen, but only for the company at index
 * 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class CityInvestmentListVC : BaseObject
{
    public Text textTitle;
    public Text textRouteCityText;
    public Text textRouteCity;
    public Text textInvestCityText;
    public Text textInvestCity;
    public Text textInvestCostText;
    public Text textInvestCost;

    public ScrollViewController scrollView;

    Lang lang_mgr;
    /// <summary>
    /// Static, so the key and direction are shared by every instance and survive closing the
    /// screen. SortUnit compares a new key against sort_by to decide whether to flip the direction.
    /// </summary>
    static int sort_by = 0;
    static bool sort_up = false;

    /// <summary>
    /// Set by GetOrder to the length of CurrentCityList, so it matches the size of the last ranking
    /// built.
    /// </summary>
    int total_item_num;
    int route_city_num;
    int invest_city_num;
    int total_invest_cost;

    public Sprite[] spriteGuage = new Sprite[10];

    /// <summary>
    /// Holds indices into gl.City. A row index given to SelectUnit indexes this list, not the city
    /// arrays.
    /// </summary>
    public List<int> CurrentCityList = new List<int>();
    
	void Start () {      
	    initData();
        updateText();
        updateView();
	}

    void updateText()
    {
        lang_mgr = new Lang("language", "city_investment_" + gl.Language);
        textTitle.text = lang_mgr.getString("title");
        textRouteCityText.text = lang_mgr.getString("route_city");
        textInvestCityText.text = lang_mgr.getString("invest_city");
        textInvestCostText.text = lang_mgr.getString("total_invest_cost");
    }

    void initData()
    {
        // Registration lets CityInvestmentVC reach this screen to refresh it. OnClose clears it
        // again.
        g.city_investment_list_vc = this;

        // Cleared first so that calling initData again does not list a city twice.
        CurrentCityList.Clear();

        route_city_num = 0;
        invest_city_num = 0;
        total_invest_cost = 0;

        for (int i = 0; i < Global.CityNum; i++)
        {
            // Only cities whose name_value is above zero are listed. A city at zero is left out
            // even if it has routes or an investment.
            if (gl.UserCity[gl.CompanyIndex, i].name_value > 0)
                CurrentCityList.Add(i);
        }

        // Totals are computed before the scroll view is built, because Init may ask this
        // controller for row data.
        updateTotalInfo();

        // The first ranking always uses key 0 (city name) but applies the stored sort_up. The
        // stored sort_by is left as it was, so a later SortUnit with that key flips the direction.
        scrollView.Init(transform.GetComponent<Canvas>(), this, 16, Global.CityNum, GetOrder(0));
    }

    /// <summary>
    /// Counts the totals afresh and shows them, so a call after a city's investment changes
    /// replaces the earlier totals.
    /// </summary>
    public void updateTotalInfo()
    {
        route_city_num = 0;
        invest_city_num = 0;
        total_invest_cost = 0;

        // One flag per city, so a city that ends several routes is counted once. For example,
        // routes A–B and B–C give a route_city_num of 3, not 4.
        bool[] _in_route_city = new bool[Global.CityNum];

        for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
        {
            _in_route_city[gl.Route[gl.CompanyIndex, i].city[0]] = true;
            _in_route_city[gl.Route[gl.CompanyIndex, i].city[1]] = true;

        }
        for (int i = 0; i < Global.CityNum; i++)
        {
            if (_in_route_city[i] == true)
            {
                route_city_num++;
            }
            // Counted separately from routes: any city with an investment level above zero adds to
            // the count and adds its stored invest_cost, whether or not it lies on a route.
            if (gl.UserCity[gl.CompanyIndex, i].invest_level > 0)
            {
                invest_city_num++;
                total_invest_cost += gl.UserCity[gl.CompanyIndex, i].invest_cost;
            }

        }
        updateView();
    }
    void updateView()
    {
        textRouteCity.text = route_city_num.ToString();
        textInvestCity.text = invest_city_num.ToString();
        textInvestCost.text = Currency.currencyDollorK(total_invest_cost);
    }

    public void SortUnit(int _sort_by)
    {
        gl.PlaySound_SortingButton();

        // Pressing the active key again reverses the direction. Pressing a different key keeps the
        // current direction.
        if (sort_by == _sort_by)
        {
            sort_up = !sort_up;
        }

        sort_by = _sort_by;
        scrollView.SetItemOrder(GetOrder(_sort_by));
    }

    /// <summary>
    /// Builds a rank for each listed city by comparing every pair once and adding one to the rank
    /// of the item that wins. Rank 0 goes to the smallest value; on a tie, the later item wins. For
    /// example, values 5, 3, 5 give ranks 1, 0, 2. The ranks are always a permutation of 0 to
    /// count−1. An unknown key leaves every rank at 0. The cost is n(n−1)/2 comparisons.
    /// </summary>
    int[] GetOrder(int sort_by)
    {
        total_item_num = CurrentCityList.Count;

        int[] order_num = new int[total_item_num];

        if (sort_by == 0)
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    // Only a CompareTo result of exactly 1 counts as "greater". Any other result,
                    // equal names included, credits the later city j.
                    if (gl.City[CurrentCityList[i]].name.CompareTo(gl.City[CurrentCityList[j]].name) == 1)
                    {
                        order_num[i]++;
                    }
                    else
                    {
                        order_num[j]++;
                    }
                }
            }
        }
        else if (sort_by == 1)
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (gl.UserCity[gl.CompanyIndex, CurrentCityList[i]].branch_exp > gl.UserCity[gl.CompanyIndex, CurrentCityList[j]].branch_exp)
                    {
                        order_num[i]++;
                    }
                    else
                    {
                        order_num[j]++;
                    }
                }
            }
        }
        else if (sort_by == 2)
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (gl.UserCity[gl.CompanyIndex, CurrentCityList[i]].name_value > gl.UserCity[gl.CompanyIndex, CurrentCityList[j]].name_value)
                    {
                        order_num[i]++;
                    }
                    else
                    {
                        order_num[j]++;
                    }
                }
            }
        }
        else if (sort_by == 3)
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (gl.UserCity[gl.CompanyIndex, CurrentCityList[i]].invest_cost > gl.UserCity[gl.CompanyIndex, CurrentCityList[j]].invest_cost)
                    {
                        order_num[i]++;
                    }
                    else
                    {
                        order_num[j]++;
                    }
                }
            }
        }
        else if (sort_by == 4)
        {
            for (int i = 0; i < total_item_num - 1; i++)
            {
                for (int j = i + 1; j < total_item_num; j++)
                {
                    if (gl.UserCity[gl.CompanyIndex, CurrentCityList[i]].invest_level > gl.UserCity[gl.CompanyIndex, CurrentCityList[j]].invest_level)
                    {
                        order_num[i]++;
                    }
                    else
                    {
                        order_num[j]++;
                    }
                }
            }
        }

        // A copy is taken first, so each reversed rank is count−1−rank of the original. With three
        // items, ranks 1, 0, 2 become 1, 2, 0.
        if (sort_up)
        {
            int[] _order_num = new int[total_item_num];
            for (int i = 0; i < total_item_num; i++)
            {
                _order_num[i] = order_num[i];
            }
            for (int i = 0; i < total_item_num; i++)
            {
                order_num[i] = total_item_num - _order_num[i] - 1;
            }
        }

        return order_num;
    }

    public void SelectUnit(int unit_idx)
    {
		// Only the company at index 0 can open the single-city screen. For other companies, a
		// selection does nothing.
		if( g.gl.CompanyIndex == 0 )
		{
			gl.PlaySound_OpeningPage();
			// Must be set before the instance is created, because CityInvestmentVC reads
			// SelectedInvestmentCityIdx in its Start.
			g.gl.SelectedInvestmentCityIdx = CurrentCityList[unit_idx];
			Instantiate(Resources.Load("SubView/Investment/CityInvestmentVC"));
		}
    }

    public void OnClose()
    {
        // Cleared so that CityInvestmentVC's null checks skip refreshing a destroyed list.
        g.city_investment_list_vc = null;
        gl.PlaySound_ClosingPage();
        Destroy(this.gameObject);
    }
}
