/// <summary>Alarms, news and the economy history that the monthly turn keeps.</summary>
public static class Info
{
    /// <summary>News indexes of the city and airport news, past the literal ones.</summary>
    public enum NewsNum
    {
        NewCity = 18,
        CityDevelop = 19,
        BuildAirport = 20
    }

    public static void AddNewAlarm(int msg_index, int arg0, int arg1, int arg2, int turn)
    {
    }

    public static void AddNewNews(int msg_index, int arg0, int arg1, int arg2, int turn)
    {
    }

    public static void DeleteOldAlarm()
    {
    }

    public static void DeleteOldNews()
    {
    }

    public static void UpdateEconomyHistory()
    {
    }
}
