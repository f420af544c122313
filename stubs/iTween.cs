// A replacement for the iTween plug-in: tweens that change an object's colour, scale or position over
// game time, one component per tween on the target, which removes itself when done.
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// Hash keys read: "name", "time" (default 1 s), "delay", "looptype" ("none", "loop", "pingPong"),
// "islocal", and "color" / "scale" / "position" / "amount" for the kind of tween. The change is linear.
// A new tween of a kind replaces a running one of the same kind on the same object.
public class iTween : MonoBehaviour
{
    [System.NonSerialized] public string type;        // "color", "scale", "move" or "shake"
    [System.NonSerialized] public string tweenName;
    [System.NonSerialized] public string loopType = "none";
    [System.NonSerialized] public float time = 1f;
    [System.NonSerialized] public float delay;

    Hashtable args;
    bool moveFrom, local, begun, stopped;
    float waited, elapsed;
    Vector3 fromVector, toVector;
    Color fromColor, toColor;
    Renderer rend;
    Graphic graphic;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        if (args.Length % 2 != 0) Debug.LogError("iTween.Hash needs key/value pairs");
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void ColorTo(GameObject target, Hashtable args) => Launch(target, "color", args, false);
    public static void ColorTo(GameObject target, Color color, float time) => ColorTo(target, Hash("color", color, "time", time));
    public static void ScaleTo(GameObject target, Vector3 scale, float time) => Launch(target, "scale", Hash("scale", scale, "time", time), false);
    public static void MoveTo(GameObject target, Vector3 position, float time) => Launch(target, "move", Hash("position", position, "time", time), false);
    public static void MoveFrom(GameObject target, Vector3 position, float time) => Launch(target, "move", Hash("position", position, "time", time), true);
    public static void ShakePosition(GameObject target, Vector3 amount, float time) => Launch(target, "shake", Hash("amount", amount, "time", time), false);

    public static void StopByName(GameObject target, string name)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>())
            if (t.tweenName == name) t.Stop();
    }

    /// <summary>
    /// Hash keys other than those named in the class comment are ignored, so "easetype" or
    /// "oncomplete" has no effect here. The iTween plug-in eases by default and sends the
    /// completion message.
    /// </summary>
    static void Launch(GameObject target, string type, Hashtable args, bool from)
    {
        if (target == null) { Debug.LogError("iTween: the target object is missing"); return; }
        foreach (var old in target.GetComponents<iTween>())
            if (old.type == type) old.Stop();

        var t = target.AddComponent<iTween>();
        t.type = type;
        t.args = args;
        t.moveFrom = from;
        t.tweenName = args["name"] as string;
        t.time = Number(args["time"], 1f);
        t.delay = Number(args["delay"], 0f);
        t.loopType = (args["looptype"]?.ToString() ?? "none").ToLowerInvariant();
        t.local = args["islocal"] is bool b && b;
        if (t.delay <= 0f) t.Begin();
    }

    static float Number(object value, float otherwise)
        => value == null ? otherwise : System.Convert.ToSingle(value, CultureInfo.InvariantCulture);

    Vector3 Position
    {
        get => local ? transform.localPosition : transform.position;
        set { if (local) transform.localPosition = value; else transform.position = value; }
    }

    void Begin()
    {
        begun = true;
        switch (type)
        {
            case "color":
                rend = GetComponent<Renderer>();
                if (rend == null) graphic = GetComponent<Graphic>();
                if (rend == null && graphic == null)
                {
                    Debug.LogWarning("iTween.ColorTo: " + gameObject.name + " has no renderer or UI graphic");
                    Finish();
                    return;
                }
                fromColor = rend != null ? rend.material.color : graphic.color;
                toColor = args["color"] is Color c ? c : fromColor;
                break;
            case "scale":
                fromVector = transform.localScale;
                toVector = args["scale"] is Vector3 s ? s : fromVector;
                break;
            case "move":
                Vector3 here = Position;
                Vector3 there = args["position"] is Vector3 p ? p : here;
                fromVector = moveFrom ? there : here;
                toVector = moveFrom ? here : there;
                Position = fromVector;
                break;
            case "shake":
                fromVector = Position;
                toVector = args["amount"] is Vector3 a ? a : Vector3.zero;
                break;
        }
    }

    void Update()
    {
        if (stopped) return;
        if (type == null || args == null) { Finish(); return; }
        if (!begun)
        {
            waited += Time.deltaTime;
            if (waited < delay) return;
            Begin();
            if (stopped) return;
        }

        elapsed += Time.deltaTime;
        if (time <= 0f || (loopType != "loop" && loopType != "pingpong" && elapsed >= time))
        {
            Apply(1f);
            Finish();
            return;
        }
        float progress = elapsed / time;
        if (loopType == "loop") progress -= Mathf.Floor(progress);
        else if (loopType == "pingpong")
        {
            progress %= 2f;
            if (progress > 1f) progress = 2f - progress;
        }
        Apply(progress);
    }

    void Apply(float progress)
    {
        switch (type)
        {
            case "color":
                var c = Color.Lerp(fromColor, toColor, progress);
                if (rend != null) rend.material.color = c;
                else if (graphic != null) graphic.color = c;
                break;
            case "scale":
                transform.localScale = Vector3.Lerp(fromVector, toVector, progress);
                break;
            case "move":
                Position = Vector3.Lerp(fromVector, toVector, progress);
                break;
            case "shake":
                if (progress >= 1f) { Position = fromVector; break; }
                float left = 1f - progress;
                Position = fromVector + new Vector3(
                    UnityEngine.Random.Range(-1f, 1f) * toVector.x,
                    UnityEngine.Random.Range(-1f, 1f) * toVector.y,
                    UnityEngine.Random.Range(-1f, 1f) * toVector.z) * left;
                break;
        }
    }

    // A stopped shake puts the object back where it started.
    void Stop()
    {
        if (stopped) return;
        if (type == "shake" && begun) Position = fromVector;
        Finish();
    }

    void Finish()
    {
        stopped = true;
        enabled = false;
        Destroy(this);
    }
}
