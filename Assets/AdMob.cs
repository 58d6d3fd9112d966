using UnityEngine;

/// <summary>
/// Forwards ad toggles to the running Android activity over JNI. Each method repeats the lookups on
/// every call.
/// </summary>
public class AdMob : MonoBehaviour {

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void EnableAds() {
		// JNI calls work only from a thread attached to the Java VM, so this must precede every
		// lookup.
		AndroidJNI.AttachCurrentThread();
		var jc = AndroidJNI.FindClass("com/unity3d/player/UnityPlayer");
		// This signature must match the Java field exactly, or the lookup fails.
		var fid = AndroidJNI.GetStaticFieldID(jc, "currentActivity", "Landroid/app/Activity;");
		var jo = AndroidJNI.GetStaticObjectField(jc, fid);
		
		/// Look up the Java class
		var javaClass = AndroidJNI.FindClass("com/bottlebash/game/AdmobActivity");
		// "()V" means no parameters and a void return. It must match the Java declaration, or no
		// method is found.
		var method = AndroidJNI.GetMethodID(javaClass, "EnableAds", "()V");
		
		/// Check if the cast to the class is valid
		if(AndroidJNI.IsInstanceOf(jo, javaClass))
		{
			/// This activates showing Ads
			var args = new jvalue[1];
	        // This runs only when the current activity is an AdmobActivity. Otherwise nothing
	        // happens and no error is raised.
	        AndroidJNI.CallVoidMethod(jo, method, args);		
		}
	}
	
	public void DisableAds () {
		AndroidJNI.AttachCurrentThread();
		var jc = AndroidJNI.FindClass("com/unity3d/player/UnityPlayer");
		var fid = AndroidJNI.GetStaticFieldID(jc, "currentActivity", "Landroid/app/Activity;");
		var jo = AndroidJNI.GetStaticObjectField(jc, fid);
		
		/// Look up the Java class
		var javaClass = AndroidJNI.FindClass("com/bottlebash/game/AdmobActivity");
		var method = AndroidJNI.GetMethodID(javaClass, "DisableAds", "()V");
		
		/// Check if the cast to the class is valid
		if(AndroidJNI.IsInstanceOf(jo, javaClass))
		{
			/// This deactivates showing Ads
			var args = new jvalue[1];
	        AndroidJNI.CallVoidMethod(jo, method, args);		
		}
	}
	
	public void EnableBannerAds() {
		AndroidJNI.AttachCurrentThread();
		var jc = AndroidJNI.FindClass("com/unity3d/player/UnityPlayer");
		var fid = AndroidJNI.GetStaticFieldID(jc, "currentActivity", "Landroid/app/Activity;");
		var jo = AndroidJNI.GetStaticObjectField(jc, fid);
		
		/// Look up the Java class
		var javaClass = AndroidJNI.FindClass("com/bottlebash/game/AdmobActivity");
		var method = AndroidJNI.GetMethodID(javaClass, "EnableBannerAds", "()V");
		
		/// Check if the cast to the class is valid
		if(AndroidJNI.IsInstanceOf(jo, javaClass))
		{
			/// This activates showing banner Ads
			var args = new jvalue[1];
	        AndroidJNI.CallVoidMethod(jo, method, args);		
		}
	}
	
	public void DisableBannerAds () {
		AndroidJNI.AttachCurrentThread();
		var jc = AndroidJNI.FindClass("com/unity3d/player/UnityPlayer");
		var fid = AndroidJNI.GetStaticFieldID(jc, "currentActivity", "Landroid/app/Activity;");
		var jo = AndroidJNI.GetStaticObjectField(jc, fid);
		
		/// Look up the Java class
		var javaClass = AndroidJNI.FindClass("com/bottlebash/game/AdmobActivity");
		var method = AndroidJNI.GetMethodID(javaClass, "DisableBannerAds", "()V");
		
		/// Check if the cast to the class is valid
		if(AndroidJNI.IsInstanceOf(jo, javaClass))
		{
			/// This deactivates showing banner Ads
			var args = new jvalue[1];
	        AndroidJNI.CallVoidMethod(jo, method, args);		
		}
	}
}
