/*
 * Holds one xLua environment and runs the hot-fix entry script through it. Awake creates the
 * environment only when GameEntry.IsUseXlua is set. LoadLua registers a file loader for the
 * current platform, then requires the entry module, so Awake must already have run.
 * OnApplicationQuit disposes the environment.
 */
using System;
using System.IO;
using UnityEngine;
using XLua;

public class LuaMgr :SingletonCS<LuaMgr>
{
    private readonly string _mainFile;

    /// <summary>
    /// 这里别使用，
    /// 只要通过获取_luaenv
    /// 那么可以加载一个新环境
    /// </summary>
    private LuaEnv _luaenv;
    /// <summary>
    /// Creates an environment on first access when none exists. LoadLua never reaches it with a
    /// null field because of its early return.
    /// </summary>
    private LuaEnv luaenv
    {
        get
        {
            if (_luaenv == null)
            {
                _luaenv = new LuaEnv();
            }
            return _luaenv;
        }
    }
    
    private void Awake()
    {
        if (!GameEntry.IsUseXlua)
        {
            return;
        }
        InitLua();
    }

    /// <summary>
    /// 初始化lua的环境
    /// </summary>
    private void InitLua()
    {
        _luaenv = new LuaEnv();
    }

    /// <summary>
    /// 当热更成功时，执行的方法
    /// 主要加载lua脚本
    /// </summary>

    public void LoadLua()
    {
        // Returns when xLua is off or Awake has not created the environment.
        if (!GameEntry.IsUseXlua||_luaenv==null)return;
        float time = Time.realtimeSinceStartup;
        //以下代码设置传入路径
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            luaenv.AddLoader(WinEditorLoader);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            luaenv.AddLoader(IOSLoader);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            luaenv.AddLoader(AndroidLoader);
        }
        // Clearing the package.loaded entry makes the following require run the file again instead
        // of returning the cached module. For example, the two strings become
        // "package.loaded['hotfixluaenter'] = nil" and "require 'hotfixluaenter'".
        string cache = string.Format("package.loaded['{0}'] = nil", _mainFile);
        string start = string.Format("require '{0}'", _mainFile);

        luaenv.DoString(cache);
        luaenv.DoString(start);
        Debug.Log(DateTime.Now.ToString("HH:mm:ss.fff")+ "]]fix lua code cost time----->" + (Time.realtimeSinceStartup - time));
    }

    /// <summary>
    /// 打包到移动端的时候注意，
    /// 我们选择读映射的文件目录，
    /// </summary>

    private byte[] AndroidLoader(ref string filepath)
    {
        // The module name is lowercased and dots become folders. For example, "ui.main" resolves
        // to ReadOnlyPath + "lua/ui/main.lua.bytes". The path is passed by ref, so xLua sees the
        // resolved file, and returning null reports the module as not found.
        filepath = GameEntry.Resource.ReadOnlyPath + "lua/" + filepath.ToLower().Replace('.', '/') + ".lua.bytes";
        if (File.Exists(filepath))
        {
            return File.ReadAllBytes(filepath);
        }

        Debug.LogError("no path for-->" + filepath);
        return null;
    }

    private byte[] IOSLoader(ref string filepath)
    {
        // This is the same as the Android path, but the module name keeps its case.
        filepath = GameEntry.Resource.ReadOnlyPath + "lua/" + filepath.Replace('.', '/') + ".lua.bytes";
        if (File.Exists(filepath))
        {
            return File.ReadAllBytes(filepath);
        }

        Debug.LogError("no path for-->" + filepath);

        return null;
    }

    /// <summary>
    /// 当执行Lua脚本的时候
    /// </summary>
    private byte[] WinEditorLoader(ref string filepath)
    {
        // In the editor, plain .lua sources are read from the project's Assets/Lua folder.
        filepath = Application.dataPath + "/Lua/" + filepath.Replace('.', '/') + ".lua";
        if (File.Exists(filepath))
        {
            return File.ReadAllBytes(filepath);
        }

        Debug.LogError("not file--->" + filepath);

        return null;
    }

    private void OnApplicationQuit()
    {
        luaenv.Dispose();
    }

    public LuaMgr()
    {
        // The lowercase name matches the lowercased file paths that AndroidLoader builds.
        _mainFile = "HotFixLuaEnter".ToLower();
    }
}
