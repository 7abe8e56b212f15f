// Stand-in for the iTween plug-in, written from the scripts' calls: ValueTo sends the eased value
// by name to the target object each frame (onstart first, oncomplete at the end); MoveTo moves the
// object on the axes given; Stop ends the target's tweens.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// This is only a subset of iTween's ease types. The plug-in also has others, such as spring,
    /// punch and the bounce and elastic eases.
    /// </summary>
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInSine, easeOutSine, easeInOutSine, easeOutExpo }

    Hashtable args;
    bool move;
    float elapsed, duration;
    EaseType ease = EaseType.easeOutExpo;
    float from, to;
    Vector3 startPosition, endPosition;
    bool isLocal;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, false); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, true); }
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
    }

    static void Launch(GameObject target, Hashtable args, bool move)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.move = move;
        // Only time, easetype, from/to, x/y/z, islocal and the callbacks are read. iTween keys
        // such as delay, speed and looptype have no effect here.
        tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        if (args.ContainsKey("easetype")) tween.ease = (EaseType)args["easetype"];
        if (!move)
        {
            // Both ends are converted to float, so ValueTo here tweens a single number. iTween
            // also tweens vectors, colours and rects.
            tween.from = System.Convert.ToSingle(args["from"]);
            tween.to = System.Convert.ToSingle(args["to"]);
        }
    }

    void Start()
    {
        if (move)
        {
            isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
            startPosition = isLocal ? transform.localPosition : transform.position;
            endPosition = startPosition;
            if (args.ContainsKey("x")) endPosition.x = System.Convert.ToSingle(args["x"]);
            if (args.ContainsKey("y")) endPosition.y = System.Convert.ToSingle(args["y"]);
            if (args.ContainsKey("z")) endPosition.z = System.Convert.ToSingle(args["z"]);
        }
        Callback("onstart", null);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
        float e = Ease(t);
        if (move)
        {
            Vector3 p = Vector3.Lerp(startPosition, endPosition, e);
            if (isLocal) transform.localPosition = p; else transform.position = p;
        }
        else Callback("onupdate", from + (to - from) * e);
        if (t >= 1f)
        {
            Callback("oncomplete", null);
            Destroy(this);
            enabled = false;
        }
    }

    void Callback(string key, object value)
    {
        if (!args.ContainsKey(key)) return;
        GameObject target = args.ContainsKey(key + "target") ? (GameObject)args[key + "target"] : gameObject;
        // No "...params" keys are read, so onstart and oncomplete are always sent without an
        // argument. iTween passes oncompleteparams and the like.
        if (value == null) target.SendMessage((string)args[key], SendMessageOptions.DontRequireReceiver);
        else target.SendMessage((string)args[key], value, SendMessageOptions.DontRequireReceiver);
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return -t * (t - 2f);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }
}
