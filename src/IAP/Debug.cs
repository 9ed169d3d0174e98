/*
 * Wraps Unity's logging so every IAP log, warning and error is prefixed with the [IAP] tag.
 */
namespace IAP
{
    public class Debug
    {
        const string TAG = "[IAP]";
        public static void Log(object message)
        {
            // Tag and message are joined with no separator, so Log("x") prints "[IAP]x".
            UnityEngine.Debug.Log(string.Format("{0}{1}", TAG, message));
        }
        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(string.Format("{0}{1}", TAG, message));
        }
        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(string.Format("{0}{1}", TAG, message));
        }
    }
}
