/// <summary>
/// Message box style used by the full-version purchase flow, valued as the box kind
/// (1 info, 2 error/notice, 3 yes-no). PURCHASE_FULL asks to buy (message 241).
/// </summary>
public enum MessageState
{
    OK = 1,
    CAPTION_OK = 2,
    PURCHASE_FULL = 3
}
