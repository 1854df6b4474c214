/*
 * Scales the window's transform over half a second and calls back only when the tween completes:
 * showing goes from zero up to one, hiding from one down to zero. Each first snaps to its start
 * scale, so the tween always covers the full range.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 缩放动画：打开时从0放大到1，关闭时从1缩小到0
/// </summary>
public class UIAnimationScale : UIAnimationBase
{
    public override void AnimateShow(WindowBase ui, System.Action reallyShow)
    {
        ui.CatchedTransform.localScale = Vector3.zero;
        ui.CatchedTransform.DOScale(1f, 0.5f).OnComplete(() =>
        {
            reallyShow();
        });
    }

    public override void AnimateHide(WindowBase ui, System.Action reallyHide)
    {
        // Because the callback waits for OnComplete, a hide takes at least 0.5 s of frames before
        // the window is destroyed or deactivated.
        ui.CatchedTransform.localScale = Vector3.one;
        ui.CatchedTransform.DOScale(0f, 0.5f).OnComplete(() =>
        {
            reallyHide();
        });
    }
}
