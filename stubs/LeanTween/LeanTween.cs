// Stand-in for the LeanTween add-on: tweens of an object's position, scale, angle or sprite colour,
// or of a colour value, eased over game time and ticked once a frame by Host.
using System;
using System.Collections.Generic;
using System.Linq;
using MovementEffects;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutQuart,
    easeOutQuint,
    easeOutExpo,
    easeOutCirc,
    easeInOutSine,
    easeOutBounce
}

public class LTDescr
{
    public int id;
    internal GameObject target;
    internal float duration;
    internal float elapsed;
    internal LeanTweenType ease;
    internal Action<float> apply;
    internal Action<Color> onUpdateColor;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<Color> onUpdate)
    {
        onUpdateColor = onUpdate;
        return this;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static int lastId;

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = t.localPosition.x;
        return Add(gameObject, time, p => t.localPosition = new Vector3(Mathf.LerpUnclamped(from, to, p), t.localPosition.y, t.localPosition.z));
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = t.localPosition.y;
        return Add(gameObject, time, p => t.localPosition = new Vector3(t.localPosition.x, Mathf.LerpUnclamped(from, to, p), t.localPosition.z));
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = t.position.x;
        return Add(gameObject, time, p => t.position = new Vector3(Mathf.LerpUnclamped(from, to, p), t.position.y, t.position.z));
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = t.position;
        return Add(gameObject, time, p => t.position = Vector3.LerpUnclamped(from, to, p));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = t.localScale;
        return Add(gameObject, time, p => t.localScale = Vector3.LerpUnclamped(from, to, p));
    }

    public static LTDescr rotateX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = t.localEulerAngles.x;
        return Add(gameObject, time, p => t.localEulerAngles = new Vector3(Mathf.LerpUnclamped(from, to, p), t.localEulerAngles.y, t.localEulerAngles.z));
    }

    /// <summary>Tweens the colour of the object's sprite.</summary>
    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        // Only a SpriteRenderer's colour is tweened in this stub, so an object without one throws
        // here, while LeanTween also tweens the colour of a renderer's material.
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        Color from = sprite.color;
        return Add(gameObject, time, p => sprite.color = Color.LerpUnclamped(from, to, p));
    }

    /// <summary>Tweens a colour and hands each step to setOnUpdate.</summary>
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        LTDescr tween = null;
        tween = Add(gameObject, time, p => tween.onUpdateColor?.Invoke(Color.LerpUnclamped(from, to, p)));
        return tween;
    }

    public static void cancel(GameObject gameObject)
    {
        tweens.RemoveAll(t => t.target == gameObject);
    }

    public static void cancel(int uniqueId)
    {
        tweens.RemoveAll(t => t.id == uniqueId);
    }

    internal static void CancelAll()
    {
        tweens.Clear();
    }

    private static LTDescr Add(GameObject gameObject, float time, Action<float> apply)
    {
        // This stub keeps every tween in a list that grows as needed, while LeanTween holds a
        // fixed number of tween slots that is set when it starts up.
        var tween = new LTDescr { id = ++lastId, target = gameObject, duration = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    internal static void Tick()
    {
        foreach (LTDescr tween in tweens.ToList())
        {
            if (!tweens.Contains(tween))
            {
                continue;
            }
            if (tween.target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += Time.deltaTime;
            float p = Movement.Progress(tween.elapsed, tween.duration);
            tween.apply(Ease(tween.ease, p));
            if (p >= 1f)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    private static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutQuart:
                return Extensions.Easing.Pow4Out(t);
            case LeanTweenType.easeOutQuint:
                return Extensions.Easing.Pow5Out(t);
            case LeanTweenType.easeOutExpo:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeOutCirc:
                return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
            case LeanTweenType.easeInOutSine:
                return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
            case LeanTweenType.easeOutBounce:
                return Extensions.Easing.BounceOut(t);
            default:
                return t;
        }
    }
}
