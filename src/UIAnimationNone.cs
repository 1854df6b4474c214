/// <summary>
/// 无动画，回调立即执行
/// </summary>
public class UIAnimationNone : UIAnimationBase
{
    /// <summary>
    /// Calls the show or hide callback at once without touching the window, so a window with this
    /// type finishes opening or closing within the same call.
    /// </summary>
    public override void AnimateShow(WindowBase ui, System.Action reallyShow)
    {
        reallyShow();
    }

    public override void AnimateHide(WindowBase ui, System.Action reallyHide)
    {
        reallyHide();
    }
}
