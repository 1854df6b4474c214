/*
 * Hides its object lifeTime seconds after Start or after the latest Reset, leaving it inactive for
 * reuse.
 */
using UnityEngine;

/// <summary>
/// 特效生命周期：到时隐藏自己，等待特效池复用
/// </summary>
public class EffectLife : MonoBehaviour
{
    public float lifeTime = 2f;

    private void Start()
    {
        Reset();
    }

    public void Reset()
    {
        // Cancelling first means a second Reset restarts the countdown instead of queueing another
        // Hide.
        CancelInvoke("Hide");
        Invoke("Hide", lifeTime);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
