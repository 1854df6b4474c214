/*
 * Makes a Button play a short DOTween scale pulse when clicked. Awake caches the RectTransform and
 * registers the pulse, and RemoveAllListener clears onClick and then registers the pulse again, so
 * it outlives the clearing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Image))]
public class LightButton : Button
{
    RectTransform m_rect;

    public void Awake()
    {

        m_rect = GetComponent<RectTransform>();
        AddGeneralBehavoir();
    }

    private void AddGeneralBehavoir()
    {
        onClick.AddListener(() =>
        {

            // Completes and kills any running tween on the rect first, so rapid clicks don't stack
            // scales.
            GetComponent<RectTransform>().DOKill(true);

            Tweener t1 = m_rect.DOScale(1.05f, 0.15f);
            Tweener t2 = m_rect.DOScale(1f, 0.15f);

            // The sequence plays the 1.05 scale-up and the return to 1 one after the other, 0.3
            // seconds in all.
            Sequence seq = DOTween.Sequence();

            seq.Append(t1);
            seq.Append(t2);
        });
    }

    public void AddButtonListener(UnityAction call)
    {
        onClick.AddListener(call);
    }

    public void RemoveAllListener()
    {
        onClick.RemoveAllListeners();
        AddGeneralBehavoir();
    }


}
