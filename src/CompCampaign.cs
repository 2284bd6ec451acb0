/*
 * Keeps campaign info in static fields filled from a header/footer download. On enable it shows
 * popTarget only while the campaign has not expired and writes the remaining hours.
 */
using UnityEngine;
using System;

public class CompCampaign : MonoBehaviour {
	public static bool isCampaignHeld = false;
	public static string expireTime;
	public static int campaignEffect;
	[SerializeField]
	private GameObject popTarget;
	[SerializeField]
	private UILabel remainHour;

	public static void OnFinishedDownload(HeaderFooterData result){
		isCampaignHeld = result.compCampainInfo != null;
		if(result.compCampainInfo != null){
			expireTime = "" +result.compCampainInfo.expireTime;
			campaignEffect = result.compCampainInfo.campaignEffect;
		}
	}

	void OnEnable(){
		if(isCampaignHeld){
			// Throws a FormatException if expireTime does not match this exact pattern.
			DateTime expire = DateTime.ParseExact(expireTime, "yyyy-MM-dd HH:mm:ss", null);
			DateTime now = System.DateTime.Now;
			// ParseExact returns a time of unspecified kind, which ToUniversalTime treats as
			// local, so both values are converted the same way.
			double diff = (expire.ToUniversalTime() - now.ToUniversalTime()).TotalHours;
			popTarget.SetActive(diff >= 0);
			// F0 rounds: 5.6 hours shows "6". The label is written even when popTarget is hidden.
			remainHour.text = diff.ToString("F0");
		}

	}

}
