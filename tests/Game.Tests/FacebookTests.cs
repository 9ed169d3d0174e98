using System;
using System.IO;
using System.Linq;
using Facebook;
using UnityEngine;
using Xunit;

public class FacebookTests
{
    /// <summary>
    /// Friend rows sit under this path as Row0, Row1 and so on, in rank order.
    /// </summary>
    const string Grid = "UI/MainMenu/Friends/List/Scroll/Grid/";
    const string Alert = "UI/Messages/Alert/Label";

    /// <summary>
    /// Starts a fresh world and signs in with the Facebook button, returning the save directory for
    /// later restarts.
    /// </summary>
    static string SignIn()
    {
        var dir = World.Start();
        Commands.Click("UI/Login/FBButton");
        return dir;
    }

    /// <summary>Leaves the main menu and comes back, so the friends' list fills again.</summary>
    static void ReopenMenu()
    {
        Commands.Click("UI/MainMenu/SinglePlayer");
        Commands.Click("UI/Map/Back");
    }

    /// <summary>
    /// Returns the FacebookScore component of row i; for a missing row GameObject.Find gives null
    /// and the GetComponent call throws.
    /// </summary>
    static FacebookScore Row(int i)
    {
        return GameObject.Find(Grid + "Row" + i).GetComponent<FacebookScore>();
    }

    static byte[] Picture(string id)
    {
        return File.ReadAllBytes(Path.Combine(Scenes.PicturesDir, id + ".png"));
    }

    /// <summary>Lets the alert a direct call queued show, then closes it.</summary>
    static void Ok()
    {
        Commands.Settle();
        Commands.Click("UI/Messages/Alert/OK");
    }

