using UnityEngine;

/// <summary>
/// Modifies a LenFlare's brightness depending on the distance from the main camera so it is always the same size on the screen.
/// </summary>
public class LensFlareFixedDistance : MonoBehaviour {


	private float Size;
	public LensFlare Flare;

  // Use this for initialization
  void Start () {
    if (Flare == null)
      Flare = GetComponent<LensFlare>();

    if (Flare == null) {
      Debug.LogWarning("No LensFlare on " + name + ", destroying.", this);
      Destroy(this);
      return;
    }
    Size = Flare.brightness;
  }


  // Update is called once per frame
  void Update () {

    // Brightness stays fixed while there is no airport camera control.
    if (g.airport_camera_control != null) {
      // Uses the square root of the distance, so brightness falls off more gently than 1/distance.
      float dist = Mathf.Sqrt(Vector3.Distance(transform.position, g.airport_camera_control._MainCamera.transform.position));

      Flare.brightness = Size / dist;
    }
  }
}
