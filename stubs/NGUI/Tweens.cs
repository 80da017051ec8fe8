// Stand-in for the NGUI tweens the scripts use: an enabled tween runs after its delay over duration
// in the frame loop, forward or in reverse, then turns itself off and calls every onFinished delegate.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens here blend linearly only, with none of NGUI's animation curves or loop and ping-pong
/// styles. A zero duration jumps straight to the end.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float delay, duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float factor;
    int direction = 1;
    bool waiting = true;
    double startAt;

    public void PlayForward() { Play(1); }
    public void PlayReverse() { Play(-1); }

    void Play(int towards)
    {
        direction = towards;
        waiting = true;
        enabled = true;
    }

    void Update()
    {
        if (waiting)
        {
            waiting = false;
            startAt = Time.timeD + delay;
        }
        if (Time.timeD + 1e-6 < startAt) return;
        factor = duration > 0 ? System.Math.Clamp(factor + direction * Time.deltaTime / duration, 0f, 1f) : (direction + 1) / 2;
        Sample(factor);
        if (factor == (direction + 1) / 2)
        {
            enabled = false;
            foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
        }
    }

    protected abstract void Sample(float f);

    protected static Vector3 Lerp(Vector3 from, Vector3 to, float f) { return from + (to - from) * f; }

    internal override void OnCloned()
    {
        base.OnCloned();
        onFinished = new List<EventDelegate>(onFinished);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float f) { transform.localPosition = Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float f) { Vector3 e = Lerp(from, to, f); transform.localRotation = Quaternion.Euler(e.x, e.y, e.z); }
}

public class TweenScale : UITweener
{
    public Vector3 from = new Vector3(1, 1, 1), to = new Vector3(1, 1, 1);
    protected override void Sample(float f) { transform.localScale = Lerp(from, to, f); }
}

public class TweenColor : UITweener
{
    public Color from = new Color(1, 1, 1, 1), to = new Color(1, 1, 1, 1), value;
    /// <summary>
    /// Only value is set; NGUI's TweenColor also applies the colour to the widget, renderer or
    /// light on its object.
    /// </summary>
    protected override void Sample(float f) { value = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f, from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f); }
}

public class TweenVolume : UITweener
{
    public float from, to = 1f;
    protected override void Sample(float f) { GetComponent<AudioSource>().volume = from + (to - from) * f; }
}

public class TweenFOV : UITweener
{
    public float from = 60f, to = 60f;
    protected override void Sample(float f) { GetComponent<Camera>().fieldOfView = from + (to - from) * f; }
}

public class EventDelegate
{
    readonly MonoBehaviour target;
    readonly string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Execute()
    {
        if (target) Engine.Call(target, methodName, null);
    }
}
