/*
 * Exercises the Lua side of the game. It covers XLuaMgr firing messages, running strings and
 * reporting failed requires, and loading the entry files listed in LuaPath.txt. It also covers
 * LuaComponent with its own environment, CustomLuaLoader name handling, LuaMgr's hotfix entry on
 * two platforms, and LuaWindowBase forwarding window hooks to a Lua table. Tests that redirect
 * Application.dataPath, Application.platform or the read-only resource path restore them in
 * finally blocks.
 */
using System.IO;
using GameFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using UnityGameFramework.Runtime.Lua;
using XLua;
using Xunit;

public class LuaTests : GameTest
{
    static LuaTable Global(string name)
    {
        return SingletonCS<XLuaMgr>.Instance.LuaEnv.Global.Get<LuaTable>(name);
    }

    [Fact]
    public void XLuaMgrServesRequireFiresMessagesAndRunsStrings()
    {
        var mgr = SingletonCS<XLuaMgr>.Instance;
        // FirLuaMsg hands the message to Lua's MessageManager, which records its name in "last".
        mgr.FirLuaMsg("msg", 1, 2);
        Assert.Equal("msg", Global("MessageManager").Get<string>("last"));
        mgr.LoadString("Answer = 6 * 7");
        Assert.Equal(42, mgr.LuaEnv.Global.Get<int>("Answer"));
        // A failed require must both throw LuaException and log the not-found text together with
        // the module path.
        string log = Game.Capture(() => Assert.Throws<LuaException>(() => mgr.LoadString("require 'Nope/none'")));
        Assert.Contains("没有找到lua文件：Nope/none", log);
    }

    [Fact]
    public void XLuaMgrCountsBlankLinesAndFailedLoads()
    {
        string root = Game.Temp("assets");
        Directory.CreateDirectory(Path.Combine(root, "Assets/Art/Configs"));
        Directory.CreateDirectory(Path.Combine(root, "Assets/Art/Lua/Common"));
        // The list mixes a backslash path, a blank line and a file that does not exist. Loading
        // must report Missing.lua.txt in the log and still run entry.lua.txt.
        File.WriteAllText(Path.Combine(root, "Assets/Art/Configs/LuaPath.txt"),
            "Assets\\Art\\Lua\\Common\\entry.lua.txt\r\n\r\nAssets/Art/Lua/Missing.lua.txt\r\n");
        File.WriteAllText(Path.Combine(root, "Assets/Art/Lua/Common/entry.lua.txt"), "TempEntry = true");
        string dataPath = Application.dataPath;
        // Pointing dataPath at the temp tree makes the new XLuaMgr read this LuaPath.txt instead
        // of the game's own.
        Application.dataPath = Path.Combine(root, "Assets");
        var mgr = new GameObject("TempLua").AddComponent<XLuaMgr>();
        try
        {
            string log = Game.Capture(() =>
            {
                mgr.StartLoad();
                Game.Until(() => mgr.IsReady);
            });
            Assert.Contains("Missing.lua.txt", log);
            Assert.True(mgr.LuaEnv.Global.Get<bool>("TempEntry"));
        }
        finally
        {
            Application.dataPath = dataPath;
        }
    }

    [Fact]
    public void LuaComponentRunsEntryInItsOwnEnvironment()
    {
        // LuaComponent goes through StartLoad, then waits for IsReady, then calls Init before it
        // takes messages.
        var lua = new GameObject("LuaComponent").AddComponent<LuaComponent>();
        lua.StartLoad();
        Game.Until(() => lua.IsReady);
        lua.Init();
        lua.FirLuaMsg("component", 1);
        Assert.Equal("component", lua.LuaEnv.Global.Get<LuaTable>("MessageManager").Get<string>("last"));
        // The message must land in the component's own MessageManager and leave the global XLuaMgr
        // one untouched.
        Assert.NotEqual("component", Global("MessageManager").Get<string>("last"));
        lua.LoadString("Json = require 'rapidjson'");
        Assert.NotNull(lua.LuaEnv.Global.Get<LuaTable>("Json"));
    }

