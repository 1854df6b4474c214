/*
 * Checks the boot log, the two foods laid out at boot and the hidden loading screen. It then
 * checks that XLuaMgr compares client and server versions before loading Lua: a newer server leads
 * to the update URL and no Lua, while a newer client loads as usual.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void BootsTablesSaveLuaWindowsAndFight()
    {
        // The boot log must contain each of these lines.
        foreach (var line in new[] { "配置表加载完毕：9", "存档加载完毕", "服务器版本：1.0", "LUA: Common/entry loaded", "LUA: hotfixluaenter run", "加载界面关闭" })
            Assert.Contains(line, Game.BootLog);
        Assert.Equal(2, Game.BootFoods);
        Assert.False(ResLoading.instance.gameObject.activeSelf);
    }

    [Fact]
    public void NewerServerVersionAsksForUpdateAndLoadsNoLua()
    {
        var mgr = new GameObject("VersionCheck").AddComponent<XLuaMgr>();
        // Server 9.9 is newer than client 1.0. StartLoad must therefore open UpdateURL, never log
        // the Lua path list and never become ready.
        GameHost.Server.Version = "9.9";
        try
        {
            string log = Game.Capture(() =>
            {
                mgr.StartLoad();
                Game.Until(() => Game.Log.Contains("OpenURL"));
                Game.Frames(5);
            });
            Assert.Contains("OpenURL " + SingletonCS<LuaWebMgr>.Instance.UpdateURL, log);
            Assert.DoesNotContain("luaPaht", log);
            Assert.False(mgr.IsReady);

            // Versions compare part by part: client 1.10 is newer than server 1.9.
            Application.version = "1.10";
            GameHost.Server.Version = "1.9";
            var newer = new GameObject("NewerClient").AddComponent<XLuaMgr>();
            log = Game.Capture(() =>
            {
                newer.StartLoad();
                Game.Until(() => newer.IsReady);
            });
            Assert.DoesNotContain("OpenURL", log);
        }
        finally
        {
            Application.version = "1.0";
            GameHost.Server.Version = "1.0";
        }
    }
}
