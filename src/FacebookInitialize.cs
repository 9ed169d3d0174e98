using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook;

/// <summary>
/// Persistent entry point of the Facebook features: runs FacebookLogin. Utils is always there (its
/// calls check the sign-in); a sign-in renews it, inits the score, saves the friends' pictures
/// and gives Gifting.
/// </summary>
public class FacebookInitialize : MonoBehaviour
{
    public FacebookLogin Login;
    public string appLink;
    public string appLogoUrl;

    public static FacebookInitialize Singleton { get; private set; }

    /// <summary>null while a sign-in runs; its result once it ended.</summary>
    public static bool? isInited { get; set; }

    public static bool permissible { get; set; }

    public static bool IsEnabled
    {
        get { return xDataPrefs.Get<bool>("Facebook", "IsEnabled", false); }
        set { xDataPrefs.Set("Facebook", "IsEnabled", value); }
    }

    /// <summary>Signed in with the permissions checked: the last sign-in ended well.</summary>
    public static bool IsLoggedIn { get { return isInited == true && FB.IsLoggedIn; } }

    public static string UserId { get { return FB.UserId; } }

    public static string AppLink { get { return Singleton.appLink; } }

    public static string AppLogoUrl { get { return Singleton.appLogoUrl; } }

    public static FacebookUtils Utils { get; private set; }

    public static FacebookGifting Gifting { get; private set; }

    static Action onDone;

    void Awake()
    {
        // The start scene is loaded again after each game: only the first one stays.
        if (Singleton != null)
        {
            Destroy(gameObject);
            return;
        }
        Singleton = this;
        DontDestroyOnLoad(gameObject);
        Utils = new FacebookUtils();
    }

    /// <summary>Runs the sign-in and calls onDone when it ends.</summary>
    public static void Initialize(Action done)
    {
        onDone = done;
        Singleton.Login.Initialize();
    }

    /// <summary>The player chose Facebook: signs in unless already signed in.</summary>
    public static void Enjoy(Action done)
    {
        if (IsLoggedIn)
        {
            done();
        }
        else
        {
            IsEnabled = true;
            Initialize(done);
        }
    }

    public void OnLoggedIn(bool ok)
    {
        isInited = ok;
        UIMessage.HideProgressing();
        if (ok)
        {
            Utils = new FacebookUtils();
            Utils.InitMyScore();
            Utils.GetAllMyFriends();
            Gifting = new FacebookGifting();
        }
        var done = onDone;
        onDone = null;
        if (done != null)
        {
            done();
        }
    }
}

public enum FBGifts { daily }

/// <summary>A gift a friend sent with an app request.</summary>
public class FBGift
{
    public string request_id;
    public string from_id;
    public string from_name;
    public Dictionary<FBGifts, int> data = new Dictionary<FBGifts, int>();
}

/// <summary>
/// Gifts between friends, carried by app requests: Bin holds the received ones by sender id.
/// </summary>
public class FacebookGifting
{
    public class GiftBin
    {
        public Dictionary<string, FBGift> Gifts = new Dictionary<string, FBGift>();
    }

    public GiftBin Bin { get; private set; }

    public FacebookGifting()
    {
        Bin = new GiftBin();
        FBExt.API("/me/apprequests", HttpMethod.GET, OnRequests, null);
    }

    void OnRequests(FBResult result)
    {
        Dictionary<string, object> json;
        if (!result.TryParse(out json) || !json.ContainsKey("data"))
        {
            return;
        }
        foreach (var entry in json["data"].ToFBList())
        {
            var request = entry.ToFBDict();
            var gifts = request.ContainsKey("data") ? LitJson.JsonMapper.ToObject<Dictionary<string, int>>(request["data"].ToString()) : null;
            if (gifts == null || !request.ContainsKey("from"))
            {
                continue;
            }
            var from = request["from"].ToFBDict();
            var gift = new FBGift { request_id = request["id"].ToString(), from_id = from["id"].ToString(), from_name = from["name"].ToString() };
            foreach (var pair in gifts)
            {
                gift.data[(FBGifts)Enum.Parse(typeof(FBGifts), pair.Key)] = pair.Value;
            }
            Bin.Gifts[gift.from_id] = gift;
        }
    }

    /// <summary>Takes the gift out of the bin and deletes its request.</summary>
    public bool ReceiveGiftFromMyFriend(string friendId, out FBGift gift)
    {
        if (!Bin.Gifts.TryGetValue(friendId, out gift))
        {
            return false;
        }
        Bin.Gifts.Remove(friendId);
        FBExt.API("/" + gift.request_id, HttpMethod.DELETE, null, null);
        return true;
    }

    public void SendGiftToMyFriend(string friendId, Dictionary<FBGifts, int> gifts, Action onSent)
    {
        var data = new Dictionary<string, int>();
        foreach (var pair in gifts)
        {
            data[pair.Key.ToString()] = pair.Value;
        }
        FB.AppRequest(Localization.Get("FB-Gift-Message"), new string[] { friendId }, null, null, null, LitJson.JsonMapper.ToJson(data), Localization.Get("FB-Gift-Title"), result =>
        {
            if (result.TryParse() && onSent != null)
            {
                onSent();
            }
        });
    }
}
