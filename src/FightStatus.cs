/// <summary>
/// 战斗状态，默认Ready，GameStart之后才进入Execute
/// </summary>
public enum FightStatus
{
    Ready,
    Execute
}
