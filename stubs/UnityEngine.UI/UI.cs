// Stand-ins for the engine's UI, AI and event-system types the scripts use; they keep their state.
namespace UnityEngine.UI
{
    /// <summary>
    /// Image.CrossFadeAlpha sets alpha at once, ignoring duration, and NavMeshAgent only stores the
    /// destination, with no pathfinding or movement, unlike Unity.
    /// </summary>
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        float current;
        public float minValue = 0f, maxValue = 1f;
        public float value { get { return current; } set { current = System.Math.Clamp(value, minValue, maxValue); } }
    }

    public class Image : Behaviour
    {
        public float alpha = 1f;
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { this.alpha = alpha; }
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
        public Color color = new Color(1, 1, 1, 1);
    }
}
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public Vector3 destination;
        public bool isStopped;
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }
    }
}
namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
