// Stand-in for the Facebook SDK for Unity (namespace Facebook), written for this project: a plain
// local stand-in, not the vendor's code. Init calls back, Login signs in FBGraph's own user and
// grants the scope asked for, and API / Feed / AppRequest answer JSON from the in-memory FBGraph.
// Callbacks are called at once (Login's not at all while FBGraph.loginUnanswered is set).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

namespace Facebook
{
    public delegate void FacebookDelegate(FBResult result);
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isGameShown);

    public enum HttpMethod { GET, POST, DELETE }

    public class FBResult
    {
        public string Text { get; private set; }
        public string Error { get; private set; }
        public FBResult(string text, string error = null) { Text = text; Error = error; }
        public override string ToString() { return Error != null ? "Error: " + Error : Text; }
    }

    public static class FB
    {
        /// <summary>
        /// A fixed id seeded in FBGraph, where the real SDK reads the app id from the project's
        /// Facebook settings.
        /// </summary>
        public static string AppId { get { return FBGraph.appId; } }
        public static string UserId { get { return IsLoggedIn ? FBGraph.me.id : ""; } }
        public static bool IsLoggedIn { get; private set; }
        public static bool IsInitialized { get; private set; }

        internal static void Reset() { IsLoggedIn = false; IsInitialized = false; }

        /// <summary>
        /// onHideUnity is never called here; the real SDK calls it when its dialogs cover or
        /// uncover the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void Login(string scope, FacebookDelegate callback)
        {
            FBResult r;
            if (!IsInitialized) r = Fail("FB.Init has not been called");
            else if (FBGraph.loginUnanswered) return;
            else if (FBGraph.loginFails) r = Fail("Login failed: network error");
            else if (FBGraph.loginCancelled) r = new FBResult(Json(new Dictionary<string, object> { { "is_logged_in", false }, { "cancelled", true } }));
            else
            {
                IsLoggedIn = true;
                if (!FBGraph.loginRefusesPermission)
                    foreach (string p in (scope ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                        if (!FBGraph.permissions.Contains(p)) FBGraph.permissions.Add(p);
                r = new FBResult(Json(new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", FBGraph.me.id }, { "access_token", "token-" + FBGraph.me.id } }));
            }
            if (callback != null) callback(r);
        }

        public static void Logout() { IsLoggedIn = false; }

        public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm form)
        {
            Dictionary<string, string> fields = form != null && form.fields != null ? new Dictionary<string, string>(form.fields) : new Dictionary<string, string>();
            byte[] image = null;
            if (form != null && form.binaryFields != null) foreach (byte[] b in form.binaryFields.Values) { image = b; break; }
            Answer(callback, FBGraph.Api(query, method, fields, image));
        }

        /// <summary>
        /// No dialog is shown, and mediaSource, actionName, actionLink, reference and properties
        /// are ignored; the real SDK passes them to the feed dialog it opens.
        /// </summary>
        public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
            string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
        {
            FBResult r;
            if (!IsLoggedIn) r = Fail("Not logged in");
            else
            {
                FBPost post = FBGraph.AddPost("feed", string.IsNullOrEmpty(toId) ? FBGraph.me.id : toId, new Dictionary<string, string>
                {
                    { "link", link ?? "" }, { "name", linkName ?? "" }, { "caption", linkCaption ?? "" },
                    { "description", linkDescription ?? "" }, { "picture", picture ?? "" }
                }, null);
                r = new FBResult(Json(new Dictionary<string, object> { { "id", post.id } }));
            }
            Answer(callback, r);
        }

        /// <summary>
        /// title is ignored and no dialog opens; the real SDK shows the request dialog with that
        /// title and lets the player pick the recipients.
        /// </summary>
        public static void AppRequest(string message, string[] to, string filters, string[] excludeIds, int? maxRecipients,
            string data, string title, FacebookDelegate callback)
        {
            FBResult r;
            if (!IsLoggedIn) r = Fail("Not logged in");
            else
            {
                // With no 'to', the dialog's choice: every friend the filter allows.
                IEnumerable<string> chosen = to ?? FBGraph.friends
                    .Where(f => filters == "app_non_users" ? !f.installed : filters == "app_users" ? f.installed : true)
                    .Select(f => f.id);
                List<string> ids = chosen.Where(id => excludeIds == null || !excludeIds.Contains(id)).ToList();
                if (maxRecipients.HasValue && ids.Count > maxRecipients.Value) ids = ids.GetRange(0, maxRecipients.Value);
                if (ids.Count == 0) r = new FBResult(Json(new Dictionary<string, object> { { "cancelled", true } }));
                else
                {
                    string rid = FBGraph.NewId();
                    foreach (string id in ids) FBGraph.requests.Add(new FBAppRequest(rid + "_" + id, FBGraph.me.id, FBGraph.me.name, id, data, message));
                    r = new FBResult(Json(new Dictionary<string, object> { { "request", rid }, { "to", ids.Cast<object>().ToList() } }));
                }
            }
            Answer(callback, r);
        }

        static void Answer(FacebookDelegate callback, FBResult r) { if (callback != null) callback(r); }
        internal static FBResult Fail(string error) { return new FBResult(Json(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", error } } } }), error); }
        internal static string Json(object o) { return JsonMapper.ToJson(o); }
    }
}
