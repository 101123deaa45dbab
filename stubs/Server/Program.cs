// Stands in for the game's server: the master config file and the API that Protocol.cs and UserInfoReq.cs call,
// over HTTP on 127.0.0.1, with its state in memory, seeded from data.json.
// Usage: Server [PORT [DATA.json]]   (PORT also from env PHONICS_SERVER_PORT; default 8080)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PhonicsServer
{
    public class SaveData
    {
        public string saveCode = "";
        public string saveData = "";
    }

    public class User
    {
        public string userId = "";
        public string userPwd = "";
        public string academyName = "";
        public string className = "";
        public string userName = "";
        public int starPoint;
        public string playLctn = "";
        public List<SaveData> saveDataList = new List<SaveData>();
    }

    public class Notice
    {
        public string regDate = "";
        public string subject = "";
        public string contents = "";
    }

    public class Data
    {
        public List<User> users = new List<User>();
        public List<Notice> notices = new List<Notice>();
        public JObject masterconfig = new JObject();
    }

    public static class Program
    {
        const string MASTERCONFIG_PATH = "/masterconfig/";

        static Data _data;
        static readonly Dictionary<string, User> _sessions = new Dictionary<string, User>();

        public static int Main(string[] args)
        {
            string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PHONICS_SERVER_PORT");
            int port = 8080;
            if (!string.IsNullOrEmpty(portText) && !int.TryParse(portText, out port))
            {
                Console.Error.WriteLine("Server: bad port: " + portText);
                return 2;
            }
            string dataPath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json");

            _data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(dataPath));
            string baseUrl = "http://127.0.0.1:" + port;
            foreach (JValue v in _data.masterconfig.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String))
                v.Value = ((string)v.Value).Replace("{PORT}", port.ToString());

            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            Console.WriteLine("Server  listening on " + baseUrl + "/  data: " + dataPath + "  users: " + _data.users.Count
                + "  master config: " + baseUrl + MASTERCONFIG_PATH);

            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try
                {
                    Handle(ctx);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " -> 500 " + ex.Message);
                    try { Reply(ctx, 500, Fail("server error")); } catch (Exception) { }
                }
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string path = req.Url.AbsolutePath;
            NameValueCollection fields;
            if (req.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                    fields = HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
            else
            {
                fields = HttpUtility.ParseQueryString(req.Url.Query);
            }

            string method;
            Func<NameValueCollection, JObject> handler = Route(path, out method);
            int status = 200;
            JObject res;
            if (handler == null)
            {
                status = 404;
                res = Fail("not found: " + path);
            }
            else if (req.HttpMethod != method)
            {
                status = 405;
                res = Fail("method not allowed: " + req.HttpMethod);
            }
            else
            {
                res = handler(fields);
            }

            Console.WriteLine(req.HttpMethod + " " + path + " " + Describe(fields) + " -> " + status + " " + (string)res["return_cd"]
                + (string.IsNullOrEmpty((string)res["return_msg"]) ? "" : " (" + (string)res["return_msg"] + ")"));
            Reply(ctx, status, res);
        }

        static Func<NameValueCollection, JObject> Route(string path, out string method)
        {
            method = "GET";
            if (path.StartsWith(MASTERCONFIG_PATH)) { method = "POST"; return MasterConfig; }
            switch (path)
            {
                case "/board/notice": return Notice;
                case "/login/login": method = "POST"; return LogIn;
                case "/user/userInfo": return UserInfo;
                case "/point/retrieveStarPoint": return RetrieveStarPoint;
                case "/point/saveStarPoint": return SaveStarPoint;
                case "/main/retrieveData": return RetrieveData;
                case "/main/savedata": method = "POST"; return SaveData;
                case "/main/savePlayLctn": method = "POST"; return SavePlayLctn;
                case "/main/loadPlayLctn": return LoadPlayLctn;
            }
            return null;
        }

        // --- endpoints ---

        static JObject MasterConfig(NameValueCollection f)
        {
            JObject res = Succ();
            res["masterconfig"] = _data.masterconfig;
            return res;
        }

        static JObject Notice(NameValueCollection f)
        {
            JObject res = Succ();
            res["notice_list"] = JArray.FromObject(_data.notices);
            return res;
        }

        static JObject LogIn(NameValueCollection f)
        {
            string id = f["user_id"], pwd = f["user_pwd"];
            if (string.IsNullOrEmpty(id)) return Fail("empty field: user_id");
            if (string.IsNullOrEmpty(pwd)) return Fail("empty field: user_pwd");
            User user = _data.users.FirstOrDefault(u => u.userId == id);
            if (user == null || user.userPwd != pwd) return Fail("wrong id or password");

            string authKey = Guid.NewGuid().ToString("N");
            _sessions[authKey] = user;
            JObject res = Succ();
            res["authKey"] = authKey;
            return res;
        }

        static JObject UserInfo(NameValueCollection f)
        {
            User user;
            JObject fail = Auth(f, out user);
            if (fail != null) return fail;
            JObject res = Succ();
            res["user_info"] = new JObject
            {
                ["academyName"] = user.academyName,
                ["className"] = user.className,
                ["userName"] = user.userName,
            };
            return res;
        }

        static JObject RetrieveStarPoint(NameValueCollection f)
        {
            User user;
            JObject fail = Auth(f, out user);
            if (fail != null) return fail;
            JObject res = Succ();
            res["starPoint"] = user.starPoint;
            return res;
        }

        static JObject SaveStarPoint(NameValueCollection f)
        {
            User user;
            JObject fail = Auth(f, out user);
            if (fail != null) return fail;
            string text = f["star_point"];
            if (string.IsNullOrEmpty(text)) return Fail("empty field: star_point");
            int starPoint;
            if (!int.TryParse(text, out starPoint) || starPoint < 0) return Fail("bad star_point: " + text);
            user.starPoint = starPoint;
            return Succ();
        }

        static JObject RetrieveData(NameValueCollection f)
        {
            User user;
            JObject fail = Auth(f, out user);
            if (fail != null) return fail;
            JObject res = Succ();
            res["save_data_list"] = JArray.FromObject(user.saveDataList);
            return res;
        }

        static JObject SaveData(NameValueCollection f)
        {
            User user;
            JObject fail = Auth(f, out user);
            if (fail != null) return fail;
            string code = f["save_code"], data = f["save_data"];
            if (string.IsNullOrEmpty(code)) return Fail("empty field: save_code");
            if (string.IsNullOrEmpty(data)) return Fail("empty field: save_data");
            SaveData saved = user.saveDataList.FirstOrDefault(s => s.saveCode == code);
            if (saved == null)
                user.saveDataList.Add(new SaveData { saveCode = code, saveData = data });
            else
                saved.saveData = data;
            return Succ();
        }

        static JObject SavePlayLctn(NameValueCollection f)
        {
            User user;
            JObject fail = Auth(f, out user);
            if (fail != null) return fail;
            string lctn = f["play_lctn"];
            if (string.IsNullOrEmpty(lctn)) return Fail("empty field: play_lctn");
            user.playLctn = lctn;
            return Succ();
        }

        static JObject LoadPlayLctn(NameValueCollection f)
        {
            User user;
            JObject fail = Auth(f, out user);
            if (fail != null) return fail;
            JObject res = Succ();
            res["playLctn"] = user.playLctn ?? "";
            return res;
        }

        // --- helpers ---

        static JObject Auth(NameValueCollection f, out User user)
        {
            user = null;
            string key = f["auth_key"];
            if (string.IsNullOrEmpty(key)) return Fail("empty field: auth_key");
            if (!_sessions.TryGetValue(key, out user)) return Fail("unknown auth_key");
            return null;
        }

        static JObject Succ()
        {
            return new JObject { ["return_cd"] = "SUCC", ["return_msg"] = "" };
        }

        static JObject Fail(string msg)
        {
            return new JObject { ["return_cd"] = "FAIL", ["return_msg"] = msg };
        }

        // One line of the request's fields for the log: passwords hidden, long values by length.
        static string Describe(NameValueCollection f)
        {
            var parts = new List<string>();
            foreach (string k in f.AllKeys)
            {
                if (k == null) continue;
                string v = f[k] ?? "";
                if (k == "user_pwd") v = "***";
                else if (v.Length > 40) v = "(" + v.Length + " chars)";
                parts.Add(k + "=" + v);
            }
            return "[" + string.Join(" ", parts) + "]";
        }

        static void Reply(HttpListenerContext ctx, int status, JObject res)
        {
            byte[] body = new UTF8Encoding(false).GetBytes(res.ToString(Formatting.None));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.OutputStream.Close();
        }
    }
}
