// A plain stand-in for iTween, the tween library; not the real thing.
// Only the members the game's scripts call: Hash, ValueTo, MoveBy, RotateBy and Stop.
// Each tween is an iTween component on the target object, stepped in Update by Time.deltaTime.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind { Value, MoveBy, RotateBy }

    // Tweens that are running or waiting for their delay, so Stop can end them at once.
    static readonly List<iTween> live = new List<iTween>();

    GameObject owner;
    Kind kind;
    Dictionary<string, object> args;
    Func<float, float> ease;
    Action<object> onUpdate;
    float from, to, duration, delayLeft, elapsed;
    Vector3 amount;
    float applied;          // share of amount already applied (MoveBy, RotateBy)
    bool pingPong, forward = true, begun, stopped;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveBy);
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.RotateBy);
    }

    // Ends the object's tweens without completing them.
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in live.ToArray())
        {
            if (!tween)
                live.Remove(tween);
            else if (ReferenceEquals(tween.owner, target))
                tween.End();
        }
    }

    static void Launch(GameObject target, Hashtable table, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.owner = target;
        tween.kind = kind;
        tween.args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry entry in table)
            tween.args[entry.Key.ToString()] = entry.Value;

        tween.duration = tween.Number("time", 1f);
        tween.delayLeft = tween.Number("delay", 0f);
        tween.ease = Ease(tween.Text("easetype"));
        // Only pingPong repeats here; any other looptype, including loop, runs once, while iTween
        // restarts a loop tween from its start.
        tween.pingPong = string.Equals(tween.Text("looptype"), "pingPong", StringComparison.OrdinalIgnoreCase);
        // Only a delegate is called on each step; a method name given as a string is ignored here,
        // while iTween would send it to the target.
        tween.onUpdate = tween.Get("onupdate") as Action<object>;
        tween.from = tween.Number("from", 0f);
        // from and to must be numbers here; iTween also tweens Vector3, Color and Rect values,
        // which Convert.ToSingle cannot take.
        tween.to = tween.Number("to", 0f);

        Vector3 by = tween.Get("amount") is Vector3 v ? v : Vector3.zero;
        by = new Vector3(tween.Number("x", by.x), tween.Number("y", by.y), tween.Number("z", by.z));
        tween.amount = kind == Kind.RotateBy ? by * 360f : by;

        live.Add(tween);
    }

    void Update()
    {
        if (stopped)
            return;

        float dt = Time.deltaTime;
        if (!begun)
        {
            delayLeft -= dt;
            if (delayLeft > 0f)
                return;
            dt = -delayLeft;
            begun = true;
            Send("onstart");
            if (stopped)
                return;
        }

        elapsed += dt;
        bool legDone = duration <= 0f || elapsed >= duration;
        float p = legDone ? 1f : elapsed / duration;
        Apply(forward ? ease(p) : ease(1f - p));

        if (!legDone)
            return;
        if (pingPong)
        {
            forward = !forward;
            elapsed = duration > 0f ? elapsed - duration : 0f;
            return;
        }

        End();
        Send("oncomplete");
    }

    void OnDestroy()
    {
        live.Remove(this);
    }

    void Apply(float f)
    {
        if (kind == Kind.Value)
        {
            if (onUpdate != null)
                onUpdate(from + (to - from) * f);
            return;
        }

        Vector3 step = amount * (f - applied);
        applied = f;
        if (kind == Kind.MoveBy)
            transform.Translate(step);
        else
            transform.Rotate(step);
    }

    void End()
    {
        stopped = true;
        live.Remove(this);
        Destroy(this);
    }

    // Sends the method named under key (onstart, oncomplete) with key+"params" to key+"target",
    // or to the tweened object when no target is given.
    void Send(string key)
    {
        string method = Text(key);
        if (string.IsNullOrEmpty(method))
            return;
        GameObject target = Get(key + "target") as GameObject ?? owner;
        target.SendMessage(method, Get(key + "params"), SendMessageOptions.DontRequireReceiver);
    }

    object Get(string key)
    {
        object value;
        return args.TryGetValue(key, out value) ? value : null;
    }

    string Text(string key)
    {
        object value = Get(key);
        return value == null ? null : value.ToString();
    }

    float Number(string key, float fallback)
    {
        object value = Get(key);
        return value == null ? fallback : Convert.ToSingle(value);
    }

    static Func<float, float> Ease(string name)
    {
        switch ((name ?? "").ToLowerInvariant())
        {
            case "linear":
                return t => t;
            case "spring":
                // Overshoots the end, swings back and settles on it.
                return t => 1f - Mathf.Pow(1f - t, 3f) * Mathf.Cos(3f * Mathf.PI * t);
            case "easeinoutexpo":
                return t =>
                {
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    return t < 0.5f
                        ? 0.5f * Mathf.Pow(2f, 20f * t - 10f)
                        : 1f - 0.5f * Mathf.Pow(2f, 10f - 20f * t);
                };
            case "easeinoutback":
                return t =>
                {
                    const float s = 1.70158f * 1.525f;
                    float u = 2f * t;
                    if (u < 1f)
                        return 0.5f * u * u * ((s + 1f) * u - s);
                    u -= 2f;
                    return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                };
            default:
                // Ease out: fast start, slow finish.
                return t => t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }
}
