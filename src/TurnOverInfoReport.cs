/*
 * Compares player 0's company figures before and after a turn (cash, company value, profit,
 * passengers and cargo), and also shows the route count and service level. Start fills the
 * localized labels and then calls updateView. updateView writes the previous values, copies each
 * metric into a two-slot array of animated value and target, and starts DOTween tweens whose
 * OnUpdate callbacks reformat the matching Text from slot 0. Change figures tween from 0 to the
 * difference, and an arrow sprite and a text colour mark the sign of each difference.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Etc.Classes.Lang;

public class TurnOverInfoReport : MonoBehaviour {

	public Text textTitle;
	public Text textCompanyCashText;
	public Text textCompanyCash;
	public Text textCompanyCashChange;
	public Text textCompanyValueText;
	public Text textCompanyValue;
	public Text textCompanyValueChange;
	public Text textProfitText;
	public Text textProfit;
	public Text textProfitChange;
	public Text textRouteNumText;
	public Text textRouteNum;
	public Text textPassengerNumText;
	public Text textPassengerNum;
	public Text textPassengerNumChange;
	public Text textCargoTonText;
	public Text textCargoTon;
	public Text textCargoTonChange;
	public Text textServiceLevelText;
	public Text textServiceLevel;

	public Image imageCompanyCashChange;
	public Image imageCompanyValueChange;
	public Image imageProfitChange;
	public Image imagePassengerNumChange;
	public Image imageCargoTonChange;

	public Button buttonNext;
	/// <summary>
	/// Indexed by the sign of a change: 0 for none, 1 for a fall and 2 for a rise, so it needs at
	/// least three entries.
	/// </summary>
	public Sprite[] spriteChange;

	/// <summary>
	/// Each metric array holds the value being animated in slot 0 and the tween target in slot 1;
	/// the lambdas in updateView write slot 0 and the update methods read it.
	/// </summary>
	long[] company_cash;
	long[] company_cash_change;
	long[] company_value;
	long[] company_value_change;
	int[] profit;
	int[] profit_change;
	int[] passenger_num;
	int[] passenger_num_change;
	int[] cargo_ton;
	int[] cargo_ton_change;

	/// <summary>
	/// Duration in seconds shared by every tween, so all figures finish counting at the same
	/// moment.
	/// </summary>
	const float Change_Time = 0.6f;

	void Start() {
		// The string table name is built from the current language, so the labels follow
		// g.gl.Language as it is when the view starts.
		var lang = new Lang("language", "turnoverinfo_" + g.gl.Language.ToString());

		textTitle.text = lang.getString("title");
		textCompanyCashText.text = lang.getString("cash");
		textCompanyValueText.text = lang.getString("value");
		textProfitText.text = lang.getString("profit");
		textPassengerNumText.text = lang.getString("passenger");
		textCargoTonText.text = lang.getString("cargo");
		textRouteNumText.text = lang.getString("route_num");
		textServiceLevelText.text = lang.getString("service");

		buttonNext.GetComponentInChildren<Text>().text = lang.getString("next");

		updateView();
	}

	void updateView() {
		// Previous values are written first so the texts show the starting figures before the
		// first tween update; profit, passengers and cargo read history slot 1 as previous and
		// slot 0 as current.
		textCompanyCash.text = Currency.currencyLDollor(g.gl.CompanyCashPre[0]);
		textCompanyValue.text = Currency.currencyLDollor(g.gl.CompanyValuePre[0]);
		textProfit.text = Currency.currencyDollorK(g.gl.UserHistory[0, History.CompanyProfit, 1]);
		textRouteNum.text = Currency.currency(g.gl.RouteNum[0]);
		textPassengerNum.text = Currency.currency(g.gl.UserHistory[0, History.PassengerNum, 1]);
		textCargoTon.text = Currency.currency(g.gl.UserHistory[0, History.CargoTon, 1]) + "t";

		// Change texts start empty and only a running tween fills them, so a metric with zero
		// change keeps an empty change text.
		textCompanyCashChange.text = string.Empty;
		textCompanyValueChange.text = string.Empty;
		textProfitChange.text = string.Empty;
		textPassengerNumChange.text = string.Empty;
		textCargoTonChange.text = string.Empty;

		company_cash = new long[] {g.gl.CompanyCashPre[0], g.gl.CompanyCash[0]};
		// Example: CompanyCashPre 1,000,000 and CompanyCash 1,200,000 give the change array {0,
		// 200000}, which counts up from 0 to 200,000 in green.
		company_cash_change = new long[] {0, g.gl.CompanyCash[0] - g.gl.CompanyCashPre[0]};
		company_value = new long[] {g.gl.CompanyValuePre[0], g.gl.CompanyValue[0]};
		company_value_change = new long[] {0, g.gl.CompanyValue[0] - g.gl.CompanyValuePre[0]};
		profit = new int[] {g.gl.UserHistory[0,History.CompanyProfit,1], g.gl.UserHistory[0,History.CompanyProfit,0]};
		profit_change = new int[] {0, g.gl.UserHistory[0,History.CompanyProfit,0] - g.gl.UserHistory[0,History.CompanyProfit,1]};
		passenger_num = new int[] {g.gl.UserHistory[0,History.PassengerNum,1], g.gl.UserHistory[0,History.PassengerNum,0]};
		passenger_num_change = new int[] {0, g.gl.UserHistory[0,History.PassengerNum,0] - g.gl.UserHistory[0,History.PassengerNum,1]};
		cargo_ton = new int[] {g.gl.UserHistory[0,History.CargoTon,1], g.gl.UserHistory[0,History.CargoTon,0]};
		cargo_ton_change = new int[] {0, g.gl.UserHistory[0,History.CargoTon,0] - g.gl.UserHistory[0,History.CargoTon,1]};

		// The getter and setter point at slot 0, so DOTween moves that slot toward slot 1, and the
		// OnUpdate callback redraws the text at each step.
		DOTween.To(()=>company_cash[0], x => company_cash[0] = x, company_cash[1], Change_Time).OnUpdate(updateCompanyCash);
		// No change tween is started for a zero difference, which leaves its text empty as set
		// above.
		if (company_cash_change[1] != 0){
			DOTween.To(()=>company_cash_change[0], x => company_cash_change[0] = x, company_cash_change[1], Change_Time).OnUpdate(updateCompanyCashChange);
		}

		DOTween.To(()=>company_value[0], x => company_value[0] = x, company_value[1], Change_Time).OnUpdate(updateCompanyValue);
		if (company_value_change[1] != 0){
			DOTween.To(()=>company_value_change[0], x => company_value_change[0] = x, company_value_change[1], Change_Time).OnUpdate(updateCompanyValueChange);
		}

		DOTween.To(()=>profit[0], x => profit[0] = x, profit[1], Change_Time).OnUpdate(updateProfit);
		if (profit_change[1] != 0){
			DOTween.To(()=>profit_change[0], x => profit_change[0] = x, profit_change[1], Change_Time).OnUpdate(updateProfitChange);
		}

		DOTween.To(()=>passenger_num[0], x => passenger_num[0] = x, passenger_num[1], Change_Time).OnUpdate(updatePassengerNum);
		if (passenger_num_change[1] != 0){
			DOTween.To(()=>passenger_num_change[0], x => passenger_num_change[0] = x, passenger_num_change[1], Change_Time).OnUpdate(updatePassengerNumChange);
		}

		DOTween.To(()=>cargo_ton[0], x => cargo_ton[0] = x, cargo_ton[1], Change_Time).OnUpdate(updateCargoTon);
		if (cargo_ton_change[1] != 0){
			DOTween.To(()=>cargo_ton_change[0], x => cargo_ton_change[0] = x, cargo_ton_change[1], Change_Time).OnUpdate(updateCargoTonChange);
		}
		
		// A rise picks sprite 2 and green text, and a fall picks sprite 1 and red text; on zero
		// only the neutral sprite is set and the text colour is left as it was.
		if (company_cash_change[1] > 0){
			imageCompanyCashChange.sprite = spriteChange[2];
			textCompanyCashChange.color = ImageColor._Green;
		} else if (company_cash_change[1] < 0) {
			imageCompanyCashChange.sprite = spriteChange[1];
			textCompanyCashChange.color = ImageColor._Red;
		} else {
			imageCompanyCashChange.sprite = spriteChange[0];
		}

		if (company_value_change[1] > 0){
			imageCompanyValueChange.sprite = spriteChange[2];
			textCompanyValueChange.color = ImageColor._Green;
		} else if (company_value_change[1] < 0) {
			imageCompanyValueChange.sprite = spriteChange[1];
			textCompanyValueChange.color = ImageColor._Red;
		} else {
			imageCompanyValueChange.sprite = spriteChange[0];
		}

		if (profit_change[1] > 0){
			imageProfitChange.sprite = spriteChange[2];
			textProfitChange.color = ImageColor._Green;
		} else if (profit_change[1] < 0) {
			imageProfitChange.sprite = spriteChange[1];
			textProfitChange.color = ImageColor._Red;
		} else {
			imageProfitChange.sprite = spriteChange[0];
		}

		if (passenger_num_change[1] > 0){
			imagePassengerNumChange.sprite = spriteChange[2];
			textPassengerNumChange.color = ImageColor._Green;
		} else if (passenger_num_change[1] < 0) {
			imagePassengerNumChange.sprite = spriteChange[1];
			textPassengerNumChange.color = ImageColor._Red;
		} else {
			imagePassengerNumChange.sprite = spriteChange[0];
		}

		if (cargo_ton_change[1] > 0){
			imageCargoTonChange.sprite = spriteChange[2];
			textCargoTonChange.color = ImageColor._Green;
		} else if (cargo_ton_change[1] < 0) {
			imageCargoTonChange.sprite = spriteChange[1];
			textCargoTonChange.color = ImageColor._Red;
		} else {
			imageCargoTonChange.sprite = spriteChange[0];
		}

		int value = 0;
		for (int j=0; j<Global.CityNum; j++){
			if (g.gl.UserCity[0,j].invest_level > 0){
				value += g.gl.UserCity[0,j].invest_cost;
			}
		}
	    // Formats with two decimals, so 3.14159 shows as 3.14.
	    textServiceLevel.text = String.Format("{0:0.00}", g.gl.ServiceLevel[0]);
		
	}

	/// <summary>
	/// Called on each update of the cash tween; it formats the current animated value, not the
	/// target.
	/// </summary>
	void updateCompanyCash(){
		textCompanyCash.text = Currency.currencyLDollor(company_cash[0]);
	}

	/// <summary>
	/// Change figures use Currency.currency rather than the formatter used for the matching total.
	/// </summary>
	void updateCompanyCashChange(){
		textCompanyCashChange.text = Currency.currency(company_cash_change[0]);
	}

	void updateCompanyValue(){
		textCompanyValue.text = Currency.currencyLDollor(company_value[0]);
	}

	void updateCompanyValueChange(){
		textCompanyValueChange.text = Currency.currency(company_value_change[0]);
	}

	void updateProfit(){
		textProfit.text = Currency.currencyDollorK(profit[0]);
	}

	void updateProfitChange(){
		textProfitChange.text = Currency.currency(profit_change[0]);
	}

	void updatePassengerNum(){
		textPassengerNum.text = Currency.currency(passenger_num[0]);
	}

	void updatePassengerNumChange(){
		textPassengerNumChange.text = Currency.currency(passenger_num_change[0]);
	}

	void updateCargoTon(){
		// Appends the t suffix to the tonnage, matching the initial text set in updateView.
		textCargoTon.text = Currency.currency(cargo_ton[0]) + "t";
	}

	void updateCargoTonChange(){
		textCargoTonChange.text = Currency.currency(cargo_ton_change[0]);
	}
}
