// Stand-in for the iTween tweening library: only Hash, EaseType and ShakeRotation, as the game's
// scripts call them. As in iTween, the tween is a component added to the shaken object: it swings
// the rotation about the given axes by up to the given angles, fading out over the given time,
// then puts the rotation back and removes itself. Only a linear fade is kept.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    Vector3 mvAmount;
    Vector3 mvStartAngles;
    float mfTime;
    float mfElapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void ShakeRotation(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.mvAmount = new Vector3(Value(args, "x"), Value(args, "y"), Value(args, "z"));
        tween.mfTime = Value(args, "time");
        tween.mvStartAngles = target.transform.eulerAngles;
    }

    static float Value(Hashtable args, string key)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;
    }

    void Update()
    {
        mfElapsed += Time.deltaTime;
        if (mfElapsed >= mfTime)
        {
            transform.eulerAngles = mvStartAngles;
            Destroy(this);
            return;
        }
        transform.eulerAngles = mvStartAngles + mvAmount * (MathF.Sin(mfElapsed * 40f) * (1f - mfElapsed / mfTime));
    }
}
