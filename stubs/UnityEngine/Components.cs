// Stand-in of Unity's built-in scene components (camera, renderers, lights, animation, audio,
// colliders): they keep their values; nothing is drawn or played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f, depth;
        public bool orthographic;
        public static Camera main
        {
            get
            {
                var go = GameObject.FindWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }
        // A pinhole camera over a 1280x720 screen, looking along its forward axis.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (orthographic)
                return new Vector3(0.5f + local.x / (2 * orthographicSize * Screen.width / Screen.height), 0.5f + local.y / (2 * orthographicSize), local.z);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * Math.Max(local.z, 1e-4f);
            float w = h * Screen.width / Screen.height;
            return new Vector3(0.5f + local.x / (2 * w), 0.5f + local.y / (2 * h), local.z);
        }
        /// <summary>
        /// Ignores the projection: the offset from the screen centre becomes world units in the
        /// camera's frame, whereas Unity inverts the camera's perspective or orthographic
        /// projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.position + transform.rotation * new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z); }
    }


    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        Material[] _materials, _shared;
        // Reading materials gives the renderer its own copies of the shared ones, named as Unity names them.
        public Material[] materials { get { return _materials ?? (_materials = _shared == null ? new[] { material } : Array.ConvertAll(_shared, m => new Material(m) { name = m.name + " (Instance)" })); } set { _materials = value; } }
        public Material[] sharedMaterials { get { return _shared ?? materials; } set { _shared = value; _materials = null; } }
        public Bounds bounds;
        public int sortingOrder;
    }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

    public enum LightType { Spot, Directional, Point }
    public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f, range = 10f; public LightType type; }
    public class Flare : Object { }
    public class LensFlare : Behaviour { public float brightness = 1f, fadeSpeed; public Color color = Color.white; public Flare flare; }

    public class Collider : Component { public bool enabled = true, isTrigger; }
    public class SphereCollider : Collider { public float radius = 0.5f; public Vector3 center; }

    public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }
    public class AnimationState { public float time, speed = 1f, normalizedTime; public string name; public WrapMode wrapMode; }
    public class AnimationClip : Object { public float length; }
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Any name gives a state, made on first use, whereas Unity gives null for a name that has
        /// no clip.
        /// </summary>
        public AnimationState this[string n] { get { if (!states.TryGetValue(n, out var s)) states[n] = s = new AnimationState { name = n }; return s; } }
        public bool Play() { isPlaying = true; return true; }
        /// <summary>
        /// The name is ignored and true is always returned, whereas Unity returns false when no
        /// clip has that name.
        /// </summary>
        public bool Play(string n) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Answers whether anything plays, whatever the name, unlike Unity, which answers for the
        /// named clip only.
        /// </summary>
        public bool IsPlaying(string n) { return isPlaying; }
        public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly List<string> Played = new List<string>();
        public void SetBool(string n, bool v) { parameters[n] = v; }
        public void SetFloat(string n, float v) { parameters[n] = v; }
        public void SetTrigger(string n) { parameters[n] = true; }
        public void ResetTrigger(string n) { parameters.Remove(n); }
        public void Play(string state) { Played.Add(state); }
        public void Play(string state, int layer) { Played.Add(state); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; time = 0; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float v) { }
    }
}
