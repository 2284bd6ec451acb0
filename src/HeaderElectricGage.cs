using UnityEngine;
using System;

/// <summary>
/// Header stamina gauge. The recovery-complete moment is stored as a Unix time on the device clock,
/// and the stamina count is derived from the seconds left until that moment.
/// </summary>
public class HeaderElectricGage : MonoBehaviour {
	public int maxGage;
	public int nowGage;
	public HeaderChargeTime chargeTime;
	public UISlider slider;
	public UILabel NumberLabel;

	private long staminMaxTime;
	//スタミナが一つ増えるまでの時間(秒)
	private float updateTime;
	private double oldTime;
	private bool isMax;

		/// <summary>
		/// Sets the max gauge.
		/// </summary>
	public void setMaxGauge()
	{
		nowGage = maxGage;
		NumberLabel.text = "" + nowGage + "/" + maxGage;

		staminMaxTime = UnixTime.getUnixTime(DateTime.Now);
		oldTime = updateTime;
	}

		/// <summary>
		/// Sets the now stamina gauge
		/// </summary>
		/// <param name="now">現在のスタミナ値</param>
	public void setNowStaminaGauge(int now)
	{
		// The label still shows the passed value afterwards, even when it is above maxGage.
		if(now >= maxGage)
		{
			setMaxGauge();
		}
		nowGage = now;

		UILabel label;
		string text;
		label = NumberLabel;
		text = "" + nowGage + "/" + maxGage;
		NumberLabel.text = text;
		label.text = text;
	}

		/// <summary>
		/// Sets the parameter.
		/// </summary>
		/// <param name="max">Max.</param>
		/// <param name="now">Now.</param>
		/// <param name="updateTime">Update time.</param>
		/// <param name="nowTime">Now time.</param>
		/// <param name="maxStaminaTime">スタミナ回復完了時刻.</param>
		/// <param name="serverTime">サーバーの現在時刻.</param>
	public void setParameter(int max, int now, float updateTime, float nowTime, string maxStaminaTime, string serverTime) {

		this.maxGage = max;
		this.nowGage = now;

		if(now >= max) {
			//現在のスタミナ値がスタミナ最大値以上の場合は、回復完了時刻を現在時刻にする
			staminMaxTime = UnixTime.getUnixTime(DateTime.Now);
		} else {
			DateTime staminaMaxTimeDate;

			// Only the server-side gap between recovery end and server time is used, so device
			// clock offset cancels out. For example, full at 12:30 and server time 12:00 gives
			// device now plus 30 minutes.
			DateTime nowTimeDate = DateTime.Now;
			long maxStaminaTimeUnixTime = UnixTime.getUnixTimeByString( maxStaminaTime );
			DateTime maxStaminaTimeParse = UnixTime.createDateTimeByUnixTime( maxStaminaTimeUnixTime );
			long serverTimeUnixTime = UnixTime.getUnixTimeByString( serverTime );
			DateTime serverTimeParse = UnixTime.createDateTimeByUnixTime( serverTimeUnixTime );

			//サーバー時刻と回復完了時刻の差分を求める
			TimeSpan Span = maxStaminaTimeParse - serverTimeParse;

			//サーバーと回復完了時刻の差を加味した、サーバの現在時刻の回復完了時刻相当時刻を算出 (端末時刻を、回復完了時刻でのサーバ時刻に置き換える)
			staminaMaxTimeDate = nowTimeDate.AddMinutes(Span.TotalMinutes);

			//回復完了時刻をUnixTimeに変換
			staminMaxTime = UnixTime.getUnixTime(staminaMaxTimeDate);
		}

		//スタミナチャージとして必要な時間
		this.updateTime = updateTime;
		// NowStaminaTime is always below updateTime, so starting oldTime here blocks a recount on
		// the first frame.
		this.oldTime = updateTime;

		this.slider.value = getValue(maxGage, nowGage);

		// 現在のスタミナ/最大スタミナ (表示用)
		NumberLabel.text = string.Empty + now + "/" + max;

		if(IsStaminaMax)
		{
			chargeTime.LabelEnuble = false;
		}
		else
		{
			chargeTime.LabelEnuble = true;
		}
	}

		/// <summary>
		/// 現在のスタミナ/最大スタミナ を計算して返す
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="max">Max.</param>
		/// <param name="now">Now.</param>
	private float getValue(int max,int now)
	{
		// With max 0 the float division gives NaN or infinity rather than throwing.
		return (float)now / (float)max;
	}

		/// <summary>
		/// 毎フレーム実行される
		/// スタミナ回復分の「残存スタミナチャージ時間」を持って「現在のスタミナ量と最大値」を画面に表示させる
		/// </summary>
	void Update()
	{
		slider.value = getValue(maxGage, nowGage);

		if(IsStaminaMax)
		{
			//最大値ならスタミナ完了
			if(chargeTime.LabelEnuble)
			{
				chargeTime.LabelEnuble = false;
				setMaxGauge();
			}
			return;
		}

		//スタミナ回復分の「残存スタミナチャージ時間」を持って「現在のスタミナ量と最大値」を画面に表示させる
		double tNowTime = NowStaminaTime;

		if(chargeTime.LabelEnuble)
		{
			chargeTime.setRendererTime(tNowTime);
		}

		// NowStaminaTime counts down within one charge and only rises when it wraps to the next
		// charge. That jump is what marks a point recovered.
		bool canCount = oldTime < tNowTime;
		if(canCount)
		{
			//最大スタミナ-スターミナ回復分の「経過時間」=現在のスタミナ値
			nowGage = maxGage - (int)Mathf.Ceil((float)SubStamina);
			NumberLabel.text = "" + nowGage + "/" + maxGage;
		}

		oldTime = tNowTime;
	}

		/// <summary>
		/// スタミナ回復完了までの残りの時間
		/// </summary>
		/// <value>The stamina max time.</value>
	public double SubStaminaMaxTime
	{
		get
		{
			double time = staminMaxTime - UnixTime.getUnixTime(DateTime.Now);
			// Clamped to 0 so SubStamina and NowStaminaTime never go negative once recovery has
			// passed.
			return (time <= 0) ? 0 : time;
		}
	}

		/// <summary>
		/// スタミナ回復完了までの残りの時間を、「1スタミナチャージにかかる時間」で割って、残りのチャージ回数を計算
		/// </summary>
		/// <value>The stamina.</value>
	public double SubStamina
	{
		get
		{
			return SubStaminaMaxTime / updateTime;
		}
	}

		/// <summary>
		/// スタミナチャージ回復完了までの残りの時間を取得する
		/// </summary>
		/// <value>The now stamina time.</value>
	public double NowStaminaTime
	{
		get
		{
			// Seconds left in the charge now in progress. With 700 s left and updateTime 300 this
			// is 100.
			return SubStaminaMaxTime % updateTime;
		}
	}

		/// <summary>
		/// スタミナ量が最大値に達しているか
		/// </summary>
		/// <value><c>true</c> if this instance is stamina max; otherwise, <c>false</c>.</value>
	public bool IsStaminaMax
	{
		get
		{
			// The comparison is strict, so this stays false during the very second recovery ends.
			return staminMaxTime < UnixTime.getUnixTime(DateTime.Now);
		}
	}
}
