/// <summary>
/// 窗口ID
/// </summary>
public enum WindowID
{
    /// <summary>
    /// Window names; NotifyWindow and GameMainWindow match the prefabs the host registers and hands
    /// to the window manager to preload and to open first.
    /// </summary>
    NotifyWindow,
    FightMainWindow,
    BagSystemWindow,
    ActorInterfaceWindow,
    MallInterfaceWindow,
    CheckPointRewardWindow,
    CheckPointFinishWindow,
    CheckPointStartWindow,
    CheckPointStopWindow,
    RestartWindow,
    GameMainWindow,
    CheckPointWindow,
    PropTipsWindow,
    AdvanceWindow
}
