// Stand-in for LeanTween, the tweening library: LeanTween, LTDescr and LeanTweenType. Tweens run in
// the engine's player loop: a hidden "~LeanTween" object (made when the first tween starts, as the
// library does) moves every tween on by Time.deltaTime in its Update and sets the value the tween
// drives. A tween without a loop ends at its end time on its end value; setLoopClamp starts it again
// from the beginning each time, setLoopPingPong runs it back and forth; both loop until cancelled.
// A tween whose object is destroyed ends with it.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeInOutSine
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static GameObject runner;

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        float from = gameObject.transform.localPosition.y;
        return Add(new LTDescr(gameObject, time, ratio =>
        {
            Vector3 p = gameObject.transform.localPosition;
            p.y = from + (to - from) * ratio;
            gameObject.transform.localPosition = p;
        }));
    }

    // Turns the object by add degrees about axis (in its own space) from where it was at the start.
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Quaternion start = gameObject.transform.localRotation;
        return Add(new LTDescr(gameObject, time, ratio =>
        {
            gameObject.transform.localRotation = start * Quaternion.AngleAxis(add * ratio, axis);
        }));
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(new LTDescr(gameObject, time, ratio => callOnUpdate(from + (to - from) * ratio)));
    }

    public static void cancel(GameObject gameObject)
    {
        tweens.RemoveAll(t => t.gameObject == (object)gameObject);
    }

    static LTDescr Add(LTDescr tween)
    {
        if (runner == null)
        {
            tweens.Clear();
            runner = new GameObject("~LeanTween");
            runner.AddComponent<LeanTweenRunner>();
        }
        tweens.Add(tween);
        return tween;
    }

    internal static void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween)) continue;
            if (tween.gameObject == null || !tween.Advance(Time.deltaTime)) tweens.Remove(tween);
        }
    }

    internal static void Clear() { tweens.Clear(); }
}

public class LTDescr
{
    enum Loop { None, Clamp, PingPong }

    internal readonly GameObject gameObject;
    readonly float time;
    readonly Action<float> apply;
    LeanTweenType ease = LeanTweenType.linear;
    Loop loop;
    float passed;
    bool backwards;

    internal LTDescr(GameObject gameObject, float time, Action<float> apply)
    {
        this.gameObject = gameObject;
        this.time = time;
        this.apply = apply;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setLoopClamp()
    {
        loop = Loop.Clamp;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        loop = Loop.PingPong;
        return this;
    }

    // Moves the tween on and sets its value; false once it has ended.
    internal bool Advance(float deltaTime)
    {
        passed += deltaTime;
        bool cycleDone = time <= 0f || passed >= time;
        float t = time <= 0f ? 1f : Math.Min(passed / time, 1f);
        apply(Ease(backwards ? 1f - t : t));
        if (!cycleDone) return true;
        if (loop == Loop.None) return false;
        passed = time <= 0f ? 0f : passed - time;
        if (loop == Loop.PingPong) backwards = !backwards;
        return true;
    }

    float Ease(float t)
    {
        if (ease == LeanTweenType.easeInOutSine) return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
        return t;
    }
}

// The hidden component that runs the tweens each frame.
internal class LeanTweenRunner : MonoBehaviour
{
    void Update() { LeanTween.Update(); }

    void OnDestroy() { LeanTween.Clear(); }
}
