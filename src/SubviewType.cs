/*
 * Subview kinds; None is 0, the rest auto-number 1 to 10.
 */
using UnityEngine;

public enum SubviewType
{
    None = 0, Alarm, MakeRoute, MakeSoRoute, RouteManagement, Ending, RouteList, AirportList, UserAirportList, AirportUI, CompanyList, 
}
