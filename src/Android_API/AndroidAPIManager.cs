/*
 * Opens a web address with Unity's own URL handler, or sends a Play Store link to the Java method
 * javaLinkPlayStore on the current Android activity.
 */
using UnityEngine;

namespace Android_API
{
	public class AndroidAPIManager : MonoBehaviour
	{
		public void openURL(string url)
		{
			Application.OpenURL(url);
		}
		
		public void linkPlayStore(string url)
		{
			AndroidManager.curActivity.Call ("javaLinkPlayStore", url);
		}
	}
}
