/// <summary>
/// Whether a server request shows the connecting view (NetworkObject.RequestToServer).
/// </summary>
public enum Message
{
    SHOW_MESSAGE
}
