/*
 * Lists every running company with its new and total route counts, and lets the player pick which
 * company's routes the map shows. Start instantiates one row per running company into the scroll
 * layer and then calls updateView to fill the texts, click handlers and highlight. SelectCompany,
 * ShowOtherRoute and RouteClassify change display settings in g.gl and then ask the map manager to
 * redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Etc.Classes.Lang;

public class TurnOverInfoShowRoute : MonoBehaviour {

	public Text textTitle;

	public Button buttonNext;
	public Button buttonBack;

	public Image imageRouteClassify;
	public Image imageShowOtherRouteEffect;
	public Sprite[] spriteRouteClassify;
	public Sprite[] spriteCompanyUnitBg;

	public RectTransform rectTrScrollLayer;
	public GameObject prefabCompanyInfo;

	int[] new_route_num;

	/// <summary>
	/// Indexed by player number, not by row position; slots for companies that are not running stay
	/// null.
	/// </summary>
	TurnOverInfoShowRouteUnit[] company_units;

	void Start() {
		new_route_num = new int[g.gl.TotalPlayerNum];
		company_units = new TurnOverInfoShowRouteUnit[g.gl.TotalPlayerNum];

		int running_company_num = 0;

		// Rows are spaced by the prefab height plus 2: with a height of 60, rows sit at y 0, -62
		// and -124, and three rows make the layer 4 × 62 = 248 tall.
		float unit_gap = prefabCompanyInfo.GetComponent<RectTransform>().rect.height + 2;

		for (int i=0;i<g.gl.TotalPlayerNum;i++){
			if (g.gl.User[i].running == 0){
				continue;
			}
			GameObject obj = Instantiate(prefabCompanyInfo);
			company_units[i] = obj.GetComponent<TurnOverInfoShowRouteUnit>();
			company_units[i].transform.SetParent(rectTrScrollLayer.transform, false);
			company_units[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -running_company_num * unit_gap);
			running_company_num ++;
		}

		rectTrScrollLayer.sizeDelta = new Vector2(rectTrScrollLayer.sizeDelta.x, (running_company_num + 1) * unit_gap);
		rectTrScrollLayer.anchoredPosition = Vector2.zero;

		updateView();
	}

	void updateView(){
		var lang = new Lang("language", "turnoverinfo_" + g.gl.Language.ToString());

		textTitle.text = lang.getString("company_list");
		buttonNext.GetComponentInChildren<Text>().text = lang.getString("next");
		buttonBack.GetComponentInChildren<Text>().text = lang.getString("back");

		for (int i=0;i<g.gl.TotalPlayerNum;i++){

			if (g.gl.User[i].running == 0){
				continue;
			}

			// Counts the routes whose start_turn equals TurnNum - 1, the turn before the current
			// turn number.
			int new_route_num = 0;
			int current_turn = g.gl.TurnNum - 1;

			for (int j=0;j<g.gl.RouteNum[i];j++){
				if (g.gl.Route[i,j].start_turn == current_turn){
					new_route_num++;
				}
			}

			company_units[i].textCompanyName.text = g.gl.CompanyName[i];
			company_units[i].textNewRoute.text = Currency.currency(new_route_num);
			company_units[i].textTotalRoute.text = Currency.currency(g.gl.RouteNum[i]);

			// Copying i gives each listener its own index; capturing the loop variable directly
			// would make every row select the final value of i.
			int tmp_i = i;
			company_units[i].buttonUnit.onClick.AddListener(()=>SelectCompany(tmp_i));

			if (i == g.gl.CompanyIndex){
				company_units[i].buttonUnit.image.sprite = spriteCompanyUnitBg[1];
			} else {
				company_units[i].buttonUnit.image.sprite = spriteCompanyUnitBg[0];
			}

		}
	}

	public void SelectCompany(int company_idx){
		g.gl.PlaySound_ClickButton();
		// The old highlight is cleared before CompanyIndex is overwritten, because the previous
		// index is lost after the assignment.
		company_units[g.gl.CompanyIndex].buttonUnit.image.sprite = spriteCompanyUnitBg[0];
		company_units[company_idx].buttonUnit.image.sprite = spriteCompanyUnitBg[1];
		g.gl.CompanyIndex = company_idx;

		Resources.UnloadUnusedAssets();
		SceneLoader.Mmgr.ReDrawLine();
		SceneLoader.Cmgr.SetCityLabel();
	}

	public void ShowOtherRoute(){
		g.gl.PlaySound_NextButton();
		// The click sound plays even when zooming blocks the toggle.
		if (g.gl.IsZooming) return;

		g.gl.ShowOtherRoute = !g.gl.ShowOtherRoute;
		imageShowOtherRouteEffect.enabled = g.gl.ShowOtherRoute;

		Resources.UnloadUnusedAssets();
		SceneLoader.Mmgr.SetVisibleLine();
	}

	public void RouteClassify(){
		g.gl.PlaySound_NextButton();
		if (g.gl.IsZooming) return;

		// Cycles 0, 1, 2 and back to 0, so spriteRouteClassify needs three sprites.
		g.gl.ShowCargoRoute++;
		if (g.gl.ShowCargoRoute >= 3) {
			g.gl.ShowCargoRoute=0;
		}

		imageRouteClassify.sprite = spriteRouteClassify[g.gl.ShowCargoRoute];

		Resources.UnloadUnusedAssets();
		SceneLoader.Mmgr.ReDrawLine();
	}

}
