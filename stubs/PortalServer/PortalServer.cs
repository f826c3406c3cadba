// The stand-in for the portal server the framework talks to.
// It answers the URLs the framework builds under GameBase.BaseConfigURL (see UserProfile, HighscoreService,
// UserDataService, Config) on loopback with System.Net.HttpListener. Every reply is a JsonResponse
// {Status, ErrorDescription, Data}; Data is DES-encrypted JSON (SecurityLogic) for the channels that decrypt
// and plain JSON for ServerGetChannel<T> (the config at the base URL). Users, highscores and user data are
// kept in memory per instance, and every reply is computed from what was sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JsonFx.Json;

public class PortalServer
{
    private readonly int port;
    private HttpListener listener;
    private Thread loop;

    // All state below is guarded by stateLock.
    private readonly object stateLock = new object();
    private readonly Dictionary<string, UserItem> usersByName = new Dictionary<string, UserItem>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, string> passwords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<long, UserItem> usersById = new Dictionary<long, UserItem>();
    private long nextUserId = 1;
    private UserItem sessionUser;

    // Highscores: key (game, level, userId) -> entry.
    private readonly Dictionary<(string game, string level, long user), HighscoreItem> highscores =
        new Dictionary<(string, string, long), HighscoreItem>();
    private long nextHighscoreId = 1;

    // User data: key (userId, game, key) -> item, one dictionary per kind.
    private readonly Dictionary<(long user, string game, string key), UserLevelItem> levelData =
        new Dictionary<(long, string, string), UserLevelItem>();
    private readonly Dictionary<(long user, string game, string key), UserGameItem> gameData =
        new Dictionary<(long, string, string), UserGameItem>();
    private long nextUserDataId = 1;

    public PortalServer(int port)
    {
        this.port = port;
    }

    public string BaseURL { get { return "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture); } }

    public void Start()
    {
        if (listener != null)
            throw new InvalidOperationException("The portal server is already started.");

        var l = new HttpListener();
        l.Prefixes.Add(BaseURL + "/");
        l.Start();
        listener = l;

        loop = new Thread(() => Serve(l));
        loop.IsBackground = true;
        loop.Name = "PortalServer:" + port;
        loop.Start();
    }

    public void Stop()
    {
        var l = listener;
        listener = null;
        if (l == null)
            return;
        try { l.Stop(); } catch (Exception) { }
        try { l.Close(); } catch (Exception) { }
        var t = loop;
        loop = null;
        if (t != null && t != Thread.CurrentThread)
            t.Join(2000);
    }

    private void Serve(HttpListener l)
    {
        while (l.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = l.GetContext();
            }
            catch (Exception)
            {
                break; // stopped
            }
            Task.Run(() => Handle(context));
        }
    }

    // ---- request handling ----

    private sealed class Reply
    {
        public int HttpStatus = 200;
        public JsonResponse Body;
    }

    private static Reply Ok(string data)
    {
        return new Reply { Body = new JsonResponse { Status = "OK", ErrorDescription = null, Data = data } };
    }

    private static Reply Error(string description, int httpStatus = 200)
    {
        return new Reply { HttpStatus = httpStatus, Body = new JsonResponse { Status = "Error", ErrorDescription = description, Data = null } };
    }

    private static string Encrypted(object item)
    {
        return SecurityLogic.EncryptDES(JsonWriter.Serialize(item));
    }

    private void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        var response = context.Response;
        Reply reply;
        try
        {
            reply = Route(request);
        }
        catch (Exception ex)
        {
            reply = Error("Server error: " + ex.Message, 500);
        }

        try
        {
            byte[] body = Encoding.UTF8.GetBytes(JsonWriter.Serialize(reply.Body));
            response.StatusCode = reply.HttpStatus;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }
        catch (Exception)
        {
            try { response.Abort(); } catch (Exception) { }
        }

        Console.WriteLine(request.HttpMethod + " " + request.RawUrl + " -> " + reply.HttpStatus + " " + reply.Body.Status +
            (reply.Body.ErrorDescription != null ? " (" + reply.Body.ErrorDescription + ")" : ""));
    }

    private static string[] Segments(string rawUrl)
    {
        string path = rawUrl ?? "/";
        int q = path.IndexOfAny(new[] { '?', '#' });
        if (q >= 0)
            path = path.Substring(0, q);
        if (path.StartsWith("/"))
            path = path.Substring(1);
        if (path.Length == 0)
            return new string[0];
        string[] parts = path.Split('/');
        for (int i = 0; i < parts.Length; i++)
            parts[i] = Uri.UnescapeDataString(parts[i]);
        return parts;
    }

    // A route of n segments, allowing one trailing empty segment (a trailing slash).
    private static bool HasSegmentCount(string[] segs, int n)
    {
        return segs.Length == n || (segs.Length == n + 1 && segs[n].Length == 0);
    }

