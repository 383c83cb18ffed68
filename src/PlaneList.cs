using UnityEngine;

/// <summary>The fleet by model (prefab SubView/PlaneList/PlaneListVC): model, total, unused, on order, leased.</summary>
public class PlaneList : BaseObject
{
    public int[,] inventory = new int[0, 5];

    public void TabList(int row) { }
}
