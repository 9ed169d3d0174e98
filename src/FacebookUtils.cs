/*
 * Wraps the Facebook SDK for a Unity game: posting to the player's wall, sending app invites,
 * reading friend lists and leaderboard scores, reporting the player's score, and caching friends'
 * profile pictures on disk. Public methods start a Graph API, FQL or dialog request, and the reply
 * arrives later in a FacebookDelegate. That delegate parses the reply, then fills the public lists
 * or runs the caller's callback. Most methods do nothing unless FacebookInitialize.IsLoggedIn is
 * true. Share, post and invite each hold a busy flag, so a second call is ignored until the first
 * reply arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using LitJson;

public class FacebookUtils
{
    /// <summary>
    /// Set when a share request starts and cleared in its reply callback; while it is set,
    /// ShareToMyWall returns at once.
    /// </summary>
    private bool isSharing;
    /// <summary>
    /// Same guard as isSharing, for PostToMyWall.
    /// </summary>
    private bool isPosting;
    /// <summary>
    /// Shared by InviteMyFriends and InviteMyFriend, so only one invite of either kind can be
    /// pending at a time.
    /// </summary>
    private bool isInviting;
    /// <summary>
    /// Friends who use the app, from the last parsed reply of GetAppUserInMyFriends; each reply
    /// replaces this field with a new list.
    /// </summary>
    List<System.Object> AppUserInMyFriends = new List<System.Object>();
    List<System.Object> AllMyFriends = new List<System.Object>();
    /// <summary>
    /// Filled by the score callbacks. Each entry merges a score row (user_id, value) with that
    /// user's row (uid, name, pic_square).
    /// </summary>
    public List<Dictionary<string, object>> AllScores = new List<Dictionary<string, object>>();
    public List<Dictionary<string, object>> FriendsScores = new List<Dictionary<string, object>>();
    /// <summary>
    /// Holds the player and friends with their scores; users without a score get value -1.
    /// </summary>
    public List<Dictionary<string, object>> FriendsAndScores = new List<Dictionary<string, object>>();

    public FacebookUtils()
    {
        // Starts a fetch only if the player is already logged in when the object is built; with
        // null, nothing is told when FriendsAndScores is filled.
        GetFriendsAndScores(null);
    }

    #region Open by Web

    public void OpenAppWeb()
    {
        // Opens the app's App Center page for FB.AppId in the system browser.
        Application.OpenURL(string.Format("https://www.facebook.com/appcenter/{0}", FB.AppId));
    }

    #endregion

    #region Graph API with multiquery

    /// <summary>
    /// Turns named FQL queries into the JSON object that the fql endpoint takes as a multiquery, so
    /// one request can run queries that refer to each other as #name. For query1 → A and query2 → B
    /// it returns {"query1":"A","query2":"B"}, in the dictionary's enumeration order. Keys and
    /// values are inserted as they are, without escaping.
    /// </summary>
    private string Multiquery(Dictionary<string, string> dict)
    {
        var s = new List<string>();
        foreach (KeyValuePair<string, string> node in dict)
        {
            s.Add(string.Format("\"{0}\":\"{1}\"", node.Key, node.Value));
        }
        // {{ and }} are format escapes that produce the literal outer braces.
        return string.Format("{{{0}}}", string.Join(",", s.ToArray()));
    }

    #endregion

    #region Share to my wall with reward ($)

    /// <summary>
    /// Time of the last share counted for the daily check, kept in xDataPrefs under group Facebook,
    /// key ShareDT.
    /// </summary>
    public DateTime ShareDT {
        get { return xDataPrefs.Get<DateTime>("Facebook", "ShareDT"); }
        set { xDataPrefs.Set("Facebook", "ShareDT", value); }
    }

    /// <summary>
    /// Posts the localized share message and the app link to the player's feed without a dialog. It
    /// needs a login plus a non-empty AppLink and AppLogoUrl. Otherwise, or while a share is
    /// pending, it returns without doing anything.
    /// </summary>
    public void ShareToMyWall(int reward = 0, Action action = null)
    {
        if (isSharing) return;
        if (FacebookInitialize.IsLoggedIn && !string.IsNullOrEmpty(FacebookInitialize.AppLink) && !string.IsNullOrEmpty(FacebookInitialize.AppLogoUrl))
        {
            isSharing = true;
            Debug.Log("ShareToMyWall...");
            FacebookDelegate onCallback = delegate(FBResult result)
            {
                // Cleared before parsing, so a failed or unparsable reply still allows a new
                // share.
                isSharing = false;
                Debug.Log("ShareToMyWall:");
                Dictionary<string, object> fbObj;
                if (result.TryParse(out fbObj))
                {
                    // A reply with an id means the post was created. Any other reply, such as an
                    // error, ends here with no alert and no action.
                    if (fbObj.ContainsKey("id"))
                    {
                        UIMessage.ShowAlert("FB-Share-OK", delegate () {
                            NetworkTime.Run(delegate (DateTime? datetime) {
                                // Network time, not the device clock, is compared with ShareDT, so
                                // ShareDT changes only when NetworkTime.IsNewDay says the last
                                // share was on an earlier day. If no time comes back, nothing is
                                // stored.
                                if (datetime.HasValue && NetworkTime.IsNewDay(ShareDT)) {
                                    ShareDT = datetime.Value;
                                    Debug.LogError("Undefined Facebook Share Reward!!!");
                                }
                            });
                            // action runs right after NetworkTime.Run is started; it does not wait
                            // for the time callback.
                            if (action != null)
                            {
                                action();
                            }
                        }, false);
                    }
                }
            };
            FeedFrictionless(onCallback);
        }
    }

    /// <summary>
    /// Graph API POST to /me/feed with only message and link; the logo URL is not sent on this
    /// path.
    /// </summary>
    private void FeedFrictionless(FacebookDelegate onCallback)
    {
        var query = new Dictionary<string, string>();
        query.Add("message", Localization.Get("FB-Share-Message"));
        query.Add("link", FacebookInitialize.AppLink);
        FBExt.API("/me/feed", HttpMethod.POST, onCallback, query);
    }

    /// <summary>
    /// Dialog form of the share. It passes the link, the localized name, caption and description,
    /// and AppLogoUrl as the picture to FB.Feed, leaving the other optional fields empty.
    /// </summary>
    private void FeedDialog(FacebookDelegate onCallback)
    {
        FB.Feed(string.Empty, FacebookInitialize.AppLink
            , Localization.Get("FB-Share-Name")
            , Localization.Get("FB-Share-Caption")
            , Localization.Get("FB-Share-Description")
            , FacebookInitialize.AppLogoUrl
            , string.Empty
            , string.Empty
            , string.Empty
            , string.Empty
            , null
            , onCallback);
    }

    #endregion

    #region Post to my wall with reward ($)

    /// <summary>
    /// Time of the last photo post counted for the daily check, kept in xDataPrefs under group
    /// Facebook, key PostDT.
    /// </summary>
    public DateTime PostDT {
        get { return xDataPrefs.Get<DateTime>("Facebook", "PostDT"); }
        set { xDataPrefs.Set("Facebook", "PostDT", value); }
    }

    /// <summary>
    /// Uploads bytes as a photo to the player's account, with the share message and the app link as
    /// its text. On success it behaves like ShareToMyWall, but against PostDT and isPosting. It has
    /// the same login, AppLink and AppLogoUrl preconditions.
    /// </summary>
    public void PostToMyWall(int reward = 0, byte[] bytes = null, Action action = null)
    {
        if (isPosting) return;
        if (FacebookInitialize.IsLoggedIn && !string.IsNullOrEmpty(FacebookInitialize.AppLink) && !string.IsNullOrEmpty(FacebookInitialize.AppLogoUrl))
        {
            isPosting = true;
            Debug.Log("PostToMyWall...");
            FacebookDelegate onCallback = delegate(FBResult result)
            {
                isPosting = false;
                Debug.Log("PostToMyWall:");
                Dictionary<string, object> fbObj;
                if (result.TryParse(out fbObj))
                {
                    if (fbObj.ContainsKey("id"))
                    {
                        UIMessage.ShowAlert("FB-Share-OK", delegate () {
                            NetworkTime.Run(delegate (DateTime? datetime) {
                                if (datetime.HasValue && NetworkTime.IsNewDay(PostDT)) {
                                    PostDT = datetime.Value;
                                    Debug.LogError("Undefined Facebook Post Reward!!!");
                                }
                            });
                            if (action != null)
                            {
                                action();
                            }
                        }, false);
                    }
                }
            };
            // A WWWForm carries the binary image field; the message puts the link on its own line
            // below the text.
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("message", Localization.Get("FB-Share-Message") + "\n" + FacebookInitialize.AppLink);
            wwwForm.AddBinaryData("image", bytes);
            // FB.API is called directly with the form, while the other requests here go through
            // FBExt.API with a string dictionary.
            FB.API("/me/photos", HttpMethod.POST, onCallback, wwwForm);
        }
    }

    #endregion

    #region Get data from my friends

    /// <summary>
    /// Starts an FQL request and returns the current cached list at once. The reply clears that
    /// list and assigns a new one to the field. A list returned earlier therefore ends up empty,
    /// and a later call is needed to get the fetched rows. force skips the login check; without a
    /// login or force it returns a new empty list.
    /// </summary>
    public List<System.Object> GetAppUserInMyFriends(bool force = false)
    {
        if (FacebookInitialize.IsLoggedIn || force)
        {
            Debug.Log("GetAppUserInMyFriends...");
            FacebookDelegate onCallback = delegate(FBResult result)
            {
                Debug.Log("GetAppUserInMyFriends:");
                Dictionary<string, object> fbObj;
                if (result.TryParse(out fbObj))
                {
                    AppUserInMyFriends.Clear();
                    AppUserInMyFriends = fbObj["data"].ToFBList();
                    Debug.Log("The latest count of AppUserInMyFriends is " + AppUserInMyFriends.Count);
                }
            };
            var query = new Dictionary<string, string>();
            // is_app_user = 1 keeps only friends who have installed the app; each row carries uid,
            // name and pic_square.
            query.Add("q", "SELECT uid, name, pic_square FROM user WHERE uid IN (SELECT uid2 FROM friend WHERE uid1 = me()) AND is_app_user = 1");
            FBExt.API("/fql", HttpMethod.GET, onCallback, query);
            return AppUserInMyFriends;
        }
        return new List<System.Object>();
    }

    /// <summary>
    /// Same pattern as GetAppUserInMyFriends, without the app-user filter. Each parsed reply also
    /// starts downloading the friends' pictures.
    /// </summary>
    public List<System.Object> GetAllMyFriends(bool force = false)
    {
        if (FacebookInitialize.IsLoggedIn || force)
        {
            Debug.Log("GetAllMyFriends...");
            FacebookDelegate onCallback = delegate(FBResult result)
            {
                Debug.Log("GetAllMyFriends:");
                Dictionary<string, object> fbObj;
                if (result.TryParse(out fbObj))
                {
                    AllMyFriends.Clear();
                    AllMyFriends= fbObj["data"].ToFBList();
                    Debug.Log("The latest count of AllMyFriends is " + AllMyFriends.Count);
                    // Runs only after the new list is assigned, so pictures are fetched for the
                    // friends in this reply.
                    GetAllMyFriendsFBImage();
                }
            };
            var query = new Dictionary<string, string>();
            query.Add("q", "SELECT uid, name, pic_square FROM user WHERE uid IN (SELECT uid2 FROM friend WHERE uid1 = me())");
            FBExt.API("/fql", HttpMethod.GET, onCallback, query);
            return AllMyFriends;
        }
        return new List<System.Object>();
    }

    /// <summary>
    /// Opens the app request dialog, filtered to friends who do not use the app yet.
    /// </summary>
    public void InviteMyFriends()
    {
        if (isInviting) return;
        if (FacebookInitialize.IsLoggedIn)
        {
            isInviting = true;
            Debug.Log("InviteMyFriends...");
            FacebookDelegate onCallback = delegate(FBResult result)
            {
                isInviting = false;
                Debug.Log("InviteMyFriends:");
                Dictionary<string, object> fbObj;
                if (result.TryParse(out fbObj))
                {
                    // A cancelled key means the dialog was dismissed; request together with to
                    // means requests were sent. A reply with neither is ignored.
                    if (fbObj.ContainsKey("cancelled"))
                    {
                        Debug.Log("Invited friends cancelled.");
                    }
                    else if (fbObj.ContainsKey("request") && fbObj.ContainsKey("to"))
                    {
                        List<System.Object> to = fbObj["to"].ToFBList();
                        Debug.Log(string.Format("Invited {0} friends.", to.Count));
                        UIMessage.ShowAlert("FB-Invite-OK", null, false);
                    }
                }
            };
            FB.AppRequest(Localization.Get("FB-Invite-Message"), null, "app_non_users", null, null, string.Empty, Localization.Get("FB-Invite-Title"), onCallback);
        }
    }

    /// <summary>
    /// Opens the request dialog addressed to the single given uid.
    /// </summary>
    public void InviteMyFriend(string uid)
    {
        if (isInviting) return;
        if (FacebookInitialize.IsLoggedIn)
        {
            isInviting = true;
            Debug.Log("InviteMyFriend...");
            string[] to = { uid };
            string title = Localization.Get("FB-Invite-Title");
            FacebookDelegate onCallback = delegate(FBResult result)
            {
                isInviting = false;
                Debug.Log("InviteMyFriend:");
                Dictionary<string, object> fbObj;
                if (result.TryParse(out fbObj))
                {
                    if (fbObj.ContainsKey("cancelled"))
                    {
                        Debug.Log(string.Format("Invited friend [uid:{0}] cancelled.", uid));
                    }
                    else if (fbObj.ContainsKey("request") && fbObj.ContainsKey("to"))
                    {
                        List<System.Object> objTo = fbObj["to"].ToFBList();
                        // Logs the first recipient listed in the reply.
                        Debug.Log(string.Format("Invited friend [uid:{0}] succeed.", objTo[0].ToString()));
                        UIMessage.ShowAlert("FB-Invite-OK", null, false);
                    }
                }
            };
            FB.AppRequest(Localization.Get("FB-Invite-Message"), to, "app_non_users", null, null, string.Empty, title, onCallback);
        }
    }

    #endregion

    #region Action of the scores

    /// <summary>
    /// Runs an FQL query or multiquery and passes the parsed reply object to onComplete. If the
    /// reply does not parse, onComplete is never called.
    /// </summary>
    private void FQL(string multiquery, Action<Dictionary<string, object>> onComplete)
    {
        FacebookDelegate onCallback = delegate(FBResult result)
        {
            Debug.Log("FQL:");
            Dictionary<string, object> fbObj;
            if (result.TryParse(out fbObj))
            {
                if (onComplete != null)
                {
                    onComplete(fbObj);
                }
            }
        };
        var query = new Dictionary<string, string>();
        query.Add("q", multiquery);
        FBExt.API("/fql", HttpMethod.GET, onCallback, query);
    }

    /// <summary>
    /// Merges each row of query1 with the row of query2 whose uid is its user_id, in query1's order.
    /// A score whose user query2 did not return is left out, so 5 scores and 4 users give 4 entries.
    /// The two queries must return different column names, because Add throws on a duplicate key.
    /// </summary>
    private void AnalyzeScores(List<Dictionary<string, object>> scores, string multiquery, Action onComplete)
    {
        FQL(multiquery, delegate (Dictionary<string, object> response)
        {
            Debug.Log("AnalyzeScores:");
            // A multiquery reply's data holds one object per query, with its rows in
            // fql_result_set. data[0] is read as the score rows and data[1] as the user rows.
            List<System.Object> data = response["data"].ToFBList();
            List<System.Object> scoreRows = data[0].ToFBDict()["fql_result_set"].ToFBList();
            List<System.Object> userRows = data[1].ToFBDict()["fql_result_set"].ToFBList();
            // The target list is cleared only once a reply has arrived, so it keeps its old
            // entries until then.
            scores.Clear();
            for (int i = 0; i < scoreRows.Count; i++)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> node in scoreRows[i].ToFBDict()) entry.Add(node.Key, node.Value);
                // Both ids are compared as text via ToString.
                System.Object user = userRows.Find(o => o.ToFBDict()["uid"].ToString() == entry["user_id"].ToString());
                if (user == null) continue;
                foreach (KeyValuePair<string, object> node in user.ToFBDict()) entry.Add(node.Key, node.Value);
                scores.Add(entry);
            }
            Debug.Log("The count of Scores is " + scores.Count);
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// Fills AllScores with every player of the app, highest value first; query2 looks up only the
    /// users that query1 returned.
    /// </summary>
    public void GetAllScores(Action onComplete)
    {
        if (FacebookInitialize.IsLoggedIn)
        {
            Debug.Log("GetAllScores...");
            Dictionary<string, string> queries = new Dictionary<string, string>();
            queries.Add("query1", "SELECT user_id, value FROM score WHERE app_id = app() ORDER BY value DESC");
            queries.Add("query2", "SELECT uid, name, pic_square FROM user WHERE uid IN (SELECT user_id FROM #query1)");
            string multiquery = Multiquery(queries);
            AnalyzeScores(AllScores, multiquery, onComplete);
        }
    }

    /// <summary>
    /// Same as GetAllScores, but limited to the player and the player's friends, into
    /// FriendsScores.
    /// </summary>
    public void GetFriendsScores(Action onComplete)
    {
        if (FacebookInitialize.IsLoggedIn)
        {
            Debug.Log("GetFriendsScores...");
            Dictionary<string, string> queries = new Dictionary<string, string>();
            queries.Add("query1", "SELECT user_id, value FROM score WHERE (user_id IN (SELECT uid2 FROM friend WHERE uid1 = me()) OR user_id = me()) AND app_id = app() ORDER BY value DESC");
            queries.Add("query2", "SELECT uid, name, pic_square FROM user WHERE uid IN (SELECT user_id FROM #query1)");
            string multiquery = Multiquery(queries);
            AnalyzeScores(FriendsScores, multiquery, onComplete);
        }
    }

    /// <summary>
    /// Builds FriendsAndScores with the player and every friend, whether or not they have a score.
    /// </summary>
    public void GetFriendsAndScores(Action onComplete)
    {
        if (FacebookInitialize.IsLoggedIn)
        {
            Debug.Log("GetFriendsAndScores...");
            Dictionary<string, string> queries = new Dictionary<string, string>();
            // Here query1 returns users ordered by uid, and query2 returns their scores, highest
            // first.
            queries.Add("query1", "SELECT uid, name, pic_square FROM user WHERE uid IN (SELECT uid2 FROM friend WHERE uid1 = me()) OR uid = me() ORDER BY uid");
            queries.Add("query2", "SELECT user_id, value FROM score WHERE user_id IN (SELECT uid FROM #query1) AND app_id = app() ORDER BY value DESC");
            string multiquery = Multiquery(queries);
            FQL(multiquery, delegate (Dictionary<string, object> response)
            {
                Debug.Log("GetFriendsAndScores:");
                List<System.Object> data = response["data"].ToFBList();
                // Because query1 returns users here, data[0] holds user rows and data[1] score
                // rows, the reverse of AnalyzeScores.
                List<System.Object> userRows = data[0].ToFBDict()["fql_result_set"].ToFBList();
                List<System.Object> scoreRows = data[1].ToFBDict()["fql_result_set"].ToFBList();
                FriendsAndScores.Clear();
                // infoDict finds a user row by uid. uids starts as every user in uid order and
                // loses each user who has a score, so it ends holding the users without one.
                Dictionary<string, Dictionary<string, object>> infoDict = new Dictionary<string, Dictionary<string, object>>();
                List<string> uids = new List<string>();
                for (int i = 0; i < userRows.Count; i++)
                {
                    Dictionary<string, object> infoObj = userRows[i].ToFBDict();
                    string uid = infoObj["uid"].ToString();
                    // A uid returned twice would make Add throw.
                    infoDict.Add(uid, infoObj);
                    uids.Add(uid);
                }
                for (int i = 0; i < scoreRows.Count; i++)
                {
                    Dictionary<string, object> itemObj = new Dictionary<string, object>();
                    Dictionary<string, object> scoreObj = scoreRows[i].ToFBDict();
                    foreach (KeyValuePair<string, object> node in scoreObj) itemObj.Add(node.Key, node.Value);
                    string uid = scoreObj["user_id"].ToString();
                    // query2 only returns scores of users in query1, so this lookup finds a row.
                    foreach (KeyValuePair<string, object> node in infoDict[uid]) itemObj.Add(node.Key, node.Value);
                    uids.Remove(uid);
                    FriendsAndScores.Add(itemObj);
                }
                // Example: users A, B and C, with scores C=50 and A=20, give C(50), A(20), then B
                // with value -1. Scored users come first in score order; the rest follow in uid
                // order.
                foreach (string uid in uids)
                {
                    Dictionary<string, object> itemObj = new Dictionary<string, object>();
                    itemObj.Add("user_id", uid);
                    itemObj.Add("value", -1);
                    foreach (KeyValuePair<string, object> node in infoDict[uid]) itemObj.Add(node.Key, node.Value);
                    FriendsAndScores.Add(itemObj);
                }
                Debug.Log("The count of FriendsAndScores is " + FriendsAndScores.Count);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
    }

    /// <summary>
    /// Reads the player's score. If the reply's data list is empty, it reports a score of 0 so the
    /// player has an entry. A reply that does not parse, or that already holds data, changes
    /// nothing. force skips the login check.
    /// </summary>
    public void InitMyScore(bool force = false)
    {
        if (FacebookInitialize.IsLoggedIn || force)
        {
            Debug.Log("InitMyScore...");
            FBExt.API("/me/score", HttpMethod.GET, delegate (FBResult result) {
                Dictionary<string, object> fbObj;
                if (result.TryParse(out fbObj))
                {
                    Debug.Log("InitMyScore:");
                    List<System.Object> data = fbObj["data"].ToFBList();
                    if (data.Count == 0)
                    {
                        reportScore(0, delegate (bool success) {
                            Debug.Log(string.Format("Init Score to FB: {0}", success));
                        });
                    }
                }
            }, null);
        }
    }

    /// <summary>
    /// Reports only when logged in; otherwise callback is never called.
    /// </summary>
    public void ReportScore(float score, Action<bool> callback)
    {
        if (FacebookInitialize.IsLoggedIn)
        {
            reportScore(score, callback);
        }
    }

    /// <summary>
    /// Posts the score to /me/scores. callback receives the boolean the reply parses to, and is not
    /// called when TryParse fails.
    /// </summary>
    private void reportScore(float score, Action<bool> callback = null)
    {
        Debug.Log("ReportScore...");
        FacebookDelegate onCallback = delegate (FBResult result)
        {
            Debug.Log("ReportScore:");
            bool success;
            if (result.TryParse(out success))
            {
                if (callback != null)
                {
                    callback(success);
                }
            }
        };
        var query = new Dictionary<string, string>();
        // The score is sent as invariant text, with "." as decimal separator whatever the locale.
        query.Add("score", score.ToString(System.Globalization.CultureInfo.InvariantCulture));
        FBExt.API("/me/scores", HttpMethod.POST, onCallback, query);
    }

    /// <summary>
    /// Sends a Graph API DELETE for the object with the given id; the parsed reply is not used
    /// beyond the log line.
    /// </summary>
    public void DeleteRequest(string id)
    {
        if (FacebookInitialize.IsLoggedIn)
        {
            Debug.Log("DeleteRequest...");
            FacebookDelegate onCallback = delegate(FBResult result)
            {
                Debug.Log("DeleteRequest:");
                Dictionary<string, object> fbObj;
                if (result.TryParse(out fbObj))
                {
                }
            };
            FBExt.API("/" + id, HttpMethod.DELETE, onCallback, null);
        }
    }

    /// <summary>
    /// For each cached friend, downloads pic_square and saves it to disk under the friend's uid.
    /// </summary>
    private void GetAllMyFriendsFBImage()
    {
        AllMyFriends.ForEach(delegate (System.Object obj) {
            Dictionary<string, object> fbObj = obj.ToFBDict();
            // uid and name are read into locals, so each completion closure logs and saves for its
            // own friend.
            string uid = fbObj["uid"].ToString();
            string name = fbObj["name"].ToString();
            string url = fbObj["pic_square"].ToString();
            InitCoroutine.FetchAndShowRemoteImage(url, (Texture2D texture) => {
                Debug.Log(string.Format("[uid:{0}][name:{1}] FBImage is OK", uid, name));
                SaveFBImage(uid, texture);
            });
        });
    }

    /// <summary>
    /// For example, id 123 gives &lt;persistentDataPath&gt;/TEMP/FB_123.jpg.
    /// </summary>
    private string ImageFilePath(string id)
    {
        return string.Format("{0}/TEMP/FB_{1}.jpg", Application.persistentDataPath, id);
    }

    /// <summary>
    /// Builds the TEMP folder from the directory part of any image path, since the id "temp"
    /// matters only for that part; CreateDirectory does nothing if the folder exists. The texture
    /// is written PNG-encoded into the .jpg-named file.
    /// </summary>
    public void SaveFBImage(string uid, Texture2D texture)
    {
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(ImageFilePath("temp")));
        System.IO.File.WriteAllBytes(ImageFilePath(uid), texture.EncodeToPNG());
    }

    /// <summary>
    /// Returns a texture loaded from the saved file, or logs and returns null if no file exists.
    /// LoadImage resizes the 1x1 texture to the decoded image and accepts PNG or JPG data.
    /// </summary>
    public Texture2D GetFBImage(string id)
    {
        if (System.IO.File.Exists(ImageFilePath(id)))
        {
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(System.IO.File.ReadAllBytes(ImageFilePath(id)));
            return texture;
        }
        Debug.Log(string.Format("No FBImage for [uid:{0}] {1}", id, ImageFilePath(id)));
        return null;
    }

    #endregion
}
