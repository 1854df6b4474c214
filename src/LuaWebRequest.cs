/*
 * Bundles an id, a request string and an optional string callback into one object.
 */
using System;

/// <summary>
/// Lua网络请求
/// </summary>
public class LuaWebRequest
{
    public string m_id;
    public string m_request = "{}";
    public Action<string> m_callback;
    public LuaWebRequest(string id,string request,Action<string> callback =null)
    {
        // A null or empty id only prints a warning; the object is still built with that id.
        if (string.IsNullOrEmpty(id))
        {
            Printer.PrintYellow("发送协议号为空");
        }
        m_id = id;
        m_request = request;
        m_callback = callback;
    }
}
