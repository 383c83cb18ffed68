/*
 * Contract for the world map, which gets a PlanetManager through Setup and then handles city
 * placement, route line drawing and redrawing, and city symbol marks, colours and animation.
 * Members only declare signatures, so order and effects belong to implementers.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IMapManager
{
	void   Setup(PlanetManager _pmgr);
	
	void   ChangeEarthSetting(int option0);
	
	void   InitCity();
	void   SetVisibleLine();
	void   ReDrawLine();
	void   ReDrawWidth();
	Vector3 GetCityPosition(int idx);
	void   ShowTempRouteLine(bool visible);
	void   ShowStopOverTempRouteLine(bool visible);
	void   AddUserRouteLine(List<int> route_ary_idx);
	
	void   ShowCityRoute(int idx);
	void   ClearCityRoute();
	
	/// <summary>
	/// Takes both a general idx and a separate city_idx, so callers must pass both.
	/// </summary>
	void   SetCityTouchMark(int idx, bool visible, int city_idx);
	void   ChangeCitySymbol(int idx, int type);
	/// <summary>
	/// Takes the current and the newly selected symbol identifiers.
	/// </summary>
	void   ChangeSelectedCitySymbolColor(int current_selected_symbol, int selected_symbol);
	void   RestoreColor(int idx);
	void   UpdateAllCitySymbol();
	void   UpdateHubCitySymbol();
	void   UpdateSelectableCitySymbol();
	void   StartleCitySymbolAnimation(int idx);
	
	void   ChangeCityLabelSize(int size);
}
