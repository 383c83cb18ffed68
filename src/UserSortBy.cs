/// <summary>
/// UserAirportList sort columns; each value also indexes UserAirportList.buttonSorts.
/// </summary>
public enum UserSortBy
{
    City,
    Level,
    Profit
}
