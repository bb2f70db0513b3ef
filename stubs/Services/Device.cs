// Stand-in for the device services the game calls (RemoteNotification push, BMCommon.Share feedback, NativeInterface quit,
// Platform start-up); plain replacement: each logs what it was asked.
using UnityEngine;

namespace PriveLio
{
    public static class RemoteNotification
    {
        public static void SetRemote(bool enable)
        {
            Debug.Log("RemoteNotification.SetRemote " + enable);
        }
    }

    public static class NativeInterface
    {
        public static void ApplicationQuit()
        {
            Debug.Log("NativeInterface.ApplicationQuit");
            Application.Quit();
        }
    }

    public static class Platform
    {
        public static void Init()
        {
            Debug.Log("Platform.Init");
        }
    }
}

namespace BMCommon
{
    public static class Share
    {
        public static void SendFeedback()
        {
            Debug.Log("Share.SendFeedback");
        }
    }
}
