/// <summary>
/// Shared game values.
/// </summary>
public static class GameValue
{
    /// <summary>
    /// Route.cs state: 1 is a code-share request still waiting for the partner's answer.
    /// </summary>
    public enum CODE_SHARE
    {
        REQUEST = 1
    }
}
