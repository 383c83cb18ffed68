using UnityEngine;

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

    // Alarms and news are kept for a year of turns.
    private const int AlarmKeepTurns = 12;
    private const int NewsKeepTurns = 12;
    // The most alarms kept, as Login caps the alarm count it loads.
    private const int MaxAlarmNum = 50;

    /// <summary>
    /// Appends an alarm to gl.Alarm (oldest first; AlarmVC sorts by date) and flags it as new.
    /// </summary>
    public static void AddNewAlarm(int msg_index, int arg0, int arg1, int arg2, int turn)
    {
        Global gl = g.gl;

        Global.alarm alarm = new Global.alarm();
        // Ids stay unique in the list: one past the last entry's id.
        if( gl.Alarm.Count == 0 )
        {
            alarm.idx = 0;
        }
        else
        {
            alarm.idx = gl.Alarm[gl.Alarm.Count - 1].idx + 1;
        }
        alarm.msg_index = msg_index;
        alarm.arg = new int[3];
        alarm.arg[0] = arg0;
        alarm.arg[1] = arg1;
        alarm.arg[2] = arg2;
        alarm.turn = turn;

        gl.Alarm.Add( alarm );
        gl.AlarmNum = gl.Alarm.Count;
        gl.IsNewAlarm = true;
    }

    /// <summary>
    /// Puts a news item in slot 0 of gl.News, newest first: the others move down one slot and the
    /// oldest falls off once all 30 are used. The first NewNewsCount slots are this turn's news.
    /// </summary>
    public static void AddNewNews(int msg_index, int arg0, int arg1, int arg2, int turn)
    {
        Global gl = g.gl;

        int last = Mathf.Min( gl.NewsNum, gl.News.Length - 1 );
        for( int i = last; i > 0; i-- )
        {
            gl.News[i].msg_index = gl.News[i - 1].msg_index;
            for( int k = 0; k < 3; k++ )
            {
                gl.News[i].arg[k] = gl.News[i - 1].arg[k];
            }
            gl.News[i].turn = gl.News[i - 1].turn;
        }

        gl.News[0].msg_index = msg_index;
        gl.News[0].arg[0] = arg0;
        gl.News[0].arg[1] = arg1;
        gl.News[0].arg[2] = arg2;
        gl.News[0].turn = turn;

        if( gl.NewsNum < gl.News.Length )
        {
            gl.NewsNum++;
        }
        if( gl.NewNewsCount < gl.NewsNum )
        {
            gl.NewNewsCount++;
        }
    }

    /// <summary>
    /// Drops alarms a year old or older, then the oldest ones past MaxAlarmNum.
    /// </summary>
    public static void DeleteOldAlarm()
    {
        Global gl = g.gl;

        gl.Alarm.RemoveAll( alarm => gl.TurnNum - alarm.turn >= AlarmKeepTurns );
        if( gl.Alarm.Count > MaxAlarmNum )
        {
            gl.Alarm.RemoveRange( 0, gl.Alarm.Count - MaxAlarmNum );
        }
        gl.AlarmNum = gl.Alarm.Count;
    }

    /// <summary>
    /// Runs as a turn starts: drops news a year old or older (keeping the newest-first order) and
    /// starts the count of this turn's new news.
    /// </summary>
    public static void DeleteOldNews()
    {
        Global gl = g.gl;

        int kept = 0;
        for( int i = 0; i < gl.NewsNum; i++ )
        {
            if( gl.TurnNum - gl.News[i].turn >= NewsKeepTurns )
            {
                continue;
            }

            if( kept != i )
            {
                gl.News[kept].msg_index = gl.News[i].msg_index;
                for( int k = 0; k < 3; k++ )
                {
                    gl.News[kept].arg[k] = gl.News[i].arg[k];
                }
                gl.News[kept].turn = gl.News[i].turn;
            }
            kept++;
        }
        gl.NewsNum = kept;
        gl.NewNewsCount = 0;
    }

    /// <summary>
    /// Shifts the traveller index and fuel price histories one month older (slot 0 is the newest,
    /// slot 59 is dropped) and records this month's values in slot 0. The traveller index is the
    /// mean over all cities of (business + tourism level)^1.4, as GameManager starts it.
    /// </summary>
    public static void UpdateEconomyHistory()
    {
        Global gl = g.gl;

        for( int i = gl.TravelerHistory.Length - 1; i > 0; i-- )
        {
            gl.TravelerHistory[i] = gl.TravelerHistory[i - 1];
        }
        for( int i = gl.FuelPriceHistory.Length - 1; i > 0; i-- )
        {
            gl.FuelPriceHistory[i] = gl.FuelPriceHistory[i - 1];
        }

        float traveler = 0;
        for( int i = 0; i < Global.CityNum; i++ )
        {
            traveler += Mathf.Pow( gl.City[i].busi_level + gl.City[i].tour_level, 1.4f );
        }
        gl.TravelerHistory[0] = traveler / Global.CityNum;
        gl.FuelPriceHistory[0] = gl.FuelPrice;
    }
}
