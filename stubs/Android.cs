// Stand-in for the Android host (ads, billing, language, vibration) behind AndroidJavaClass/AndroidJavaObject, and for the Bugly crash reporter.
// Plain replacement: videos are always watched to the end, the store always answers unpaid, everything else is printed.
using System;
using UnityEngine;

public static class BuglyAgent
{
    public static void ConfigDebugMode(bool enable) { }
    public static void EnableExceptionHandler() { }
}

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName) =>
            fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("activity") : default;

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "getLanguage":
                    // The machine's language setting, such as de_DE.UTF-8, gives "de".
                    string lang = Environment.GetEnvironmentVariable("LANG");
                    if (string.IsNullOrEmpty(lang) || lang == "C" || lang.StartsWith("C.") || lang == "POSIX") lang = "en";
                    return (T)(object)lang.Split('_', '.')[0];
                case "isVideoInstallRewardMode":
                    return (T)(object)false;
                case "showAdReward":
                    Debug.Log("[android] showAdReward " + args[0] + ": video watched");
                    SendToUnity("SDKManager", "M2U_ShowAdRewardComplete", args[0]);
                    break;
                case "buyProduct":
                    Debug.Log("[android] buyProduct " + args[0] + ": not paid");
                    SendToUnity("SDKManager", "M2U_BuyOver", null);
                    break;
                default:
                    Debug.Log("[android] " + methodName + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
                    break;
            }
            return default;
        }

        // As UnitySendMessage: delivered to the named object on the next frame.
        static void SendToUnity(string objectName, string methodName, object arg) =>
            EngineHost.Post(() => GameObject.Find(objectName)?.SendMessage(methodName, arg));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
