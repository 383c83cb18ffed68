/// <summary>A count of seconds left, shown as h:mm:ss (or m:ss under an hour).</summary>
public static class get_timer
{
    public static string getRemainTimer(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        int h = seconds / 3600, m = seconds / 60 % 60, s = seconds % 60;
        return h > 0 ? string.Format("{0}:{1:00}:{2:00}", h, m, s) : string.Format("{0}:{1:00}", m, s);
    }
}
