using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// Tween's direction. Can be set manually, or can be altered by the UIButtonOffset, UIButtonRotation and UIButtonScale components.
    /// </summary>

    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }


    /// <summary>
    /// Whether the target game object will be enabled or disable based on the tween's direction at the end of its process.
    /// </summary>

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }


    /// <summary>
    /// What to do if the tweened object is disabled.
    /// </summary>

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
        /// <summary>
        /// Plays the tween without enabling the object.
        /// </summary>
        IgnoreDisabledState = 2,
    }


    /// <summary>
    /// When to start the tween as far as the mouse events are concerned.
    /// </summary>

    public enum Trigger
    {
        /// <summary>
        /// True and False variants fire only on that state of the event; the plain ones fire on
        /// both.
        /// </summary>
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }


}
