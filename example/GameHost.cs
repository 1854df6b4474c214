// The host's part (what the Unity scene and editor would give): builds the stand-in scene, registers the
// prefabs that carry components, starts the server stand-in and runs frames.
using System;
using System.Diagnostics;
using System.IO;
using ShatterToolkit;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

/// <summary>
/// Builds in code everything the game's scene would otherwise supply, in dependency order: the data
/// and save paths, a local HTTP server that LuaWebMgr is pointed at, the framework components, the
/// UI root with its layers and window manager, the prefabs that need components, the loading view
/// and the fight objects, and finally GameEntry, whose Start begins the game. Build must run before
/// any frame. RunUntil then drives Engine.Frame until a condition holds or time runs out, and
/// Started is the condition Program waits on. Server is kept so the caller can stop it at the end.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// Null until Build runs; Program stops it after the frames are done.
    /// </summary>
    public static GameServer Server;

    /// <summary>root: the folder that holds Assets/; port: the server stand-in's port on loopback.</summary>
    public static void Build(string root, string persistentDataPath, int port)
    {
        // The resource loader resolves "Assets/..." names against the parent of this path, so root
        // must be the folder that contains Assets.
        Application.dataPath = Path.Combine(root, "Assets");
        Application.persistentDataPath = persistentDataPath;
        // CreateDirectory does nothing when the folder already exists, so repeated runs reuse it.
        Directory.CreateDirectory(persistentDataPath);
        string url = "http://127.0.0.1:" + port + "/";
        Server = new GameServer(url);
        Server.Start();
        SingletonCS<LuaWebMgr>.Instance.WebURL = url;

        // Framework components register themselves in Awake, so they must exist before
        // GameEntry.Base or GameEntry.Resource is read.
        var framework = new GameObject("GameFramework");
        framework.AddComponent<BaseComponent>();
        framework.AddComponent<ResourceComponent>();

        // The three layer children are named after the WindowBase.WindowSortType values.
        var uiRoot = new GameObject("UIRoot") { tag = "UIRoot" };
        foreach (var layer in new[] { "AlwaysBottom", "Normal", "AlwaysTop" })
            new GameObject(layer).transform.SetParent(uiRoot.transform);
        new GameObject("UICanvas").AddComponent<Canvas>();
        var windows = uiRoot.AddComponent<WindowManager>();
        // Both names match prefabs registered below under Assets/Art/UI/Prefabs.
        windows.FirstWindow = "GameMainWindow";
        windows.PreLoadWindows = new[] { "NotifyWindow" };

        // GameMainWindow gets a child named button, which is wired into the window's go field.
        var main = Prefab("GameMainWindow");
        var button = new GameObject("button");
        button.transform.SetParent(main.transform);
        main.AddComponent<GameMainWindow>().go = button;
        ResourceComponent.RegisterPrefab("Assets/Art/UI/Prefabs/GameMainWindow.prefab", main);
        var notify = Prefab("NotifyWindow");
        notify.AddComponent<LuaWindowBase>();
        ResourceComponent.RegisterPrefab("Assets/Art/UI/Prefabs/NotifyWindow.prefab", notify);
        // Model prefabs are registered under the paths AssetUtility.GetModelPrefabAsset builds,
        // e.g. Assets/Art/Model/apple.prefab, so loads by those paths find them.
        var bg = Prefab("bg1");
        bg.AddComponent<DeskBgCtr>();
        ResourceComponent.RegisterPrefab(AssetUtility.GetModelPrefabAsset("bg1"), bg);
        foreach (var food in new[] { "apple", "watermelon" })
        {
            var model = Prefab(food);
            // Each food model gets two children, e.g. apple_0 and apple_1, each carrying a
            // ShatterTool.
            for (int i = 0; i < 2; i++)
            {
                var part = new GameObject(food + "_" + i);
                part.transform.SetParent(model.transform);
                part.AddComponent<ShatterTool>();
            }
            ResourceComponent.RegisterPrefab(AssetUtility.GetModelPrefabAsset(food), model);
        }

        var loading = new GameObject("ResLoading");
        // ResLoading's Awake runs here and sets ResLoading.instance; the slider and text sit on
        // the same object so fSetLoadPro has targets.
        var resLoading = loading.AddComponent<ResLoading>();
        resLoading.vSliLoadPro = loading.AddComponent<Slider>();
        resLoading.vTxtLoadPro = loading.AddComponent<Text>();

        var fight = new GameObject("FightManager");
        new GameObject("knife").AddComponent<Knife>().transform.SetParent(fight.transform);
        var handle = new GameObject("handleObj");
        // Program counts the children of this fruit object afterwards to report how many foods
        // were spawned.
        new GameObject("fruit").transform.SetParent(handle.transform);
        var audio = new GameObject("Audio Source");
        audio.AddComponent<AudioSource>();
        audio.transform.SetParent(handle.transform);
        fight.AddComponent<FightManager>().handleObj = handle.transform;

        // GameEntry comes last so that everything its Start reaches already exists; IsUseXlua true
        // makes StartGame call LuaMgr.LoadLua.
        GameEntry.IsUseXlua = true;
        new GameObject("GameEntry").AddComponent<GameEntry>();
    }

    /// <summary>An inactive object to build a prefab on, so that no Awake runs while it is built.</summary>
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>Runs frames until done() or the real-time limit; true when done.</summary>
    public static bool RunUntil(Func<bool> done, double seconds = 20)
    {
        // Real time, not frame count, bounds the loop. done is checked before each frame, so a
        // condition already true returns true without running a frame; if it never holds, the
        // first check past the limit (20 s by default) returns false.
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Engine.Frame();
        }
        return true;
    }

    /// <summary>
    /// True only once the fight setup has finished and there is a current window that has been
    /// activated.
    /// </summary>
    public static bool Started()
    {
        var window = WindowManager.Instance.CurrentWindow;
        return FightManager.Instance.isInitFight && window != null && window.Actived;
    }
}
