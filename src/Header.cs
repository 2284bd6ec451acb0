/*
 * Fills the header widgets from HeaderFooterData and copies the factory name and friend code into
 * GameDataCache. The stone count comes from GameDataCache.getStoneNum and the money from
 * GameDataCache.GUserStatus, not from the passed data. Once this is done, endConnect is set, which
 * HeaderAndFooterScene.waitConnect polls. Null data logs an error and leaves endConnect false. The
 * remaining methods forward stamina, stone and money updates to their widgets.
 */
using UnityEngine;
using GallerexGlobal.Data;

public class Header : MonoBehaviour 
{
	public HeaderFactoryName		factoryName;	//工場名
	public HeaderEXPGage			EXPGage;		//経験値
	public HeaderElectricGage		electricGage;	//電気
	public SpriteNumber				rank;			//ランク
	public HeaderElectricStorn		electricStorn;	//石

	public HeaderGoald				goald;			//お金
	public HeaderDatalispPopWindow	popWindow;		//Datalist押したときに出るウィンドウ
	#region
	public bool isFinished = false;					//すべての処理が終了したかどうか
	#endregion

	//外部に公開するプロパティ
	public bool endConnect
	{
		private set
		{
			this.isFinished = value;
		}
		get
		{
			return this.isFinished;
		}
	}


	/// <summary>
	/// 通信終了を待ち受けるメソッド
	/// </summary>
	public void OnFinishedDownload(HeaderFooterData DLdata)
	{
		if (DLdata == null) {
			MBEDebug.LogError ("dldata is null");
			return;
		}

		GameDataCache.UserName = DLdata.factoryName;
		GameDataCache.FriendCode = DLdata.friendCode;
		this.factoryName.setParamater(DLdata.factoryName);
		// expBase is passed so the gauge can show progress within the current rank.
		this.EXPGage.setParameter(DLdata.exp, DLdata.expMax, DLdata.expBase);
		this.electricGage.setParameter(
			DLdata.electricGageMax,
			DLdata.electricGageNow,
			DLdata.updateTime,
			DLdata.nowTime,
			DLdata.maxStaminaTime,
			DLdata.serverNowTime
		);
		this.rank.setParameter(DLdata.rank);
		this.electricStorn.setParameter(GameDataCache.getStoneNum());

		// goald is optional here, and money is shown only once GUserStatus is cached.
		if(this.goald != null && GameDataCache.GUserStatus != null)
		{
			this.goald.setParameter(GameDataCache.GUserStatus.gmoney);
		}
			
		// The popup receives the exp, the exp needed for the next rank and the rank, in that
		// order.
		this.popWindow.setParameter(DLdata.exp, DLdata.expMax, DLdata.rank);

		this.endConnect = true;
	}
	

	//--------------電力ゲージを減らしてほしい時や配布石の数を変更して欲しいとき-----------------
	/// <summary>
	/// moveGaugeByDateで時間経過による回復を行っていますが、クライアント上でゲージを増やすなどが必要になった場合、電力値を再取得して変更やmoveGayguByDateを再通過することは禁止です。
	/// </summary>
	public void staminaGaugeMax()
	{
		//stamina最大
		this.electricGage.setMaxGauge();
	}
	public void setStaminaGauge(int now)
	{
		this.electricGage.setNowStaminaGauge(now);
	}
	public bool isStaminaGaugeMax()
	{
		return this.electricGage.IsStaminaMax;
	}
	public void setStorn(int num)
	{
		this.electricStorn.setParameter(num);
	}

	public void setMoney(int num)
	{
		// Requires goald to be assigned.
		this.goald.setParameter(num);
	}

	public int getMoney()
	{
		return this.goald.getParameter();
	}
}
