/*
 * Fills one scroll-view row for a city and forwards the row's clicks to the owning CitySetting,
 * passing the row's city index.
 */
using UnityEngine;
using UnityEngine.UI;

public class CitySettingListUnit : ScrollViewUnit
{
    public Image imageUnit;
    public Image imageNationalFlag;
    public Text textCityName;
    public Text textRegion;
    public Text textAirportCode;
    public Text textAirport;
    public Toggle toggleHub;

    private CitySetting city_setting;

    // Use this for initialization
    public override void Init(MonoBehaviour _unit_controller) {
        base.Init(_unit_controller);
        // Null unless the controller is a CitySetting, and the click handlers and the background
        // lookup depend on it.
        city_setting = _unit_controller as CitySetting;
    }

    public override void UpdateUnit(int _main_idx) {

        main_idx = _main_idx;

        imageNationalFlag.sprite = g.gl.createNationalFlagSprite(main_idx);
        textCityName.text = g.gl.City[main_idx].name;
        textRegion.text = g.gl.ContinentName[g.gl.CountryContinent[g.gl.City[main_idx].country]];
        textAirportCode.text = g.gl.AirportInfo[main_idx].code;
        textAirport.text = g.gl.AirportInfo[main_idx].name;

        // The hub toggle shows and edits the hub flag only for selected cities; unselected rows
        // show it off and locked.
        if (g.gl.CitySelection[main_idx] == 1) {
            toggleHub.isOn = g.gl.City[main_idx].hub > 0;
            toggleHub.interactable = true;
        } else {
            toggleHub.isOn = false;
            toggleHub.interactable = false;
        }

        // The selection value, 0 or 1, picks the background, so spriteScrollViewUnitBg needs at
        // least two entries.
        imageUnit.sprite = city_setting.spriteScrollViewUnitBg[g.gl.CitySelection[main_idx]];
    }

    public void SelectUnit() {
        city_setting.selectCity(main_idx);
    }

    public void CheckHub() {
        city_setting.checkCityHub(main_idx);
    }
}
