/*
 * Fills a city detail panel from shared game state held by gl: flag, name, business and tourism
 * levels, the player company's name value, hub and branch markers, and, when the city has an open
 * airport, its level, code, slot usage and which of six facilities the company owns. updateView
 * must run first, because it sets city_idx and last_open_airport_idx, which refresh,
 * showAirportInfo and getHeight then read. showAirportInfo sizes a mask over either the airport
 * row or the no-airport row and moves the bottom background below it, at once or as a 0.2 second
 * DOTween animation, and getHeight reports the resulting total height.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CityInfo : MonoBehaviour
{
	public RectTransform rectTrFrame;

	public RectTransform rectTrCityInfoBg;

	public RectTransform rectTrNoAirport;

	public RectTransform rectTrBottomBg;

	public RectTransform rectTrAirportSelected;

	public RectTransform rectTrAirportInfoMask;

	public Image imageNationalFlag;

	public Image imageHub;

	public Image imageBranch;

	public Image imageBottomArrow;

	public Image imageAirportInfoBg;

	public Image imageCounter;

	public Image imageOffice;

	public Image imageWarehouse;

	public Image imageFuelTank;

	public Image imageMntDepot;

	public Image imageLounge;

	public Text textCityName;

	public Text textBusiLevel;

	public Text textTourLevel;

	public Text textNameValue;

	public Text textNoAirport;

	public Text textAirportLevel;

	public Text textAirportCode;

	public Text textSlot;

	public Button buttonStartPromotion;

	public Button buttonCityInvestment;

	public Button buttonShowAirportInfo;

	public Button buttonBuildAirport;

	public Button buttonSelectAirport;

	public Button buttonRequestSlot;

	public Button buttonGoAirport;

	public Sprite[] spriteHub;

	public Sprite[] spriteBranch;

	public Sprite[] spriteCounter;

	public Sprite[] spriteOffice;

	public Sprite[] spriteWarehouse;

	public Sprite[] spriteFuelTank;

	public Sprite[] spriteMntDepot;

	public Sprite[] spriteLounge;

	public Sprite[] spriteAirportInfoBg;

	public Sprite[] spriteArrow;

	private Global gl;

	/// <summary>
	/// -1 when the city has no open airport and 0 when it has one; every layout branch below keys
	/// off this value.
	/// </summary>
	private int last_open_airport_idx;

	private int city_idx;

	private int airport_idx;

	private bool is_airport_info_show;

	/// <summary>
	/// Whether the panel was already active before the latest updateView forced it on.
	/// </summary>
	private bool pre_active;

	public int CityIdx => city_idx;

	public bool IsAirportInfoShow => is_airport_info_show;

	public int LastOpenAirportIdx => last_open_airport_idx;

	public bool PreActive
	{
		get
		{
			return pre_active;
		}
		set
		{
			pre_active = value;
		}
	}

	private void Awake()
	{
		gl = g.gl;
	}

	public void updateView(int idx)
	{
		// Captured before SetActive, so PreActive reports the state from before this call.
		pre_active = base.gameObject.activeSelf;
		base.gameObject.SetActive(value: true);
		city_idx = idx;
		imageNationalFlag.sprite = gl.createNationalFlagSprite(idx);
		textCityName.text = gl.City[idx].name;
		textBusiLevel.text = Currency.currency((int)gl.City[idx].busi_level);
		textTourLevel.text = Currency.currency((int)gl.City[idx].tour_level);
	   // Name Value
	   float nameValue;
		// Truncates to one decimal instead of rounding: 3.47 becomes Floor(34.7) / 10 = 3.4, which
		// the format below shows as "3.4".
		nameValue = Mathf.Floor(gl.UserCity[gl.CompanyIndex, idx].name_value * 10f) / 10f;

	   
	   
	   textNameValue.text = string.Format("{0:0.0}", nameValue);
	   if (gl.UserCity[gl.CompanyIndex, idx].branch > 0)
		{
			textCityName.color = ImageColor._LightSkyBlue;
		}
		else
		{
			textCityName.color = ImageColor._White;
		}
		// Each marker sprite array is indexed 0 when the value is zero or less and 1 when it is
		// above zero.
		int sprite_idx = ((gl.City[idx].hub > 0) ? 1 : 0);
		imageHub.sprite = spriteHub[sprite_idx];
		sprite_idx = ((gl.UserCity[gl.CompanyIndex, idx].branch > 0) ? 1 : 0);
		imageBranch.sprite = spriteBranch[sprite_idx];
		buttonStartPromotion.gameObject.SetActive(value: false);
		// City investment is enabled if any route in row 0 of Route starts or ends at this city,
		// or if the player company has a branch here.
		bool flag = false;
		for (int i = 0; i < g.gl.RouteNum[0]; i++)
		{
			if (g.gl.Route[0, i].city[0] == idx || g.gl.Route[0, i].city[1] == idx)
			{
				flag = true;
				break;
			}
		}
		if (flag || gl.UserCity[gl.CompanyIndex, idx].branch > 0)
		{
			SetGui.SetButtonEnable(buttonCityInvestment);
		}
		else
		{
			SetGui.SetButtonDisable(buttonCityInvestment);
		}
		// A negative airport level and a city whose exist flag is 0 both count as having no
		// airport.
		if (gl.AirportInfo[idx].level < 0 || gl.City[idx].exist == 0)
		{
			last_open_airport_idx = -1;
		}
		else
		{
			last_open_airport_idx = 0;
			imageAirportInfoBg.gameObject.SetActive(value: true);
			// Level is stored from zero, so a stored level of 2 displays as 3.
			textAirportLevel.text = (gl.AirportInfo[idx].level + 1).ToString();
			textAirportCode.text = gl.AirportInfo[idx].code;
			// Used slots are wrapped in a rich-text color tag and total slots follow in plain
			// text, e.g. 12/20.
			textSlot.text = string.Format("<color=#ff7800ff>{0}</color>/{1}", gl.AirportInfo[idx].used_slot, gl.AirportInfo[idx].total_slot);
			sprite_idx = ((gl.UserAirport[gl.CompanyIndex, idx].counter > 0) ? 1 : 0);
			imageCounter.sprite = spriteCounter[sprite_idx];
			sprite_idx = ((gl.UserAirport[gl.CompanyIndex, idx].office > 0) ? 1 : 0);
			imageOffice.sprite = spriteOffice[sprite_idx];
			sprite_idx = ((gl.UserAirport[gl.CompanyIndex, idx].warehouse > 0) ? 1 : 0);
			imageWarehouse.sprite = spriteWarehouse[sprite_idx];
			sprite_idx = ((gl.UserAirport[gl.CompanyIndex, idx].fuel_tank > 0) ? 1 : 0);
			imageFuelTank.sprite = spriteFuelTank[sprite_idx];
			sprite_idx = ((gl.UserAirport[gl.CompanyIndex, idx].mnt_depot > 0) ? 1 : 0);
			imageMntDepot.sprite = spriteMntDepot[sprite_idx];
			sprite_idx = ((gl.UserAirport[gl.CompanyIndex, idx].lounge > 0) ? 1 : 0);
			imageLounge.sprite = spriteLounge[sprite_idx];
			// The slot request and go-to-airport buttons are shown only while the turn has not
			// ended.
			if (!gl.IsEndTurn)
			{
				buttonRequestSlot.gameObject.SetActive(value: true);
				buttonGoAirport.gameObject.SetActive(value: true);
			}
			else
			{
				buttonRequestSlot.gameObject.SetActive(value: false);
				buttonGoAirport.gameObject.SetActive(value: false);
			}
		}
		if (last_open_airport_idx == -1)
		{
			rectTrNoAirport.gameObject.SetActive(value: true);
			// With last_open_airport_idx at -1 this is 0 rows, so the no-airport row is placed at
			// y = 0, the top of the mask.
			int open_rows = last_open_airport_idx + 1;
			Vector2 anchoredPosition = rectTrNoAirport.anchoredPosition;
			anchoredPosition.y = (float)(-open_rows) * imageAirportInfoBg.rectTransform.sizeDelta.y;
			rectTrNoAirport.anchoredPosition = anchoredPosition;
			// Levels -1 and -2 read as under construction; any other negative level, or a
			// non-existing city, reads as no airport. The build button is hidden in both cases.
			if (gl.AirportInfo[idx].level == -1 || gl.AirportInfo[idx].level == -2)
			{
				textNoAirport.text = "Under Construction";
				buttonBuildAirport.gameObject.SetActive(value: false);
			}
			else
			{
				textNoAirport.text = "No Airport";
				buttonBuildAirport.gameObject.SetActive(value: false);
			}
			if (gl.IsEndTurn)
			{
				buttonBuildAirport.gameObject.SetActive(value: false);
			}
			imageAirportInfoBg.gameObject.SetActive(value: false);
		}
		else
		{
			rectTrNoAirport.gameObject.SetActive(value: false);
		}
	}

	public void refresh()
	{
		updateView(city_idx);
		// Re-reads the current city, then reapplies the stored open or closed state without
		// animation, so the layout matches the new content.
		showAirportInfo(is_airport_info_show, false);
	}

	public void showAirportInfo(bool show, bool animate)
	{
		// Stays 0 when show is false, which collapses the mask and pulls the bottom background up
		// against the city section.
		float mask_height = 0f;
		if (show)
		{
			if (last_open_airport_idx == -1)
			{
				mask_height = rectTrNoAirport.sizeDelta.y;
				imageAirportInfoBg.gameObject.SetActive(value: false);
				rectTrAirportSelected.gameObject.SetActive(value: false);
				rectTrNoAirport.gameObject.SetActive(value: true);
			}
			else
			{
				mask_height = imageAirportInfoBg.rectTransform.sizeDelta.y;
				imageAirportInfoBg.gameObject.SetActive(value: true);
				rectTrAirportSelected.gameObject.SetActive(value: true);
				rectTrNoAirport.gameObject.SetActive(value: false);
			}
		}
		if (animate)
		{
			// When opening from a closed state, the mask is reset to zero height and the bottom
			// background to the city section's bottom, so the tween starts from closed.
			if (!is_airport_info_show)
			{
				rectTrAirportInfoMask.sizeDelta = new Vector2(520f, 0f);
				rectTrBottomBg.anchoredPosition = new Vector2(0f, 0f - rectTrCityInfoBg.sizeDelta.y);
			}
			rectTrAirportInfoMask.DOSizeDelta(new Vector2(520f, mask_height), 0.2f);
			// The bottom background ends below the city section plus the mask; e.g. a city section
			// 100 high and an airport row 80 high give y = -180.
			rectTrBottomBg.DOAnchorPosY(0f - rectTrCityInfoBg.sizeDelta.y - mask_height, 0.2f);
		}
		else
		{
			rectTrAirportInfoMask.sizeDelta = new Vector2(520f, mask_height);
			rectTrBottomBg.anchoredPosition = new Vector2(0f, 0f - rectTrCityInfoBg.sizeDelta.y - mask_height);
		}
		int arrow_idx = (show ? 1 : 0);
		imageBottomArrow.sprite = spriteArrow[arrow_idx];
		is_airport_info_show = show;
	}

	/// <summary>
	/// A negative index is clamped to 0; the sprite index is always 1 and the selection marker is
	/// set to y = 0, so it sits on the first row whatever index is passed.
	/// </summary>
	public void selectAirport(int airport_idx)
	{
		if (airport_idx < 0)
		{
			airport_idx = 0;
		}
		this.airport_idx = airport_idx;
		int sprite_idx = 1;
		imageAirportInfoBg.sprite = spriteAirportInfoBg[sprite_idx];
		Vector2 anchoredPosition = rectTrAirportSelected.anchoredPosition;
		anchoredPosition.y = 0f;
		rectTrAirportSelected.anchoredPosition = anchoredPosition;
	}

	public float getHeight()
	{
		// Adds a fixed 24 to the city section, plus the open section's height when shown; e.g. 100
		// + 24 + 80 = 204 with an 80 high airport row.
		float height = rectTrCityInfoBg.sizeDelta.y + 24f;
		if (is_airport_info_show)
		{
			if (last_open_airport_idx == -1)
			{
				height += rectTrNoAirport.sizeDelta.y;
			}
			else
			{
				height += imageAirportInfoBg.rectTransform.sizeDelta.y;
			}
		}
		return height;
	}
}
