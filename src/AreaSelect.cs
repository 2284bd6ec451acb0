/*
 * Shows one quest slot: attribute sprite, name, badges, stage and star counts, a campaign banner
 * with remaining time, and an icon. setData is the entry point. Locked or empty slots get a
 * placeholder look, while unlocked ones count stars from the cached stage list and may play the
 * newly opened animation. Icons load through the resourceLoad coroutines, which share the id
 * counter so that a later load stops an earlier one that is still polling. A click reports the
 * quest to owner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;


public class AreaSelect : MonoBehaviour
{
	//================================================================================
	//  定数
	//================================================================================
	//------------------------------------------------------
	// 新フィールド時のアニメーション再生の遅延時間.
	//------------------------------------------------------
	private const	float	OPEN_ANIM_START_DERAY_TIME = 1.0f;
	//------------------------------------------------------
	// 終了時刻、時間制限未指定時の値.
	//------------------------------------------------------
	private const	string	LOCKED_VALUE	 = "--";

	//新フィールドオープン演出
	private MultiTweenerController tweenNewAreaOpen;

	//================================================================================
    // 変数(SerializeFiled) 
    //================================================================================
	[SerializeField]
	private UISprite attributeImg;
	[SerializeField]
	private GameObject newStatusImg;
	[SerializeField]
	private GameObject completeStatusImg;
	[SerializeField]
	private GameObject clearStatusImg;
	[SerializeField]
	private GameObject lockedNamePlate;
	[SerializeField]
	private GameObject namePlate;
	[SerializeField]
	private UILabel areaName;
	[SerializeField]
	private UILabel stageNow;
	[SerializeField]
	private UILabel stageMax;
	[SerializeField]
	private UILabel starNow;
	[SerializeField]
	private UILabel starMax;

	[SerializeField]
	private GameObject campaignObj;
	[SerializeField]
	private TextureLoader tLoader;
	[SerializeField]
	private UILabel timeLimit;

	[SerializeField]
	private CardTexture	icon;

	[SerializeField]
	private Texture		lockedCardIcon;

	//================================================================================
    // 変数
    //================================================================================
	public  QuestParams		questData;			// クエスト情報.
    public  PreQestScene	owner;				// 親(イベント通知先).
	/// <summary>
	/// Bumped by every resourceLoad call, so a polling load can tell that a newer load has started.
	/// </summary>
	private	int				id;					// リソースロード識別ID.
    
    //================================================================================
	//  静的変数
	//================================================================================
	private static Dictionary<string, int> atb;

	private void Awake(){
		tweenNewAreaOpen = GetComponent<MultiTweenerController>();
	}
	//--------------------------------------------------------------------------------
	// 変換テーブル
	//--------------------------------------------------------------------------------
    private string atConverter(string target)
	{
		// Maps an attribute resource name to its sprite name, e.g. "at_fire" becomes "at_red"; any
		// other name passes through unchanged.
		string result = target;
		switch (target) {
		case "at_atom":
			result = "at_purple";
			break;
		case "at_sun":
			result = "at_yellow";
			break;
		case "at_water":
			result = "at_blue";
			break;
		case "at_wind":
			result = "at_green";
			break;
		case "at_fire":
			result = "at_red";
			break;
		default:
			break;
		}
		return result;
	}

	//--------------------------------------------------------------------------------
	// データセット
	//--------------------------------------------------------------------------------
	public void setData (QuestParams questData, PreQestScene owner, bool cardLoad = false)
	{
		
		this.owner = owner;
		this.questData = questData;
		
		// 非解放中.
		if (questData == null || questData.status == 1)
		{
			// 解放条件未達成.
			attributeImg.spriteName = "at_ques";
			lockedNamePlate.SetActive(true);
			namePlate.SetActive(false);
			completeStatusImg.SetActive(false);
			clearStatusImg.SetActive(false);
			newStatusImg.SetActive(false);
			setLimitTime(questData, true);
			
			// Runs even when cardLoad is false, and bumps id, so any pending polling load for this
			// slot gives up.
			StartCoroutine( resourceLoad( lockedCardIcon ) );

			stageNow.text = LOCKED_VALUE;
			stageMax.text = LOCKED_VALUE;
			starNow.text = LOCKED_VALUE;
			starMax.text = LOCKED_VALUE;
			return;
		}

		lockedNamePlate.SetActive(false);
		namePlate.SetActive(true);
		attributeImg.spriteName = atConverter(questData.resource);
		areaName.text = questData.name;

		setLimitTime(questData, true);
		
		//ユーザーが解放済みのエリアにリソースをロード.
		icon.cardType = CardTexture.CardType.Iconskill;
		icon.cardName = questData.quest_resource;
		// Icons load only when the caller asks, which AreaManager ties to a chosen page or a
		// single-page list.
		if( cardLoad )
		{
			StartCoroutine( resourceLoad( icon.cardName , icon.cardType ) );
		}
		
		// 星獲得証数.
		int star = 0;
		if(questData != null)
		{
			// クエストのステージ全獲得数を算出.
			List<QuestStageParams> stage_data_list = GameDataCache.getQusetStageList(questData.questId);
			foreach (QuestStageParams prams in stage_data_list)
			{
				// Each cleared stage can give up to three stars: no retry, enough combo
				// (middleturn <= Combo), and few enough turns (hardturn >= Turn). For example,
				// Retry 1, Combo 20 against middleturn 15, and Turn 12 against hardturn 10 gives
				// one star.
				if (prams.status <= 3) continue;	// クリア前のクエストはカウントしない.

				// スコア獲得数加算.
				if (prams.Retry == 0) star++;
				if (prams.middleturn <= prams.Combo) star++;
				if (prams.hardturn >= prams.Turn) star++;
			}
		}
		
		// Complete means every stage got all three stars, e.g. stageMax 4 needs 12; the clear
		// badge shows only when all stages are cleared but not every star was taken.
		completeStatusImg.SetActive(star == (3 * questData.stageMax));
		clearStatusImg.SetActive(!completeStatusImg.activeSelf && questData.stageCount == questData.stageMax);
		newStatusImg.SetActive(questData.status == 3);
		
		// ステージ進捗.
		stageNow .text = questData.stageCount.ToString();
		stageMax .text = questData.stageMax    .ToString();
		starNow  .text = star.ToString();
		starMax  .text = (3 * questData.stageMax).ToString();

		if( questData.isNewOpened )
		{
			// The sound coroutine waits the same delay as the tween, so the sound and the opening
			// animation start together.
			tweenNewAreaOpen.setDelay( OPEN_ANIM_START_DERAY_TIME );
			//インタバルを入れる(アニメーションよりインタバル先にして)
			StartCoroutine(playOpenSE( OPEN_ANIM_START_DERAY_TIME ));
			tweenNewAreaOpen.ResetToBeginning();
			tweenNewAreaOpen.Play( true );
			// Clearing the flag keeps the animation from replaying when this slot is filled again;
			// AreaList.initialize sets it anew from the new-quest list.
			questData.isNewOpened = false;
		}
	}
	
	private IEnumerator playOpenSE( float waitTime )
	{
		yield return new WaitForSeconds( waitTime );
		StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.PlaySEByAssetBundle( "SE_PreQuest1", 0.5f ) );
	}

	private void setLimitTime(QuestParams questParams, bool isResourceUpdate){
		long serverTime = 0;
		timeLimit.text = string.Empty;
		// The banner shows only for a quest with a positive campaign_limit, and its active state
		// then gates the rest of this method.
		campaignObj.SetActive(questParams != null && questParams.campaign_limit > 0);
		//リミットありの場合
		if(campaignObj.activeSelf){
		
			// Remaining time is campaign_limit minus the current UnixTime value, read as seconds
			// by the formatting below.
			serverTime = questParams.campaign_limit - UnixTime.getUnixTime(System.DateTime.Now);

			//解放中かつセーブ節約中でない場合に期間限定バナーを表示
			if (questParams.status != 1
				&& questParams.ticketLockCount <= 0
				&& isResourceUpdate
				&& questParams.campaign_resource != string.Empty)
			{
				//バナーリソースのロード
				tLoader.gameObject.SetActive(true);
				string loadResource = "Campaign/Quest/" + questParams.campaign_resource;
				StartCoroutine(tLoader.Load(loadResource, true));
			}

			//解放中かつセーブ節約中でなく、期限内の場合に残り時間を表示する
			if (questParams.status != 1
				&& questParams.ticketLockCount <= 0
				&& serverTime > 0L)
			{
				string timeString = string.Empty;
				// hour counts total hours, but it is only used when day is 0, so it is below 24;
				// minute and second are the remainders within the hour and the minute.
				int day = (int)(serverTime / (24 * 60 * 60));
				int hour = (int)(serverTime  / (60 * 60));
				int minute = (int)((serverTime % (60 * 60)) / 60);
                //表示を合わせる為に。
                int second = (int)(serverTime % 60);

				// Only the largest non-zero unit is shown, e.g. 5400 gives hour 1 and "残り1時間", and
				// 90 gives "残り1分"; at zero or below, this block is skipped and the label stays
				// empty.
				if (day >= 1)
				{
					timeLimit.text = "残り" + day + "日";
				}
				else if (hour >= 1)
				{
					timeLimit.text = "残り" + hour + "時間";
				}
				else if (minute >= 1)
				{
					timeLimit.text = "残り" + minute + "分";
				}
                else if (second >= 1)
                {
					timeLimit.text = "残り" + second + "秒";
                }
			}
		}
	}

	/// <summary>
	/// Called on click. Any slot with quest data, a locked one included, reports its questId to
	/// owner; an empty slot only plays a sound.
	/// </summary>
	private void OnClick(){
		if(questData != null){
			SoundManager.Instance.PlaySE ("SE_Common2", 0.5f);
			owner.pushQuestItem(questData.questId);
		}else{
			SoundManager.Instance.PlaySE ("SE_Common1", 0.5f);
		}
	}
	
	
	public IEnumerator resourceLoad (Texture texture)
	{
		// The increment still makes any older polling load for this slot stop.
		int tag = id++;
		if (texture != null)
		{
			yield return StartCoroutine (icon.Load (texture));
		}
		yield break;
	}
	

	public IEnumerator resourceLoad (string resource, CardTexture.CardType type)
	{	
		// tag identifies this load; id moves past it if another load starts later.
		int tag = id++;
		
		Texture2D texture = null;
		StopWatch watch = new StopWatch ();
		watch.Start ();
		// Polls the asset bundle once per frame until the texture is available.
		while (texture == null)
		{
			texture = AssetBundleManager.Instance.GetMainAsset (CardTexture.getAssetBundlePath (resource, type), typeof(Texture2D)) as Texture2D;

			// After each frame's wait, the loop gives up once ElapsedTime passes 10.0, or when a
			// newer load has moved id beyond tag + 1, so a stale load never replaces a newer icon.
			yield return null;
			//10秒経っても取得できないか、以降のリソースのロードがかかっていた場合
			if (watch.ElapsedTime > 10.0f || tag < id - 1)yield break;
		}

		if (texture != null)
		{
			yield return StartCoroutine (icon.Load (texture));
		}
		yield break;
	}
}
