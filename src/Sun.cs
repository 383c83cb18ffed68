/*
 * Turns the sun object from the current UTC time: the hour sets the rotation around the vertical
 * axis and the days since a fixed reference date set a seasonal tilt. It registers itself in g.sun
 * so other code can call UpdateRotation again.
 */
using UnityEngine;
using System;

public class Sun : MonoBehaviour {

	// Use this for initialization
	void Start () {
        g.sun = this;
        UpdateRotation();
	}
	
    public void UpdateRotation()
    {
        DateTime dtCurrent = DateTime.UtcNow;
        DateTime dtStart = new DateTime(2017, 12, 22);
        TimeSpan ts = dtCurrent - dtStart;

        Vector3 euler = Vector3.zero;
        // Only the whole hour is used, so the sun moves in 15-degree steps. Hour 18 gives (18 −
        // 12) / 24 × 360 = 90 degrees, and noon gives 0.
        euler.y = (dtCurrent.Hour - 12.0f) / 24.0f * 360.0f;
        // The tilt follows a cosine over a 365.2422-day year: it is −23.5 degrees on the reference
        // day and about +23.5 half a year later.
        euler.x = -23.5f * Mathf.Cos(ts.Days / 365.2422f * Mathf.PI * 2.0f);

        transform.localEulerAngles = euler;
    }
}
