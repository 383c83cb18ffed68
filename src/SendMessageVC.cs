using UnityEngine;

/// <summary>Writes and sends a mail (prefab SubView/Message/SendMessageVC).</summary>
public class SendMessageVC : NetworkObject
{
}
