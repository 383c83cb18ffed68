using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The scene loaders and the references the scenes register for each other.
/// </summary>
public static class SceneLoader
{
    public static Global gl;
    public static IMapManager Mmgr;
    public static ICameraManager Cmgr;
    public static PlanetManager Pmgr;
    public static GameMainScene GameMainScene;
    public static MoneyVC MoneyVCmgr;
    public static AirportObjectManager AirportScene;
    public static TutorialManager tutorialMgr;
    public static TurnOverVC iTurnOverVC;
    public static NewsVC iNewsVC;
    public static GameObject WillRemoveSubView;
    public static GameObject WillRemoveSubView2;

    /// <summary>
    /// Opens the main scene (gl.GameMainSceneName): with load true, afresh, as a game starts.
    /// </summary>
    public static void LoadGameMainScene(bool load, SubviewType from = SubviewType.None, SubviewType sub_view = SubviewType.None)
    {
        if (load)
        {
            SceneManager.LoadScene(gl.GameMainSceneName);
        }
    }

    /// <summary>Opens the airport of gl.SelectedCityforAirport over the main scene.</summary>
    public static void LoadAirportScene(int background_img, SubviewType from)
    {
    }

    /// <summary>A drag starts after a few pixels, scaled to the screen's density.</summary>
    public static void SetPixelDragThreshold()
    {
        EventSystem.current.pixelDragThreshold = (int)(10f * Screen.dpi / 160f);
    }
}
