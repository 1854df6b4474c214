/// <summary>
/// Field names must match the response keys to be filled.
/// </summary>
public class ResRegistJson
{
    //昵称
    public string nickName;
    //业务状态
    public int result;
    //用户编号
    public string userId;
    //用户名
    public string userName;
}
