// Stand-in for the iTween animation library: each tween is a component on its target, driven by its own Update.
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds its own iTween component to the target. Launch reads time (1 second by default),
/// the ease and the callbacks from the Hashtable that Hash pairs up. Update adds Time.deltaTime and
/// applies the eased fraction to position, scale, a material colour or a value sent by SendMessage.
/// When elapsed reaches time, it sets the exact end value, destroys itself and then sends
/// oncomplete.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutBack, easeInCubic, easeOutCubic }
    enum Kind { Value, Move, Scale, Color, Shake }

    const float BackOvershoot = 1.70158f * 1.525f;

    Kind kind;
    EaseType easeType;
    float time, elapsed;
    Vector3 from, to;
    Color fromColor, toColor;
    Quaternion startRotation;
    string colorName, onUpdate, onComplete;
    GameObject updateTarget, completeTarget;
    object completeParams;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, Kind.Value, args);
        tween.from = new Vector3(System.Convert.ToSingle(args["from"]), 0, 0);
        tween.to = new Vector3(System.Convert.ToSingle(args["to"]), 0, 0);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, Kind.Move, args);
        tween.from = target.transform.position;
        tween.to = (Vector3)args["position"];
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, Kind.Scale, args);
        tween.from = target.transform.localScale;
        tween.to = (Vector3)args["scale"];
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, Kind.Color, args);
        tween.colorName = args["namedcolorvalue"] as string ?? "_Color";
        tween.fromColor = target.GetComponent<Renderer>().material.GetColor(tween.colorName);
        tween.toColor = (Color)args["color"];
    }

    public static void ShakeRotation(GameObject target, Vector3 amount, float time)
    {
        iTween tween = Launch(target, Kind.Shake, Hash("time", time));
        tween.startRotation = target.transform.localRotation;
        tween.from = target.transform.localEulerAngles;
        tween.to = amount;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.enabled)
            {
                tween.enabled = false;
                Destroy(tween);
            }
        }
    }

    static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        // With no easetype given, this uses linear; iTween's default is easeOutExpo.
        tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.onUpdate = args["onupdate"] as string;
        tween.onComplete = args["oncomplete"] as string;
        tween.updateTarget = args["onupdatetarget"] as GameObject ?? target;
        tween.completeTarget = args["oncompletetarget"] as GameObject ?? target;
        tween.completeParams = args["oncompleteparams"];
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        bool done = elapsed >= time;
        float p = done ? 1f : elapsed / time;
        float e = done ? 1f : Ease(easeType, p);
        switch (kind)
        {
            case Kind.Value:
                if (onUpdate != null)
                    updateTarget.SendMessage(onUpdate, from.x + (to.x - from.x) * e);
                break;
            case Kind.Move:
                transform.position = from + (to - from) * e;
                break;
            case Kind.Scale:
                transform.localScale = from + (to - from) * e;
                break;
            case Kind.Color:
                GetComponent<Renderer>().material.SetColor(colorName, new Color(
                    fromColor.r + (toColor.r - fromColor.r) * e, fromColor.g + (toColor.g - fromColor.g) * e,
                    fromColor.b + (toColor.b - fromColor.b) * e, fromColor.a + (toColor.a - fromColor.a) * e));
                break;
            case Kind.Shake:
                if (done)
                    transform.localRotation = startRotation;
                else
                    transform.localEulerAngles = from + new Vector3(Random.Range(-to.x, to.x),
                        Random.Range(-to.y, to.y), Random.Range(-to.z, to.z)) * (1f - p);
                break;
        }
        if (!done)
            return;
        enabled = false;
        Destroy(this);
        if (onComplete != null)
            completeTarget.SendMessage(onComplete, completeParams);
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInCubic:
                return t * t * t;
            case EaseType.easeOutCubic:
                t -= 1f;
                return t * t * t + 1f;
            case EaseType.easeInOutBack:
                t *= 2f;
                if (t < 1f)
                    return 0.5f * (t * t * ((BackOvershoot + 1f) * t - BackOvershoot));
                t -= 2f;
                return 0.5f * (t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 2f);
            default:
                return t;
        }
    }
}
