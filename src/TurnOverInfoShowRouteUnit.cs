/*
 * Holds references to one company row's texts and button, which the route list fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnOverInfoShowRouteUnit : MonoBehaviour {

	public Text textCompanyName;
	public Text textNewRoute;
	public Text textTotalRoute;
	public Button buttonUnit;
}
