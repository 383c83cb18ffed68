using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The online setup steps the login sends a new account through after its channel: the company
/// (scene "RegisterCompany", on the RegisterCompany page) and then the main hub (scene
/// "SelectMainHub_3D", on the SelectMainHub page). Each choice is registered on the server, and
/// the GameManager's login then goes on to the next step the account still lacks.
/// </summary>
public class InitialSet : NetworkObject
{
    enum REQUEST { REGISTER_COMPANY, SET_MAIN_CITY }

    /// <summary>A page that opens once the globe is set up (the hub page), or null.</summary>
    public GameObject page;

    void Start()
    {
        if (page != null)
        {
            page.SetActive(true);
        }
    }

    public void RegisterCompany()
    {
        gl.PlaySound_NextButton();
        // The page keeps the name, logo, country and plane colours in company 0; each colour is
        // sent packed low byte first, as the company data comes back.
        string data = string.Format("{0}` {1}` {2}` {3}", Global.GetRequestID(), gl.CompanyName[0], gl.CompanyLogoIndex[0], gl.CountryIndex[0]);
        for (int i = 0; i < 8; i++)
        {
            data += "` " + (gl.CompanyPlaneColor[0, i, 0] + gl.CompanyPlaneColor[0, i, 1] * 256 + gl.CompanyPlaneColor[0, i, 2] * 65536);
        }
        RequestToServer("initial_set/register_company.php", data + "` " + gl.UserID + "` " + gl.Passwd, (int)REQUEST.REGISTER_COMPANY, 1);
    }

    public void SetMainCity()
    {
        gl.PlaySound_NextButton();
        string data = string.Format("{0}` {1}` {2}` {3}", Global.GetRequestID(), gl.MainCity[0], gl.UserID, gl.Passwd);
        RequestToServer("initial_set/set_main_city.php", data, (int)REQUEST.SET_MAIN_CITY, 1);
    }

    public void OnBack()
    {
        gl.PlaySound_BackButton();
        gl.DataReInit();
        SceneManager.LoadScene("Title");
    }

    protected override void ResponseFromServer(string content, int request_idx)
    {
        if ((request_idx == (int)REQUEST.REGISTER_COMPANY && content.Equals("register_company_ok"))
            || (request_idx == (int)REQUEST.SET_MAIN_CITY && content.Equals("set_main_city_ok")))
        {
            GameObject.FindWithTag("GameManager").SendMessage("RequestLogin");
        }
        else
        {
            showNetworkErrorMessage(content, false);
        }
    }
}
