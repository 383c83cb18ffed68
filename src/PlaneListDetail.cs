using UnityEngine;

/// <summary>The planes of one model (prefab SubView/PlaneList/PlaneListDetailVC).</summary>
public class PlaneListDetail : BaseObject
{
    public void OKFromSetRenovation() { }
}
