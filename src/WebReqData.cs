/// <summary>
/// Groups three strings, id, data and token, into one plain data object.
/// </summary>
public class WebReqData
{
    public string id;
    public string data;
    public string token;
}
