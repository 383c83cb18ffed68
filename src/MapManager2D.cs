using System.Collections.Generic;
using UnityEngine;

/// <summary>The flat map of the "GameMain_2D" scene, used when MAP_TYPE is 1.</summary>
public class MapManager2D : MonoBehaviour, IMapManager
{
    public float MapScale = 1f;

    public void Setup(PlanetManager _pmgr) { }
    public void ChangeEarthSetting(int option0) { }
    public void InitCity() { }
    public void SetVisibleLine() { }
    public void ReDrawLine() { }
    public void ReDrawWidth() { }
    public Vector3 GetCityPosition(int idx) { return Vector3.zero; }
    public void ShowTempRouteLine(bool visible) { }
    public void ShowStopOverTempRouteLine(bool visible) { }
    public void AddUserRouteLine(List<int> route_ary_idx) { }
    public void ShowCityRoute(int idx) { }
    public void ClearCityRoute() { }
    public void SetCityTouchMark(int idx, bool visible, int city_idx) { }
    public void ChangeCitySymbol(int idx, int type) { }
    public void ChangeSelectedCitySymbolColor(int current_selected_symbol, int selected_symbol) { }
    public void RestoreColor(int idx) { }
    public void UpdateAllCitySymbol() { }
    public void UpdateHubCitySymbol() { }
    public void UpdateSelectableCitySymbol() { }
    public void StartleCitySymbolAnimation(int idx) { }
    public void ChangeCityLabelSize(int size) { }
}
