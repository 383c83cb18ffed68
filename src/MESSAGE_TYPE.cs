/// <summary>
/// Message box style for the typed showMessageBox overloads. Each value is the box kind it stands
/// for (1 info, 2 error/notice, 3 yes-no). NOTICE is used for questions answered in
/// closeMessageYes (CityInvestmentVC: messages 219, 220, 227), so it is a yes-no box and shares
/// its value with YESNO.
/// </summary>
public enum MESSAGE_TYPE
{
    NORMAL = 1,
    ERROR = 2,
    NOTICE = 3,
    YESNO = 3,
    RED_YESNO = 3
}
