/*
 * Lets the player pick a cabin service set for one leg of a route, either while building a new
 * route or when editing an existing one, with all state kept in the shared gl globals. Start
 * rebuilds the leg's cities and current set. calcServiceSatisfaction and updateView then run after
 * each change, so the stored satisfaction and the highlighted unit follow the selection. For a
 * stop-over route being built, Next moves the leg index from 0 to 1 and reopens the schedule/fare
 * view for the second leg. Confirming writes one or two route records in response, while editing
 * an existing route writes only the service set back.
 */
using UnityEngine;
using Etc.Classes.Lang;
using UnityEngine.UI;
using Vectrosity;

public class SelectService : BaseObject {

  /// <summary>
  /// Index 0 is the frame of an unselected unit and index 1 the frame of the selected one, as used
  /// in updateView.
  /// </summary>
  public Sprite[] spriteServiceUnitBg;
  /// <summary>
  /// Index 1 is shown when the second leg is displayed, index 0 otherwise.
  /// </summary>
  public Sprite[] spriteStopOver;

  private Lang lang_mgr;
  public Text textTitle;
  public Text textServiceSetSelect;
  public Text textRoute;
  public Image imageStopOver;
  public Button buttonChangeSet;
  public Button buttonHelp;
  public Button buttonClose;
  /// <summary>
  /// Units are given 1-based set numbers in Start, so unit i stands for set i + 1 and set 0 means
  /// none is selected.
  /// </summary>
  public SelectServiceUnit[] service_unit;
  public Button buttonBack;
  public Button buttonNext;
  public RectTransform rectTrRouteBg;

  void Start() {
    g.select_service_vc = this;

    for (int i = 0; i < service_unit.Length; i++) {
      service_unit[i].init(i + 1);
    }

    lang_mgr = new Lang("language", "makeroute_" + gl.Language.ToString());

    textTitle.text = lang_mgr.getString("cabin_service");
    textServiceSetSelect.text = lang_mgr.getString("service_set");

    buttonChangeSet.GetComponentInChildren<Text>().text = lang_mgr.getString("set_change");

    // An existing route has no earlier step, so Back is hidden and Next becomes the confirm
    // button.
    if (gl.IsNewRoute) {
      buttonBack.GetComponentInChildren<Text>().text = lang_mgr.getString("back");
      buttonNext.GetComponentInChildren<Text>().text = lang_mgr.getString("next");
    }
    else {
      buttonBack.gameObject.SetActive(false);
      buttonNext.GetComponentInChildren<Text>().text = lang_mgr.getString("confirm");
    }

    // At the schedule/fare tutorial step the tutorial is advanced and the other buttons, Next
    // included, are disabled.
    if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.SCHEDULE_FARE) {
      SceneLoader.tutorialMgr.Next();

      buttonClose.interactable = false;
      buttonBack.interactable = false;
      buttonHelp.interactable = false;
      SetGui.SetButtonDisable(buttonNext);
    }

