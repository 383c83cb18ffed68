/*
 * Shows one of three side businesses at the selected city's airport and lets the player buy or
 * sell it. setBusinessType picks the business by index, and updateView copies ownership, price and
 * profit from gl into the UI and the cached fields. The button calls OnSetBusiness, which records
 * whether this is a sale and opens a confirmation box. Confirming reaches closeMessageYes and then
 * response, which changes gl's airport and cash data and redraws this panel, the money display and
 * the airport totals.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Classes = Etc.Classes;

public class SubBusinessManager : BaseObject
{
	private enum REQUEST
	{
		BUY_SUBBIZ,
		SELL_SUBBIZ
	}

	private AirportUIManager _AirportUIManager;

	public Text 		textTitle;
	public Image 		FrameBusiness;
	public Image 		imageFrameBusiness;
	public Image		imageBusiness;
	public Text 		textBusiness;
	public Image		iconBusinessCost;
	public Text 		textBusinessCostText;
	public Text 		textBusinessCost;
	public Button		buttonBusiness;

	public Sprite[] spriteFrame = new Sprite[2];
	public Sprite[] spriteState = new Sprite[2];
	public Sprite[] spriteBusinessOn = new Sprite[3];
	public Sprite[] spriteBusinessOff = new Sprite[3];
	public Sprite 	spriteIconCash;
	public Sprite 	spriteIconArrowUp;
	public Sprite	spriteIconBar;
	public Sprite	spriteIconArrowDown;
	public Sprite	spriteBuy;
	public Sprite	spriteSell;

	private string	text_price;
	
	/// <summary>
	/// Index of the shown business; it also indexes the three-entry spriteBusinessOn and
	/// spriteBusinessOff arrays. updateView treats any value other than 0 or 1 as travel agency,
	/// while response acts only on 0, 1 and 2.
	/// </summary>
	private int 	selected_sub_biz;
	/// <summary>
	/// Set by OnSetBusiness before the confirmation box opens and read again when it is confirmed,
	/// so it decides whether the confirmation buys or sells.
	/// </summary>
	private bool	sub_biz_sell;

	/// <summary>
	/// Ownership flag copied from gl by updateView; a value greater than zero means owned.
	/// </summary>
	private int		_set_business;
	/// <summary>
	/// Full purchase price for this city, refreshed on each updateView and used by SelectItem for
	/// both the buy and sell prompts.
	/// </summary>
	private int _business_price;

	void Start()
	{
		if (gl == null)
		{
			return;
		}

		// Kept for Close and response, which use it to reset the camera and refresh airport
		// totals.
		_AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();

		updateView();
	}

	public void setBusinessType(int type)
	{
		selected_sub_biz = type;
		updateView();
	}

	private void updateView()
	{
		Classes.Lang.Lang _LANG = new Classes.Lang.Lang("language", "subbusiness_" + gl.Language.ToString());

		textTitle.text			= _LANG.getString("title");
		text_price				= _LANG.getString("price");
		


		// Profit is only read for the owned case and stays 0 otherwise.
		int profit = 0;
		if (selected_sub_biz == 0)
		{
			textBusiness.text 			= _LANG.getString("hotel");
			_set_business = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].hotel;
			_business_price = 	gl.City[gl.SelectedCityforAirport].hotel_price;
			profit = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].hotel_profit;
		}
		else if (selected_sub_biz == 1)
		{
			textBusiness.text 			= _LANG.getString("limousine");
			_set_business = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].limousine;
			profit = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].limousine_profit;
			_business_price = 	gl.City[gl.SelectedCityforAirport].limousine_price;
		}
		else
		{
			textBusiness.text 			= _LANG.getString("travel");
			_set_business = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].travel_agency;
			_business_price = 	gl.City[gl.SelectedCityforAirport].travel_agency_price;
			profit = gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].travel_agency_profit;
		}

		// Owned businesses show their profit and a sell button; unowned ones show the purchase
		// price and a buy button.
		if (_set_business > 0)
		{
			FrameBusiness.sprite = spriteFrame[1];
			imageFrameBusiness.sprite = spriteState[1];
			imageBusiness.sprite = spriteBusinessOn[selected_sub_biz];
			textBusinessCostText.text 			= _LANG.getString("profit");
			textBusinessCost.text 				= "$" + Currency.currency(profit) + "K";

			// Runs after textBusinessCost.text is set, so preferredWidth measures the new amount
			// and the icon lands 5 units left of it.
			iconBusinessCost.GetComponent<RectTransform>().anchoredPosition = new Vector2(-textBusinessCost.preferredWidth - 5.0f, 0);

			iconBusinessCost.gameObject.SetActive(true);

			// Arrow up for a profit, arrow down for a loss, flat bar for exactly zero.
			if (profit > 0)
			{
				iconBusinessCost.sprite = spriteIconArrowUp;
			}	
			else if (profit < 0)
			{
				iconBusinessCost.sprite = spriteIconArrowDown;
			}
			else
			{
				iconBusinessCost.sprite = spriteIconBar;
			}
			
			buttonBusiness.image.sprite = spriteSell;
			
			buttonBusiness.transform.Find("Text").GetComponent<Text>().text = _LANG.getString("sell");
			buttonBusiness.transform.Find("Text").GetComponent<Text>().color = ImageColor._Gray;
		}
		else
		{
			FrameBusiness.sprite = spriteFrame[0];
			imageFrameBusiness.sprite = spriteState[0];
			imageBusiness.sprite = spriteBusinessOff[selected_sub_biz];

			iconBusinessCost.gameObject.SetActive(false);
			textBusinessCostText.text 			= _LANG.getString("buy_price");
			textBusinessCost.text 				= "$" + Currency.currency(_business_price) + "K";
			
			buttonBusiness.image.sprite = spriteBuy;
			
			buttonBusiness.transform.Find("Text").GetComponent<Text>().text = _LANG.getString("buy");
			buttonBusiness.transform.Find("Text").GetComponent<Text>().color = ImageColor._White;
		}
	}
	
	public void OnSetBusiness()
	{
		// The same button sells an owned business and buys an unowned one, depending on the cached
		// ownership flag.
		if (_set_business > 0)
		{
			sub_biz_sell = true;
		}
		else
		{
			sub_biz_sell = false;
		}

		SelectItem();
	}

	void SelectItem()
	{
		// Example: a price of 500 is offered for sale at (int)(500 * 0.9f) = 450; buying it shows
		// message 44 instead of a confirmation when cash is 499 or less.
		int price = _business_price;

		if (sub_biz_sell == true)
		{
			price = (int)(price * 0.9f);
			string msg = string.Format("{0} ${1}K", text_price, Currency.currency(price));
			showMessageBox(3, 105, msg, false);
		}
		else
		{
			// Only a purchase is checked against cash; a sale needs no funds.
			if (price > gl.CompanyCash[0])
			{
				showMessageBox(2, 44);
			}
			else
			{
				string msg = string.Format("{0} ${1}K", text_price, Currency.currency(price));
				showMessageBox(3, 30, msg, false);
			}
		}
	}

	public void Close()
	{
		// SUOUND OF CLOSING PAGE
        gl.PlaySound_ClosingPage();
		gl.IsAirportSubView = false;

		if (gl.IsAirportView == true)
		{
			_AirportUIManager._AirportManager._AirportCamera.transform.parent.parent.GetComponent<CameraControl>().resetCameraPosition();
		}

		Destroy(gameObject);
	}

	override protected void closeMessageYes(int message_index)
	{
		// The base handler runs first; sub_biz_sell, fixed when the box opened, then picks the
		// action.
		base.closeMessageYes(message_index);

		if (sub_biz_sell == true)
		{
			response(REQUEST.SELL_SUBBIZ);
		}
		else
		{
			response(REQUEST.BUY_SUBBIZ);
		}
	}

	private void response(REQUEST request_idx)
	{
		if (request_idx == REQUEST.BUY_SUBBIZ)
		{

			if (selected_sub_biz == 0)
			{
				// Buying sets the flag to 1, restarts profit at 0 and deducts the full city price
				// from the first cash entry.
				gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].hotel = 1;
				gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].hotel_profit = 0;
				gl.CompanyCash[0] -= gl.City[gl.SelectedCityforAirport].hotel_price;
			}
			else if (selected_sub_biz == 1)
			{
				gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].limousine = 1;
				gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].limousine_profit = 0;
				gl.CompanyCash[0] -= gl.City[gl.SelectedCityforAirport].limousine_price;
			}
			else if (selected_sub_biz == 2)
			{
				gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].travel_agency = 1;
				gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].travel_agency_profit = 0;
				gl.CompanyCash[0] -= gl.City[gl.SelectedCityforAirport].travel_agency_price;
			}

			// This panel is redrawn first so it flips to its sell state, then the money display
			// and airport totals follow.
			updateView();
			UpdateMoneyView();
			_AirportUIManager.updateTotalView();
		}
		else if (request_idx == REQUEST.SELL_SUBBIZ)
		{
			int biz_price = 0;
			if (selected_sub_biz == 0)
			{
				gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].hotel = 0;
				biz_price = gl.City[gl.SelectedCityforAirport].hotel_price;
			}
			else if (selected_sub_biz == 1)
			{
				gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].limousine = 0;
				biz_price = gl.City[gl.SelectedCityforAirport].limousine_price;
			}
			else if (selected_sub_biz == 2)
			{
				gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].travel_agency = 0;
				biz_price = gl.City[gl.SelectedCityforAirport].travel_agency_price;
			}

			// A sale refunds 90% truncated to an int and books the rest as asset sales loss; 500
			// gives 450 cash and 50 loss, 5 gives 4 and 1.
			int sell_price = (int)(biz_price * 0.9f);
			int sell_loss = biz_price - sell_price;

			gl.CompanyCash[0] += sell_price;
			gl.User[0].asset_sales_loss += sell_loss;

			updateView();
			UpdateMoneyView();
			_AirportUIManager.updateTotalView();
		}
	}
}
