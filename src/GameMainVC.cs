/*
 * Runs the main game screen's button bar and shortcuts. Buttons open sub-view prefabs loaded from
 * Resources, a DOTween slide-out menu is toggled, and the view switches between the player's
 * company (index 0) and a rival company. Global state in gl (tutorial, ending, turn number,
 * company index) decides which buttons are enabled. Start registers this instance as
 * g.game_main_vc and must fill rectTrRightTop before updateInstantButton walks it. Sub-views
 * opened through loadSubView are tracked by instance id, so subViewClosed can bring the company
 * info panel and left side group back once no blocking view remains.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;
using DG.Tweening;
using Etc;
using System.Collections.Generic;
using FullVersion;

public class GameMainVC : BaseObject
{
	[HideInInspector] public Button buttonManage, buttonInApp, buttonReport, buttonRank, buttonExit;
	[HideInInspector] public Button buttonOption, buttonUserInfomation, buttonNews, buttonAlarm;

	[HideInInspector] public LeftSideButton lsButtonMenu;
	[HideInInspector]public Button buttonOrderPlane, buttonPlaneList, buttonRouteList, buttonAirportList, buttonTurnOver;
	[HideInInspector] public Text textRouteNum, textPlaneNum;

	[HideInInspector] public Button buttonRouteClassify, buttonShowOtherRoute;
	[HideInInspector] public Image imageRouteClassify, imageShowOtherRouteEffect;
	public Sprite[] spriteRouteClassify;

	[HideInInspector] public GameObject objLeftSideGroup;
	[HideInInspector] public Button buttonNewsInstant, buttonAlarmInstant, buttonChangeCompany;
	public Sprite[] spriteChangeCompany;
	[HideInInspector] public RectTransform rectTrSubButtonBg, rectTrMenuGroup, rectTrCityInfoGroup;

	//------------------------------------------------
	public const int RIGHT_TOP_NEWS = 0;
	public const int RIGHT_TOP_MAIL = 1;
	public const int RIGHT_TOP_QUEST = 2;
	public const int RIGHT_TOP_ALARM = 3;
	public const int RIGHT_TOP_PROMOTION = 4;
	public const int RIGHT_TOP_CHANGE_COMPANY = 5;

	/// <summary>
	/// Holds the news, alarm and change-company shortcuts in that order, which is also the
	/// right-to-left order they are laid out in.
	/// </summary>
	RectTransform[] rectTrRightTop;
	/// <summary>
	/// Rival airplane painting instance, created when switching to the rival company and destroyed
	/// when switching back to company 0.
	/// </summary>
	GameObject other_company_airplane_painting_vc;

	/// <summary>
	/// Whether the slide-out menu group is shown; only Menu flips it.
	/// </summary>
	private bool menu_on;
	/// <summary>
	/// Whether the shared sub-button background is slid in, so Menu knows if it must move it.
	/// </summary>
	private bool sub_button_group_bg_on;
	/// <summary>
	/// Set through showCompanyChange; decides whether the change-company shortcut may appear.
	/// </summary>
	private bool company_change_on;

	/// <summary>
	/// Maps instance ids of open sub-views to their UI type, with the types described in
	/// addSubViewId.
	/// </summary>
	Dictionary<int, int> subview_dic = new Dictionary<int, int>();

	void initRightSideButton()
	{
		rectTrRightTop = new RectTransform[3];

		rectTrRightTop[0] = buttonNewsInstant.GetComponent<RectTransform>();
		rectTrRightTop[1] = buttonAlarmInstant.GetComponent<RectTransform>();
		rectTrRightTop[2] = buttonChangeCompany.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Hides every shortcut first, then shows only those with pending content, so a shortcut whose
	/// content is gone disappears. During the tutorial all of them stay hidden and are not
	/// repositioned.
	/// </summary>
	public void updateInstantButton()
	{
		for (int i = 0; i < rectTrRightTop.Length; i++)
		{
			rectTrRightTop[i].gameObject.SetActive(false);
		}

		if (gl.TutorialOn == true) return;

		if (gl.NewNewsCount > 0)
		{
			buttonNewsInstant.gameObject.SetActive(true);
		}

		if (gl.IsNewAlarm == true)
		{
			buttonAlarmInstant.gameObject.SetActive(true);
		}

		if (this.company_change_on == true)
		{
			buttonChangeCompany.gameObject.SetActive(true);
		}

		this.updateInstantButtonPosition();
	}

	public void showCompanyChange(bool show)
	{
		this.company_change_on = show;
		this.updateInstantButton();
	}

	/// <summary>
	/// Packs visible shortcuts from the anchor leftward, 80 units apart. For example, with news
	/// hidden and the other two shown, alarm goes to x=0 and change-company to x=-80.
	/// </summary>
	void updateInstantButtonPosition()
	{
		Vector2 pos = Vector2.zero;
		for (int i = 0; i < rectTrRightTop.Length; i++)
		{
			if (rectTrRightTop[i].gameObject.activeSelf == true)
			{
				rectTrRightTop[i].anchoredPosition = pos;
				pos.x -= 80;
			}
		}
	}

	//----------------------------------------------------------------------------
	public void ChangeCompany()
	{
		gl.PlaySound_NextButton();
		this.closeSubButtonGroup();

		if (gl.CityInfoOn == true)
		{
			SceneLoader.Pmgr.OnTouchRouteInfoClear(0);
		}

        // Toggles the company: 0 jumps to gl.OtherCompanyIndex, and any positive index returns to
        // 0. A negative index matches neither branch and stays unchanged.
        if (gl.CompanyIndex == 0)
		{
			gl.CompanyIndex = gl.OtherCompanyIndex;
			if (this.other_company_airplane_painting_vc == null)
			{
				this.other_company_airplane_painting_vc = Instantiate(Resources.Load<GameObject>("Prefabs/GameMain/OtherCompanyAirplanePainting"));
			}
		}
		else if (gl.CompanyIndex > 0)
		{
			gl.CompanyIndex = 0;
			if (this.other_company_airplane_painting_vc != null)
			{
				Destroy(this.other_company_airplane_painting_vc);
				this.other_company_airplane_painting_vc = null;
			}
		}

		bool main_company = gl.CompanyIndex == 0;

		// Buying, plane orders, next turn and alarms are disabled while the rival company is
		// viewed, and the first three stay disabled once the game has ended.
		SetGui.SetButton(buttonInApp, main_company && gl.IsEndTurn == false);
		SetGui.SetButton(buttonOrderPlane, main_company && gl.IsEndTurn == false);
		SetGui.SetButton(buttonTurnOver, main_company && gl.IsEndTurn == false);
		SetGui.SetButton(buttonAlarm, main_company);
		SetGui.SetButton(buttonAlarmInstant, main_company);	// 뉴스 버튼은 바로가기 버튼이니 상대 회사로 바뀌어도 뜰 수 있도록 하자.

		// Same rule as the first three buttons above, written as a branch.
		if (gl.IsEndTurn == true || main_company == false)
		{
			SetGui.SetButton(buttonManage, false);
		}
		else
		{
			SetGui.SetButton(buttonManage, true);
		}

		this.updateValueText();

		// Sprite 1 while the rival is shown, 0 for the player's company.
		int idx = gl.CompanyIndex > 0 ? 1 : 0;
		this.buttonChangeCompany.image.sprite = this.spriteChangeCompany[idx];

		// Refreshes the money panel, city symbols and route lines so they read the new
		// gl.CompanyIndex.
		SceneLoader.MoneyVCmgr.ChangeMoneyVCLayout();
		SceneLoader.Mmgr.UpdateAllCitySymbol();
		SceneLoader.Mmgr.ReDrawLine();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Reuses Menu's toggle, so it only acts when the menu is open.
	/// </summary>
	public void closeSubButtonGroup()
	{
		if (this.menu_on == true)
		{
			this.Menu();
		}
	}

	/// <summary>
	/// Slides the group to x=0 when shown and to x=-84 when hidden, over 0.14 s. Delay waits 0.14 s
	/// first so the background can move before the group. With bg_move, the background slides too,
	/// the city info group shifts between 415 and 335, and the background state is recorded.
	/// </summary>
	void showSubButtonGroup(RectTransform rect_tr_group, bool show, bool delay, bool bg_move)
	{
		if (show == true)
		{
			if (delay == true)
			{
				rect_tr_group.DOAnchorPosX(0, .14f).SetDelay(.14f);
			}
			else
			{
				rect_tr_group.DOAnchorPosX(0, .14f);
			}
		}
		else
		{
			rect_tr_group.DOAnchorPosX(-84, .14f);
		}

		if (bg_move == true)
		{
			if (show == true)
			{
				this.sub_button_group_bg_on = true;
				this.rectTrSubButtonBg.DOAnchorPosX(0, .14f);
				this.rectTrCityInfoGroup.DOAnchorPosX(415, .14f);
			}
			else
			{
				this.sub_button_group_bg_on = false;
				this.rectTrSubButtonBg.DOAnchorPosX(-84, .14f);
				this.rectTrCityInfoGroup.DOAnchorPosX(335, .14f);
			}
		}
	}

	public void updateShowRouteUI()
	{
		// gl.ShowCargoRoute indexes the sprite array directly, so it must be a valid index into
		// spriteRouteClassify.
		this.imageRouteClassify.sprite = spriteRouteClassify[gl.ShowCargoRoute];
		this.imageShowOtherRouteEffect.enabled = gl.ShowOtherRoute;
	}

	public void Manage()
	{
		this.closeSubButtonGroup();

		Instantiate(Resources.Load<GameObject>("SubView/Investment/CompanyManagementVC"));
	}

	public void InApp()
	{
		gl.PlaySound_OpeningPage();
		this.closeSubButtonGroup();
		// The store opens only when gl.FullVersion is 1; otherwise message box 242 is shown.
		if (gl.FullVersion == 1)
		{
			LoadInAppVC();
		}
		else
		{
			showMessageBox(2, 242);
		}
	}

	public void Report()
	{
		this.closeSubButtonGroup();
		gl.PlaySound_OpeningPage();
		Instantiate(Resources.Load<GameObject>("SubView/Report/ReportVC"));
	}

	public void Rank()
	{
		gl.PlaySound_OpeningPage();
		this.closeSubButtonGroup();
		Instantiate(Resources.Load<UnityEngine.GameObject>("SubView/RankVC"));
	}

	public void Menu()
	{
		this.menu_on = !this.menu_on;

		// Delays the group only when opening while the background is already in. bg_move is true
		// when the new menu state differs from the background state: opening with the background
		// out slides it in, and closing with it in slides it out.
		bool delay = this.menu_on == true && this.sub_button_group_bg_on == true;
		bool bg_move = this.menu_on == true && this.sub_button_group_bg_on == false || this.menu_on == false && this.sub_button_group_bg_on == true;

		this.showSubButtonGroup(this.rectTrMenuGroup, this.menu_on, delay, bg_move);

		if (this.menu_on == true)
		{
			gl.PlaySound_OptionMenu();
			this.lsButtonMenu.select();
		}
		else
		{
			this.lsButtonMenu.deselect();
		}
	}

	public void Option()
	{
		gl.PlaySound_OpeningPage();
		this.closeSubButtonGroup();
		Instantiate(Resources.Load<UnityEngine.GameObject>("SubView/Option/OptionVC"));
	}

	public void UserInfomation()
	{
		gl.PlaySound_OpeningPage();
		this.closeSubButtonGroup();
		Instantiate(Resources.Load<UnityEngine.GameObject>("SubView/Option/UserInfomationVC"));
	}

	public void News()
	{
		gl.PlaySound_OpeningPage();
		this.closeSubButtonGroup();
		this.updateInstantButton();
		Instantiate(Resources.Load<GameObject>("SubView/NewsVC"));
	}

	public void Alarm()
	{
		gl.PlaySound_OpeningPage();
		this.closeSubButtonGroup();

		// Parented under the game main scene root, unlike most sub-views here.
		GameObject obj = Instantiate(Resources.Load<GameObject>("SubView/Alarm/AlarmVC")) as UnityEngine.GameObject;
		obj.transform.SetParent(SceneLoader.GameMainScene.transform);
	}

	public void SaveGame()
	{
		gl.PlaySound_OpeningPage();
		this.closeSubButtonGroup();
		// SaveLoadVC is shared by saving and loading; 0 selects save mode, and LoadGame sets 1.
		gl.SaveLoad = 0;
		Instantiate(Resources.Load<GameObject>("SubView/Misc/SaveLoadVC"));
	}

	public void LoadGame()
	{
		gl.PlaySound_OpeningPage();
		this.closeSubButtonGroup();
		gl.SaveLoad = 1;
		Instantiate(Resources.Load<GameObject>("SubView/Misc/SaveLoadVC"));
	}

	public void Promotion()
	{
		gl.PlaySound_OpeningPage();
		this.closeSubButtonGroup();
		Instantiate(Resources.Load<GameObject>("SubView/CurrentPromotionVC"));
	}

	public void Exit()
	{
		this.closeSubButtonGroup();
		// Confirming message 180 is handled in closeMessageYes, which saves slot 6 and logs out.
		showMessageBox(3, 180);
	}

	public void OrderPlane()
	{
		this.closeSubButtonGroup();
		gl.IsBuyPlaneFromSeatOrUpgrade = false;
		Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/OrderPlaneVC"));
		// At the tutorial's order-plane step, the tutorial advances after the order view has been
		// created.
		if (gl.TutorialOn == true && gl.TutorialIdx == TutorialStep.ORDER_PLANE_BUTTON)
		{
			SceneLoader.tutorialMgr.Next();
		}
	}

	public void PlaneList()
	{
		this.closeSubButtonGroup();
		gl.PlaySound_OpeningPage();
		Instantiate(Resources.Load<UnityEngine.GameObject>("SubView/PlaneList/PlaneListVC"));
	}

	public void RouteList()
	{
		this.closeSubButtonGroup();
		gl.PlaySound_OpeningPage();
		gl.IsRouteListFromAirport = false;
		Instantiate(Resources.Load<UnityEngine.GameObject>("SubView/RouteList/RouteListVC"));
	}

	public void AirportList()
	{
		this.closeSubButtonGroup();
		gl.PlaySound_OpeningPage();
		gl.IsMapView = false;

		GameObject obj = Instantiate(Resources.Load<GameObject>("SubView/AirportListManager"));
		obj.transform.SetParent(SceneLoader.GameMainScene.transform);
	}

	public void ShowOtherRoute()
	{
		gl.PlaySound_NextButton();
		this.closeSubButtonGroup();
		// Ignored while zooming, but the sound plays and the menu closes first.
		if (gl.IsZooming == true) return;

		gl.ShowOtherRoute = !gl.ShowOtherRoute;
		this.imageShowOtherRouteEffect.enabled = gl.ShowOtherRoute;
		Resources.UnloadUnusedAssets();
		SceneLoader.Mmgr.SetVisibleLine();

		int val = gl.ShowOtherRoute == true ? 1 : 0;
		// Stored under SHOW_OTHER_ROUTE as 1 or 0.
		PlayerPrefs.SetInt("SHOW_OTHER_ROUTE", val);
	}

	public void RouteClassify()
	{
		gl.PlaySound_NextButton();
		this.closeSubButtonGroup();
		if (gl.IsZooming == true) return;

		// Cycles 0, 1, 2, 0: from 2 it becomes 3 and wraps to 0.
		gl.ShowCargoRoute++;
		if (gl.ShowCargoRoute >= 3) gl.ShowCargoRoute = 0;
		this.imageRouteClassify.sprite = spriteRouteClassify[gl.ShowCargoRoute];
		Resources.UnloadUnusedAssets();
		SceneLoader.Mmgr.ReDrawLine();
		PlayerPrefs.SetInt("SHOW_CARGO_ROUTE", gl.ShowCargoRoute);
	}

	public void NextTurnOver()
	{
		// From turn 24 on, turning over goes through the full-version check, and nothing happens
		// if g.full_ver_mgr is null. Earlier turns show the next-turn message directly.
		if (gl.TurnNum >= 24)
		{
			if (g.full_ver_mgr != null)
			{
				g.full_ver_mgr.CheckSavedFullVerState(FullVersion.FullVerMgr.CHECK_STATE.TURN_OVER);
			}
		}
		else
		{
			g.game_mgr.showNextTurnOverMessage();
		}
	}

	//--------------------------------------------------------------
	void Start()
	{
		// Registers this instance globally so other code can reach the screen.
		g.game_main_vc = this;

		this.imageRouteClassify.sprite = spriteRouteClassify[gl.ShowCargoRoute];
		this.imageShowOtherRouteEffect.enabled = gl.ShowOtherRoute;

		// The tutorial disables every button, the ending disables four, and otherwise only Rank is
		// hidden on turn 0.
		if (gl.TutorialOn == true)
		{
			this.enableAllButton(false);
		}
		else if (gl.IsEndTurn == true)
		{
			this.disableButtonForEnding();
		}
		else
		{
			if (gl.TurnNum == 0)
			{
				SetGui.SetButton(buttonRank, false);
			}
		}

		this.updateButtonText();
		this.updateValueText();
		// Must run before updateInstantButton, which loops over the array filled here.
		this.initRightSideButton();
		this.updateInstantButton();
	}

	public void updateButtonText()
	{
		// Loads the string table for the current language, e.g. mainbutton_ followed by
		// gl.Language.
		Lang lang = new Lang("language", string.Format("mainbutton_{0}", gl.Language));

		this.buttonOrderPlane.GetComponentInChildren<Text>().text = lang.getString("buy_plane");
		this.buttonPlaneList.GetComponentInChildren<Text>().text = lang.getString("inventory");
		this.buttonRouteList.GetComponentInChildren<Text>().text = lang.getString("route");
		this.buttonAirportList.GetComponentInChildren<Text>().text = lang.getString("airport");
		this.buttonTurnOver.GetComponentInChildren<Text>().text = lang.getString("next_month");
	}

	public void updateValueText()
	{
		int route_num = 0;
		// Counts up to gl.RouteNum for the current company, so route_num equals that value, or 0
		// when it is not positive.
		for (int i = 0; i < gl.RouteNum[gl.CompanyIndex]; i++)
		{
			route_num++;
		}

		int plane_num = 0;
		for (int i = 0; i < gl.PlaneNum[gl.CompanyIndex]; i++)
		{
			// Counts only planes whose order_status is 0.
			if (gl.Plane[gl.CompanyIndex, i].order_status == 0)
			{
				plane_num++;
			}
		}

		this.textRouteNum.text = route_num.ToString();
		this.textPlaneNum.text = plane_num.ToString();
		// Sizes each counter's parent box to its text width plus 22, using the route box's height
		// for both; e.g. a preferredWidth of 30 gives 52.
		float height = this.textRouteNum.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
		this.textRouteNum.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(this.textRouteNum.preferredWidth + 22, height);
		this.textPlaneNum.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(this.textPlaneNum.preferredWidth + 22, height);
	}

	/// <summary>
	/// Rank is turned off on turn 0 even when enable is true.
	/// </summary>
	public void enableAllButton(bool enable)
	{
		SetGui.SetButton(this.buttonManage, enable);
		SetGui.SetButton(this.buttonInApp, enable);
		SetGui.SetButton(this.buttonReport, enable);
		SetGui.SetButton(this.buttonRank, enable);
		SetGui.SetButton(this.buttonExit, enable);
		SetGui.SetButton(this.buttonOrderPlane, enable);
		SetGui.SetButton(this.buttonPlaneList, enable);
		SetGui.SetButton(this.buttonRouteList, enable);
		SetGui.SetButton(this.buttonAirportList, enable);
		SetGui.SetButton(this.buttonTurnOver, enable);
		SetGui.SetButton(this.buttonRouteClassify, enable);
		SetGui.SetButton(this.buttonShowOtherRoute, enable);

		if (enable == true)
		{
			this.lsButtonMenu.enable();
		}
		else
		{
			this.lsButtonMenu.disable();
		}

		// 첫 번째 턴에는 순위가 없으니 감춰 두자.
		if (gl.TurnNum == 0)
		{
			SetGui.SetButton(buttonRank, false);
		}
	}

	/// <summary>
	/// Only these four are changed; the other buttons keep their state.
	/// </summary>
	public void disableButtonForEnding()
	{
		SetGui.SetButton(this.buttonManage, false);
		SetGui.SetButton(this.buttonOrderPlane, false);
		SetGui.SetButton(this.buttonInApp, false);
		SetGui.SetButton(this.buttonTurnOver, false);
	}

	public void startSlideUICoroutine(int direction)
	{
	}

	//------------------------------------------------------------
	public GameObject loadSubView(string path, int ui_type)
	{
		GameObject obj = Instantiate(Resources.Load<GameObject>(path));
		this.addSubViewId(obj.GetInstanceID(), ui_type);

		return obj;
	}

	public void addSubViewId(int instance_id, int ui_type)
	{
		// Dictionary.Add throws if the same instance id is registered twice.
		subview_dic.Add(instance_id, ui_type);

		// 0 : 일반 UI, 1 : 전체화면 UI, 2 : 창고, 비행기 칠하기 UI
		if (ui_type == 2)
		{
			SceneLoader.MoneyVCmgr.showCompanyInfo(false);
		}
		else if (ui_type == 1)
		{
			SceneLoader.MoneyVCmgr.showCompanyInfo(false);
			this.objLeftSideGroup.SetActive(false);
		}
	}

	/// <summary>
	/// An unknown id is ignored. The remaining views are then rescanned: any type 1 or 2 keeps the
	/// company info hidden, and any type 1 keeps the left side group hidden. For example, if a
	/// type-1 view closes while a type-2 view stays open, the left group returns but the company
	/// info does not.
	/// </summary>
	public void subViewClosed(int instance_id)
	{
		if (subview_dic.ContainsKey(instance_id) == true)
		{
			subview_dic.Remove(instance_id);
		}

		bool only_map_view = false;
		bool fullview = false;

		foreach(KeyValuePair<int, int> kvp in subview_dic)
		{
			if (kvp.Value == 2)
			{
				only_map_view = true;
			}

			if (kvp.Value == 1)
			{
				only_map_view = true;
				fullview = true;
			}
		}

		if (only_map_view == false)
		{
			SceneLoader.MoneyVCmgr.showCompanyInfo(true);
		}

		if (fullview == false)
		{
			this.objLeftSideGroup.SetActive(true);
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	public void requestOtherCompanyData()
	{
		this.response(REQUEST.GET_OTHER_COMPANY_DATA);
	}

	//--------------------------------------------------------------
	protected override void closeMessageYes(int message_index) 
	{
		// Message 180 is the exit confirmation; 181 opens the device settings screen.
		base.closeMessageYes(message_index);
		if (message_index == 180)
		{
			GameSlotManager.SaveGameSlot(6);
			g.game_mgr.logOut(GameManager.LOGOUT_TYPE.EXIT_BUTTON, null);
		} 
		else if (message_index == 181)
		{
			NotificationManager.goToSettingActivity();
		}
	}

	protected override void ChangeViewByMessageClose(int message_index)
	{
		base.ChangeViewByMessageClose(message_index);

		// Closing message 23 or 117 logs out and removes user info.
		if (message_index == 23 || message_index == 117)
		{
			g.game_mgr.logOut(GameManager.LOGOUT_TYPE.REMOVE_USREINFO, null);
		}
	}

	//-------------------------------------------------------------
	enum REQUEST
	{
		GET_OTHER_COMPANY_DATA		= 0,
	}

	/// <summary>
	/// For GET_OTHER_COMPANY_DATA, the change-company shortcut is turned on, then the view ends on
	/// the rival. If a rival is already shown (e.g. index 2), the first ChangeCompany returns to 0
	/// and destroys the painting, and the second switches to gl.OtherCompanyIndex and recreates it.
	/// From index 0 only the second call runs.
	/// </summary>
	void response(REQUEST request_idx)
	{
		switch (request_idx)
		{
			case REQUEST.GET_OTHER_COMPANY_DATA :
				this.showCompanyChange(true);
				if (gl.CompanyIndex > 0)
				{
					this.ChangeCompany();
				}
				this.ChangeCompany();
				break;
		}
	}
}
