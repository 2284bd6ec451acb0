/*
 * Converts between DateTime values or date strings and Unix seconds counted from a UTC epoch,
 * converting to UTC on the way in and to local time on the way out.
 */
using System;
using UnityEngine;
/// <summary>
/// サーバとの接続時に使用するのが正しい使用法らしいです
/// </summary>
public class UnixTime : MonoBehaviour {

	/// <summary>
	/// 1970/1/1 00:00:00
	/// </summary>
	public static readonly DateTime UnixBaseTime = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);


	public static long getUnixTimeByFormatString(string tstring,string formatstring = "yyyy-MM-dd HH:mm:ss")
	{
		long ret = getUnixTimeByString(tstring);
		DateTime dt = createDateTimeByUnixTime(ret);
		string d = dt.ToString(formatstring);
		return ret;
	}

	/// <summary>
	/// SQL形式の文字列を元にUNIX時間を返します
	/// </summary>
	/// <param name="tstring">Tstring.</param>
	public static long getUnixTimeByString(string tstring)
	{
		DateTime dt = DateTime.Parse(tstring);
		return getUnixTime(dt);
	}

	/// <summary>
	/// DateTimeをもとにしてUNIX時間を返します。
	/// </summary>
	/// <param name="d">D.</param>
	public static long getUnixTime(DateTime d)
	{
		//UTCにする
		d = d.ToUniversalTime();
		// The cast drops fractions, so 90.9 seconds after the epoch becomes 90.
		return (long)d.Subtract(UnixBaseTime).TotalSeconds;
	}

	// 現在の形式(文字列)をもとにしてUNIX時間にコンバートする
	public static long getUnixTimeByFormat(DateTime d,string formatstring = "yyyy-MM-dd HH:mm:ss")
	{
		// Round-tripping through the string drops sub-second parts and the DateTimeKind, so
		// ToUniversalTime treats the parsed value as local time even if d was UTC.
		DateTime dt = DateTime.Parse(d.ToString(formatstring));
		//UTCにする
		dt = dt.ToUniversalTime();
		return (long)dt.Subtract(UnixBaseTime).TotalSeconds;
	}
	

	/// <summary>
	/// UNIX時間をもとにしてシステム内部の時間形式に変換する
	/// </summary>
	/// <param name="utime">Unix time.</param>
	public static DateTime createDateTimeByUnixTime(long utime)
	{
		// Converts back to local time, so a value from getUnixTime returns to the same instant
		// minus any dropped fraction.
		return UnixBaseTime.AddSeconds(utime).ToLocalTime();
	}
}
