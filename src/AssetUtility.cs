/// <summary>
/// 资源路径
/// </summary>
public static class AssetUtility
{
    /// <summary>
    /// Builds asset paths under Assets/Art by placing the name in a fixed folder with a fixed
    /// extension, e.g. GetConfig("Shop") gives Assets/Art/Configs/Shop.txt. GetTexturePrefabAsset
    /// gives a .png path, and GetMusicAsset adds no extension because the name must already carry
    /// one. These strings are the keys under which assets are loaded and prefabs are registered, so
    /// a change here must match them.
    /// </summary>
    public static string GetConfig(string assetName)
    {
        return string.Format("Assets/Art/Configs/{0}.txt", assetName);
    }

    public static string GetUIAsset(string assetName)
    {
        return string.Format("Assets/Art/UI/{0}.png", assetName);
    }

    public static string GetModelPrefabAsset(string assetName)
    {
        return string.Format("Assets/Art/Model/{0}.prefab", assetName);
    }

    public static string GetTexturePrefabAsset(string assetName)
    {
        return string.Format("Assets/Art/Texture/{0}.png", assetName);
    }

    public static string GetEffectPrefabAsset(string assetName)
    {
        return string.Format("Assets/Art/Effect/{0}.prefab", assetName);
    }

    /// <summary>
    /// 音效名字自带扩展名，如"obs2.mp3"
    /// </summary>
    public static string GetMusicAsset(string assetName)
    {
        return string.Format("Assets/Art/Music/{0}", assetName);
    }
}
