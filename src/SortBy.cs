/// <summary>
/// AirportList sort columns; each value also indexes AirportList.buttonSorts.
/// </summary>
public enum SortBy
{
    City,
    Owned,
    Used,
    Unused,
    Request,
    Counter,
    Office,
    CityId
}
