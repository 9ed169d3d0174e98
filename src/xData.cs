using UnityEngine;

/// <summary>
/// Writes every xDataPrefs index when the application pauses or quits.
/// </summary>
public class xData : MonoBehaviour
{
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            xDataPrefs.SaveAll();
        }
    }

    void OnApplicationQuit()
    {
        xDataPrefs.SaveAll();
    }
}
