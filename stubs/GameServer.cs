// Stand-in for the game's server: a small HTTP server on loopback. It answers the version request with its
// configured version, and updateGameData.action by keeping the posted save per token.
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public class GameServer
{
    readonly HttpListener listener = new HttpListener();
    public string Version = "1.0";
    public ConcurrentDictionary<string, string> Saves = new ConcurrentDictionary<string, string>();

    /// <summary>prefix: e.g. "http://127.0.0.1:8089/".</summary>
    public GameServer(string prefix)
    {
        listener.Prefixes.Add(prefix);
    }

    public void Start()
    {
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (HttpListenerException) { return; }
                catch (System.ObjectDisposedException) { return; }
                Answer(context);
            }
        });
    }

    public void Stop()
    {
        listener.Close();
    }

    void Answer(HttpListenerContext context)
    {
        string reply;
        switch (context.Request.Url.AbsolutePath.TrimStart('/'))
        {
            case "version.action":
                reply = Version;
                break;
            case "updateGameData.action":
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var data = JsonNode.Parse(body);
                string token = (string)data["token"];
                Saves[token] = (string)data["game_info"];
                reply = new JsonObject { ["result"] = 0, ["data_version"] = data["data_version"]?.GetValue<int>() }.ToJsonString();
                break;
            default:
                context.Response.StatusCode = 404;
                reply = "";
                break;
        }
        using (var writer = new StreamWriter(context.Response.OutputStream))
        {
            writer.Write(reply);
        }
    }
}
