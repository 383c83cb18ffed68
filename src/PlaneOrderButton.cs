/*
 * Drives one plane-order row in the UI. It writes the plane name, count and express credit into
 * text fields, and shows the remaining time as a formatted string. It also slides a sub-button
 * group in or out along x. Awake starts the group hidden, and showSubButton moves it either at
 * once or with a short tween while recording the state in isShowSubButton.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlaneOrderButton : MonoBehaviour 
{
	public bool isShowSubButton{get; private set;}

	[Header("主要")]	// -------- 主要 ------------
	public RectTransform rectTr = null;
	public RectTransform rectTrSubButtonGroup = null;
	public Text textPlaneName = null;
	public Text textPlaneNum = null;
	public Text textRemainingTime = null;
	public Text textExpressCredit = null;
	public Button buttonShowSubButton = null;

	[Header("子按钮")]		// ---------- 子按钮 ----------
	public Button buttonExpress = null;
	public Button buttonCancel = null;
	public Image imageRemainingTime = null;

	
	// ------------------------------------------------ 外部方法 --------------------------------
	private void Awake()
	{
		isShowSubButton = false;
		// Hidden position, the same as showSubButton(false): shifted right by the group's width
		// minus 4.
		rectTrSubButtonGroup.anchoredPosition = new Vector2(rectTrSubButtonGroup.sizeDelta.x - 4, 0);
	}

	
	// 更新文字显示
	public void updateText(string plane_name, int plane_num, int express_credit)
	{
		textPlaneName.text = plane_name;
		textPlaneNum.text = plane_num.ToString();
		textExpressCredit.text = express_credit.ToString();
	}

	
	// 更新剩余时间
	public void updateRemainingTime(int remaining_time)
	{
		textRemainingTime.text = get_timer.getRemainTimer(remaining_time);
	}


	// 显示子按钮
	public void showSubButton(bool show, bool animate)
	{
		isShowSubButton = show;
		// Shown sits at -4, and a width of 120 hides it at 116.
		float x_pos = isShowSubButton ? -4f : (rectTrSubButtonGroup.sizeDelta.x - 4);
		if(animate){
			// The flag is already set while this 0.2 s tween runs.
			rectTrSubButtonGroup.DOAnchorPosX (x_pos, 0.2f);
		}else{  
			rectTrSubButtonGroup.anchoredPosition = new Vector2(x_pos, 0);
		}
	}
}
