/// <summary>
/// Field names are the serialized keys, so renaming them changes the request.
/// </summary>
public class ReqRegistJson
{
    //登录账号
    public string kid;
    //登录密码
    public string pwd;
    //昵称
    public string nn;

}
