/*
 * Bridges native iOS store functions and the InApp store view. The three extern functions are
 * linked into the app binary ("__Internal"). GetInstance attaches this component to the GameObject
 * named "InAppVC", so its SendMessage calls reach InApp's handlers. The methods called from the
 * native side forward prices, timeouts and purchase results to the matching InApp methods; restore
 * results are only logged.
 */
using UnityEngine;

namespace InAppPlugin
{
    namespace iOS
    {
        public class iOSInApp : MonoBehaviour
        {
            [System.Runtime.InteropServices.DllImport("__Internal")]
            private static extern void iOSInAppInit(int _free_version);

            [System.Runtime.InteropServices.DllImport("__Internal")]
            private static extern void iOSBuyItem(int product_idx);

            [System.Runtime.InteropServices.DllImport("__Internal")]
            private static extern void iOSRestoreCompletedTransactions();

            private static iOSInApp _instance;

            /// <summary>
            /// The component is created lazily and cached. Unity's overloaded null check also
            /// treats a destroyed component as null, so a new one is attached when the store view
            /// is recreated. It returns null when no "InAppVC" object exists.
            /// </summary>
            public static iOSInApp GetInstance()
            {
                if (_instance == null)
                {
                    GameObject obj = GameObject.Find("InAppVC");
                    if (obj != null)
                    {
                        _instance = obj.AddComponent<iOSInApp>();
                    }
                    else
                    {
                        Debug.Log("obj null");
                    }
                }

                return _instance;
            }

            public void InAppInit()
            {
                iOSInAppInit(1);
            }

            public void FailedInAppInit()
            {
                transform.SendMessage("localFailedInAppInit", SendMessageOptions.RequireReceiver);
            }

            public void BuyItem(int product_idx)
            {
                iOSBuyItem(product_idx);
            }

            public void RestoreCompletedTransactions()
            {
                iOSRestoreCompletedTransactions();
            }

            public void ResultRestoreItem(string strRestoreItemId)
            {
                Debug.Log("ResultRestoreItem " + strRestoreItemId);
            }

            public void TimerFired()
            {
                transform.SendMessage("localTimerFired", SendMessageOptions.RequireReceiver);
            }

            public void ProductsRequest(string price)
            {
                transform.SendMessage("updatePrice", price, SendMessageOptions.RequireReceiver);
            }

            /// <summary>
            /// The receipt goes to InApp.OnPurchased, which stores it and starts the
            /// attempt-recording step.
            /// </summary>
            public void PurchasedTransaction(string jsonReceipt)
            {
                Debug.Log("PurchasedTransaction");
                transform.SendMessage("OnPurchased", jsonReceipt, SendMessageOptions.RequireReceiver);
            }

            public void FailedTransaction(string error)
            {
                Debug.Log("FailedTransaction");
                transform.SendMessage("localFailedTransaction", SendMessageOptions.RequireReceiver);
            }
        } //class
    } //namespace
}
