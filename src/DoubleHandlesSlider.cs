/*
 * A two-handle range slider driven by single-finger touch. Each frame, touchBegan, touchMoved and
 * touchEnded run in that order. A touch that begins on the selected handle starts a drag, and each
 * move shifts the selectedHandle proxy by the finger's x delta. The dragged handle follows the
 * proxy and is then clamped. Its position becomes _minValue or _maxValue, the fill is stretched
 * between the handles and OnEvent fires; the MinValue and MaxValue setters map values back to
 * positions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

	public class DoubleHandlesSlider : MonoBehaviour {
    /// <summary>
    /// Parameterless UnityEvent subclass marked serializable so OnEvent can be wired up in the
    /// Inspector.
    /// </summary>
    [System.Serializable]
    public class MyEventType : UnityEngine.Events.UnityEvent {

    };
    public RectTransform rectFill;
    public RectTransform rectHandleSlideArea;
    public RectTransform rectLeftHandle;
    public RectTransform rectRightHandle;
    /// <summary>
    /// Proxy dragged by the finger; the active handle copies its x each move, truncated or snapped
    /// to whole pixels, before clamping.
    /// </summary>
    public RectTransform selectedHandle;

    private Vector2 touch_pos;
    private Vector2 past_touch_pos;

    [SerializeField]
    [TooltipAttribute("Set Slider Min Value")]
    private float _SliderMinValue = 0.0f;

    [SerializeField]
    [TooltipAttribute("Set Slider Max Value")]
    private float _SliderMaxValue = 100.0f;
    [SerializeField]
    private float BetweenValue = 1.0f;

    [SerializeField]
    private bool _WholeNumbers = false;

    private float _maxValue = 100.0f;
    private float _minValue = 0.0f;

    /// <summary>
    /// 0 while no handle is dragged, 1 for the left handle, 2 for the right one.
    /// </summary>
    private int touchedHandle = 0;
    private int unit_width = 1;

    private float slider_width;

    public MyEventType OnEvent;

    void Awake()
    {
        slider_width = this.gameObject.GetComponent<RectTransform>().rect.width;
        // Pixels per slider unit, truncated to an int for whole-number snapping; a 300-pixel slide
        // area with max 100 gives 3.
        unit_width = (int)(rectHandleSlideArea.rect.width / _SliderMaxValue);
    }

    /// <summary>
    /// Setting either bound repositions both handles and the fill through updateSlider but does not
    /// raise OnEvent.
    /// </summary>
    public float MaxValue
    {
        get {return _maxValue;}
        set {_maxValue = value; updateSlider();}
    }
    
    public float MinValue
    {
        get {return _minValue;}
        set {_minValue = value; updateSlider();}
    }

    void Update()
    {
        touchBegan();
        touchMoved();
        touchEnded();
    }

    void touchBegan()
    {
        if(Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {

                // A drag starts only when the touch begins while a handle is the EventSystem's
                // selected object; the value is recomputed at once, so OnEvent also fires on
                // touch-down.
                if(rectLeftHandle.gameObject == EventSystem.current.currentSelectedGameObject) {

                    touch_pos   = Input.GetTouch(0).position;
                    selectedHandle.localPosition = rectLeftHandle.localPosition;
                    touchedHandle = 1;

                    setMinValue();
                }
                else if(rectRightHandle.gameObject == EventSystem.current.currentSelectedGameObject){
                    touch_pos   = Input.GetTouch(0).position;
                    selectedHandle.localPosition = rectRightHandle.localPosition;
                    touchedHandle = 2;

                    setMaxValue();
                }

                if(touchedHandle > 0) {
                    past_touch_pos = touch_pos;
                }
            }
        }
    }

    void touchMoved()
    {
        if(touchedHandle > 0) {
            if(Input.touchCount == 1) {
                if(Input.GetTouch(0).phase == TouchPhase.Moved) {
                    if(touchedHandle > 0) {
 
                        touch_pos = Input.GetTouch(0).position;
                        Vector2 move_to = touch_pos - past_touch_pos;
                        if(move_to.magnitude == 0) return;
 
                        if(touchedHandle == 1) {

                            selectedHandle.Translate(new Vector3(move_to.x, 0, 0), Space.World);

                            if(!_WholeNumbers) {
                                rectLeftHandle.anchoredPosition = new Vector2((int)selectedHandle.anchoredPosition.x, 0);
                            }
                            else {
                                // Snaps to the nearest multiple of unit_width: with unit_width 3
                                // and proxy x 7, (7 + 1) / 3 = 2 in integer division, giving 6.
                                rectLeftHandle.anchoredPosition = new Vector2( (((int)selectedHandle.anchoredPosition.x + unit_width/2)/unit_width) * unit_width, 0);
                            }

                            // Keeps the left handle at or right of the area's left edge and at
                            // least BetweenValue left of the right handle.
                            if(rectLeftHandle.anchoredPosition.x < 0) {
                                rectLeftHandle.anchoredPosition = new Vector2(0, 0);
                            }
                            else if(rectLeftHandle.localPosition.x > rectRightHandle.localPosition.x - BetweenValue) {
                                rectLeftHandle.localPosition = new Vector2(rectRightHandle.localPosition.x - BetweenValue, 0);
                            }

                            setMinValue();
                        }
                        else {

                            selectedHandle.Translate(new Vector3(move_to.x, 0, 0), Space.World);

                            if(!_WholeNumbers) {
                                // Subtracting slider_width turns the proxy's x into an offset from
                                // the right edge, so a right handle at the far end sits at 0.
                                rectRightHandle.anchoredPosition = new Vector2((int)selectedHandle.anchoredPosition.x - slider_width, 0);
                            }
                            else {

                                rectRightHandle.anchoredPosition = new Vector2(
                                    (((int)selectedHandle.anchoredPosition.x + unit_width/2)/unit_width) * unit_width
                                        - slider_width, 0);
                            }

													
                            // Keeps the right handle at x ≤ 0 and at least BetweenValue right of
                            // the left handle.
                            if(rectRightHandle.anchoredPosition.x > 0) {
                                rectRightHandle.anchoredPosition = new Vector2(0, 0);
                            }
                            else if(rectRightHandle.localPosition.x < rectLeftHandle.localPosition.x + BetweenValue) {
                                rectRightHandle.localPosition = new Vector2(rectLeftHandle.localPosition.x + BetweenValue, 0);
                            }

                            setMaxValue();

                        }

					
                        past_touch_pos = touch_pos;
                    }
                }
            }
        }
    }

    void touchEnded(){
        // An ended first touch stops the drag whatever the touch count.
        if(Input.touchCount >= 1) {
            if( Input.GetTouch(0).phase == TouchPhase.Ended ) {
                touchedHandle = 0;
            }
        }
    }

	public void OnLeftHandle() {
        Debug.Log(EventSystem.current.currentSelectedGameObject.name);
    }

    public void OnRightHandle() {
        Debug.Log(EventSystem.current.currentSelectedGameObject.name);
    }

    private void setMinValue() {
        // Maps pixels to a rounded value: with a 300-pixel area and max 100, x = 90 gives 90 / 3 =
        // 30; results below _SliderMinValue are raised to it.
        _minValue = Mathf.Round(rectLeftHandle.anchoredPosition.x/(rectHandleSlideArea.rect.width/_SliderMaxValue));
        if(_minValue < _SliderMinValue) _minValue = _SliderMinValue;
        updateFillRect();
    }

    private void setMaxValue() {
        // The right handle's x is ≤ 0, so it lowers the maximum: x = -30 gives 100 - 10 = 90;
        // results above _SliderMaxValue are cut to it.
        _maxValue = Mathf.Round(_SliderMaxValue + rectRightHandle.anchoredPosition.x/(rectHandleSlideArea.rect.width/_SliderMaxValue));
        if(_maxValue > _SliderMaxValue) _maxValue = _SliderMaxValue;
        updateFillRect();
    }

    private void updateSlider() {

        // Reverses setMinValue and setMaxValue: at 3 pixels per unit, min 30 puts the left handle
        // at 90 and max 90 puts the right one at (90 - 100) * 3 = -30.
        rectLeftHandle.anchoredPosition = new Vector2( (int)(_minValue * (rectHandleSlideArea.rect.width/_SliderMaxValue)), 0);
        rectRightHandle.anchoredPosition = new Vector2( (int)((_maxValue - _SliderMaxValue) * (rectHandleSlideArea.rect.width/_SliderMaxValue)), 0);
        rectFill.offsetMin = new Vector2(rectLeftHandle.anchoredPosition.x, 0);
        rectFill.offsetMax = new Vector2(rectRightHandle.anchoredPosition.x, 0);
    }

    private void updateFillRect() {
        rectFill.offsetMin = new Vector2(rectLeftHandle.anchoredPosition.x, 0);
        rectFill.offsetMax = new Vector2(rectRightHandle.anchoredPosition.x, 0);
        OnEvent.Invoke();
    }
}
