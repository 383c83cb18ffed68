/// <summary>
/// CitySetting list orders.
/// </summary>
public enum SORTBY
{
    LEVEL,
    NAME
}
