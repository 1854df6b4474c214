/*
 * Binds a window to a Lua script. On Awake it finds the global Lua table named after the
 * GameObject, fetches its lifecycle functions, and forwards each WindowBase override and Unity's
 * Update to the matching function when it exists. If the table is missing, it logs an error and
 * binds no Lua function, so only the base behaviour runs. It also gives scripts helpers that
 * attach click handlers and load UI sprites or textures through callbacks.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class LuaWindowBase : WindowBase
{
    LuaFunction mluaOnOpen;

    LuaFunction mluaOnClose;

    LuaFunction mluaOnActive;

    LuaFunction mluaOnDeactive;

    LuaFunction mluaUpdate;

    LuaFunction mStart;

    LuaFunction mAwake;

    LuaTable mScriptEnv;

    protected override void Awake()
    {
        base.Awake();
        // The "(Clone)" suffix is stripped, so an instance named "BagWindow(Clone)" looks up the
        // global "BagWindow".
        mScriptEnv = XLuaMgr.Instance.LuaEnv.Global.Get<LuaTable>(gameObject.name.Replace("(Clone)", ""));

        if (mScriptEnv == null)
        {
            Debug.Log("------name:" + gameObject.name.Replace("(Clone)", ""));
            Debug.LogError("没有找到Lua UI脚本！" + gameObject.name);
            return;
        }
        mluaOnClose = mScriptEnv.Get<LuaFunction>("OnClose");
        mluaOnOpen = mScriptEnv.Get<LuaFunction>("OnOpen");
        mluaOnActive = mScriptEnv.Get<LuaFunction>("OnActive");
        mluaOnDeactive = mScriptEnv.Get<LuaFunction>("OnDeactive");
        mluaUpdate = mScriptEnv.Get<LuaFunction>("Update");
        mStart = mScriptEnv.Get<LuaFunction>("Start");
        mAwake = mScriptEnv.Get<LuaFunction>("Awake");
        if (mAwake != null)
        {
            // Awake is the only hook that gets the window itself, so the script can keep it for
            // the helper methods below.
            mAwake.Call(this);
        }
    }
    protected override void Start()
    {
        base.Start();
        if (mStart != null)
        {
            mStart.Call();
        }
    }
    public override void OnDeactive()
    {
        base.OnDeactive();
        if (mluaOnDeactive != null)
        {
            mluaOnDeactive.Call();
        }
    }

    public override void OnActive()
    {
        base.OnActive();
        if (mluaOnActive != null)
        {
            mluaOnActive.Call();
        }
    }

    public override void OnOpen(object[] args)
    {
        base.OnOpen(args);
        if (mluaOnOpen != null)
        {
            // Call takes params, so the array's elements reach Lua as separate arguments.
            mluaOnOpen.Call(args);
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        if (mluaOnClose != null)
        {
            mluaOnClose.Call();
        }
    }

    public void OnClick(GameObject go,UnityEngine.Events.UnityAction func)
    {
        // Nothing happens if the object has no Button, and each call adds another handler.
        var obj = go.GetComponent<Button>();
        if(obj!=null)
        obj.onClick.AddListener(func);
    }

    public void LoadRes(string path, Action<Sprite> callback)
    {
        ResourceManager.Load(AssetUtility.GetUIAsset(path), typeof(Sprite), (obj) =>
        {
            // If the asset isn't a Sprite, "as" gives null and the callback still runs with null.
            Sprite img = obj as Sprite;
            callback(img);
        });


    }

    public void LoadTexture(string path, Action<Texture> callback)
    {
        ResourceManager.Load(AssetUtility.GetUIAsset(path), typeof(Texture), (obj) =>
        {
            Texture img = obj as Texture;
            callback(img);
        });
    }
    /// <summary>
    /// Runs every frame and costs only a null check when the script has no Update.
    /// </summary>
    void Update()
    {
        if (mluaUpdate != null)
        {
            mluaUpdate.Call();
        }
    }
}
