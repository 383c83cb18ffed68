/*
 * Bridges the Android store plugin and the InApp store view on the same GameObject. Start asks the
 * Java activity for product info and starts a 40-second timer that reports a timeout unless a
 * product-info reply stops it first. The unity* methods receive results from the Java side by name
 * and forward them with SendMessage to InApp's handlers; purchase results do not touch the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace InAppPlugin
{
    namespace Android
    {
        public class AndroidInApp : MonoBehaviour
        {
            void Start()
            {
                // The coroutine is started by name because StopCoroutine with a string stops only
                // coroutines started that way.
                StartCoroutine("RequestTimer");

                string user_id = string.Empty;
                // Without the global state the activity gets an empty user ID.
                if (SceneLoader.gl != null)
                {
                    user_id = SceneLoader.gl.UserID;
                }
                AndroidManager.curActivity.Call("javaInAppInfo", user_id);
            }

            public void BuyItem(int product_idx)
            {
                AndroidManager.curActivity.Call("javaInAppPurchase", product_idx);
            }

            IEnumerator RequestTimer()
            {
                yield return new WaitForSeconds(40.0f);
                transform.SendMessage("localTimerFired", SendMessageOptions.RequireReceiver);
            }

            public void unityInAppInfo(string price)
            {
                StopCoroutine("RequestTimer");

                transform.SendMessage("updatePrice", price, SendMessageOptions.RequireReceiver);
            }

            public void unityInAppInfoFail()
            {
                StopCoroutine("RequestTimer");

                transform.SendMessage("localFailedInAppInit", SendMessageOptions.RequireReceiver);
            }

            /// <summary>
            /// The data is passed on unparsed; OnPurchased_Android splits it into its three parts.
            /// </summary>
            public void unityInAppPurchase(string data)
            {
                transform.SendMessage("OnPurchased_Android", data, SendMessageOptions.RequireReceiver);
            }

            public void unityInAppPurchaseFail()
            {
                transform.SendMessage("localFailedTransaction", SendMessageOptions.RequireReceiver);
            }
        }
    }
}
