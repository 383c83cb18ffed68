/*
 * Displays one airport slot request: the airport code, slot count, express credit cost and
 * remaining time. It also slides a group of sub-buttons in and out from the right edge. The group
 * starts hidden, and isShowSubButton always holds the requested state, even while a slide is still
 * running.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SlotRequestButton : MonoBehaviour {
    public RectTransform rectTr;
    public RectTransform rectTrSubButtonGroup;
    public Text textAirportCode;
    public Text textSlotNum;
    public Text textRemainingTime;
    public Text textExpressCredit;
    public Button buttonShowSubButton;
    public Button buttonExpress;
    public Button buttonCancel;
    public Image imageRemainingTime;
    public bool isShowSubButton{ get; private set; }

    void Awake()
    {
        isShowSubButton = false;
        // Hidden means shifted right by the group's own width; for a width of 200 the hidden x is
        // 196 and the shown x is -4.
        rectTrSubButtonGroup.anchoredPosition = new Vector2(rectTrSubButtonGroup.sizeDelta.x - 4.0f, 0.0f);
    }

    public void updateText(string airport_code, int slot_num, int express_credit)
    {
        textAirportCode.text = airport_code;
        textSlotNum.text = slot_num.ToString();
        textExpressCredit.text = express_credit.ToString();
    }

    public void updateRemainingTime(int remaining_time)
    {
        textRemainingTime.text = get_timer.getRemainTimer(remaining_time);
    }

    public void showSubButton(bool show, bool animate)
    {
        isShowSubButton = show;

        float anchored_pos_x;
        if (isShowSubButton)
        {
            anchored_pos_x = -4.0f;
        }
        else
        {
            anchored_pos_x = rectTrSubButtonGroup.sizeDelta.x - 4.0f;
        }

        if (animate)
        {
            // The DOTween slide changes only x over 0.2 seconds, while the instant path also
            // resets y to 0.
            rectTrSubButtonGroup.DOAnchorPosX(anchored_pos_x, 0.2f);
        }
        else
        {
            rectTrSubButtonGroup.anchoredPosition = new Vector2(anchored_pos_x, 0.0f);
        }
    }
}
