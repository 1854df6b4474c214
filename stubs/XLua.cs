// Stand-in for the xLua library (namespace XLua): a small replacement that hands on to NLua.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using KeraLua;
using CFunction = KeraLua.LuaFunction;

namespace XLua
{
    public class LuaException : Exception
    {
        public LuaException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class LuaEnv : IDisposable
    {
        public delegate byte[] CustomLoader(ref string filepath);

        readonly NLua.Lua lua = new NLua.Lua();
        readonly List<CustomLoader> loaders = new List<CustomLoader>();
        readonly List<CFunction> keep = new List<CFunction>(); // keep from the GC
        static readonly CFunction print = Print;

        public LuaTable Global { get; }

        public LuaEnv()
        {
            Global = new LuaTable((NLua.LuaTable)lua["_G"]);
            lua.State.Encoding = System.Text.Encoding.UTF8; // KeraLua defaults to ASCII
            Exec(lua.State, "local p, s = ... print = p table.insert(package.searchers, 2, w(s))", 0, print, Keep(Safe(Search)));
        }

        public void AddLoader(CustomLoader loader) => loaders.Add(loader);

        public void AddBuildin(string name, LuaDLL.lua_CSFunction initer) =>
            Exec(lua.State, "local n, f = ... package.preload[n] = w(f)", 0, name, Keep(Safe(initer.Invoke)));

        public object[] DoString(string chunk) => Run(() => lua.DoString(chunk));

        public void Dispose() => lua.Dispose();

        CFunction Keep(CFunction f) { keep.Add(f); return f; }

        int Search(IntPtr p)
        {
            var L = KeraLua.Lua.FromIntPtr(p);
            string name = L.ToString(1, false);
            foreach (var loader in loaders)
            {
                string path = name;
                byte[] code = loader(ref path);
                if (code == null) continue;
                if (L.LoadBuffer(code, "@" + path) != LuaStatus.OK) throw new LuaException(L.ToString(-1, false));
                L.PushString(path);
                return 2;
            }
            L.PushString("no custom loader for '" + name + "'");
            return 1;
        }

        static int Print(IntPtr p)
        {
            var L = KeraLua.Lua.FromIntPtr(p);
            var parts = new string[L.GetTop()];
            for (int i = 0; i < parts.Length; i++) parts[i] = L.ToString(i + 1, true);
            UnityEngine.Debug.Log("LUA: " + string.Join("\t", parts));
            return 0;
        }

        // A Lua error raised in C# (longjmp) crashes .NET: Safe(f) returns (true, results...) or
        // (false, message) and the Lua wrapper w(f) raises the error.
        internal static CFunction Safe(CFunction f) => p =>
        {
            var L = KeraLua.Lua.FromIntPtr(p);
            try { int n = f(p); L.PushBoolean(true); L.Insert(-n - 1); return n + 1; }
            catch (Exception e) { L.PushBoolean(false); L.PushString(e.Message); return 2; }
        };

        internal static void Exec(KeraLua.Lua L, string code, int results, params object[] args)
        {
            L.LoadString("local pack, unpack, error = table.pack, table.unpack, error local function w(f) return function(...) " +
                "local r = pack(f(...)) if not r[1] then error(r[2], 2) end return unpack(r, 2, r.n) end end " + code);
            foreach (var a in args)
                if (a is string s) L.PushString(s); else L.PushCFunction((CFunction)a);
            L.Call(args.Length, results);
        }

        internal static object[] Run(Func<object[]> f)
        {
            try { return Array.ConvertAll(f() ?? new object[0], LuaTable.Wrap); }
            catch (NLua.Exceptions.LuaException e) { throw new LuaException(e.Message, e); }
        }
    }

    public class LuaTable
    {
        internal readonly NLua.LuaTable table;
        internal LuaTable(NLua.LuaTable table) { this.table = table; }

        /// <summary>
        /// Lua functions come back as LuaFunction and anything else goes through
        /// Convert.ChangeType, which throws when it fails; xLua can also map tables to classes or
        /// interfaces and functions to delegates.
        /// </summary>
        public T Get<T>(string key) => Wrap(table[(object)key]) switch
        {
            null => default,
            T t => t,
            var v => (T)Convert.ChangeType(v, typeof(T)),
        };

