/*
 * Save/load screen that lists Global.SaveSlotNum slots, confirms through message boxes, then
 * saves, loads or deletes through GameSlotManager. gl.SaveLoad picks the mode: 0 means saving, and
 * any other value means loading. SelectSlot and DeleteOrSendMail store the clicked slot in
 * slot_idx, and closeMessageYes later acts on it when the answer arrives. updateView redraws every
 * slot after a delete, a bug-report toggle, or the closing of message 4.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Etc.Classes.Lang;


public class SaveLoadVC : BaseObject {

	public	Text textTitle;

	public	Button buttonBugReport;
	public	Button buttonNext;
	public	Button buttonClose;

	public	Text textAutoSaveText;
	
	public	Sprite[] spriteSlotSideBtn;

	public	SaveLoadSlot[] slots;

	private int slot_idx;
	private bool bug_report_on;
	Lang lang_mgr;

	// Use this for initialization
	void Start () {
		gameObject.name = "SaveLoadVC";

		lang_mgr = new Lang("language", "saveload_" + gl.Language.ToString());
		
		if(gl.SaveLoad == 0)
		{
			textTitle.text = lang_mgr.getString("save");
		}
		else {
			textTitle.text = lang_mgr.getString("load");
		}
		
		textAutoSaveText.text = lang_mgr.getString("autosaveslot");

		buttonBugReport.GetComponentInChildren<Text>().text = lang_mgr.getString("bugreport");
		
		buttonNext.GetComponentInChildren<Text>().text = lang_mgr.getString("go");
		buttonNext.gameObject.SetActive(false);

		updateView();
	}

	void updateView() {

		string[] levelText = {
			lang_mgr.getString("easy"),
			lang_mgr.getString("normal"),
			lang_mgr.getString("hard")
		};

		for(int slotIdx = 0; slotIdx < Global.SaveSlotNum; slotIdx++)
		{
			// TurnNum and GameLevel are captured here and written back after a saved slot is
			// shown.
			int tempTurn = gl.TurnNum;
			int tempGameLevel = gl.GameLevel;

			if(GameSlotManager.CheckFileSaved(slotIdx))
            {
				slots[slotIdx].textEmpty.text = string.Empty;
				// With 12 turns per year, turn 27 shows BASE_YEAR+2 and month 04.
				slots[slotIdx].textGameDate.text = string.Format("{0}.{1:00}", (gl.GameSlotTurnNum/12+(int)Global.Year_Range.BASE_YEAR), (gl.GameSlotTurnNum % 12 + 1));
				slots[slotIdx].textCompanyName.text = gl.GameSlotCompanyName.ToString();

				// GameSlotLevel indexes levelText: 0 easy, 1 normal, 2 hard.
				slots[slotIdx].textGameLevel.text = levelText[gl.GameSlotLevel];

				slots[slotIdx].textSaveTime.text = string.Format("{0:00}/{1:00} {2:00}:{3:00}", gl.GameSlotTime.Month, gl.GameSlotTime.Day, gl.GameSlotTime.Hour, gl.GameSlotTime.Minute);

				gl.TurnNum = tempTurn;
				gl.GameLevel = tempGameLevel;

				SetGui.SetButtonEnable(slots[slotIdx].buttonSlot);
			}
			else {
				slots[slotIdx].textEmpty.text = "Empty";
				slots[slotIdx].textGameDate.text = string.Empty;
				slots[slotIdx].textCompanyName.text = string.Empty;
				slots[slotIdx].textGameLevel.text = string.Empty;
				slots[slotIdx].textSaveTime.text = string.Empty;

				// An empty slot can be clicked only when saving, since there is nothing to load.
				if (gl.SaveLoad == 0)
                {
					// saving
					SetGui.SetButtonEnable(slots[slotIdx].buttonSlot);
				}
                else
                {
					// loading
					SetGui.SetButtonDisable(slots[slotIdx].buttonSlot);
				}
			}
		}

		if(gl.SaveLoad == 0)
        {
			// Slot 5 is disabled after the loop, so this overrides any enable set above.
			SetGui.SetButtonDisable(slots[5].buttonSlot);
        }

		// Side buttons show sprite 1 in bug-report mode and sprite 0 otherwise.
		int side_btn_idx = bug_report_on ? 1 : 0;
		for(int slotIdx = 0; slotIdx < Global.SaveSlotNum; slotIdx++)
		{
			slots[slotIdx].imageDeleteOrSendMail.sprite = spriteSlotSideBtn[side_btn_idx];
		}
	}

	public void SelectSlot(int slot_idx)
	{
		this.slot_idx = slot_idx;

		if(gl.SaveLoad == 0)
        {
			// saving
			showMessageBox(3, 1);
        }
        else
        {
			// loading
			showMessageBox(3, 0);
        }
	}

	public void DeleteOrSendMail(int slot_idx)
	{
		this.slot_idx = slot_idx;
		if(bug_report_on)
		{
			// In bug-report mode, the data path and slot index go to the Android activity without
			// any confirmation.
			AndroidManager.curActivity.Call("javaPostEmail", Application.persistentDataPath, this.slot_idx);
		}
        else
        {
			// Delete confirmation appears only when the slot's file exists.
			if(GameSlotManager.CheckFileExist(this.slot_idx))
				showMessageBox(3, 6);
		}
	}

	public void ChangeBugReportMode() {
		gl.PlaySound_ClickButton();

		bug_report_on = !bug_report_on;

		updateView();
	}

	public void Next() {
		// From turn 24, loading goes through the full-version check, and nothing happens if
		// full_ver_mgr is null. Earlier turns start the game directly.
		if(gl.TurnNum >= 24) {
			if(g.full_ver_mgr != null) {
				g.full_ver_mgr.CheckSavedFullVerState(FullVersion.FullVerMgr.CHECK_STATE.LOAD_GAME);
			}
		}
		else
		{
			g.game_mgr.startGame();
		}
	}

	public void Close() {
		if(buttonClose.gameObject.activeSelf) {
        	gl.PlaySound_ClosingPage();
			Destroy(this.gameObject);
		}
	}

	protected override void ChangeViewByMessageClose(int message_index) {
		base.ChangeViewByMessageClose(message_index);

		if(message_index == 4) {
			updateView();
		}
	}

	protected override void closeMessageYes(int message_index) {
		base.closeMessageYes(message_index);

		if(message_index == 0) {
			// load slot
			gl.DataReInit();
			// If the load fails, message 3 is shown instead of continuing.
			if(GameSlotManager.LoadGameSlot(slot_idx))
			{
				Next();
			}
			else {
				showMessageBox(2, 3);
			}
		}
		else if(message_index == 1) {
			// save
			if(GameSlotManager.SaveGameSlot(slot_idx))
			{
				// Closing message 4 triggers updateView, so the new save appears.
				showMessageBox(1, 4, null, true);
			}
			else {
				showMessageBox(2, 7);
			}
		}
		else if(message_index == 6) {
			// delete
			if(GameSlotManager.DeleteGameSlot(slot_idx))
			{
				updateView();
			}
		}
	}
}
