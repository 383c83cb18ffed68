/*
 * Walks the new-game flow through four panels in order: game settings, city settings, main hub
 * selection and company registration. It does this by switching which panel object is active.
 * Going back from the first panel resets shared data and loads the Title scene, and finishing the
 * last panel starts the new game through g.game_mgr.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// canvas manager
public class GameSettingCanvasManager : MonoBehaviour
{
    // view controllers
    public GameObject game_setting;
    public GameObject city_setting;
    public GameObject select_main_hub;
    public GameObject register_company;

    /// <summary>
    /// Game Setting Page
    /// </summary>
    public void backFromGameSetting() {
        // Shared data is reset before leaving, so settings chosen here do not carry into the title
        // screen.
        g.gl.DataReInit();
        SceneManager.LoadScene("Title");
    }

    public void nextFromGameSetting() {
        game_setting.SetActive(false);
        city_setting.SetActive(true);
    }

    /// <summary>
    /// City Setting Page
    /// </summary>
    public void backFromCitySetting() {
        game_setting.SetActive(true);
        city_setting.SetActive(false);
    }

    public void nextFromCitySetting() {
        city_setting.SetActive(false);
        select_main_hub.SetActive(true);

        SceneLoader.Cmgr.SetCityLabel();
    }

    /// <summary>
    /// Select Main Hub Page
    /// </summary>
    public void backFromSelectMainHub() {
        city_setting.SetActive(true);
        select_main_hub.SetActive(false);
    }

    public void nextFromSelectMainHub() {
        select_main_hub.SetActive(false);
        register_company.SetActive(true);
    }

    /// <summary>
    /// Register Company Page
    /// </summary>
    public void backFromRegisterCompany() {
        select_main_hub.SetActive(true);
        register_company.SetActive(false);
    }

    public void nextFromRegisterCompany() {
        g.game_mgr.startNewGame();
    }
}
