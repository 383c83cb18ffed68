/*
 * Draws one alarm row from the owning AlarmVC's alarm_list and forwards its go and delete buttons
 * to that controller with the row's index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AlarmItem : ScrollViewUnit {
	public Image alarmIcon;
	public Text alarmMsg;
	public Text alarmDate;
	public Button goBtn;
	public Button deleteBtn;

	AlarmVC alarm_vc;
	int _detail_array_idx = 0;

	public override void Init (MonoBehaviour _unit_controller) {

		base.Init (_unit_controller);

		alarm_vc    = _unit_controller as AlarmVC;
	}

	public override void UpdateUnit (int _main_idx) {

		main_idx = _main_idx;
		// The icon is loaded by name from Resources, with the alarm's msg_idx appended to the
		// path.
		alarmIcon.sprite = Resources.Load<Sprite> ("Sprite/Alarm/alarm_" + alarm_vc.alarm_list [main_idx].msg_idx);
		alarmMsg.text = alarm_vc.alarm_list [main_idx].msg.ToString ();
		// The date splits at two digits with no padding, so 1207 shows as 12.7.
		alarmDate.text = String.Format("{0}.{1}", alarm_vc.alarm_list [main_idx].date/100, alarm_vc.alarm_list [main_idx].date%100);

		// The go button shows only for these five alarm types; every other type hides it.
		if (alarm_vc.alarm_list [main_idx].msg_idx == (int)AlarmType.CPSlot ||
		    alarm_vc.alarm_list [main_idx].msg_idx == (int)AlarmType.Destination ||
		    alarm_vc.alarm_list [main_idx].msg_idx == (int)AlarmType.AirportRequest ||
		    alarm_vc.alarm_list [main_idx].msg_idx == (int)AlarmType.AirportProfit ||
		    alarm_vc.alarm_list [main_idx].msg_idx == (int)AlarmType.LCShare) {
			goBtn.gameObject.SetActive (true);
		} else {
			goBtn.gameObject.SetActive (false);
		}
	}

	public void OnDetailUnit()
    {
		alarm_vc.OnGoAlarm (main_idx);
	}

	public void OnDeleteUnit()
    {
		alarm_vc.OnDeleteAlarm (main_idx);
	}

	public override void Selected(bool selected)
    {
		base.Selected (selected);
	}
}
