/*
 * Singleton that owns the player's save file and the config table lists. SavePlayerData and
 * LoadPlayerData write and read the static Player.data as JSON text under
 * Application.persistentDataPath. SendPDataMsg posts the same JSON to the server. InitData binds
 * the table lists after TableMgr has loaded them, and FightManager.GameInt checks shopData for
 * null to know that it has run.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

public class DataManager : SingletonCS<DataManager>
{
    // Config table data.
    public List<Shop> shopData;
    public List<CritMultipleUpdate> critMultipData;
    public List<CritRateUpdate> critRateData;
    public List<SingleCutting> singleCutData;
    public List<SpeedUpdate> speedData;
    public List<Gift> giftDataList;
    public List<XiaoPang> xiaoPangData;
    public List<XiaoMei> xiaoMeiData;

    // Save the player's data.
    public void SavePlayerData()
    {
        // FileMode.Create truncates any existing save. The name goes through GameUtility.Encrypt
        // and must match the one LoadPlayerData builds.
        using (var fStream = new FileStream(Application.persistentDataPath + "/" + GameUtility.Encrypt("PlayerData") + ".bin", FileMode.Create, FileAccess.Write))
        using (var writer = new StreamWriter(fStream))
        {
            // version is bumped before serialising, so the written JSON carries the new number.
            Player.data.version++;
            writer.Write(JsonUtility.ToJson(Player.data));
        }
    }

    // Load the player's data from disk.
    public void LoadPlayerData()
    {
        try
        {
            string directory = Application.persistentDataPath + "/" + GameUtility.Encrypt("PlayerData") + ".bin";
            // OpenOrCreate gives a first run an empty file instead of an exception. The null check
            // and the catch both fall back to a fresh PlayerData, so Player.data is non-null
            // afterwards.
            using (var fileStream = new FileStream(directory, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            using (var reader = new StreamReader(fileStream))
            {
                Player.data = JsonUtility.FromJson<PlayerData>(reader.ReadToEnd());
            }

            if (Player.data == null)
            {
                Player.data = new PlayerData();
            }
        }
        catch (System.Exception)
        {
            Player.data = new PlayerData();
        }
    }

    public void SendPDataMsg()
    {
        // Without a token the update is skipped entirely.
        if (string.IsNullOrEmpty(Player.token))
        {
            return;
        }

        string url = SingletonCS<LuaWebMgr>.Instance.WebURL + "updateGameData.action";

        JsonData jd = new JsonData();
        jd["token"] = Player.token;
        jd["data_version"] = Player.data.version;

        // game_info carries Player.data as a JSON string value, not as a nested object; the
        // achievement and statistics fields are sent empty.
        string game_info = JsonUtility.ToJson(Player.data);
        jd["game_info"] = game_info;
        jd["achievement_info"] = "";
        jd["statistics_info"] = "";

        SingletonCS<LuaWebMgr>.Instance.SendCustomMsg(url, jd, null);
    }

    public void InitData()
    {
        // Each line assumes TableMgr holds the table as the matching container type; otherwise the
        // as-cast yields null and the member access throws. The lists are shared references, not
        // copies.
        shopData = (SingletonCS<TableMgr>.Instance.GetTableData(TableID.Shop) as ShopSerialize).mShops;
        critMultipData = (SingletonCS<TableMgr>.Instance.GetTableData(TableID.CritMultipleUpdate) as CritMultipleUpdateSerialize).mCritMultipleUpdates;
        critRateData = (SingletonCS<TableMgr>.Instance.GetTableData(TableID.CritRateUpdate) as CritRateUpdateSerialize).mCritRateUpdates;
        singleCutData = (SingletonCS<TableMgr>.Instance.GetTableData(TableID.SingleCutting) as SingleCuttingSerialize).mSingleCuttings;
        speedData = (SingletonCS<TableMgr>.Instance.GetTableData(TableID.SpeedUpdate) as SpeedUpdateSerialize).mSpeedUpdates;
        giftDataList = (SingletonCS<TableMgr>.Instance.GetTableData(TableID.Gift) as GiftSerialize).mGifts;
        xiaoPangData = (SingletonCS<TableMgr>.Instance.GetTableData(TableID.XiaoPang) as XiaoPangSerialize).mXiaoPangs;
        xiaoMeiData = (SingletonCS<TableMgr>.Instance.GetTableData(TableID.XiaoMei) as XiaoMeiSerialize).mXiaoMeis;
    }
}
