// Stand-in for Unity's Android bridge and the game's Android activity with its ad SDK: not Android
// code. The activity logs each call; InitInterAD answers onAdReady and ShowInterAD answers onAdShow then
// onAdClose, sent to the object named "SDKManager" as the Android side's UnitySendMessage does.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public void Call(string method, params object[] args)
        {
            Debug.Log("activity." + method);
            if (method == "InitInterAD") UnitySendMessage("onAdReady");
            if (method == "ShowInterAD")
            {
                UnitySendMessage("onAdShow");
                UnitySendMessage("onAdClose");
            }
        }

        static void UnitySendMessage(string method) => GameObject.Find("SDKManager")?.SendMessage(method, "");

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        /// <summary>currentActivity: the activity stand-in.</summary>
        public T GetStatic<T>(string field) where T : AndroidJavaObject, new() => new T();
    }
}
