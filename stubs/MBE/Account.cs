// Stand-in for the maker's account holder Account (the maker's library is not in the repository): a device id
// made once and kept in PlayerPrefs, and the server's access id, also kept there.
using System;
using UnityEngine;

public class Account
{
	private const string KEY_DEVICE_ID = "mbe_device_id";

	private const string KEY_ACCESS_ID = "mbe_access_id";

	/// <summary>
	/// The identity is a UUID this app made itself (no platform account).
	/// </summary>
	private const string AUTH_BASE_TYPE = "uuid";

	private static Account instance;

	public static Account Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Account();
			}
			return instance;
		}
	}

	public string AccessId
	{
		get { return PlayerPrefs.GetString(KEY_ACCESS_ID, string.Empty); }
		set
		{
			PlayerPrefs.SetString(KEY_ACCESS_ID, value ?? string.Empty);
			PlayerPrefs.Save();
		}
	}

	public string getDeviceId()
	{
		string deviceId = PlayerPrefs.GetString(KEY_DEVICE_ID, string.Empty);
		if (deviceId == string.Empty)
		{
			deviceId = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(KEY_DEVICE_ID, deviceId);
			PlayerPrefs.Save();
		}
		return deviceId;
	}

	public static string getAuthBaseType()
	{
		return AUTH_BASE_TYPE;
	}
}
