/*
 * Builds the 3D airport scene for one city by switching child objects on or off from shared Global
 * state. OnEnable takes one of three paths: the ending shows the top-level airport with every
 * building; the airport view or an end of turn rebuilds plane animation order, sub-buildings,
 * sub-businesses, airport model and terrain, then turns on the airport camera; city info only
 * swaps the terrain and turns the camera off. The airport model is chosen by the airport's level,
 * building variants by level / 3, and terrain by background_img, whose textures are loaded from
 * Resources into shared materials.
 */
using UnityEngine;

public class AirportManager : MonoBehaviour
{
    Global gl;
    /// <summary>
    /// One model per airport level, indexed directly by AirportInfo level 0 to 7; PlaneSlot
    /// parallels it, each with optional Low and High children.
    /// </summary>
    public GameObject[] Airport = new GameObject[8];
    public GameObject[] AirportField = new GameObject[2];
    /// <summary>
    /// Indices 0 to 2 are shown by runway count; 3 and 4 are filled in when there are fewer
    /// runways.
    /// </summary>
    public GameObject[] Runaways = new GameObject[5];
    public GameObject BranchBuilding, Hotel, Limousine, TravelAgent;
    /// <summary>
    /// Each building type has three variants, one per band of airport levels, chosen by level / 3.
    /// </summary>
    public GameObject[] Tank0 = new GameObject[3];
    public GameObject[] Tank1 = new GameObject[3];
    public GameObject[] Tank2 = new GameObject[3];
    public GameObject[] Warehouse = new GameObject[3];
    public GameObject[] Maintenance = new GameObject[3];

    public Camera _AirportCamera;
    [HideInInspector]public bool isAirportDesingMode;

    public GameObject[] PlaneSlot = new GameObject[8];    
    /// <summary>
    /// Textures are written into these materials, so every object using one changes with it.
    /// </summary>
    public Material materialGroundNear;
    public Material materialGroundFar;
    public Material materialGroundMountain;
    public Material materialSeaNear;
    public Material materialSeaMauntain;    
    
