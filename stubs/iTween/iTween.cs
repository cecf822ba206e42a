// Stand-in for the iTween calls the scripts make (Hash, MoveTo, MoveAdd, RotateAdd, ValueTo, FadeTo, Pause,
// Resume), written from their callers; it is not iTween. A tween is a component of the tweened object that
// runs linearly while that object is active and removes itself when done.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Real iTween offers many ease types and uses easeOutExpo by default; this stub reads no ease
    /// type and always runs linearly.
    /// </summary>
    public enum EaseType
    {
        linear
    }

    enum Kind
    {
        MoveTo,
        MoveAdd,
        RotateAdd,
        ValueTo,
        FadeTo
    }

    Kind mKind;
    Hashtable mArgs;
    float mTime;
    float mDelay;
    float mElapsed;
    float mLastT;
    bool mPingPong;
    bool mReverse;
    bool mBegun;
    bool mPaused;
    Vector3 mFrom;
    Vector3 mTo;
    readonly List<Material> mMaterials = new List<Material>();
    readonly List<float> mAlphas = new List<float>();

    /// <summary>
    /// Builds the argument table from key, value pairs.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // Real iTween logs an error and returns null for an odd count of arguments; this stub
        // drops the unpaired last one.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.MoveTo, args);
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        Launch(target, Kind.MoveAdd, args);
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, Kind.RotateAdd, args);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.ValueTo, args);
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.FadeTo, args);
    }

    /// <summary>
    /// Every running tween stops advancing.
    /// </summary>
    public static void Pause()
    {
        foreach (iTween tween in All())
        {
            tween.mPaused = true;
        }
    }

    public static void Resume()
    {
        foreach (iTween tween in All())
        {
            tween.mPaused = false;
        }
    }

    static IEnumerable<iTween> All()
    {
        foreach (GameObject go in GameObject.s_All)
        {
            foreach (Component component in go.m_Components)
            {
                if (component is iTween tween)
                {
                    yield return tween;
                }
            }
        }
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.mKind = kind;
        // Keys are read without regard to case.
        tween.mArgs = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry entry in args)
        {
            tween.mArgs[entry.Key] = entry.Value;
        }
        tween.mTime = tween.Number("time", 1);
        tween.mDelay = tween.Number("delay", 0);
        // Only pingPong repeats here. Real iTween also repeats on the loop type "loop", which this
        // stub ends after one pass.
        tween.mPingPong = string.Equals(Convert.ToString(tween.mArgs["looptype"]), "pingPong", StringComparison.OrdinalIgnoreCase);
    }

    float Number(string key, float otherwise)
    {
        return mArgs.Contains(key) ? Convert.ToSingle(mArgs[key]) : otherwise;
    }

    void Update()
    {
        if (mPaused)
        {
            return;
        }
        mElapsed += Time.deltaTime;
        if (mElapsed < mDelay)
        {
            return;
        }
        if (!mBegun)
        {
            mBegun = true;
            Begin();
        }
        float t = mTime > 0 ? Mathf.Clamp01((mElapsed - mDelay) / mTime) : 1;
        Apply(mReverse ? 1 - t : t);
        if (t < 1)
        {
            return;
        }
        if (mPingPong)
        {
            mReverse = !mReverse;
            mElapsed = mDelay;
            return;
        }
        enabled = false;
        Destroy(this);
        string complete = mArgs["oncomplete"] as string;
        if (!string.IsNullOrEmpty(complete))
        {
            GameObject receiver = mArgs["oncompletetarget"] as GameObject ?? gameObject;
            receiver.SendMessage(complete, mArgs["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Takes the start values when the delay has passed.
    /// </summary>
    void Begin()
    {
        Vector3 position = transform.position;
        if (mKind == Kind.MoveTo)
        {
            mFrom = position;
            mTo = new Vector3(Number("x", position.x), Number("y", position.y), Number("z", position.z));
        }
        else if (mKind == Kind.ValueTo)
        {
            // Real ValueTo also tweens floats, Vector2, Color and Rect; this stub handles Vector3
            // only.
            mFrom = (Vector3)mArgs["from"];
            mTo = (Vector3)mArgs["to"];
        }
        else if (mKind == Kind.FadeTo)
        {
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
            {
                foreach (Material material in renderer.materials)
                {
                    mMaterials.Add(material);
                    mAlphas.Add(material.color.a);
                }
            }
        }
    }

    void Apply(float t)
    {
        switch (mKind)
        {
            case Kind.MoveTo:
                transform.position = Vector3.Lerp(mFrom, mTo, t);
                break;
            case Kind.ValueTo:
                // Real iTween sends onupdate to onupdatetarget when it is given; this stub always
                // sends it to the tweened object.
                gameObject.SendMessage((string)mArgs["onupdate"], Vector3.Lerp(mFrom, mTo, t), SendMessageOptions.DontRequireReceiver);
                break;
            case Kind.MoveAdd:
                // The amount is along the object's own axes.
                transform.position = transform.position + transform.rotation * ((Vector3)mArgs["amount"] * (t - mLastT));
                break;
            case Kind.RotateAdd:
                Quaternion step = Quaternion.Euler((Vector3)mArgs["amount"] * (t - mLastT));
                transform.rotation = mArgs["islocal"] is bool local && local ? transform.rotation * step : step * transform.rotation;
                break;
            case Kind.FadeTo:
                for (int i = 0; i < mMaterials.Count; i++)
                {
                    Color color = mMaterials[i].color;
                    color.a = Mathf.Lerp(mAlphas[i], Number("alpha", 0), t);
                    mMaterials[i].color = color;
                }
                break;
        }
        mLastT = t;
    }
}
