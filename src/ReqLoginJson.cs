/// <summary>
/// Carries the two string fields kid and pwd as one login request object.
/// </summary>
public class ReqLoginJson
{
    public string kid;
    public string pwd;
}
