/*
 * Fills one row of a Facebook friends score list and wires up its buttons. Initialize reads
 * user_id, value and name from a score dictionary, where a value of -1 means the friend has no
 * score. It then chooses between the one-time new-friend reward panel (New) and the normal row
 * (Item). For a friend with a score, it asks NetworkTime for the current time and then shows
 * Receive when a gift from that friend is waiting and Send when the stored send time is from an
 * earlier day. Per-friend flags and send times are stored through xDataPrefs under keys suffixed
 * with the friend id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FacebookScore : MonoBehaviour
{
    public int RewardNewFriend = 0;

    public GameObject New;
    public GameObject Item;

    public UISprite uiBar;
    public UILabel uiName;
    public UILabel uiRank;
    public UILabel uiScore;
    public UITexture uiImage;
    public GameObject btnInvite;
    public GameObject btnReceive;
    public GameObject btnSend;

    /// <summary>
    /// Friend's user id. It is the key suffix for IsInited and SendDT, so it must be set before
    /// either is read.
    /// </summary>
    string id;

    /// <summary>
    /// Ids whose reward was taken in this run; the list is static, so all rows share it.
    /// </summary>
    static readonly List<string> initedNow = new List<string>();

    DateTime? dt;

    bool IsInited
    {
        get
        {
            // For data version "1.0" the stored flags are not read, so the new-friend reward panel
            // is shown again until it is taken in this run.
            if (string.Equals("1.0", GameController.DataVersion)) return initedNow.Contains(id);

            return xDataPrefs.Get<bool>("Facebook", string.Format("IsInited_{0}", id));
        }
        // Setting the flag records the id both in initedNow and in xDataPrefs, so either read path
        // sees it.
        set { initedNow.Add(id); xDataPrefs.Set("Facebook", string.Format("IsInited_{0}", id), value); }
    }

    DateTime SendDT
    {
        get { return xDataPrefs.Get<DateTime>("Facebook", string.Format("Send_{0}", id)); }
        set { xDataPrefs.Set("Facebook", string.Format("Send_{0}", id), value); }
    }
    
    void Awake()
    {
        New.transform.FindChild("MSG").FindChild("Reward").GetComponent<UILabel>().text = RewardNewFriend.ToString();
    }
    
    void InitButtons()
    {
        // Taking the reward hides the New panel, shows the row, marks the friend so the panel
        // stays hidden, and adds RewardNewFriend to the player's cash.
        UIEventListener.Get(New.transform.FindChild("Button").gameObject).onClick = (go) =>
        {
            go.transform.parent.gameObject.SetActive(false);

            Item.SetActive(true);

            IsInited = true;

            GameController.PlusOrMinusPlayerCash(RewardNewFriend);
        };

        UIEventListener.Get(btnInvite).onClick = (go) =>
        {
            FacebookInitialize.Utils.InviteMyFriend(id);
        };

        UIEventListener.Get(btnReceive).onClick = (go) =>
        {
            FBGift giftOut;
            // Each daily entry in the received gift starts a new mission named after the sender;
            // other gift kinds are ignored. Receive is hidden whether or not receiving succeeded.
            if (FacebookInitialize.Gifting.ReceiveGiftFromMyFriend(id, out giftOut))
            {
                UIMessage.ShowAlert(string.Format(Localization.Get("FB-ReceiveGiftSuccess"), uiName.text));

                foreach (var fbGift in giftOut.data)
                    switch (fbGift.Key)
                    {
                        case FBGifts.daily:
                            MissionManager.NewFacebookMission(giftOut.from_id, giftOut.from_name);
                            break;
                    }
            }

            btnReceive.SetActive(false);
        };

        UIEventListener.Get(btnSend).onClick = (go) =>
        {
            FacebookInitialize.Gifting.SendGiftToMyFriend(id, new Dictionary<FBGifts, int>(){ { FBGifts.daily, 1 } }, () =>
            {
                UIMessage.ShowDropDownMessage(string.Format(Localization.Get("FB-SendGiftSuccess"), uiName.text));

                btnSend.SetActive(false);
                
                // The send time comes from NetworkTime; if no time is returned, SendDT keeps its
                // previous value.
                NetworkTime.Run(delegate(DateTime? datetime)
                {
                    if (datetime.HasValue)
                        SendDT = datetime.Value;
                });
            });
        };
    }

    void HideAllButtons()
    {
        btnReceive.SetActive(false);
        btnSend.SetActive(false);
    }

    public void Initialize(int index, Dictionary<string, object> fbScore)
    {
        HideAllButtons();

        id = fbScore["user_id"].ToString();
        uiImage.mainTexture = FacebookInitialize.Utils.GetFBImage(id);
        // The image is shown only when GetFBImage returned a texture, because Unity's
        // object-to-bool conversion gives false for null.
        uiImage.enabled = uiImage.mainTexture;

        // index is zero-based, so index 0 shows rank 1.
        var rank = index + 1;
        var score = Extension.ToInt32(fbScore["value"]);
        var name = fbScore["name"].ToString();

        uiRank.text = rank.ToString();
        uiScore.text = score == -1 ? string.Empty : score.ToString();
        uiName.text = name;

        // The player's own row gets a highlight sprite and no buttons.
        if (id == FacebookInitialize.UserId)
        {
            uiBar.spriteName = "hy_01_1";
            btnInvite.SetActive(false);
            HideAllButtons();
        }
        else
        {
            bool hasNoScore = score == -1;

            // With a score and the reward not yet taken, only New shows. A friend with no score
            // (-1) shows Item with the Invite button, and the score area is hidden.
            New.SetActive(!hasNoScore && !IsInited);
            Item.SetActive(hasNoScore || IsInited);

            btnInvite.SetActive(hasNoScore);

            if (hasNoScore)
            {
                uiScore.transform.parent.gameObject.SetActive(false);
                HideAllButtons();
            }
            else
                NetworkTime.Run(delegate(DateTime? datetime)
                {
                    if (datetime.HasValue)
                    {
                        // Without a network time, both gift buttons stay hidden.
                        btnReceive.SetActive(FacebookInitialize.Gifting.Bin.Gifts.ContainsKey(id));
                        btnSend.SetActive(NetworkTime.IsNewDay(SendDT));
                    }
                    else
                        HideAllButtons();
                });
        }
        
        // Handlers are attached on every Initialize call. onClick is assigned, not added to, so
        // reusing the row replaces the earlier handlers instead of stacking them.
        InitButtons();
    }
}
