/*
 * Shows three quests (routes, passengers and cargo), each with five levels, and lets the player
 * claim a reached level's reward through a server call. Start gathers the player's current counts,
 * the required counts from gl and fixed reward tables. It opens the first quest that has an
 * unclaimed reached level and takes the displayed level from gl.QuestComplete. Tab, Left and Right
 * only move quest_idx or level_idx and then redraw through updateView, which also refreshes
 * gl.IsNewQuestComplete. Accept sends the claim, and a successful reply updates cash, value,
 * credit and the completed level in gl before the view is redrawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class Quest : NetworkObject
{
	private Etc.Classes.Lang.Lang lang_mgr;
	// View
	public Text textTitle;
	public Text textObjectiveText;
	public Text textObjectiveType;
	public Text textObjectiveCount;
	public Text textRewardText;
	public Text textRewardTypeText;
	public Text textRewardNum;
	public Text textDescription;
	public Text textAccepted;
	public Image imageQuestLevel;
	public Image imageLock;
	public Image imageObjectiveIcon;
	public Image imageRewardIcon;
	public Image imageDescriptionBg;
	public Image imageAccepted;
	public Image[] imageTabIcon;
	public Image[] imageTabNew;
	public Image[] imageDots;
	public Button buttonAccept;
	public Button buttonLeft;
	public Button buttonRight;
	public Button[] buttonTab;
	public Sprite spriteCredit;
	public Sprite spriteCash;
	public Sprite[] spriteTabBg;
	public Sprite[] spriteTabIconOff;
	public Sprite[] spriteTabIconOn;
	public Sprite[] spriteQuestLevel;
	public Sprite[] spriteDescriptionBg;
	public Sprite[] spriteDot;
	public CanvasGroup canvasGroupDetail;

	// Gloabal Vars
	private int quest_idx;
	/// <summary>
	/// The level shown for the current quest, from 0 to LEVEL_NUM-1. While the player browses with
	/// Left and Right it can differ from the next level that can be claimed.
	/// </summary>
	private int level_idx;

	// Current Status
	private int[] current_num = new int[3];

	// Quest Value
	private const int QUEST_NUM = 3;
	private const int LEVEL_NUM = 5;
	/// <summary>
	/// Indexed by [quest, level] and filled in Start from gl's per-level requirement arrays.
	/// </summary>
	private int[,] required_num = new int[QUEST_NUM, LEVEL_NUM];
	private int[,] reward_type = new int[QUEST_NUM, LEVEL_NUM];	// 0 : Cash, 1 : Credit
	/// <summary>
	/// updateView formats cash rewards as money and credit rewards as "x n".
	/// </summary>
	private int[,] reward_value = new int[QUEST_NUM, LEVEL_NUM];

	void Start ()
	{
		lang_mgr = new Etc.Classes.Lang.Lang ("language", "quest_" + gl.Language);
		
		textTitle.text = lang_mgr.getString ("quest");
		textObjectiveText.text = lang_mgr.getString ("objective");
		textRewardText.text = lang_mgr.getString ("reward");
		textAccepted.text = lang_mgr.getString ("accepted");
		
		buttonAccept.GetComponentInChildren<Text>().text = lang_mgr.getString ("accept");

		// Route
		current_num [0] = 0;
		// Only routes whose cs is 0, 3 or 4 count toward the route quest.
		for (int i=0; i<gl.RouteNum[gl.CompanyIndex]; i++)
		{
			if (gl.Route [0, i].cs == 0 || gl.Route [0, i].cs == 3 || gl.Route [0, i].cs == 4)
			{
				current_num [0]++;
			}
		}
		// Passenger
		current_num [1] = gl.UserHistory [gl.CompanyIndex, History.PassengerNum, 0];
		// Cargo
		current_num [2] = gl.UserHistory [gl.CompanyIndex, History.CargoTon, 0];

		// Route
		for (int i = 0; i < LEVEL_NUM; i++) {
			required_num [0, i] = gl.QuestRouteNum [i];
			required_num [1, i] = gl.QuestPassengerNum [i];
			required_num [2, i] = gl.QuestCargoNum [i];
		}
		// Route
		reward_type [0, 0] = 1;
		reward_type [0, 1] = 0;
		reward_type [0, 2] = 1;
		reward_type [0, 3] = 1;
		reward_type [0, 4] = 1;
		reward_value [0, 0] = 10;
		reward_value [0, 1] = 100000;
		reward_value [0, 2] = 20;
		reward_value [0, 3] = 30;
		reward_value [0, 4] = 50;		
		// Passenegr
		reward_type [1, 0] = 0;
		reward_type [1, 1] = 0;
		reward_type [1, 2] = 0;
		reward_type [1, 3] = 0;
		reward_type [1, 4] = 0;
		reward_value [1, 0] = 100000;
		reward_value [1, 1] = 100000;
		reward_value [1, 2] = 100000;
		reward_value [1, 3] = 150000;
		reward_value [1, 4] = 200000;
		// Cargo
		reward_type [2, 0] = 0;
		reward_type [2, 1] = 0;
		reward_type [2, 2] = 0;
		reward_type [2, 3] = 0;
		reward_type [2, 4] = 0;
		reward_value [2, 0] = 40000;
		reward_value [2, 1] = 40000;
		reward_value [2, 2] = 40000;
		reward_value [2, 3] = 60000;
		reward_value [2, 4] = 80000;
		
		// Opens on the first quest, in tab order, that has a level j already reached but not yet
		// claimed (j at or above gl.QuestComplete[i]), and falls back to the route quest. For
		// example, if QuestComplete[0] is 1 and the route count meets the requirement of level 1,
		// the route quest is chosen.
		quest_idx = -1;
		for (int i = 0; i < QUEST_NUM; i++) {
			for (int j = 0; j < LEVEL_NUM; j++) {
				if (current_num [i] >= required_num [i, j]) {
					if (j >= gl.QuestComplete [i]) {
						quest_idx = i;
						break;
					}
				}
			}
			if (quest_idx != -1)
				break;
		}
		if (quest_idx == -1)
			quest_idx = 0;

		calcCurrentQuestLevel ();
		updateView ();
	}

	private void updateView ()
	{
		// Recomputed on every redraw. It is set when any quest has a reached, unclaimed level, and
		// the same test lights each tab's new badge.
		gl.IsNewQuestComplete = false;

		for (int i = 0; i < QUEST_NUM; i++) {
			bool new_quest = false;
			for (int j = 0; j < LEVEL_NUM; j++) {
				if (current_num [i] >= required_num [i, j]) {
					if (j >= gl.QuestComplete [i]) {
						new_quest = true;
						gl.IsNewQuestComplete = true;
						break;
					}
				}
			}
			imageTabNew [i].enabled = new_quest;
		}
		// Reset Tab BG
		for (int i = 0; i < QUEST_NUM; i++) {
			if (i == quest_idx) {
				buttonTab [i].image.sprite = spriteTabBg [1];
				imageTabIcon [i].sprite = spriteTabIconOn [i];
			} else {
				buttonTab [i].image.sprite = spriteTabBg [0];
				imageTabIcon [i].sprite = spriteTabIconOff [i];
			}
		}
		imageQuestLevel.sprite = spriteQuestLevel [level_idx];
		imageObjectiveIcon.sprite = spriteTabIconOn [quest_idx];

		if (quest_idx == 0) {
			textObjectiveType.text = lang_mgr.getString ("routes");
		} else if (quest_idx == 1) {
			textObjectiveType.text = lang_mgr.getString ("passengers");
		} else if (quest_idx == 2) {
			textObjectiveType.text = lang_mgr.getString ("cargo_volume");
		}
		textObjectiveCount.text = string.Format ("<color=#ef1b4dff>{0}</color> / {1}", Currency.currency (current_num [quest_idx]), Currency.currency (required_num [quest_idx, level_idx]));

		if (reward_type [quest_idx, level_idx] == 1) {
			imageRewardIcon.sprite = spriteCredit;
			textRewardTypeText.text = lang_mgr.getString ("credit");
			textRewardNum.text = string.Format("x {0}", reward_value [quest_idx, level_idx]);
			textRewardNum.color = ImageColor._Green;
		} else {
			imageRewardIcon.sprite = spriteCash;
			textRewardTypeText.text = lang_mgr.getString ("cash");
			textRewardNum.text = Currency.currencyDollorK (reward_value [quest_idx, level_idx]);
			textRewardNum.color = ImageColor._Yellow;
		}

		// Levels below gl.QuestComplete are complete, the level equal to it is current, and levels
		// above it are locked. With QuestComplete 2, levels 0–1 show as accepted, level 2 as
		// current, and levels 3–4 as locked.
		if (level_idx < gl.QuestComplete [quest_idx]) {
			// Complete
			imageLock.enabled = false;
			canvasGroupDetail.alpha = 0.5f;
			buttonAccept.gameObject.SetActive (true);
			SetGui.SetButtonDisable (buttonAccept);
			imageDescriptionBg.gameObject.SetActive (false);
			imageAccepted.gameObject.SetActive (true);
		} else if (level_idx == gl.QuestComplete [quest_idx]) {
			// Showing
			imageLock.enabled = false;
			canvasGroupDetail.alpha = 1f;
			// The current level can be claimed only once the count reaches the requirement; until
			// then a hint replaces the accept button.
			if (current_num [quest_idx] < required_num [quest_idx, level_idx]) {
				buttonAccept.gameObject.SetActive (false);
				imageDescriptionBg.gameObject.SetActive (true);
				imageDescriptionBg.sprite = spriteDescriptionBg [0];
				textDescription.text = lang_mgr.getString ("not_enough_value");
			} else {
				buttonAccept.gameObject.SetActive (true);
				SetGui.SetButtonEnable (buttonAccept);
				imageDescriptionBg.gameObject.SetActive (false);
			}
			imageAccepted.gameObject.SetActive (false);
		} else {
			// Lock
			imageLock.enabled = true;
			canvasGroupDetail.alpha = 0.5f;
			buttonAccept.gameObject.SetActive (false);
			imageDescriptionBg.gameObject.SetActive (true);
			imageDescriptionBg.sprite = spriteDescriptionBg [1];
			textDescription.text = lang_mgr.getString ("over_level");
			imageAccepted.gameObject.SetActive (false);
		}

		// The dot for the displayed level is larger and opaque. Other dots are opaque when their
		// level is complete and half transparent otherwise.
		for (int i = 0; i < LEVEL_NUM; i++) {
			if (i == level_idx) {
				imageDots [i].sprite = spriteDot [1];
				imageDots [i].rectTransform.sizeDelta = new Vector2 (10, 10);
				imageDots [i].color = new Color (1f, 1f, 1f, 1f);
			} else {
				imageDots [i].sprite = spriteDot [0];
				imageDots [i].rectTransform.sizeDelta = new Vector2 (8, 8);
				if (i < gl.QuestComplete [quest_idx]) {
					imageDots [i].color = new Color (1f, 1f, 1f, 1f);
				} else {
					imageDots [i].color = new Color (1f, 1f, 1f, 0.5f);
				}
			}
		}
	}
	
	private void calcCurrentQuestLevel ()
	{
		// Clamped to the last level, so a fully completed quest (QuestComplete 5) shows level 4,
		// which then renders as complete.
		level_idx = Mathf.Min (gl.QuestComplete [quest_idx], LEVEL_NUM-1);
	}

	public void Tab (int tab_idx)
	{
		gl.PlaySound_ClickButton ();
		quest_idx = tab_idx;
		calcCurrentQuestLevel ();
		updateView ();
	}

	public void Left ()
	{
		gl.PlaySound_ClickButton ();
		// Browsing stays within 0 to LEVEL_NUM-1 and never changes gl.QuestComplete.
		if (level_idx > 0) {
			level_idx--;
		}
		updateView ();
	}

	public void Right ()
	{
		gl.PlaySound_ClickButton ();
		if (level_idx < LEVEL_NUM-1) {
			level_idx++;
		}
		updateView ();
	}

	public void Accept ()
	{
		gl.PlaySound_ClickButton ();
		// The fields are joined with "` " in this order: quest index, one-based level, user ID and
		// password.
		string content =
			quest_idx + "` " + (level_idx + 1) + "` " + gl.UserID + "` " + gl.Passwd;

		RequestToServer ("info/complete_quest.php", content, (int)REQUEST.COMPLETE_QUEST, 1);
	}

	public void Close ()
	{
		gl.PlaySound_ClosingPage ();
		// The main view's instant button is refreshed only when the main view exists.
		if (g.game_main_vc != null)
			g.game_main_vc.updateInstantButton ();
		Destroy (gameObject);
	}

	private enum REQUEST
	{
		COMPLETE_QUEST,
	}

	protected override void ResponseFromServer (string content, int request_idx)
	{
		if (request_idx == (int)REQUEST.COMPLETE_QUEST) {
			// The reply is split on the same separator. Its last field must be complete_quest_ok,
			// and its first three fields give cash, company value and credit.
			string[] tempAry = System.Text.RegularExpressions.Regex.Split (content, "` ");
			if (tempAry [tempAry.Length - 1].Equals ("complete_quest_ok")) {
				gl.CompanyCash [0] = long.Parse (tempAry [0]);
				gl.CompanyValue [0] = long.Parse (tempAry [1]);
				gl.Credit = int.Parse (tempAry [2]);
				// Marks the displayed level as claimed. Recalculating the level then moves the
				// view to the next level, or keeps level 4 once every level is done.
				gl.QuestComplete [quest_idx] = level_idx + 1;
				gl.PlaySound_AccomplishQuest ();
				calcCurrentQuestLevel ();
				updateView ();
				UpdateMoneyView ();
			} else {
				showNetworkErrorMessage (content, false);
			}
		}
	}
}
