/// <summary>
/// UIAnimationMove的反方向：从左边移入，向左边移出
/// </summary>
public class UIAnimationMoveBack : UIAnimationMove
{
    /// <summary>
    /// Sets m_dir to -1 and changes nothing else; everything else is inherited from
    /// UIAnimationMove.
    /// </summary>
    public UIAnimationMoveBack()
    {
        m_dir = -1;
    }
}
