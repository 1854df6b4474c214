/*
 * Requests every config table at once: one load per TableID, and each reply is deserialised by
 * JsonUtility into the type named <id>Serialize, initialised, and stored. A shared countdown sets
 * IsReady once every request has answered, including failed ones, which simply leave their table
 * out. GetTableData returns null for a table that is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 配置表管理：加载每张表的数据文件，转成对应的*Serialize
/// </summary>
public class TableMgr : SingletonCS<TableMgr>, PreloadInterFace
{
    private Dictionary<TableID, TableDataBase> m_tables = new Dictionary<TableID, TableDataBase>();

    public bool IsReady { get; private set; }

    public void StartLoad()
    {
        TableID[] ids = (TableID[])Enum.GetValues(typeof(TableID));
        // All callbacks share the captured count; with the 9 IDs, the ninth reply, whichever
        // arrives last, takes it to 0.
        int count = ids.Length;
        foreach (TableID id in ids)
        {
            ResourceManager.Load(AssetUtility.GetConfig(id.ToString()), (obj) =>
            {
                TextAsset text = obj as TextAsset;
                if (text != null)
                {
                    // e.g. Shop looks up the type ShopSerialize; a bare type name is searched only
                    // in the calling assembly and the core library.
                    TableDataBase table = JsonUtility.FromJson(text.text, Type.GetType(id + "Serialize")) as TableDataBase;
                    table.InitDataBase();
                    m_tables[id] = table;
                }
                if (--count <= 0)
                {
                    IsReady = true;
                    Debug.Log("配置表加载完毕：" + m_tables.Count);
                }
            });
        }
    }

    public TableDataBase GetTableData(TableID id)
    {
        TableDataBase table;
        m_tables.TryGetValue(id, out table);
        return table;
    }
}
