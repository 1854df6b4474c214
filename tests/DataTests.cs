/*
 * Checks the data layer of the booted game: tables loading into their serialize classes and
 * DataManager, player data saved to and reloaded from a file under the persistent data path, the
 * save posted to the test server only when a token is set, the food picks for a level task, and
 * the JSON shape of the web and login types. Tests that replace Player.data, Player.token or
 * Player.createLen restore them in finally blocks, because every test shares one running game.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void TablesLoadIntoTheirSerializeClassesAndDataManager()
    {
        // The shop table is expected to hold five rows, and Data must yield the same rows as
        // mShops in the same order, viewed as TableData.
        var shop = SingletonCS<TableMgr>.Instance.GetTableData(TableID.Shop) as ShopSerialize;
        Assert.Equal(5, shop.mShops.Count);
        Assert.Equal(shop.mShops.Cast<TableData>(), shop.Data);
        // Every TableID value must map to a class named after it with "Serialize" appended; for
        // example, Shop maps to ShopSerialize.
        foreach (TableID id in System.Enum.GetValues(typeof(TableID)))
            Assert.Equal(id + "Serialize", SingletonCS<TableMgr>.Instance.GetTableData(id).GetType().Name);
        // DataManager holds the very same list instance as the table, not a copy of it.
        Assert.Same(shop.mShops, SingletonCS<DataManager>.Instance.shopData);
        Assert.Single(SingletonCS<DataManager>.Instance.xiaoMeiData);
    }

    [Fact]
    public void SaveBumpsTheVersionAndLoadFallsBackOnEmptyOrBadFiles()
    {
        var manager = SingletonCS<DataManager>.Instance;
        var saved = Player.data;
        // The save file name is the encrypted form of "PlayerData" plus ".bin". Writing to this
        // path therefore overwrites exactly what LoadPlayerData reads.
        string file = Path.Combine(Application.persistentDataPath, GameUtility.Encrypt("PlayerData") + ".bin");
        try
        {
            Player.data = new PlayerData { level = 7, version = 3 };
            // Saving raises version by one, so 3 becomes 4. The reload below must then see both
            // level 7 and the new version.
            manager.SavePlayerData();
            Assert.Equal(4, Player.data.version);
            Player.data = null;
            manager.LoadPlayerData();
            Assert.Equal(7, Player.data.level);
            Assert.Equal(4, Player.data.version);
            // An empty file and a malformed one must each make LoadPlayerData fall back to fresh
            // data with version 0 and level 1.
            foreach (var content in new[] { "", "{bad" })
            {
                File.WriteAllText(file, content);
                manager.LoadPlayerData();
                Assert.Equal(0, Player.data.version);
                Assert.Equal(1, Player.data.level);
            }
        }
        finally
        {
            Player.data = saved;
        }
    }

    [Fact]
    public void SendPDataMsgPostsTheSaveOnlyWithAToken()
    {
        var manager = SingletonCS<DataManager>.Instance;
        Player.token = null;
        manager.SendPDataMsg();
        // The frames and the short sleep give any request sent in the background time to arrive
        // before the test checks that the server is still empty.
        Game.Frames(5);
        Thread.Sleep(200);
        Assert.Empty(GameHost.Server.Saves);
        Player.token = "token-1";
        try
        {
            manager.SendPDataMsg();
            Game.Until(() => GameHost.Server.Saves.ContainsKey("token-1"));
            // The server keeps the posted save as JSON keyed by the token, and its level must
            // match the local data.
            Assert.Equal(Player.data.level, JsonUtility.FromJson<PlayerData>(GameHost.Server.Saves["token-1"]).level);
        }
        finally
        {
            Player.token = null;
        }
    }

    [Fact]
    public void SetTaskFoodsPicksTargetsByCountAndBombsByLevel()
    {
        var saved = Player.data;
        int createLen = Player.createLen;
        try
        {
            // Six unlocked foods at level 60 should give five distinct picks at the head of
            // selectedFoods and two distinct task foods taken from those picks after them. They
            // should also turn the bomb on, with createLen between 5 and 9.
            Player.data = new PlayerData { unLockFoods = new List<int> { 1, 2, 3, 4, 5, 6 }, level = 60 };
            Player.SetTaskFoods();
            var picks = Player.data.selectedFoods.Take(5).ToList();
            Assert.Equal(5, picks.Distinct().Count());
            Assert.Equal(2, Player.data.taskFoods.Distinct().Count());
            Assert.Subset(new HashSet<int>(picks), new HashSet<int>(Player.data.taskFoods));
            Assert.Equal(Player.data.taskFoods, Player.data.selectedFoods.Skip(5));
            Assert.True(Player.isCreateBomb);
            Assert.InRange(Player.createLen, 5, 9);

            Player.createLen = 0;
            // Two unlocked foods at level 5 should give three entries and one task food. No bomb
            // length is set here, so createLen keeps the 0 assigned just above.
            Player.data = new PlayerData { unLockFoods = new List<int> { 1, 2 }, level = 5 };
            Player.SetTaskFoods();
            Assert.Equal(3, Player.data.selectedFoods.Count);
            Assert.Single(Player.data.taskFoods);
            Assert.Equal(0, Player.createLen);
        }
        finally
        {
            Player.data = saved;
            Player.createLen = createLen;
        }
    }

    [Fact]
    public void WebRequestWarnsOnEmptyIdAndWireShapesKeepTheirKeys()
    {
        // An empty protocol id must log the warning text checked here.
        Assert.Contains("发送协议号为空", Game.Capture(() => new LuaWebRequest("", "{}")));
        // The JSON keys are the field names in declaration order, so renaming a field changes what
        // goes over the wire.
        Assert.Equal("{\"kid\":\"k\",\"pwd\":\"p\"}", JsonUtility.ToJson(new ReqLoginJson { kid = "k", pwd = "p" }));
        Assert.Equal("{\"kid\":\"k\",\"pwd\":\"p\",\"nn\":\"n\"}", JsonUtility.ToJson(new ReqRegistJson { kid = "k", pwd = "p", nn = "n" }));
        Assert.Equal("{\"id\":\"1\",\"data\":\"d\",\"token\":\"t\"}", JsonUtility.ToJson(new WebReqData { id = "1", data = "d", token = "t" }));
        // registerDate is read through .Value, so it is a nullable long.
        var login = JsonUtility.FromJson<ResLoginJson>("{\"registerDate\":5,\"nickName\":\"n\",\"result\":1,\"sessionId\":\"s\",\"userId\":\"u\",\"userName\":\"m\",\"loginTime\":9}");
        Assert.Equal((5L, "n", 1, "s", "u", "m", 9L), (login.registerDate.Value, login.nickName, login.result, login.sessionId, login.userId, login.userName, login.loginTime));
        var regist = JsonUtility.FromJson<ResRegistJson>("{\"nickName\":\"n\",\"result\":2,\"userId\":\"u\",\"userName\":\"m\"}");
        Assert.Equal(("n", 2, "u", "m"), (regist.nickName, regist.result, regist.userId, regist.userName));
    }
}
