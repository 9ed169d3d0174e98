using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The friends' leaderboard of the main menu: each time it shows, one FacebookScore row per entry
/// of FacebookUtils.FriendsAndScores, in their order.
/// </summary>
public class FacebookFriendsList : MonoBehaviour
{
    public GameObject rowPrefab;
    public UIGrid grid;

    List<GameObject> rows = new List<GameObject>();

    void OnEnable()
    {
        FacebookInitialize.Utils.GetFriendsAndScores(Fill);
    }

    void Fill()
    {
        foreach (var row in rows)
        {
            row.SetActive(false);
            Destroy(row);
        }
        rows.Clear();
        var list = FacebookInitialize.Utils.FriendsAndScores;
        for (int i = 0; i < list.Count; i++)
        {
            var row = Instantiate(rowPrefab) as GameObject;
            row.name = "Row" + i;
            row.transform.parent = grid.transform;
            row.GetComponent<FacebookScore>().Initialize(i, list[i]);
            rows.Add(row);
        }
        grid.Reposition();
    }

    public void OnInviteButtonClicked()
    {
        FacebookInitialize.Utils.InviteMyFriends();
    }

    public void OnShareButtonClicked()
    {
        FacebookInitialize.Utils.ShareToMyWall();
    }
}
