/*
 * Posts and cancels local notifications by calling Java methods on the current Android activity.
 * Start also caches the Global component in a static field.
 */
using UnityEngine;
using iOS_API;

public class NotificationManager : MonoBehaviour {

	static private Global gl = null;
	
	void Start () {
		gl = GameObject.FindWithTag("Global").GetComponent<Global>();

		// Any pending notifications are cancelled as soon as this component starts.
		AndroidManager.curActivity.Call ("javaCancelNotification");
	}
	
	public static void addLocalNotification(){
	}

	public static void createLocalNotification(int interval, string message)
	{
		// The message goes before the interval, matching the argument order expected by
		// javaPostNotification.
		AndroidManager.curActivity.Call ("javaPostNotification", message, interval);
	}

	public static void cancelLocalNotification()
	{
		AndroidManager.curActivity.Call ("javaCancelNotification");
	}
	
	public static void isEnabledLocalNotification()
	{
	}

	public static void goToSettingActivity()
	{
	}
}
