/*
 * Small static helpers shared by the game: a hex MD5 digest of a string, a weighted random index,
 * a forced garbage collection, a recursive child search by name, and opening the update page from
 * LuaWebMgr's UpdateURL.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 通用工具
/// </summary>
public static class GameUtility
{
    /// <summary>
    /// 单向摘要（MD5），用作存档文件名
    /// </summary>
    public static string Encrypt(string str)
    {
        // MD5 over the UTF-8 bytes, written as 32 lowercase hex digits, two per byte via "x2".
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(str));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// 按权重随机，返回下标：{2,8}、总数10时，十次里两次返回0
    /// </summary>
    public static int Rand(int[] weights, int total)
    {
        // Integer Random.Range excludes its upper bound, so r is 0..total-1. With {2,8} and total
        // 10: r of 0 or 1 returns 0; r of 5 fails 5<2, drops to 3, then 3<8 returns 1. If total
        // exceeds the sum of the weights, the leftover falls through to the last index.
        int r = Random.Range(0, total);
        for (int i = 0; i < weights.Length; i++)
        {
            if (r < weights[i])
            {
                return i;
            }
            r -= weights[i];
        }
        return weights.Length - 1;
    }

    public static void GC()
    {
        System.GC.Collect();
    }

    /// <summary>
    /// 深度优先按名字查找子节点
    /// </summary>
    public static Transform FindChild(Transform parent, string name)
    {
        // The search is depth-first, so a child's whole subtree is searched before its next
        // sibling and the first match in that order wins; parent itself is never compared, and
        // null means no match.
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChild(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// 服务器有新版本，提示玩家下载安装
    /// </summary>
    public static void UpdateVersion()
    {
        Debug.Log("发现新版本，请下载安装");
        Application.OpenURL(SingletonCS<LuaWebMgr>.Instance.UpdateURL);
    }
}
