/*
 * Saves the player's chosen image index in xDataPrefs, under the "PlayerDetails" group and the key
 * "ImageIdx".
 */
using UnityEngine;

public class PlayerDetails
{
    const string index = "PlayerDetails";
    public static int ImageIdx
    {
        get
        {
            return xDataPrefs.Get<int>(index, "ImageIdx");
        }
        set
        {
            xDataPrefs.Set(index, "ImageIdx", value);
        }
    }
}
