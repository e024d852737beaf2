/*
 * Runs simple property tweens and evaluates Catmull-Rom paths. AddTween and AddColorTween put a
 * Tween on the shared list, and Update advances it each frame: it waits out any delay, turns
 * elapsed time into a 0–1 value through Interpolate, and writes position, local rotation, local
 * scale or color to the target. One-shot tweens call onFinished and leave the list after the loop,
 * while looping and bouncing ones restart and call onFinished on each cycle. The path helpers
 * evaluate control points produced by GeneratePathControlPoints; ConveyorBelt builds these once
 * and passes them in each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using TMPro;

namespace SuperSushiMerge
{
public class TweenManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the last manager to wake is the one returned.
    /// </summary>
    public static TweenManager instance;

    /// <summary>
    /// Tweens are plain objects changed in place, so callers keep the reference from AddTween to
    /// finish or remove them.
    /// </summary>
    List<Tween> tweens;


    public static TweenManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        tweens = new List<Tween>();
    }

    void Update()
    {
        // One-shot tweens are collected and removed only after the loop, so indices stay valid
        // while the list is being iterated.
        List<Tween> tweensToRemove = new List<Tween>();

        // The count is read each pass, since an onFinished callback may remove tweens.
        for (int i = 0; i < tweens.Count; ++i)
        {
            Tween tween = tweens[i];

            // Unscaled time keeps a tween running while Time.timeScale is 0.
            tween.timer += tween.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

            if (tween.delay > 0)
            {
                if (tween.timer >= tween.delay)
                {
                    // The timer restarts at 0 and any overshoot is dropped, so the first active
                    // frame writes the from value.
                    tween.delay = 0;
                    tween.timer = 0;
                }
                else
                {
                    continue;
                }
            }

            if (tween.timer >= tween.lifetime)
            {
                switch (tween.repeatMode)
                {
                    case Tween.RepeatMode.Once:
                        // Clamping to lifetime makes this frame write the exact end value before
                        // the tween is removed.
                        tween.timer = tween.lifetime;
                        tweensToRemove.Add(tween);
                        break;

                    case Tween.RepeatMode.Loop:
                        // The timer restarts at 0 rather than subtracting lifetime, so the
                        // overshoot is lost and this frame shows the from value.
                        tween.timer = 0;

                        if (tween.onFinished != null)
                        {
                            tween.onFinished(tween);
                        }

                        break;

                    case Tween.RepeatMode.Bounce:
                        tween.timer = 0;
                        // Flipping direction makes v run from 1 down to 0 on the next pass,
                        // playing back toward from.
                        tween.direction = -tween.direction;

                        if (tween.onFinished != null)
                        {
                            tween.onFinished(tween);
                        }

                        break;
                }
            }

            // Example: timer 0.3 of lifetime 1.2 gives 0.25, which Smooth turns into 0.15625.
            float v = tween.timer / tween.lifetime;

            if (tween.direction < 0)
            {
                v = 1 - v;
            }

            v = TweenManager.Interpolate(v, tween.interpolationType);

            switch (tween.type)
            {
                case Tween.Type.Position:
                    Vector3 p = tween.target.position;
                    p.x = tween.to.x * v + tween.from.x * (1 - v);
                    p.y = tween.to.y * v + tween.from.y * (1 - v);
                    p.z = tween.to.z * v + tween.from.z * (1 - v);
                    tween.target.position = p;
                    break;

                case Tween.Type.Rotation:
                    // Euler angles are blended one component at a time, so going from 0 to 270
                    // passes through 135 rather than turning -90.
                    Vector3 r = tween.target.localRotation.eulerAngles;
                    r.x = tween.to.x * v + tween.from.x * (1 - v);
                    r.y = tween.to.y * v + tween.from.y * (1 - v);
                    r.z = tween.to.z * v + tween.from.z * (1 - v);
                    tween.target.localRotation = Quaternion.Euler(r);
                    break;

                case Tween.Type.Scale:
                    Vector3 s = tween.target.localScale;
                    s.x = tween.to.x * v + tween.from.x * (1 - v);
                    s.y = tween.to.y * v + tween.from.y * (1 - v);
                    s.z = tween.to.z * v + tween.from.z * (1 - v);
                    tween.target.localScale = s;
                    break;

                case Tween.Type.Color:
                    // Color.Lerp clamps v to 0–1, so Bounce or Elastic overshoot does not push
                    // colors past their endpoints.
                    Color color = Color.Lerp(tween.colorFrom, tween.colorTo, v);
                    SetObjectColor(tween.target, color);
                    break;
            }
        }

        // call on finished events of animations to be removed
        for (int i = 0; i < tweensToRemove.Count; ++i)
        {
            // Callbacks run only after every tween has been written for this frame.
            if (tweensToRemove[i].onFinished != null)
            {
                tweensToRemove[i].onFinished(tweensToRemove[i]);
            }

            tweens.Remove(tweensToRemove[i]);
        }
    }

    void OnDestroy()
    {
        // Snaps every remaining tween to its end value; no onFinished runs because the list is
        // then cleared.
        RemoveAllTweens(true);
    }

    public Tween AddTween(Transform target,
                          Tween.Type type,
                          Vector3 from,
                          Vector3 to,
                          float time,
                          Tween.InterpolationType interpolationType = Tween.InterpolationType.Smooth,
                          Tween.RepeatMode repeatMode = Tween.RepeatMode.Once,
                          float delay = 0,
                          Tween.OnTweenFinishedEvent onFinishedEvent = null)
    {
        // With no delay the from value is written at once; with a delay the target keeps its
        // current value until the delay ends. Color is not handled here.
        Tween tween = new Tween();
        tween.target = target;
        tween.type = type;
        tween.from = from;
        tween.to = to;
        tween.lifetime = time;
        tween.interpolationType = interpolationType;
        tween.repeatMode = repeatMode;
        tween.delay = delay;
        tween.onFinished = onFinishedEvent;
        // Direction 1 plays from toward to; Bounce flips the sign.
        tween.direction = 1;
        tween.timer = 0;

        // set position / rotation / scale immediately if there's no delay
        if (delay <= 0)
        {
            switch (tween.type)
            {
                case Tween.Type.Position:
                    tween.target.position = from;
                    break;

                case Tween.Type.Rotation:
                    tween.target.localRotation = Quaternion.Euler(from);
                    break;

                case Tween.Type.Scale:
                    tween.target.localScale = from;
                    break;
            }
        }

        tweens.Add(tween);

        return tween;
    }

    public Tween AddColorTween(Transform target,
                               Color from,
                               Color to,
                               float time,
                               float delay = 0,
                               Tween.OnTweenFinishedEvent onFinishedEvent = null)
    {
        // Created with no delay or callback and then patched below; the immediate-apply switch in
        // AddTween has no Color case, and the Vector3 endpoints are not used by color tweens.
        // Color tweens are always Smooth and Once.
        Tween tween = AddTween(target, Tween.Type.Color, Vector3.one, Vector3.one, time, Tween.InterpolationType.Smooth, Tween.RepeatMode.Once, 0, null);


        tween.colorFrom = from;
        tween.colorTo = to;

        tween.delay = delay;
        tween.onFinished = onFinishedEvent;

        // set color immediately if there's no delay
        if (delay <= 0)
        {
            SetObjectColor(target, from);
        }
            

        return tween;
    }

    public void RemoveDelaysFromTransformTweens(Transform transform)
    {
        for (int i = 0, imax = tweens.Count; i < imax; i++)
        {
            if (tweens[i].target == transform && tweens[i].delay > 0)
            {
                // A tiny delay instead of 0: Update resets the timer only while handling a
                // positive delay, so a plain 0 would start from the time already spent waiting.
                // Example: delay 2 with timer 0.5 would begin 0.5 s in; with 0.001 the next frame
                // resets the timer and the tween starts at from.
                tweens[i].delay = 0.001f;
            }
        }
    }

    public void RemoveTweensFromTransform(Transform transform, bool finish = false)
    {
        // Matches are collected first and removed afterwards so the list is not changed while it
        // is scanned. With finish the end values are written first; onFinished is never called
        // here.
        List<Tween> transformTweens = new List<Tween>();

        for (int i = 0, imax = tweens.Count; i < imax; ++i)
        {
            if (tweens[i].target == transform)
            {
                transformTweens.Add(tweens[i]);
            }
        }

        for (int i = 0; i < transformTweens.Count; ++i)
        {
            if (finish)
            {
                FinishTween(transformTweens[i]);
            }

            tweens.Remove(transformTweens[i]);
        }
    }

    public void RemoveAllTweens(bool finish = false)
    {
        if (finish)
        {
            for (int i = 0, imax = tweens.Count; i < imax; ++i)
            {
                // Destroyed Unity objects compare equal to null, so tweens on them are skipped
                // instead of being written to.
                if (tweens[i].target != null)
                {
                    FinishTween(tweens[i]);
                }
            }
        }

        tweens.Clear();
    }

    public void RemoveTween(Tween tween)
    {
        // Removes the tween without calling onFinished or touching its target.
        if (tweens.Contains(tween))
        {
            tweens.Remove(tween);
        }
    }

    /// <summary>
    /// This forces end values immediately; the tween stays in the list and completes as Once on the
    /// next update, without waiting for a delay.
    /// </summary>
    public void FinishTween(Tween tween)
    {
        tween.delay = 0;
        tween.timer = tween.lifetime;
        // Forcing the direction forward makes a Bounce tween that is partway back still end at to.
        tween.direction = 1;
        tween.repeatMode = Tween.RepeatMode.Once;

        switch (tween.type)
        {
            case Tween.Type.Position:
                tween.target.position = tween.to;
                break;

            case Tween.Type.Rotation:
                tween.target.localRotation = Quaternion.Euler(tween.to);
                break;

            case Tween.Type.Scale:
                tween.target.localScale = tween.to;
                break;

            case Tween.Type.Color:
                SetObjectColor(tween.target, tween.colorTo);
                break;
        }
    }

    public static float Interpolate(float v, Tween.InterpolationType interpolation)
    {
        // Each named curve maps 0 to 0 and 1 to 1; only the path between those differs.
        switch (interpolation)
        {
            case Tween.InterpolationType.Linear:
                return v;

            case Tween.InterpolationType.Smooth:
                // Smoothstep: 0.25 becomes 0.15625 and 0.5 stays 0.5.
                return v * v * (3.0f - 2.0f * v);

            case Tween.InterpolationType.EaseTo:
                // Fast start, slow end: 0.5 becomes 0.75; EaseFrom below does the reverse, turning
                // 0.5 into 0.25.
                return 1.0f - ((1 - v) * (1 - v));

            case Tween.InterpolationType.EaseFrom:
                return v * v;

            case Tween.InterpolationType.Bounce:
                // Four parabolic arcs that touch 1 where they meet and dip to 0.75, 0.9375 and
                // 0.984375, giving shrinking bounces before the end.
                if (v < (1/2.75))
                {
                    return 7.5625f * v * v;
                }
                else if (v < (2/2.75))
                {
                    return 7.5625f * (v -= 1.5f/2.75f) * v + 0.75f;
                }
                else if (v < (2.5/2.75))
                {
                    return 7.5625f * (v-=2.25f/2.75f) * v + 0.9375f;
                }
                else
                {
                    return 7.5625f * (v -= 2.625f / 2.75f) * v + 0.984375f;
                }

            case Tween.InterpolationType.Elastic:
                float _amplitude = 0f;
                float _period = 0.3f;

                if (v == 0)
                {
                    return 0;
                }

                if (v == 1)
                {
                    return 1;
                }

                float _s = _period / 4;

                if (_amplitude < 1)
                {
                    _amplitude = 1f;
                }
                else
                {
                    _s = _period * Mathf.Asin(1 / _amplitude) / (2 * Mathf.PI);
                }

                // With amplitude 1 and period 0.3 this oscillates around 1 with shrinking swings;
                // for example v = 0.1 gives 1 + 0.5 × sin(π/6) = 1.25.
                return _amplitude * Mathf.Pow(2, -10 * v) * Mathf.Sin((v - _s) * (2 * Mathf.PI) / _period) + 1;
        }

        // Any type without a case is treated as linear.
        return v;
    }

    public static void PutOnPath(Transform target, Vector3[] path, float percent)
    {
        // Rebuilds the control points on every call; for per-frame use the overload that takes
        // precomputed ones.
        target.position = Catmull(TweenManager.GeneratePathControlPoints(path), percent);
    }

    public static void PutOnPath(Transform target, Vector3[] path, Vector3[] controlPoints, float percent)
    {
        // Only controlPoints is read; path is not used.
        target.position = Catmull(controlPoints, percent);
    }

    public static void PutOnPath(Transform target, Transform[] path, float percent)
    {
        Vector3[] pathPoints = new Vector3[path.Length];

        for (int i = 0; i < path.Length; i++)
        {
            pathPoints[i] = path[i].position;
        }

        target.position = Catmull(TweenManager.GeneratePathControlPoints(pathPoints), percent);
    }

    // used internally, it resolves reff to positions
    static Vector3 Catmull(Vector3[] pts, float t)
    {
        // The padded array has path.Length + 2 points, so there are path.Length - 1 sections.
        // Example: 5 path points give 4 sections; t = 0.6 yields 2.4, so section 2 with u = 0.4,
        // between path[2] and path[3]. At t = 1 the floor of 4 is clamped to 3 with u = 1, which
        // lands exactly on the last path point. Each section gets an equal share of t, whatever
        // its length.
        int numSections = pts.Length - 3;
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currPt;

        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];

        // Catmull-Rom form: the curve passes through b at u = 0 and c at u = 1, with tangents
        // taken from a and d.
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    public static Vector3[] GeneratePathControlPoints(Vector3[] path)
    {
        //Create and store path points:
        Vector3[] vector3s;
        // Requires at least two path points. Example: (0,0), (1,0), (2,0) become (-1,0), (0,0),
        // (1,0), (2,0), (3,0), with each end mirrored from its neighbor.
        int offset = 2;

        //populate calculate path;
        vector3s = new Vector3[path.Length + offset];
        Array.Copy(path, 0, vector3s, 1, path.Length);

        //populate start and end control points:
        vector3s[0] = vector3s[1] + (vector3s[1] - vector3s[2]);
        vector3s[vector3s.Length - 1] = vector3s[vector3s.Length - 2] + (vector3s[vector3s.Length - 2] - vector3s[vector3s.Length - 3]);

        //is this a closed, continuous loop? yes? well then so let's make a continuous Catmull-Rom spline!
        if (vector3s[1] == vector3s[vector3s.Length - 2])
        {
            Vector3[] tmpLoopSpline = new Vector3[vector3s.Length];
            Array.Copy(vector3s, tmpLoopSpline, vector3s.Length);
            // For a loop, the padding comes from across the seam instead: index 0 takes the
            // second-to-last path point and the last index takes the second path point, so the
            // curve leaves the start with the same tangent it arrives at the end.
            tmpLoopSpline[0] = tmpLoopSpline[tmpLoopSpline.Length - 3];
            tmpLoopSpline[tmpLoopSpline.Length - 1] = tmpLoopSpline[2];
            vector3s = new Vector3[tmpLoopSpline.Length];
            Array.Copy(tmpLoopSpline, vector3s, tmpLoopSpline.Length);
        }
        return vector3s;
    }

    public static void SetObjectColor(Transform target, Color newColor)
    {
        // The first matching component wins in the listed order; a CanvasGroup receives only
        // alpha, and nothing changes when none of these components is present.
        if (target.GetComponent<CanvasGroup>())
        {
            target.GetComponent<CanvasGroup>().alpha = newColor.a;
        }
        else if (target.GetComponent<Renderer>())
        {
            target.GetComponent<Renderer>().material.color = newColor;
        }
        else if (target.GetComponent<Image>())
        {
            target.GetComponent<Image>().color = newColor;
        }
        else if (target.GetComponent<Text>())
        {
            target.GetComponent<Text>().color = newColor;
        }
        else if (target.GetComponent<TextMeshProUGUI>())
        {
            target.GetComponent<TextMeshProUGUI>().color = newColor;
        }
    }
}
}
