/*
 * Holds Inspector references for one airport row of the route panel; MakeRoute sets its texts,
 * colors, sprites and button states.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakeRouteUnit : MonoBehaviour
{
	public Image imageNationalFlag;
	public Image imageCounterIcon;
	
	public Text textAirport;
	public Text textCity;
	public Text textSlot;
	public Text textSlotValue;
	public Text textCounter;
	public Text textCounterValue;
	public Text textOffice;
	public Text textOfficeValue;

	public Button buttonSlot;
	public Button buttonCounter;
	public Button buttonOffice;

	public Button buttonGoAirport;
}
