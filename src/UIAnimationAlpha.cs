/*
 * Fades a window's CanvasGroup in or out with DOTween over a set duration, which defaults to 0.5
 * seconds. The supplied callback runs once the fade completes.
 */
using DG.Tweening;
using UnityEngine;

public class UIAnimationAlpha : UIAnimationBase
{
    private System.Action m_show;
    private System.Action m_hide;

    private float m_time;
    public UIAnimationAlpha(float time = 0.5f)
    {

        m_time = time;
    }

    public override void AnimateShow(WindowBase ui, System.Action reallyShow)
    {
        m_show = reallyShow;


        // The window needs a CanvasGroup, and alpha is reset first so each fade starts fully
        // hidden or fully shown.
        CanvasGroup cg = ui.gameObject.GetComponent<CanvasGroup>();

        cg.alpha = 0;

        cg.DOFade(1f, m_time).OnComplete(() =>
        {
            reallyShow();
        });

    }

    public override void AnimateHide(WindowBase ui, System.Action reallyHide)
    {
        m_hide = reallyHide;

        CanvasGroup cg = ui.gameObject.GetComponent<CanvasGroup>();
        cg.alpha = 1;
        cg.DOFade(0f, m_time).OnComplete(() =>
        {
            reallyHide();
        });

    }


}
