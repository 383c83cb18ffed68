/*
 * Sets the rank graph title from the graph language table for the current language; closing plays
 * the closing sound and then destroys the view.
 */
using UnityEngine;
using UnityEngine.UI;

using Etc.Classes.Lang;

public class RankGraphVC : MonoBehaviour
{
	private Lang lang_mgr;

	public Text textTitle;

	string graph_name;

	void Start()
	{
		lang_mgr = new Lang("language", "graph_" + SceneLoader.gl.Language);

		textTitle.text = string.Format("{0}{1}", lang_mgr.getString("rank"), lang_mgr.getString("title"));
	}

	public void OnClose()
	{
		SceneLoader.gl.PlaySound_ClosingPage();

		Destroy(this.gameObject);
	}
}
