/*
 * Edits the game's settings from the options view. Each handler updates the field in Global,
 * applies it right away through SceneLoader.Mmgr, g.game_main_vc or the music speaker, writes it
 * to PlayerPrefs, and then calls updateView to redraw the labels. Night blend is the exception: it
 * is never held in Global and lives only in PlayerPrefs. The map type is held in the local
 * map_type until Close, which is the only place that switches the main scene.
 */
using Etc.Classes.Lang;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The options (prefab SubView/Option/OptionVC, from the main screen's option button): the
/// settings GameManager.Start and Global read from PlayerPrefs. A change is made in Global,
/// applied at once the way the game applies it, and kept in PlayerPrefs for the next run. A new
/// map type opens the main scene of that map when the view closes. The credits open from here.
/// The language stays as the game computes it.
/// </summary>
public class OptionVC : BaseObject
{
    /// <summary>The autosave periods offered, in months; the autosave divides by the period.</summary>
    static readonly int[] SAVE_PERIODS = { 1, 2, 3, 4, 6, 12 };
    const int LABEL_SIZE_MIN = 15;
    const int LABEL_SIZE_MAX = 35;

    public Text textTitle;
    public Toggle toggleSound, toggleMusic, toggleShowOtherRoute, toggleNightBlend;
    public Toggle togglePushSlot, togglePushPlane, togglePushAirport, togglePushTurnover;
    public Text textSoundVolume, textMusicVolume, textCityLabelSize, textZoomSpeed, textSavePeriod;
    public Button buttonDistanceUnits, buttonIncrementRoutes, buttonCargoRoute, buttonMapType;
    public Button buttonCredits, buttonClose;

    private Lang lang;
    /// <summary>
    /// A working copy of gl.MapType. ChangeMapType flips only this copy (and PlayerPrefs), so Close
    /// can compare the two to see whether the scene must change.
    /// </summary>
    private int map_type;
    // Set while the view shows the stored values, so the toggles' events change nothing.
    private bool updating;

    void Start()
    {
        lang = new Lang("language", "option_" + gl.Language);
        map_type = gl.MapType;

        textTitle.text = lang.getString("title");
        setLabel(toggleSound, "sound");
        setLabel(toggleMusic, "music");
        setLabel(toggleShowOtherRoute, "show_other_route");
        setLabel(toggleNightBlend, "night_blend");
        setLabel(togglePushSlot, "push_slot");
        setLabel(togglePushPlane, "push_plane");
        setLabel(togglePushAirport, "push_airport");
        setLabel(togglePushTurnover, "push_turnover");
        buttonCredits.GetComponentInChildren<Text>().text = lang.getString("credits");
        buttonClose.GetComponentInChildren<Text>().text = lang.getString("close");

        // Assigning isOn raises each toggle's value-changed event. The flag makes the OnToggle
        // handlers return early, so loading the view does not replay sounds or rewrite
        // PlayerPrefs.
        updating = true;
        toggleSound.isOn = gl.SoundOn == 1;
        toggleMusic.isOn = gl.MusicOn == 1;
        toggleShowOtherRoute.isOn = gl.ShowOtherRoute;
        // Night blend has no Global field, so the view reads PlayerPrefs directly. A missing key
        // defaults to on (1).
        toggleNightBlend.isOn = PlayerPrefs.GetInt("NIGHT_BLEND", 1) == 1;
        togglePushSlot.isOn = gl.PushSlot == 1;
        togglePushPlane.isOn = gl.PushPlane == 1;
        togglePushAirport.isOn = gl.PushAirport == 1;
        togglePushTurnover.isOn = gl.PushTurnover == 1;
        updating = false;

        updateView();
    }

    private void setLabel(Toggle toggle, string key)
    {
        toggle.GetComponentInChildren<Text>().text = lang.getString(key);
    }

    private void updateView()
    {
        // Volumes are stored from 0 to 1 but shown as percentages. For example, 0.7 is shown as
        // 70.
        textSoundVolume.text = string.Format(lang.getString("sound_volume"), Mathf.RoundToInt(gl.SoundVolume * 100));
        textMusicVolume.text = string.Format(lang.getString("music_volume"), Mathf.RoundToInt(gl.MusicVolume * 100));
        textCityLabelSize.text = string.Format(lang.getString("city_label_size"), gl.CityLabelSize);
        textZoomSpeed.text = string.Format(lang.getString("zoom_speed"), Mathf.RoundToInt(gl.ZoomSpeed * 10));
        textSavePeriod.text = string.Format(lang.getString("save_period"), gl.SavePeriod);
        // Each choice label combines a caption with a value string keyed by the current number.
        // For example, DistanceUnits 0 looks up "distance_units_0".
        setChoice(buttonDistanceUnits, "distance_units", "distance_units_" + gl.DistanceUnits);
        setChoice(buttonIncrementRoutes, "increment_routes", "increment_routes_" + gl.IncrementRoutes);
        setChoice(buttonCargoRoute, "cargo_route", "cargo_route_" + gl.ShowCargoRoute);
        setChoice(buttonMapType, "map_type", "map_type_" + map_type);
    }

    private void setChoice(Button button, string key, string value_key)
    {
        button.GetComponentInChildren<Text>().text = string.Format(lang.getString(key), lang.getString(value_key));
    }

    //-------------------------------------------------------------- on / off
    public void OnToggleSound()
    {
        if (updating) return;
        gl.SoundOn = toggleSound.isOn ? 1 : 0;
        // The click is played after SoundOn is updated, whereas the other handlers play it before
        // their change.
        PlayerPrefs.SetInt("SOUND_ON", gl.SoundOn);
        gl.PlaySound_ClickButton();
    }

    public void OnToggleMusic()
    {
        if (updating) return;
        gl.PlaySound_ClickButton();
        gl.MusicOn = toggleMusic.isOn ? 1 : 0;
        PlayerPrefs.SetInt("MUSIC_ON", gl.MusicOn);
        if (gl.MusicOn == 1)
        {
            gl.PlayMusic();
        }
        else
        {
            gl.PauseMusic();
        }
    }

    public void OnToggleShowOtherRoute()
    {
        if (updating) return;
        gl.PlaySound_ClickButton();
        gl.ShowOtherRoute = toggleShowOtherRoute.isOn;
        PlayerPrefs.SetInt("SHOW_OTHER_ROUTE", gl.ShowOtherRoute ? 1 : 0);
        SceneLoader.Mmgr.SetVisibleLine();
        g.game_main_vc.updateShowRouteUI();
    }

    public void OnToggleNightBlend()
    {
        if (updating) return;
        gl.PlaySound_ClickButton();
        int night_blend = toggleNightBlend.isOn ? 1 : 0;
        PlayerPrefs.SetInt("NIGHT_BLEND", night_blend);
        SceneLoader.Mmgr.ChangeEarthSetting(night_blend);
    }

    public void OnTogglePush()
    {
        if (updating) return;
        gl.PlaySound_ClickButton();
        // All four flags are re-read and saved on every call, so one handler can serve all four
        // push toggles. The PlayerPrefs keys are kept exactly as written, such as PUSH_AIRPLANE
        // for PushPlane.
        gl.PushSlot = togglePushSlot.isOn ? 1 : 0;
        gl.PushPlane = togglePushPlane.isOn ? 1 : 0;
        gl.PushAirport = togglePushAirport.isOn ? 1 : 0;
        gl.PushTurnover = togglePushTurnover.isOn ? 1 : 0;
        PlayerPrefs.SetInt("PUSH_SLOT", gl.PushSlot);
        PlayerPrefs.SetInt("PUSH_AIRPLANE", gl.PushPlane);
        PlayerPrefs.SetInt("PUSH_AIRPORT", gl.PushAirport);
        PlayerPrefs.SetInt("PUSH_TURNOVER", gl.PushTurnover);
    }

    //-------------------------------------------------------------- steps (-1 or +1)
    public void ChangeSoundVolume(int step)
    {
        // The value is snapped to the nearest tenth before stepping. For example, 0.7 with step +1
        // gives Round(8)/10 = 0.8, while 1.0 with +1 gives 1.1, which is clamped back to 1.
        gl.SoundVolume = Mathf.Clamp(Mathf.Round(gl.SoundVolume * 10 + step) / 10f, 0f, 1f);
        PlayerPrefs.SetFloat("SOUND_VOLUME", gl.SoundVolume);
        gl.PlaySound_ClickButton();
        updateView();
    }

    public void ChangeMusicVolume(int step)
    {
        gl.PlaySound_ClickButton();
        gl.MusicVolume = Mathf.Clamp(Mathf.Round(gl.MusicVolume * 10 + step) / 10f, 0f, 1f);
        PlayerPrefs.SetFloat("MUSIC_VOLUME", gl.MusicVolume);
        // The new volume is pushed to the music speaker at once, so the change is heard without
        // restarting the music.
        gl.Speaker_Music.volume = gl.MusicVolume;
        updateView();
    }

    public void ChangeCityLabelSize(int step)
    {
        gl.PlaySound_ClickButton();
        // The size moves in whole steps between 15 and 35. A step past either end leaves the size
        // at that end.
        gl.CityLabelSize = Mathf.Clamp(gl.CityLabelSize + step, LABEL_SIZE_MIN, LABEL_SIZE_MAX);
        PlayerPrefs.SetInt("CITY_LABEL_SIZE", gl.CityLabelSize);
        SceneLoader.Mmgr.ChangeCityLabelSize(gl.CityLabelSize);
        updateView();
    }

    /// <summary>0.2 to 0.8 in tenths, the range GameManager.Start clamps the stored speed to.</summary>
    public void ChangeZoomSpeed(int step)
    {
        gl.PlaySound_ClickButton();
        // The same tenth rounding as the volumes. For example, 0.8 with +1 stays at 0.8, and the
        // label shows it as 8.
        gl.ZoomSpeed = Mathf.Clamp(Mathf.Round(gl.ZoomSpeed * 10 + step) / 10f, 0.2f, 0.8f);
        PlayerPrefs.SetFloat("ZOOM_SPEED", gl.ZoomSpeed);
        updateView();
    }

    public void ChangeSavePeriod(int step)
    {
        gl.PlaySound_ClickButton();
        int idx = System.Array.IndexOf(SAVE_PERIODS, gl.SavePeriod);
        // A stored period that is not in SAVE_PERIODS falls back to the index of 4 months, which
        // is 3. For example, a stored 5 with step +1 becomes SAVE_PERIODS[4] = 6.
        if (idx < 0)
        {
            idx = System.Array.IndexOf(SAVE_PERIODS, 4);
        }
        // The index is clamped rather than wrapped, so stepping down from 1 month stays at 1 and
        // stepping up from 12 stays at 12.
        gl.SavePeriod = SAVE_PERIODS[Mathf.Clamp(idx + step, 0, SAVE_PERIODS.Length - 1)];
        PlayerPrefs.SetInt("SAVE_PERIOD", gl.SavePeriod);
        updateView();
    }

    //-------------------------------------------------------------- choices
    public void ChangeDistanceUnits()
    {
        gl.PlaySound_ClickButton();
        // This assumes the value is 0 or 1, which the subtraction then swaps. Any other stored
        // value would not come back into that range.
        gl.DistanceUnits = 1 - gl.DistanceUnits;
        PlayerPrefs.SetInt("DISTANCE_UNITS", gl.DistanceUnits);
        updateView();
    }

    public void ChangeIncrementRoutes()
    {
        gl.PlaySound_ClickButton();
        gl.IncrementRoutes = 1 - gl.IncrementRoutes;
        PlayerPrefs.SetInt("INCREMENT_ROUTES", gl.IncrementRoutes);
        updateView();
    }

    /// <summary>Passenger, cargo, no route lines, as the main screen's classify button cycles.</summary>
    public void ChangeCargoRoute()
    {
        gl.PlaySound_ClickButton();
        // The value cycles 0, 1, 2 and back to 0. Lines are redrawn before the main screen's route
        // button is refreshed.
        gl.ShowCargoRoute = (gl.ShowCargoRoute + 1) % 3;
        PlayerPrefs.SetInt("SHOW_CARGO_ROUTE", gl.ShowCargoRoute);
        SceneLoader.Mmgr.ReDrawLine();
        g.game_main_vc.updateShowRouteUI();
        updateView();
    }

    /// <summary>The globe (0) or the flat map (1); the main scene changes when the view closes.</summary>
    public void ChangeMapType()
    {
        gl.PlaySound_ClickButton();
        // Only the local copy and the stored preference change here. The running map keeps its
        // type until Close.
        map_type = 1 - map_type;
        PlayerPrefs.SetInt("MAP_TYPE", map_type);
        updateView();
    }

    //--------------------------------------------------------------
    public void Credits()
    {
        gl.PlaySound_OpeningPage();
        Instantiate(Resources.Load<GameObject>("SubView/Option/CreditsVC"));
    }

    public void Close()
    {
        gl.PlaySound_ClosingPage();
        // Unity defers Destroy to the end of the frame, so the code below still runs in this call.
        Destroy(gameObject);

        if (map_type != gl.MapType)
        {
            gl.MapType = map_type;
            gl.GameMainSceneName = map_type == 0 ? "GameMain_3D" : "GameMain_2D";
            // Open route info is cleared before the game restarts on the other map.
            if (gl.CityInfoOn)
            {
                SceneLoader.Pmgr.OnTouchRouteInfoClear(0);
            }
            // The map type and scene name must be set before startGame so that it loads the scene
            // of the new map.
            g.game_mgr.startGame();
        }
        else
        {
            // When the map stays the same, only the route lines are redrawn.
            SceneLoader.Mmgr.ReDrawWidth();
        }
    }
}
