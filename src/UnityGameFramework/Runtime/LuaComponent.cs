/*
 * Loads every Lua script named in a config text asset into an in-memory cache keyed by module
 * name, then runs Lua from that cache through an xLua environment. StartLoad reads the list and
 * starts one asset load per line. Each completion caches the bytes, decrements LoadCount and sets
 * IsReady once the count reaches zero. Init builds a fresh LuaEnv whose custom loader reads only
 * from the cache, requires Common/entry, and keeps MessageManager.FireMessage so that FirLuaMsg
 * can forward messages into Lua.
 */
using GameFramework;
using GameFramework.Resource;
using UnityEngine;
using XLua;
using System.Collections.Generic;
using static UnityGameFramework.Runtime.GameEntry;
/// <summary>
/// 自定义lua代码加载
/// </summary>
namespace UnityGameFramework.Runtime
{
    public class LuaComponent : GameFrameworkComponent
    {
        private LuaEnv mluaEnv;
        public LuaEnv LuaEnv { get { return mluaEnv; } }
        private LuaTable msgluaTable;
        private XLua.LuaFunction mFirMsgFuc;
        /// <summary>
        /// Keyed by module name; every require goes through CustomLoaderMethod, so modules must
        /// be cached before DoString needs them.
        /// </summary>
        private Dictionary<string, byte[]> m_CachedLuaScripts = new Dictionary<string, byte[]>();
        /// <summary>
        /// Static, so one flag is shared by every instance; Init resets it to false.
        /// </summary>
        static bool isStart=false;
        public static bool IsStart { get=>isStart;set=>isStart=value; }
        /// <summary>
        /// Call this only once IsReady is true, because the require below resolves only from
        /// m_CachedLuaScripts.
        /// </summary>
        public void Init()
        {
            CreateLuaEnv();
            IsStart = false;
            mluaEnv.AddBuildin("rapidjson", XLua.LuaDLL.Lua.LoadRapidJson);
            mluaEnv.DoString(@"require ""Common/entry""");
            msgluaTable = mluaEnv.Global.Get<LuaTable>("MessageManager");
            mFirMsgFuc = msgluaTable.Get<XLua.LuaFunction>("FireMessage");
        }
        private void CreateLuaEnv()
        {
            // Disposing the previous environment lets Init run again and replace the old Lua state
            // instead of keeping it alongside the new one.
            if (mluaEnv != null)
            {
                mluaEnv.Dispose();
            }
            mluaEnv = new LuaEnv();
            var loader = new LuaEnv.CustomLoader(CustomLoaderMethod);
            mluaEnv.AddLoader(loader);
        }
        public void LoadString(string str)
        {
            mluaEnv.DoString(str);
        }
        public byte[] CustomLoaderMethod(ref string fileName)
        {
            byte[] luaBytes;
            // A missing key leaves luaBytes null, which is logged and returned unchanged.
            m_CachedLuaScripts.TryGetValue(fileName, out luaBytes);
            if (luaBytes == null)
            {
                UnityEngine.Debug.LogError("没有找到lua文件：" + fileName);
            }        

            return luaBytes;
        }
        public void FirLuaMsg(string id, params object[] agrs)
        {
            // This stays null until Init has fetched FireMessage, so calls made before Init are
            // dropped.
            if (mFirMsgFuc != null)
            {
                mFirMsgFuc.Call(id,agrs);
            }
        }
        #region 加载lua

        public bool IsReady{ get; private set; }
        int LoadCount;

        public void StartLoad()
        {
            LoadLua();
        }
        private void LoadLua()
        {
            ResourceManager.Load(AssetUtility.GetConfig("LuaPath"), (obj) =>
            {
                // Entries end in "\r\n" or a bare "\n". "a\r\nb\r\n" gives ["a","b",""], so LoadCount
                // goes 3, then 2 after the blank is skipped.
                string[] str=(obj as TextAsset).text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
                // Every line is counted, blanks included; blanks are subtracted in the loop, so
                // only real loads remain pending.
                LoadCount = str.Length;
                for (int i = 0; i < str.Length; i++)
                {
                    if (string.IsNullOrEmpty(str[i]))
                    {
                        LoadCount--;
                        continue;
                    }
                    // 缓存的键是去掉Lua目录前缀和".lua.txt"后缀的路径，与require的模块名一致
                    string name = str[i].Replace("\\", "/").Replace("Assets/Art/Lua/", "").Replace(".lua.txt", "");
                    // For example, "Assets\Art\Lua\Common\entry.lua.txt" is loaded from its
                    // slash-normalised path and cached as "Common/entry", the name Init requires.
                    ResourceManager.Load(str[i].Replace("\\", "/"), (asset) =>
                    {
                        TextAsset config = asset as TextAsset;
                        if (config == null)
                        {
                            throw new GameFrameworkException("The loaded asset should be a text asset.");
                        }

                        // 缓存到LuaScripts 

                        if (!m_CachedLuaScripts.ContainsKey(name))
                        {

                            // A duplicate name keeps the first bytes, but the count is still
                            // decremented below, so readiness is not held back.
                            m_CachedLuaScripts.Add(name, config.bytes);
                        }
                        LoadCount--;
                        CheckLoadOk();
                        // Released only after its bytes are stored in the cache.
                        ResourceManager.UnLoadAsset(asset);
                    });
                    
                }
            });
        }
        private void CheckLoadOk()
        {
            // The last outstanding completion brings the count to zero and sets IsReady, which
            // nothing here resets.
            if (LoadCount <= 0)
            {
                UnityEngine.Debug.Log("加载成功");
                IsReady = true;
            }
        }
        #endregion
    }
}
