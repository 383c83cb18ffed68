/*
 * Shows the panel that confirms a newly opened route. Start fills the localized texts and lays out
 * two or three city labels from gl.CityForRoute. It then builds a preview of the first selected
 * plane, painted in the company colours and logo, plays the route-open sound and advances the
 * tutorial if it waits on this message. Close clears route info when city info is on, refreshes
 * city labels, advances the tutorial at its own step and destroys the panel.
 */
using UnityEngine;

using UnityEngine.UI;

using Etc.Classes.Lang;

public class EndMakeRoute : BaseObject
{
    public Text textMessage;
    public Text textOK;

    public Text[] textCity;
    public RectTransform[] rectTrCityBg;

    public GameObject objArrow1;

    public Transform trPlane;
    public Transform trShadow;

    void Start()
    {
        Lang endrout_lang = new Lang("language", "routeopenframe_" + gl.Language.ToString());
        textMessage.text = endrout_lang.getString("message");
        textOK.text = endrout_lang.getString("button");

        updateView();

        createPlaneModel();

        gl.PlaySound_RouteOpen();

        // The tutorial advances only when it sits on this exact step, so opening the panel outside
        // the tutorial leaves the step counter alone.
        if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.CONFIRM_END_MAKE_ROUTE_MESSAGE)
        {
            SceneLoader.tutorialMgr.Next();
        }
    }

    void updateView()
    {
        Vector2 big = new Vector2(310, 40);
        Vector2 small = new Vector2(190, 40);

        // A -1 in slot 2 marks a two-city route, and both labels get the wider 310 width; three
        // cities share the row at 190 each, with the second arrow shown.
        if (gl.CityForRoute[2] == -1)
        {
            rectTrCityBg[2].gameObject.SetActive(false);
            objArrow1.SetActive(false);

            for (int i = 0; i <= 1; i++)
            {
                rectTrCityBg[i].sizeDelta = big;
                textCity[i].text = gl.City[gl.CityForRoute[i]].name;
            }
        }
        else
        {
            rectTrCityBg[2].gameObject.SetActive(true);
            objArrow1.SetActive(true);

            for (int i = 0; i <= 2; i++)
            {
                rectTrCityBg[i].sizeDelta = small;
                textCity[i].text = gl.City[gl.CityForRoute[i]].name;
            }
        }
    }

    void createPlaneModel()
    {
        // The model comes from company 0's plane list at the first selected slot, not from
        // gl.CompanyIndex.
        int planeIdx = gl.Plane[0, gl.SelectedPlanes[0]].model;

        GameObject temp = Instantiate(Resources.Load<GameObject>("AirplaneNew/Prefab/" + gl.PlaneInfo[planeIdx].name));

        Transform aircraft = temp.transform;
        aircraft.SetParent(trPlane, false);
        aircraft.localPosition = Vector3.zero;
        aircraft.localRotation = Quaternion.identity;

        Global.changeLayersRecursively(aircraft, LayerMask.NameToLayer("Landing"));

        Animation landingAnim = aircraft.GetChild(1).GetComponent<Animation>();

        if (landingAnim != null)
            landingAnim.enabled = false;

        // Renderer.materials returns per-renderer instances, which is why the logo is matched by
        // its " (Instance)" name; the first material is used as the exterior.
        Material[] mats = aircraft.GetChild(0).GetComponent<Renderer>().materials;

        Material exteriorMat = mats[0];
        Material logoMat = null;

        for (int i = 0; i < mats.Length; i++)
        {
            if (mats[i].name.Equals("logo (Instance)"))
            {
                logoMat = mats[i];
                break;
            }
        }

        // Eight shader slots, _Color0 to _Color7, take the company's 0–255 RGB values scaled to
        // 0–1; for example 255,128,0 gives 1.0,0.50,0.0.
        for (int i = 0; i < 8; i++)
        {
            Color col = new Color(gl.CompanyPlaneColor[gl.CompanyIndex, i, 0] / 255.0f
                , gl.CompanyPlaneColor[gl.CompanyIndex, i, 1] / 255.0f
                , gl.CompanyPlaneColor[gl.CompanyIndex, i, 2] / 255.0f);

            exteriorMat.SetColor("_Color" + i, col);
        }

        if (gl.CompanyLogoIndex[gl.CompanyIndex] >= 0)
        {
            string path = "Sprite/Logo/logo_" + gl.CompanyLogoIndex[gl.CompanyIndex].ToString();

            logoMat.SetTexture("_MainTex", Resources.Load<Sprite>(path).texture);
        }
        else
        {
            // With no logo the logo material is made fully transparent instead of loading a
            // sprite.
            logoMat.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }

        // Shadow scale is this plane's length divided by the length of PlaneInfo entry 105; for
        // example 60 over 40 gives 1.5.
        trShadow.localScale = Vector3.one * gl.PlaneInfo[planeIdx].length / gl.PlaneInfo[105].length;
    }

    public void Close()
    {
        if (gl.CityInfoOn)
        {
            SceneLoader.Pmgr.OnTouchRouteInfoClear(0);
        }

        SceneLoader.Cmgr.SetCityLabel();

        // route point tutorial
        if (gl.TutorialOn && gl.TutorialIdx == TutorialStep.CONFIRM_END_MAKE_ROUTE)
        {
            SceneLoader.tutorialMgr.Next();
        }

        Destroy(this.gameObject);
    }
}
