/// <summary>
/// 窗口动画类型
/// </summary>
public enum UIAnimationType
{
    None,
    Alpha,
    Move,
    Scale,
    QuickAlpha,
    MoveBack
}
