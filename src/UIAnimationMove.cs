/*
 * Slides a window sideways by its own width over 0.5 seconds and then runs the callback. Show
 * centres the window's pivot and anchors, places it one width off-centre and moves it back. Hide
 * moves it one width away, and m_dir sets the side.
 */
using DG.Tweening;
using UnityEngine;

public class UIAnimationMove : UIAnimationBase
{
    /// <summary>
    /// 1：从右边移入、向右边移出；-1：方向相反（UIAnimationMoveBack）
    /// </summary>
    protected float m_dir = 1;

    public override void AnimateShow(WindowBase ui, System.Action reallyShow)
    {
        ui.CachedRect.pivot = new Vector2(0.5f, 0.5f);
        ui.CachedRect.anchorMin = new Vector2(0.5f, 0.5f);
        ui.CachedRect.anchorMax = new Vector2(0.5f, 0.5f);

        ui.CachedRect.anchoredPosition = Vector2.zero;

        // With m_dir 1 and a width of 800, show starts at x 800 and moves by -800 to reach 0.
        ui.CachedRect.anchoredPosition += new Vector2(m_dir * ui.CachedRect.sizeDelta.x, 0);

        ui.CachedRect.DOBlendableLocalMoveBy(new Vector2(-m_dir * ui.CachedRect.sizeDelta.x, 0), 0.5f).OnComplete(() =>
        {
            reallyShow();
        });
    }

    public override void AnimateHide(WindowBase ui, System.Action reallyHide)
    {
        // Hide doesn't reset the pivot or anchors, so it moves from wherever the window currently
        // sits.
        ui.CachedRect.DOBlendableLocalMoveBy(new Vector2(m_dir * ui.CachedRect.sizeDelta.x, 0), 0.5f).OnComplete(() =>
        {
            reallyHide();
        });
    }


}
