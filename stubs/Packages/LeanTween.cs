// Stand-in for the LeanTween tweening package: eased scale/value/alpha/move/rotate tweens advanced each frame on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only four ease types exist in this stub. LeanTween itself offers many more, such as cubic, back
/// and elastic easing.
/// </summary>
public enum LeanTweenType { linear, easeInQuad, easeOutQuad, easeInOutQuad }

public class LTDescr
{
    internal GameObject go;
    internal float time, elapsed;
    internal LeanTweenType ease;
    internal Action<float> apply;

    public LTDescr setEase(LeanTweenType type)
    {
        ease = type;
        return this;
    }
}

public class LeanTween : MonoBehaviour
{
    private static LeanTween runner;
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.OnReset += () =>
        {
            runner = null;
            tweens.Clear();
        };
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Vector3 from = go.transform.localScale;
        return Add(go, time, t => go.transform.localScale = L(from, to, t));
    }

    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        return Add(go, time, t => callback(L(from, to, t)));
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        float from = group.alpha;
        return Add(group.gameObject, time, t => group.alpha = L(from, to, t));
    }

    public static LTDescr move(RectTransform rect, Vector2 to, float time)
    {
        Vector2 from = rect.anchoredPosition;
        return Add(rect.gameObject, time, t => rect.anchoredPosition = new Vector2(L(from.x, to.x, t), L(from.y, to.y, t)));
    }

    public static LTDescr rotateAround(GameObject go, Vector3 axis, float degrees, float time)
    {
        float done = 0f;
        return Add(go, time, t =>
        {
            float target = L(0f, degrees, t);
            go.transform.localRotation = go.transform.localRotation * Quaternion.AngleAxis(target - done, axis);
            done = target;
        });
    }

    public static void cancel(GameObject go)
    {
        tweens.RemoveAll(d => d.go == go);
    }

    private static LTDescr Add(GameObject go, float time, Action<float> apply)
    {
        if (!runner)
        {
            var host = new GameObject("LeanTween");
            DontDestroyOnLoad(host);
            runner = host.AddComponent<LeanTween>();
        }
        var d = new LTDescr { go = go, time = time, apply = apply };
        tweens.Add(d);
        return d;
    }

    private static float L(float a, float b, float t)
    {
        return t >= 1f ? b : a + (b - a) * t;
    }

    private static Vector3 L(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(L(a.x, b.x, t), L(a.y, b.y, t), L(a.z, b.z, t));
    }

    private static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
            default: return t;
        }
    }

    void Update()
    {
        foreach (var d in tweens.ToArray())
        {
            if (!tweens.Contains(d)) continue;
            if (!d.go)
            {
                tweens.Remove(d);
                continue;
            }
            d.elapsed += Time.deltaTime;
            float p = d.time <= 0f ? 1f : Mathf.Min(1f, d.elapsed / d.time);
            if (p >= 1f) tweens.Remove(d);
            d.apply(p >= 1f ? 1f : Ease(d.ease, p));
        }
    }
}
