/*
 * Edits one cabin class's seat settings (pitch, seat style level and add-on options), reading and
 * writing them directly in the shared gl arrays indexed by gl.SelectedClass. Awake decides from
 * the game year which options and how many styles are available. OnEnable hides and clears the
 * rest, snapshots the current values and draws the panel. Every edit calls updateView, which
 * redraws this panel and then the parent SeatConfiguration view. Holding a pitch button repeats
 * the step through a coroutine started from touch polling in Update. Cancel writes the snapshot
 * back and Confirm keeps the edits; both hide the panel and refresh the parent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class SeatDetail : BaseObject
{
    /// <summary>
    /// Number of option slots; the snapshot and the per-class option rows are walked over this many
    /// entries.
    /// </summary>
    private const int Option_Max = 4;

    Etc.Classes.Lang.Lang lang_mgr;

    public SeatConfiguration seat_configuration_vc;

    public Text textClass;
    public Image imageClass;
    public Sprite[] spriteClass;

    public Button[] buttonOptions;
    public Text[] textOptions;
    public Image[] imageOptionChecks;

    public Button buttonPitchMinus;
    public Button buttonPitchPlus;

    public Button buttonSeatStyleLeft;
    public Button buttonSeatStyleRight;

    public Button buttonBackground;

    public Image[] imageSeatStyle;

    public Image imageSeatStyleBg;

    public Text textSeatStyle;
    public Text textSeatLevel;
    public Text textSeatPrice;
    public Text textSeatPriceValue;
    public Text textOptionText;
    public Text textPitch;
    public Text textPitchValue;
    public Text textOk;

    /// <summary>
    /// Count of options unlocked by the game year; options at this index and above are hidden and
    /// forced off in OnEnable.
    /// </summary>
    private int active_option;

    /// <summary>
    /// Hold-to-repeat state for the pitch buttons: btn_repeat_type is 1 for minus, 2 for plus and 0
    /// for none, and the interval is the wait before the next step.
    /// </summary>
    bool btn_repeating;
    float btn_repeat_inteval;
    float btn_repeat_type;

    /// <summary>
    /// Number of seat styles the year allows; ChangeSeatStyle keeps the seat type within 0 to
    /// max_seat_style - 1.
    /// </summary>
    private int max_seat_style;
    private Transform[] trSeatStyle;
    /// <summary>
    /// Distance the second seat image moves per unit of pitch ratio.
    /// </summary>
    private float seat_image_pitch;

    /// <summary>
    /// Values captured in OnEnable so Cancel can restore them.
    /// </summary>
    bool[] pre_seat_option = new bool[Option_Max];
    int pre_seat_type;
    int pre_seat_pitch;

    protected override void Awake ()
    {
        base.Awake ();

        lang_mgr = new Etc.Classes.Lang.Lang ("language", "seat_configuration_" + gl.Language);
        textSeatStyle.text = lang_mgr.getString ("seat_style");
        textOptionText.text = lang_mgr.getString ("option");
        textSeatPrice.text = lang_mgr.getString ("seat_price");
        textPitch.text = lang_mgr.getString ("pitch");
        textOk.text = lang_mgr.getString ("ok");
        for (int i = 0; i < textOptions.Length; i++) {
            textOptions [i].text = lang_mgr.getString ("option_" + i);
        }

        trSeatStyle = new Transform[2];

        // The game year advances one year per 12 turns. Before 1970 there are no options and one
        // style, with both style arrows disabled. The 1970s give 1 option and 2 styles, and the
        // 1980s give 2 options and 3 styles. From 1990 there are 4 options, with 4 styles until
        // 2000 and 5 after.
        int year = (int)Global.Year_Range.BASE_YEAR + gl.TurnNum / 12;
        if (year < 1970) {
            active_option = 0;
            max_seat_style = 1;

            SetGui.SetButtonDisable (buttonSeatStyleLeft);
            SetGui.SetButtonDisable (buttonSeatStyleRight);
        } else if (year >= 1970 && year < 1980) {
            active_option = 1;
            max_seat_style = 2;
        } else if (year >= 1980 && year < 1990) {
            active_option = 2;
            max_seat_style = 3;
        } else if (year >= 1990) {
            active_option = 4;
            if (year < 2000) {
                max_seat_style = 4;		
            } else {
                max_seat_style = 5;
            }
        } else {
            active_option = 0;
        }

        // Only the first two seat images are used; updateView places the second one relative to
        // the first.
        trSeatStyle [0] = imageSeatStyle [0].transform;
        trSeatStyle [1] = imageSeatStyle [1].transform;
        // Set to 40% of the seat image width; for example, an image 100 units wide gives a step of
        // 40.
        seat_image_pitch = (imageSeatStyle [0].GetComponent<RectTransform>().sizeDelta.x) * 0.4f;
    }

    void OnEnable ()
    {
        // This runs before the snapshot, so hidden options are stored as off and Cancel leaves
        // them off. When active_option is 4 the loop does nothing.
        for (int i = active_option; i < Option_Max; i++) {
            buttonOptions [i].gameObject.SetActive (false);   
            gl.BuyPlaneSeatOption [gl.SelectedClass, i] = false;

        }
        pre_seat_pitch = gl.BuyPlanePitch [gl.SelectedClass];
        pre_seat_type = gl.BuyPlaneSeatType [gl.SelectedClass];
        for (int i = 0; i < Option_Max; i++) {
            pre_seat_option [i] = gl.BuyPlaneSeatOption [gl.SelectedClass, i];
        }

        initView ();
        updateView ();

        // The background button is shown while the panel is open and hidden again in OnDisable.
        buttonBackground.gameObject.SetActive (true);
    }

    void OnDisable ()
    {
        // Stops any held pitch repeat so pitch cannot keep changing after the panel closes; Cancel
        // and Confirm reach this through SetActive(false).
        repeatOff ();

        buttonBackground.gameObject.SetActive (false);
    }

    /// <summary>
    /// Touches are polled every frame rather than handled through button events, so a held pitch
    /// button can keep stepping.
    /// </summary>
    void Update ()
    {
        touchBegan ();
        touchEnded ();
    }

    void touchBegan ()
    {
        if (Input.touchCount != 1)
            return;

        if (Input.GetTouch (0).phase != TouchPhase.Began)
            return;

        // The pressed button is identified by the event system's selected object, so a repeat only
        // starts if the UI has selected that button by the time the touch begins.
        if (buttonPitchMinus.gameObject == EventSystem.current.currentSelectedGameObject) {
            btn_repeat_type = 1;
            // Started by name so that repeatOff can stop it with StopCoroutine using the same
            // name.
            StartCoroutine ("RepeatButton");
        } else if (buttonPitchPlus.gameObject == EventSystem.current.currentSelectedGameObject) {
            btn_repeat_type = 2;
            StartCoroutine ("RepeatButton");
        }
    }

    void touchEnded ()
    {
        // Any first touch that ends stops the repeat, whichever button it was on.
        if (Input.touchCount < 1)
            return;

        if (Input.GetTouch (0).phase != TouchPhase.Ended)
            return;

        repeatOff ();
    }

    /// <summary>
    /// Steps once immediately, waits 0.5 s, then steps every 0.05 s until repeatOff stops it.
    /// </summary>
    IEnumerator RepeatButton ()
    {
        btn_repeating = true;
        btn_repeat_inteval = 0.5f;
        while (btn_repeating) {

            repeatMinusPlus ();

            yield return new WaitForSeconds (btn_repeat_inteval);

            btn_repeat_inteval = 0.05f;
        }
    }

    void repeatOff ()
    {
        StopCoroutine ("RepeatButton");
        btn_repeating = false;
        btn_repeat_type = 0;
    }

    void repeatMinusPlus ()
    {
        // Pitch stays between MinSeatPitch and 1.4 times it rounded; for example, a minimum of 30
        // gives an upper bound of (int)(42 + 0.5) = 42. A step at a bound plays no sound and
        // changes nothing, but the view is still refreshed.
        if (btn_repeat_type == 1) {
            // pitch -
            if (gl.BuyPlanePitch [gl.SelectedClass] > gl.MinSeatPitch [gl.SelectedClass]) {
                gl.PlaySound_PlusMinus ();
                gl.BuyPlanePitch [gl.SelectedClass]--;
            }
        } else if (btn_repeat_type == 2) {
            // pitch +
            if (gl.BuyPlanePitch [gl.SelectedClass] < (int)((gl.MinSeatPitch [gl.SelectedClass] * 1.4f) + 0.5f)) {
                gl.PlaySound_PlusMinus ();
                gl.BuyPlanePitch [gl.SelectedClass]++;
            }
        }
        updateView ();
    }

    void initView ()
    {
        // The class label and sprite are indexed by class, while the background sprite name uses
        // the class number plus one.
        textClass.text = lang_mgr.getString ("class_" + gl.SelectedClass);
        imageClass.sprite = spriteClass [gl.SelectedClass];

        imageSeatStyleBg.sprite = Resources.Load<Sprite> (
            string.Format ("Sprite/Buy_plane/seat/B_st_bg{0}", gl.SelectedClass + 1)
        ); 
    }

    /// <summary>
    /// Redraws everything that depends on the current class's settings, then refreshes the parent
    /// seat configuration view so each change shows in both.
    /// </summary>
    void updateView ()
    {
        // sprite
        float x = (trSeatStyle [0].localPosition.x + (seat_image_pitch) * Mathf.Cos (0.4537856f) * ((float)gl.BuyPlanePitch [gl.SelectedClass] / (float)gl.MinSeatPitch [gl.SelectedClass]));	// 0.4537856 = Deg2Rad * 26. RegionSeatConfigure image type is 26.
        float y = (trSeatStyle [0].localPosition.y + (seat_image_pitch) * Mathf.Sin (0.4537856f) * ((float)gl.BuyPlanePitch [gl.SelectedClass] / (float)gl.MinSeatPitch [gl.SelectedClass]));
        // The second seat image sits off the first along a fixed 26 degree line, at
        // seat_image_pitch times pitch over minimum pitch. With a step of 40, a pitch equal to the
        // minimum puts it 40 units away and 1.2 times the minimum puts it 48 away.
        trSeatStyle [1].localPosition = new Vector3 (x, y, 0);

        // Both images show the same sprite, chosen by class number plus one and seat type.
        var img = Resources.Load<Sprite> (
			string.Format ("Sprite/Buy_plane/seat/B_st{0}_{1}", gl.SelectedClass + 1, gl.BuyPlaneSeatType [gl.SelectedClass])
		);
        for (int i = 0; i < 2; i++) {
            imageSeatStyle [i].sprite = img;
        }

        // level
        textSeatLevel.text = string.Format ("Lv. {0}", gl.BuyPlaneSeatType [gl.SelectedClass] + 1);

        // seat price
        float price = gl.SeatPrice [gl.SelectedClass] * (gl.BuyPlaneSeatType [gl.SelectedClass] * 0.4f + 1);
        // The price per seat rises 40% per style level: a base of 10 at seat type 2 gives 10 × 1.8
        // = 18, shown as "$ 18.0K /seat".
        textSeatPriceValue.text = string.Format ("$ {0:0.0}K /seat", price);

        // price
        if (gl.IsRenovation) {
            // When renovating from a plane's detail view, the price drops to 40% if that plane's
            // lifetime_left is above 1800.
            if (gl.IsSeatConfigurationFromPlaneDetail) {
                if (gl.Plane [0, gl.SelectedPlaneIndex].lifetime_left > 1800) {
                    gl.BuyPlanePrice = (int)(gl.BuyPlanePrice * 0.4f);
                }
            } else {
                // Otherwise the price becomes a sum over own planes of the selected model that
                // have order_status 0 and pass checkRenovationPlane. Each adds 40% of the price if
                // its lifetime_left is above 1800, and the full price if not.
                int t = 0;
                for (int i = 0; i < gl.PlaneNum [0]; i++) {
                    if (gl.Plane [0, i].model == gl.SelectedModelIndex && gl.Plane [0, i].order_status == 0 && gl.checkRenovationPlane (i)) {
                        if (gl.Plane [0, i].lifetime_left > 1800) {
                            t += (int)(gl.BuyPlanePrice * 0.4f);
                        } else {
                            t += gl.BuyPlanePrice;
                        }
                    }
                }
                gl.BuyPlanePrice = t;
            }
        }

        // option
        if (gl.BuyPlaneSeatNum [gl.SelectedClass] > 0) {
            // Checkmarks are refreshed only for unlocked options, and only when the class has
            // seats.
            for (int i = 0; i < active_option; i++) {
                imageOptionChecks [i].enabled = gl.BuyPlaneSeatOption [gl.SelectedClass, i];
            }
        }

        // pitch
        if (gl.BuyPlanePitch [gl.SelectedClass] <= gl.MinSeatPitch [gl.SelectedClass]) {
            // A button at a bound is disabled; the bounds are the same ones repeatMinusPlus
            // enforces.
            SetGui.SetButtonDisable (buttonPitchMinus);
            SetGui.SetButtonEnable (buttonPitchPlus);
        } else if (gl.BuyPlanePitch [gl.SelectedClass] >= (int)((gl.MinSeatPitch [gl.SelectedClass] * 1.4f) + 0.5f)) {
            SetGui.SetButtonEnable (buttonPitchMinus);
            SetGui.SetButtonDisable (buttonPitchPlus);
        } else {
            SetGui.SetButtonEnable (buttonPitchMinus);
            SetGui.SetButtonEnable (buttonPitchPlus);
        }
        textPitchValue.text = (gl.BuyPlanePitch [gl.SelectedClass].ToString () + " " + lang_mgr.getString ("inches"));

        seat_configuration_vc.updateView ();
    }

    /// <summary>
    /// right is 0 for the left arrow and any other value for the right one. The type wraps, so with
    /// 3 styles, left from 0 gives 2 and right from 2 gives 0.
    /// </summary>
    public void ChangeSeatStyle (int right)
    {
        gl.PlaySound_NextButton ();

        if (right == 0) {
            gl.BuyPlaneSeatType [gl.SelectedClass]--;
            if (gl.BuyPlaneSeatType [gl.SelectedClass] < 0) {
                gl.BuyPlaneSeatType [gl.SelectedClass] = max_seat_style - 1;
            }
        } else {
            gl.BuyPlaneSeatType [gl.SelectedClass]++;
            if (gl.BuyPlaneSeatType [gl.SelectedClass] >= max_seat_style) {
                gl.BuyPlaneSeatType [gl.SelectedClass] = 0;
            }
        }
        updateView ();
    }

    public void SelectOption (int option)
    {
        gl.PlaySound_ClickButton ();

        // Toggles the option for the current class only; updateView then redraws its checkmark.
        gl.BuyPlaneSeatOption [gl.SelectedClass, option] = !gl.BuyPlaneSeatOption [gl.SelectedClass, option];
        updateView ();
    }

    public void Cancel ()
    {
        gl.PlaySound_ClickButton ();

        // Restores the values captured in OnEnable, discarding every edit made since.
        gl.BuyPlanePitch [gl.SelectedClass] = pre_seat_pitch;
        gl.BuyPlaneSeatType [gl.SelectedClass] = pre_seat_type;
        for (int i = 0; i < Option_Max; i++) {
            gl.BuyPlaneSeatOption [gl.SelectedClass, i] = pre_seat_option [i];
        }

        // Hiding first triggers OnDisable; the parent then repositions its seat images and redraws
        // from the restored values.
        gameObject.SetActive (false);
        seat_configuration_vc.setImageSeatPosition ();
        seat_configuration_vc.updateView ();
    }

    public void Confirm ()
    {
        gl.PlaySound_ClosingPage ();

        // The edits are already written into gl, so confirming only closes the panel and refreshes
        // the parent.
        gameObject.SetActive (false);
        seat_configuration_vc.setImageSeatPosition ();
        seat_configuration_vc.updateView ();
    }

}
