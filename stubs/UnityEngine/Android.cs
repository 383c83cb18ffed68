// Stand-in of the Android device behind Unity's Java bridge (AndroidJavaClass / AndroidJavaObject):
// the current activity answers each java... method the game calls the way the Java side would, by
// a message to the game object that listens for it, delivered on the next frame. The device never
// reports a purchase or the full version as bought; only a test's own call (Device.Bought) may.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class AndroidJNI { public static int AttachCurrentThread() { return 0; } }
    public static class AndroidJNIHelper { public static bool debug; }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string method, params object[] args) { Device.Handle(method, args ?? new object[0]); }
        public T Call<T>(string method, params object[] args) { Device.Handle(method, args ?? new object[0]); return default(T); }
        public T GetStatic<T>(string field)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(field);
            return default(T);
        }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

    /// <summary>The device stand-in: what each java... method answers, and to whom.</summary>
    public static class Device
    {
        public static string DeviceId = "standin-device-0001";
        /// <summary>Whether the store reports the full version as bought; only a test sets it.</summary>
        public static bool Bought;
        public static string Clipboard = "";
        /// <summary>Every call the game made, with its arguments, in order.</summary>
        public static readonly List<string> Calls = new List<string>();
        static readonly List<Action> queue = new List<Action>();
        static bool hooked;

        static void Reply(string component, string method, object arg)
        {
            if (!hooked) { hooked = true; Engine.AfterUpdate += Deliver; }
            queue.Add(() =>
            {
                var target = Engine.AllObjects().Where(g => g.activeInHierarchy)
                    .FirstOrDefault(g => g.components.Any(c => c.GetType().Name == component));
                if (target != null) target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
            });
        }
        static void Deliver()
        {
            var now = queue.ToArray();
            queue.Clear();
            foreach (var a in now) a();
        }

        /// <summary>A fresh device, as at program start: nothing bought, nothing pending.</summary>
        internal static void Reset() { queue.Clear(); Calls.Clear(); Bought = false; Clipboard = ""; }

        internal static void Handle(string method, object[] args)
        {
            Calls.Add(method + "(" + string.Join(", ", args) + ")");
            switch (method)
            {
                case "javaGetDeviceInfo": Reply("FullVerMgr", "DeviceInfo", DeviceId); break;
                case "javaNetworkState":
                    Reply(Convert.ToInt32(args[0]) == 0 ? "FullVerMgr" : "InApp", "NetworkState", "1"); break;
                case "javaCheckFullVerState": Reply("FullVerMgr", "FullVerState", Bought ? "1" : "0"); break;
                case "javaUpgradeFullVer":
                    if (Bought) Reply("FullVerMgr", "PurchasedTransaction", "standin-signed-data` standin-signature` standin-receipt");
                    else Reply("FullVerMgr", "FailedTransaction", null);
                    break;
                case "javaInAppInfo": Reply("AndroidInApp", "unityInAppInfo", "2` $1.99` $4.99"); break;
                case "javaInAppPurchase":
                    if (Bought) Reply("AndroidInApp", "unityInAppPurchase", "standin-signature` standin-signed-data` standin-payload");
                    else Reply("AndroidInApp", "unityInAppPurchaseFail", null);
                    break;
                case "javaSetClipboard": Clipboard = Convert.ToString(args[0]); break;
                case "javaGetClipboard": Reply("ClipboardManager", "unitySetClipboard", Clipboard); break;
            }
        }
    }
}
