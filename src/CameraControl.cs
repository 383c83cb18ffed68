/*
 * Turns one-finger drags into panning of a pivot object and two-finger gestures into yaw rotation
 * plus zoom along the camera's local z axis. After a drag is released, the pan keeps going with a
 * decaying glide. Each frame, Update runs TouchBegan, TouchMoved, TouchEnded and MultiTouch in
 * that order, unless the ending flag, the airport sub view or a preset camera shot is active. The
 * fields touch_vec and past_touch_pos carry the gesture state from one frame to the next.
 * setCameraAnimation saves the current pose and jumps to a preset view, and resetCameraPosition
 * restores the saved pose, directly or three seconds after setBusinessObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraControl : MonoBehaviour
{
    /// <summary>
    /// Pivot that CameraMove translates and CameraRotate yaws. Its world position is clamped to x
    /// in [-100, 100] and z in [-200, 200].
    /// </summary>
    public GameObject _CameraMoveObject;
    /// <summary>
    /// Only the local z of this camera is used, as the zoom distance from the pivot; MultiTouch
    /// keeps it in [minZoom, maxZoom].
    /// </summary>
    public Camera _MainCamera;
    public GameObject _AudioListenerObject;
    public GameObject _endingParticle;

    /// <summary>
    /// Last drag step in screen pixels. While isCameraMoving is true, Update shrinks it each frame
    /// and keeps panning, which gives the glide after release.
    /// </summary>
    private Vector2 touch_vec = Vector2.zero;

    /// <summary>
    /// Half-width of the pan area on world x; the z limit in CameraMove is twice this value.
    /// </summary>
    float limitCameraDistance = 100;

    Vector2 touchPos0;
    Vector2 touchPos1;
    /// <summary>
    /// Pan factor that Update recomputes each frame from frame time, zoom distance and
    /// g.gl.ZoomSpeed.
    /// </summary>
    float sensitivity;
    Vector2 touch_pos;
    /// <summary>
    /// Screen position from the previous frame; during two-finger gestures it holds the midpoint of
    /// both fingers.
    /// </summary>
    Vector2 past_touch_pos;

    /// <summary>
    /// Set only when a single touch begins outside UI, and cleared when it ends; TouchMoved pans
    /// only while this is true.
    /// </summary>
    bool is_camera_move;

    // Distance in touch where zoom starts
    const float minPinchDistance = 0.0f;

    // Ratio determines sensitivity for zooming
    float pinchDistanceDelta;
    float pinchDistance;
    /// <summary>
    /// Set to 5 in Awake; it scales both the pinch distance change and the rotation angle.
    /// </summary>
    float pinchRatio;

    // Speed where camera zooms in
    const float perspectiveZoomSpeed = 0.125f;
    const float orthoZoomSpeed = 0.125f;

    /// <summary>
    /// The camera sits at local (0, 0, z), so -60 is 60 units from the pivot (farthest) and -20 is
    /// 20 units (nearest).
    /// </summary>
    float minZoom = -60;
    float maxZoom = -20;

    #region CAMERA ANIMATION
    /// <summary>
    /// The saved pose lets resetCameraPosition undo setCameraAnimation; isCameraAnimation blocks
    /// touch handling in Update while a preset shot is shown.
    /// </summary>
    private Vector3 savedCameraPos;
    private Vector3 savedCameraRotation;
    private Vector3 savedCameraZoom;
    private bool isCameraAnimation;
    #endregion

    void Awake()
    {
        pinchRatio = 5.0f;
    }

    void OnEnable()
    {
        // Registers this instance globally each time it is enabled; OnDisable clears it so
        // nothing keeps calling a disabled camera.
        g.airport_camera_control = this;
    }

    void OnDisable()
    {
        g.airport_camera_control = null;
    }

    void Update()
    {
        if (!g.gl.IsEnding)
        {
            if (!SceneLoader.gl.IsAirportSubView && !isCameraAnimation)
            {
                // The factor is negative because z is negative, so the pivot moves opposite to the
                // finger. Farther zoom pans faster. Example: deltaTime 0.016, z -40, ZoomSpeed 1
                // gives 2 * 0.016 * (-40 / 50) = -0.0256.
                sensitivity = (2.0f * Time.deltaTime) * (_MainCamera.transform.localPosition.z / 50) * g.gl.ZoomSpeed;

                // Each handler checks touchCount itself, so in any frame only the single-finger
                // handlers or MultiTouch can act. TouchBegan must run before TouchMoved so that
                // past_touch_pos is set first.
                TouchBegan();
                TouchMoved();
                TouchEnded();
                MultiTouch();
            }

            // This check sits outside the input guard, so a glide keeps running during a sub view
            // or preset shot, using the last computed sensitivity.
            if (isCameraMoving())
            {
                // Example: a 10-pixel step drops below 1 pixel after 32 multiplications by 0.93
                // (10 * 0.93^32 is about 0.98), and isCameraMoving then returns false.
                touch_vec *= 0.93f;
                CameraMove(touch_vec.x, touch_vec.y);
            }
        }
    }

    /// <summary>
    /// Acts only on the first frame of a single touch; it anchors the drag and stops any glide
    /// still running.
    /// </summary>
    private void TouchBegan()
    {
        bool check_touch_objects = false;

        if (Input.touchCount != 1)
        {
            return;
        }

        if (Input.GetTouch(0).phase != TouchPhase.Began)
        {
            return;
        }

        touch_pos = Input.GetTouch(0).position;



        // A touch that begins over an EventSystem UI element does not start a drag, so buttons
        // don't pan the view.
        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
        {
            check_touch_objects = true;
        }

        if (check_touch_objects)
        {
            return;
        }

        // Clears the glide so touching the screen stops the camera at once.
        touch_vec = Vector2.zero;

        if (!SceneLoader.gl.IsAirportSubView)
        {
            past_touch_pos = touch_pos;
            is_camera_move = true;
        }


    }
    /// <summary>
    /// Pans by the pixel step since the last frame and keeps that step in touch_vec, so the glide
    /// after release continues at the last finger speed.
    /// </summary>
    private void TouchMoved()
    {
        if (Input.touchCount != 1)
        {
            return;
        }

        if (Input.GetTouch(0).phase != TouchPhase.Moved)
        {
            return;
        }

        touch_pos = Input.GetTouch(0).position;

        if (is_camera_move)
        {
            touch_vec = touch_pos - past_touch_pos;

            if (touch_vec.magnitude == 0)
            {
                return;
            }
            else
            {
                CameraMove(touch_vec.x, touch_vec.y);
            }

            past_touch_pos = touch_pos;
        }
    }

    /// <summary>
    /// Clears is_camera_move but leaves touch_vec, so the last step turns into the glide.
    /// </summary>
    private void TouchEnded()
    {
        bool check_touch_objects = false;

        if (Input.touchCount != 1)
        {
            return;
        }

        if (Input.GetTouch(0).phase != TouchPhase.Ended)
        {
            return;
        }

        if (is_camera_move)
        {
            is_camera_move = false;
        }

        touch_pos = Input.GetTouch(0).position;

        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
        {
            check_touch_objects = true;
        }

        if (check_touch_objects)
        {
            return;
        }
    }

    /// <summary>
    /// Handles two fingers: it rotates on every such frame and zooms when the distance between the
    /// fingers changes. It does nothing while either finger is over UI.
    /// </summary>
    void MultiTouch()
    {
        bool check_touch_objects = false;

        if (Input.touchCount != 2)
        {
            return;
        }

        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
        {
            check_touch_objects = true;
        }
        if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(1).fingerId))
        {
            check_touch_objects = true;
        }

        if (check_touch_objects)
        {
            return;
        }


        Touch oldTouch0 = Input.touches[0];
        Touch oldTouch1 = Input.touches[1];

        // When a finger lands, the glide is cleared and the anchor moves to the two-finger
        // midpoint, so the old one-finger anchor does not cause a jump.
        if (oldTouch0.phase == TouchPhase.Began || oldTouch1.phase == TouchPhase.Began)
        {
            touch_vec = Vector2.zero;
            past_touch_pos = (oldTouch0.position + oldTouch1.position) / 2.0f;
        }

        // Calculate must run first; it sets pinchDistanceDelta, which the zoom block below reads.
        Calculate();
        CameraRotate();


        if (Mathf.Abs(pinchDistanceDelta) > 0)
        {
            // Example: the fingers spread 4 pixels, so Calculate gives 4 * 5 = 20, and 20 * 0.125
            // * ZoomSpeed 1 = 2.5 moves z from -40 to -37.5, nearer the pivot.
            _MainCamera.transform.localPosition = new Vector3(0, 0, _MainCamera.transform.localPosition.z + pinchDistanceDelta * perspectiveZoomSpeed * g.gl.ZoomSpeed);
            // Clamps z and also resets local x and y to 0.
            _MainCamera.transform.localPosition = new Vector3(0, 0, Mathf.Clamp(_MainCamera.transform.localPosition.z, minZoom, maxZoom));

            // The midpoint drift becomes touch_vec, so Update pans with it in this frame and
            // glides after the gesture; this happens only on frames where the pinch distance
            // changed.
            touch_vec = (oldTouch0.position + oldTouch1.position) / 2.0f - past_touch_pos;

            if (touch_vec.magnitude != 0)
            {
                past_touch_pos = (oldTouch0.position + oldTouch1.position) / 2.0f;
            }
        }

        // When one finger lifts, the anchor jumps to the finger that stays, so the next drift is
        // measured from it.
        if (oldTouch0.phase == TouchPhase.Ended || oldTouch1.phase == TouchPhase.Ended)
        {
            if (oldTouch0.phase == TouchPhase.Ended)
            {
                past_touch_pos = Input.GetTouch(1).position;
            }
            else if (oldTouch1.phase == TouchPhase.Ended)
            {
                past_touch_pos = Input.GetTouch(0).position;
            }
        }
    }

    bool isCameraMoving()
    {
        // The int cast truncates, so steps below 1 pixel count as stopped; for example (0.9, -0.5)
        // returns false.
        if ((int)Mathf.Abs(touch_vec.x) > 0 || (int)Mathf.Abs(touch_vec.y) > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Compares the angle of the line between the fingers now with its angle before this frame's
    /// deltaPosition, and yaws the pivot by the scaled difference.
    /// </summary>
    void CameraRotate()
    {
        float touchAngle = 0;
        float startAngle = 0;

        Touch oldTouch1 = Input.touches[0];
        Touch oldTouch2 = Input.touches[1];
        startAngle = Angle(oldTouch1.position, oldTouch2.position);
        float endAngle = Angle(oldTouch1.position - oldTouch1.deltaPosition, oldTouch2.position - oldTouch2.deltaPosition);

        // DeltaAngle gives the signed shortest turn from the old angle to the new one. Example:
        // 10° to 12° gives 2, and 2 * PI * 5 * ZoomSpeed 1 is about 31.4° of yaw.
        touchAngle = Mathf.DeltaAngle(endAngle, startAngle);

        if (Mathf.Abs(touchAngle) > 0)
        {
            touchAngle *= Mathf.PI * pinchRatio * g.gl.ZoomSpeed;
        }
        else
        {
            startAngle = touchAngle = 0;
        }

        Quaternion _targetQuaternion = _CameraMoveObject.transform.rotation;

        if (Mathf.Abs(touchAngle) > 0)
        {
            Vector3 vec = Vector3.zero;
            vec.y = touchAngle;

            // Multiplying on the right applies the yaw about the pivot's own local y axis.
            _targetQuaternion = _targetQuaternion * Quaternion.Euler(vec);
        }

        _CameraMoveObject.transform.rotation = _targetQuaternion;
    }

    /// <summary>
    /// Returns the counterclockwise angle of pos2 - pos1 from +x, in [0, 360). Vector2.Angle alone
    /// is unsigned, in [0, 180]. Cross.z equals -from.y, so for vectors pointing downward the
    /// result becomes 360 minus the angle. Example: (0, -1) gives 90, which is flipped to 270.
    /// </summary>
    private float Angle(Vector2 pos1, Vector2 pos2)
    {
        Vector2 from = pos2 - pos1;
        Vector2 to = new Vector2(1, 0);

        float result = Vector2.Angle(from, to);
        Vector3 cross = Vector3.Cross(from, to);

        if (cross.z > 0)
        {
            result = 360.0f - result;
        }

        return result;
    }

    /// <summary>
    /// Screen x moves the pivot along its local x axis and screen y along its local z axis; the
    /// result is then clamped in world space.
    /// </summary>
    void CameraMove(float moveX, float moveY)
    {
        _CameraMoveObject.transform.Translate(new Vector3(moveX * sensitivity, 0, moveY * sensitivity), Space.Self);

        // Any clamp also forces world y to 0. Example: x 105 becomes 100 and z stays as it was.
        if (_CameraMoveObject.transform.position.x < -limitCameraDistance)
        {
            _CameraMoveObject.transform.position = new Vector3(-limitCameraDistance, 0, _CameraMoveObject.transform.position.z);
        }
        else if (_CameraMoveObject.transform.position.x > limitCameraDistance)
        {
            _CameraMoveObject.transform.position = new Vector3(limitCameraDistance, 0, _CameraMoveObject.transform.position.z);
        }

        if (_CameraMoveObject.transform.position.z < -limitCameraDistance * 2 )
        {
            _CameraMoveObject.transform.position = new Vector3(_CameraMoveObject.transform.position.x, 0, -limitCameraDistance * 2);
        }
        else if (_CameraMoveObject.transform.position.z > limitCameraDistance * 2)
        {
            _CameraMoveObject.transform.position = new Vector3(_CameraMoveObject.transform.position.x, 0, limitCameraDistance * 2);
        }
    }

    /// <summary>
    /// Resets both values every call. It measures only when a finger moved, and the delta is
    /// positive when the fingers spread and negative when they pinch.
    /// </summary>
    private void Calculate()
    {
        pinchDistance = pinchDistanceDelta = 0;

        if (Input.touchCount == 2)
        {
            Touch oldTouch0 = Input.touches[0];
            Touch oldTouch1 = Input.touches[1];

            if (oldTouch0.phase == TouchPhase.Moved || oldTouch1.phase == TouchPhase.Moved)
            {
                pinchDistance = Vector2.Distance(oldTouch0.position, oldTouch1.position);
                // Distance between the fingers in the previous frame, rebuilt by subtracting this
                // frame's deltaPosition from each position.
                float oldTouchDistance = Vector2.Distance(oldTouch0.position - oldTouch0.deltaPosition, oldTouch1.position - oldTouch1.deltaPosition);

                pinchDistanceDelta = pinchDistance - oldTouchDistance;

                if (Mathf.Abs(pinchDistanceDelta) > 0)
                {
                    pinchDistanceDelta *= pinchRatio;
                }
                else
                {
                    pinchDistance = pinchDistanceDelta = 0;
                }
            }
        }
    }

    private float getAngle(Vector2 pos_1, Vector2 pos_2)
    {
        float dx = pos_2.x - pos_1.x;
        float dy = pos_2.y - pos_1.y;

        float rad = Mathf.Atan2(dx, dy);

        float degree = rad * 180 / Mathf.PI;

        degree %= 360;

        return degree;
    }

    /// <summary>
    /// Saves this object's pose and the camera's world position, then jumps to a preset: 0 hotel, 1
    /// limousine, 2 travel, 3 fuel tank, 4 warehouse, 5 maintenance, 7 branch. Any other value
    /// still saves the pose and blocks input, but leaves the view unchanged.
    /// </summary>
    public void setCameraAnimation(int selected_type)
    {
        isCameraAnimation = true;
        this.savedCameraPos = this.transform.position;
        this.savedCameraRotation = this.transform.eulerAngles;
        // Stored as the camera's world position; resetCameraPosition writes it back as a world
        // position too.
        this.savedCameraZoom = _MainCamera.transform.position;
        if (selected_type == 0)
        {
            transform.position = AirportCameraSet.CamPosition.Hotel;
            transform.eulerAngles = AirportCameraSet.CamRotation.Hotel;
            _MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Hotel;
        }
        else if (selected_type == 1)
        {
            transform.position = AirportCameraSet.CamPosition.Limousine;
            transform.eulerAngles = AirportCameraSet.CamRotation.Limousine;
            _MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Limousine;
        }
        else if (selected_type == 2)
        {
            transform.position = AirportCameraSet.CamPosition.Travel;
            transform.eulerAngles = AirportCameraSet.CamRotation.Travel;
            _MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Travel;
        }
        else if (selected_type == 4)
        {
            transform.position = AirportCameraSet.CamPosition.Warehouse;
            transform.eulerAngles = AirportCameraSet.CamRotation.Warehouse;
            _MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Warehouse;
        }
        else if (selected_type == 5)
        {
            transform.position = AirportCameraSet.CamPosition.Maintenance;
            transform.eulerAngles = AirportCameraSet.CamRotation.Maintenance;
            _MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Maintenance;
        }
        else if (selected_type == 3)
        {
            transform.position = AirportCameraSet.CamPosition.FuelTank;
            transform.eulerAngles = AirportCameraSet.CamRotation.FuelTank;
            _MainCamera.transform.localPosition = AirportCameraSet.CamZoom.FuelTank;
        }
        else if (selected_type == 7)
        {
            transform.position = AirportCameraSet.CamPosition.Branch;
            transform.eulerAngles = AirportCameraSet.CamRotation.Branch;
            _MainCamera.transform.localPosition = AirportCameraSet.CamZoom.Branch;
        }
    }

    /// <summary>
    /// Places this object at the preset for the current airport level and sets a random yaw of 0 to
    /// 359°. The camera z is -58, -57 or -56, because the integer Random.Range excludes its
    /// maximum.
    /// </summary>
    public void setRandomCameraPosition()
    {
        int current_level = g.gl.AirportInfo[g.gl.SelectedCityforAirport].level;

        if (current_level >= 0)
        {
            Vector3[] vRotate = new Vector3[8];
            vRotate[0] = new Vector3(3, 0, 85);
            vRotate[1] = new Vector3(8, 0, 90);
            vRotate[2] = new Vector3(0, 0, 50);
            vRotate[3] = new Vector3(0, 0, 50);
            vRotate[4] = new Vector3(0, 0, 50);
            vRotate[5] = new Vector3(0, 0, 14);
            vRotate[6] = new Vector3(0, 0, 10);
            vRotate[7] = new Vector3(0, 0, -25);

            transform.position = vRotate[current_level];
            transform.eulerAngles = new Vector3(0, Random.Range(0, 360), 0);
            _MainCamera.transform.localPosition = new Vector3(0, 0, Random.Range(-58, -55));
        }
    }

    public void setBusinessObject()
    {
        // Invoke looks the method up by name, so the string must stay equal to
        // resetCameraPosition's name.
        Invoke("resetCameraPosition", 3.0f);
    }

    public void resetCameraPosition()
    {
        // Clearing the flag lets Update handle touches again from the next frame.
        isCameraAnimation = false;
        transform.position = savedCameraPos;
        transform.eulerAngles = savedCameraRotation;
        _MainCamera.transform.position = savedCameraZoom;
    }
}
