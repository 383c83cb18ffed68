/*
 * Drives the alarm and notice popup. InitData copies the global alarm and announcement arrays into
 * local lists, builds each alarm's display text, and sorts both lists newest first. DelayInit then
 * sets up one scroll view per tab and opens the alarm tab. Each alarm row keeps an idx that is
 * written back into its gl.Alarm entry, so taps on a row can find the matching global alarm even
 * after sorting or deletions. goAlarm jumps to the screen for the alarm's type. deleteAlarm and
 * removeAll go through response, which keeps the local list, gl.Alarm and the counts in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Etc.Classes.Lang;

public class AlarmVC : BaseObject
{
    private Lang lang_mgr;

    public RectTransform frame;
    public Text alarmvcTitle;
    public Text alarmvcAlarmTab;
    public Text alarmvcNoticeTab;
    public Text alarmvcNoAlarm;

    /// <summary>
    /// One alarm row as shown: idx links back to the gl.Alarm entry, msg is the formatted text, and
    /// date is year*100+month, used for sorting.
    /// </summary>
    public class alarm_unit
    {
        public int idx;
        public int msg_idx;
        public string msg;
        public int date;
    }

    public List<alarm_unit> alarm_list;

    public class notice_unit
    {
        public long time;
        public string title;
        public string msg;
    }

    public List<notice_unit> notice_list;

    public GameObject frameAlarm;
    public GameObject frameNotice;
    public Button[] tabBtn;
    public Image[] tabNewMark;
    public Text[] noMsg;
    /// <summary>
    /// -1 means no tab is shown yet, so the first SelectTab call never returns early; 0 is the
    /// alarm tab and 1 is the notice tab.
    /// </summary>
    private int now_tab = -1;

    private Color off_icon_color = new Color(0.6f, 0.6f, 0.6f, 1.0f);
    private Color half_color = new Color(1, 1, 1, 0.5f);
    private Color full_color = new Color(1, 1, 1, 1);

    public ScrollViewController scrollViewAlarm;
    public ScrollViewController scrollViewNotice;

    private bool is_init = false;

    /// <summary>
    /// Position in alarm_list of the row to delete, or -1 to delete all; read by response.
    /// </summary>
    private int selected_alarm = 0;

    private Vector2 on_tab_size;
    private Vector2 off_tab_size;
    private int alarm_item_num;
    private int notice_item_num;
    private Coroutine co_focus;
    private float delta_x;

    public void OnGoAlarm(int idx)
    {
        gl.PlaySound_ClickButton();
        goAlarm(idx);
    }

    /// <summary>
    /// idx is a row position in the sorted alarm_list. The loop finds the gl.Alarm slot with the
    /// same idx, and if none matches, real_idx stays 0.
    /// </summary>
    public void goAlarm(int idx)
    {
        int real_idx = 0;
        for (int i = 0; i < gl.AlarmNum; i++)
        {
            if (alarm_list[idx].idx == gl.Alarm[i].idx)
            {
                real_idx = i;
                break;
            }
        }

        switch (gl.Alarm[real_idx].msg_index)
        {
            // Opens the plane list detail sorted by sort mode 4, ascending, for the model in
            // arg[0], with flags that mark it as opened from an alarm.
            case 2: //기종 선호도 변화에 따른 손님 변화
                {
                    gl.SelectedModelIndex = gl.Alarm[real_idx].arg[0];
                    gl.SavePlaneListSortBy = 4;
                    gl.SavePlaneListSortUp = true;
                    gl.IsPlaneListDetailFromAlarm = true;
                    gl.IsPlaneDetailFromSelectPlanes = false;
                    gl.IsAllPlaneDetail = false;

                    Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneListDetailVC"));
                }
                break;
            // arg[0] is the city and arg[1] the airport; this object is handed to the main scene
            // before the airport scene loads with the Alarm subview type.
            case 7:
                Debug.Log("인덱스 " + real_idx + "번, 공항 카운터 부족");
                g.game_main_vc.updateInstantButton();
                gl.SelectedCityforAirport = gl.Alarm[real_idx].arg[0];
                gl.SelectedAirportforAirport = gl.Alarm[real_idx].arg[1];
                gl.IsAirportView = true;
                SceneLoader.GameMainScene.SetGameMainObject(gameObject);
                SceneLoader.LoadAirportScene(gl.AirportInfo[gl.SelectedCityforAirport].background_img, SubviewType.Alarm);
                break;
            // Same path as case 7: it selects the city and airport from args and loads the airport
            // scene.
            case 8:
                Debug.Log("인덱스 " + real_idx + "번, 공항 오피스 부족");
                g.game_main_vc.updateInstantButton();
                gl.SelectedCityforAirport = gl.Alarm[real_idx].arg[0];
                gl.SelectedAirportforAirport = gl.Alarm[real_idx].arg[1];
                gl.IsAirportView = true;
                SceneLoader.GameMainScene.SetGameMainObject(gameObject);
                SceneLoader.LoadAirportScene(gl.AirportInfo[gl.SelectedCityforAirport].background_img, SubviewType.Alarm);
                break;
            case 10:
                Debug.Log("인덱스 " + real_idx + "번, 급여 불만족");
                Instantiate(Resources.Load<GameObject>("SubView/Investment/CompanyManagementVC"));
                break;
            case 12:
                Debug.Log("인덱스 " + real_idx + "번, 유류 모두 소진");
                Instantiate(Resources.Load<GameObject>("SubView/Investment/FuelTradeVC"));
                break;
            default:
                Debug.Log("미적용");
                break;
        }
    }

    public void OnDeleteAlarm(int idx)
    {
        gl.PlaySound_ClickButton();
        deleteAlarm(idx);
    }

    public void deleteAlarm(int idx)
    {
        Debug.Log("Alarm Delete " + idx);

        selected_alarm = idx;
        response((int)REQUEST.REMOVE_ALARM);
    }

    /// <summary>
    /// Only asks for confirmation; removeAll runs from closeMessageYes when message 53 is
    /// confirmed.
    /// </summary>
    public void OnRemoveAll()
    {
        showMessageBox(3, 53);
    }

    public void removeAll()
    {
        // -1 tells response to clear everything rather than one row.
        selected_alarm = -1;
        response((int)REQUEST.REMOVE_ALARM);
    }

    protected override void closeMessageYes(int message_index)
    {
        base.closeMessageYes(message_index);
        if (message_index == 53)
        {
            removeAll();
        }
    }

    /// <summary>
    /// Does nothing if gl is missing. Notices are always loaded; alarms stay empty when
    /// gl.IsEndTurn, which leaves alarm_item_num at its last value (0 on first run).
    /// </summary>
    public void InitData()
    {
        if (gl == null)
        {
            return;
        }
        notice_list = new List<notice_unit>();
        notice_item_num = gl.AnnounceNum;
        for (int i = 0; i < notice_item_num; i++)
        {
            notice_unit unit = new notice_unit();
            unit.title = gl.AnnounceContentTitle[i];
            unit.msg = gl.AnnounceContent[i];
            unit.time = gl.AnnounceTime[i];
            notice_list.Add(unit);
        }

        alarm_list = new List<alarm_unit>();
        if (gl.IsEndTurn)
        {
            return;
        }
        alarm_item_num = gl.AlarmNum;
        for (int i = 0; i < alarm_item_num; i++)
        {
            alarm_unit unit = new alarm_unit();
            // Writes i into both the row and gl.Alarm[i], so later lookups by idx work after
            // alarm_list is sorted and gl.Alarm shrinks.
            unit.idx = gl.Alarm[i].idx = i;
            unit.msg_idx = gl.Alarm[i].msg_index;
            // Turn counts months from BASE_YEAR. For example, turn 14 gives (BASE_YEAR+1)*100 + 3,
            // which is month 3 of the following year.
            unit.date = ((int)Global.Year_Range.BASE_YEAR + gl.Alarm[i].turn / 12) * 100 + (gl.Alarm[i].turn % 12 + 1);
            // Types 0 to 6 fill a single placeholder with the plane model name from arg[0].
            if(gl.Alarm[i].msg_index == 0 || gl.Alarm[i].msg_index == 1 ||
                gl.Alarm[i].msg_index == 2 || gl.Alarm[i].msg_index == 3 ||
                gl.Alarm[i].msg_index == 4 || gl.Alarm[i].msg_index == 5 ||
                gl.Alarm[i].msg_index == 6)
            {
                unit.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index], gl.PlaneInfo[gl.Alarm[i].arg[0]].name);
            }
            else if (gl.Alarm[i].msg_index == 7 || gl.Alarm[i].msg_index == 8)
            {
                // arg[0] indexes AirportInfo and City alike; the country name comes from that
                // city's country field.
                unit.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index], gl.AirportInfo[gl.Alarm[i].arg[0]].name, gl.City[gl.Alarm[i].arg[0]].name, gl.CountryName[gl.City[gl.Alarm[i].arg[0]].country]);
            }
            else if (gl.Alarm[i].msg_index == 10 || gl.Alarm[i].msg_index == 12)
            {
                // Types 10 and 12 take no arguments, so the template is used as it is.
                unit.msg = string.Format(gl.AlarmContent[gl.Alarm[i].msg_index]);
            }
            else if (gl.Alarm[i].msg_index == 13)
            {
                // arg[0] packs two city indices as first*1000 + second; for example, 12034 gives
                // cities 12 and 34. arg[1] is the plane model.
                unit.msg = string.Format(
                    gl.AlarmContent[gl.Alarm[i].msg_index],
                    gl.City[gl.Alarm[i].arg[0] / 1000].name,
                    gl.City[gl.Alarm[i].arg[0] % 1000].name,
                    gl.PlaneInfo[gl.Alarm[i].arg[1]].name
                    );
            }
            else if (gl.Alarm[i].msg_index == 14)
            {
                // Same packing as type 13, plus arg[2] formatted as a currency amount with a
                // leading "$ ".
                unit.msg = string.Format(
                    gl.AlarmContent[gl.Alarm[i].msg_index],
                    gl.City[gl.Alarm[i].arg[0] / 1000].name,
                    gl.City[gl.Alarm[i].arg[0] % 1000].name,
                    gl.PlaneInfo[gl.Alarm[i].arg[1]].name,
                    "$ " + Currency.currencyL(gl.Alarm[i].arg[2])
                    );
            }
            else if (gl.Alarm[i].msg_index == 15 || gl.Alarm[i].msg_index == 16)
            {
                unit.msg = string.Format(
                    gl.AlarmContent[gl.Alarm[i].msg_index],
                    gl.City[gl.Alarm[i].arg[0]].name,
                    gl.AirportInfo[gl.Alarm[i].arg[0]].name
                    );
            }
            else if (gl.Alarm[i].msg_index == 17)
            {
                // arg[0] is a route idx, not a position, so the player's route table (row 0) is
                // searched for it.
                int selected_route = -1;
                for (int r = 0; r < gl.RouteNum[0]; r++)
                {
                    if (gl.Route[0,r].idx == gl.Alarm[i].arg[0])
                    {
                        selected_route = r;
                        break;
                    }
                }
                if(selected_route >= 0)
                {
                    string route_name;
                    if (gl.Route[0, selected_route].stop_over == 0)
                    {
                        route_name = string.Format(
                            "{0} - {1}",
                            gl.City[gl.Route[0, selected_route].city[0]].name,
                            gl.City[gl.Route[0, selected_route].city[1]].name
                        );
                    }
                    else
                    {
                        // For a stop-over route, the final city is city[1] of the next Route
                        // entry.
                        route_name = string.Format(
                            "{0} - {1} - {2}",
                            gl.City[gl.Route[0, selected_route].city[0]].name,
                            gl.City[gl.Route[0, selected_route].city[1]].name,
                            gl.City[gl.Route[0, selected_route + 1].city[1]].name
                        );
                    }
                    unit.msg = string.Format(
                        gl.AlarmContent[gl.Alarm[i].msg_index],
                        gl.PlaneInfo[gl.Alarm[i].arg[1]].name,
                        gl.PlaneInfo[gl.Alarm[i].arg[2]].name,
                        route_name
                        );
                }
                else
                {
                    // When the route is no longer found, the row gets an empty message.
                    unit.msg = string.Empty;
                }
            }
            else if (gl.Alarm[i].msg_index == 18)
            {
                // arg[1] is a count: 1 or less shows only the model name, and more appends " X n".
                if (gl.Alarm[i].arg[1] <= 1)
                {
                    unit.msg = string.Format(
                        gl.AlarmContent[gl.Alarm[i].msg_index],
                        gl.PlaneInfo[gl.Alarm[i].arg[0]].name
                        );
                }
                else
                {
                    unit.msg = string.Format(
                        gl.AlarmContent[gl.Alarm[i].msg_index],
                        gl.PlaneInfo[gl.Alarm[i].arg[0]].name + " X " + gl.Alarm[i].arg[1]
                        );
                }

            }
            alarm_list.Add(unit);
        }
        // Sorts by date in descending order, newest first. List.Sort is not stable, so alarms from
        // the same month have no fixed order.
        alarm_list.Sort(delegate (alarm_unit x, alarm_unit y)
        {
            if (x.date > y.date) return -1;
            else if (x.date < y.date) return 1;
            return 0;
        });
        // Notices are also sorted by time, newest first.
        notice_list.Sort(delegate (notice_unit x, notice_unit y)
        {
            if (x.time > y.time) return -1;
            else if (x.time < y.time) return 1;
            return 0;
        });
    }

    void Start()
    {
        g.alarm_vc = this;

        lang_mgr = new Lang("language", "alarmvc_" + gl.Language.ToString());
        alarmvcTitle.text = lang_mgr.getString("title");
        alarmvcAlarmTab.text = lang_mgr.getString("tabalarm");
        alarmvcNoticeTab.text = lang_mgr.getString("tabnotice");
        alarmvcNoAlarm.text = lang_mgr.getString("noalarm");

        StartCoroutine(DelayInit());
    }

    /// <summary>
    /// Waits briefly before building the views, then moves the frame into place and loads data.
    /// </summary>
    private IEnumerator DelayInit()
    {
        yield return new WaitForSeconds(0.01f);

        frame.anchoredPosition = new Vector2(0.0f, -26.0f);

        InitData();

        // GetOrder sizes its result from now_tab, so now_tab is set to each tab before that tab's
        // scroll view Init.
        now_tab = 0;
        scrollViewAlarm.Init(gameObject.GetComponent<Canvas>(), this, 12, alarm_list.Count, GetOrder());
        if (alarm_item_num == 0)
        {
            noMsg[0].gameObject.SetActive(true);
        }
        if (alarm_item_num == 0)
        {
            noMsg[0].gameObject.SetActive(true);
            // The new mark on the alarm tab shows only if some alarm has turn == TurnNum - 1,
            // meaning it was raised in the previous turn.
            tabNewMark[0].enabled = false;
        }
        else if (alarm_item_num > 0)
        {
            bool is_new = false;
            for (int i = 0; i < alarm_item_num; i++)
            {
                if (gl.Alarm[i].turn == gl.TurnNum - 1)
                {
                    is_new = true;
                }
            }
            tabNewMark[0].enabled = is_new;
        }

        now_tab = 1;
        scrollViewNotice.Init(gameObject.GetComponent<Canvas>(), this, 12, notice_list.Count, GetOrder());

        // Reset to -1 so SelectTab(0) does not return early as if the tab were already open.
        now_tab = -1;
        int start_tab = 0;
        SelectTab(start_tab);

        // Set after the first SelectTab, so the initial tab selection plays no click sound.
        is_init = true;
    }

    void OnEnable()
    {
        // Registers this view with the main screen; OnDisable, which Unity also runs when the
        // object is destroyed, reports it closed.
        g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
    }

    void OnDisable()
    {
        g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Returns the identity order 0..n-1, where n is the alarm count on tab 0 and the notice count
    /// on any other tab value.
    /// </summary>
    private int[] GetOrder()
    {
        int[] ret;
        if (now_tab == 0)
        {
            ret = new int[alarm_list.Count];
        }
        else
        {
            ret = new int[notice_list.Count];
        }
        for (int i = 0; i < ret.Length; i++)
        {
            ret[i] = i;
        }
        return ret;
    }

    /// <summary>
    /// Ignores a repeat selection, and ignores the alarm tab while gl.IsEndTurn. The open tab's
    /// button is made non-interactable, and the tab's new flag is cleared.
    /// </summary>
    public void SelectTab(int tab_num)
    {
        if (now_tab == tab_num)
        {
            return;
        }
        if (tab_num == 0 && gl.IsEndTurn)
        {
            return;
        }
        if (is_init)
        {
            gl.PlaySound_ClickButton();
        }
        now_tab = tab_num;
        if (now_tab == 0)
        {
            alarmvcTitle.text = lang_mgr.getString("tabalarm");
            frameAlarm.SetActive(true);
            frameNotice.SetActive(false);
            tabBtn[0].GetComponent<LeftSideButton>().select();
            tabBtn[1].GetComponent<LeftSideButton>().deselect();
            tabBtn[0].interactable = false;
            tabBtn[1].interactable = true;
            gl.IsNewAlarm = false;
            scrollViewAlarm.SetItemOrder(GetOrder());
        }
        else if (now_tab == 1)
        {
            alarmvcTitle.text = lang_mgr.getString("tabnotice");
            frameAlarm.SetActive(false);
            frameNotice.SetActive(true);
            tabBtn[0].GetComponent<LeftSideButton>().deselect();
            tabBtn[1].GetComponent<LeftSideButton>().select();
            tabBtn[0].interactable = true;
            tabBtn[1].interactable = false;
            // Saves the time of announcement 0 under "ANNOUNCE_TIME" and clears the global
            // new-announcement flag.
            PlayerPrefs.SetString("ANNOUNCE_TIME", gl.AnnounceTime[0].ToString());
            gl.IsNewAnnounce = false;
            scrollViewNotice.SetItemOrder(GetOrder());
        }
    }

    /// <summary>
    /// Shows the empty-notice text when there are no notices, and sets both tab marks from the
    /// global new flags.
    /// </summary>
    void InitView()
    {
        if (gl == null)
        {
            return;
        }

        if (notice_item_num == 0)
        {
            noMsg[1].gameObject.SetActive(true);
        }

        tabNewMark[0].enabled = gl.IsNewAlarm;
        tabNewMark[1].enabled = gl.IsNewAnnounce;
    }

    /// <summary>
    /// Builds the manual page address by appending a language suffix chosen from gl.Language,
    /// falling back to the English one. It asks the object tagged GameManager to open it;
    /// DontRequireReceiver means no error is raised if nothing handles openURL.
    /// </summary>
    public void OnTips()
    {
        string url = "http://tips.example:8081/Tips/ato_manual_";

        if (gl.Language == 1)
            url += "ko";
        else if (gl.Language == 4)
            url += "cht";
        else if (gl.Language == 5)
            url += "jp";
        else if (gl.Language == 6)
            url += "chs";
        else
            url += "en";

        url += ".html";

        GameObject obj = GameObject.FindWithTag("GameManager");
        if (obj != null)
            obj.SendMessage("openURL", url, SendMessageOptions.DontRequireReceiver);
    }

    public void OnTouchClose()
    {
        gl.PlaySound_ClosingPage();
        // The instant button is refreshed before this object is destroyed.
        g.game_main_vc.updateInstantButton();
        Destroy(gameObject);
    }

    private enum REQUEST
    {
        REMOVE_ALARM = 0
    }

    private void response(int request_idx)
    {
        if (request_idx == (int)REQUEST.REMOVE_ALARM)
        {
            // Clearing all empties both lists and zeroes both counters.
            if (selected_alarm == -1) // remove all
            {
                alarm_list.Clear();
                alarm_item_num = 0;
                gl.Alarm.Clear();
                gl.AlarmNum = 0;
            }
            else
            {
                // Matches by idx rather than by position, because alarm_list is sorted and its
                // positions differ from gl.Alarm's.
                for (int i = 0; i < gl.AlarmNum; i++)
                {
                    if (alarm_list[selected_alarm].idx == gl.Alarm[i].idx)
                    {
                        gl.Alarm.RemoveAt(i);
                        gl.AlarmNum--;
                        break;
                    }
                }

                // The row is removed after the lookup, since the lookup reads
                // alarm_list[selected_alarm].idx.
                alarm_list.RemoveAt(selected_alarm);
                alarm_item_num--;
            }

            // Refreshes the alarm scroll view with an order sized by the current tab's list.
            scrollViewAlarm.SetItemOrder(GetOrder());
        }
    }
}
