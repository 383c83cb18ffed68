/// <summary>
/// Values used by the title-scene views.
/// </summary>
public static class TitleGlobal
{
    /// <summary>
    /// Message box kind (1 info, 2 error/notice).
    /// </summary>
    public enum MESSAGE_INDEX
    {
        INFORM_MESSAGE = 1,
        NOTICE_MESSAGE = 2
    }

    /// <summary>
    /// Notice message numbers.
    /// </summary>
    public enum Notice
    {
        MESSAGE_169 = 169
    }

    /// <summary>
    /// Information message numbers.
    /// </summary>
    public enum Inform
    {
        MESSAGE_87 = 87
    }

    /// <summary>
    /// Page indicator sprites: INDICATOR_2 marks the current page.
    /// </summary>
    public enum Indicator
    {
        INDICATOR_1,
        INDICATOR_2
    }
}
