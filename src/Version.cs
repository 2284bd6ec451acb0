/*
 * Provides the app version through the lazily created Instance: a fixed version string, a numeric
 * form of it for checking cached resources, and the installed Android package's versionName read
 * through Unity's Java bridge.
 */
using System;
using UnityEngine;

/// <summary>
/// バージョン取得用クラス
/// </summary>
public class Version
{
	/// <summary>
	/// シングルトン
	/// </summary>
	private static Version versionInstance = null;
	public static Version Instance
	{
		get
		{
			if( versionInstance == null )
			{
				versionInstance = new Version();
			}
			return versionInstance;
		}
	}

	public string getVersion(  )
	{
		string version = "1.0.19";	// リリース時にはここを修正する

		version = "1.0.19";

		return version;
	}

	/// <summary>
	/// 数値形式でのバージョン数を返す
	/// リソースキャッシュされているバージョンの確認時に使用する。
	/// </summary>
	/// <returns>The version int.</returns>
	public int getVersionInt()
	{
		int ret = 0;
		string versionStr = getVersion();
		versionStr = versionStr.Replace(".", string.Empty);
		versionStr = versionStr.Replace("_", string.Empty);
		// Separators are removed before parsing, so "1.0.19" becomes 1019.
		ret = int.Parse(versionStr);
		
		return ret;
	}

	public string getDisplayBundleVersion()
	{
	
		AndroidJavaObject pacage = getPacageInfo();
		return pacage.Get<string>("versionName");
	}

	private AndroidJavaObject getPacageInfo()
	{
		// These Java calls work only when running on Android.
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject packageContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").
			Call<AndroidJavaObject>("getApplicationContext");
		AndroidJavaObject packageManager = packageContext.Call<AndroidJavaObject>("getPackageManager");
		// GET_ACTIVITIES is read from the PackageManager class as the flags argument, and the
		// returned PackageInfo supplies versionName.
		return packageManager.Call<AndroidJavaObject>("getPackageInfo", packageContext.Call<string>("getPackageName"), packageManager.GetStatic<int>("GET_ACTIVITIES"));

	}
}
