/// <summary>
/// Global.MapType values: 0 is the 3D globe.
/// </summary>
public enum MapType
{
    MAP_3D = 0
}
