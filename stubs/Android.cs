// Stand-in for the Android player's AndroidJNI and for the game's activity com/bottlebash/game/AdmobActivity,
// which shows AdMob's banner and full-screen ads. No ad is fetched: the activity keeps what is showing and prints each change.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public struct jvalue { }

	public class AdmobActivity
	{
		public static AdmobActivity current = new AdmobActivity();
		public bool banner, fullScreen;
		public void EnableAds() => Show(ref fullScreen, true, "full-screen");
		public void DisableAds() => Show(ref fullScreen, false, "full-screen");
		public void EnableBannerAds() => Show(ref banner, true, "banner");
		public void DisableBannerAds() => Show(ref banner, false, "banner");

		static void Show(ref bool showing, bool value, string ad)
		{
			if (showing != value) Engine.Log("ad: " + ad + (value ? " shown" : " hidden"));
			showing = value;
		}
	}

	// Classes, fields, methods and objects are handles into one table.
	public static class AndroidJNI
	{
		const string playerClass = "com/unity3d/player/UnityPlayer", activityClass = "com/bottlebash/game/AdmobActivity";
		static readonly List<object> references = new List<object>();

		static IntPtr Reference(object target)
		{
			if (target == null) return IntPtr.Zero;
			if (!references.Contains(target)) references.Add(target);
			return new IntPtr(references.IndexOf(target) + 1);
		}

		static object Target(IntPtr handle) => handle == IntPtr.Zero ? null : references[(int)handle - 1];

		public static int AttachCurrentThread() => 0;
		public static IntPtr FindClass(string name) => Reference(name == playerClass || name == activityClass ? name : null);
		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) => Reference(Target(clazz) as string == playerClass && name == "currentActivity" ? name : null);
		public static IntPtr GetStaticObjectField(IntPtr clazz, IntPtr fieldID) => Reference(Target(fieldID) as string == "currentActivity" ? AdmobActivity.current : null);
		/// <summary>
		/// Only "()V" signatures resolve here, unlike AndroidJNI, which looks up a method with any
		/// signature.
		/// </summary>
		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) => Reference(Target(clazz) as string == activityClass && sig == "()V" ? typeof(AdmobActivity).GetMethod(name, Type.EmptyTypes) : null);
		public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => Target(obj) is AdmobActivity && Target(clazz) as string == activityClass;
		/// <summary>
		/// The args array is ignored here, while AndroidJNI.CallVoidMethod passes the arguments on
		/// to the Java method.
		/// </summary>
		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args) => ((MethodInfo)Target(methodID)).Invoke(Target(obj), null);
	}
}
