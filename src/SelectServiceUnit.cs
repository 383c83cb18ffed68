/*
 * Shows one numbered cabin service set from the company's UserCabinService entry: its memo, meal,
 * count of supplied goods, satisfaction for the current leg and three costs. SelectService calls
 * init with the number and calls updateView on each refresh. Check reports the number back so the
 * selection can be toggled.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class SelectServiceUnit : MonoBehaviour {
  
  public Image imageFrame;
  public Image imageCheck;
  public Text textMemo;
  public Text textSetNumber;
  public Text textMeal;
  public Text textGoods;
  public Text textSatisfaction;
  public Text[] textCost;
  
  private int set_idx;
  private Lang lang_mgr;

  /// <summary>
  /// Must run before updateView, because it sets the set number and the language lookup that
  /// updateView reads.
  /// </summary>
  public void init(int _set_idx) {
    set_idx = _set_idx;
    lang_mgr = new Lang("language", "makeroute_" + g.gl.Language.ToString());

    updateView();
  }
  
  public void updateView() {
    // 메모 출력
    TextExtension.SetTextWithEllipsis(textMemo, g.gl.UserCabinService[g.gl.CompanyIndex, set_idx].description);

    // 식사 출력
    if (g.gl.UserCabinService[g.gl.CompanyIndex, set_idx].meal_level == 0 ||
      g.gl.UserCabinService[g.gl.CompanyIndex, set_idx].meal_count == 0) {
      textMeal.text = "-";
      textMeal.color = ImageColor._Gray; // 회색
    }
    else {
      var meal_name = lang_mgr.getString(string.Format("meal_type_{0}", g.gl.UserCabinService[g.gl.CompanyIndex, set_idx].meal_level));
      textMeal.text = string.Format("{0}, {1}{2}", meal_name,
        g.gl.UserCabinService[g.gl.CompanyIndex, set_idx].meal_count,
        lang_mgr.getString("meal_count"));

      if (g.gl.UserCabinService[g.gl.CompanyIndex, set_idx].meal_level == 1) {
        textMeal.color = ImageColor._Gray; // 회색
      }
      else if (g.gl.UserCabinService[g.gl.CompanyIndex, set_idx].meal_level == 2) {
        textMeal.color = ImageColor._Blue; // 푸른
      }
      else if (g.gl.UserCabinService[g.gl.CompanyIndex, set_idx].meal_level == 3) {
        textMeal.color = ImageColor._Orange; // 주황
      }
      else if (g.gl.UserCabinService[g.gl.CompanyIndex, set_idx].meal_level == 4) {
        textMeal.color = ImageColor._Red; // 빨강
      }
    }

    // 물품 출력
    int count = 0;

    // Counts which of the first 11 goods flags equal 1. For example, flags 1,0,1 with the rest 0
    // show 2.
    for (int i = 0; i < 11; i++) {
      if (g.gl.UserCabinService[g.gl.CompanyIndex, set_idx].supply_goods[i] == 1) {
        count++;
      }
    }

    textGoods.text = string.Format("{0}{1}", count, lang_mgr.getString("service_count"));

    // 서비스 만족도 출력
    int departure, arrival;

    // Uses the same second-leg rule as SelectService. The percentage is for this card's own set,
    // whether or not it is the chosen one.
    if ((g.gl.IsNewRoute && g.gl.MakeRouteIdx == 1) ||
      (!g.gl.IsNewRoute && g.gl.Route[0, g.gl.SelectedRoute].stop_over == 2)) {

      departure = g.gl.CityForRoute[1];
      arrival = g.gl.CityForRoute[2];
    }
    else {
      departure = g.gl.CityForRoute[0];
      arrival = g.gl.CityForRoute[1];
    }

    textSatisfaction.text = g.gl.getServiceSatisfaction(departure, arrival, 
      g.gl.CompanyIndex, set_idx).ToString() + "%";

    // 비용
    for (int i = 0; i < 3; i++) {
      textCost[i].text = "$ " + g.gl.UserCabinService[g.gl.CompanyIndex, set_idx].cost[i].ToString();
    }
  }

  public void Check() {
    g.select_service_vc.selectServiceUnit(set_idx);
  }

}
