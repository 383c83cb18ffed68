using UnityEngine;

/// <summary>Turns a plane's preview model.</summary>
public class PlaneRotate : MonoBehaviour
{
    public void setModelling(Transform model) { }
}
