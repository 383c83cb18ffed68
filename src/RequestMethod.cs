/// <summary>
/// Passed as a byte where NetworkObject.RequestToServer reads show_connecting, so POST (1) shows
/// the connecting view like the three-argument overload does.
/// </summary>
public enum RequestMethod
{
    POST = 1
}
