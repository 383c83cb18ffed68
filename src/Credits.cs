/*
 * Credits panel that scrolls its content upward once after it starts, and is destroyed by Close.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using Vectrosity;
using UnityEngine.EventSystems;

public class Credits : MonoBehaviour {
	public GameObject   scrollView;
	public GameObject   scrolling_layer;
	public Text     textVersion;
	Vector3 begin_drag_position;
	float endingLength;
	bool isScroll;
	float screenSizeHeight;
	float scrollUpSpeed = 3;


	void Start () {
		// screenSizeHeight is a fixed value here; it is not read from the screen.
		screenSizeHeight = 616;
		endingLength = scrolling_layer.GetComponent<RectTransform>().rect.height;

		textVersion.text = "V1.0.4";

		StartScroll();
	}

	void StartScroll() {
		this.isScroll=true;
		this.scrollView.SetActive(true);
		StartCoroutine(ScrollingView());
	}

	/// <summary>
	/// Every 0.02 s the layer rises 3 units until its y reaches endingLength - screenSizeHeight,
	/// and then the loop ends. With a 2000-high layer starting at y 0, it stops at 1386 after 462
	/// steps, about 9.2 s.
	/// </summary>
	IEnumerator ScrollingView() {
		while(this.isScroll) {
			yield return new WaitForSeconds(0.02f);
			if(this.scrolling_layer.GetComponent<RectTransform>().anchoredPosition.y < endingLength - screenSizeHeight) {
				this.scrolling_layer.GetComponent<RectTransform>().anchoredPosition = new Vector3(this.scrolling_layer.GetComponent<RectTransform>().anchoredPosition.x,this.scrolling_layer.GetComponent<RectTransform>().anchoredPosition.y + this.scrollUpSpeed,0);
			} else {
				this.isScroll = false;
			}
		}
	}

	public void Close() {
		SceneLoader.gl.PlaySound_ClosingPage();
		StopCoroutine("ScrollingView");
		Destroy(this.gameObject);
	}
}
