using UnityEngine;

/// <summary>The edit hub of an existing route (prefab SubView/MakeRoute/RouteManagementVC).</summary>
public class RouteManagement : NetworkObject
{
    public enum FromViewType { None, GameMain, Mail }

    public static FromViewType FromView;
}
