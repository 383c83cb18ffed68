/*
 * Applies one bulk change of fares and weekly schedules to every route of the current passenger or
 * cargo type that passes the route-list filter and an occupancy range. Start sets the localized
 * labels, then calls OnStandardFare, OnScheduleType and OnFareType to set the slider ranges.
 * Sliders and plus/minus buttons write into fare_change_percent, schedule_change_percent and the
 * occupancy bounds, and UpdateView redraws the values and enables or disables the buttons. Confirm
 * leads through one or two message boxes, and a yes on the final confirmation runs response, which
 * rewrites gl.Route fares and schedules and keeps the RouteSum schedule counts and airport slot
 * use in step. Back shows the route list again and destroys this screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetAllRoute : BaseObject
{
	/// <summary>
	/// Request ids that closeMessageYes hands to response.
	/// </summary>
	private enum REQUEST {
		CHANGE_FARE_SCHEDULE_ALL = 0
	};

	private Etc.Classes.Lang.Lang lang_mgr;

	public Text textTitle;
	public Image imageFavorite;

	public Image[] imageClass = new Image[3];
	/// <summary>
	/// Index 0 stands for all classes (fare_class -1) and indexes 1 to 3 for classes 0 to 2,
	/// because every access uses fare_class + 1.
	/// </summary>
	public Toggle[] toggleClass = new Toggle[4];
	public DoubleHandlesSlider _doubleHandlesSlider;
	/// <summary>
	/// Element 0 shows the minimum occupancy and element 1 the maximum.
	/// </summary>
	public Text[] textOccupancy = new Text[2];
	public Text textSetClassText;
	public Text textOccupancyText;

	public Button[] buttonScheduleSetType = new Button[2];
	public Text textScheduleText;
	public Text textScheduleValue;

	public Button[] buttonClassFareSetType = new Button[2];
	public GameObject[] frameClassFare = new GameObject[3];
	public Image[] imageBlockClassFare = new Image[3];
	public Text textClassFareText;

	public Button[] buttonStandardFare = new Button[2];
	public Text[] textButtonStandardFare = new Text[2];

	public Text[] textClassFareValue = new Text[3];

	/// <summary>
	/// Slider 0 sets the schedule change, and sliders 1 to 3 set the fare change of classes 0 to 2
	/// (fare_change_percent[idx - 1]).
	/// </summary>
	public Slider[] sliderChangeValue = new Slider[4];
	/// <summary>
	/// Two fill rects per slider: idx * 2 draws the part below the neutral point and idx * 2 + 1
	/// the part above it.
	/// </summary>
	public RectTransform[] rectSliderChangeValueFill = new RectTransform[8];
	/// <summary>
	/// Layout used by OnMinusPlus: 0-2 lower the fare of classes 0-2, 3-5 raise it, 6 and 8 lower
	/// and raise the minimum occupancy, 7 and 9 lower and raise the maximum, and 10 and 11 lower
	/// and raise the schedule.
	/// </summary>
	public Button[] buttonPlusMinus = new Button[12];

	public Button buttonBack;
	public Button buttonConfirm;
	public Sprite spriteCargo;

	/// <summary>
	/// Languages 0, 2 and 3 get ASCII_FONT_SIZE and every other language gets UNICODE_FONT_SIZE.
	/// </summary>
	private int font_size;
	private const int ASCII_FONT_SIZE = 30;
	private const int UNICODE_FONT_SIZE = 25;

	/// <summary>
	/// While is_schedule_percent is nonzero, response adds this value to the schedule directly.
	/// Otherwise it is a percentage of the current schedule.
	/// </summary>
	private int schedule_change_percent = 0;
	private int min_occupancy = 0;
	private int max_occupancy = 0;

	/// <summary>
	/// With standard_fare 0 this is a change added to the current fare, either absolute or a
	/// percentage depending on is_fare_percent. With standard_fare 1 it is a percentage of the
	/// basic fare, from 60 to 140.
	/// </summary>
	private int[] fare_change_percent = new int[3];
	/// <summary>
	/// -1 changes all classes and 0 to 2 change a single class. It also selects which occupancy
	/// figure response filters on.
	/// </summary>
	private int fare_class;
	private int is_schedule_percent = 0;
	private int is_fare_percent = 0;

	private int[] pre_fare = new int[3];
	/// <summary>
	/// Scratch values that response overwrites for each route.
	/// </summary>
	private int changed_schedule = 0;
	private int[] changed_fare = new int[3];
	private int[] changed_fare_per = new int[3];

	/// <summary>
	/// 0 adjusts each route's existing fare and 1 recomputes the fare from gl.GetBasicFare.
	/// </summary>
	private int standard_fare = 0;

	private int slider_height = 20;

	/// <summary>
	/// In absolute mode this is the per-step bound, scaled by class: class k's slider runs from
	/// -300*(k+1) to MinMaxFare*(k+1), so class 2 runs from -900 to 900.
	/// </summary>
	private const int MinMaxFare = 300;
	private const int MinMaxFarePer = 40;

	void Start() {
		// The language table is picked by gl.Language, so each language loads its own routelist
		// strings.
		lang_mgr = new Etc.Classes.Lang.Lang("language", "routelist_" + gl.Language.ToString());

		font_size = UNICODE_FONT_SIZE;
		if(gl.Language == 0 || gl.Language == 2 || gl.Language == 3) {
			font_size = ASCII_FONT_SIZE;
		}

		// Types below 6 have their own title key. Types 6 and up reuse the type-5 key and add a
		// tinted favorite icon, placed 12 units past the title text's preferred width.
		if(gl.RouteListType < 6) {
			textTitle.text = string.Format("{0} - {1}/{2}", lang_mgr.getString("set_all_route"), lang_mgr.getString("cargo_type_" + gl.IsCargo), lang_mgr.getString("route_list_type_" + gl.RouteListType));
			imageFavorite.gameObject.SetActive(false);
		} else {
			textTitle.text = string.Format("{0} - {1}/{2}", lang_mgr.getString("set_all_route"), lang_mgr.getString("cargo_type_" + gl.IsCargo), lang_mgr.getString("route_list_type_5"));
			imageFavorite.rectTransform.anchoredPosition = new Vector2(textTitle.preferredWidth + 12f, 0);
			imageFavorite.gameObject.SetActive(true);
			if(gl.RouteListType == 6) {
				imageFavorite.color = new Color(240f/255f, 0.96f, 0f/255f);
			} else if(gl.RouteListType == 7) {
				imageFavorite.color = new Color(250f/255f, 0.24f, 0.24f);
			} else if(gl.RouteListType == 8) {
				imageFavorite.color = new Color(60f/255f, 0.24f, 0.96f);
			} else if(gl.RouteListType == 9) {
				imageFavorite.color = new Color(0f, 1.02f, 65f/255f);
			} else if(gl.RouteListType == 10) {
				imageFavorite.color = new Color(240f/255f, 0.24f, 240f/255f);
			}
		}

		textSetClassText.text = lang_mgr.getString("coverage");
		textScheduleText.text = lang_mgr.getString("schedules_in_a_week");
		if(gl.IsCargo == 0) {
			textClassFareText.text = lang_mgr.getString("class_fare");
		} else {
			textClassFareText.text = lang_mgr.getString("cargo_fare");
		}
		textOccupancyText.text = lang_mgr.getString("occupancy");

		buttonConfirm.transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("confirm");
		buttonStandardFare[0].transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("based_current_fare");
		buttonStandardFare[1].transform.Find("Text").GetComponent<Text>().text = lang_mgr.getString("based_default_fare");

		textOccupancyText.fontSize = font_size;
		textScheduleText.fontSize = font_size;
		textClassFareText.fontSize = font_size;

		schedule_change_percent = 0;
		// Set before any call to UpdateView, because UpdateView indexes toggleClass[fare_class +
		// 1].
		fare_class = -1;
		for(int i = 0; i < 3; i++) {
			fare_change_percent[i] = 0;
		}

		min_occupancy = 0;
		max_occupancy = 100;

		// Cargo has a single fare, so the class toggles and the frames for classes 1 and 2 are
		// hidden and only class 0 can be edited.
		if(gl.IsCargo == 1) {
			for(int i = 0; i < 4; i++) {
				toggleClass[i].gameObject.SetActive(false);
			}
			imageClass[0].sprite = spriteCargo;

			for(int i = 1; i < 3; i++) {
				frameClassFare[i].SetActive(false);
			}
		}

		// OnStandardFare runs first so that standard_fare is 0 and the fare sliders have ranges
		// before the schedule and fare types are reset.
		OnStandardFare(0);
		OnScheduleType(0);
		OnFareType(0);
	}

	/// <summary>
	/// Switches between editing the current fare (0) and the default fare (1). Every fare value
	/// goes back to its neutral point: 0 for a change, 100 for a percentage. In default mode the
	/// absolute/percent buttons are hidden and the sliders run 60 to 140. In current mode the range
	/// follows is_fare_percent, the same way OnFareType sets it.
	/// </summary>
	public void OnStandardFare(int btn_idx) {
		standard_fare = btn_idx;
		if(standard_fare == 0) {
			for(int i = 0; i < 3; i++) {
				fare_change_percent[i] = 0;
			}

			textButtonStandardFare[0].color = ImageColor._Black;
			textButtonStandardFare[1].color = ImageColor._Gray;

			buttonStandardFare[0].interactable = false;
			buttonStandardFare[1].interactable = true;

			buttonClassFareSetType[0].gameObject.SetActive(true);
			buttonClassFareSetType[1].gameObject.SetActive(true);

			if(is_fare_percent == 1) {
				for(int i = 1; i < 4; i++) {
					sliderChangeValue[i].minValue = -300 * i;
					sliderChangeValue[i].maxValue = MinMaxFare * i;
					sliderChangeValue[i].value = 0;
				}
			} else {
				for(int i = 1; i < 4; i++) {
					sliderChangeValue[i].minValue = -50;
					sliderChangeValue[i].maxValue = 50;
					sliderChangeValue[i].value = 0;
				}
			}
		} else {
			for(int i = 0; i < 3; i++) {
				fare_change_percent[i] = 100;
			}

			textButtonStandardFare[0].color = ImageColor._Gray;
			textButtonStandardFare[1].color = ImageColor._Black;

			buttonStandardFare[0].interactable = true;
			buttonStandardFare[1].interactable = false;

			buttonClassFareSetType[0].gameObject.SetActive(false);
			buttonClassFareSetType[1].gameObject.SetActive(false);

			for(int i = 1; i < 4; i++) {
				sliderChangeValue[i].minValue = 60;
				sliderChangeValue[i].maxValue = 140;
				sliderChangeValue[i].value = 100;
			}
		}
	}

	/// <summary>
	/// Resets one slider to neutral. Index 0 is the schedule, set to 0. Indexes 1 to 3 are fare
	/// classes 0 to 2, set to 0 in current-fare mode or 100 in default-fare mode.
	/// </summary>
	public void OnDafault(int btn_idx) {
		if(btn_idx == 0) {
			schedule_change_percent = 0;
			sliderChangeValue[btn_idx].value = schedule_change_percent;
		} else {
			if(standard_fare == 0) {
				fare_change_percent[btn_idx-1] = 0;
			} else {
				fare_change_percent[btn_idx-1] = 100;
			}
			sliderChangeValue[btn_idx].value = fare_change_percent[btn_idx-1];
		}
	}

	/// <summary>
	/// Moves a value by exactly 1 and plays the sound only while the value is inside its bound,
	/// then always refreshes through UpdateView.
	/// </summary>
	public void OnMinusPlus(int btn_idx) {
		if(btn_idx < 6) {
			// Maps both the minus buttons 0-2 and the plus buttons 3-5 to fare classes 0-2. For
			// example, button 4 raises class 1.
			int idx = btn_idx % 3;

			if(btn_idx < 3) {
				if(standard_fare == 0) {
					if(is_fare_percent == 1) {
						// For minus buttons the bound is -300 * (btn_idx + 1), so button 1 stops
						// at -600, the minimum of slider 2.
						if(fare_change_percent[idx] > -300 * (btn_idx + 1)) {
							gl.PlaySound_PlusMinus();
							fare_change_percent[idx] -= 1;
							sliderChangeValue[idx+1].value = fare_change_percent[idx];
						}
					} else {
						if(fare_change_percent[idx] > -50) {
							gl.PlaySound_PlusMinus();
							fare_change_percent[idx] -= 1;
							sliderChangeValue[idx+1].value = fare_change_percent[idx];
						}
					}
				} else {
					if(fare_change_percent[idx] > 60) {
						gl.PlaySound_PlusMinus();
						fare_change_percent[idx] -= 1;
						sliderChangeValue[idx+1].value = fare_change_percent[idx];
					}
				}
			} else {
				if(standard_fare == 0) {
					if(is_fare_percent == 1) {
						// For plus buttons the multiplier is btn_idx - 2, so button 4 stops at
						// 600, the maximum of slider 2.
						if(fare_change_percent[idx] < MinMaxFare * (btn_idx - 2)) {
							gl.PlaySound_PlusMinus();
							fare_change_percent[idx] += 1;
							sliderChangeValue[idx+1].value = fare_change_percent[idx];
						}
					} else {
						if(fare_change_percent[idx] < 50) {
							gl.PlaySound_PlusMinus();
							fare_change_percent[idx] += 1;
							sliderChangeValue[idx+1].value = fare_change_percent[idx];
						}
					}
				} else {
					if(fare_change_percent[idx] < 140) {
						gl.PlaySound_PlusMinus();
						fare_change_percent[idx] += 1;
						sliderChangeValue[idx+1].value = fare_change_percent[idx];
					}
				}
			}
		} else if(btn_idx == 6) {
			if(min_occupancy > 0) {
				gl.PlaySound_PlusMinus();
				min_occupancy--;
				_doubleHandlesSlider.MinValue = min_occupancy;
			}
		} else if(btn_idx == 7) {
			if(max_occupancy > 0) {
				gl.PlaySound_PlusMinus();
				// Pushes the minimum down to keep it below the maximum. For example, min 50 and
				// max 51 become min 49 and max 50.
				if(max_occupancy - 1 <= min_occupancy && min_occupancy > 0) {
					min_occupancy--;
				}
				max_occupancy--;
				_doubleHandlesSlider.MinValue = min_occupancy;
				_doubleHandlesSlider.MaxValue = max_occupancy;
			}
		} else if(btn_idx == 8) {
			if(min_occupancy < 100) {
				gl.PlaySound_PlusMinus();
				// Pushes the maximum up in the same way. For example, min 50 and max 51 become min
				// 51 and max 52.
				if(min_occupancy + 1 >= max_occupancy && max_occupancy < 100) {
					max_occupancy++;
				}
				min_occupancy++;
				_doubleHandlesSlider.MinValue = min_occupancy;
				_doubleHandlesSlider.MaxValue = max_occupancy;
			}
		} else if(btn_idx == 9) {
			if(max_occupancy < 100) {
				gl.PlaySound_PlusMinus();
				max_occupancy++;
				_doubleHandlesSlider.MaxValue = max_occupancy;
			}
		} else if(btn_idx == 10) {
			if(schedule_change_percent > -50) {
				gl.PlaySound_PlusMinus();
				schedule_change_percent--;
				sliderChangeValue[0].value = schedule_change_percent;
			}
		} else if(btn_idx == 11) {
			if(schedule_change_percent < 50) {
				gl.PlaySound_PlusMinus();
				schedule_change_percent++;
				sliderChangeValue[0].value = schedule_change_percent;
			}
		}

		UpdateView();
	}

	/// <summary>
	/// Draws a bar from the slider's neutral point to its value: the left rect below the point, the
	/// right rect above it. Length is distance × width / (max − min). For example, on a -50..50
	/// schedule slider 400 wide, value 20 gives 20 × 400 / 100 = 80 in the right rect. It then
	/// copies the value back into the matching field and refreshes.
	/// </summary>
	public void updateSliderFill(int slider_idx) {
		int idx = slider_idx;
		// Truncated to int. For every range set in this class, current-mode ranges give 0 and the
		// 60..140 range gives 100.
		int mid = (int)((sliderChangeValue[idx].minValue + sliderChangeValue[idx].maxValue) / 2);

		if(idx == 0) {
			if(sliderChangeValue[idx].value < mid) {
				rectSliderChangeValueFill[idx * 2].sizeDelta = new Vector2((mid - sliderChangeValue[idx].value) * (sliderChangeValue[idx].GetComponent<RectTransform>().rect.width / (sliderChangeValue[idx].maxValue - sliderChangeValue[idx].minValue)), slider_height);
				rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = Vector2.zero;
			} else if(sliderChangeValue[idx].value > mid) {
				rectSliderChangeValueFill[idx * 2].sizeDelta = Vector2.zero;
				rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = new Vector2((sliderChangeValue[idx].value - mid) * (sliderChangeValue[idx].GetComponent<RectTransform>().rect.width / (sliderChangeValue[idx].maxValue - sliderChangeValue[idx].minValue)), slider_height);
			} else {
				rectSliderChangeValueFill[idx * 2].sizeDelta = Vector2.zero;
				rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = Vector2.zero;
			}
		} else {
			if(standard_fare == 0) {
				if(is_fare_percent == 0) {
					if(sliderChangeValue[idx].value < mid) {
						rectSliderChangeValueFill[idx * 2].sizeDelta = new Vector2((mid - sliderChangeValue[idx].value) * (sliderChangeValue[idx].GetComponent<RectTransform>().rect.width / (sliderChangeValue[idx].maxValue - sliderChangeValue[idx].minValue)), slider_height);
						rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = Vector2.zero;
					} else if(sliderChangeValue[idx].value > mid) {
						rectSliderChangeValueFill[idx * 2].sizeDelta = Vector2.zero;
						rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = new Vector2((sliderChangeValue[idx].value - mid) * (sliderChangeValue[idx].GetComponent<RectTransform>().rect.width / (sliderChangeValue[idx].maxValue - sliderChangeValue[idx].minValue)), slider_height);
					} else {
						rectSliderChangeValueFill[idx * 2].sizeDelta = Vector2.zero;
						rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = Vector2.zero;
					}
				} else {
					if(sliderChangeValue[idx].value < mid) {
						rectSliderChangeValueFill[idx * 2].sizeDelta = new Vector2((mid - sliderChangeValue[idx].value) * (sliderChangeValue[idx].GetComponent<RectTransform>().rect.width / (sliderChangeValue[idx].maxValue - sliderChangeValue[idx].minValue)), slider_height);
						rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = Vector2.zero;
					} else if(sliderChangeValue[idx].value > mid) {
						rectSliderChangeValueFill[idx * 2].sizeDelta = Vector2.zero;
						rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = new Vector2((sliderChangeValue[idx].value - mid) * (sliderChangeValue[idx].GetComponent<RectTransform>().rect.width / (sliderChangeValue[idx].maxValue - sliderChangeValue[idx].minValue)), slider_height);
					} else {
						rectSliderChangeValueFill[idx * 2].sizeDelta = Vector2.zero;
						rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = Vector2.zero;
					}
				}
			} else {
				// In default-fare mode the neutral point is a fixed 100 percent.
				if(sliderChangeValue[idx].value < 100) {
					rectSliderChangeValueFill[idx * 2].sizeDelta = new Vector2((100 - sliderChangeValue[idx].value) * (sliderChangeValue[idx].GetComponent<RectTransform>().rect.width / (sliderChangeValue[idx].maxValue - sliderChangeValue[idx].minValue)), slider_height);
					rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = Vector2.zero;
				} else if(sliderChangeValue[idx].value > 100) {
					rectSliderChangeValueFill[idx * 2].sizeDelta = Vector2.zero;
					rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = new Vector2((sliderChangeValue[idx].value - 100) * (sliderChangeValue[idx].GetComponent<RectTransform>().rect.width / (sliderChangeValue[idx].maxValue - sliderChangeValue[idx].minValue)), slider_height);
				} else {
					rectSliderChangeValueFill[idx * 2].sizeDelta = Vector2.zero;
					rectSliderChangeValueFill[idx * 2 + 1].sizeDelta = Vector2.zero;
				}
			}
		}

		if(idx > 0) {
			fare_change_percent[idx-1] = (int)sliderChangeValue[idx].value;
		} else {
			schedule_change_percent = (int)sliderChangeValue[idx].value;
		}

		UpdateView();
	}

	/// <summary>
	/// Picks percentage (0) or absolute (1) schedule change, resets the change to 0, and makes the
	/// chosen button non-interactable so it reads as selected.
	/// </summary>
	public void OnScheduleType(int btn_idx) {
		gl.PlaySound_ClickButton();
		schedule_change_percent = 0;
		sliderChangeValue[0].value = schedule_change_percent;

		is_schedule_percent = btn_idx;
		for(int i = 0; i < buttonScheduleSetType.Length; i++) {
			if(i == is_schedule_percent) {
				buttonScheduleSetType[i].interactable = false;
			} else {
				buttonScheduleSetType[i].interactable = true;
			}
		}
	}

	/// <summary>
	/// Picks percentage (0) or absolute (1) fare change and sets the ranges of fare sliders 1-3 to
	/// match: ±50 for percentage, or ±300 times the slider index for absolute.
	/// </summary>
	public void OnFareType(int btn_idx) {
		gl.PlaySound_ClickButton();
		is_fare_percent = btn_idx;

		if(is_fare_percent == 1) {
			for(int i = 1; i < 4; i++) {
				sliderChangeValue[i].minValue = -300 * i;
				sliderChangeValue[i].maxValue = MinMaxFare * i;
				sliderChangeValue[i].value = 0;
			}
		} else {
			for(int i = 1; i < 4; i++) {
				sliderChangeValue[i].minValue = -50;
				sliderChangeValue[i].maxValue = 50;
				sliderChangeValue[i].value = 0;
			}
		}

		for(int i = 0; i < buttonClassFareSetType.Length; i++) {
			if(i == is_fare_percent) {
				buttonClassFareSetType[i].interactable = false;
			} else {
				buttonClassFareSetType[i].interactable = true;
			}
		}
	}

	/// <summary>
	/// toggle_idx ranges from -1 to 2. The chosen toggle is made non-interactable so it can't be
	/// switched off, which leaves exactly one selected.
	/// </summary>
	public void OnSetFareClass(int toggle_idx) {
		gl.PlaySound_ClickButton();
		for(int i = 0; i < 4; i++) {
			toggleClass[i].isOn = false;
			toggleClass[i].interactable = true;
		}
		toggleClass[toggle_idx+1].isOn = true;
		toggleClass[toggle_idx+1].interactable = false;

		fare_class = toggle_idx;

		UpdateView();
	}

	public void Confirm() {
		// A schedule reduction first shows the CANCEL_CONFIRM_CANCELED_SCHEDULE notice.
		// ChangeViewByMessageClose opens the yes/no confirmation once that notice closes.
		if(schedule_change_percent < 0) {
			showDelayMessageBox(MESSAGE_TYPE.NORMAL, MESSAGE_T.CANCEL_CONFIRM_CANCELED_SCHEDULE, null, true);
		} else {
			showMessageBox(MESSAGE_TYPE.RED_YESNO, MESSAGE_T.CONFIRM_CHANGE_FARE_SCHEDULE_ALL);
		}
	}

	/// <summary>
	/// Reactivates the stored route-list view and restores its scroll position before this screen
	/// destroys itself.
	/// </summary>
	public void Back() {
		gl.PlaySound_BackButton();
		if(g.route_list_vc != null) {
			g.route_list_vc.gameObject.SetActive(true);
			g.route_list_vc.GetComponent<RouteList>().RestoreScrollViewPosition();
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Reads both handles and disables a plus/minus button at its limit: the minimum can't drop
	/// below 0 or rise past 99, and the maximum can't drop below 1 or rise past 100.
	/// </summary>
	public void updateOccupancy() {
		min_occupancy = (int)_doubleHandlesSlider.MinValue;
		max_occupancy = (int)_doubleHandlesSlider.MaxValue;

		textOccupancy[0].text = min_occupancy + "%";
		textOccupancy[1].text = max_occupancy + "%";

		if(min_occupancy <= 0) {
			SetGui.SetButtonDisable(buttonPlusMinus[6]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[6]);
		}

		if(min_occupancy >= 99) {
			SetGui.SetButtonDisable(buttonPlusMinus[8]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[8]);
		}

		if(max_occupancy <= 1) {
			SetGui.SetButtonDisable(buttonPlusMinus[7]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[7]);
		}

		if(max_occupancy >= 100) {
			SetGui.SetButtonDisable(buttonPlusMinus[9]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[9]);
		}
	}

	/// <summary>
	/// Rebuilds the whole view from the fields: toggle selection, blocking images, value texts,
	/// occupancy, button states and whether Confirm is enabled.
	/// </summary>
	private void UpdateView() {
		for(int i = 0; i < 4; i++) {
			toggleClass[i].isOn = false;
		}
		toggleClass[fare_class+1].isOn = true;
		// The blocking images cover the fare frames of classes that aren't selected. With all
		// classes (-1) none is covered, and for cargo only frame 0 is shown.
		if(gl.IsCargo == 1) {
			imageBlockClassFare[0].gameObject.SetActive(false);
		} else if(fare_class < 0) {
			for(int i = 0; i < 3; i++) {
				imageBlockClassFare[i].gameObject.SetActive(false);
			}
		} else {
			for(int i = 0; i < 3; i++) {
				imageBlockClassFare[i].gameObject.SetActive(true);
			}
			imageBlockClassFare[fare_class].gameObject.SetActive(false);
		}

		// Absolute changes are shown as a bare number and percentage changes get a % sign. In
		// default-fare mode the fare is always a percentage.
		if(is_schedule_percent == 1) {
			textScheduleValue.text = "" + schedule_change_percent;
		} else {
			textScheduleValue.text = schedule_change_percent + "%";
		}

		for(int i = 0; i < 3; i++) {
			if(standard_fare == 0) {
				if(is_fare_percent == 1) {
					textClassFareValue[i].text = "" + fare_change_percent[i];
				} else {
					textClassFareValue[i].text = fare_change_percent[i] + "%";
				}
			} else {
				textClassFareValue[i].text = fare_change_percent[i] + "%";
			}
		}

		updateOccupancy();

		int[] limitFare = new int[3];

		for(int i = 0; i < 3; i++) {
			if(standard_fare == 0) {
				if(is_fare_percent == 1) {
					limitFare[i] = MinMaxFare * (i+1);
				} else {
					limitFare[i] = MinMaxFarePer;
				}

				if(fare_change_percent[i] <= (int)sliderChangeValue[1].minValue) {
					SetGui.SetButtonDisable(buttonPlusMinus[i]);
				} else {
					SetGui.SetButtonEnable(buttonPlusMinus[i]);
				}
				if(fare_change_percent[i] >= (int)sliderChangeValue[1].maxValue) {
					SetGui.SetButtonDisable(buttonPlusMinus[i+3]);
				} else {
					SetGui.SetButtonEnable(buttonPlusMinus[i+3]);
				}
			} else {
				if(fare_change_percent[i] <= (int)sliderChangeValue[1].minValue) {
					SetGui.SetButtonDisable(buttonPlusMinus[i]);
				} else {
					SetGui.SetButtonEnable(buttonPlusMinus[i]);
				}
				if(fare_change_percent[i] >= (int)sliderChangeValue[1].maxValue) {
					SetGui.SetButtonDisable(buttonPlusMinus[i+3]);
				} else {
					SetGui.SetButtonEnable(buttonPlusMinus[i+3]);
				}
			}
		}
		if(schedule_change_percent <= (int)sliderChangeValue[0].minValue) {
			SetGui.SetButtonDisable(buttonPlusMinus[10]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[10]);
		}
		if(schedule_change_percent >= (int)sliderChangeValue[0].maxValue) {
			SetGui.SetButtonDisable(buttonPlusMinus[11]);
		} else {
			SetGui.SetButtonEnable(buttonPlusMinus[11]);
		}

		// When nothing would change in current-fare mode, Confirm is disabled. Default-fare mode
		// always allows it, because it resets fares outright.
		if(schedule_change_percent == 0 && fare_change_percent[0] == 0 && fare_change_percent[1] == 0 && fare_change_percent[2] == 0 && standard_fare == 0) {
			SetGui.SetButtonDisable(buttonConfirm);
		} else {
			SetGui.SetButtonEnable(buttonConfirm);
		}
	}

	/// <summary>
	/// Turns the closing of the reduction notice into the final yes/no confirmation.
	/// </summary>
	protected override void ChangeViewByMessageClose(MESSAGE_T message_index) {
		base.ChangeViewByMessageClose(message_index);
		if(message_index == MESSAGE_T.CANCEL_CONFIRM_CANCELED_SCHEDULE) {
			showDelayMessageBox(MESSAGE_TYPE.RED_YESNO, MESSAGE_T.CONFIRM_CHANGE_FARE_SCHEDULE_ALL, null, false);
		}
	}

	/// <summary>
	/// Only a yes on the final confirmation applies the changes.
	/// </summary>
	protected override void closeMessageYes(MESSAGE_T message_index) {
		base.closeMessageYes(message_index);
		if(message_index == MESSAGE_T.CONFIRM_CHANGE_FARE_SCHEDULE_ALL) {
			response(REQUEST.CHANGE_FARE_SCHEDULE_ALL);
		}
	}

	/// <summary>
	/// Walks the gl.RouteNum[0] routes in row 0 of gl.Route and applies the settings to each route
	/// that passes every filter. Changes are written straight into global state.
	/// </summary>
	private void response(REQUEST request_idx) {
		if(request_idx == REQUEST.CHANGE_FARE_SCHEDULE_ALL) {
			for(int i = 0; i < gl.RouteNum[0]; i++) {
				int company_num = gl.RouteSum[gl.Route[0,i].city[0],gl.Route[0,i].city[1]].company_num[gl.IsCargo];

				if(gl.Route[0,i].classify != gl.IsCargo) {
					continue;
				}
				// With all classes the route's overall occupancy[0] is tested against the range.
				// With one class, that class's occupancy is tested. Both bounds are inclusive.
				if(fare_class == -1 && (gl.Route[0,i].occupancy[0] < min_occupancy || gl.Route[0,i].occupancy[0] > max_occupancy)) {
					continue;
				}
				if(fare_class > -1 && (gl.Route[0,i].occupancy_class[fare_class] < min_occupancy || gl.Route[0,i].occupancy_class[fare_class] > max_occupancy)) {
					continue;
				}
				// List-type filters: type 1 keeps routes with more than one company, type 2 routes
				// with at most one, type 3 routes with a stop over, type 4 any favorite, and types
				// 5-9 favorite values 1-5.
				if(gl.RouteListType == 1 && company_num <= 1) {
					continue;
				}
				if(gl.RouteListType == 2 && company_num > 1) {
					continue;
				}
				if(gl.RouteListType == 3 && gl.Route[0,i].stop_over == 0) { // stop_over > 0
					continue;
				}
				if(gl.RouteListType == 5 && gl.Route[0,i].favorite != 1) { // 즐겨찾기
					continue;
				}
				if(gl.RouteListType == 6 && gl.Route[0,i].favorite != 2) {
					continue;
				}
				if(gl.RouteListType == 7 && gl.Route[0,i].favorite != 3) {
					continue;
				}
				if(gl.RouteListType == 8 && gl.Route[0,i].favorite != 4) {
					continue;
				}
				if(gl.RouteListType == 9 && gl.Route[0,i].favorite != 5) {
					continue;
				}
				if(gl.RouteListType == 4 && gl.Route[0,i].favorite == 0) {
					continue;
				}

				int[] std_fare = new int[3];
				int[] max_fare = new int[3];
				int[] min_fare = new int[3];
				// Basic fare for class 0. The multiplier applies when the first assigned plane has
				// model 106. Class 1 is 2.5 times and class 2 is 5 times. For example, basic 1000
				// gives 1000, 2500 and 5000.
				std_fare[0] = gl.GetBasicFare(gl.Route[0,i].city[0],gl.Route[0,i].city[1],gl.Route[0,i].classify);
				if(gl.Route[0,i].plane_idx[0] > 0 && gl.Plane[0, gl.getPlaneArrayIndex(gl.CompanyIndex,gl.Route[0,i].plane_idx[0])].model == 106) {
					std_fare[0] = (int)(std_fare[0] * 2.5f);
				}
				std_fare[1] = (int)(std_fare[0] * 2.5f);
				std_fare[2] = std_fare[0] * 5;

				// Allowed fare band per class is 60% to 140% of that standard. For example, 1000
				// gives a minimum of 600 and a maximum of 1400.
				for(int j = 0; j < 3; j++) {
					max_fare[j] = (int)(std_fare[j] * 1.4f);
					min_fare[j] = (int)(std_fare[j] * 0.6f);
				}

				for(int j = 0; j < 3; j++) {
					changed_fare[j] = 0;
					// Classes whose current fare is 0 stay at 0.
					if(gl.Route[0,i].fare[j] > 0) {
						if(standard_fare == 0) {
							if(is_fare_percent > 0) {
								changed_fare[j] = gl.Route[0,i].fare[j] + fare_change_percent[j];
							} else {
								// The percentage change is rounded up. For example, fare 1001 at
								// -15% gives ceil(-150.15) = -150, so the new fare is 851, then
								// clamped to the band.
								changed_fare[j] = gl.Route[0,i].fare[j] + (int)Mathf.Ceil(gl.Route[0,i].fare[j] * (fare_change_percent[j]/100f));
							}

							if(changed_fare[j] > max_fare[j]) {
								changed_fare[j] = max_fare[j];
							} else if(changed_fare[j] < min_fare[j]) {
								changed_fare[j] = min_fare[j];
							}
						} else {
							// Default-fare mode sets the fare to a percentage of the standard. The
							// 60..140 slider range keeps it inside the band.
							changed_fare[j] = (int)Mathf.Ceil(std_fare[j] * (fare_change_percent[j]/100f));
						}
					}
				}

				// Fares are computed for every class, but with one class selected only that class
				// is written back.
				if(fare_class == -1) {
					for(int j = 0; j < 3; j++) {
						gl.Route[0, i].fare[j] = changed_fare[j];
					}
				} else {
					gl.Route[0,i].fare[fare_class] = changed_fare[fare_class];
				}

				// Schedules are changed only on routes with stop_over 0.
				if(gl.Route[0,i].stop_over == 0) {
					int game_max_schedule;
					int possible_max_schedule;
					// The slot cap is the smaller number of free slots at the two endpoints, plus
					// the route's current schedule, whose slots are already counted as used.
					if(gl.UserAirport[gl.CompanyIndex, gl.Route[0,i].city[0]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.Route[0,i].city[0]].used_slot
						< gl.UserAirport[gl.CompanyIndex, gl.Route[0,i].city[1]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.Route[0,i].city[1]].used_slot) {
						game_max_schedule = gl.UserAirport[gl.CompanyIndex, gl.Route[0,i].city[0]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.Route[0,i].city[0]].used_slot;
					} else {
						game_max_schedule = gl.UserAirport[gl.CompanyIndex, gl.Route[0,i].city[1]].owned_slot - gl.UserAirport[gl.CompanyIndex, gl.Route[0,i].city[1]].used_slot;
					}
					game_max_schedule = game_max_schedule + gl.Route[0,i].schedule;

					// Fills the global gl.SelectedPlanes and gl.SelectedPlaneNum with the route's
					// up to five planes. These values remain set after this method.
					gl.SelectedPlaneNum = 0;
					for(int j = 0; j < 5; j++) {
						if(gl.Route[0,i].plane_idx[j] > 0) {
							gl.SelectedPlanes[j] = gl.getPlaneArrayIndex(gl.CompanyIndex, gl.Route[0,i].plane_idx[j]);
							gl.SelectedPlaneNum++;
						} else {
							gl.SelectedPlanes[j] = -1;
						}
					}
					// The plane cap is the sum of gl.GetMaxSchedule over the assigned planes, at
					// each plane's speed.
					possible_max_schedule = 0;
					for(int j = 0; j < gl.SelectedPlaneNum; j++) {
						if(gl.SelectedPlanes[j] >= 0) {
							possible_max_schedule = possible_max_schedule + gl.GetMaxSchedule(gl.Route[0,i].city[0], gl.Route[0,i].city[1], gl.Plane[0, gl.SelectedPlanes[j]].speed);
						}
					}

					int real_max_schedule;

					if(game_max_schedule < possible_max_schedule) {
						real_max_schedule = game_max_schedule;
					} else {
						real_max_schedule = possible_max_schedule;
					}

					if(is_schedule_percent > 0) {
						changed_schedule = gl.Route[0,i].schedule + schedule_change_percent;
					} else {
						// Rounded up. For example, schedule 10 at -25% gives 10 + ceil(-2.5) = 8.
						changed_schedule = gl.Route[0,i].schedule + (int)Mathf.Ceil(gl.Route[0,i].schedule * (schedule_change_percent/100f));
					}

					// Clamped to between 1 and the smaller cap. A route with no planes gets 0
					// whatever the result.
					if(changed_schedule > real_max_schedule) {
						changed_schedule = real_max_schedule;
					} else if(changed_schedule < 1) {
						changed_schedule = 1;
					}

					if(possible_max_schedule == 0) {
						changed_schedule = 0;
					}

					// The difference is added to both directions of RouteSum and to both airports'
					// used slots before the schedule is stored, because the difference is taken
					// from the old value.
					gl.RouteSum[gl.Route[0,i].city[0],gl.Route[0,i].city[1]].schedule_num[gl.IsCargo] = gl.RouteSum[gl.Route[0,i].city[0],gl.Route[0,i].city[1]].schedule_num[gl.IsCargo] + (changed_schedule - gl.Route[0,i].schedule);
					gl.RouteSum[gl.Route[0,i].city[1],gl.Route[0,i].city[0]].schedule_num[gl.IsCargo] = gl.RouteSum[gl.Route[0,i].city[1],gl.Route[0,i].city[0]].schedule_num[gl.IsCargo] + (changed_schedule - gl.Route[0,i].schedule);

					gl.UserAirport[gl.CompanyIndex, gl.Route[0,i].city[0]].used_slot += changed_schedule - gl.Route[0,i].schedule;
					gl.UserAirport[gl.CompanyIndex, gl.Route[0,i].city[1]].used_slot += changed_schedule - gl.Route[0,i].schedule;

					gl.Route[0, i].schedule = changed_schedule;
				}
			}

			// Refreshes the city labels after all routes are updated, then shows the COMPLETED_SET
			// message.
			SceneLoader.Cmgr.SetCityLabel();

			showDelayMessageBox(MESSAGE_TYPE.NORMAL, MESSAGE_T.COMPLETED_SET, null, false);
		}
	}
}
