using UnityEngine;

/// <summary>Walks the tutorial steps that TutorialStep names.</summary>
public class TutorialManager : MonoBehaviour
{
    public int EndIdx;

    public void Next()
    {
    }
}
