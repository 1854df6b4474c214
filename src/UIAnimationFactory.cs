/*
 * Maps a UIAnimationType to a show and hide animation and builds a new instance on every call. As
 * a result, windows share no animation state.
 */
using UnityEngine;

public class UIAnimationFactory
{
    public static UIAnimationBase GetAnimation(UIAnimationType type)
    {
        switch (type)
        {
            case UIAnimationType.None:
                {
                    return new UIAnimationNone();

                }
            case UIAnimationType.Alpha:
                {
                    // Alpha and QuickAlpha use the same class and differ only in fade time, 0.5
                    // versus 0.2 seconds.
                    return new UIAnimationAlpha(0.5f);

                }
            case UIAnimationType.Move:
                {
                    return new UIAnimationMove();

                }
            case UIAnimationType.Scale:
                {
                    return new UIAnimationScale();

                }
            case UIAnimationType.QuickAlpha:
                {
                    return new UIAnimationAlpha(0.2f);

                }
            case UIAnimationType.MoveBack:
                {
                    return new UIAnimationMoveBack();

                }

           default:
                // Any other value returns null, so callers have to check before calling
                // AnimateShow or AnimateHide.
                return null;
        }
    }
}
