/*
 * A dialog for choosing satisfaction and lifetime ranges that select which planes get renovated.
 * It shows the matching plane count and total cost. The ranges live in Global fields. Two
 * double-handled sliders and eight plus/minus buttons both edit them, and each edit is mirrored to
 * the other control before updateView redraws the labels, sets which buttons are enabled and
 * recounts the planes. Lifetime is stored in steps of 10 but displayed divided by 10, so 2200
 * shows as 220. OK hands control to the plane list detail view.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class SetRenovation : BaseObject
{
	private Lang lang_mgr = null;
	
	public RectTransform frame = null;
	public Text textTitle = null;
	public Text TextSetSatisfactionText = null;
	public DoubleHandlesSlider doubleHandlesSliderSatisfaction = null;
	public Text TextSetLifeTimeText = null;
	public DoubleHandlesSlider doubleHandlesSliderLifetime = null;
	public Text textMessageBottom = null;
	public Text textTotalPlaneText = null, textTotalPlane = null, textTotalCostText = null, textTotalCost = null;
	public Button[] buttonPlusMinus = new Button[8];
	public Text[] textMinMax = new Text[4];
	public Button buttonCancel = null, buttonOK = null;
	
	private int font_size;

	private const int ASCII_FONT_SIZE = 30;
	private const int UNICODE_FONT_SIZE = 25;
	private const int MIN_SATISFATION = 0;
	private const int MAX_SATISFATION = 80;
	private const int MIN_LIFETIME = 10;
	private const int MAX_LIFETIME = 2200;

	private void Start()
	{
		lang_mgr = new Lang("language", "planelist_"+gl.Language);
		font_size = UNICODE_FONT_SIZE;
		// Languages 0, 2 and 3 use the larger font size; every other language uses 25.
		if(gl.Language == 0 || gl.Language == 2 || gl.Language == 3){
			font_size = ASCII_FONT_SIZE;
		}

		textTitle.text = lang_mgr.getString ("set_renovation");
		
		TextSetSatisfactionText.text = lang_mgr.getString ("set_standard_satisfaction");
		TextSetSatisfactionText.fontSize = font_size;
		TextSetLifeTimeText.text = string.Format("{0} ({1})", lang_mgr.getString ("set_standard_life"), lang_mgr.getString ("month"));
		TextSetLifeTimeText.fontSize = font_size;
		textMessageBottom.text = lang_mgr.getString ("renovation_will_be_started");
		textMessageBottom.fontSize = font_size;
		
		textTotalPlaneText.text = lang_mgr.getString ("plane_num");
		textTotalCostText.text = lang_mgr.getString ("total_price");
		
		((buttonCancel.transform.Find ("Text")).GetComponent<Text> ()).text = lang_mgr.getString("cancel");
		((buttonOK.transform.Find ("Text")).GetComponent<Text> ()).text = lang_mgr.getString("ok");
		
		// The ranges are reset to their full defaults each time the dialog opens, so earlier
		// choices are not kept.
		gl.SetRenovationMinSatisfaction = 0;
		gl.SetRenovationMaxSatisfaction = 80;
		gl.SetRenovationMinLifetime = 10;
		gl.SetRenovationMaxLifetime = 2200;
		
		doubleHandlesSliderSatisfaction.MinValue = gl.SetRenovationMinSatisfaction;
		doubleHandlesSliderSatisfaction.MaxValue = gl.SetRenovationMaxSatisfaction;
		// The lifetime slider works in tenths, so 10–2200 becomes 1–220.
		doubleHandlesSliderLifetime.MinValue = gl.SetRenovationMinLifetime/10;
		doubleHandlesSliderLifetime.MaxValue = gl.SetRenovationMaxLifetime/10;

		updateView ();
	}

	void updateView()
	{
		// Buttons 0/1 lower or raise the minimum satisfaction. At the lower bound only button 0 is
		// disabled, and at the upper bound only button 1; the other keeps its current state.
		if(gl.SetRenovationMinSatisfaction == 0){
			SetGui.SetButtonDisable(buttonPlusMinus[0]);
		}else if(gl.SetRenovationMinSatisfaction == gl.SetRenovationMaxSatisfaction-1){
			SetGui.SetButtonDisable(buttonPlusMinus[1]);
		}else{
			SetGui.SetButtonEnable (buttonPlusMinus [0]);
			SetGui.SetButtonEnable (buttonPlusMinus [1]);
		}
		textMinMax[0].text = gl.SetRenovationMinSatisfaction+"%";
		
		// Buttons 2/3 lower or raise the maximum. The maximum must stay at least one above the
		// minimum and at most 80.
		if(gl.SetRenovationMaxSatisfaction <= gl.SetRenovationMinSatisfaction+1){
			SetGui.SetButtonDisable(buttonPlusMinus[2]);
		}else if(gl.SetRenovationMaxSatisfaction >= 80){
			SetGui.SetButtonDisable(buttonPlusMinus[3]);
		}else{
			SetGui.SetButtonEnable (buttonPlusMinus [2]);
			SetGui.SetButtonEnable (buttonPlusMinus [3]);
		}
		textMinMax[1].text = gl.SetRenovationMaxSatisfaction+"%";
		
		// Buttons 4–7 do the same for lifetime, in steps of 10 with a floor of 10 and a ceiling of
		// 2200.
		if(gl.SetRenovationMinLifetime == 10){
			SetGui.SetButtonDisable(buttonPlusMinus[4]);
		}else if(gl.SetRenovationMinLifetime == gl.SetRenovationMaxLifetime-10){
			SetGui.SetButtonDisable(buttonPlusMinus[5]);
		}else{
			SetGui.SetButtonEnable (buttonPlusMinus [4]);
			SetGui.SetButtonEnable (buttonPlusMinus [5]);
		}
		textMinMax[2].text = string.Format("{0}", gl.SetRenovationMinLifetime/10);
		
		if(gl.SetRenovationMaxLifetime <= gl.SetRenovationMinLifetime+10){
			SetGui.SetButtonDisable(buttonPlusMinus[6]);
		}else if(gl.SetRenovationMaxLifetime >= 2200){
			SetGui.SetButtonDisable(buttonPlusMinus[7]);
		}else{
			SetGui.SetButtonEnable (buttonPlusMinus [6]);
			SetGui.SetButtonEnable (buttonPlusMinus [7]);
		}
		textMinMax[3].text = string.Format("{0}", gl.SetRenovationMaxLifetime/10);

		int totalPlane = 0;
		int totalCost = 0;
		// A plane is counted only if it has order_status 0 and passes checkRenovationPlane. When
		// SelectedModelIndex is not -1, it must also be of that model.
		for(int i=0; i<gl.PlaneNum[gl.CompanyIndex]; i++){
			if(gl.SelectedModelIndex == -1){
				if(gl.Plane [gl.CompanyIndex, i].order_status == 0 && gl.checkRenovationPlane(i)){
					totalPlane++;
					totalCost += CalcPlanePriceSatisfaction (i);
				}
			}else{
				if(gl.Plane [gl.CompanyIndex, i].model == gl.SelectedModelIndex && gl.Plane [gl.CompanyIndex, i].order_status == 0 && gl.checkRenovationPlane(i)){
					totalPlane++;
					totalCost += CalcPlanePriceSatisfaction (i);
				}
			}
		}
		textTotalPlane.text = string.Format("{0}", totalPlane);
		textTotalCost.text = string.Format("${0} K", Currency.currency(totalCost));
	}

	/// <summary>
	/// Prices one plane's renovation. The base is 10% of the model price minus its max payload.
	/// Seat and extra-feature costs are added for the three cabin classes, and the total is cut to
	/// 40% when more than 1800 lifetime remains.
	/// </summary>
	int CalcPlanePriceSatisfaction(int plane_idx)
	{
		int temp_value = 0;
		float[,] seat_price_per_idx = new float[,] {//dir (y) / reclining(n) / seat_front(x) / seat_back(-x)
			{1.0f,0.3f, 1.6f, 2.4f},	//economy
			{1.4f,0.3f, 2.4f, 2.4f},	//business
			{1.8f,0.3f, 3.6f, 2.4f}		//first
		};
		
		////////////////////////////////////////////
		int[] seat_num_temp = new int[3];
		int[] seat_pitch_temp = new int[3];
		int[] seat_classify_temp = new int[3];
		int[,] each_classify = new int[3, 4];
		float[] seat_ratio_temp = new float[3];
		
		for (int i=0; i<3; i++) {
			seat_num_temp[i] = gl.Plane[gl.CompanyIndex, plane_idx].seat_num[i];
			seat_pitch_temp[i] = gl.Plane[gl.CompanyIndex, plane_idx].seat_pitch [i];
		}
		for (int i=0; i<3; i++) {
			// seat_classify packs a grade in its low three bits and four feature flags above them.
			// For example, 90 (64+16+8+2) gives grade 2 and flags [1,1,0,1] for indices 0–3. Index
			// 3 takes everything from 64 up, so it can exceed 1.
			seat_classify_temp [i] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify [i] % 8;
			each_classify [i, 3] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify [i] / 64;
			each_classify [i, 2] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify [i] % 64 / 32;
			each_classify [i, 1] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify [i] % 64 % 32 / 16;
			each_classify [i, 0] = gl.Plane[gl.CompanyIndex, plane_idx].seat_classify [i] % 64 % 32 % 16 / 8;
		}
		for (int i=0; i<3; i++) {
			seat_ratio_temp [i] = (seat_num_temp [i] * gl.SeatRatio [i] * ((float)seat_pitch_temp [i]/(float)gl.MinSeatPitch [i])) / gl.PlaneInfo [gl.Plane [gl.CompanyIndex, plane_idx].model].max_payload;
		}
		if (gl.PlaneInfo [gl.Plane [gl.CompanyIndex, plane_idx].model].classnum == 1) {
			seat_ratio_temp [0] = 1.0f;
			seat_ratio_temp [1] = seat_ratio_temp [2] = 0.0f;
		}else if (gl.PlaneInfo [gl.Plane [gl.CompanyIndex, plane_idx].model].classnum == 2) {
			seat_ratio_temp [2] = 0.0f;
		}
		////////////////////////////////////////////
		
		temp_value = (int)((float)gl.PlaneInfo [gl.Plane [gl.CompanyIndex, plane_idx].model].price*0.1f)-gl.PlaneInfo [gl.Plane [gl.CompanyIndex, plane_idx].model].max_payload;
		for(int i=0; i<3; i++){	//좌석가격
			// The grade raises the seat price by 40% per step. For example, grade 2 multiplies it
			// by 1.8.
			temp_value += (int)((float)seat_num_temp[i]*(float)gl.SeatPrice[i]*(1+(float)seat_classify_temp[i]*0.4f));
		}
		for(int i=0; i<3; i++){	//좌석 부가 등급
			for(int j=0; j<4; j++){
				// Each set flag adds the seat count times that class's table price for the flag.
				temp_value += (int)((float)gl.Plane [gl.CompanyIndex, plane_idx].seat_num [i]*each_classify[i,j]*seat_price_per_idx[i,j]);
			}
		}
		if(gl.Plane[gl.CompanyIndex,plane_idx].lifetime_left > 1800){
			// For example, 10000 becomes 4000. Planes with 1800 or less lifetime left pay full
			// price.
			temp_value = (int)(temp_value*0.4f);
		}
		
		return temp_value;
	}

	/// <summary>
	/// Slider 0 is satisfaction; any other index is lifetime. Slider values are truncated to int,
	/// and lifetime is multiplied back by 10, so 35 becomes 350.
	/// </summary>
	public void updateDoubleHandlesSlider(int slider_idx)
	{
		if (slider_idx == 0) {// satisfaction
			gl.SetRenovationMinSatisfaction = (int)doubleHandlesSliderSatisfaction.MinValue;
			gl.SetRenovationMaxSatisfaction = (int)doubleHandlesSliderSatisfaction.MaxValue;
			textMinMax [0].text = gl.SetRenovationMinSatisfaction + "%";
			textMinMax [1].text = gl.SetRenovationMaxSatisfaction + "%";
		}else {//life_time
			gl.SetRenovationMinLifetime = (int)doubleHandlesSliderLifetime.MinValue * 10;
			gl.SetRenovationMaxLifetime = (int)doubleHandlesSliderLifetime.MaxValue * 10;
			textMinMax [2].text = (gl.SetRenovationMinLifetime / 10).ToString ();
			textMinMax [3].text = (gl.SetRenovationMaxLifetime / 10).ToString ();
		}
		updateView ();
	}

	/// <summary>
	/// Each button moves one bound by 1 (satisfaction) or 10 (lifetime) and copies the new value to
	/// its slider. The guards keep the minimum below the maximum by at least one step. For example,
	/// with min 79 and max 80, button 1 does nothing.
	/// </summary>
	public void OnPlusMinusRepeat(int btn_idx)
	{
		gl.PlaySound_PlusMinus ();
		if (btn_idx == 0) {
			if (gl.SetRenovationMinSatisfaction > 0) {
				gl.SetRenovationMinSatisfaction--;
				doubleHandlesSliderSatisfaction.MinValue = gl.SetRenovationMinSatisfaction;
			}
		} else if (btn_idx == 1) {
			if (gl.SetRenovationMinSatisfaction < gl.SetRenovationMaxSatisfaction - 1) {
				gl.SetRenovationMinSatisfaction++;
				doubleHandlesSliderSatisfaction.MinValue = gl.SetRenovationMinSatisfaction;
			}
		} else if (btn_idx == 2) {
			if (gl.SetRenovationMaxSatisfaction > gl.SetRenovationMinSatisfaction + 1) {
				gl.SetRenovationMaxSatisfaction--;
				doubleHandlesSliderSatisfaction.MaxValue = gl.SetRenovationMaxSatisfaction;
			}
		} else if (btn_idx == 3) {
			if (gl.SetRenovationMaxSatisfaction < 80) {
				gl.SetRenovationMaxSatisfaction++;
				doubleHandlesSliderSatisfaction.MaxValue = gl.SetRenovationMaxSatisfaction;
			}
		}else if (btn_idx == 4) {
			if (gl.SetRenovationMinLifetime > 10) {
				gl.SetRenovationMinLifetime -= 10;
				doubleHandlesSliderLifetime.MinValue = gl.SetRenovationMinLifetime/10;
			}
		} else if (btn_idx == 5) {
			if (gl.SetRenovationMinLifetime < gl.SetRenovationMaxLifetime - 10) {
				gl.SetRenovationMinLifetime += 10;
				doubleHandlesSliderLifetime.MinValue = gl.SetRenovationMinLifetime/10;
			}
		} else if (btn_idx == 6) {
			if (gl.SetRenovationMaxLifetime > gl.SetRenovationMinLifetime + 10) {
				gl.SetRenovationMaxLifetime -= 10;
				doubleHandlesSliderLifetime.MaxValue = gl.SetRenovationMaxLifetime/10;
			}
		} else if (btn_idx == 7) {
			if (gl.SetRenovationMaxLifetime < 2200) {
				gl.SetRenovationMaxLifetime += 10;
				doubleHandlesSliderLifetime.MaxValue = gl.SetRenovationMaxLifetime/10;
			}
		}
		updateView ();
	}

	//cancel button
	public void Cancel()
	{
		gl.PlaySound_ClickButton();
		Destroy(gameObject);
	}

	//ok button
	public void OK()
	{
		// Nothing happens, and the dialog stays open, if no plane list detail view is registered.
		if (g.plane_list_detail_vc != null) {
			g.plane_list_detail_vc.OKFromSetRenovation();
			Destroy(gameObject);
		}
	}

}
