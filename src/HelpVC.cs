using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The help of a screen (prefab SubView/HelpVC): the screen sets gl.HelpNum before opening it, and
/// the page of that number (help_N of the help table) shows until Close.
/// </summary>
public class HelpVC : BaseObject
{
    public Text textTitle;
    public Text textHelp;
    public Button buttonClose;

    void Start()
    {
        Lang lang = new Lang("language", "help_" + gl.Language);
        textTitle.text = lang.getString("title");
        textHelp.text = lang.getString("help_" + gl.HelpNum);
    }

    public void Close()
    {
        gl.PlaySound_ClosingPage();
        // At the airport the help is one of its sub views, which keep the camera still.
        if (gl.IsAirportView)
        {
            gl.IsAirportSubView = false;
        }
        Destroy(gameObject);
    }
}
