/*
 * Keeps one parked aircraft under this object while it is enabled: enabling replaces any model
 * with a new random one, and disabling destroys it. setPlaneModel picks a random running model
 * from the day prefabs, puts it on layer 8, and zeroes its local position and rotation so it sits
 * exactly at this transform. It then paints the model with a randomly chosen company's colours and
 * logo.
 */
using UnityEngine;

public class SetParkingAirplaneManager : MonoBehaviour {
	
	private Material body_material;
	private Material logo_material;

	GameObject _PlaneModel;

	void Start ()
	{
		
	}
	void OnEnable()
	{
		if(_PlaneModel != null)
		{
			Destroy(_PlaneModel);
		}
		
		_PlaneModel = setPlaneModel();
	}
	
	void OnDisable()
	{
		if(_PlaneModel != null)
		{
			Destroy(_PlaneModel);
		}
	}
	
	GameObject setPlaneModel()
	{
		int random_idx = Random.Range(0, g.gl.CurrentRunningPlaneModelNum);
		GameObject plane = Instantiate(Resources.Load<GameObject> ("AirplaneNew/Prefab/" + g.gl.PlaneInfo[g.gl.CurrentRunningPlaneModelIdx[random_idx]].name));
		plane.layer = 8;
		plane.transform.Find (g.gl.PlaneInfo[g.gl.CurrentRunningPlaneModelIdx[random_idx]].name).gameObject.layer = 8;

		plane.transform.GetChild(1).GetComponent<Animation>().enabled = false;
		plane.transform.SetParent(transform);
		// Zeroing after SetParent places the model exactly at this object's position and
		// orientation.
		plane.transform.localPosition = Vector3.zero;
		plane.transform.localEulerAngles = Vector3.zero;
		
		Material [] materials = plane.transform.GetChild(0).GetComponent<Renderer>().materials;
		body_material = materials[0];

		for(int mCnt = 0 ; mCnt < materials.Length ; mCnt++)
		{
			if(materials[mCnt].name.Equals("logo (Instance)"))
			{
				logo_material = materials[mCnt];
				break;
			}
		}

		// Channels from 0 to 255 are scaled to 0 to 1; this pass with company 0's colours is fully
		// overwritten by the selected company's pass below.
		for(int dCnt = 0 ; dCnt < 8 ; dCnt++)
		{
			Color each_color = new Color(g.gl.CompanyPlaneColor[0, dCnt, 0] / 255.0f, g.gl.CompanyPlaneColor[0, dCnt, 1] / 255.0f, g.gl.CompanyPlaneColor[0, dCnt, 2] / 255.0f);
			body_material.SetColor ("_Color" + dCnt, each_color);
		}

        int idx_random_company = 0;
	    // Company 0 can be picked only if the company at CompanyIndex uses slots at this airport;
	    // otherwise the pick starts at 1.
	    if (g.gl.UserAirport[g.gl.CompanyIndex, g.gl.SelectedCityforAirport].used_slot > 0)
	    {
	        idx_random_company = 0;
	    }
	    else
	    {
	        idx_random_company = 1;
	    }

        int selected_company = Random.Range(idx_random_company, g.gl.TotalPlayerNum);

		for(int cCnt = 0 ; cCnt < 8 ; cCnt++)
		{
            Color each_color = new Color(g.gl.CompanyPlaneColor[selected_company, cCnt, 0] / 255.0f, g.gl.CompanyPlaneColor[selected_company, cCnt, 1] / 255.0f, g.gl.CompanyPlaneColor[selected_company, cCnt, 2] / 255.0f);
			body_material.SetColor ("_Color" + cCnt, each_color);
		}

		if(logo_material != null)
		{
            // A negative logo index makes the logo fully transparent; otherwise the numbered logo
            // sprite's texture is applied at full white.
            if (g.gl.CompanyLogoIndex[selected_company] < 0)
            {
                logo_material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            }
            else
            {
                logo_material.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + g.gl.CompanyLogoIndex[selected_company]).texture);
                logo_material.color = Color.white;
            }
		}
		
		return plane;
	}
}
