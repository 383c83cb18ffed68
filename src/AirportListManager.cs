/*
 * Hosts two list frames under one title and switches between them with a pair of side tabs,
 * starting on the general airport list. It publishes itself in g.airport_list_manager_vc while
 * open. It also reports enabling and disabling to the main view as an airport subview.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class AirportListManager : MonoBehaviour {

	public GameObject FrameAirportList;
	public GameObject FrameUserAirportList;
	public Text textTitle;
	public LeftSideButton[] buttonTab;
	Lang lang;

	void Awake()
	{
		g.airport_list_manager_vc = this;

		selectTab(0);
	}

	void OnEnable()
	{
		// The same instance ID is passed to subViewClosed in OnDisable, so the two calls pair up.
		g.game_main_vc.addSubViewId(this.gameObject.GetInstanceID(), (int)SubViewState.Airport);
	}

	void OnDisable()
	{
		g.game_main_vc.subViewClosed(this.gameObject.GetInstanceID());
	}

	public void OnTab(int tab_idx)
	{
		SceneLoader.gl.PlaySound_ClickButton();

		selectTab(tab_idx);
	}

	//tab_idx - 0 : list, 1 : my_list
	void selectTab(int tab_idx)
	{
		// Any value other than 0 selects the user list. The title is reloaded from a language
		// table named for that tab and the current language.
		if (tab_idx == 0) {
			buttonTab[0].GetComponent<LeftSideButton> ().select ();
			buttonTab[1].GetComponent<LeftSideButton> ().deselect ();
			FrameAirportList.SetActive (true);
			FrameUserAirportList.SetActive (false);

			lang = new Lang ("language", "airportlist_" + SceneLoader.gl.Language.ToString ());
			textTitle.text = lang.getString ("airportlist");
		} else {
			buttonTab[0].GetComponent<LeftSideButton> ().deselect ();
			buttonTab[1].GetComponent<LeftSideButton> ().select ();
			FrameAirportList.SetActive (false);
			FrameUserAirportList.SetActive (true);

			lang = new Lang ("language", "userairportlist_" + SceneLoader.gl.Language.ToString ());
			textTitle.text = lang.getString ("title");
		}
	}

	public void OnClose()
	{
		SceneLoader.gl.PlaySound_ClosingPage();

		// Cleared before destroying so g keeps no reference to the destroyed object.
		g.airport_list_manager_vc = null;

		Destroy (this.gameObject);
	}
}
