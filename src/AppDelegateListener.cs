/*
 * Handles the Escape key and app pause events: Escape opens or closes a quit dialog loaded from
 * Resources, and pause events reach the Global object found in Start.
 */
using UnityEngine;

public class AppDelegateListener : MonoBehaviour {

	private Global gl = null;
	
	GameObject quit_vc_prefab = null;
	GameObject quit_vc = null;

	void Start () {
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();
		quit_vc_prefab = (GameObject)Resources.Load ("SubView/Misc/QuitVC");
	}

	void Update(){
		// Escape toggles the dialog: the first press creates it and the next press destroys it. If
		// the prefab failed to load, Escape does nothing.
		if(Input.GetKeyDown(KeyCode.Escape) && quit_vc_prefab != null){
			if(quit_vc == null){
				quit_vc = Instantiate(quit_vc_prefab);
			}else{
				Destroy(quit_vc);
			}
		}
	}
	
	void OnApplicationPause(bool value){
		// gl is only set in Start, so pause events that arrive before Start are ignored.
		if (gl == null) {
			return;
		}

		if (value && gl.IsGamePlaying) {
		}else if(!value && gl.IsGamePlaying) {
			// On resume while a game is playing, the music is paused and then started again.
			gl.PauseMusic();
			gl.PlayMusic();
		}
	}
}
