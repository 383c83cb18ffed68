/*
 * Runs the seat layout screen for a plane being bought or renovated. One or two sliders split the
 * cabin width among up to three classes, and every accepted slider change recomputes class ratios,
 * seat counts, price and satisfaction on the shared gl state. Start localizes labels, hides
 * controls for unused classes, seeds the sliders from the stored ratios, spawns the seat images
 * and runs the first update. Touching a bar selects the slider the arrow buttons move, and a
 * coroutine repeats the nudge while a button is held. OnNext packs seat type and option flags
 * before moving on or, when renovating, asking for confirmation, whose yes-handler applies the
 * layout to one plane or to every matching plane.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Etc.Classes.Lang;
using Vectrosity;

public class SeatConfiguration : BaseObject {
	Etc.Classes.Lang.Lang lang_mgr;

	/// <summary>
	/// Besides being the vertical offset of the seat detail buttons, updateView multiplies class
	/// ratios by this value to print a percentage, e.g. 0.375 gives (int)(37.5 + 0.5) = 38.
	/// </summary>
	const float Seat_Detail_Btn_Ofs_y = 100.0f;

	/// <summary>
	/// Seat images spawned per class; setGroupSeat hides the ones that fall past the class's end.
	/// </summary>
	const int Image_Seat_Num = 20;
	const float Seat_Init_Pos = 15.0f;

	public GameObject SeatDetailVC;

	public Text textTitle;
	public Text textPlaneName;
	public Text textTotalSeat;
	public Text textTotalSeatValue;
	public Text[] textClass;
	public Text[] textSeatNum;
	public Text textSatisfaction;
	public Text textSatisfactionValue;
	public Text textPrice;

	public Button buttonBack;
	public Button buttonNext;
	public Button buttonClose;
	public Button buttonHelp;

	public Image[] imageClassBg;
	public Image[] imageClassArrow;

	public Button[] buttonSeatDetail;

	public Button buttonMoveBarLeft;
	public Button buttonMoveBarRight;
	public Button buttonFirstBar;
	public Button buttonSecondBar;

	public RectTransform[] rectTrSeatDetail;

	public Sprite[] spriteClassBg;

	public Slider sliderFirst;
	public Slider sliderSecond;

	public RectTransform rectTrBar;

	public Sprite[] spriteBar;

	public Transform[] trGroupSeatClass;
	public GameObject[] prefabImageSeat;

	/// <summary>
	/// Indexed [class, image] and filled only for classes below classnum, so every loop over it
	/// stops at classnum.
	/// </summary>
	public Transform[,] trSeatClass;

	/// <summary>
	/// 0 means no bar selected, 1 the first slider, 2 the second; repeatMinusPlus and
	/// updateMoveButton act on the slider chosen here.
	/// </summary>
	int select_bar;
	float plane_box_width;
	/// <summary>
	/// Fraction of the slider range left for class space once one bar's width is removed; 1 unless
	/// the plane has three classes.
	/// </summary>
	float total_rate;
	float bar_width;
	/// <summary>
	/// Bar width as a fraction of the slider track, kept as the minimum gap between the two
	/// sliders.
	/// </summary>
	float bar_width_rate;
	bool is_initialized;

	bool btn_repeating;
	float btn_repeat_inteval;
	/// <summary>
	/// 1 moves the selected slider down, 2 moves it up, 0 when idle.
	/// </summary>
	int btn_repeat_type;
	enum REQUEST {
		RENOVATE_PLANE = 0,
		RENOVATE_PLANE_MODEL,
	};

	/// <summary>
	/// Per class: scaled seat image width, the x past which seats are hidden, and the x where the
	/// class group starts.
	/// </summary>
	float[] seat_image_width;
	float[] class_end;
	float[] class_start;
	void Start () {
		buttonFirstBar.transform.parent.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
		buttonSecondBar.transform.parent.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;

		// The string table is picked by the gl.Language suffix.
		lang_mgr = new Lang ("language", "seat_configuration_" + gl.Language);

		textTitle.text = lang_mgr.getString ("seat_configuration");
		textTotalSeat.text = lang_mgr.getString ("total_seat");
		textSatisfaction.text = lang_mgr.getString ("satisfaction");

		for (int i = 0; i < 3; i++) {
			textClass [i].text = lang_mgr.getString ("class_" + i);
		}

		buttonBack.GetComponentInChildren<Text> ().text = lang_mgr.getString ("back");

		if (gl.IsRenovation) {
			buttonNext.GetComponentInChildren<Text> ().text = lang_mgr.getString ("ok");
		} else {
			buttonNext.GetComponentInChildren<Text> ().text = lang_mgr.getString ("next");
		}

		textPlaneName.text = gl.PlaneInfo[gl.BuyPlaneIdx].name;

		plane_box_width = sliderFirst.gameObject.GetComponent<RectTransform> ().sizeDelta.x;
		bar_width = rectTrBar.sizeDelta.x;
		// With plane_box_width 600 and bar_width 30 this gives 30 / (600 + 15), about 0.049.
		bar_width_rate = bar_width / (plane_box_width + (bar_width / 2));

		// Fewer than three classes hides the third class's row, button and the first slider; fewer
		// than two also hides the second class and centers the first detail button.
		if (gl.PlaneInfo [gl.BuyPlaneIdx].classnum < 3) {
			imageClassBg [2].gameObject.SetActive (false);
			buttonSeatDetail [2].gameObject.SetActive (false);
			sliderFirst.gameObject.SetActive (false);
			rectTrSeatDetail [2].gameObject.SetActive (false);
		}

		if (gl.PlaneInfo [gl.BuyPlaneIdx].classnum < 2) {
			imageClassBg [1].gameObject.SetActive (false);
			buttonSeatDetail [1].gameObject.SetActive (false);
			sliderSecond.gameObject.SetActive (false);
			rectTrSeatDetail [1].gameObject.SetActive (false);
			rectTrSeatDetail [0].localPosition = new Vector3(0.0f, Seat_Detail_Btn_Ofs_y, 0.0f);
		}

		// Runs before the sliders are seeded, because the seeds read gl.BuyPlaneClassRatio and
		// calcClassRatio derives those ratios from the current seat counts.
		calcClassRatio ();

		select_bar = 0;
		total_rate = 1.0f;
		// With two classes the second slider sits at class 1's share. With three, ratios
		// 0.5/0.3/0.2 and bar_width_rate 0.05 (total_rate 0.95) give sliderFirst 0.19 and
		// sliderSecond 0.285 + 0.19 + 0.05 = 0.525, which updateView maps back to 0.5 and 0.3.
		if (gl.PlaneInfo [gl.BuyPlaneIdx].classnum == 2) {
			select_bar = 2;
			sliderSecond.value = gl.BuyPlaneClassRatio [1];
		} else if (gl.PlaneInfo [gl.BuyPlaneIdx].classnum == 3) {
			select_bar = 1;
			total_rate = 1.0f - bar_width_rate;
			sliderFirst.value = gl.BuyPlaneClassRatio [2] * total_rate;
			sliderSecond.value = (gl.BuyPlaneClassRatio [1] * total_rate) + (gl.BuyPlaneClassRatio [2] * total_rate) + bar_width_rate;
		}

		class_start = new float[]{ 0.0f, 0.0f, 0.0f };
		class_end = new float[]{ 0.0f, 0.0f, 0.0f };

		seat_image_width = new float[3];
		// Shrinks each prefab's width to the spacing used between neighbouring seat images.
		float[] img_width_rate = new float[]{ 0.75f, 0.85f, 0.75f };
		for (int i = 0; i < gl.PlaneInfo [gl.BuyPlaneIdx].classnum; i++) {
			class_start [i] = 0.0f;
			class_end [i] = 0.0f;
			seat_image_width [i] = prefabImageSeat [i].GetComponent<RectTransform> ().sizeDelta.x * img_width_rate [i];
		}
		// Class 0 ends at the box's right edge minus one seat; setGroupSeat sets the other class
		// ends.
		class_end [0] = plane_box_width - seat_image_width [0];

		trSeatClass = new Transform[3, Image_Seat_Num];

		// The order matters: images must exist before updateView calls setGroupSeat.
		// setImageSeatPosition then spaces them by pitch and re-runs setGroupSeat, because the
		// first visibility pass saw every image at x = 0.
		initImageSeat ();

		updateView ();
		updateBar ();

		setImageSeatPosition ();

		// OnChangeSlider ignores calls until this is set, so slider values assigned above don't
		// trigger updateView early.
		is_initialized = true;

		if (gl.TutorialOn) {
			SetGui.SetButtonDisable (buttonBack);
			SetGui.SetButtonDisable (buttonClose);
		}
	}

	/// <summary>
	/// Registers this view with the main controller while shown; disabling unregisters it and stops
	/// any running repeat.
	/// </summary>
	void OnEnable() {
		g.game_main_vc.addSubViewId (gameObject.GetInstanceID (), 2);
	}

	void OnDisable() {
		g.game_main_vc.subViewClosed (gameObject.GetInstanceID ());

		repeatOff ();
	}

	void Update () {
		touchBegan ();
		touchEnded ();
	}

	/// <summary>
	/// Reacts only to a single touch in its Began phase, matching the EventSystem's selected
	/// object. Choosing a bar makes its slider interactable until the touch ends.
	/// </summary>
	void touchBegan () {
		if (Input.touchCount != 1) {
			return;
		}

		if (Input.GetTouch (0).phase != TouchPhase.Began) {
			return;
		}

		if (buttonFirstBar.gameObject == EventSystem.current.currentSelectedGameObject) {
			gl.PlaySound_PlusMinus ();
			select_bar = 1;
			sliderFirst.interactable = true;
			updateBar ();
		} else if (buttonSecondBar.gameObject == EventSystem.current.currentSelectedGameObject) {
			gl.PlaySound_PlusMinus ();
			select_bar = 2;
			sliderSecond.interactable = true;
			updateBar ();
		}

		// Holding an arrow starts the repeat in the direction stored in btn_repeat_type.
		if (buttonMoveBarLeft.gameObject == EventSystem.current.currentSelectedGameObject) {
			btn_repeat_type = 1;
			StartCoroutine ("RepeatButton");
		} else if (buttonMoveBarRight.gameObject == EventSystem.current.currentSelectedGameObject) {
			btn_repeat_type = 2;
			StartCoroutine ("RepeatButton");
		}
	}

	void touchMoved () {
		if (Input.touchCount != 1) {
			return;
		}

		if (Input.GetTouch (0).phase != TouchPhase.Moved) {
			return;
		}
	}

	/// <summary>
	/// Looks only at touch 0; once it ends, repeating stops and both sliders are locked again.
	/// </summary>
	void touchEnded() {
		if (Input.touchCount == 0) {
			return;
		}

		if (Input.GetTouch (0).phase != TouchPhase.Ended) {
			return;
		}

		repeatOff ();

		sliderFirst.interactable = false;
		sliderSecond.interactable = false;
	}

	/// <summary>
	/// The first nudge is immediate, the second comes after 0.5 s, then one every 0.05 s until
	/// repeatOff clears btn_repeating or stops the coroutine.
	/// </summary>
	IEnumerator RepeatButton() {
		btn_repeating = true;
		btn_repeat_inteval = 0.5f;
		while (btn_repeating) {
			gl.PlaySound_PlusMinus ();
			repeatMinusPlus ();
			yield return new WaitForSeconds (btn_repeat_inteval);
			btn_repeat_inteval = 0.05f;
		}
	}


	void repeatOff () {
		// Stopping by name matches the string-based StartCoroutine calls.
		this.StopCoroutine ("RepeatButton");

		btn_repeat_type = 0;
		btn_repeating = false;
	}

	/// <summary>
	/// Each step moves the selected slider by 0.01 of its range; Slider clamps the value to its own
	/// limits.
	/// </summary>
	void repeatMinusPlus () {
		if (btn_repeat_type == 1) {
			if (select_bar == 1) {
				sliderFirst.value -= 0.01f;
			} else if (select_bar == 2) {
				sliderSecond.value -= 0.01f;
			}
		} else if (btn_repeat_type == 2) {
			if (select_bar == 1) {
				sliderFirst.value += 0.01f;
			} else if (select_bar == 2) {
				sliderSecond.value += 0.01f;
			}
		}
	}

	/// <summary>
	/// Each image is parented without keeping world position, then given unit scale, a 15.9 degree
	/// z tilt and zero offset.
	/// </summary>
	void initImageSeat () {
		for (int j = 0; j < gl.PlaneInfo [gl.BuyPlaneIdx].classnum; j++) {
			for (int i = 0; i < Image_Seat_Num; i++) {
				GameObject seat = GameObject.Instantiate (prefabImageSeat [j]);
				trSeatClass [j, i] = seat.transform;
				trSeatClass [j, i].SetParent (trGroupSeatClass [j], false);
				trSeatClass [j, i].localScale = Vector3.one;
				trSeatClass [j, i].localRotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, 15.9f));
				trSeatClass [j, i].localPosition = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// With three classes, class 2 starts at the left edge, class 1 just after the first bar and
	/// class 0 just after the second; each class ends before the next bar. With width 600, bar 30
	/// and sliderFirst 0.2, class_start[1] = 120 + 6 = 126 and class_end[2] = 126 - 42 = 84.
	/// </summary>
	void setGroupSeat() {
		if (gl.PlaneInfo [gl.BuyPlaneIdx].classnum == 3) {
			class_start [2] = 0.0f;
			class_start [1] = plane_box_width * sliderFirst.value + bar_width * 0.2f;
			class_start [0] = plane_box_width * sliderSecond.value + bar_width * 0.2f;

			class_end [2] = class_start [1] - bar_width * 1.4f;
			class_end [1] = class_start [0] - bar_width * 1.2f;
		} else if (gl.PlaneInfo [gl.BuyPlaneIdx].classnum == 2) {
			class_start [1] = 0.0f;
			class_start [0] = plane_box_width * sliderSecond.value + bar_width * 0.2f;

			class_end [1] = class_start [0] - bar_width * 1.2f;
		} else if (gl.PlaneInfo [gl.BuyPlaneIdx].classnum == 1) {
			class_start [0] = 0.0f;
		}

		for (int j = 0; j < gl.PlaneInfo [gl.BuyPlaneIdx].classnum; j++) {
			trGroupSeatClass [j].localPosition = new Vector3 (class_start [j], 0, 0);

			for (int i = 0; i < Image_Seat_Num; i++) {
				// A seat is shown only when its x, measured from the group start, lies before the
				// class end.
				if (trSeatClass [j, i].localPosition.x + trGroupSeatClass [j].localPosition.x < class_end [j]) {
					trSeatClass [j, i].gameObject.SetActive (true);
				} else {
					trSeatClass [j, i].gameObject.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Spacing grows with pitch above the minimum: pitch 36 with minimum 30 gives 1 + 0.6 * 0.2 =
	/// 1.12 seat widths per step.
	/// </summary>
	public void setImageSeatPosition () {
		for (int j = 0; j < gl.PlaneInfo [gl.BuyPlaneIdx].classnum; j++) {
			for (int i = 0; i < Image_Seat_Num; i++) {
				trSeatClass [j, i].localPosition = new Vector3 (i * seat_image_width [j] * (1.0f + (gl.BuyPlanePitch[j] - gl.MinSeatPitch[j]) * 0.6f / gl.MinSeatPitch[j]), 0, 0);
			}
		}
		setGroupSeat ();
	}

	/// <summary>
	/// Slider positions become class ratios, then seat counts, then renormalized ratios, price,
	/// labels and highlights. With two classes, class 0 takes the right side; ratios 0.6/0.4 in a
	/// 600-wide box put detail button 0 at (0.3 + 0.4 - 0.5) * 600 = 120 and button 1 at -180,
	/// relative to the box center.
	/// </summary>
	public void updateView () {
		if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 1) {
			gl.BuyPlaneClassRatio [0] = 1.0f;
			gl.BuyPlaneClassRatio [1] = gl.BuyPlaneClassRatio [2] = 0.0f;
		} else if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 2) {
			gl.BuyPlaneClassRatio [0] = 1.0f - sliderSecond.value;
			gl.BuyPlaneClassRatio [1] = 1.0f - gl.BuyPlaneClassRatio [0];
			gl.BuyPlaneClassRatio [2] = 0.0f;

			rectTrSeatDetail [0].localPosition = new Vector3 (((gl.BuyPlaneClassRatio [0] / 2) + gl.BuyPlaneClassRatio [1] - 0.5f) * plane_box_width, Seat_Detail_Btn_Ofs_y, 0f);
			rectTrSeatDetail [1].localPosition = new Vector3 (((gl.BuyPlaneClassRatio [1] / 2) - 0.5f) * plane_box_width, Seat_Detail_Btn_Ofs_y, 0f);
		} else if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 3) {
			gl.BuyPlaneClassRatio [0] = (1.0f - sliderSecond.value) / total_rate;
			gl.BuyPlaneClassRatio [1] = (sliderSecond.value - sliderFirst.value - bar_width_rate) / total_rate;
			gl.BuyPlaneClassRatio [2] = 1.0f - gl.BuyPlaneClassRatio [0] - gl.BuyPlaneClassRatio [1];

			rectTrSeatDetail [0].localPosition = new Vector3 (((gl.BuyPlaneClassRatio [0] / 2) + gl.BuyPlaneClassRatio [1] + gl.BuyPlaneClassRatio [2] - 0.5f) * plane_box_width, Seat_Detail_Btn_Ofs_y, 0f);
			rectTrSeatDetail [1].localPosition = new Vector3 (((gl.BuyPlaneClassRatio [1] / 2) + gl.BuyPlaneClassRatio [2] - 0.5f) * plane_box_width, Seat_Detail_Btn_Ofs_y, 0f);
			rectTrSeatDetail [2].localPosition = new Vector3 (((gl.BuyPlaneClassRatio [2] / 2) - 0.5f) * plane_box_width, Seat_Detail_Btn_Ofs_y, 0f);
		}

		for (int i = 0; i < gl.PlaneInfo [gl.BuyPlaneIdx].classnum; i++) {
			// Seats = ratio * max_payload / SeatRatio / (pitch / min pitch), truncated; 0.5 * 200
			// / 1 / 1.25 gives 80. A class with no seats loses its detail button.
			gl.BuyPlaneSeatNum [i] = (int)(gl.BuyPlaneClassRatio [i] * gl.PlaneInfo [gl.BuyPlaneIdx].max_payload / gl.SeatRatio [i] / ((float)gl.BuyPlanePitch [i] / (float)gl.MinSeatPitch [i]));
			if (gl.BuyPlaneSeatNum [i] == 0) {
				buttonSeatDetail [i].gameObject.SetActive (false);
			} else {
				buttonSeatDetail [i].gameObject.SetActive (true);
			}
		}

		// Recomputing ratios from the truncated counts keeps the shown percentages consistent with
		// whole seat counts.
		calcClassRatio ();
		calcPlanePriceSatisfaction ();

		setGroupSeat ();

		// Renovating one plane costs 40% of the price when lifetime_left exceeds 1800. A
		// model-wide renovation sums that rule over every idle plane of the selected model that
		// passes checkRenovationPlane. BuyModelPrice was copied before this scaling, so response
		// charges per plane from the unscaled price.
		if (gl.IsRenovation) {
			if (gl.IsSelectSeatFromPlaneDetail) {
				if (gl.Plane [0, gl.SelectedPlaneIndex].lifetime_left > 1800) {
					gl.BuyPlanePrice = (int)(gl.BuyPlanePrice * 0.4f);
				}
			} else {
				int price = 0;
				for (int i = 0; i < gl.PlaneNum [0]; i++) {
					if (gl.Plane [0, i].model == gl.SelectedModelIndex && gl.Plane [0, i].order_status == 0 && gl.checkRenovationPlane(i)) {
						if (gl.Plane [0, i].lifetime_left > 1800) {
							price += (int)(gl.BuyPlanePrice * 0.4f);
						} else {
							price += gl.BuyPlanePrice;
						}
					}
				}
				gl.BuyPlanePrice = price;
			}
		}

		for (int i = 0; i < gl.PlaneInfo [gl.BuyPlaneIdx].classnum; i++) {
			textSeatNum [i].text = string.Format ("{0} ({1}%)", gl.BuyPlaneSeatNum [i], (int)(gl.BuyPlaneClassRatio [i] * Seat_Detail_Btn_Ofs_y + 0.5f));
		}
		textTotalSeatValue.text = (gl.BuyPlaneSeatNum [0] + gl.BuyPlaneSeatNum [1] + gl.BuyPlaneSeatNum [2]).ToString ();
		textSatisfactionValue.text = string.Format("{0:0.0}", gl.BuyPlaneSatisfaction / 10.0f);

		// When neither renovating nor buying, the price was already scaled to 1.3% and is labelled
		// per month.
		if (!gl.IsRenovation && !gl.IsBuying) {
			textPrice.text = string.Format ("{0}/{1}", Currency.currencyDollorK (gl.BuyPlanePrice), lang_mgr.getString("month"));
		} else {
			textPrice.text = Currency.currencyDollorK (gl.BuyPlanePrice);
		}

		// While the detail view is open, the selected class row gets the wider highlighted sprite
		// and its arrow.
		for (int i = 0; i < 3; i++) {
			if (SeatDetailVC.gameObject.activeSelf && i == gl.SelectedClass) {
				imageClassBg [i].sprite = spriteClassBg [1];
				imageClassBg [i].rectTransform.sizeDelta = new Vector2 (272f, 42f);
				imageClassArrow [i].enabled = true;
			} else {
				imageClassBg [i].sprite = spriteClassBg [0];
				imageClassBg [i].rectTransform.sizeDelta = new Vector2 (262f, 42f);
				imageClassArrow [i].enabled = false;
			}
		}

		updateMoveButton ();
	}

	/// <summary>
	/// Highlights the selected bar's sprite, then refreshes which arrow buttons are usable.
	/// </summary>
	void updateBar () {
		if (select_bar == 1) {
			buttonFirstBar.image.sprite = spriteBar [1];
			buttonSecondBar.image.sprite = spriteBar [0];
		} else if (select_bar == 2) {
			buttonFirstBar.image.sprite = spriteBar [0];
			buttonSecondBar.image.sprite = spriteBar [1];
		}

		updateMoveButton ();
	}

	/// <summary>
	/// The first slider stops at 0 and at one bar width plus 0.01 below the second. The second
	/// slider's lower limit is that same gap with three classes, or 0 otherwise; its upper limit is
	/// 1.
	/// </summary>
	void updateMoveButton () {
		if (select_bar == 0) {
			SetGui.SetButtonDisable (buttonMoveBarLeft);
			SetGui.SetButtonDisable (buttonMoveBarRight);
		} else if (select_bar == 1) {
			if (sliderFirst.value == 0f) {
				SetGui.SetButtonDisable (buttonMoveBarLeft);
			} else {
				SetGui.SetButtonEnable (buttonMoveBarLeft);
			}

			if (sliderFirst.value + bar_width_rate + 0.01f >= sliderSecond.value) {
				SetGui.SetButtonDisable (buttonMoveBarRight);
			} else {
				SetGui.SetButtonEnable (buttonMoveBarRight);
			}
		} else if (select_bar == 2) {
			if ((gl.PlaneInfo [gl.BuyPlaneIdx].classnum == 3 && sliderFirst.value + bar_width_rate + 0.01f >= sliderSecond.value) || (gl.PlaneInfo [gl.BuyPlaneIdx].classnum != 3 && sliderSecond.value == 0f)) {
				SetGui.SetButtonDisable (buttonMoveBarLeft);
			} else {
				SetGui.SetButtonEnable (buttonMoveBarLeft);
			}

			if (sliderSecond.value == 1f) {
				SetGui.SetButtonDisable (buttonMoveBarRight);
			} else {
				SetGui.SetButtonEnable (buttonMoveBarRight);
			}
		}
	}

	/// <summary>
	/// The inverse of the seat-count formula: ratio = seats * SeatRatio * (pitch / min pitch) /
	/// max_payload. Leftover space is split evenly among classes with seats, e.g. 0.48 and 0.30
	/// leave 0.22, giving 0.59 and 0.41. Counts are then recomputed. Nothing is redistributed when
	/// the ratios already fill or exceed 1.
	/// </summary>
	void calcClassRatio () {
		float rest_ratio = 1.0f;
		int cnt = 0;
		for (int i = 0; i < 3; i++) {
			gl.BuyPlaneClassRatio [i] = (float)gl.BuyPlaneSeatNum [i] * gl.SeatRatio [i] * ((float)gl.BuyPlanePitch [i] / (float)gl.MinSeatPitch [i]) / (float)gl.PlaneInfo [gl.BuyPlaneIdx].max_payload;
			rest_ratio -= gl.BuyPlaneClassRatio [i];
			if (gl.BuyPlaneClassRatio [i] > 0) {
				cnt++;
			}
		}
		
		for (int i = 0; i < 3; i++) {
			if (gl.BuyPlaneSeatNum [i] > 0 && rest_ratio > 0) {
				gl.BuyPlaneClassRatio [i] += rest_ratio / cnt;
			}
		}

		for (int i = 0; i < 3; i++) {
			if (gl.BuyPlaneSeatNum [i] > 0) {
				gl.BuyPlaneSeatNum [i] = (int)(gl.BuyPlaneClassRatio [i] * gl.PlaneInfo [gl.BuyPlaneIdx].max_payload / gl.SeatRatio [i] / ((float)gl.BuyPlanePitch [i] / (float)gl.MinSeatPitch [i]));
			}
		}
	}

	/// <summary>
	/// The price is the base price (10% of it when renovating) minus max_payload, plus seat cost
	/// with 40% more per seat-type step (100 seats at 50 and type 2 gives 9000), plus option cost
	/// per seat from seat_option / 10. seat_price keeps only the seat part for satisfaction.
	/// </summary>
	void calcPlanePriceSatisfaction () {
		int seat_price = 0;

		int [,] seat_option = new int[3, 4] {
			{ 10, 3, 16, 24 },
			{ 14, 3, 24, 24 },
			{ 18, 3, 36, 24 }
		};
		float renovation_multiplier = 1.0f;
		if (gl.IsRenovation) {
			renovation_multiplier = 0.1f;
		}

		gl.BuyPlanePrice = (int)(gl.PlaneInfo [gl.BuyPlaneIdx].price * renovation_multiplier) - gl.PlaneInfo [gl.BuyPlaneIdx].max_payload;
		for (int i = 0; i < 3; i++) {
			gl.BuyPlanePrice += (int)((float)gl.BuyPlaneSeatNum [i] * (float)gl.SeatPrice [i] * ((float)gl.BuyPlaneSeatType [i] * 0.4f + 1));
			seat_price += (int)((float)gl.BuyPlaneSeatNum [i] * (float)gl.SeatPrice [i] * ((float)gl.BuyPlaneSeatType [i] * 0.4f + 1));
		}

		for (int i = 0; i < 3; i++) {
			for (int j = 0; j < 4; j++) {
				if (gl.BuyPlaneSeatOption [i, j]) {
					gl.BuyPlanePrice += gl.BuyPlaneSeatNum [i] * seat_option [i, j] / 10;
					seat_price += gl.BuyPlaneSeatNum [i] * seat_option [i, j] / 10;
				}
			}
		}

		if (!gl.IsRenovation && !gl.IsBuying) {
			gl.BuyPlanePrice = (int)(gl.BuyPlanePrice * 0.013f);
		}

		// The base term shrinks as TurnNum grows. Each class adds (pitch / min - 1.2) * 1000
		// weighted by its ratio, so 1.3 at ratio 0.5 adds 50. Seat spending relative to plane
		// price adds up to 5000 times that share.
		gl.BuyPlaneSatisfaction = gl.PlaneInfo[gl.BuyPlaneIdx].preference * 1000.0f / ((float)gl.TurnNum / 12.0f + 40f);
		gl.BuyPlaneSatisfaction += ((float)gl.BuyPlanePitch [0] / (float)gl.MinSeatPitch [0] - 1.2f) * 1000 * gl.BuyPlaneClassRatio [0] + ((float)gl.BuyPlanePitch [1] / (float)gl.MinSeatPitch [1] - 1.2f) * 1000 * gl.BuyPlaneClassRatio [1] + ((float)gl.BuyPlanePitch [2] / (float)gl.MinSeatPitch [2] - 1.2f) * 1000 * gl.BuyPlaneClassRatio [2] + 1;
		gl.BuyPlaneSatisfaction += ((float)seat_price) / (float)gl.PlaneInfo [gl.BuyPlaneIdx].price * 5000f;

		// 기종 밸류 개념
		gl.BuyModelPrice = gl.BuyPlanePrice;

		if (gl.IsRenovation) {
			// Clamped to [0.85, 1]: lifetime_left 1800 or less gives 0.85, and 2160 or more gives
			// 1.
			float life_ratio = (gl.Plane [0, gl.SelectedPlaneIndex].lifetime_left + 240) / 2400f;
			if (life_ratio > 1.0f) {
				life_ratio = 1.0f;
			} else if (life_ratio < 0.85f) {
				life_ratio = 0.85f;
			}
			gl.BuyPlaneSatisfaction = gl.BuyPlaneSatisfaction * life_ratio;
		}
	}

	/// <summary>
	/// Keeps the sliders at least bar_width_rate apart by pulling back whichever one moved. The
	/// second slider is only constrained when there are three classes.
	/// </summary>
	public void OnChangeSlider (int slider_idx) {
		if (is_initialized == false) {
			return;
		}

		if (slider_idx == 0) {
			if (sliderFirst.value > sliderSecond.value - bar_width_rate) {
				sliderFirst.value = sliderSecond.value - bar_width_rate;
			}
		} else if (slider_idx == 1) {
			if (gl.PlaneInfo [gl.BuyPlaneIdx].classnum == 3 && sliderSecond.value < sliderFirst.value + bar_width_rate) {
				sliderSecond.value = sliderFirst.value + bar_width_rate;
			}
		}

		updateView ();
	}

	/// <summary>
	/// SelectedClass is set before updateView so the opened class's row is highlighted.
	/// </summary>
	public void OnSeatDetail (int _class) {
		if (!SeatDetailVC.activeSelf) {
			gl.PlaySound_OpeningPage ();
			gl.SelectedClass = _class;
			SeatDetailVC.SetActive (true);
			updateView ();
		}
	}

	/// <summary>
	/// Packs seat type in the low bits and option j at bit j + 3; type 2 with options 0 and 2 gives
	/// 2 + 8 + 32 = 42.
	/// </summary>
	public void OnNext () {
		for (int i = 0; i < 3; i++) {
			gl.BuyPlaneSeat [i] = gl.BuyPlaneSeatType [i];
			for (int j = 0; j < 4; j++) {
				int val = gl.BuyPlaneSeatOption [i, j] ? 1 : 0;
				gl.BuyPlaneSeat [i] = gl.BuyPlaneSeat [i] + (val << (j + 3));
			}
		}

		// A renovation waits for confirmation through message 38, handled in closeMessageYes.
		if (gl.IsRenovation) {
			showMessageBox (3, 38);
		} else {
			gl.PlaySound_OpeningPage ();
			if (gl.IsBuying) {
				Instantiate (Resources.Load<GameObject> ("SubView/BuyPlane/UpgradePlaneVC"));

				if (gl.TutorialOn) {
					if (gl.TutorialIdx == TutorialStep.SEAT_CONFIGURATION) {
						SceneLoader.tutorialMgr.Next ();
					}
				}

				Destroy (gameObject);
			} else {
				Instantiate (Resources.Load<GameObject> ("SubView/BuyPlane/ConfirmBuyPlaneVC"));

				Destroy (gameObject);
			}
		}
	}

	/// <summary>
	/// Clears the renovation flags and reopens whichever plane view led here.
	/// </summary>
	public void OnBack () {
		gl.PlaySound_BackButton ();
		if (gl.IsRenovation) {
			gl.IsRenovation = false;
			if (gl.IsSelectSeatFromPlaneDetail) {
				gl.IsSelectSeatFromPlaneDetail = false;
				Instantiate (Resources.Load<GameObject> ("SubView/PlaneList/PlaneDetailVC"));
			} else {
				Instantiate (Resources.Load<GameObject> ("SubView/PlaneList/PlaneListDetailVC"));
			}
		} else {
			Instantiate (Resources.Load<GameObject> ("SubView/PlaneList/PlaneDetailVC"));
		}
		Destroy (gameObject);
	}

	/// <summary>
	/// Closing is blocked in the tutorial; otherwise message 50 asks for confirmation.
	/// </summary>
	public void OnClose () {
		if (gl.TutorialOn) {
			return;
		}
		
		showMessageBox (3, 50);
	}

	public void OnHelp () {
		gl.PlaySound_HelpButton ();
		gl.HelpNum = 9;
		Instantiate (Resources.Load<GameObject> ("SubView/HelpVC"));
	}

	/// <summary>
	/// 50 closes the screen and, outside renovation, reshows the order view; 38 applies the
	/// renovation to one plane or to the whole model.
	/// </summary>
	protected override void closeMessageYes (int message_index) {
		base.closeMessageYes(message_index);
		if (message_index == 50) {
			gl.IsSelectSeatFromPlaneDetail = false;
			if (gl.IsRenovation == false && g.order_plane_vc != null) {
				g.order_plane_vc.gameObject.SetActive (true);
			}
			Destroy (gameObject);
		} else if (message_index == 38) {
			if (gl.IsSelectSeatFromPlaneDetail) {
				response((int)REQUEST.RENOVATE_PLANE);
			} else {
				response((int)REQUEST.RENOVATE_PLANE_MODEL);
			}
		}
	}

	/// <summary>
	/// 40 goes back; 163, shown after a renovation, returns to the originating view and clears
	/// IsRenovation.
	/// </summary>
	protected override void ChangeViewByMessageClose (int message_index) {
		base.ChangeViewByMessageClose(message_index);
		if (message_index == 40) {
			OnBack ();
		} else if (message_index == 163) {
			if (gl.IsSelectSeatFromPlaneDetail) {
				Instantiate (Resources.Load<GameObject> ("SubView/PlaneList/PlaneDetailVC"));
			} else {
				Instantiate (Resources.Load<GameObject> ("SubView/PlaneList/PlaneListDetailVC"));
			}
			gl.IsRenovation = false;
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// A single-plane renovation copies the layout, charges BuyPlanePrice and adds half of it to
	/// the plane's value. A model renovation repeats the copy for each qualifying plane, charging
	/// BuyModelPrice with the same 40% rule. Cash is saved first so the reported total is the
	/// difference.
	/// </summary>
	void response (int request_idx) {
		if (request_idx == (int)REQUEST.RENOVATE_PLANE) {
			for (int i = 0; i < 3; i++) {
				gl.Plane [0, gl.SelectedPlaneIndex].seat_num [i] = gl.BuyPlaneSeatNum [i];
				gl.Plane [0, gl.SelectedPlaneIndex].seat_pitch [i] = gl.BuyPlanePitch [i];
				gl.Plane [0, gl.SelectedPlaneIndex].seat_classify [i] = gl.BuyPlaneSeat [i];
			}
			gl.Plane [0, gl.SelectedPlaneIndex].satisfaction = (int)gl.BuyPlaneSatisfaction;
			gl.CompanyCash [0] -= gl.BuyPlanePrice;
			gl.Plane [0, gl.SelectedPlaneIndex].value += gl.BuyPlanePrice / 2;
			gl.Plane [0, gl.SelectedPlaneIndex].renovated_turn = gl.TurnNum;

			showDelayMessageBox (1, 163, gl.PlaneInfo[gl.Plane[0, gl.SelectedPlaneIndex].model].name, true);

			UpdateMoneyView ();
		} else if (request_idx == (int)REQUEST.RENOVATE_PLANE_MODEL) {
			long money = gl.CompanyCash [0];
			int cnt = 0;
			for (int i = 0; i < gl.PlaneNum [0]; i++) {
				if (gl.Plane [0, i].model == gl.SelectedModelIndex && gl.Plane [0, i].order_status == 0 && gl.checkRenovationPlane(i)) {
					cnt++;
					for (int j = 0; j < 3; j++) {
						gl.Plane [0, i].seat_num [j] = gl.BuyPlaneSeatNum [j];
						gl.Plane [0, i].seat_pitch [j] = gl.BuyPlanePitch [j];
						gl.Plane [0, i].seat_classify [j] = gl.BuyPlaneSeat [j];
					}
					gl.Plane [0, i].satisfaction = (int)gl.BuyPlaneSatisfaction;
					if (gl.Plane [0, i].lifetime_left > 1800) {
						gl.CompanyCash [0] -= (int)(gl.BuyModelPrice * 0.4f);
						gl.Plane [0, i].value += (int)(gl.BuyModelPrice * 0.4f / 2);
					} else {
						gl.CompanyCash [0] -= gl.BuyModelPrice;
						gl.Plane [0, i].value += (int)(gl.BuyModelPrice / 2f);
					}
					gl.Plane [0, i].renovated_turn = gl.TurnNum;
				}
			}

			string msg = string.Format ("Total Cost: {0}, {1} planes", Currency.currencyDollorK ((int)(money - gl.CompanyCash [0])), cnt);
			showDelayMessageBox (2, 163, msg, true);

			UpdateMoneyView ();
		}
	}
}
