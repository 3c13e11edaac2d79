// Stand-in for the game's server: an HttpListener on 127.0.0.1 that answers each action
// ("v1/Version/getAppVersionIsUpdate", ...) with the JSON file of the same path under its answers
// folder (AnswersDir: the setting GAME_SERVER_ANSWERS, else stubs/Server/answers), read at each
// request so a test or a try can give its own answers. An action without a file answers
// ret_code 404. An ".../create" action keeps the fields it was sent, and the ".../getList" beside it
// lists them after the entries of its own file. It grants nothing: no answer file gives VIP or a
// paid order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public static class GameServerStandIn
{
    static HttpListener sListener;
    static readonly Dictionary<string, List<JsonObject>> sCreated = new Dictionary<string, List<JsonObject>>();

    public static string AnswersDir { get; set; }

    /// <summary>The base URL of the server, started on a free port of 127.0.0.1 at the first call.</summary>
    public static string Start()
    {
        if (sListener == null)
        {
            AnswersDir = AnswersDir ?? Environment.GetEnvironmentVariable("GAME_SERVER_ANSWERS") ?? DefaultAnswersDir();
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            sListener = new HttpListener();
            sListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            sListener.Start();
            Task.Run(Serve);
        }
        return sListener.Prefixes.GetEnumerator() is var e && e.MoveNext() ? e.Current : null;
    }

    static string DefaultAnswersDir()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return Path.Combine(dir.FullName, "stubs", "Server", "answers");
        return "answers";
    }

    static async Task Serve()
    {
        while (sListener.IsListening)
        {
            var context = await sListener.GetContextAsync();
            var bytes = Encoding.UTF8.GetBytes(Answer(context.Request));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static string Answer(HttpListenerRequest request)
    {
        string action = request.Url.AbsolutePath.Trim('/');
        if (action.EndsWith("/create"))
        {
            var fields = new JsonObject();
            string form = new StreamReader(request.InputStream).ReadToEnd();
            foreach (var pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split('=', 2);
                fields[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts.Length > 1 ? parts[1] : "");
            }
            string list = action.Substring(0, action.Length - "create".Length) + "getList";
            if (!sCreated.ContainsKey(list)) sCreated[list] = new List<JsonObject>();
            sCreated[list].Add(fields);
        }
        string file = Path.Combine(AnswersDir, action + ".json");
        if (!File.Exists(file))
            return "{\"ret_code\":404,\"ret_msg\":\"no such action: " + action + "\"}";
        var answer = JsonNode.Parse(File.ReadAllText(file));
        if (sCreated.TryGetValue(action, out var created) && answer["data"] is JsonArray data)
            foreach (var item in created) data.Add(JsonNode.Parse(item.ToJsonString()));
        return answer.ToJsonString();
    }
}
