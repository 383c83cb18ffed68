using UnityEngine;

/// <summary>
/// Base for one scroll-view item: it caches its RectTransform in Awake and keeps a controller from
/// Init. Subclasses override UpdateUnit and Selected, which are empty here.
/// </summary>
public class ScrollViewUnit : MonoBehaviour
{
    protected int main_idx;
    protected MonoBehaviour unit_controller;

    RectTransform rect_tr;
    public RectTransform RectTr {
        get {
            return rect_tr;
        }
    }

    protected virtual void Awake()
    {
        rect_tr = GetComponent<RectTransform>();
    }

    public virtual void Init(MonoBehaviour _unit_controller) {
        unit_controller = _unit_controller;
    }

    public virtual void UpdateUnit(int main_idx)
    {
        
    }

    public virtual void Selected(bool selected)
    {

    }
}
