/*
 * On start, loads model 0 into the assigned plane model, passing true.
 */
using UnityEngine;

public class OtherCompanyAirplanePainting : MonoBehaviour
{
	public PlaneModel plane_model;


	public OtherCompanyAirplanePainting()
	{
	}


	private void Start()
	{
		plane_model.loadModel(0, true);
	}
	
}
