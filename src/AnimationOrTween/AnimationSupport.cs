/*
 * Declares the enums that control a tween or animation: which way it plays, whether the object is
 * enabled first, when it is disabled, and which input event starts it.
 */
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }

    public enum DisableCondition
    {
        /// <summary>
        /// DisableAfterReverse and DisableAfterForward use the same values, -1 and 1, as
        /// Direction's Reverse and Forward.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    /// <summary>
    /// What event will trigger the animation.
    /// </summary>

    public enum Trigger
    {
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
