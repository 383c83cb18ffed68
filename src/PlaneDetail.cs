using UnityEngine;

/// <summary>One plane model in order mode, or one owned plane (prefab SubView/PlaneList/PlaneDetailVC).</summary>
public class PlaneDetail : BaseObject
{
    public void Back() { }
}
