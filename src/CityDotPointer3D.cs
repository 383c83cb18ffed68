using UnityEngine;

/// <summary>A city dot on the globe (prefab Prefabs/GameMain/dot): its transform, renderer and mesh.</summary>
public class CityDotPointer3D : MonoBehaviour
{
    public Transform tr;
    public Renderer _renderer;
    public MeshFilter mesh_filter;

    private void Awake()
    {
        tr = transform;
        _renderer = GetComponent<Renderer>();
        mesh_filter = GetComponent<MeshFilter>();
    }
}
