using System;

[Serializable]
public class ResLoginJson
{
    //注册时间
    public long? registerDate;
    //昵称
    public string nickName;
    //业务状态
    public int result;
    //会话ID
    public string sessionId;
    //用户编号
    public string userId;
    //用户名
    public string userName;
    //客户端时间
    public long loginTime;
}