    [Fact]
    public void TheFacebookButtonSignsInAndTheNextLaunchSignsInByItself()
    {
        var dir = World.Start();
        Assert.Equal("Login", World.ScreenName);
        Commands.Click("UI/Login/FBButton");
        Assert.Equal("MainMenu", World.ScreenName);
        Assert.True(FacebookInitialize.IsLoggedIn);
        // A restart with the same directory goes straight to the main menu, so the login is kept
        // between runs with no errors logged.
        World.Restart(dir);
        Assert.Equal("MainMenu", World.ScreenName);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void ATimeoutOrARefusalShowsItsAlertAndStaysOnTheLoginScreen()
    {
        World.Start();
        FBGraph.loginUnanswered = true;
        Commands.Click("UI/Login/FBButton");
        // With the login left unanswered, 16 seconds pass before the timeout alert is expected.
        Commands.Wait(16);
        Assert.Equal(Localization.Get("FacebookLoginTimeout"), World.Text(Alert));
        Commands.Click("UI/Messages/Alert/OK");
        Assert.Equal("Login", World.ScreenName);

        FBGraph.loginUnanswered = false;
        FBGraph.loginRefusesPermission = true;
        Commands.Click("UI/Login/FBButton");
        Assert.Equal(Localization.Get("FB-Permissions"), World.Text(Alert));
        // After a refusal this test clicks OK twice before expecting the login screen and no
        // login.
        Commands.Click("UI/Messages/Alert/OK");
        Commands.Click("UI/Messages/Alert/OK");
        Assert.Equal("Login", World.ScreenName);
        Assert.False(FacebookInitialize.IsLoggedIn);
    }

    [Fact]
    public void ThreeFailedSignInsInARowTurnFacebookOffButASuccessStartsTheCountAgain()
    {
        World.Start();
        // Two failures followed by a success: the success puts the saved InitFailed count back to
        // 0.
        FBGraph.loginFails = true;
        Commands.Click("UI/Login/FBButton");
        Commands.Click("UI/Login/FBButton");
        FBGraph.loginFails = false;
        Commands.Click("UI/Login/FBButton");
        Assert.Equal("MainMenu", World.ScreenName);
        Assert.Equal(0, xDataPrefs.Get<int>("Facebook", "InitFailed"));

        // In a fresh world, three failures in a row disable Facebook, and after a restart the game
        // stays on the login screen without a login.
        var dir = World.Start();
        FBGraph.loginFails = true;
        for (int i = 0; i < 3; i++)
        {
            Commands.Click("UI/Login/FBButton");
        }
        Assert.False(FacebookInitialize.IsEnabled);
        World.Restart(dir);
        Assert.Equal("Login", World.ScreenName);
        Assert.False(FacebookInitialize.IsLoggedIn);
    }

    [Fact]
    public void TheFriendsListRanksEveryoneHighlightsThePlayerAndPaysANewFriendOnce()
    {
        var dir = SignIn();
        // Rows are read by index: the player is third between Bob and Carol, with a score of 0 and
        // the highlighted bar sprite, while Carol's row has no score box but an invite button.
        var names = Enumerable.Range(0, 4).Select(i => World.Text(Grid + "Row" + i + "/Name")).ToArray();
        Assert.Equal(new[] { "Alice", "Bob", "Player", "Carol" }, names);
        Assert.Equal("1", World.Text(Grid + "Row0/Rank"));
        Assert.Equal("hy_01_1", Row(2).uiBar.spriteName);
        Assert.Equal("0", World.Text(Grid + "Row2/Item/ScoreBox/Score"));
        Assert.Null(GameObject.Find(Grid + "Row3/Item/ScoreBox"));
        // Inviting Carol is expected to send a request to id 100004.
        Commands.Click(Grid + "Row3/Item/Invite");
        Assert.Contains(FBGraph.requests, r => r.toId == "100004");

        // Alice's row is marked New; taking its reward lifts cash from the starting 100 to 200 and
        // shows her score of 1200.
        Assert.NotNull(GameObject.Find(Grid + "Row0/New"));
        Commands.Click(Grid + "Row0/New/Button");
        Assert.Equal(200u, GameController.PlayerCash);
        Assert.Equal("1200", World.Text(Grid + "Row0/Item/ScoreBox/Score"));
        // After reopening the menu the New marker is gone and Alice's picture has been loaded from
        // her id's PNG; neither the marker nor the payment comes back after a restart.
        ReopenMenu();
        Assert.Null(GameObject.Find(Grid + "Row0/New"));
        Assert.Equal(Picture("100002"), ((Texture2D)Row(0).uiImage.mainTexture).imageBytes);
        Assert.True(Row(0).uiImage.enabled);
        World.Restart(dir);
        Assert.Null(GameObject.Find(Grid + "Row0/New"));
        Assert.Equal(200u, GameController.PlayerCash);

        // A save from data version 1.0 offers the reward once more, and only once.
        xDataPrefs.Set("UserDocument", "Version", "1.0");
        // With the save marked as version 1.0, the restart shows New again and one more reward
        // takes cash from 200 to 300; reopening shows no third offer.
        World.Restart(dir);
        Commands.Click(Grid + "Row0/New/Button");
        ReopenMenu();
        Assert.Null(GameObject.Find(Grid + "Row0/New"));
        Assert.Equal(300u, GameController.PlayerCash);
    }

    [Fact]
    public void AReceivedGiftAddsAFriendsMissionAndTheDailyGiftGoesOnceADay()
    {
        var dir = SignIn();
        // Taking both rows' New rewards first brings up their gift items: Alice's row has no
        // Receive button, Bob's has.
        Commands.Click(Grid + "Row0/New/Button");
        Commands.Click(Grid + "Row1/New/Button");
        Assert.Null(GameObject.Find(Grid + "Row0/Item/Receive"));
        // Receiving Bob's gift shows the success alert with his name and sends no request back to
        // 100001, the id that holds the player's graph score.
        Commands.Click(Grid + "Row1/Item/Receive");
        Assert.Equal(string.Format(Localization.Get("FB-ReceiveGiftSuccess"), "Bob"), World.Text(Alert));
        Commands.Click("UI/Messages/Alert/OK");
        Assert.DoesNotContain(FBGraph.requests, r => r.toId == "100001");
        // Exactly one map must hold a single Facebook mission after the gift. Its SpecifyName is
        // 100003, and the map screen shows that friend's picture as the only friend icon.
        var map = ((GameMap[])Enum.GetValues(typeof(GameMap))).Single(m => MissionManager.GetGameMapFacebookMissions(m).Count == 1);
        Assert.Equal("100003", MissionManager.GetGameMapFacebookMissions(map)[0].SpecifyName);
        Commands.Click("UI/MainMenu/SinglePlayer");
        var icon = GameObject.Find("UI/Map/" + map + "/Facebook/Friend0/Icon").GetComponent<UITexture>();
        Assert.Equal(Picture("100003"), ((Texture2D)icon.mainTexture).imageBytes);
        Assert.Null(GameObject.Find("UI/Map/" + map + "/Facebook/Friend1"));
        Commands.Click("UI/Map/Back");

        // The daily gift to Bob goes out as a request with the daily data, and Send stays hidden
        // until the time server reports the next day; with the server unreachable it is hidden
        // again.
        Commands.Click(Grid + "Row1/Item/Send");
        Assert.Contains(FBGraph.requests, r => r.toId == "100003" && r.data == "{\"daily\":1}");
        Assert.Null(GameObject.Find(Grid + "Row1/Item/Send"));
        ReopenMenu();
        Assert.Null(GameObject.Find(Grid + "Row1/Item/Send"));
        TimeServer.offset = TimeSpan.FromDays(1);
        ReopenMenu();
        Assert.NotNull(GameObject.Find(Grid + "Row1/Item/Send"));
        TimeServer.unreachable = true;
        ReopenMenu();
        Assert.Null(GameObject.Find(Grid + "Row1/Item/Send"));

        // After a restart the mission's FacebookName reads Bob, with no errors logged.
        World.Restart(dir);
        Assert.Equal("Bob", MissionManager.GetGameMapFacebookMissions(map)[0].FacebookName);
        Assert.Empty(StandIn.errors);
    }

    [Fact]
    public void TheUtilsScoresFriendsInvitesAndPostsAnswerFromTheGraph()
    {
        SignIn();
        var utils = FacebookInitialize.Utils;
        // The player's graph score follows BestScores upward only, and InitMyScore keeps the
        // higher 900.
        Assert.Equal(0, FBGraph.scores["100001"]);
        PlayerInfo.BestScores = 900;
        PlayerInfo.BestScores = 500;
        Assert.Equal(900, FBGraph.scores["100001"]);
        utils.InitMyScore();
        Assert.Equal(900, FBGraph.scores["100001"]);

        // AllScores lists names with values from highest down; the score added later for id 999 is
        // left out of FriendsScores, which holds only the three known values.
        utils.GetAllScores(null);
        Assert.Equal(new[] { "Alice:1200", "Player:900", "Bob:800" }, utils.AllScores.Select(s => s["name"] + ":" + s["value"]));
        FBGraph.scores["999"] = 5000;
        utils.GetFriendsScores(null);
        Assert.Equal(new object[] { 1200, 900, 800 }, utils.FriendsScores.Select(s => s["value"]));
        // A second call to GetAppUserInMyFriends still returns two entries, so repeating it adds
        // no duplicates.
        utils.GetAppUserInMyFriends();
        Assert.Equal(2, utils.GetAppUserInMyFriends().Count);
        Assert.Equal(Picture("100004"), utils.GetFBImage("100004").imageBytes);

        // Cleared first so the invite's requests can be checked alone: only Carol, 100004, is
        // invited, and DeleteRequest removes that request by its id.
        FBGraph.requests.Clear();
        utils.InviteMyFriends();
        Ok();
        Assert.Equal(new[] { "100004" }, FBGraph.requests.Select(r => r.toId));
        utils.DeleteRequest(FBGraph.requests[0].id);
        Assert.Empty(FBGraph.requests);

        // A second share on the same day still posts a feed but keeps ShareDT unchanged; a day
        // later PostToMyWall posts a photo and sets PostDT past the first share.
        utils.ShareToMyWall();
        Ok();
        var first = utils.ShareDT;
        Assert.NotEqual(default(DateTime), first);
        utils.ShareToMyWall();
        Ok();
        Assert.Equal(first, utils.ShareDT);
        TimeServer.offset = TimeSpan.FromDays(1);
        utils.PostToMyWall(0, new byte[] { 1 });
        Ok();
        Assert.Equal(new[] { "feed", "feed", "photos" }, FBGraph.posts.Select(p => p.kind));
        Assert.True(utils.PostDT > first);
    }

    [Fact]
    public void AFreePlayerGetsNoFriendsButTheMapAndABestScoreStillWork()
    {
        World.Start();
        // Signing in free with a name gives no friend rows, and a best score is kept locally
        // without reaching the graph.
        Commands.Type("UI/Login/NameInput", "Al");
        Commands.Click("UI/Login/FreeButton");
        Assert.Null(GameObject.Find(Grid + "Row0"));
        Commands.Click("UI/MainMenu/SinglePlayer");
        Assert.Equal("Map", World.ScreenName);
        PlayerInfo.BestScores = 300;
        Assert.Equal(300, PlayerInfo.BestScores);
        Assert.False(FBGraph.scores.ContainsKey("100001"));
        Assert.Empty(StandIn.errors);
    }
}
