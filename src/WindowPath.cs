/*
 * Maps each WindowID value to the resource name of that window's prefab, in a fixed table read
 * through GetUIPath.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowPath
{
    /// <summary>
    /// 窗口与外部资源路径映射
    /// </summary>
	static Dictionary<WindowID, string> path = new Dictionary<WindowID, string>()
	{
		{WindowID.NotifyWindow, "NotifyWindow"},
		{WindowID.FightMainWindow, "FightMainWindow"},
        {WindowID.BagSystemWindow,"BagSystemWindow" },
        {WindowID.ActorInterfaceWindow,"ActorInterfaceWindow" },
        {WindowID.MallInterfaceWindow,"MallInterfaceWindow" },
        {WindowID.CheckPointRewardWindow,"CheckPointRewardWindow" },
        {WindowID.CheckPointFinishWindow,"CheckPointFinishWindow" },
        {WindowID.CheckPointStartWindow,"CheckPointStartWindow" },
        {WindowID.CheckPointStopWindow,"CheckPointStopWindow" },
        {WindowID.RestartWindow,"RestartWindow" },
        {WindowID.GameMainWindow,"GameMainWindow" },
        {WindowID.CheckPointWindow,"CheckPointWindow" },
        {WindowID.PropTipsWindow,"PropTipsWindow" },
        {WindowID.AdvanceWindow,"AdvanceWindow" }
    };
    /// <summary>
    /// 取指定窗口的路径
    /// </summary>
	public static string GetUIPath(WindowID id)
    {
        // An ID with no entry is logged as an error and returns null, instead of the dictionary
        // indexer throwing.
        if (!path.ContainsKey(id))
        {
            Debug.LogError("没有找到窗口路径 " + id);
            return null;
        }
        return path[id];
}
}
