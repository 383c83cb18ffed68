using UnityEngine;

public class AndroidManager : MonoBehaviour {
	
	///////////////////////////////////////////////////////////////////////////
	///현재 하고 있는 액티비티를 담아두는 변수, 이 변수가 있어야 Java로 요청을 보낼 수 있다
	///////////////////////////////////////////////////////////////////////////
	private static AndroidJavaObject _curActivity;
	
	/// <summary>
	/// Lazily found scene instance; null if none is in the scene.
	/// </summary>
	public static AndroidManager Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(AndroidManager)) as AndroidManager;
			}
			return _instance;
		}
	}		
	private static AndroidManager _instance = null;	
	
	// Use this for initialization
	void Awake () {
		// JNI calls need the current thread attached to the Java VM.
		AndroidJNI.AttachCurrentThread();  
		AndroidJNIHelper.debug = false;
		
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		_curActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"); //안드로드의 현재 액티비티를 잡아서 저장해둔다
	}

	///////////////////////////////////////////////////////////////////////////
	/// 현재 액티비티의 getter, setter
	///////////////////////////////////////////////////////////////////////////
	
	public static AndroidJavaObject curActivity{
		get{
			// Fetched lazily so static callers work even before Awake has run.
			if (_curActivity == null) { // will get it just in case if it is not got already.
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				_curActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"); //안드로드의 현재 액티비티를 잡아서 저장해둔다
			}return _curActivity;
		}set{
			_curActivity = value;
		}
	}
}
