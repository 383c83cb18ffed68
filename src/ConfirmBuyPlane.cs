/*
 * Confirms a purchase or lease order for the model at BuyPlaneIdx, using the seat, upgrade, price
 * and credit values left in the BuyPlane fields by earlier screens. Start fills the labels once
 * and calls updateView, which recomputes the totals and the quantity button states each time the
 * quantity changes. OrderNormal checks cash, then requestOrderPlane sets the order type and final
 * credit and hands off to response. response charges cash, appends one Plane record per unit,
 * saves the seat layout to PlayerPrefs and closes this view and the order view. IsBuying selects
 * purchase or lease behaviour throughout.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmBuyPlane : BaseObject {
	public Button buttonQuantityMinus;
	public Button buttonQuantityPlus;
	public Button buttonNormalOrder;
	public Button buttonBack;
	public Button buttonClose;

	public Text textTitle;
	public Text textPlaneName;
	public Text textMaxPayload;
	public Text textSatisfaction;
	public Text textDeliveryTime;
	public Text textDeliveryTimeValue;
	public Text textQuantity;
	public Text textQuantityValue;
	public Text textTotalCreditValue;
	public Text textTotalCostValue;
	public Text[] textClass;

	public Image[] imageUpgrade;
	public Image imagePayload;
	public Image imageCost;
	public Image imageMonthlyCost;
	public Image[] imageClass;

	public Sprite[] spritePayload;
	public Sprite[] spriteEngineUpgrade;
	public Sprite[] spriteCoatingUpgrade;

	public PlaneModel plane_model;

	Etc.Classes.Lang.Lang lang_mgr;

	/// <summary>
	/// Count of owned planes with value 0, which response writes for leased planes; PlusQuantity
	/// uses it to cap the lease quantity.
	/// </summary>
	int lease_plane_num;
	/// <summary>
	/// Extra credit added once to the order when requestOrderPlane gets urgent 1; updateView
	/// recomputes it.
	/// </summary>
	int urgent_credit;
	/// <summary>
	/// 0 means purchase and 1 means lease, plus 2 when urgent; response tests order_type / 2 to
	/// tell urgent orders from normal ones.
	/// </summary>
	int order_type;
	const int Max_Order_Num = 10;

	void Start() {
		lang_mgr = new Etc.Classes.Lang.Lang("language", "confirm_buy_plane_" + gl.Language.ToString());
		// Quantity starts at 1, so updateView begins with the minus button disabled.
		gl.BuyPlaneNum = 1;
		lease_plane_num = 0;

		// Leased planes are counted once here, and PlusQuantity relies on this figure staying
		// fixed while the view is open.
		for (int i = 0; i < gl.PlaneNum[0]; i++) {
			if (gl.Plane[0, i].value == 0) {
				lease_plane_num++;
			}
		}

		textPlaneName.text = gl.PlaneInfo[gl.BuyPlaneIdx].name;

		int seat_num = 0;
		for (int i = 0; i < 3; i++) {
			seat_num += gl.BuyPlaneSeatNum[i];
		}

		// classnum 0 is a cargo model: the summed seat numbers are shown as tonnes and every
		// per-class icon is hidden.
		if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 0) {
			textMaxPayload.text = seat_num.ToString() + "t";
			imagePayload.sprite = spritePayload[1];

			for (int i = 0; i < 3; i++) {
				imageClass[i].enabled = false;
				textClass[i].text = string.Empty;
			}
		}
		else {
			textMaxPayload.text = seat_num.ToString();
			imagePayload.sprite = spritePayload[0];

			// For a passenger model, only classes with at least one seat show an icon and a count.
			for (int i = 0; i < 3; i++) {
				if (gl.BuyPlaneSeatNum[i] > 0) {
					imageClass[i].enabled = true;
					textClass[i].text = gl.BuyPlaneSeatNum[i].ToString();
				}
				else {
					imageClass[i].enabled = false;
					textClass[i].text = string.Empty;
				}
			}
		}

		// BuyPlaneSatisfaction is shown divided by ten, so 725 displays as 72.5%.
		textSatisfaction.text = string.Format("{0:0.0}%", gl.BuyPlaneSatisfaction / 10f);
		// BuyPlaneEngine and BuyPlaneCoating index straight into the sprite arrays, so they must
		// stay within those array lengths.
		imageUpgrade[0].sprite = spriteEngineUpgrade[gl.BuyPlaneEngine];
		imageUpgrade[1].sprite = spriteCoatingUpgrade[gl.BuyPlaneCoating];

		textDeliveryTimeValue.text = "2 " + lang_mgr.getString("month");
		textDeliveryTime.text = lang_mgr.getString("delivery_time");
		buttonNormalOrder.GetComponentInChildren<Text>().text = lang_mgr.getString("normal_order");
		buttonBack.GetComponentInChildren<Text>().text = lang_mgr.getString("back");

		if (gl.IsBuying) {
			textTitle.text = lang_mgr.getString("purchase_order");
			textQuantity.text = lang_mgr.getString("quantity");
			imageMonthlyCost.enabled = false;
		}
		else {
			textTitle.text = lang_mgr.getString("lease_order");
			textQuantity.text = lang_mgr.getString("lease_quantity");
			textTotalCreditValue.color = ImageColor._SkyBlue;
			imageMonthlyCost.enabled = true;
		}

		updateView();

		// The tutorial locks the quantity at 1 and blocks leaving; MinusQuantity, PlusQuantity and
		// Close also return early while it is on.
		if (gl.TutorialOn) {
			SetGui.SetButtonDisable(buttonClose);
			SetGui.SetButtonDisable(buttonBack);
			SetGui.SetButtonDisable(buttonQuantityMinus);
			SetGui.SetButtonDisable(buttonQuantityPlus);
		}

		plane_model.loadModel(gl.BuyPlaneIdx, false);
	}

	/// <summary>
	/// Registers this view's instance id with game_main_vc while it is active; OnDisable removes it
	/// again.
	/// </summary>
	void OnEnable() {
		g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 2);
	}

	void OnDisable() {
		g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
	}

	/// <summary>
	/// TotalPrice is (unit price + credit) × quantity. In purchase mode it is the cash cost. In
	/// lease mode it is shown as the monthly amount, while the cash cost is a 20% down payment per
	/// plane: a price of 50000 with 3 planes gives 10000 × 3 = 30000.
	/// </summary>
	void updateView() {
		textQuantityValue.text = gl.BuyPlaneNum.ToString();
		gl.BuyPlaneTotalPrice = (gl.BuyPlanePrice + gl.BuyPlaneCredit) * gl.BuyPlaneNum;
		gl.BuyPlaneTotalCredit = gl.BuyPlaneCredit * gl.BuyPlaneNum;

		if (gl.IsBuying) {
			textTotalCreditValue.text = string.Empty;
			textTotalCostValue.text = Currency.currencyDollorK(gl.BuyPlaneTotalPrice);
		}
		else {
			textTotalCreditValue.text = Currency.currencyDollorK(gl.BuyPlaneTotalPrice) + "/" + lang_mgr.getString("month");
			textTotalCostValue.text = Currency.currencyDollorK((int)(gl.PlaneInfo[gl.BuyPlaneIdx].price * 0.2f) * gl.BuyPlaneNum);
		}

		// Quantity is kept between 1 and Max_Order_Num by disabling the matching button at each
		// end.
		if (gl.BuyPlaneNum == 1) {
			SetGui.SetButtonDisable(buttonQuantityMinus);
		}
		else {
			SetGui.SetButtonEnable(buttonQuantityMinus);
		}

		if (gl.BuyPlaneNum >= Max_Order_Num) {
			SetGui.SetButtonDisable(buttonQuantityPlus);
		}
		else {
			SetGui.SetButtonEnable(buttonQuantityPlus);
		}

		// Uses integer division: price 120000 for 3 planes gives 360000 / 100000 + 1 = 4.
		urgent_credit = (gl.PlaneInfo[gl.BuyPlaneIdx].price * gl.BuyPlaneNum / 100000) + 1;
	}

	/// <summary>
	/// Sets order_type and the final total credit, then places the order at once; urgent 1 adds
	/// urgent_credit once to the whole order, not per plane.
	/// </summary>
	void requestOrderPlane(int urgent) {
		if (gl.IsBuying) {
			order_type = 0;
		}
		else {
			order_type = 1;
		}

		if (urgent == 1){
			order_type += 2;
			gl.BuyPlaneTotalCredit = (gl.BuyPlaneCredit * gl.BuyPlaneNum) + urgent_credit;
		}
		else{
			gl.BuyPlaneTotalCredit = gl.BuyPlaneCredit * gl.BuyPlaneNum;
		}

		// Cargo orders carry no seat layout: pitch and seat fields are zeroed and max_payload goes
		// into the first seat slot, which response copies to each plane.
		if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum == 0) {
			gl.BuyPlanePitch[0] = gl.BuyPlanePitch[1] = gl.BuyPlanePitch[2] = 0;
			gl.BuyPlaneSeat[0] = gl.BuyPlaneSeat[1] = gl.BuyPlaneSeat[2] = 0;
			gl.BuyPlaneSeatNum[0] = gl.PlaneInfo[gl.BuyPlaneIdx].max_payload;
			gl.BuyPlaneSeatNum[1] = gl.BuyPlaneSeatNum[2] = 0;
		}

		response(REQUEST.ORDER_PLANE);
	}

	public void MinusQuantity() {
		if (gl.TutorialOn) {
			return;
		}

		if (gl.BuyPlaneNum > 1) {
			gl.PlaySound_PlusMinus();
			gl.BuyPlaneNum--;
			updateView();
		}
	}

	public void PlusQuantity() {
		if (gl.TutorialOn) {
			return;
		}

		if (gl.BuyPlaneNum < Max_Order_Num) {
			gl.PlaySound_PlusMinus();
			if (gl.IsBuying) {
				gl.BuyPlaneNum += 1;
				updateView();
			}
			else {
				// Leased planes must stay below 30% of the fleet. With 20 planes the cap is 6.0;
				// holding 3 leases with quantity 2, one more gives 3 + 2 + 1 = 6, which is not
				// below 6, so message 104 is shown instead.
				float available_max = (float)gl.PlaneNum[0] * 0.3f;
				if (available_max <= lease_plane_num + gl.BuyPlaneNum + 1) {
					showMessageBox(2, 104);
				}
				else {
					gl.BuyPlaneNum += 1;
					updateView();
				}
			}
		}
	}

	/// <summary>
	/// Places a normal (non-urgent) order. The cash check uses the full total when buying and only
	/// the down payment when leasing. On a shortage, message 44 is shown and nothing is charged.
	/// </summary>
	public void OrderNormal() {
		if (gl.IsBuying) {
			if (gl.BuyPlaneTotalPrice > gl.CompanyCash[0]) {
				showMessageBox(2, 44);
			}
			else {
				gl.PlaySound_ClickButton();
				requestOrderPlane(0);

				// The tutorial step advances only after the order. response therefore runs with
				// the old TutorialIdx, which it reads to set order_status.
				if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.CONFIRM_BUY_PLANE) {
					gl.TutorialIdx++;
					SceneLoader.tutorialMgr.Next();
				}
			}
		}
		else {
			if ((int)(gl.PlaneInfo[gl.BuyPlaneIdx].price * 0.2f) * gl.BuyPlaneNum > gl.CompanyCash[0]) {
				showMessageBox(2, 44);
			}
			else {
				gl.PlaySound_ClickButton();
				requestOrderPlane(0);
			}
		}
	}

	/// <summary>
	/// Reopens the previous step: the upgrade screen when buying, the seat configuration screen
	/// when leasing.
	/// </summary>
	public void Back() {
		gl.PlaySound_BackButton();
		if (gl.IsBuying) {
			Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/UpgradePlaneVC"));
		}
		else {
			Instantiate(Resources.Load<GameObject>("SubView/BuyPlane/SeatConfigurationVC"));
		}

		closeSelf();
	}

	public void Close() {
		if (gl.TutorialOn) {
			return;
		}

		gl.PlaySound_ClosingPage();
		// Shows order_plane_vc again before this view is destroyed.
		g.order_plane_vc.gameObject.SetActive(true);
		closeSelf();
	}

	/// <summary>
	/// Restores BuyPlaneTotalCredit to the single-unit BuyPlaneCredit before destroying this
	/// object.
	/// </summary>
	void closeSelf() {
		gl.BuyPlaneTotalCredit = gl.BuyPlaneCredit;
		Destroy(gameObject);
	}

	/// <summary>
	/// Stores the ordered seat layout per model and class under keys such as SeatNum_5_E,
	/// SeatPitch_5_B and SeatClassify_5_F; cargo models (classnum 0) save nothing.
	/// </summary>
	void saveBuyPlaneSeatSetting() {
		string[] seat_class = { "E", "B", "F" };

		if (gl.PlaneInfo[gl.BuyPlaneIdx].classnum > 0) {

			for (var i = 0; i < 3 ; i++) {
				string key_seat_num = string.Format("SeatNum_{0}_{1}", gl.BuyPlaneIdx, seat_class[i]);
				string key_seat_pitch = string.Format("SeatPitch_{0}_{1}", gl.BuyPlaneIdx, seat_class[i]);
				string key_seat_classify = string.Format("SeatClassify_{0}_{1}", gl.BuyPlaneIdx, seat_class[i]);

				PlayerPrefs.SetInt(key_seat_num, gl.BuyPlaneSeatNum[i]);
				PlayerPrefs.SetInt(key_seat_pitch, gl.BuyPlanePitch[i]);
				PlayerPrefs.SetInt(key_seat_classify, gl.BuyPlaneSeat[i]);
			}
		}
	}

	void response(REQUEST request_idx) {
		switch (request_idx) {
			case REQUEST.ORDER_PLANE:
				// Normal orders show message 25, except during the tutorial; urgent orders show
				// message 55 with the model name.
				if (order_type / 2 == 0) {
					if (!gl.TutorialOn) {
						showMessageBox(1, 25);
					}
				}
				else {
					showMessageBox(1, 55, gl.PlaneInfo[gl.BuyPlaneIdx].name, false);
				}

				// 운임 차감, 항공기 대수 증가
				if (gl.IsBuying) {
					// The amount charged is also added to buyplane_exp; leasing charges 20% of the
					// list price per plane, truncated to int.
					gl.CompanyCash[0] -= (gl.BuyPlanePrice + gl.BuyPlaneCredit) * gl.BuyPlaneNum;
					gl.User[0].buyplane_exp += (gl.BuyPlanePrice + gl.BuyPlaneCredit) * gl.BuyPlaneNum;
				}
				else {
					gl.CompanyCash[0] -= (int)(gl.PlaneInfo[gl.BuyPlaneIdx].price * 0.2f) * gl.BuyPlaneNum;
					gl.User[0].buyplane_exp += (int)(gl.PlaneInfo[gl.BuyPlaneIdx].price * 0.2f) * gl.BuyPlaneNum;
				}

				// 항공기 대수 증가
				for (int i = 0; i < gl.BuyPlaneNum; i++) {
					// 항공기 번호 할당
					if (gl.PlaneNum[0] == 0) {
						// Ids are sequential: the first plane gets 1 and each later one the
						// previous slot's idx + 1. PlaneArrayIndex maps that id back to the slot.
						gl.Plane[0, gl.PlaneNum[0]].idx = 1;
					}
					else {
						gl.Plane[0, gl.PlaneNum[0]].idx = gl.Plane[0, gl.PlaneNum[0] - 1].idx + 1;
					}

					gl.Plane[0, gl.PlaneNum[0]].model = gl.BuyPlaneIdx;
					gl.Plane[0, gl.PlaneNum[0]].route_idx = -1;
					gl.Plane[0, gl.PlaneNum[0]].satisfaction = (int)gl.BuyPlaneSatisfaction;

					if (gl.IsBuying) {
						gl.Plane[0, gl.PlaneNum[0]].value = gl.BuyPlanePrice + gl.BuyPlaneCredit;
						gl.Plane[0, gl.PlaneNum[0]].sell_price = 0;
					}
					else {
						// Leased planes get value 0, which is how lease counts are taken
						// elsewhere; their sell_price holds BuyPlanePrice instead.
						gl.Plane[0, gl.PlaneNum[0]].value = 0;
						gl.Plane[0, gl.PlaneNum[0]].sell_price = gl.BuyPlanePrice;
					}

					gl.Plane[0, gl.PlaneNum[0]].lifetime_left = 2400;

					for (int j = 0; j < 3; j++) {
						gl.Plane[0, gl.PlaneNum[0]].seat_num[j] = gl.BuyPlaneSeatNum[j];
						gl.Plane[0, gl.PlaneNum[0]].seat_pitch[j] = gl.BuyPlanePitch[j];
						gl.Plane[0, gl.PlaneNum[0]].seat_classify[j] = gl.BuyPlaneSeat[j];
					}

					gl.Plane[0, gl.PlaneNum[0]].engine = gl.BuyPlaneEngine;
					gl.Plane[0, gl.PlaneNum[0]].coating = gl.BuyPlaneCoating;
					gl.Plane[0, gl.PlaneNum[0]].flight_range = gl.PlaneInfo[gl.Plane[0, gl.PlaneNum[0]].model].flight_range;
					gl.Plane[0, gl.PlaneNum[0]].fuel_efficiency = gl.PlaneInfo[gl.Plane[0, gl.PlaneNum[0]].model].fuel_efficiency;
					gl.Plane[0, gl.PlaneNum[0]].speed = gl.PlaneInfo[gl.Plane[0, gl.PlaneNum[0]].model].speed;

					// Each upgrade adds 10% of the model's base figure, so bonuses stack
					// additively: range 8000 with engine 3 and coating 1 becomes 8000 + 800 + 800
					// = 9600.
					if (gl.Plane[0, gl.PlaneNum[0]].engine == 1) {
						gl.Plane[0, gl.PlaneNum[0]].flight_range += (int)((float)gl.PlaneInfo[gl.Plane[0, gl.PlaneNum[0]].model].flight_range * 0.1f);
						gl.Plane[0, gl.PlaneNum[0]].fuel_efficiency += gl.PlaneInfo[gl.Plane[0, gl.PlaneNum[0]].model].fuel_efficiency * 0.1f;
					}
					else if (gl.Plane[0, gl.PlaneNum[0]].engine == 2) {
						gl.Plane[0, gl.PlaneNum[0]].speed += gl.PlaneInfo[gl.Plane[0, gl.PlaneNum[0]].model].speed * 0.1f;
					}
					else if (gl.Plane[0, gl.PlaneNum[0]].engine == 3) {
						gl.Plane[0, gl.PlaneNum[0]].flight_range += (int)((float)gl.PlaneInfo[gl.Plane[0, gl.PlaneNum[0]].model].flight_range * 0.1f);
						gl.Plane[0, gl.PlaneNum[0]].fuel_efficiency += gl.PlaneInfo[gl.Plane[0, gl.PlaneNum[0]].model].fuel_efficiency * 0.1f;
						gl.Plane[0, gl.PlaneNum[0]].speed += gl.PlaneInfo[gl.Plane[0, gl.PlaneNum[0]].model].speed * 0.1f;
					}

					if (gl.Plane[0, gl.PlaneNum[0]].coating == 1) {
						gl.Plane[0, gl.PlaneNum[0]].flight_range += (int)((float)gl.PlaneInfo[gl.Plane[0, gl.PlaneNum[0]].model].flight_range * 0.1f);
						gl.Plane[0, gl.PlaneNum[0]].fuel_efficiency += gl.PlaneInfo[gl.Plane[0, gl.PlaneNum[0]].model].fuel_efficiency * 0.1f;
					}

					gl.Plane[0, gl.PlaneNum[0]].renovated_turn = 0;
					// Normal orders get order_status 3, except at the tutorial's CONFIRM_BUY_PLANE
					// step; urgent orders get 0.
					if (order_type / 2 == 0) {
						if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.CONFIRM_BUY_PLANE) {
							gl.Plane[0, gl.PlaneNum[0]].order_status = 0;
						}
						else {
							gl.Plane[0, gl.PlaneNum[0]].order_status = 3;
						}
					}
					else {
						gl.Plane[0, gl.PlaneNum[0]].order_status = 0;
					}
					gl.PlaneArrayIndex[0][gl.Plane[0, gl.PlaneNum[0]].idx] = gl.PlaneNum[0];
					gl.PlaneNum[0]++;
				}

				saveBuyPlaneSeatSetting();

				// After saving, pitches reset to 120% of each class minimum, truncated: a minimum
				// of 30 becomes 36.
				for (int i = 0; i < 3; i++) {
					gl.BuyPlanePitch[i] = (int)(gl.MinSeatPitch[i] * 1.2f);
				}

				UpdateMoneyView();
				g.game_main_vc.updateValueText();
				// This view is destroyed and the order view closed; during new-route setup,
				// make_route_vc refreshes its available planes if it exists.
				closeSelf();
				g.order_plane_vc.closeSelf();

				if (gl.IsNewRoute && g.make_route_vc != null) {
					g.make_route_vc.GetAvailablePlanes();
					g.make_route_vc.UpdateView();
				}
				break;
		}
	}

	enum REQUEST {
		ORDER_PLANE
	};
}
