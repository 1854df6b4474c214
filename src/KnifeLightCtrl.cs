/*
 * Init records as vCurKnife the last active child in child order, or null when none is active.
 */
using UnityEngine;

/// <summary>
/// 刀光控制：记录当前显示的刀模型
/// </summary>
public class KnifeLightCtrl : MonoBehaviour
{
    public Transform vCurKnife;

    public void Init()
    {
        vCurKnife = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            // activeSelf looks only at the child's own flag, not at its parents.
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                vCurKnife = transform.GetChild(i);
            }
        }
    }
}
