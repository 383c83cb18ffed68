using UnityEngine;

/// <summary>The night look of a runway plane: its materials darkened to a blue tint once it is painted.</summary>
public class NightPlane : MonoBehaviour
{
    void Start()
    {
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
        {
            foreach (Material material in renderer.materials)
            {
                Color color = material.color;
                material.color = new Color(color.r * 0.35f, color.g * 0.4f, color.b * 0.55f, color.a);
            }
        }
    }
}
