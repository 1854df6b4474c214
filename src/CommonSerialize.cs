/*
 * Holds the row types for nine configuration tables and, for each, a container whose public list
 * receives the parsed rows and is then copied into the base class's Data collection by
 * InitDataBase. Each row class derives from TableData and is marked System.Serializable so Unity's
 * serializer and JsonUtility can read and write its public fields. Each container derives from
 * TableDataBase. DataManager.InitData reads eight of these lists straight off their containers, so
 * the list field names are what other code binds to.
 */
using System.Collections.Generic;
// GFTableMgr -> CsvPreprocessor -> 转译成C#代码



//CritMultipleUpdate.csv	增加暴击倍数
[System.Serializable]
public class CritMultipleUpdate:TableData{
    public int Id;	//商品ID
	public int MinLevel;	//最低等级
	public int MaxLevel;	//最高等级
	public float CritMultiple;	//暴击倍数
	public float Temple1;	//临时值（未来在RMB商城点心的时候使用，因为RMB商城点心有独立的增长系数）
	public float Cost;	//开销
	public double Temple2;	//临时值（未来在RMB商城点心的时候使用，因为RMB商城点心有独立的增长系数）
}

/// <summary>
/// Container for the crit multiplier rows; mCritMultipleUpdates is the list DataManager exposes as
/// critMultipData.
/// </summary>
public class CritMultipleUpdateSerialize:TableDataBase{
    public List<CritMultipleUpdate> mCritMultipleUpdates = new List<CritMultipleUpdate>();

    /// <summary>
    /// Rebuilds Data from the list. Clearing first means a second call leaves one entry per row
    /// instead of duplicates. The as-cast is to the element's own type, so every row is added, null
    /// rows included.
    /// </summary>
    public override void InitDataBase()
    {
        Data.Clear();
        foreach (var critMultipleUpdate in mCritMultipleUpdates)
        {
            Data.Add(critMultipleUpdate as CritMultipleUpdate);
        }
    }
}


//CritRateUpdate.csv	增加暴击概率
[System.Serializable]
public class CritRateUpdate:TableData{
    public int Id;	//商品ID
	public int MinLevel;	//最低等级
	public int MaxLevel;	//最高等级
	public float CritRate;	//暴击概率
	public double Temple1;	//临时值（未来在RMB商城点心的时候使用，因为RMB商城点心有独立的增长系数）
	public float Cost;	//开销
	public double Temple2;	//临时值（未来在RMB商城点心的时候使用，因为RMB商城点心有独立的增长系数）
}

public class CritRateUpdateSerialize:TableDataBase{
    /// <summary>
    /// DataManager.InitData reads this field after TableMgr returns this container for
    /// TableID.CritRateUpdate.
    /// </summary>
    public List<CritRateUpdate> mCritRateUpdates = new List<CritRateUpdate>();

    public override void InitDataBase()
    {
        Data.Clear();
        foreach (var critRateUpdate in mCritRateUpdates)
        {
            Data.Add(critRateUpdate as CritRateUpdate);
        }
    }
}


//Gift.csv	礼包
[System.Serializable]
public class Gift:TableData{
    public int Id;	//礼品ID
	public int Type;	//礼品类型
	public int Num;	//礼品数量
	public int Rate;	//礼品概率
	public string Name;	//礼品名字
	public string Remark;	//提示信息
	public string SpritePath;	//正常图标
}

/// <summary>
/// Same rebuild pattern as the other containers; mGifts is the list DataManager exposes as
/// giftDataList.
/// </summary>
public class GiftSerialize:TableDataBase{
    public List<Gift> mGifts = new List<Gift>();

    public override void InitDataBase()
    {
        Data.Clear();
        foreach (var gift in mGifts)
        {
            Data.Add(gift as Gift);
        }
    }
}


//IconTurn.csv	转图标索引
[System.Serializable]
public class IconTurn:TableData{
    public int Id;	//图标ID
	public string Name;	//图片路径
	public int Turn;	//转换图标（转圈用）
}

public class IconTurnSerialize:TableDataBase{
    public List<IconTurn> mIconTurns = new List<IconTurn>();

    public override void InitDataBase()
    {
        Data.Clear();
        foreach (var iconTurn in mIconTurns)
        {
            Data.Add(iconTurn as IconTurn);
        }
    }
}


