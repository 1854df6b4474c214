// Stand-in for GameFramework and UnityGameFramework (UGF): the exception, the component registry and a
// ResourceComponent that loads the files under Assets/ and answers on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GameFramework
{
    public class GameFrameworkException : Exception
    {
        public GameFrameworkException(string message) : base(message) { }
    }
}

namespace GameFramework.Resource
{
    public enum LoadResourceStatus { NotExist }

    public delegate void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userData);
    public delegate void LoadAssetFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userData);

    public class LoadAssetCallbacks
    {
        public LoadAssetSuccessCallback LoadAssetSuccessCallback { get; }
        public LoadAssetFailureCallback LoadAssetFailureCallback { get; }

        public LoadAssetCallbacks(LoadAssetSuccessCallback success, LoadAssetFailureCallback failure)
        {
            LoadAssetSuccessCallback = success;
            LoadAssetFailureCallback = failure;
        }
    }
}

namespace UnityGameFramework.Runtime
{
    using GameFramework.Resource;

    public static class GameEntry
    {
        static List<GameFrameworkComponent> components = new List<GameFrameworkComponent>();

        public static T GetComponent<T>() where T : GameFrameworkComponent
        {
            return components.Find(c => c is T && c != null) as T;
        }

        internal static void Register(GameFrameworkComponent component)
        {
            components.Add(component);
        }
    }

    public class GameFrameworkComponent : MonoBehaviour
    {
        protected virtual void Awake()
        {
            GameEntry.Register(this);
        }
    }

    public class BaseComponent : GameFrameworkComponent
    {
        public bool EditorResourceMode;
    }

    /// <summary>
    /// Loads "Assets/..." paths from the folder above Application.dataPath: text as TextAsset, images as Texture
    /// or Sprite as asked, audio as AudioClip, a .prefab as the registered prefab or a blank one.
    /// </summary>
    public class ResourceComponent : GameFrameworkComponent
    {
        static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        Dictionary<string, object> loaded = new Dictionary<string, object>();
        List<Action> pending = new List<Action>();

        public string ReadOnlyPath { get; set; } = Application.dataPath + "/StreamingAssets/";

        /// <summary>The host registers the prefabs that carry components, as the editor would have saved them.</summary>
        public static void RegisterPrefab(string assetName, GameObject prefab)
        {
            prefab.SetActive(false);
            prefabs[assetName] = prefab;
        }

        public void LoadAsset(string assetName, LoadAssetCallbacks callbacks)
        {
            LoadAsset(assetName, null, callbacks);
        }

        public void LoadAsset(string assetName, Type assetType, LoadAssetCallbacks callbacks)
        {
            pending.Add(() =>
            {
                var asset = Read(assetName, assetType);
                if (asset != null)
                    callbacks.LoadAssetSuccessCallback(assetName, asset, Time.deltaTime, null);
                else
                    callbacks.LoadAssetFailureCallback?.Invoke(assetName, LoadResourceStatus.NotExist, "Can not load asset '" + assetName + "'.", null);
            });
        }

        /// <summary>
        /// Empty in this stub, so nothing is released, unlike UGF, whose UnloadAsset hands the
        /// asset back to its resource manager.
        /// </summary>
        public void UnloadAsset(object asset) { }

        object Read(string assetName, Type assetType)
        {
            string key = assetName + "|" + assetType;
            if (loaded.TryGetValue(key, out var cached)) return cached;
            prefabs.TryGetValue(assetName, out var registered);
            string file = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Application.dataPath)), assetName);
            if (registered == null && !File.Exists(file)) return null;
            string name = Path.GetFileNameWithoutExtension(assetName);
            object asset;
            switch (Path.GetExtension(assetName).ToLowerInvariant())
            {
                case ".prefab":
                    asset = registered ?? new GameObject(name);
                    ((GameObject)asset).SetActive(false);
                    break;
                case ".png":
                case ".jpg":
                    // Images come back as empty Texture or Sprite objects that carry only a name,
                    // not the file's pixels.
                    asset = assetType == typeof(Sprite) ? new Sprite { name = name } : new Texture { name = name };
                    break;
                case ".mp3":
                case ".wav":
                case ".ogg":
                    asset = new AudioClip { name = name };
                    break;
                default:
                    asset = new TextAsset(name, File.ReadAllBytes(file));
                    break;
            }
            // Prefabs keep one identity; other assets are read anew on each load.
            if (asset is GameObject) loaded[key] = asset;
            return asset;
        }

        void Update()
        {
            var due = pending;
            pending = new List<Action>();
            foreach (var answer in due) Engine.Guard(answer);
        }
    }
}