    private Reply Route(HttpListenerRequest request)
    {
        string[] segs = Segments(request.RawUrl);
        string method = request.HttpMethod;
        bool isGet = method == "GET" || method == "HEAD";
        string first = segs.Length > 0 ? segs[0] : "";

        if (isGet && (segs.Length == 0 || (segs.Length == 1 && first.Length == 0)))
            return GetConfig(request);

        if (isGet && first == "StartSession" && HasSegmentCount(segs, 4))
            return StartSession(segs[1], segs[2], segs[3]);

        if (isGet && first == "EndSession" && HasSegmentCount(segs, 1))
            return EndSession();

        if (isGet && first == "Register" && segs.Length == 5)
            return Register(segs[1], segs[2], segs[3], segs[4]);

        if (isGet && first == "GetHighscore" && segs.Length == 5 && segs[2] == "Highscore")
            return GetHighscore(segs[1], segs[4]);

        if (isGet && first == "GetUserData" && segs.Length == 5 && (segs[2] == "LevelData" || segs[2] == "GameData"))
            return GetUserData(segs[1], segs[2], segs[4]);

        if (method == "POST" && first == "SaveHighscore" && HasSegmentCount(segs, 1))
            return SaveHighscore(ReadForm(request));

        if (method == "POST" && first == "SaveUserData" && HasSegmentCount(segs, 1))
            return SaveUserData(ReadForm(request));

        return Error("Not found: " + method + " " + request.RawUrl, 404);
    }

    // ---- config ----

    private Reply GetConfig(HttpListenerRequest request)
    {
        string host = request.Headers["Host"];
        if (string.IsNullOrEmpty(host))
            host = request.Url.Authority;
        string baseUrl = "http://" + host;
        var item = new ConfigItem
        {
            Initialized = true,
            BaseGetURL = baseUrl,
            BasePostURL = baseUrl,
            HostURL = baseUrl,
        };
        return Ok(JsonWriter.Serialize(item));
    }

    // ---- users and the session ----

    private static UserProfileItem Profile(UserItem user)
    {
        return new UserProfileItem { user = user, friends = new List<UserFriend>() };
    }

    private Reply StartSession(string game, string name, string password)
    {
        lock (stateLock)
        {
            UserItem user;
            string stored;
            if (!usersByName.TryGetValue(name, out user) || !passwords.TryGetValue(name, out stored) || stored != password)
                return Error("Unknown user or wrong password");

            user.NumberOfLogins++;
            user.LastActive = DateTime.Now;
            user.LastActivity = "StartSession " + game;
            sessionUser = user;
            return Ok(Encrypted(Profile(user)));
        }
    }

    private Reply EndSession()
    {
        lock (stateLock)
        {
            if (sessionUser != null)
            {
                sessionUser.LastActive = DateTime.Now;
                sessionUser.LastActivity = "EndSession";
            }
            sessionUser = null;
            return Ok(null);
        }
    }

    private Reply Register(string game, string name, string password, string email)
    {
        if (string.IsNullOrEmpty(name))
            return Error("A nickname is required");
        if (string.IsNullOrEmpty(password))
            return Error("A password is required");

        lock (stateLock)
        {
            if (usersByName.ContainsKey(name))
                return Error("The nickname '" + name + "' is already taken");

            var now = DateTime.Now;
            var user = new UserItem
            {
                UserID = nextUserId++,
                Nickname = name,
                Email = email,
                Enabled = true,
                IsAnonymous = false,
                CreatedDate = now,
                LastActive = now,
                LastActivity = "Register " + game,
                NumberOfLogins = 1,
                IP = "127.0.0.1",
                Locale = "en_US",
            };
            usersByName[name] = user;
            usersById[user.UserID] = user;
            passwords[name] = password;
            sessionUser = user;
            return Ok(Encrypted(Profile(user)));
        }
    }

    // ---- highscores ----

