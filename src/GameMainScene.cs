using UnityEngine;

/// <summary>
/// The root of the main scene: sub-views are parented to its transform. While the airport scene
/// is open over it, the main objects are hidden and the view the player came from is remembered,
/// to be shown again on the way back.
/// </summary>
public class GameMainScene : MonoBehaviour
{
    /// <summary>Set when routes changed while the scene was hidden; the lines are redrawn on return.</summary>
    public bool RedrawRouteHolder;

    private GameObject from_view;

    private void Awake()
    {
        SceneLoader.GameMainScene = this;
    }

    /// <summary>Remembers the view the player leaves for the airport, and hides it.</summary>
    public void SetGameMainObject(GameObject view)
    {
        from_view = view;
        if (view != null)
        {
            view.SetActive(false);
        }
    }

    /// <summary>Hides or shows the main objects; show_view also shows the remembered view again.</summary>
    public void SetGameMainObject(bool visible, bool show_view)
    {
        gameObject.SetActive(visible);
        if (SceneLoader.Pmgr != null)
        {
            SceneLoader.Pmgr.gameObject.SetActive(visible);
        }
        if (visible && RedrawRouteHolder && SceneLoader.Mmgr != null)
        {
            RedrawRouteHolder = false;
            SceneLoader.Mmgr.ReDrawLine();
        }
        if (show_view && from_view != null)
        {
            from_view.SetActive(true);
            from_view = null;
        }
    }

    /// <summary>Removes the main objects before the main scene loads again.</summary>
    public void DestroyGameMainObject()
    {
        if (SceneLoader.Pmgr != null)
        {
            Destroy(SceneLoader.Pmgr.gameObject);
        }
        Destroy(gameObject);
    }
}
