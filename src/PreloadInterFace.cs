/// <summary>
/// 预加载接口：启动时调用StartLoad，等到IsReady再进行下一步
/// </summary>
public interface PreloadInterFace
{
    void StartLoad();

    bool IsReady { get; }
}
