/*
 * Sets up a Lua environment whose require calls are served from an in-memory table of script
 * bytes, and relays messages from C# into Lua. StartLoad gets the server version through a
 * callback. An older client starts an update; otherwise LoadLua runs. Outside editor resource
 * mode, a config text asset lists script paths, each script loads asynchronously into the cache,
 * and a shared countdown reaching zero triggers Init. Init rebuilds the environment, runs the
 * entry script and keeps the Lua MessageManager.FireMessage function that FirLuaMsg calls.
 */
using GameFramework;
using GameFramework.Resource;
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using DG.Tweening;


public class XLuaMgr : SingletonCS<XLuaMgr>,PreloadInterFace
{
	/// <summary>
	/// Keys are asset paths with the "Assets/Art/Lua/" prefix and ".lua.txt" suffix removed, and
	/// CustomLoaderMethod looks up require names here.
	/// </summary>
	private Dictionary<string, byte[]> m_CachedLuaScripts = new Dictionary<string, byte[]>();
	private LuaEnv mluaEnv;
    private LuaTable msgluaTable;
    private LuaFunction mFirMsgFuc;
    private static bool isStart;
    /// <summary>
    /// Counts list entries still pending: blank entries and each finished load, whether it
    /// succeeded or failed, subtract one.
    /// </summary>
    private int LoadCount;
    public bool IsReady
    {
        get; private set;
    }
    public LuaEnv LuaEnv {
        get
        {
            return mluaEnv;
        }
    }

    public static bool IsStart
    {
        get
        {
            return isStart;
        }
        set
        {
            isStart = value;
        }
    }

    public void Init()
    {
        // This must come before DoString so the custom loader is registered when the entry script
        // requires other modules.
        CreateLuaEnv();
        IsStart = false;
        mluaEnv.DoString("require \"Common/entry\"");
        msgluaTable = SingletonCS<XLuaMgr>.Instance.LuaEnv.Global.Get<LuaTable>("MessageManager");
        // FirLuaMsg uses this function, and until Init has run it is null, so messages are
        // dropped.
        mFirMsgFuc = msgluaTable.Get<LuaFunction>("FireMessage");
        SingletonCS<LuaWebMgr>.Instance.Init();
    }

    private void CreateLuaEnv()
    {
        // Any earlier environment is disposed so a repeated Init starts from a fresh one.
        if (mluaEnv != null)
        {
            mluaEnv.Dispose();
        }
        mluaEnv = new LuaEnv();
        LuaEnv.CustomLoader loader = new LuaEnv.CustomLoader(CustomLoaderMethod);
        mluaEnv.AddLoader(loader);
    }

    public void LoadString(string str)
    {
        mluaEnv.DoString(str);
    }

    public byte[] CustomLoaderMethod(ref string fileName)
    {
        byte[] tBytes;
        // An unknown name leaves tBytes null, so the error is logged and null is returned.
        m_CachedLuaScripts.TryGetValue(fileName, out tBytes);
        if (tBytes == null)
        {
            Debug.LogError("没有找到lua文件：" + fileName);
        }
        return tBytes;
    }

    /// <summary>
    /// 发送到lua消息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="agrs"></param>
    public void FirLuaMsg(string id, params object[] agrs)
    {
        if (mFirMsgFuc!=null)
        {
            mFirMsgFuc.Call(id,agrs);
        }
    }

    public void StartLoad()
    {
        GameEntry.Instance.CheckVision((string serVersion) => {
            // Versions compare part by part, so "1.10" is newer than "1.9".
            var clientv = new Version(Application.version);
            var serverv = new Version(serVersion);
            if (clientv < serverv)
            {
                GameUtility.UpdateVersion();
            }
            else
            {
                LoadLua();
            }
        });
        
    }



    private void LoadLua()
    {
        
        // In editor resource mode no script list is read and Init runs at once.
        if (GameEntry.Base.EditorResourceMode)
        {
            IsReady = true;
            Init();
        }
        else
        {
            ResourceManager.Load(AssetUtility.GetConfig("LuaPath"), (obj)=> {
                
                TextAsset t = obj as TextAsset;
                // Entries end in "\r\n" or a bare "\n".
                string[] temp = t.text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                Debug.Log("-----------luaPaht:"+t.text);
                // For example, the text "a.lua.txt\nb.lua.txt\n" splits into three entries with
                // the last one empty. The count starts at 3, the blank entry drops it to 2, and
                // the two load callbacks bring it to 0.
                LoadCount = temp.Length;
                string key = "";
                for (int i = 0; i < temp.Length; i++)
                {
                    if (string.IsNullOrEmpty(temp[i]))
                    {
                        LoadCount -= 1;
                        continue;
                    }
                    // Progress is the share of entries started, so entry 1 of 4 shows 0.25.
                    ResLoading.instance.fSetLoadPro((float)i / (float)temp.Length, "加载资源中…");
                    key = temp[i].Replace("\\", "/");
                    GameEntry.Resource.LoadAsset(key,new LoadAssetCallbacks((string assetName, object asset, float duration, object userData) =>
                    {
                        TextAsset textAsset = asset as TextAsset;
                        if (textAsset == null)
                        {
                            throw new GameFrameworkException("The loaded asset should be a text asset.");
                        }

                        // For example, the path in the trailing note becomes the key
                        // "Zhuanpan/RandomSetWindow".
                        string name = assetName.Replace("Assets/Art/Lua/", "").Replace(".lua.txt", "");//"Assets/Art/Lua/Zhuanpan/RandomSetWindow.lua.txt"
                        // The first load of a name wins and later duplicates are ignored.
                        if (!m_CachedLuaScripts.ContainsKey(name))
                        {
                            m_CachedLuaScripts.Add(name, textAsset.bytes);
                        }
                        LoadCount -= 1;
                       CheckLoadOk();
                        // The cache keeps the byte array, so the text asset can be released
                        // afterward.
                        ResourceManager.UnLoadAsset(asset);
                    }, (assetName, status, errorMessage, userData) =>
                    {
                        Debug.LogError("资源加载失败  status ：" + status + "   errorMessage : " + errorMessage + "   assetName:" +assetName);
                        // A failed load still counts as finished so the countdown can reach zero.
                        LoadCount -= 1;
                        CheckLoadOk();
                    }));


                }
            });
        }   
    }

    private void CheckLoadOk()
    {
        if (LoadCount <= 0)
        {
            Debug.Log("加载成功");
            float pro = ResLoading.instance.vSliLoadPro.value;
            ResLoading.instance.fSetLoadPro(pro, "加载资源中…");
            // The bar tweens linearly from its current value to 1 over 1.5 seconds, and Init runs
            // right away without waiting for it.
            DOTween.To(() => pro, (x) => { pro = x; ResLoading.instance.fSetLoadPro(pro, "加载资源中…"); }, 1f, 1.5f).SetEase(Ease.Linear);
            IsReady = true;
            Init();
        }
    }
}
