// Stand-in for Facebook's social graph behind the Facebook SDK (namespace Facebook), written for
// this project: a plain local stand-in, not the vendor's code. The host or a test seeds it (the
// player, friends, scores, permissions, app requests); FB.API answers Graph and FQL calls from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;

namespace Facebook
{
    public class FBUser
    {
        public string id, name, picture;
        public bool installed;
        public FBUser(string id, string name, bool installed = true, string picture = null)
        {
            this.id = id; this.name = name; this.installed = installed;
            this.picture = picture ?? "";   // seed a file:// or http:// URL to have pictures downloaded
        }
    }

    public class FBAppRequest
    {
        public string id, fromId, fromName, toId, data, message;
        public FBAppRequest(string id, string fromId, string fromName, string toId, string data, string message)
        { this.id = id; this.fromId = fromId; this.fromName = fromName; this.toId = toId; this.data = data; this.message = message; }
    }

    public class FBPost
    {
        public string id, kind, to;               // kind: "feed" (API /me/feed or FB.Feed) or "photos"
        public Dictionary<string, string> fields;
        public byte[] image;
    }

    public static class FBGraph
    {
        public static string appId, appName;
        public static FBUser me;
        public static List<FBUser> friends = new List<FBUser>();
        /// <summary>user id -> score in this app.</summary>
        public static Dictionary<string, int> scores = new Dictionary<string, int>();
        public static List<string> permissions = new List<string>();
        public static List<FBAppRequest> requests = new List<FBAppRequest>();
        public static List<FBPost> posts = new List<FBPost>();
        /// <summary>Test switches: Login answers an error / the player cancels / logs in without granting the scope / never answers.</summary>
        public static bool loginFails, loginCancelled, loginRefusesPermission, loginUnanswered;
        static int nextId;

        static FBGraph() { Reset(); }

        /// <summary>Empty graph with the default player (id "100001", "Player"), signed out.</summary>
        public static void Reset()
        {
            // A fixed app id and name, where the real graph serves the app's registered ones.
            appId = "123456789012345"; appName = "Zombie Defense";
            me = new FBUser("100001", "Player");
            friends.Clear(); scores.Clear(); permissions.Clear(); requests.Clear(); posts.Clear();
            loginFails = loginCancelled = loginRefusesPermission = loginUnanswered = false;
            nextId = 900000;
            FB.Reset();
        }

        public static FBUser AddFriend(string id, string name, bool installed = true, string picture = null)
        {
            FBUser u = new FBUser(id, name, installed, picture); friends.Add(u); return u;
        }

        /// <summary>A request sent to the player by a friend (or anyone); returns its id.</summary>
        public static FBAppRequest AddRequestToMe(string fromId, string fromName, string data, string message = "")
        {
            FBAppRequest r = new FBAppRequest(NewId() + "_" + me.id, fromId, fromName, me.id, data, message); requests.Add(r); return r;
        }

        /// <summary>
        /// Ids are sequential from 900001 and restart after Reset; the real graph assigns its own
        /// ids on the server.
        /// </summary>
        internal static string NewId() { return (++nextId).ToString(CultureInfo.InvariantCulture); }

        internal static FBPost AddPost(string kind, string to, Dictionary<string, string> fields, byte[] image)
        {
            FBPost p = new FBPost { id = me.id + "_" + NewId(), kind = kind, to = to, fields = fields, image = image };
            posts.Add(p); return p;
        }

        static IEnumerable<FBUser> Everyone() { return new[] { me }.Concat(friends); }
        static FBUser User(string id) { return Everyone().FirstOrDefault(u => u.id == id); }

        static Dictionary<string, object> ScoreEntry(string uid, int score)
        {
            FBUser u = User(uid);
            return new Dictionary<string, object> {
                { "user", new Dictionary<string, object> { { "id", uid }, { "name", u != null ? u.name : "" } } },
                { "score", score },
                { "application", new Dictionary<string, object> { { "id", appId }, { "name", appName } } } };
        }

        static object Data(IEnumerable<object> rows) { return new Dictionary<string, object> { { "data", rows.ToList() } }; }

        internal static FBResult Api(string query, HttpMethod method, Dictionary<string, string> fields, byte[] image)
        {
            string path = query ?? "";
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                foreach (string kv in path.Substring(q + 1).Split('&'))
                {
                    if (kv.Length == 0) continue;
                    int e = kv.IndexOf('=');
                    string k = Uri.UnescapeDataString(e < 0 ? kv : kv.Substring(0, e)), v = e < 0 ? "" : Uri.UnescapeDataString(kv.Substring(e + 1).Replace('+', ' '));
                    if (!fields.ContainsKey(k)) fields[k] = v;
                }
                path = path.Substring(0, q);
            }
            path = "/" + path.Trim('/');
            // Every call fails while signed out, including the app's own scores path, which the
            // real Graph API can also answer with an app access token.
            if (!FB.IsLoggedIn) return FB.Fail("An active access token must be used to query information about the current user.");
            string[] parts = path.Substring(1).Split('/');
            if (parts[0] == "me") parts[0] = me.id;
            string first = parts[0], edge = parts.Length > 1 ? parts[1] : null;
            object answer = null;
            string value;

