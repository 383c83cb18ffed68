/*
 * Keeps a route-type selection panel pinned above the selected city and shows an optional notice
 * bubble. The position is recalculated on enable and on every frame. On the 3D map the city's
 * world position is projected through the main camera, and the panel is parked off-screen when
 * that position points along the camera's view direction; on the 2D map the city position is
 * scaled directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouteTypeSelect : MonoBehaviour {
    public Button buttonPassenger;
    public Button buttonCargo;
    public Button buttonStopover;
    public Image imageStopover;
    public Sprite[] spriteStopover;
    public Text textRouteNotice;
    public RectTransform rectTrRouteNotice;
    public RectTransform rectTrCanvas;

    private RectTransform rect_tr;
    private Global gl;
    /// <summary>
    /// Stays -1 until setNotice is called; clearNotice hides the bubble but leaves the last type.
    /// </summary>
    private int notice_type = -1;
    private Camera _camera;

    public int NoticeType
    {
        get
        {
            return notice_type;
        }
    }

    void Awake()
    {
        rect_tr = GetComponent<RectTransform>();
        gl = SceneLoader.gl;
        _camera = Camera.main;
    }

    void OnEnable()
    {
        updatePosition();
    }

    void Update()
    {
        updatePosition();
    }

    void updatePosition()
    {
        // A negative index means no city is selected, and the panel keeps its last position.
        if (gl.SelectedCity < 0)
        {
            return;
        }

        if (gl.MapType == 0)
        {
            Vector3 mPosition = SceneLoader.Mmgr.GetCityPosition(gl.SelectedCity);
            Vector2 v;

            if (Vector3.Dot(_camera.transform.forward, mPosition) > 0.0f)
            {
                v = new Vector2(-2000.0f, -2000.0f);
            }
            else
            {
                // Viewport coordinates from 0 to 1 are shifted to run from -0.5 to 0.5 around the
                // centre and scaled by the canvas size. For example, (0.75, 0.5) on a 1280×720
                // canvas gives (320, 0). The upward offset 200 / fov shrinks as the field of view
                // grows: a fov of 40 adds 5.
                Vector3 tmpV = _camera.WorldToViewportPoint(mPosition);
                v = new Vector2(tmpV.x - 0.5f, tmpV.y - 0.5f);
                v.x *= rectTrCanvas.sizeDelta.x;
                v.y *= rectTrCanvas.sizeDelta.y;
                v.y += 200.0f / _camera.fieldOfView;
            }

            rect_tr.anchoredPosition = v;
        }
        else
        {
            // On the 2D map the city position is scaled by 1.125, and the lift grows with the map
            // scale.
            Vector2 v = SceneLoader.Mmgr.GetCityPosition(gl.SelectedCity) * 1.125f;
            v.y += 2.2f * g.map_mgr_2d.MapScale;

            rect_tr.anchoredPosition = v;
        }
    }

    public void setNotice(int type, string notice)
    {
        notice_type = type;
        // The text object is renamed to this panel's GameObject name.
        textRouteNotice.name = name;
        textRouteNotice.text = notice;
        rectTrRouteNotice.gameObject.SetActive(true);

        Vector2 v = rectTrRouteNotice.sizeDelta;
        // The bubble is sized to the text's preferred width plus 56 units of padding.
        v.x = textRouteNotice.preferredWidth + 56.0f;
        rectTrRouteNotice.sizeDelta = v;
    }

    public void clearNotice()
    {
        textRouteNotice.text = string.Empty;
        rectTrRouteNotice.gameObject.SetActive(false);
    }
}
