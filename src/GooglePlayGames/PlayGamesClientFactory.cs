#if UNITY_ANDROID && !UNITY_EDITOR
using GooglePlayGames.Android;
#endif
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal class PlayGamesClientFactory
    {
        internal static IPlayGamesClient GetPlatformPlayGamesClient()
        {
            if (Application.isEditor)
            {
                return new DummyClient();
            }
            else
            {
#if UNITY_ANDROID && !UNITY_EDITOR
                return new AndroidClient();
#else
                return new DummyClient();
#endif
            }
        }
    }
}