//Shop.csv	food和knife
[System.Serializable]
public class Shop:TableData{
    public int Id;	//商品ID
	/// <summary>
	/// FightManager.GameInt branches on Category == 2: those rows are instantiated under the knife,
	/// and every other row goes into the food model pool used by CreateFruit.
	/// </summary>
	public int Category;	//大类（1-food、2-knife）
	public int Grade;	//等级
	public int IsShow;	//是否出现（0-隐藏，1-出现）
	public int UnlockType;	//解锁条件类型（由逻辑文档进行定义解释）
	public double UnlockValue;	//解锁条件值（0或者null表达无条件解锁）
	public string Name;	//商品名字、显示在商店UI界面
	/// <summary>
	/// ModelName, Effect and Sound are passed to AssetUtility to build load paths in FightManager;
	/// if a load yields null, that item is skipped without an error.
	/// </summary>
	public string ModelName;	//商品的资源名
	public string IconName;	//商品的图标名
	public double IncomeRate;	//食物加钱比例（食物特有属性）
	public string Effect;	//爆炸效果名字（食物特有属性）
	public string Sound;	//声音名字（东西特有属性）
}

public class ShopSerialize:TableDataBase{
    public List<Shop> mShops = new List<Shop>();

    public override void InitDataBase()
    {
        Data.Clear();
        foreach (var shop in mShops)
        {
            Data.Add(shop as Shop);
        }
    }
}


//SingleCutting.csv	增加单刀
[System.Serializable]
public class SingleCutting:TableData{
    public int Id;	//商品ID
	public int MinLevel;	//最低等级
	public int MaxLevel;	//最高等级
	public float SingleValue;	//单刀值
	public double Temple1;	//临时值（未来在RMB商城点心的时候使用，因为RMB商城点心有独立的增长系数）
	public float Cost;	//开销
	public double Temple2;	//临时值（未来在RMB商城点心的时候使用，因为RMB商城点心有独立的增长系数）
}

public class SingleCuttingSerialize:TableDataBase{
    public List<SingleCutting> mSingleCuttings = new List<SingleCutting>();

    public override void InitDataBase()
    {
        Data.Clear();
        foreach (var singleCutting in mSingleCuttings)
        {
            Data.Add(singleCutting as SingleCutting);
        }
    }
}


//SpeedUpdate.csv	加速
[System.Serializable]
public class SpeedUpdate:TableData{
    public int Id;	//ID
	public int MinLevel;	//最低等级
	public int MaxLevel;	//最高等级
	public float Speed;	//加速
	public float Temple1;	//临时参数
	/// <summary>
	/// Cost is int here, while the sibling tables use float or double.
	/// </summary>
	public int Cost;	//临时参数
	public double Temple2;	//临时参数
}

public class SpeedUpdateSerialize:TableDataBase{
    public List<SpeedUpdate> mSpeedUpdates = new List<SpeedUpdate>();

    public override void InitDataBase()
    {
        Data.Clear();
        foreach (var speedUpdate in mSpeedUpdates)
        {
            Data.Add(speedUpdate as SpeedUpdate);
        }
    }
}


//XiaoMei.csv	小美
[System.Serializable]
public class XiaoMei:TableData{
    public int Id;	//商品Id
	public int MinLevel;	//最低等级
	public int MaxLevel;	//最高等级
	/// <summary>
	/// SingleValue is double in XiaoMei and XiaoPang but float in SingleCutting.
	/// </summary>
	public double SingleValue;	//离线效率（每刀加值的翻倍）
	public double Temple1;	//临时值（未来在RMB商城点心的时候使用，因为RMB商城点心有独立的增长系数）
	public double Cost;	//开销
	public double Temple2;	//临时值（未来在RMB商城点心的时候使用，因为RMB商城点心有独立的增长系数）
}

public class XiaoMeiSerialize:TableDataBase{
    public List<XiaoMei> mXiaoMeis = new List<XiaoMei>();

    public override void InitDataBase()
    {
        Data.Clear();
        foreach (var xiaoMei in mXiaoMeis)
        {
            Data.Add(xiaoMei as XiaoMei);
        }
    }
}


//XiaoPang.csv	小胖
[System.Serializable]
public class XiaoPang:TableData{
    public int Id;	//商品ID
	public int MinLevel;	//最低等级
	public int MaxLevel;	//最高等级
	public double SingleValue;	//离线效率
	public double Temple1;	//临时值（未来在RMB商城点心的时候使用，因为RMB商城点心有独立的增长系数）
	public double Cost;	//开销
	public double Temple2;	//临时值（未来在RMB商城点心的时候使用，因为RMB商城点心有独立的增长系数）
}

public class XiaoPangSerialize:TableDataBase{
    public List<XiaoPang> mXiaoPangs = new List<XiaoPang>();

    public override void InitDataBase()
    {
        Data.Clear();
        foreach (var xiaoPang in mXiaoPangs)
        {
            Data.Add(xiaoPang as XiaoPang);
        }
    }
}


/*Add generated code..., Do not modify it manually later*/
