/*
 * Base show and hide animations, whose default versions do nothing and never invoke the callback.
 */
using UnityEngine;

public class UIAnimationBase
{
    public virtual void AnimateShow(WindowBase ui,System.Action reallyShow)
    {

    }

    public virtual void AnimateHide(WindowBase ui, System.Action reallyHide)
    {

    }
}
