/*
 * Keeps the first instance's object alive across scene loads and destroys any later copies.
 */
using UnityEngine;
public class GooglePlayMgr : MonoBehaviour
{
    private static int awake_count = 0;
    void Awake()
    {
        // The count is static, so objects created after the first see it above zero.
        if (awake_count > 0)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        awake_count++;
    }
}
