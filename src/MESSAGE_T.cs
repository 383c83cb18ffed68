/// <summary>
/// Message numbers (indexes into Global.MessageContent) for the typed message box overloads.
/// </summary>
public enum MESSAGE_T
{
    COMPLETED_SET = 26,
    CANCEL_CONFIRM_CANCELED_SCHEDULE = 243,
    CONFIRM_CHANGE_FARE_SCHEDULE_ALL = 244
}