    // A new route starts each leg with no set chosen (0) and zero satisfaction.
    if (gl.IsNewRoute) {
      gl.SelectServiceSet[gl.MakeRouteIdx] = 0;
      gl.ServiceSatisfaction[gl.MakeRouteIdx] = 0;
    }
    else {
      // The city triple is rebuilt from company 0's route table. stop_over 0 is a direct route. 1
      // is a first leg whose next record holds the second leg. 2 is a second leg whose previous
      // record holds the first leg. Example: a second leg B to C whose previous record starts at A
      // gives A, B, C.
      if (gl.Route[0, gl.SelectedRoute].stop_over == 0) {
        gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute].city[0];
        gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[1];
        gl.CityForRoute[2] = -1;
      }
      else if (gl.Route[0, gl.SelectedRoute].stop_over == 1) {
        gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute].city[0];
        gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[1];
        gl.CityForRoute[2] = gl.Route[0, gl.SelectedRoute + 1].city[1];
      }
      else {
        gl.CityForRoute[0] = gl.Route[0, gl.SelectedRoute - 1].city[0];
        gl.CityForRoute[1] = gl.Route[0, gl.SelectedRoute].city[0];
        gl.CityForRoute[2] = gl.Route[0, gl.SelectedRoute].city[1];
      }

      // Editing uses slot 0 of the per-leg arrays, whichever leg is selected.
      gl.MakeRouteIdx = 0;

      // The stored set and satisfaction are read from Route[gl.CompanyIndex, ...], while the
      // cities above come from Route[0, ...].
      gl.SelectServiceSet[0] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].cabin_service_set;
      gl.ServiceSatisfaction[0] = gl.Route[gl.CompanyIndex, gl.SelectedRoute].service_satisfaction;
    }

    calcServiceSatisfaction();
    updateView();
  }

  public void updateView() {
    // 출도착지 표기, 경유편 표시
    if (gl.CityForRoute[2] == -1) {
      imageStopOver.enabled = false;
      textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name;
    }
    else {
      imageStopOver.enabled = true;

      // The second leg (CityForRoute[1] to [2]) is shown while building leg 1 of a new route or
      // when editing a record with stop_over 2. calcServiceSatisfaction uses the same test.
      if ((gl.IsNewRoute && gl.MakeRouteIdx == 1) ||
        (!gl.IsNewRoute && gl.Route[0, gl.SelectedRoute].stop_over == 2)) {

        textRoute.text = gl.City[gl.CityForRoute[1]].name + " - " + gl.City[gl.CityForRoute[2]].name;
        imageStopOver.sprite = spriteStopOver[1];
      }
      else {
        textRoute.text = gl.City[gl.CityForRoute[0]].name + " - " + gl.City[gl.CityForRoute[1]].name;
        imageStopOver.sprite = spriteStopOver[0];
      }
    }

    // 경로 배경 크기 조정
    Vector2 temp = rectTrRouteBg.sizeDelta;
    // The background width follows the text, plus 41 pixels of padding and 32 more when the icon
    // is shown. For a preferred width of 200 that gives 241, or 273 with the icon.
    temp.x = textRoute.preferredWidth + 41f;

    if (imageStopOver.enabled) {
      // Places the icon to the left of the text. With the text at x 10 and 200 wide, the icon sits
      // at -10 - 200 - 54 = -264.
      imageStopOver.rectTransform.anchoredPosition = new Vector2(
        -textRoute.rectTransform.anchoredPosition.x - textRoute.preferredWidth - 54f,
        imageStopOver.rectTransform.anchoredPosition.y);

      temp.x += 32f;
    }

    rectTrRouteBg.sizeDelta = temp;

    for (int i = 0; i < service_unit.Length; i++) {
      // 체크표시, 배경
      if (i + 1 == gl.SelectServiceSet[gl.MakeRouteIdx]) {
        service_unit[i].imageCheck.enabled = true;
        service_unit[i].imageFrame.sprite = spriteServiceUnitBg[1];
      }
      else {
        service_unit[i].imageCheck.enabled = false;
        service_unit[i].imageFrame.sprite = spriteServiceUnitBg[0];
      }

      // 서비스셋 내용
      service_unit[i].updateView();
    }

  }

  /// <summary>
  /// Picks the departure and arrival cities of the current leg and stores the result in
  /// ServiceSatisfaction[gl.MakeRouteIdx]. It must run after SelectServiceSet changes and before
  /// that value is saved.
  /// </summary>
  public void calcServiceSatisfaction() {
    int departure, arrival;

    if ((gl.IsNewRoute && gl.MakeRouteIdx == 1) ||
      (!gl.IsNewRoute && gl.Route[0, gl.SelectedRoute].stop_over == 2)) {

      departure = gl.CityForRoute[1];
      arrival = gl.CityForRoute[2];
    }
    else {
      departure = gl.CityForRoute[0];
      arrival = gl.CityForRoute[1];
    }

    gl.ServiceSatisfaction[gl.MakeRouteIdx] = gl.getServiceSatisfaction(departure, arrival, gl.CompanyIndex, 
      gl.SelectServiceSet[gl.MakeRouteIdx]);
  }

  public void selectServiceUnit(int set_idx) {
    gl.PlaySound_ClickButton();

    // Clicking the set that is already selected clears it back to 0, so a set can be deselected.
    if (gl.SelectServiceSet[gl.MakeRouteIdx] == set_idx) {
      gl.SelectServiceSet[gl.MakeRouteIdx] = 0;
    }
    else {
      gl.SelectServiceSet[gl.MakeRouteIdx] = set_idx;
    }

    calcServiceSatisfaction();
    updateView();
  }

  public void ChangeServiceSet() {
    gl.PlaySound_OpeningPage();

    Instantiate(Resources.Load<GameObject>("SubView/Investment/CabinServiceVC"));
  }

  public void Next() {
    // Recomputed first so the saved satisfaction matches the current selection even if no unit was
    // clicked.
    calcServiceSatisfaction();

    if (gl.IsNewRoute) {
      // Only the first leg of a stop-over route moves on. It sets step flag 3 + 0, switches to leg
      // 1 and reopens schedule/fare for that leg.
      if (gl.CityForRoute[2] > -1 && gl.MakeRouteIdx == 0) {
        gl.PlaySound_OpeningPage();

        gl.MakeRouteChanged[3 + gl.MakeRouteIdx] = true;
        gl.MakeRouteIdx = 1;
        var go = Resources.Load<GameObject>("SubView/MakeRoute/ScheduleFareVC");
        Instantiate(go);

        Destroy(gameObject);
      }
      else {
        // A direct route or a second leg goes to confirmation with message 31, which
        // closeMessageYes answers.
        if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.CONFIRM_SERVICE) {
          SceneLoader.tutorialMgr.Next();
        }

        showMessageBox((int)BaseObject.MSGTYPE.YESNO, 31);
      }
    }
    else {
      // An unchanged set returns to route management without writing anything.
      if (gl.Route[gl.CompanyIndex, gl.SelectedRoute].cabin_service_set != gl.SelectServiceSet[gl.MakeRouteIdx]) {
        response((int)REQUEST.CHANGE_SERVICE);
      }
      else {
        gl.PlaySound_BackButton();

        var go = Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC"));
        go.transform.SetParent(SceneLoader.GameMainScene.transform);
        go = null;

        Destroy(gameObject);
      }
    }
  }

  public void Back() {
    // Recomputed before leaving so the stored satisfaction matches the selection.
    calcServiceSatisfaction();

    // Only a new route goes back a step; for an existing route the button is hidden in Start.
    if (gl.IsNewRoute) {
      gl.PlaySound_BackButton();
      gl.MakeRouteChanged[3 + gl.MakeRouteIdx] = true;
      Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/ScheduleFareVC"));

      Destroy(gameObject);
    }
  }

  public void Close() {
    // Closing is ignored while the tutorial runs.
    if (gl.TutorialOn)
      return;

    if (gl.IsNewRoute) {
      showMessageBox((int)BaseObject.MSGTYPE.YESNO, 191);
    }
    else {
      gl.PlaySound_ClosingPage();

      var go = Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC"));
      go.transform.SetParent(SceneLoader.GameMainScene.transform);
      go = null;

      Destroy(gameObject);
    }
  }

  public void Help() {
    gl.PlaySound_HelpButton();
    gl.HelpNum = 6;
    Instantiate(Resources.Load<GameObject>("SubView/HelpVC"));
  }

  /// <summary>
  /// Message 31 confirms the new route, choosing the request by whether a stop-over city exists.
  /// Message 191 discards the route in progress by resetting the leg index, the five step flags and
  /// the new-route mode.
  /// </summary>
  protected override void closeMessageYes(int message_index) {
    base.closeMessageYes(message_index);

    if (message_index == 31) {
      if (gl.CityForRoute[2] == -1) {
        response((int)REQUEST.ADD_ROUTE);
      }
      else {
        response((int)REQUEST.ADD_SO_ROUTE);
      }
    }
    else if (message_index == 191) {
      gl.MakeRouteIdx = 0;
      // Discarding the new route clears all five step flags.
      for (int i = 0; i < 5; i++) {
        gl.MakeRouteChanged[i] = false;
      }
      gl.IsNewRoute = false;
      Destroy(gameObject);
    }
  }

  private enum REQUEST {
    ADD_ROUTE,
    ADD_SO_ROUTE,
    CHANGE_SERVICE
  };

  /// <summary>
  /// ADD_ROUTE and ADD_SO_ROUTE take the same path; the number of legs comes from CityForRoute[2],
  /// not from the request.
  /// </summary>
  private void response(int request_idx) {
    // 새 경로, 중간경유지 경로
    if (request_idx == (int)REQUEST.ADD_ROUTE || request_idx == (int)REQUEST.ADD_SO_ROUTE) {
      int route_len = 0;

      if (gl.CityForRoute[2] == -1) {
        route_len = 1;
      }
      else {
        route_len = 2;
      }

      var added_route_idx_list = new System.Collections.Generic.List<int>();

      // Each leg is appended at slot gl.RouteNum[0] of company 0's table. Example: with 4 records
      // whose last idx is 7, a stop-over route fills slots 4 and 5 with idx 8 and 9 and stop_over
      // 1 and 2, and RouteNum[0] ends at 6.
      for (int r = 0; r < route_len; r++) {
        // 경로 번호
        if (gl.RouteNum[0] == 0) {
          gl.Route[0, gl.RouteNum[0]].idx = 1;
        }
        else {
          gl.Route[0, gl.RouteNum[0]].idx = gl.Route[0, gl.RouteNum[0] - 1].idx + 1;
        }

        gl.RoutePre[0, gl.RouteNum[0]].cabin_service_set = 0;
        gl.RoutePre[0, gl.RouteNum[0]].schedule = 0;

        for (int i = 0; i < 3; i++) {
          gl.RoutePre[0, gl.RouteNum[0]].fare[i] = 0;
          gl.RoutePre[0, gl.RouteNum[0]].occupancy_class[i] = 0;
        }

        gl.Route[0, gl.RouteNum[0]].classify = gl.IsCargo;

        // 경로 정보
        gl.Route[0, gl.RouteNum[0]].cs = 0; // 경로기종은 사용하지 않음

        // Leg r runs from CityForRoute[r] to CityForRoute[r + 1], so leg 1 departs from the
        // stop-over city.
        gl.Route[0, gl.RouteNum[0]].city[0] = gl.CityForRoute[r];
        gl.Route[0, gl.RouteNum[0]].city[1] = gl.CityForRoute[r + 1];

        gl.Route[0, gl.RouteNum[0]].airport[0] = gl.AirportForRoute[r];
        gl.Route[0, gl.RouteNum[0]].airport[1] = gl.AirportForRoute[r + 1];

        gl.Route[0, gl.RouteNum[0]].satisfaction = 0;

        // 투입기종 정보
        for (int i = 0; i < 5; i++) {
          // A negative entry in SelectedPlanes is stored as -1. Planes are linked to the first
          // leg's idx only, so the second leg does not overwrite that link.
          if (gl.SelectedPlanes[i] >= 0) {
            gl.Route[0, gl.RouteNum[0]].plane_idx[i] = gl.Plane[0, gl.SelectedPlanes[i]].idx;

            // 경유지 로직 대응
            if (r == 0) {
              gl.Plane[0, gl.SelectedPlanes[i]].route_idx = gl.Route[0, gl.RouteNum[0]].idx;
            }
          }
          else {
            gl.Route[0, gl.RouteNum[0]].plane_idx[i] = -1;
          }
        }

        // 운항정보
        gl.Route[0, gl.RouteNum[0]].schedule = gl.Schedules;
        // Fares, like the service set below, are per-leg arrays indexed by r.
        gl.Route[0, gl.RouteNum[0]].fare[0] = gl.Economy_fare[r]; // 일반석 요금
        gl.Route[0, gl.RouteNum[0]].fare[1] = gl.Business_fare[r]; // 비즈니스석 요금
        gl.Route[0, gl.RouteNum[0]].fare[2] = gl.First_fare[r]; // 일등석 요금

        // 서비스셋
        gl.Route[0, gl.RouteNum[0]].cabin_service_set = gl.SelectServiceSet[r];
        gl.Route[0, gl.RouteNum[0]].service_satisfaction = gl.ServiceSatisfaction[r];

        // 경로운항기간
        gl.Route[0, gl.RouteNum[0]].start_turn = gl.TurnNum;

        // 운항실적
        gl.Route[0, gl.RouteNum[0]].passenger[0] = 0; // 총 수송실적
        gl.Route[0, gl.RouteNum[0]].favorite = 0; // 선호도
        gl.Route[0, gl.RouteNum[0]].fare_income = 0; // 운임수입
        gl.Route[0, gl.RouteNum[0]].additional_income = 0; // 부가수입
        gl.Route[0, gl.RouteNum[0]].personal_exp = 0; // 인건비
        gl.Route[0, gl.RouteNum[0]].depreciation_exp = 0; // 감가상각비
        gl.Route[0, gl.RouteNum[0]].flight_exp = 0; // 비행비
        gl.Route[0, gl.RouteNum[0]].slot_exp = 0; // 슬롯사용비
        gl.Route[0, gl.RouteNum[0]].fuel_exp = 0; // 유류비
        gl.Route[0, gl.RouteNum[0]].maintenance_exp = 0; // 정비비

        for (int i = 0; i < 3; i++) {
          gl.Route[0, gl.RouteNum[0]].occupancy_class[i] = 0;
        }

        for (int i = 0; i < 13; i++) {
          gl.Route[0, gl.RouteNum[0]].occupancy[i] = 0;
        }

        for (int i = 0; i < 13; i++) {
          gl.Route[0, gl.RouteNum[0]].passenger[i] = 0;
        }

        for (int i = 0; i < 13; i++) {
          gl.Route[0, gl.RouteNum[0]].profit[i] = 0;
        }

        if (gl.CityForRoute[2] == -1) {
          gl.Route[0, gl.RouteNum[0]].stop_over = 0;
        }
        else {
          if (r == 0) {
            gl.Route[0, gl.RouteNum[0]].stop_over = 1;
          }
          else {
            gl.Route[0, gl.RouteNum[0]].stop_over = 2;
          }
        }

        // 추가된 경로 번호 목록
        added_route_idx_list.Add(gl.RouteNum[0]);

        // Maps the route idx to its array slot; this must run before RouteNum[0] is incremented.
        gl.RouteArrayIndex[0][gl.Route[0, gl.RouteNum[0]].idx] = gl.RouteNum[0];

        gl.RouteNum[0]++;

        // 경로 구간정보
            gl.RouteSum[gl.CityForRoute[r], gl.CityForRoute[r + 1]].company_num[gl.IsCargo]++;
            gl.RouteSum[gl.CityForRoute[r], gl.CityForRoute[r + 1]].schedule_num[gl.IsCargo] += gl.Schedules;

            // The reverse direction gets the same counts, so both orderings of the city pair stay
            // equal.
            gl.RouteSum[gl.CityForRoute[r + 1], gl.CityForRoute[r]].company_num[gl.IsCargo]++;
            gl.RouteSum[gl.CityForRoute[r + 1], gl.CityForRoute[r]].schedule_num[gl.IsCargo] += gl.Schedules;

        // 지출 전에 사용된 슬롯수 일시 반영
        gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[r]].used_slot += gl.Schedules;
        // Both endpoint cities get the schedule count added to used_slot.
        gl.UserAirport[gl.CompanyIndex, gl.CityForRoute[r + 1]].used_slot += gl.Schedules;
      }

      // 경로 노선을 추가
      SceneLoader.Mmgr.AddUserRouteLine(added_route_idx_list);

      // 도시 라벨 업데이트
      SceneLoader.Cmgr.SetCityLabel();

      // After saving, the build state is reset the same way as a discard, so the next route starts
      // at leg 0.
      gl.MakeRouteIdx = 0;
      gl.IsNewRoute = false;

      for (var i = 0; i < 5; i++) {
        gl.MakeRouteChanged[i] = false;
      }

      UpdateMoneyView();

      g.game_main_vc.updateValueText();
      gl.PlaySound_AfterOpeningNewRoute();

      Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/EndMakeRouteVC"));

      Destroy(gameObject);
    }
    else if(request_idx == (int)REQUEST.CHANGE_SERVICE) {
      // Editing writes back only the set and its satisfaction; cities, fares and planes are left
      // as they are.
      gl.Route[gl.CompanyIndex, gl.SelectedRoute].cabin_service_set = gl.SelectServiceSet[gl.MakeRouteIdx];
      gl.Route[gl.CompanyIndex, gl.SelectedRoute].service_satisfaction = gl.ServiceSatisfaction[gl.MakeRouteIdx];

      gl.PlaySound_BackButton();

      var go = Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC"));
      go.transform.SetParent(SceneLoader.GameMainScene.transform);
      go = null;

      Destroy(gameObject);
    }
  }

}
