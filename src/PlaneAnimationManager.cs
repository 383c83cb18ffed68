/*
 * Spawns animated aircraft on the runways of the airport scene. updateAllPlaneModel destroys the
 * previous planes, then picks the runway slots and animation level, and for each chosen slot calls
 * setPlaneModel and adds an Animator with a controller loaded by runway and level. setPlaneModel
 * creates a random running model, from the day or night prefab, adds audio, puts it on layer 8 and
 * paints it with a random company's colours and logo. Start runs one full update.
 */
using UnityEngine;

public class PlaneAnimationManager : MonoBehaviour 
{
	private Material body_material;
	private Material logo_material;

	/// <summary>
	/// Six slots, of which the loop below fills only indices 1, 2 and 5.
	/// </summary>
	public GameObject[] objPlanes = new GameObject[6];

	void Start ()
	{
		updateAllPlaneModel();
	}

	GameObject setPlaneModel()
	{
		int random_idx = Random.Range(0, g.gl.CurrentRunningPlaneModelNum);

		GameObject plane;
		// The day prefab is used when CityTime is 0 or the NIGHT_BLEND preference is 0; the
		// preference defaults to 1 when unset.
		if(g.gl.CityTime == 0 || PlayerPrefs.GetInt("NIGHT_BLEND", 1) == 0)
		{
			plane = Instantiate(Resources.Load<GameObject> ("AirplaneNew/Prefab/" + g.gl.PlaneInfo[g.gl.CurrentRunningPlaneModelIdx[random_idx]].name));
		}
		else
		{
			plane = Instantiate(Resources.Load<GameObject> ("AirplaneNew/NightPrefab/" + g.gl.PlaneInfo[g.gl.CurrentRunningPlaneModelIdx[random_idx]].name));
			plane.AddComponent<NightPlane>();
		}

        PlaneAudio audio = plane.AddComponent<PlaneAudio>();
        audio.init(g.gl.CurrentRunningPlaneModelIdx[random_idx]);


        plane.layer = 8;
		// Sets layer 8 on both the root and its child named after the model.
		plane.transform.Find (g.gl.PlaneInfo[g.gl.CurrentRunningPlaneModelIdx[random_idx]].name).gameObject.layer = 8;

		plane.transform.GetChild(1).GetComponent<Animation>().enabled = false;
		plane.transform.SetParent(transform);



		// Relies on the prefab's first child having a Renderer and its second child having an
		// Animation.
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

		// Channels run from 0 to 255 and are scaled to 0 to 1, so 255 becomes 1.0. This pass with
		// company 0's colours is fully overwritten by the pass with selected_company below.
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

        // The integer Random.Range excludes TotalPlayerNum, so the pick is a valid player index.
        int selected_company = Random.Range(idx_random_company, g.gl.TotalPlayerNum);

		for(int cCnt = 0 ; cCnt < 8 ; cCnt++)
		{
            Color each_color = new Color(g.gl.CompanyPlaneColor[selected_company, cCnt, 0] / 255.0f, g.gl.CompanyPlaneColor[selected_company, cCnt, 1] / 255.0f, g.gl.CompanyPlaneColor[selected_company, cCnt, 2] / 255.0f);
			body_material.SetColor ("_Color" + cCnt, each_color);
		}


		if(logo_material != null)
		{
            // A negative logo index makes the logo fully transparent instead of loading a sprite.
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

	public void updateAllPlaneModel()
	{
		for (int i = 0 ; i < 6 ; i++) { 
			if(objPlanes[i] != null)
			{
				Destroy(objPlanes [i]);
			}
		}

		int run_plane_num;
        int run_plane_level;

		// The ending shows level 8 with six slots.
		if(g.gl.IsEnding)
		{
			run_plane_num = 6;
            run_plane_level = 8;
		}
		else
		{
			// Example: 2 runways at level 3 give 4 slots at level 4; slot 1 loads R1L4, and slot 2
			// loads R2L4 because the level is at least 3. 3 runways at level 5 give 6 slots at
			// level 6, which adds slot 5 with R3L6.
			run_plane_num = g.gl.AirportInfo[g.gl.SelectedCityforAirport].runaway_num * 2;
            run_plane_level = g.gl.AirportInfo[g.gl.SelectedCityforAirport].level + 1;
		}

		for(int p = 0 ; p < run_plane_num ; p++)
		{
			Animator animator;

			if(p < 2)
			{
                if (p == 1)
                {
                    objPlanes[p] = setPlaneModel();
                    animator = objPlanes[p].AddComponent<Animator>();
                    animator.runtimeAnimatorController = Resources.Load("AirplaneNew/Animation/Runway1/R1L" + run_plane_level) as RuntimeAnimatorController;
                }
			}
            else if (p >= 2 && p < 4)
            {
                if (p == 2)
                {
                    if (run_plane_level >= 3)
                    {
                        objPlanes[p] = setPlaneModel();
                        animator = objPlanes[p].AddComponent<Animator>();
                        animator.runtimeAnimatorController = Resources.Load("AirplaneNew/Animation/Runway2/R2L" + run_plane_level) as RuntimeAnimatorController;
                    }
                }
            }
            else
            {
                if ((run_plane_level >= 6) && (p == 5))
                {
                    objPlanes[p] = setPlaneModel();
                    animator = objPlanes[p].AddComponent<Animator>();
                    animator.runtimeAnimatorController = Resources.Load("AirplaneNew/Animation/Runway3/R3L" + run_plane_level) as RuntimeAnimatorController;
                }
            }
		}
	}
}
