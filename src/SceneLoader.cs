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

    /// <summary>The airport scene open over the main scene, and the view the player opened it from.</summary>
    private static string airport_scene_name;
    private static SubviewType airport_from;

    /// <summary>
    /// Opens the main scene (gl.GameMainSceneName): with load true, afresh, as a game starts.
    /// From the airport (from AirportUI, or CompanyList to view a rival) the main scene is still
    /// loaded under it: the airport closes and the main objects and the view the player came from
    /// show again, then CompanyList switches the map to the rival of gl.OtherCompanyIndex.
    /// </summary>
    public static void LoadGameMainScene(bool load, SubviewType from = SubviewType.None, SubviewType sub_view = SubviewType.None)
    {
        if (load && from != SubviewType.CompanyList)
        {
            SceneManager.LoadScene(gl.GameMainSceneName);
            return;
        }

        SceneManager.SetActiveScene(SceneManager.GetSceneByName(gl.GameMainSceneName));
        SceneManager.UnloadSceneAsync(airport_scene_name);
        AirportScene = null;

        // Company info first: a list shown again hides it once more as it re-registers.
        if (MoneyVCmgr != null)
        {
            MoneyVCmgr.showCompanyInfo(true);
        }
        GameMainScene.SetGameMainObject(true, true);
        // The tutorial's visit to the airport ends on the way back to the map.
        if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.GO_GAME_MAIN)
        {
            tutorialMgr.Next();
        }

        // MakeRoute closed itself to open the airport, so it opens again on the same route.
        if (airport_from == SubviewType.MakeRoute)
        {
            gl.IsAirportFromMakeRoute = false;
            GameObject view = Object.Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/MakeRouteVC"));
            view.transform.SetParent(GameMainScene.transform);
        }

        if (from == SubviewType.CompanyList)
        {
            g.game_main_vc.requestOtherCompanyData();
        }
    }

    /// <summary>
    /// Opens the airport of gl.SelectedCityforAirport: over the main scene ("Airport"), or, once the
    /// game has ended, "AirportNight" in its place. The scene lays out its own ground from background_img;
    /// from is where the player returns to (LoadGameMainScene with load false).
    /// </summary>
    public static void LoadAirportScene(int background_img, SubviewType from)
    {
        airport_from = from;
        // At the end of the game the night airport replaces the map, as the day airport after it
        // does (GameCompleteVC), and the game starts again from EndingVC.
        if (gl.IsEnding)
        {
            SceneManager.LoadScene("AirportNight");
            return;
        }
        airport_scene_name = "Airport";
        SceneManager.sceneLoaded += OnAirportSceneLoaded;
        SceneManager.LoadScene(airport_scene_name, LoadSceneMode.Additive);
    }

    /// <summary>The airport is the active scene while it is open.</summary>
    private static void OnAirportSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= OnAirportSceneLoaded;
        SceneManager.SetActiveScene(scene);
    }

    /// <summary>A drag starts after a few pixels, scaled to the screen's density.</summary>
    public static void SetPixelDragThreshold()
    {
        EventSystem.current.pixelDragThreshold = (int)(10f * Screen.dpi / 160f);
    }
}
