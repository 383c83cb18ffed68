using UnityEngine;

/// <summary>The night look of a runway plane.</summary>
public class NightPlane : MonoBehaviour
{
}
