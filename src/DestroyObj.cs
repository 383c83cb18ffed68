using UnityEngine;

public class DestroyObj : MonoBehaviour {

	public float timer=0.5f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Counts down per frame; the object is destroyed timer seconds after it starts.
		timer -= Time.deltaTime;
		if(timer<=0) {
			Destroy(this.gameObject);
		}
	}
}
