/*
 * Integer identifiers for the tutorial steps, numbered contiguously from WELCOME_0 at 0 to
 * TUTORIAL_END at 35 with no gaps or repeats. Because they are plain int constants rather than an
 * enum, any int can be stored where a step is expected, and values can be compared or incremented
 * arithmetically. The numeric order follows the declaration order, with TUTORIAL_END as the
 * largest value and WELCOME_0 as the smallest.
 */
using UnityEngine;

public static class TutorialStep
{
	public const int WELCOME_0						= 0;
	public const int WELCOME_1						= 1;
	public const int WELCOME_2						= 2;
	public const int WELCOME_3						= 3;
	public const int WELCOME_4						= 4;
	public const int ORDER_PLANE_BUTTON				= 5;
	public const int SELECT_BUY_PLANE_MODEL			= 6;
	public const int PLANE_DETAIL					= 7;
	public const int SEAT_CONFIGURATION				= 8;
	public const int UPGRADE_PLANE					= 9;
	public const int CONFIRM_BUY_PLANE				= 10;
	public const int WAIT_PLANE_DELIVERY			= 11;
	public const int TOUCH_START_CITY				= 12;
	public const int TOUCH_END_CITY					= 13;
	public const int SELECT_ROUTE_TYPE				= 14;
	public const int MAKE_ROUTE_VIEW				= 15;
	public const int AIRPORT_LOADING				= 16;
	public const int SLOT_BUTTON					= 17;
	public const int SLOT_REQUEST					= 18;
	public const int WAIT_SLOT_REQUEST				= 19;
	public const int GO_GAME_MAIN					= 20;
	public const int CONFIRM_MAKE_ROUTE 			= 21;
	public const int SELECT_PLANE 					= 22;
	public const int CONFIRM_SELECT_PLANE 			= 23;
	public const int SCHEDULE_FARE 					= 24;
	public const int CHANGE_SERVICE_BUTTON 			= 25;
	public const int CHANGE_SERVICE_SET 			= 26;
	public const int CONFIRM_SERVICE 				= 27;
    /// <summary>
    /// Spacing here switches from tabs to spaces, but values continue in sequence from 27.
    /// </summary>
    public const int CONFIRM_END_MAKE_ROUTE_MESSAGE	= 28;
    public const int CONFIRM_END_MAKE_ROUTE 		= 29;
    public const int TURNOVER_BUTTON				= 30;
    public const int TURNOVER_PROCESSING			= 31;
    public const int TURNOVER_INFO_REPORT			= 32;
    public const int TURNOVER_INFO_SHOW_ROUTE		= 33;
    public const int TUTORIAL_END_MESSAGE			= 34;
    public const int TUTORIAL_END					= 35;
}
