using UnityEngine;

/// <summary>The root of the main scene: sub-views are parented to its transform.</summary>
public class GameMainScene : MonoBehaviour
{
    public bool RedrawRouteHolder;

    private void Awake()
    {
        SceneLoader.GameMainScene = this;
    }

    public void SetGameMainObject(GameObject from_view)
    {
    }

    public void SetGameMainObject(bool visible, bool show_view)
    {
    }

    public void DestroyGameMainObject()
    {
    }
}
