// Stand-in for DOTween (DG.Tweening): tweens that the player loop advances each frame, by
// unscaled time where SetUpdate(true) is given, else by scaled time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening;

/// <summary>
/// A tween with no SetEase uses OutSine here, the enum's first member; DOTween's default ease is
/// OutQuad.
/// </summary>
public enum Ease { OutSine, OutExpo }

public class Tween
{
    internal object target;
    internal Action<float> apply;
    internal Action onStep;
    internal bool killed;
    Action onUpdate, onComplete;
    float duration, elapsed;
    int loops = 1;
    bool unscaled;
    Ease ease;

    internal Tween(float duration, object target = null)
    {
        this.duration = duration;
        this.target = target;
        DOTween.live.Add(this);
    }

    public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
    public Tween SetLoops(int loops) { this.loops = loops; return this; }
    public Tween SetEase(Ease ease) { this.ease = ease; return this; }
    public Tween OnUpdate(Action action) { onUpdate = action; return this; }
    public Tween OnComplete(Action action) { onComplete = action; return this; }
    public void Kill() => killed = true;

    internal void Advance(float deltaTime, float unscaledDeltaTime)
    {
        elapsed += unscaled ? unscaledDeltaTime : deltaTime;
        while (!killed)
        {
            float t = Math.Min(elapsed / duration, 1);
            apply?.Invoke(ease == Ease.OutExpo ? (t == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t)) : (float)Math.Sin(t * Math.PI / 2));
            onUpdate?.Invoke();
            if (killed || elapsed < duration)
            {
                return;
            }
            elapsed -= duration;
            onStep?.Invoke();
            if (!killed && --loops == 0)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }
    }
}

public static class DOTween
{
    internal static readonly List<Tween> live = new List<Tween>();

    /// <summary>
    /// Does nothing here; DOTween uses it to set the initial capacity of its tween and sequence
    /// pools.
    /// </summary>
    public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

    // For the int and uint values: each step is rounded.
    public static Tween To<T>(Func<T> getter, Action<T> setter, T endValue, float duration)
    {
        double start = Convert.ToDouble(getter()), end = Convert.ToDouble(endValue);
        return new Tween(duration) { apply = f => setter((T)Convert.ChangeType(start + (end - start) * f, typeof(T))) };
    }

    // A tween whose target was destroyed is killed, as DOTween's safe mode does.
    internal static void Advance(float deltaTime, float unscaledDeltaTime)
    {
        foreach (Tween tween in live.ToArray())
        {
            tween.killed |= tween.target is UnityEngine.Object o && !o;
            tween.Advance(deltaTime, unscaledDeltaTime);
        }
        live.RemoveAll(t => t.killed);
    }
}

public static class DOVirtual
{
    // The callback runs at the end of each loop.
    public static Tween DelayedCall(float delay, Action callback, bool ignoreTimeScale = true) => new Tween(delay) { onStep = callback }.SetUpdate(ignoreTimeScale);
}

public static class ShortcutExtensions
{
    // The game passes complete = false only: the tweens stop where they are.
    public static void DOKill(this Transform target, bool complete = false) => DOTween.live.Where(t => t.target == target).ToList().ForEach(t => t.Kill());

    public static Tween DOScale(this Transform target, float endValue, float duration)
    {
        Vector3 from = target.localScale, to = new Vector3(endValue, endValue, endValue);
        return new Tween(duration, target) { apply = f => target.localScale = from * (1 - f) + to * f };
    }

    public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
    {
        Vector3 from = target.position;
        return new Tween(duration, target) { apply = f => target.position = from * (1 - f) + endValue * f };
    }
}
