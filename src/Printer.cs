/*
 * Wraps text in rich-text color tags before logging, e.g. PrintYellow("hi") logs
 * <color=yellow>hi</color>.
 */
using UnityEngine;

/// <summary>
/// 彩色日志
/// </summary>
public static class Printer
{
    public static void PrintYellow(string str)
    {
        Debug.Log("<color=yellow>" + str + "</color>");
    }

    public static void PrintBlue(string str)
    {
        Debug.Log("<color=blue>" + str + "</color>");
    }
}
