// Small working replacement for the iTween plug-in (global namespace, as the plug-in is):
// MoveBy moves an object by an amount over a time on the easeInOutSine curve, once or back and forth for ever.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInOutSine }

    Vector3 amount;
    float time, elapsed, eased;
    bool pingPong;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.amount = new Vector3(Number(args, "x", 0), Number(args, "y", 0), Number(args, "z", 0));
        tween.time = Number(args, "time", 1);
        // Only x, y, z, time and looptype are read; other keys, the ease type among them, are
        // ignored.
        tween.pingPong = "pingpong".Equals(args["looptype"]);
    }

    static float Number(Hashtable args, string key, float missing) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : missing;

    void Update()
    {
        elapsed += Time.deltaTime;
        float progress = elapsed / time;
        progress = pingPong ? 1 - Math.Abs(progress % 2 - 1) : Math.Min(progress, 1);
        float now = -0.5f * (Mathf.Cos(MathF.PI * progress) - 1);
        transform.position += amount * (now - eased);
        eased = now;
    }
}
