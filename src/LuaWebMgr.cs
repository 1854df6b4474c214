/*
 * Posts a JSON body over one shared HttpClient and polls the task from a coroutine, a frame at a
 * time, so the callback runs in the frame loop with the response text. A faulted request or a
 * non-success status is logged and the callback is skipped. The instance comes from SingletonCS,
 * and other code reads WebURL and UpdateURL from it.
 */
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// 网络请求：POST JSON，在主线程把返回的文本交给回调
/// </summary>
public class LuaWebMgr : SingletonCS<LuaWebMgr>
{
    /// <summary>
    /// 服务器地址
    /// </summary>
    public string WebURL = "http://127.0.0.1:8089/";
    /// <summary>
    /// 新版本下载地址
    /// </summary>
    public string UpdateURL = "http://127.0.0.1:8089/download";

    private HttpClient m_client;

    /// <summary>
    /// Creates the client on first use; SendCustomMsg calls this, so callers need not.
    /// </summary>
    public void Init()
    {
        if (m_client == null)
        {
            m_client = new HttpClient();
        }
    }

    public void SendCustomMsg(string url, JsonData data, Action<string> callback)
    {
        Init();
        // data is serialised now, so changes to it after this call are not sent.
        StartCoroutine(Post(url, data.ToJson(), callback));
    }

    private IEnumerator Post(string url, string json, Action<string> callback)
    {
        var request = m_client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
        while (!request.IsCompleted)
        {
            yield return null;
        }
        // IsFaulted is tested before Result is read, because reading Result on a faulted task
        // throws.
        if (request.IsFaulted || !request.Result.IsSuccessStatusCode)
        {
            Debug.LogError("请求失败：" + url);
            yield break;
        }
        // Reading the body is polled the same way, so the callback comes at least one more frame
        // later.
        var read = request.Result.Content.ReadAsStringAsync();
        while (!read.IsCompleted)
        {
            yield return null;
        }
        if (callback != null)
        {
            callback(read.Result);
        }
    }
}
