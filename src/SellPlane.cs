/*
 * A dialog for selling planes at 60% of their value. The other 40% is booked as an asset sales
 * loss. The player can sell just the selected plane, or turn on an option that also sells every
 * idle plane whose remaining lifetime is no longer than the selected one's. After a sale, planes
 * are removed from the arrays, the order numbers are compacted and the money views are refreshed.
 * A delayed message then closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class SellPlane : BaseObject
{
	enum REQUEST{
		SELL_PLANE_INSTANT, //즉시매각
	};

	private Lang lang_mgr = null;

	public GameObject sell_now_option_vc = null;
	public Sprite[] spriteCheck;
	public Image imageOption;

	public Text textTitle = null;
	public Text textMessage = null;

	public Text textSellNowText = null, textSellNowValueText = null, textSellNowCost= null, textSellNowMessage= null, textSellNowOption= null;

	public Button buttonSellNow = null;

	private int font_size;

	/// <summary>
	/// 0 means sell only the selected plane, 1 means sell in bulk. SellNowOptionSelect toggles
	/// between them.
	/// </summary>
	private int option = 0;
	
	private const int ASCII_FONT_SIZE = 30;
	private const int UNICODE_FONT_SIZE = 25;

	private void Start()
	{
		lang_mgr = new Lang("language", "planelist_"+gl.Language);

		textTitle.text = lang_mgr.getString ("sell_plane");
		textMessage.text = lang_mgr.getString ("please_select");

		textSellNowText.text = lang_mgr.getString ("sell_now");
		textSellNowValueText.text = lang_mgr.getString ("sell_now_value");
		textSellNowMessage.text = lang_mgr.getString ("sell_now_message");
		textSellNowOption.text = lang_mgr.getString ("sell_now_option");
		buttonSellNow.transform.GetComponentInChildren<Text>().text = lang_mgr.getString ("sell_now");
		// The quoted price is 60% of the selected plane's value. For example, a value of 1000
		// shows 600.
		textSellNowCost.text = Currency.currencyDollorK((int)(gl.Plane[0,gl.SelectedPlaneIndex].value*0.6));
		sell_now_option_vc.SetActive (false);
		imageOption.enabled = false;
	}

	public void SellNow()
	{
		sell_now_option_vc.SetActive (true);
	}

	public void Close()
	{
		gl.PlaySound_ClosingPage();
		Destroy(gameObject.transform.parent.gameObject);
	}

	public void SellNowOptionCancel()
	{
		sell_now_option_vc.SetActive (false);
	}

	public void SellNowOptionOK()
	{
		sell_now_option_vc.SetActive (false);

		response (REQUEST.SELL_PLANE_INSTANT);
	}
	
	public void SellNowOptionSelect()
	{
		option = (++option)%2;
		if (option == 1) {
			imageOption.enabled = true;
		} else {
			imageOption.enabled = false;
		}
	}

	protected override void ChangeViewByMessageClose(int message_index)
	{
		// Index 45 is the message box that response shows after a sale, so closing it also backs
		// out of the plane detail view.
		if (message_index == 45) {
			if (g.plane_detail_vc != null) {
				g.plane_detail_vc.Back();
			}
			Destroy(gameObject.transform.parent.gameObject);
		}
	}

	void response(REQUEST request_idx)
	{
		if (request_idx == REQUEST.SELL_PLANE_INSTANT) {
			showDelayMessageBox (1, 
			                     45, null, true);

			//보유매각
			if(option == 1){
				int limit_lifetime = gl.Plane [0, gl.SelectedPlaneIndex].lifetime_left;
				int temp_value = 0;

				// The loop walks backward so that shifting the later entries down after a removal
				// never skips a plane that has not been checked yet.
				for (int i=gl.PlaneNum[0]-1; i>=0; i--) {
					// A plane is sold only if it has no route (-1), a positive value, order_status
					// 0 and no more lifetime left than the selected plane.
					if(gl.Plane[0,i].lifetime_left <= limit_lifetime && gl.Plane[0,i].route_idx == -1 && gl.Plane[0,i].value > 0 && gl.Plane[0,i].order_status==0){
						temp_value += gl.Plane[0,i].value;

						// Every order number above the removed plane's is decremented so the
						// numbers stay contiguous. For example, orders 0,1,2,3 with 1 removed
						// become 0,1,2.
						for(int k=0; k<gl.PlaneNum[0]; k++){
							if(gl.ItemOrder[k] > gl.ItemOrder[i]){
								gl.ItemOrder[k]--;
							}
						}
						for (int k=i; k<gl.PlaneNum[0]; k++){
							gl.CopyPlaneData(gl.CompanyIndex, k, k+1);
							gl.ItemOrder[k] = gl.ItemOrder[k+1];
						}
						gl.PlaneNum[0]--;
						gl.OrderMaxNum--;
					}
				}
				
				// The total value is split 60/40 into cash and loss. For example, 1000 gives 600
				// in cash and reduces the company value by 400.
				gl.CompanyCash[0] += (int)(temp_value*0.6f);
				gl.CompanyValue[0] -= (int)(temp_value*0.4f);
				gl.User[0].sellplane_income += (int)(temp_value*0.6f);
				gl.User[0].asset_sales_loss += (int)(temp_value*0.4f);
			}
			//단일매각
			else{
				gl.CompanyCash[0] += (int)(gl.Plane[0,gl.SelectedPlaneIndex].value*0.6f);
				gl.CompanyValue[0] -= (int)(gl.Plane[0,gl.SelectedPlaneIndex].value*0.4f);
				gl.User[0].sellplane_income += (int)(gl.Plane[0,gl.SelectedPlaneIndex].value*0.6f);
				gl.User[0].asset_sales_loss += (int)(gl.Plane[0,gl.SelectedPlaneIndex].value*0.4f);
				
				for(int k=0;k<gl.PlaneNum[0];k++){
					if(gl.ItemOrder[k]>gl.ItemOrder[gl.SelectedPlaneIndex]){
						gl.ItemOrder[k]-=1;
					}
				}
				// Later planes are moved down one slot to fill the gap left by the sold plane.
				for (int k=gl.SelectedPlaneIndex; k<gl.PlaneNum[0]-1; k++){
					gl.CopyPlaneData(gl.CompanyIndex, k, k+1);
					gl.ItemOrder[k] = gl.ItemOrder[k+1];
				}
				gl.PlaneNum[0]--;
				gl.OrderMaxNum=gl.OrderMaxNum-1;
			}
			
			// Wraps the order cursor back to 0 once it is no longer inside the shrunken order
			// range.
			if(gl.ItemOrderIndex >= gl.OrderMaxNum)
				gl.ItemOrderIndex = 0;
			gl.ResetPlaneArrayIndex(0);

			UpdateMoneyView();
			g.game_main_vc.updateValueText();
		}
	}
}
