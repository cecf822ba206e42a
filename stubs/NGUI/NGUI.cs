// Stand-in for the NGUI types the scripts use (UIToggle, UICamera, TweenScale, NGUITools), written from
// their callers; it is not NGUI. UICamera also lets a host deliver clicks and hovers, as NGUI's raycast does.
using UnityEngine;

/// <summary>
/// A checkbox. A changed value notifies the scripts on its object through OnCheck(bool); a value set while
/// any toggle's notice runs changes without a notice.
/// </summary>
public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value)
            {
                return;
            }
            mIsActive = value;
            if (current == null)
            {
                current = this;
                try
                {
                    gameObject.SendMessage("OnCheck", value, SendMessageOptions.DontRequireReceiver);
                }
                finally
                {
                    current = null;
                }
            }
        }
    }

    void OnClick()
    {
        value = !value;
    }
}

public class UICamera : MonoBehaviour
{
    public enum EventType
    {
        World_3D,
        UI_3D,
        World_2D,
        UI_2D
    }

    public EventType eventType = EventType.UI_3D;

    /// <summary>
    /// Host: a click on the object. It sends OnClick to its scripts (a toggle flips), and OnButtonClick where
    /// there is no toggle. False when the object is inactive or its collider is off.
    /// </summary>
    public static bool Click(GameObject go)
    {
        if (!IsReachable(go))
        {
            return false;
        }
        go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        if (go.GetComponent<UIToggle>() == null)
        {
            go.SendMessage("OnButtonClick", null, SendMessageOptions.DontRequireReceiver);
        }
        return true;
    }

    /// <summary>
    /// Host: the pointer enters or leaves the object, which gets OnHover(bool).
    /// </summary>
    public static bool Hover(GameObject go, bool isOver)
    {
        if (!IsReachable(go))
        {
            return false;
        }
        go.SendMessage("OnHover", isOver, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    static bool IsReachable(GameObject go)
    {
        return go != null && go.activeInHierarchy && (go.GetComponent<Collider>() == null || go.GetComponent<Collider>().enabled);
    }
}

/// <summary>
/// Eases an object's localScale to a target over a duration, frame by frame.
/// </summary>
public class TweenScale : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration;
    float mElapsed;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.duration = duration;
        tween.mElapsed = 0;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        mElapsed += Time.deltaTime;
        float t = duration > 0 ? Mathf.Clamp01(mElapsed / duration) : 1;
        transform.localScale = Vector3.Lerp(from, to, t);
        if (t >= 1)
        {
            enabled = false;
        }
    }
}

public static class NGUITools
{
    /// <summary>
    /// The first active, enabled camera whose culling mask holds the layer.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (GameObject go in GameObject.s_All)
        {
            Camera camera = go.GetComponent<Camera>();
            if (camera != null && camera.enabled && go.activeInHierarchy && (camera.cullingMask & (1 << layer)) != 0)
            {
                return camera;
            }
        }
        return null;
    }
}
