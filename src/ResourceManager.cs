/*
 * Wraps the framework's asynchronous load so that each request gets exactly one answer in a single
 * callback: on success it passes the asset, on failure it logs and passes null, so callers must
 * check for null. The overload without a type loads with a null type.
 */
using System;
using GameFramework.Resource;
using UnityEngine;

/// <summary>
/// 资源加载，经由GameEntry.Resource异步加载；加载失败时回调null，保证每次加载都有回应
/// </summary>
public static class ResourceManager
{
    public static void Load(string path, Action<object> callback)
    {
        Load(path, null, callback);
    }

    public static void Load(string path, Type type, Action<object> callback)
    {
        GameEntry.Resource.LoadAsset(path, type, new LoadAssetCallbacks((assetName, asset, duration, userData) =>
        {
            callback(asset);
        }, (assetName, status, errorMessage, userData) =>
        {
            Debug.LogError("资源加载失败：" + assetName + "  " + errorMessage);
            // Passing null here lets callers such as TableMgr count a failed load like any other
            // answer.
            callback(null);
        }));
    }

    public static void UnLoadAsset(object asset)
    {
        GameEntry.Resource.UnloadAsset(asset);
    }
}