    [Fact]
    public void CustomLuaLoaderAddsTheExtensionAndThrowsOnMissing()
    {
        // The delegate only knows "a/b.lua". ReadFile must find it whether or not the caller
        // already wrote the ".lua" suffix.
        var loader = new CustomLuaLoader((string name, out byte[] buffer) =>
        {
            buffer = name == "a/b.lua" ? new byte[] { 1 } : null;
            return buffer != null;
        });
        Assert.Equal(new byte[] { 1 }, loader.ReadFile("a/b"));
        Assert.Equal(new byte[] { 1 }, loader.ReadFile("a/b.lua"));
        // A name with no file behind it throws GameFrameworkException.
        Assert.Throws<GameFrameworkException>(() => loader.ReadFile("c"));
    }

    [Fact]
    public void LuaMgrRunsTheHotfixEntryThroughThePlatformLoader()
    {
        string dir = Game.Temp("readonly");
        // The two folders differ only in case. Android is expected to read lua/fix/main and iPhone
        // lua/Fix/Main, so each platform prints its own line.
        Directory.CreateDirectory(Path.Combine(dir, "lua/fix"));
        Directory.CreateDirectory(Path.Combine(dir, "lua/Fix"));
        File.WriteAllText(Path.Combine(dir, "lua/hotfixluaenter.lua.bytes"), "require 'Fix.Main'");
        File.WriteAllText(Path.Combine(dir, "lua/fix/main.lua.bytes"), "print('Android hotfix')");
        File.WriteAllText(Path.Combine(dir, "lua/Fix/Main.lua.bytes"), "print('IPhonePlayer hotfix')");
        string readOnly = GameEntry.Resource.ReadOnlyPath;
        GameEntry.Resource.ReadOnlyPath = dir + "/";
        try
        {
            foreach (var platform in new[] { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer })
            {
                Application.platform = platform;
                string log = Game.Capture(() => new GameObject("LuaMgr").AddComponent<LuaMgr>().LoadLua());
                Assert.Contains("LUA: " + platform + " hotfix", log);
            }
            // Once the entry file is gone, LoadLua throws and logs "no path for-->".
            File.Delete(Path.Combine(dir, "lua/hotfixluaenter.lua.bytes"));
            string missing = Game.Capture(() => Assert.Throws<LuaException>(() => new GameObject("LuaMgr").AddComponent<LuaMgr>().LoadLua()));
            Assert.Contains("no path for-->", missing);
        }
        finally
        {
            // Restores the editor platform that the other tests run under.
            Application.platform = RuntimePlatform.WindowsEditor;
            GameEntry.Resource.ReadOnlyPath = readOnly;
        }
    }

    [Fact]
    public void LuaWindowBaseForwardsHooksAndLoadsResources()
    {
        string log = Game.Capture(() =>
        {
            // The arguments reach Lua's OnOpen, which logs them tab-separated as "hello" and "3".
            WindowManager.OpenWindow("NotifyWindow", "hello", 3);
            Game.Frames(3);
        });
        var window = (LuaWindowBase)WindowManager.GetCurrentWindow();
        var table = Global("NotifyWindow");
        Assert.Same(window, table.Get<LuaWindowBase>("win"));
        Assert.Contains("LUA: NotifyWindow.OnOpen\thello\t3", log);
        Assert.Contains("LUA: NotifyWindow.OnActive", log);
        // Start is looked for in the whole log, not the captured part, since the window may have
        // started before this capture.
        Assert.Contains("LUA: NotifyWindow.Start", Game.Log);
        int updates = table.Get<int>("updates");
        Game.Frames(2);
        // Lua counts updates, so two more frames must add exactly two.
        Assert.Equal(updates + 2, table.Get<int>("updates"));

        var button = new GameObject("LuaButton").AddComponent<Button>();
        bool clicked = false;
        // OnClick wires the callback to the button, and a direct pointer click fires it.
        window.OnClick(button.gameObject, () => clicked = true);
        button.OnPointerClick(null);
        Assert.True(clicked);

        Sprite sprite = null;
        Texture texture = null;
        // Both loads finish through callbacks, so the test waits until both have returned.
        window.LoadRes("Common/button_lt_close", s => sprite = s);
        window.LoadTexture("Common/button_lt_close", t => texture = t);
        Game.Until(() => sprite != null && texture != null);
        Assert.Equal("button_lt_close", sprite.name);

        // Closing must run both OnDeactive and OnClose in Lua.
        log = Game.Capture(() => WindowManager.CloseWindow(window));
        Assert.Contains("LUA: NotifyWindow.OnDeactive", log);
        Assert.Contains("LUA: NotifyWindow.OnClose", log);
    }
}
