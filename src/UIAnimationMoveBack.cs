using DG.Tweening;
using UnityEngine;

/// <summary>
/// UIAnimationMove的反方向：从左边移入，向左边移出
/// </summary>
public class UIAnimationMoveBack : UIAnimationBase
{
    public override void AnimateShow(WindowBase ui, System.Action reallyShow)
    {
        ui.CachedRect.pivot = new Vector2(0.5f, 0.5f);
        ui.CachedRect.anchorMin = new Vector2(0.5f, 0.5f);
        ui.CachedRect.anchorMax = new Vector2(0.5f, 0.5f);

        ui.CachedRect.anchoredPosition = Vector2.zero;

        ui.CachedRect.anchoredPosition += new Vector2(-ui.CachedRect.sizeDelta.x, 0);

        ui.CachedRect.DOBlendableLocalMoveBy(new Vector2(ui.CachedRect.sizeDelta.x, 0), 0.5f).OnComplete(() =>
        {
            reallyShow();
        });
    }

    public override void AnimateHide(WindowBase ui, System.Action reallyHide)
    {
        ui.CachedRect.DOBlendableLocalMoveBy(new Vector2(-ui.CachedRect.sizeDelta.x, 0), 0.5f).OnComplete(() =>
        {
            reallyHide();
        });
    }
}
