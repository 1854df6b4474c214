/*
 * Base for config tables: a subclass fills Data in InitDataBase, which TableMgr calls right after
 * deserialising the table.
 */
using System.Collections.Generic;

/// <summary>
/// 配置表基类，InitDataBase把各表的数据放入Data
/// </summary>
public abstract class TableDataBase
{
    public List<TableData> Data = new List<TableData>();

    public abstract void InitDataBase();
}
