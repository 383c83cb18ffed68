/*
 * Controls the turnover info screen. On Awake it flags g.gl.IsTurnOverInfo, hides the main game
 * canvas and the money panel, and shows the report page first. The Next and Back handlers swap
 * between the report page and the route list page. NextFromShowRoute restores the main view, saves
 * current cash and value as the next report's baseline, and destroys this object, advancing the
 * tutorial where the step matches.
 */
using UnityEngine;

public class TurnOverInfoVC : MonoBehaviour {

	public GameObject objReport;
	public GameObject objShowRoute;

	void Awake () {
		g.gl.IsTurnOverInfo = true;

		enableGameMainCanvas(false);

		objReport.SetActive(true);
		objShowRoute.SetActive(false);

		if (g.gl.TutorialOn && g.gl.TutorialIdx == TutorialStep.TURNOVER_PROCESSING) {
			SceneLoader.tutorialMgr.Next();
		}
	}

	void updateView(){
		
	}

	void enableGameMainCanvas(bool is_enabled){
		g.game_main_vc.gameObject.SetActive(is_enabled);
		SceneLoader.MoneyVCmgr.transform.parent.gameObject.SetActive(is_enabled);
	}

	public void NextFromReport(){
		g.gl.PlaySound_NextButton();
		objReport.SetActive(false);
		objShowRoute.SetActive(true);

		if (g.gl.TutorialOn && g.gl.TutorialIdx == TutorialStep.TURNOVER_INFO_REPORT) {
			SceneLoader.tutorialMgr.Next();
		}
	}

	public void BackFromShowRoute(){
		g.gl.PlaySound_BackButton();
		objReport.SetActive(true);
		objShowRoute.SetActive(false);
	}

	public void NextFromShowRoute(){
		g.gl.PlaySound_NextButton();

		g.gl.CompanyIndex = 0;
		Resources.UnloadUnusedAssets();
		SceneLoader.Mmgr.ReDrawLine();
		SceneLoader.Mmgr.UpdateAllCitySymbol();
		SceneLoader.Cmgr.SetCityLabel();

		enableGameMainCanvas(true);

		if (!g.gl.TutorialOn) {
			Instantiate(Resources.Load<GameObject>("SubView/Misc/TurnOverVC"));
			if (g.gl.NewNewsCount > 0 && !g.gl.IsEndTurn){
				Instantiate(Resources.Load<GameObject>("SubView/NewsVC"));
			}
		}

		SceneLoader.MoneyVCmgr.DirectUpdateMoneyVC();
		g.game_main_vc.updateInstantButton();
		g.game_main_vc.updateValueText();
		g.game_main_vc.updateShowRouteUI();

		if (g.gl.TurnNum > 0){
			SetGui.SetButtonEnable(g.game_main_vc.buttonRank);
		}

		// These become CompanyCashPre and CompanyValuePre, which the report reads as its previous
		// values next time.
		g.gl.CompanyCashPre[0] = g.gl.CompanyCash[0];
		g.gl.CompanyValuePre[0] = g.gl.CompanyValue[0];
		g.gl.IsTurnOverInfo = false;
		GameObject.Destroy(this.gameObject);

		// Unity's Destroy takes effect at the end of the frame, so this tutorial check still runs.
		if (g.gl.TutorialOn && g.gl.TutorialIdx == TutorialStep.TURNOVER_INFO_SHOW_ROUTE) {
			SceneLoader.tutorialMgr.Next();
		}
	}
}
