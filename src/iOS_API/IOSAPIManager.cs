/*
 * Wraps three native iOS functions linked into the app: opening a URL, opening an iTunes link that
 * also receives a separate iOS 7 URL, and a network-state check.
 */
using UnityEngine;
using System.Runtime.InteropServices;


namespace iOS_API
{
	public class IOSAPIManager : MonoBehaviour
	{
		[DllImport("__Internal")]
		private static extern void iOSOpenURL(string url);

		[DllImport("__Internal")]
		private static extern void iOSOpenURLiTunes(string url, string url_ios7);
		
		[DllImport("__Internal")]
		private static extern int iOSCheckNetworkState();

		public void openURL(string url)
		{
			iOSOpenURL(url);
		}
		
		public void openURLiTunes(string url, string url_ios7)
		{
			iOSOpenURLiTunes(url, url_ios7);
		}
		
		public int checkNetworkState()
		{
			// The native int result is returned unchanged.
			return iOSCheckNetworkState();
		}
	}
}
