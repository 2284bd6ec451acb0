/*
 * Base MonoBehaviour for gacha panels. The owner injects callbacks through setter-only properties.
 * The public push methods log, then invoke the matching delegate only if it is set.
 * beginnerTimeValueForString builds the period text used by subclasses.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// ガチャUIのベースクラス
/// </summary>
public class GachaUIBase : MonoBehaviour 
{
	public delegate IEnumerator lotGachaFunction(GachaShopInfo info, bool isMulti);
	/// <summary>
	/// isGinfo defaults to false; GachaStepup passes only info and isMulti.
	/// </summary>
	public delegate void gachaConfirmFunction(GachaShopInfo info, bool isMulti, bool isGinfo = false);
	public delegate void gachaOfferFunction(GachaShopInfo info);
	public delegate void gachaHotFunction(GachaShopInfo info);
	public delegate void shortageMoneyFunction(GachaShopInfo info);

	protected lotGachaFunction lFunc;
	protected gachaConfirmFunction gachaConfirmFunc;
	protected gachaOfferFunction gachaOfferFunc;
	protected gachaHotFunction gachaHotFunc;
	protected shortageMoneyFunction shortageMoneyFunc;


	public lotGachaFunction LFunc{ set { this.lFunc = value; } }
	/// <summary>
	/// Returns 0 here; subclasses such as GachaStepup override it with their layout height.
	/// </summary>
	public virtual int Height{ get { return 0; } }

	public gachaConfirmFunction GachaConfirmFunc{ set { this.gachaConfirmFunc = value; } }
	public gachaOfferFunction OfferFunc{ set { this.gachaOfferFunc = value; } }
	public gachaHotFunction HotFunc{ set { this.gachaHotFunc = value; } }

	public shortageMoneyFunction ShortageFunc{ set { this.shortageMoneyFunc = value; } }

	public void onShortageInfo(GachaShopInfo info)
	{
		MBEDebug.Log("onShortageInfo");
		if(shortageMoneyFunc != null)
		{
			shortageMoneyFunc(info);
		}
	}

	public void pushGachaInfo(GachaShopInfo info)
	{
		MBEDebug.Log("pushGachaInfo");
		// The info button is routed to the delegate set through HotFunc.
		if(gachaHotFunc != null)
		{
			gachaHotFunc(info);
		}
	}

	public void pushGachaOffer(GachaShopInfo info)
	{
		MBEDebug.Log("pushGachaOffer");
		if(gachaOfferFunc != null)
		{
			gachaOfferFunc(info);
		}
	}

	/// <summary>
	/// ビギナーの時間表記の作成用の関数
	/// </summary>
	public string beginnerTimeValueForString(ulong startTime, ulong endTime)
	{
		MBEDebug.Log("beginnerTimeValueForString");
		string timeFormate = "yyyy/MM/dd HH:mm"; //! 日付のフォーマット
		string textStr = "提供期間：";
		string middleText = "～";

		//! 日付型に変換
		DateTime start = UnixTime.createDateTimeByUnixTime((long)startTime);
		DateTime end = UnixTime.createDateTimeByUnixTime((long)endTime);

		//! 分かれている日付を糾合する
		string startValue = start.ToString(timeFormate);
		// The result is "提供期間：" followed by the start, "～" and the end, each written in the
		// pattern year/month/day hour:minute.
		string endValue = end.ToString(timeFormate);
		
		//! テキストを作る
		string value = textStr + startValue + middleText + endValue;
		
		//! テキスト返す
		return value;
	}
}
