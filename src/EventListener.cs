/*
 * Relays UI toggle and button events from this object to MessageManager under a serialized message
 * type. While the shared static lock is set, a toggle is set back and a click is dropped.
 */
using UnityEngine;
using LORMELIN.Lip.CommonPlatform;

public class EventListener : MonoBehaviour
{
    /// <summary>
    /// Static, so one lock covers every EventListener at once.
    /// </summary>
    static bool isLock = false;

    public static bool IsLock
    {
        get
        {
            return isLock;
        }
        set
        {
            isLock = value;
        }
    }

    [SerializeField]
    MessageType eventType;

    public string paramName;

    bool isCheckedValue = false;

    public bool IsCheckedValue
    {
        get
        {
            return isCheckedValue;
        }
    }

    public MessageType EventType
    {
        get
        {
            return eventType;
        }
    }

    void OnHover(bool isOver)
    {
        UIManager.m_isOnUIOrHot = isOver;
    }

    public void OnCheck(bool isChecked)
    {
        if (!isLock)
        {
            isCheckedValue = isChecked;
            MessageData md = new MessageData(this.gameObject, this);
            MessageManager.Instance.ProcessMessage(eventType, md);
        }
        else
        {
            // Sets the toggle to the opposite of the state it just reported, which undoes the
            // change while the lock is set.
            gameObject.GetComponent<UIToggle>().value = !isChecked;
        }
    }

    public void OnButtonClick()
    {
        if (!isLock)
        {
            MessageData md = new MessageData(this.gameObject, this);
            MessageManager.Instance.ProcessMessage(eventType, md);
        }
        else
        {
            return;
        }
    }
}
