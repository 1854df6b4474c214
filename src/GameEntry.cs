/*
 * Starts the game in a fixed order inside one coroutine: tables, then save data, then Lua files,
 * then windows, and finally the fight setup. It waits a frame at a time for each preloader's
 * IsReady before moving on. Instance is set in Awake. Base and Resource look up framework
 * components on every read. CheckVision posts the local version to the server and hands the reply
 * to the caller.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityGameFramework.Runtime;

/// <summary>
/// 游戏入口：依次启动配置表、存档、Lua、热更入口、窗口和战斗
/// </summary>
public class GameEntry : MonoBehaviour
{
    public static GameEntry Instance { get; private set; }

    /// <summary>
    /// Static, so the host can set it before this component starts; when false the Lua loader still
    /// runs its StartLoad, but LoadLua is skipped.
    /// </summary>
    public static bool IsUseXlua = true;

    public static BaseComponent Base
    {
        get { return UnityGameFramework.Runtime.GameEntry.GetComponent<BaseComponent>(); }
    }

    public static ResourceComponent Resource
    {
        get { return UnityGameFramework.Runtime.GameEntry.GetComponent<ResourceComponent>(); }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        StartCoroutine(StartGame());
    }

    private IEnumerator StartGame()
    {
        PreloadInterFace preload = SingletonCS<TableMgr>.Instance;
        preload.StartLoad();
        // Each wait has no time limit, so a preloader that never reports ready halts startup at
        // that step.
        while (!preload.IsReady)
        {
            yield return null;
        }

        // Save data is read only after the tables are ready, and InitData runs after
        // LoadPlayerData.
        SingletonCS<DataManager>.Instance.LoadPlayerData();
        SingletonCS<DataManager>.Instance.InitData();
        Debug.Log("存档加载完毕，版本：" + Player.data.version);

        preload = SingletonCS<XLuaMgr>.Instance;
        preload.StartLoad();
        while (!preload.IsReady)
        {
            yield return null;
        }

        if (IsUseXlua)
        {
            SingletonCS<LuaMgr>.Instance.LoadLua();
        }

        // WindowManager.Instance must already exist (the host adds it to UIRoot); the fight setup
        // begins only after the windows report ready.
        preload = WindowManager.Instance;
        preload.StartLoad();
        while (!preload.IsReady)
        {
            yield return null;
        }

        FightManager.Instance.GameInt();
    }

    /// <summary>
    /// 向服务器请求版本号，在主线程回调
    /// </summary>
    public void CheckVision(Action<string> callback)
    {
        // The body is {"version": Application.version}. The reply text reaches callback unparsed
        // and on the main loop; if the request fails, LuaWebMgr logs the error and callback is
        // never called.
        JsonData jd = new JsonData();
        jd["version"] = Application.version;
        SingletonCS<LuaWebMgr>.Instance.SendCustomMsg(SingletonCS<LuaWebMgr>.Instance.WebURL + "version.action", jd, (serVersion) =>
        {
            Debug.Log("服务器版本：" + serVersion + "  本地版本：" + Application.version);
            callback(serVersion);
        });
    }
}