    void Awake()
    {
        gl = GameObject.FindWithTag("Global").GetComponent<Global>();
        
    }
    void OnEnable()
    {
        if (g.gl.IsEnding == true)
        {
            endingAirportModel();
        }
        else if (gl.IsAirportView == true || (gl.IsEndTurn== true && gl.IsAirportView == false))
        {
            setAirportAnimation();
            updateSubBuiding();
            updateSubBusiness();
            updateAirportObject();
            updateAirportField();
            _AirportCamera.gameObject.SetActive(true);
            if(gl.IsEndTurn == false)
                _AirportCamera.transform.parent.parent.GetComponent<CameraControl>().setRandomCameraPosition();
        }
        else if(gl.CityInfoOn == true)
        {
            updateAirportField();
            _AirportCamera.gameObject.SetActive(false);
            
        }
        
    }
    public void updateAirportObject()
    {
        // Everything is hidden first so only the model and plane slot for the current level stay
        // on.
        for (int i = 0; i < 8; i++)
        {
            Airport[i].SetActive(false);
            if (PlaneSlot[i].transform.Find("Low")!=null)
                PlaneSlot[i].transform.Find("Low").gameObject.SetActive(false);
            if(PlaneSlot[i].transform.Find("High") != null)
                PlaneSlot[i].transform.Find("High").gameObject.SetActive(false);
        }
        Airport[gl.AirportInfo[gl.SelectedCityforAirport].level].SetActive(true);

        // Quality level 1 shows the Low plane set, 2 shows Low and High, and any other level shows
        // neither.
        if (QualitySettings.GetQualityLevel() == 1)
        {
            if (PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport].level].transform.Find("Low") != null)
                PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport].level].transform.Find("Low").gameObject.SetActive(true);
        }
        else if (QualitySettings.GetQualityLevel() == 2)
        {
            if (PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport].level].transform.Find("Low") != null)
                PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport].level].transform.Find("Low").gameObject.SetActive(true);
            if (PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport].level].transform.Find("High") != null)
                PlaneSlot[gl.AirportInfo[gl.SelectedCityforAirport].level].transform.Find("High").gameObject.SetActive(true);
        }
        // Trace: runaway_num 1 shows 0, 3 and 4; 2 shows 0, 1 and 4; 3 shows 0, 1 and 2; 0 shows
        // none.
        Runaways[3].SetActive(false);
        Runaways[4].SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            if (i < gl.AirportInfo[gl.SelectedCityforAirport].runaway_num)
                Runaways[i].SetActive(true);
            else
                Runaways[i].SetActive(false);
        }
        if (gl.AirportInfo[gl.SelectedCityforAirport].runaway_num == 1)
        {
            Runaways[3].SetActive(true);
            Runaways[4].SetActive(true);
        }
        else if(gl.AirportInfo[gl.SelectedCityforAirport].runaway_num == 2)
        {
            Runaways[4].SetActive(true);
        }
    }

    

    public void setAirportAnimation()
    {
        // Integer Random.Range excludes the upper bound, so the start is 0 to 5; the rest follow
        // in order mod 6, e.g. start 4 gives 4,5,0,1,2,3, a rotation of all six cuts.
        gl.SetPlaneAnimationCut[0] = Random.Range(0, 6);

        for (int i = 1; i < 6; i++)
        {
            gl.SetPlaneAnimationCut[i] = (gl.SetPlaneAnimationCut[0] + i) % 6;
        }
    }

    public void updateAirportField()
    {
        int index;

        // Same test as OnEnable; in any other state the terrain follows the first city in
        // gl.CityForRoute.
        if (gl.IsAirportView == true || (gl.IsEndTurn == true && gl.IsAirportView == false))
        {
            index = gl.SelectedCityforAirport;
        }
        else
        {
            index = gl.CityForRoute[0];
        }

        int airportType = gl.AirportInfo[index].background_img;

        AirportField[0].SetActive(false);
        AirportField[1].SetActive(false);
        // background_img 2 (snow) and 3 (grass) use AirportField[1] and the sea materials; 0 is
        // grass, 1 sand, and any other value snow, all on AirportField[0].
        if (airportType == 2 || airportType == 3)
        {
            AirportField[1].SetActive(true);
            if (airportType == 2)
            {
                materialSeaNear.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SnowNear"));
                materialSeaNear.SetTexture("_Detail", Resources.Load<Texture>("Airport/Texture/SnowLand"));
                materialSeaMauntain.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SnowMountain"));
            }
            else
            {
                materialSeaNear.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/GrassNear"));
                materialSeaNear.SetTexture("_Detail", Resources.Load<Texture>("Airport/Texture/GrassLand"));
                materialSeaMauntain.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/GrassMountain"));
            }
        }
        else
        {
            AirportField[0].SetActive(true);
            if (airportType == 0)
            {
                materialGroundNear.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/GrassNear"));
                materialGroundNear.SetTexture("_Detail", Resources.Load<Texture>("Airport/Texture/GrassLand"));
                materialGroundFar.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/GrassFar"));
                materialGroundMountain.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/GrassMountain"));
            }
            else if (airportType == 1)
            {
                materialGroundNear.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SandNear"));
                materialGroundNear.SetTexture("_Detail", Resources.Load<Texture>("Airport/Texture/SandLand"));
                materialGroundFar.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SandFar"));
                materialGroundMountain.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SandMountain"));
            }
            else
            {
                materialGroundNear.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SnowNear"));
                materialGroundNear.SetTexture("_Detail", Resources.Load<Texture>("Airport/Texture/SnowLand"));
                materialGroundFar.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SnowFar"));
                materialGroundMountain.SetTexture("_MainTex", Resources.Load<Texture>("Airport/Texture/SnowMountain"));
            }
        }
    }

    public void endingAirportModel()
    {
        for (int i = 0; i < 8; i++)
        {
            Airport[i].SetActive(false);
            if (PlaneSlot[i].transform.Find("Low") != null)
                PlaneSlot[i].transform.Find("Low").gameObject.SetActive(false);
            if (PlaneSlot[i].transform.Find("High") != null)
                PlaneSlot[i].transform.Find("High").gameObject.SetActive(false);
        }
        // The ending shows level 7 on AirportField[0] without reloading textures, so the ground
        // keeps whatever textures the materials last held.
        Airport[7].SetActive(true);
        AirportField[0].SetActive(true);
        AirportField[1].SetActive(false);

        if (QualitySettings.GetQualityLevel() == 1)
        {
            if (PlaneSlot[7].transform.Find("Low") != null)
                PlaneSlot[7].transform.Find("Low").gameObject.SetActive(true);
        }
        else if (QualitySettings.GetQualityLevel() == 2)
        {
            if (PlaneSlot[7].transform.Find("Low") != null)
                PlaneSlot[7].transform.Find("Low").gameObject.SetActive(true);
            if (PlaneSlot[7].transform.Find("High") != null)
                PlaneSlot[7].transform.Find("High").gameObject.SetActive(true);
        }
        Runaways[3].SetActive(false);
        Runaways[4].SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            // All three runways are on, which leaves 3 and 4 off, as in the three-runway case.
            Runaways[i].SetActive(true);
        }
        BranchBuilding.SetActive(true);

        for (int i = 0; i < 3; i++)
        {
            Tank0[i].SetActive(false);
            Tank1[i].SetActive(false);
            Tank2[i].SetActive(false);
            Warehouse[i].SetActive(false);
            Maintenance[i].SetActive(false);
        }

        // Variant 2 is the top level band, the one level 7 maps to in updateSubBuiding.
        Tank0[2].SetActive(true);
        Tank1[2].SetActive(true);
        Tank2[2].SetActive(true);
        Warehouse[2].SetActive(true);
        Maintenance[2].SetActive(true);

        Hotel.SetActive(true);
        Limousine.SetActive(true);
        TravelAgent.SetActive(true);
    }


    public void updateSubBuiding()
    {
        if (g.gl.UserCity[gl.CompanyIndex, gl.SelectedCityforAirport].branch > 0)
        {
            BranchBuilding.SetActive(true);
        }
        else
        {
            BranchBuilding.SetActive(false);
        }
        // All variants are cleared before choosing, so a level change never leaves an older
        // variant visible.
        for (int i = 0; i < 3; i++)
        {
            Tank0[i].SetActive(false);
            Tank1[i].SetActive(false);
            Tank2[i].SetActive(false);
            Warehouse[i].SetActive(false);
            Maintenance[i].SetActive(false);
        }
        // fuel_tank 1 to 3 shows that many tanks, and any other value none. The variant index is
        // level / 3: levels 0 to 2 use 0, 3 to 5 use 1, 6 and 7 use 2.
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank == 1)
        {
            Tank0[gl.AirportInfo[gl.SelectedCityforAirport].level / 3].SetActive(true);
        }
        else if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank == 2)
        {
            Tank0[gl.AirportInfo[gl.SelectedCityforAirport].level / 3].SetActive(true);
            Tank1[gl.AirportInfo[gl.SelectedCityforAirport].level / 3].SetActive(true);
        }
        else if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].fuel_tank == 3)
        {
            Tank0[gl.AirportInfo[gl.SelectedCityforAirport].level / 3].SetActive(true);
            Tank1[gl.AirportInfo[gl.SelectedCityforAirport].level / 3].SetActive(true);
            Tank2[gl.AirportInfo[gl.SelectedCityforAirport].level / 3].SetActive(true);
        }
        // Warehouse and maintenance show one object each when their value is above 0, in the same
        // level band.
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].warehouse > 0)
        {
            Warehouse[gl.AirportInfo[gl.SelectedCityforAirport].level / 3].SetActive(true);
        }
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].mnt_depot > 0)
        {
            Maintenance[gl.AirportInfo[gl.SelectedCityforAirport].level / 3].SetActive(true);
        }
    }
    public void updateSubBusiness()
    {
        // Each business object is shown when its value is above 0, matching the panel's on
        // sprites.
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].hotel > 0)
        {
            Hotel.SetActive(true);
        }
        else
        {
            Hotel.SetActive(false);
        }
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].limousine > 0)
        {
            Limousine.SetActive(true);
        }
        else
        {
            Limousine.SetActive(false);
        }
        if (gl.UserAirport[gl.CompanyIndex, gl.SelectedCityforAirport].travel_agency > 0)
        {
            TravelAgent.SetActive(true);
        }
        else
        {
            TravelAgent.SetActive(false);
        }
    }
}
