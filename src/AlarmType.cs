/// <summary>
/// Alarm numbers (Global.Alarm msg_index) that AlarmVC.goAlarm can jump to; AlarmItem shows the
/// Go button for exactly these.
/// </summary>
public enum AlarmType
{
    CPSlot = 2,
    Destination = 7,
    AirportRequest = 8,
    AirportProfit = 10,
    LCShare = 12
}
