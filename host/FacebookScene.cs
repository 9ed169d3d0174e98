// The Facebook parts of the scenes: the friends' list of the main menu with its row prefab, the
// friends' icons on the map buttons, and the social graph the stand-in answers from.
using System;
using System.IO;
using Facebook;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The folder of the graph's pictures (1x1 PNGs, each ending with its user's id).</summary>
    public static readonly string PicturesDir = Path.Combine(Path.GetTempPath(), "zombie-defence-facebook");

    static void RegisterFacebook()
    {
        FBGraph.Reset();
        FBGraph.AddFriend("100002", "Alice", true, Picture("100002"));
        FBGraph.AddFriend("100003", "Bob", true, Picture("100003"));
        FBGraph.AddFriend("100004", "Carol", false, Picture("100004"));
        // Only the first two friends get scores. The third friend is added with false and has no
        // entry in the scores map.
        FBGraph.scores["100002"] = 1200;
        FBGraph.scores["100003"] = 800;
        // One pending request to this player from the second friend. It carries a small JSON
        // object as its data and a message text.
        FBGraph.AddRequestToMe("100003", "Bob", "{\"daily\":1}", "A gift for you!");
        // The row prefab is registered as a factory. BuildFriends loads it by this same path, so
        // the two strings must stay equal.
        StandIn.AddPrefab("UI/Facebook/FacebookScore", FacebookScorePrefab);
    }

    /// <summary>
    /// Writes a fixed PNG to PicturesDir under the name &lt;id&gt;.png and returns it as a file
    /// URI, the form the graph's picture field takes. The id's ASCII bytes are appended after the
    /// image data, so each friend's file has different content and ends with its id.
    /// </summary>
    static string Picture(string id)
    {
        // CreateDirectory does nothing when the folder already exists, so it can run for every
        // picture.
        Directory.CreateDirectory(PicturesDir);
        var file = Path.Combine(PicturesDir, id + ".png");
        var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        var tail = System.Text.Encoding.ASCII.GetBytes(id);
        var bytes = new byte[png.Length + tail.Length];
        png.CopyTo(bytes, 0);
        tail.CopyTo(bytes, png.Length);
        File.WriteAllBytes(file, bytes);
        return new Uri(file).AbsoluteUri;
    }

    /// <summary>
    /// Builds the friend row that the list fills once per friend. The row has two parts under its
    /// bar, rank, name and picture: New, a new-friend message with a reward label and an OK button;
    /// and Item, the score box with invite, receive and send buttons.
    /// </summary>
    static GameObject FacebookScorePrefab()
    {
        var score = new GameObject("FacebookScore").AddComponent<FacebookScore>();
        var go = score.gameObject;
        score.RewardNewFriend = 100;
        score.uiBar = Kit.Sprite("Bar", go, "hy_01_0");
        score.uiRank = Kit.Label("Rank", go);
        score.uiName = Kit.Label("Name", go);
        score.uiImage = Kit.Add<UITexture>("Picture", go);
        score.New = Kit.Go("New", go);
        var msg = Kit.Go("MSG", score.New);
        Kit.Label("Label", msg, "fb-new-friend");
        Kit.Label("Reward", msg);
        Kit.Button("Button", score.New, null, "fb-new-friend-ok");
        // New starts inactive, so a freshly built row shows the Item part and not the new-friend
        // message.
        score.New.SetActive(false);
        score.Item = Kit.Go("Item", go);
        score.uiScore = Kit.Label("Score", Kit.Go("ScoreBox", score.Item));
        score.btnInvite = Kit.Button("Invite", score.Item);
        score.btnReceive = Kit.Button("Receive", score.Item);
        score.btnSend = Kit.Button("Send", score.Item);
        return go;
    }

    /// <summary>
    /// Adds the friends' list to the main menu. It is a grid inside a scroll view inside a panel,
    /// and its rows come from the prefab registered in RegisterFacebook.
    /// </summary>
    static void BuildFriends(GameObject screen)
    {
        var friends = Kit.Go("Friends", screen);
        var list = friends.AddComponent<FacebookFriendsList>();
        // This load runs when the main menu is built, which is after Register has called
        // RegisterFacebook.
        list.rowPrefab = Resources.Load<GameObject>("UI/Facebook/FacebookScore");
        list.grid = Kit.Add<UIGrid>("Grid", Kit.Add<UIScrollView>("Scroll", Kit.Panel("List", friends)).gameObject);
        list.grid.arrangement = UIGrid.Arrangement.Vertical;
        // Rows stack vertically 100 units apart, so the third row sits 200 units below the first.
        list.grid.cellHeight = 100f;
        Kit.Button("Invite", friends, list.OnInviteButtonClicked);
        Kit.Button("Share", friends, list.OnShareButtonClicked);
    }

    /// <summary>
    /// Each map button gets two friend icon slots, Friend0 and Friend1, plus a More label with the
    /// fb-more-friends text.
    /// </summary>
    static void BuildMapFacebook(GameObject mapButton)
    {
        var mission = Kit.Add<UIFacebookMapMission>("Facebook", mapButton);
        mission.facebookIcon = new UITexture[] { Kit.Add<UITexture>("Icon", Kit.Go("Friend0", mission.gameObject)), Kit.Add<UITexture>("Icon", Kit.Go("Friend1", mission.gameObject)) };
        mission.more = Kit.Label("More", mission.gameObject, "fb-more-friends");
    }
}
