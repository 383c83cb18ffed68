/*
 * Lists the companies that hold or have requested slots at the selected airport and shows them in
 * a scroll view. Choosing an entry makes that company the one to view and reloads the main scene.
 * Start sets the localized title and then fills airport_company, sorted by owned slots with the
 * largest first. Scroll view units read their rows from that list by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompanyList : BaseObject
{
    enum REQUEST
    {
        GET_AIRPORT_USER
    };

    /// <summary>
    /// Row data for one company: its player index, name and slot counts at this airport.
    /// </summary>
    public class a_company
    {
        public string company_name;
        public int user_idx;

        public int owned_slot;
        public int used_slot;
    }

    public Text textTitle;
    public ScrollViewController scrollView;

    public List<a_company> airport_company = new List<a_company>();

    protected override void Awake()
    {
        base.Awake();

        airport_company = new List<a_company>();
    }

    void Start()
    {
        updateText();
        requestCompanyData();
    }

    public void updateText()
    {
        // Returns before gl is used, leaving the title as it is.
        if (gl == null)
        {
            return;
        }

        // The string table name is "companylist_" followed by gl.Language.
        Etc.Classes.Lang.Lang lang = new Etc.Classes.Lang.Lang("language", "companylist" + "_" + gl.Language);

        textTitle.text = lang.getString("title");
    }

    /// <summary>
    /// Identity order 0 to Count - 1, so rows appear in the list's sorted order.
    /// </summary>
    int[] GetOrder()
    {
        int[] orders = new int[airport_company.Count];

        for (int idx = 0; idx < orders.Length; idx++)
        {
            orders[idx] = idx;
        }

        return orders;
    }

    /// <summary>
    /// unit_idx is a position in the sorted airport_company, not a player index; the player index
    /// is read from the entry.
    /// </summary>
    public void SelectView(int unit_idx)
    {
        gl.PlaySound_ClickButton();

        gl.OtherCompanyIndex = airport_company[unit_idx].user_idx;
        gl.OtherUser.is_mna_user = false;

        CloseCompanyListWithChangeCompany();
    }

    void requestCompanyData()
    {
        // No remote call is made; response runs directly and fills the list within this call.
        response(REQUEST.GET_AIRPORT_USER);
    }

    void response(REQUEST request_idx)
    {
        if (request_idx == REQUEST.GET_AIRPORT_USER)
        {
            airport_company.Clear();

            int selected_idx = gl.SelectedCityforAirport;

            for (int idx = 0; idx < gl.TotalPlayerNum; idx++)
            {
                // A player is listed if running is 1 and owned plus requested slots here is above
                // 0, so a company with only requested slots shows 0 owned.
                if (gl.User[idx].running == 1 && (gl.UserAirport[idx, selected_idx].owned_slot + gl.UserAirport[idx, selected_idx].request_slot > 0))
                {
                    a_company each_company = new a_company();
                    each_company.user_idx = idx;
                    each_company.company_name = gl.CompanyName[idx];

                    each_company.owned_slot = gl.UserAirport[idx, selected_idx].owned_slot;
                    each_company.used_slot = gl.UserAirport[idx, selected_idx].used_slot;

                    airport_company.Add(each_company);
                }
            }

            // Puts companies with more owned slots first.
            airport_company.Sort(delegate(a_company x, a_company y)
            {
                return x.owned_slot > y.owned_slot ? -1 : 1;
            });

            scrollView.Init(transform.GetComponent<Canvas>(), this, 16, airport_company.Count, GetOrder());
        }
    }

    void CloseCompanyListWithChangeCompany()
    {
        // Clears both view flags before closing and loading the main scene.
        gl.IsAirportSubView = false;
        gl.IsAirportView = false;
        CloseCompanyList();
        SceneLoader.LoadGameMainScene(true, SubviewType.CompanyList, SubviewType.None);
    }

    public void CloseCompanyList()
    {
        gl.PlaySound_ClosingPage();
        gl.IsAirportSubView = false;

        Destroy(gameObject);
    }
}
