using UnityEngine;

/// <summary>The sound of a runway plane (a blank clip).</summary>
public class PlaneAudio : MonoBehaviour
{
    public void init(int model) { }
}
