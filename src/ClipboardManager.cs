/*
 * Reads and writes the Android clipboard through Java calls on the current activity. The getter
 * sends javaGetClipboard and then returns the static _clipboard string, which is changed only
 * through unitySetClipboard, so the result is whatever that field holds at the moment of return.
 * The setter writes first and then asks for a read-back.
 */
using UnityEngine;
using Etc.Classes.Lang;

public class ClipboardManager : UnityEngine.MonoBehaviour {
	public static string _clipboard = null;

	void Start () {
	}

	public static void updateClipboard()
	{
		AndroidManager.curActivity.Call ("javaGetClipboard");
	}
	
	public static string clipboard {
		get{ 
			AndroidManager.curActivity.Call ("javaGetClipboard");
			
			return  _clipboard;
		}set{
			AndroidManager.curActivity.Call ("javaSetClipboard", value);
			AndroidManager.curActivity.Call ("javaGetClipboard");
		}
	}

	public void unitySetClipboard(string str)
	{
		_clipboard = str;
	}
}
