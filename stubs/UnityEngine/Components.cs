// Stand-ins for the engine's built-in components, written from the scripts' calls: Animator keeps
// parameters and a state the host sets with Play; AudioSource, Camera, Collider, Renderer and
// Rigidbody keep their state. No animation, audio, rendering or physics runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";

        // The root-motion velocity of the playing animation, set by the host as the state is.
        public Vector3 velocity;
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }

        // The host sets the current state; its tag is its name.
        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }

        internal override void OnCloned() { parameters = new Dictionary<string, object>(parameters); }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public float length { get { return 1f; } }
        public bool IsTag(string tag) { return state == tag; }
    }

    public class AudioClip : Object { }
    public class Texture : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go ? go.GetComponent<Camera>() : null;
            }
        }

        // Looks straight down: screen x/y are world x/z.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, transform.position.y, position.y), new Vector3(0, -1, 0));
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force * (1 / mass); }
    }

    public enum KeyCode { Tab, Escape, X, Z }

    // The input device: the host holds keys, buttons, axes and mouse buttons; a press or release is
    // seen for exactly one frame.
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), last = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        public static void SetKey(KeyCode key, bool isHeld) { SetButton("key " + key, isHeld); }
        public static void SetMouseButton(int button, bool isHeld) { SetButton("mouse " + button, isHeld); }
        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static void SetButton(string name, bool isHeld)
        {
            if (isHeld) held.Add(name);
            else held.Remove(name);
        }

        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach (string b in held) if (!last.Contains(b)) down.Add(b);
            foreach (string b in last) if (!held.Contains(b)) up.Add(b);
            last.Clear();
            last.UnionWith(held);
        }

        internal static void Clear()
        {
            held.Clear();
            axes.Clear();
            NextFrame();
            mousePosition = Vector3.zero;
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains("key " + key); }
        public static bool GetKey(KeyCode key) { return held.Contains("key " + key); }
        public static bool GetButtonDown(string name) { return down.Contains(name); }
        public static bool GetButtonUp(string name) { return up.Contains(name); }
        public static bool GetButton(string name) { return held.Contains(name); }
        public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
    }
}
