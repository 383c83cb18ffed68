using UnityEngine;

/// <summary>The month's news (prefab SubView/NewsVC).</summary>
public class NewsVC : MonoBehaviour
{
    public void Close()
    {
        Destroy(gameObject);
    }
}