            if (first == "fql" && method == HttpMethod.GET && fields.TryGetValue("q", out value))
            {
                try { answer = Fql.Run(value); } catch (Exception ex) { return FB.Fail("(#601) Parser error: " + ex.Message); }
            }
            else if (first == me.id && edge == null && method == HttpMethod.GET)
                answer = new Dictionary<string, object> { { "id", me.id }, { "name", me.name } };
            else if (first == me.id && edge == "permissions" && method == HttpMethod.GET)
            {
                // One entry whose keys are the granted permissions (FacebookLogin reads data[0]'s keys).
                Dictionary<string, object> granted = new Dictionary<string, object> { { "installed", 1 } };
                foreach (string p in permissions) granted[p] = 1;
                answer = Data(new object[] { granted });
            }
            else if (first == me.id && (edge == "scores" || edge == "score") && method == HttpMethod.GET)
                answer = Data(scores.ContainsKey(me.id) ? new object[] { ScoreEntry(me.id, scores[me.id]) } : new object[0]);
            else if (first == me.id && edge == "scores" && method == HttpMethod.POST)
            {
                double d;
                if (!permissions.Contains("publish_actions")) return FB.Fail("(#200) Requires extended permission: publish_actions");
                if (!fields.TryGetValue("score", out value) || !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return FB.Fail("(#100) Missing or invalid score");
                scores[me.id] = (int)Math.Round(d);
                return new FBResult("true");
            }
            else if (first == me.id && edge == "scores" && method == HttpMethod.DELETE)
            {
                scores.Remove(me.id); return new FBResult("true");
            }
            else if (first == appId && edge == "scores" && method == HttpMethod.GET)
                answer = Data(scores.OrderByDescending(s => s.Value).Select(s => (object)ScoreEntry(s.Key, s.Value)));
            else if (first == me.id && (edge == "feed" || edge == "photos") && method == HttpMethod.POST)
            {
                if (!permissions.Contains("publish_actions")) return FB.Fail("(#200) Requires extended permission: publish_actions");
                if (edge == "photos" && image == null) return FB.Fail("(#324) Requires upload file");
                FBPost p = AddPost(edge, me.id, fields, image);
                answer = new Dictionary<string, object> { { "id", p.id } };
            }
            else if (first == me.id && edge == "apprequests" && method == HttpMethod.GET)
                answer = Data(requests.Where(r => r.toId == me.id).Select(r => (object)new Dictionary<string, object> {
                    { "id", r.id },
                    { "application", new Dictionary<string, object> { { "id", appId }, { "name", appName } } },
                    { "from", new Dictionary<string, object> { { "id", r.fromId }, { "name", r.fromName } } },
                    { "to", new Dictionary<string, object> { { "id", me.id }, { "name", me.name } } },
                    { "data", r.data ?? "" }, { "message", r.message ?? "" } }));
            else if (edge == null && method == HttpMethod.DELETE)
            {
                int n = requests.RemoveAll(r => r.id == first || r.id.StartsWith(first + "_") && r.toId == me.id);
                return n > 0 ? new FBResult("true") : FB.Fail("(#100) Unknown object " + first);
            }
            else return FB.Fail(string.Format("Unsupported {0} request {1}", method, path));
            return new FBResult(FB.Json(answer));
        }

        /// <summary>The FQL tables, built from the graph.</summary>
        internal static List<Dictionary<string, object>> Table(string name)
        {
            switch (name)
            {
                case "user":
                    return Everyone().Select(u => new Dictionary<string, object> {
                        { "uid", u.id }, { "name", u.name }, { "pic_square", u.picture }, { "is_app_user", u.installed } }).ToList();
                case "friend":
                    return friends.SelectMany(f => new[] {
                        new Dictionary<string, object> { { "uid1", me.id }, { "uid2", f.id } },
                        new Dictionary<string, object> { { "uid1", f.id }, { "uid2", me.id } } }).ToList();
                case "score":
                    return scores.Select(s => new Dictionary<string, object> {
                        { "user_id", s.Key }, { "value", s.Value }, { "app_id", appId } }).ToList();
            }
            // Only the user, friend and score tables exist here. An unknown table throws, and Api
            // turns that into a "(#601) Parser error" result, unlike the real FQL service with its
            // many tables.
            throw new Exception("unknown table " + name);
        }
    }
}
