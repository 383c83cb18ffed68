/*
 * Fills a notice row in the scroll view from AlarmVC.notice_list at its assigned index: the local
 * date, title and message, with the new mark always hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NoticeItem : ScrollViewUnit
{
    public Image newMark;
    public Text textDate;
    public Text noticeTitle;
    public Text noticeMsg;

    private AlarmVC alarm_vc;

    public override void Init(MonoBehaviour _unit_controller)
    {
        base.Init(_unit_controller);

        // The controller must be an AlarmVC, since UpdateUnit reads its notice_list.
        alarm_vc = _unit_controller as AlarmVC;
    }

    public override void UpdateUnit(int _main_idx)
    {
        main_idx = _main_idx;

        long tmptime = alarm_vc.notice_list[_main_idx].time;
        
        // time holds digits YYYYMMDDhhmmss. Division keeps year, month, day and hour, and drops
        // minutes and seconds.
        var utc_time = new DateTime((int)(tmptime / 10000000000), (int)((tmptime % 10000000000) / 100000000), (int)((tmptime % 100000000) / 1000000), (int)((tmptime % 1000000) / 10000), 0, 0);
        var ser_time = utc_time.Subtract(new TimeSpan(9, 0, 0)); //server time : 한국시간(utc + 9)
        // The DateTime has an unspecified kind, which ToLocalTime treats as UTC.
        var loc_time = ser_time.ToLocalTime(); //loc_time : 단말기기 시간

        if (SceneLoader.gl.Language == 1)
        {
            // Language 1 shows year/month/day; every other language shows month/day/year.
            textDate.text = String.Format("{0}/{1:00}/{2:00}", loc_time.Year, loc_time.Month, loc_time.Day);
        }
        else
        {
            textDate.text = String.Format("{0:00}/{1:00}/{2}", loc_time.Month, loc_time.Day, loc_time.Year);
        }
        newMark.enabled = false;
        noticeTitle.text = alarm_vc.notice_list[main_idx].title;
        noticeMsg.text = alarm_vc.notice_list[_main_idx].msg;
    }
}
