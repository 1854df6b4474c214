/*
 * Wraps a GetScript callback as a Lua file reader. ReadFile adds the ".lua" extension when it is
 * missing, asks the callback for the bytes, and throws a GameFrameworkException if the callback
 * returns false; for example "ui/main" is requested as "ui/main.lua".
 */
using GameFramework;

namespace UnityGameFramework.Runtime.Lua
{
    public class CustomLuaLoader : UnityEngine.MonoBehaviour
    {
        private GetScript m_GetScript;

        public CustomLuaLoader(GetScript getScript)
        {
            m_GetScript = getScript;
        }

        public byte[] ReadFile(string fileName)
        {
            if (UnityEngine.Application.isEditor)
            {
                _ = GameEntry.GetComponent<BaseComponent>().EditorResourceMode;
            }

            if (!fileName.EndsWith(".lua"))
            {
                fileName += ".lua";
            }

            if (!m_GetScript(fileName, out var buffer))
            {
                throw new GameFrameworkException(string.Format("File '{0}' not loaded.", fileName));
            }

            return buffer;
        }
        public delegate bool GetScript(string fileName, out byte[] buffer);
    }
}
