using UnityEngine;

/// <summary>The globe camera of the main scene: it moves to a city, zooms out and places the city labels.</summary>
public class CameraManager3D : MonoBehaviour, ICameraManager
{
    private bool is_moving;

    private void Awake()
    {
        SceneLoader.Cmgr = this;
    }

    public void SetIsMoving(bool is_moving) { this.is_moving = is_moving; }
    public bool GetIsMoving() { return is_moving; }
    public void ZoomOut() { }
    public void SetCityLabel() { }
    public void MoveToCity(int city_idx, bool animate) { }
}
