/*
 * Shows the cost and resulting slot count of upgrading the selected city's airport by one level,
 * and applies the upgrade when confirmed. Start fills the labels, then response computes cost and
 * slots from gl and enables the button only if cash covers the cost. Confirming message 115 writes
 * the new level, slots and runway count into gl, charges the cost, refreshes the airport scene and
 * closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Classes = Etc.Classes;

public class UpgradeAirportManager : BaseObject
{
	private enum REQUEST
	{
		GET_AIRPORT_INFO,
		UPGRADE_AIRPORT
	}
	
	public Text 		textTitle;
	public Image		imageAirport;
    public Text 		textUpgradeLevelText;
    public Text 		textUpgradeSlotText;
    public Text 		textUpgradeCostText;
    public Text 		textUpgradeLevel;
    public Text 		textUpgradeSlot;
    public Text 		textUpgradeCost;
    public Button		buttonUpgrade;

	/// <summary>
	/// Difference between AirportValueByLevel at the next and current level, so an upgrade costs
	/// only the value gained.
	/// </summary>
	private int upgradeCost;
	/// <summary>
	/// Computed when the panel opens and written to total_slot when the upgrade is applied.
	/// </summary>
	private int upgradeTotalSlot;

	void Start()
	{
		// updateView blanks the slot and cost texts, so it must run before response fills them.
		updateView();
		response(REQUEST.GET_AIRPORT_INFO);
	}

	private void updateView()
	{
		Classes.Lang.Lang _LANG = new Classes.Lang.Lang("language", "upgradeairport_" + gl.Language.ToString());
		
		textTitle.text						= _LANG.getString("title");
		// Sprite name and level label both use level + 2; a stored level 0 loads airport_up2 and
		// shows 2.
		imageAirport.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Sprite/Airport/airport_up" + (gl.AirportInfo[gl.SelectedCityforAirport].level + 2).ToString());
		textUpgradeLevelText.text 			= _LANG.getString("level");
		textUpgradeLevel.text 				= (gl.AirportInfo[gl.SelectedCityforAirport].level + 2).ToString();
		textUpgradeSlotText.text 			= _LANG.getString("totalslot");
		textUpgradeSlot.text 				= "";
		textUpgradeCostText.text 			= _LANG.getString("cost");
		textUpgradeCost.text 				= "";
		buttonUpgrade.transform.Find("Text").GetComponent<Text>().text  		= _LANG.getString("upgrade");
	}

	void updateCost()
	{
		textUpgradeCost.text 				= Currency.currency(upgradeCost) + "K";

		// Button is disabled and greyed when cash is short; UpgradeAirport checks cash again.
		if (gl.CompanyCash[0] >= upgradeCost)
		{
			buttonUpgrade.interactable = true;
			buttonUpgrade.image.color = Color.white;
		}
		else
		{
			buttonUpgrade.interactable = false;
			buttonUpgrade.image.color = Color.gray;
		}
	}

	public void UpgradeAirport()
	{
		if (gl.CompanyCash[0] < upgradeCost)
		{
			showMessageBox(2, 44);
		}
		else
		{
			showMessageBox(3, 115);		
		}
	}

	public void Close()
	{
		// SUOUND OF CLOSING PAGE
        gl.PlaySound_ClosingPage();
		gl.IsAirportSubView = false;
		
		Destroy(gameObject);
	}

	override protected void closeMessageYes(int message_index)
	{
		base.closeMessageYes(message_index);
		if (message_index == 115)
		{
			response(REQUEST.UPGRADE_AIRPORT);
		}
	}

	private void response(REQUEST request_idx)
	{
		if (request_idx == REQUEST.GET_AIRPORT_INFO)
		{
			upgradeCost 		= gl.AirportValueByLevel[gl.AirportInfo[gl.SelectedCityforAirport].level + 1] - gl.AirportValueByLevel[gl.AirportInfo[gl.SelectedCityforAirport].level];
			// Example: at level 0, 2^1.2 is about 2.30, times 3 is 6.89, truncated to 6, giving
			// 600 slots; level 1 gives 1100.
			upgradeTotalSlot	= (int)(Mathf.Pow (gl.AirportInfo[gl.SelectedCityforAirport].level + 2, 1.2f) * 3f) * 100;
			textUpgradeSlot.text 				= Currency.currency(upgradeTotalSlot);
			updateCost();
		}
		else if (request_idx == REQUEST.UPGRADE_AIRPORT)
		{
			gl.AirportInfo[gl.SelectedCityforAirport].total_slot = upgradeTotalSlot;
			gl.AirportInfo[gl.SelectedCityforAirport].level++;

			// Runways follow the new level: 1 at level 1, 2 at levels 2 to 4, 3 at level 5 or
			// more.
			if (gl.AirportInfo[gl.SelectedCityforAirport].level >= 5)
			{
				gl.AirportInfo[gl.SelectedCityforAirport].runaway_num = 3;	
			}
			else if (gl.AirportInfo[gl.SelectedCityforAirport].level >= 2)
			{
				gl.AirportInfo[gl.SelectedCityforAirport].runaway_num = 2;	
			}
			else
			{
				gl.AirportInfo[gl.SelectedCityforAirport].runaway_num = 1;	
			}	

			gl.AirportInfo[gl.SelectedCityforAirport].turn = gl.TurnNum;
			gl.AirportInfo[gl.SelectedCityforAirport].full_count = 0;

			gl.CompanyCash[0] -= upgradeCost;

			UpdateMoneyView();

			SceneLoader.AirportScene._AirportUIManager.updateTotalView();
			SceneLoader.AirportScene._AirportUIManager._AirportManager.updateAirportObject();

			Close();
		}
	}
}