    private static double NumericScore(string score)
    {
        double value;
        if (score != null && double.TryParse(score.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return value;
        return double.NegativeInfinity;
    }

    private Reply GetHighscore(string game, string level)
    {
        lock (stateLock)
        {
            var entries = new List<HighscoreItem>();
            foreach (var pair in highscores)
                if (pair.Key.game == game && pair.Key.level == level)
                    entries.Add(pair.Value);

            entries.Sort((a, b) =>
            {
                int c = NumericScore(b.Score).CompareTo(NumericScore(a.Score));
                return c != 0 ? c : a.ID.CompareTo(b.ID);
            });
            for (int i = 0; i < entries.Count; i++)
                entries[i].Position = i + 1;

            HighscoreItem mine = null;
            if (sessionUser != null)
                highscores.TryGetValue((game, level, sessionUser.UserID), out mine);

            var view = new HighscoreViewItem
            {
                Highscore = entries,
                MyHighscore = mine,
                FriendHighscore = new List<HighscoreItem>(),
            };
            return Ok(Encrypted(view));
        }
    }

    private Reply SaveHighscore(Dictionary<string, string> form)
    {
        string game = Field(form, "gamename");
        HighscoreItem item;
        string problem = DecryptItem(form, out item);
        if (problem != null)
            return Error(problem);

        lock (stateLock)
        {
            UserItem user = null;
            if (item.UserID > 0)
            {
                usersById.TryGetValue(item.UserID, out user);
            }
            else
            {
                user = sessionUser;
                if (user == null)
                    return Error("No session and no UserID in the highscore");
                item.UserID = user.UserID;
            }

            if (string.IsNullOrEmpty(game))
                game = item.Gamename ?? "";
            if (string.IsNullOrEmpty(item.Gamename))
                item.Gamename = game;
            if (string.IsNullOrEmpty(item.Username) && user != null)
                item.Username = user.Nickname;
            string level = item.LevelName ?? "";

            item.ID = nextHighscoreId++;
            item.Position = 0;
            highscores[(game, level, item.UserID)] = item;
            return Ok(null);
        }
    }

    // ---- user data ----

    private Reply GetUserData(string game, string kind, string key)
    {
        lock (stateLock)
        {
            if (sessionUser == null)
                return Error("No session");
            var dataKey = (sessionUser.UserID, game, key);
            if (kind == "LevelData")
            {
                UserLevelItem level;
                if (levelData.TryGetValue(dataKey, out level))
                    return Ok(Encrypted(level));
            }
            else
            {
                UserGameItem gameItem;
                if (gameData.TryGetValue(dataKey, out gameItem))
                    return Ok(Encrypted(gameItem));
            }
            return Error("Not found");
        }
    }

    private Reply SaveUserData(Dictionary<string, string> form)
    {
        string game = Field(form, "gamename") ?? "";
        string type = Field(form, "type");

        if (type == "Level")
        {
            UserLevelItem item;
            string problem = DecryptItem(form, out item);
            if (problem != null)
                return Error(problem);
            string key = !string.IsNullOrEmpty(item.ItemKey) ? item.ItemKey : item.LevelIdentifier;
            if (string.IsNullOrEmpty(key))
                return Error("The level item has neither an ItemKey nor a LevelIdentifier");

            lock (stateLock)
            {
                if (sessionUser == null)
                    return Error("No session");
                item.UserID = sessionUser.UserID;
                item.GameName = game;
                if (item.ID == 0)
                    item.ID = nextUserDataId++;
                levelData[(sessionUser.UserID, game, key)] = item;
                return Ok(null);
            }
        }

        if (type == "Game")
        {
            UserGameItem item;
            string problem = DecryptItem(form, out item);
            if (problem != null)
                return Error(problem);
            if (string.IsNullOrEmpty(item.ItemKey))
                return Error("The game item has no ItemKey");

            lock (stateLock)
            {
                if (sessionUser == null)
                    return Error("No session");
                item.UserID = sessionUser.UserID;
                item.GameName = game;
                if (string.IsNullOrEmpty(item.Nickname))
                    item.Nickname = sessionUser.Nickname;
                if (item.ID == 0)
                    item.ID = nextUserDataId++;
                gameData[(sessionUser.UserID, game, item.ItemKey)] = item;
                return Ok(null);
            }
        }

        return Error("Unknown user data type '" + type + "' (expected Level or Game)");
    }

    // ---- form and payload helpers ----

    private static string Field(Dictionary<string, string> form, string name)
    {
        string value;
        return form.TryGetValue(name, out value) ? value : null;
    }

    // Decrypts and deserializes the form's data field; returns an error description, or null on success.
    private static string DecryptItem<T>(Dictionary<string, string> form, out T item) where T : class
    {
        item = null;
        string data = Field(form, "data");
        if (string.IsNullOrEmpty(data))
            return "No data";
        string json;
        try
        {
            json = SecurityLogic.DecryptDES(data);
        }
        catch (Exception)
        {
            return "The data could not be decrypted";
        }
        try
        {
            item = JsonReader.Deserialize<T>(json);
        }
        catch (Exception)
        {
            return "The data is not a valid " + typeof(T).Name;
        }
        if (item == null)
            return "The data is not a valid " + typeof(T).Name;
        return null;
    }

    private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
    {
        string body;
        Encoding encoding = request.ContentEncoding ?? Encoding.UTF8;
        using (var reader = new StreamReader(request.InputStream, encoding))
            body = reader.ReadToEnd();
        return ParseUrlEncoded(body);
    }

    private static Dictionary<string, string> ParseUrlEncoded(string body)
    {
        var form = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (string pair in body.Split('&'))
        {
            if (pair.Length == 0)
                continue;
            int eq = pair.IndexOf('=');
            string name = eq >= 0 ? pair.Substring(0, eq) : pair;
            string value = eq >= 0 ? pair.Substring(eq + 1) : "";
            form[WebUtility.UrlDecode(name)] = WebUtility.UrlDecode(value);
        }
        return form;
    }
}
