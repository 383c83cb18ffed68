/*
 * Shows the purchase panel for the airport of gl.SelectedCityforAirport. Start loads the picture,
 * the labels and the price, and a purchase goes through a confirmation box before cash and
 * ownership change. buyCash is filled by the GET_AIRPORT_INFO branch of response and reused by the
 * affordability check, the confirmation and the BUY_AIRPORT branch.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class BuyAirportManager : BaseObject {

    private enum REQUEST { GET_AIRPORT_INFO, BUY_AIRPORT }

    private AirportUIManager _AirportUIManager;
    public Text textTitle;
    public Image imageAirport;
    public Text textCostText;
    public Text textCash;
    public Button buttonBuy;

    private int buyCash;

    void Start() {
        _AirportUIManager = GameObject.FindWithTag("UICanvas").GetComponent<AirportUIManager>();
        // The sprite name is one above the airport level: level 0 loads airport_up1.
        imageAirport.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Airport/airport_up" + (gl.AirportInfo[gl.SelectedCityforAirport].level + 1).ToString());

        textCash.text = string.Empty;
        updateText();
        response(REQUEST.GET_AIRPORT_INFO);

        // Cities whose hub value is 0 get an extra message box as soon as the panel opens.
        if (gl.City[gl.SelectedCityforAirport].hub == 0) {
            this.showMessageBox(1, 240);
        }
    }

    private void updateView() {
        textCash.text = Currency.currency(buyCash) + "K";

        // The buy button is gray and not interactable while cash is below the price; cash equal to
        // the price is enough.
        if (gl.CompanyCash[0] >= buyCash) {
            buttonBuy.interactable = true;
            buttonBuy.image.color = Color.white;
        } else {
            buttonBuy.interactable = false;
            buttonBuy.image.color = Color.gray;
        }
    }

    public void updateText() {
        if (gl == null)
            return;
        Lang lang = new Lang("language", string.Format("buyairport_{0}", gl.Language));
        textTitle.text = lang.getString("title");
        textCostText.text = lang.getString("cost");
        buttonBuy.transform.Find("Text").GetComponent<Text>().text = lang.getString("buy");
    }

    public void BuyAirport() {
        // Checks cash again before opening confirmation box 124, which shows the airport name.
        if (gl.CompanyCash[0] < buyCash) {
            showMessageBox(2, 44);
        } else {
            showMessageBox(3, 124, gl.AirportInfo[gl.SelectedCityforAirport].name, false);
        }
    }

    public void Close() {
        gl.PlaySound_ClosingPage();
        gl.IsAirportSubView = false;
        Destroy(gameObject);
    }

    protected override void closeMessageYes(int message_index) {
        base.closeMessageYes(message_index);
        if (message_index == 124) {
            response(REQUEST.BUY_AIRPORT);
        }
    }

    private void response(REQUEST request_idx) {
        if (request_idx == REQUEST.GET_AIRPORT_INFO) {
            buyCash = gl.getAirportBuyCost(gl.SelectedCityforAirport);
            updateView();
        } else if (request_idx == REQUEST.BUY_AIRPORT) {
            // Takes the price, marks the airport owned by the company name at index 0 and resets
            // full_count, then refreshes money and the parent view before closing.
            gl.CompanyCash[0] -= buyCash;
            gl.AirportInfo[gl.SelectedCityforAirport].own = 1;
            gl.AirportInfo[gl.SelectedCityforAirport].owner = gl.CompanyName[0];
            gl.AirportInfo[gl.SelectedCityforAirport].full_count = 0;
            UpdateMoneyView();

            _AirportUIManager.updateTotalView();
            Close();
        }
    }
}
