// Stand-in for iTween (not the real library): ValueTo, MoveTo and ShakePosition as a component on the target that advances each Update.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Hashtable args;     // keys lower-cased
    string type;        // "value", "move" or "shake"
    float time, delay, runningTime, percentage;
    bool running, done, isLocal;
    Vector3 from, to;   // value: from/to; move: start/end position; shake: start position/amount

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
        var h = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) h.Add(args[i], args[i + 1]);
        return h;
    }

    /// <summary>Tweens a Vector3 from "from" to "to", sending "onupdate" with the current value each frame.</summary>
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }
    /// <summary>Moves to "position" or "x"/"y"/"z" (world, or local with "islocal").</summary>
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
    /// <summary>Shakes around the start position by up to "amount" or "x"/"y"/"z", fading out, then puts it back.</summary>
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake"); }

    static void Launch(GameObject target, Hashtable args, string type)
    {
        var a = new Hashtable();
        foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        var t = target.AddComponent<iTween>();
        t.args = a; t.type = type;
        t.time = t.Float("time", 1f); t.delay = t.Float("delay", 0f);
        t.isLocal = a["islocal"] is bool b && b;
    }

    float Float(string key, float def) { return args[key] == null ? def : Convert.ToSingle(args[key]); }

    void Update()
    {
        if (done) return;
        if (!running)
        {
            delay -= Time.deltaTime;
            if (delay > 0f) return;
            Begin();
        }
        if (percentage < 1f)
        {
            Apply();
            runningTime += Time.deltaTime;
            percentage = time > 0f ? runningTime / time : 1f;
        }
        else Complete();
    }

    void Begin()
    {
        // A new move/shake replaces a running one of the same kind on this object.
        if (type != "value")
            foreach (var other in GetComponents<iTween>())
                if (other != this && other.running && !other.done && other.type == type) { other.done = true; Destroy(other); }
        running = true;
        CallBack("onstart", null);
        Vector3 pos = isLocal ? transform.localPosition : transform.position;
        if (type == "value") { from = (Vector3)args["from"]; to = (Vector3)args["to"]; }
        else if (type == "move")
        {
            from = pos;
            to = args["position"] is Vector3 p ? p : pos;
            to = new Vector3(Float("x", to.x), Float("y", to.y), Float("z", to.z));
        }
        else
        {
            from = pos;
            to = args["amount"] is Vector3 am ? am : Vector3.zero;
            to = new Vector3(Float("x", to.x), Float("y", to.y), Float("z", to.z));
        }
    }

    void Apply()
    {
        if (type == "shake")
        {
            float k = 1f - percentage;
            var off = percentage >= 1f ? Vector3.zero : new Vector3(UnityEngine.Random.Range(-to.x * k, to.x * k),
                UnityEngine.Random.Range(-to.y * k, to.y * k), UnityEngine.Random.Range(-to.z * k, to.z * k));
            SetPosition(from + off);
            return;
        }
        float e = Ease(args["easetype"] as string, percentage);
        var v = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
        if (type == "move") SetPosition(v);
        else CallBack("onupdate", v);
    }

    void SetPosition(Vector3 p) { if (isLocal) transform.localPosition = p; else transform.position = p; }

    void Complete()
    {
        running = false; done = true;
        percentage = 1f;
        Apply();
        Destroy(this);
        CallBack("oncomplete", args["oncompleteparams"]);
    }

    // Sends the named message to "<name>target" (default: this object), as iTween does.
    void CallBack(string name, object param)
    {
        if (!(args[name] is string method)) return;
        var target = args[name + "target"] == null ? gameObject : args[name + "target"] as GameObject;
        if (target == null) return;   // the target was destroyed
        if (param == null) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        else target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
    }

    // iTween's ease curves by name (case-insensitive); the default is easeOutExpo as in iTween.
    static float Ease(string name, float v)
    {
        switch (name?.ToLowerInvariant())
        {
            case "linear": return v;
            case "easeinquad": return v * v;
            case "easeoutquad": return v * (2f - v);
            case "easeinoutquad": return v < 0.5f ? 2f * v * v : 1f - 2f * (1f - v) * (1f - v);
            default: return v >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * v);
        }
    }
}
