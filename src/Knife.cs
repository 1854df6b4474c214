/*
 * Moves the knife along its local z axis with tweens: MoveKnifePos_z adds moveDis over moveTime,
 * and TopspeedState adds the same distance in a fifth of the time. ReserPos snaps back to the
 * position saved by Init, so Init must run first or the knife returns to the zero vector. Each
 * method first kills tweens running on the transform, so moves never stack.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 刀：记住起始位置，沿z轴前移、复位和极速状态
/// </summary>
public class Knife : MonoBehaviour
{
    public float moveDis = 10f;
    public float moveTime = 0.5f;
    public KnifeLightCtrl vKLCtrl;

    private Vector3 m_startPos;

    private void Awake()
    {
        // A new KnifeLightCtrl is added on every Awake, so Init always has one to call.
        vKLCtrl = gameObject.AddComponent<KnifeLightCtrl>();
    }

    public void Init()
    {
        m_startPos = transform.localPosition;
        vKLCtrl.Init();
    }

    /// <summary>
    /// 回到起始位置
    /// </summary>
    public void ReserPos()
    {
        transform.DOKill();
        transform.localPosition = m_startPos;
    }

    /// <summary>
    /// 沿z轴前移
    /// </summary>
    public void MoveKnifePos_z()
    {
        transform.DOKill();
        // The blendable move adds its share each step instead of setting an absolute position, so
        // it moves from wherever the knife is.
        transform.DOBlendableLocalMoveBy(new Vector3(0, 0, moveDis), moveTime).SetEase(Ease.Linear);
    }

    /// <summary>
    /// 极速状态：以五倍速度前移
    /// </summary>
    public void TopspeedState()
    {
        transform.DOKill();
        // With the defaults this moves 10 units in 0.1 s instead of 0.5 s.
        transform.DOBlendableLocalMoveBy(new Vector3(0, 0, moveDis), moveTime / 5).SetEase(Ease.Linear);
    }
}
