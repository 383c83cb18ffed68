/// <summary>
/// Message box style used when leaving the game, valued as the box kind
/// (2 error/notice, 3 yes-no).
/// </summary>
public enum USER_MESSGE_TYPE
{
    OK = 2,
    OK_CANCEL = 3
}