        internal static object Wrap(object v) =>
            v is NLua.LuaTable t ? new LuaTable(t) : v is NLua.LuaFunction f ? new LuaFunction(f) : v;
    }

    public class LuaFunction
    {
        readonly NLua.LuaFunction fn;
        internal LuaFunction(NLua.LuaFunction fn) { this.fn = fn; }

        public object[] Call(params object[] args) => LuaEnv.Run(() => fn.Call(Array.ConvertAll(args ?? new object[0],
            a => a is LuaTable t ? t.table : a is LuaFunction f ? f.fn : a)));
    }
}

namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(IntPtr L);

    public static class Lua
    {
        static readonly CFunction encode = XLua.LuaEnv.Safe(Encode), decode = XLua.LuaEnv.Safe(Decode);

        public static int LoadRapidJson(IntPtr L)
        {
            XLua.LuaEnv.Exec(KeraLua.Lua.FromIntPtr(L), "local e, d = ... return { encode = w(e), decode = w(d) }", 1, encode, decode);
            return 1;
        }

        /// <summary>
        /// Only the first argument is read, so the options table that lua-rapidjson's encode
        /// accepts has no effect.
        /// </summary>
        static int Encode(IntPtr p)
        {
            var L = KeraLua.Lua.FromIntPtr(p);
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(L, w, 1);
            L.PushBuffer(ms.ToArray());
            return 1;
        }

        static void Write(KeraLua.Lua L, Utf8JsonWriter w, int i)
        {
            switch (L.Type(i))
            {
                case LuaType.Nil: w.WriteNullValue(); break;
                case LuaType.Boolean: w.WriteBooleanValue(L.ToBoolean(i)); break;
                case LuaType.Number when L.IsInteger(i): w.WriteNumberValue(L.ToInteger(i)); break;
                case LuaType.Number: w.WriteNumberValue(L.ToNumber(i)); break;
                case LuaType.String: w.WriteStringValue(L.ToString(i, false)); break;
                case LuaType.Table:
                    L.CheckStack(4);
                    i = L.AbsIndex(i);
                    long n = L.RawLen(i), count = 0;
                    for (L.PushNil(); L.Next(i); L.Pop(1)) count++;
                    if (n > 0 && n == count) // keys are 1..n: an array
                    {
                        w.WriteStartArray();
                        for (long k = 1; k <= n; k++) { L.RawGetInteger(i, k); Write(L, w, -1); L.Pop(1); }
                        w.WriteEndArray();
                        break;
                    }
                    w.WriteStartObject();
                    for (L.PushNil(); L.Next(i); L.Pop(1))
                    {
                        L.PushCopy(-2); // tostring a copy: converting the key in place would break Next
                        w.WritePropertyName(L.ToString(-1, false) ?? throw new LuaException("bad key type"));
                        L.Pop(1);
                        Write(L, w, -1);
                    }
                    w.WriteEndObject();
                    break;
                default: throw new LuaException("cannot encode a " + L.TypeName(L.Type(i)));
            }
        }

        static int Decode(IntPtr p)
        {
            var L = KeraLua.Lua.FromIntPtr(p);
            using (var doc = JsonDocument.Parse(L.ToBuffer(1) ?? new byte[0])) Push(L, doc.RootElement);
            return 1;
        }

        static void Push(KeraLua.Lua L, JsonElement e)
        {
            L.CheckStack(3);
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    L.NewTable();
                    foreach (var pr in e.EnumerateObject()) { Push(L, pr.Value); L.SetField(-2, pr.Name); }
                    break;
                case JsonValueKind.Array:
                    L.NewTable();
                    long k = 0;
                    foreach (var v in e.EnumerateArray()) { Push(L, v); L.RawSetInteger(-2, ++k); }
                    break;
                case JsonValueKind.String: L.PushString(e.GetString()); break;
                case JsonValueKind.Number when e.TryGetInt64(out long l): L.PushInteger(l); break;
                case JsonValueKind.Number: L.PushNumber(e.GetDouble()); break;
                case JsonValueKind.True: case JsonValueKind.False: L.PushBoolean(e.GetBoolean()); break;
                // A JSON null becomes nil, so a null field vanishes from its table and a null
                // array element leaves a hole, unlike lua-rapidjson, which gives rapidjson.null.
                default: L.PushNil(); break;
            }
        }
    }
}
