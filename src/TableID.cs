/// <summary>
/// 配置表ID，与CommonSerialize.cs中的表一一对应
/// </summary>
public enum TableID
{
    /// <summary>
    /// Each name is also a config file, Assets/Art/Configs/&lt;name&gt;.txt, and with "Serialize"
    /// appended it names the type TableMgr deserialises that file into.
    /// </summary>
    CritMultipleUpdate,
    CritRateUpdate,
    Gift,
    IconTurn,
    Shop,
    SingleCutting,
    SpeedUpdate,
    XiaoMei,
    XiaoPang
}
