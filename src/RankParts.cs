/*
 * Counts gold and then rank experience up on screen once per frame, drives the experience slider,
 * and pauses at each rank-up to show a window listing the changed parameters. InitializeCore
 * copies the amounts from the result data, and startAnimation enables Update once the "rankmain"
 * tween ends. Each frame Update adds addValue, first to workGold until getGold is reached and then
 * to workExp until getExp; the step switches from gold/60 to experience/60 when gold is done.
 * Reaching nextLevelExpList[expIndex] sets isRankUp, which halts counting until OnRankUpClosed
 * moves expIndex on. Taps arrive through NotifyEnd: before counting ends they skip gold or
 * experience to the end, and afterwards they finish the part.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ランクパーツ.
/// </summary>
public class RankParts : ResultParts {
	private HeaderAndFooterScene memhfScene;
	/// <summary>GOLDの表示ラベル</summary>
	[SerializeField]
	private UILabel getGoldLabel = null;
	/// <summary>獲得経験値の表示ラベル</summary>
	[SerializeField]
	private UILabel getExpLabel = null;
	/// <summary>ランクアップに必要な経験値の表示ラベル</summary>
	[SerializeField]
	private UILabel nextExpLabel = null;
	/// <summary>ランクアップ時に表示するウィンドウにアタッチしてあるGameObject</summary>
	[SerializeField]
	private GameObject rankUpWindow = null;
	/// <summary>ランクアップ時に表示するメッセージのラベル</summary>
	[SerializeField]
	private UILabel rankUpLabel = null;
	/// <summary>ランクアップ時に表示する次のランクのメッセージの自プレイヤー名を表示するラベル</summary>
	[SerializeField]
	private UILabel playerNameLabel = null;
	/// <summary>ランクアップ時に表示する次のランクのメッセージでパラメータを表示するラベルのプレハブ</summary>
	[SerializeField]
	private PlayerRankUpParts[] PlayerRankUpPartsList;
	/// <summary>クリック領域のGameObject</summary>
	[SerializeField]
	private GameObject notifyCollider = null;
	/// <summary>
	/// 取得した経験値で変化したいメモリのバースライダー
	/// </summary>
	[SerializeField]
	private UISlider expSlider = null;

    /// <summary>
    /// getGold and getExp are the targets to count to; nowExp is the experience held before the
    /// quest.
    /// </summary>
    private int getGold = 0;
	private int getExp = 0;
	private int nowExp = 0;
	/// <summary>
	/// Entries are compared with nowExp plus gained experience, so they are cumulative totals; the
	/// slider spans entry expIndex-1 to entry expIndex.
	/// </summary>
	private int[] nextLevelExpList;
	
	/// <summary>
	/// isRankUp stops counting while the window shows; rankUpIndex is the next rUpList entry to
	/// display.
	/// </summary>
	private bool isRankUp = false;
	private ResultRankupData[] rUpList;
	private int rankUpIndex = 0;

    /// <summary>
    /// addValue is the per-frame step; the work values are the float running totals the labels show
    /// truncated.
    /// </summary>
    private float addValue = 0.0f;
    private float workGold = 0.0f;
	private float workExp = 0.0f;
	private float nextExp = 0.0f;

    /// <summary>
    /// Totals are split into 60 steps, so 3000 gold adds 50 per frame.
    /// </summary>
    private float GET_FRAME = 60.0f;		// 1秒の最大のカウント数

    /// <summary>
    /// An id of 0 means no loop is playing, which is when a new one may be started.
    /// </summary>
    private uint goldCountSE = 0;			// ゴールドカウントのsoundManagerに渡すID.
    private uint expCountSE = 0;			// 経験値カウントのsoundManagerに渡すID
    private int expIndex = 1;				// 次のレベル
    /// <summary>
    /// isUpdateEnable turns on after the start tween; isNotifyEnable turns on once all counting is
    /// done.
    /// </summary>
    private bool isUpdateEnable = false;    // 更新の有効性
    private bool isNotifyEnable = false;

	void Awake()
	{
		this.getGoldLabel.text = "0";
		this.getExpLabel.text = "0";
		this.nextExpLabel.text = "0";
		this.rankUpLabel.text = string.Empty;
		this.expSlider.value = 0f;
	}
    
    void Update()
    {
        // isParentUpdateEnable comes from the base class and also halts counting.
        if (!isUpdateEnable || !isParentUpdateEnable)
        {
            return;
        }

        if (!isRankUp)
        {
			// ゴールドの徴収
			if((int)workGold < getGold) {
				this.updateGold(false);
			}
			// 経験値の徴収
			else if((int)workExp < getExp) {
				this.updateRank(false);
			} else {
				// Counting is done: both loops stop, the tap collider turns on, and NotifyEnd
				// follows after one second.
				SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.goldCountSE);
				SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.expCountSE);
				expCountSE = 0;

				//下側当たり判定のGameObject有効化
				this.notifyCollider.gameObject.SetActive(true);
				//NotifyEndを有効化
				this.isNotifyEnable = true;
				
				StartCoroutine(this.callNotifyFunction());
			}
        }

    }

    private void updateGold(bool isSkip = false)
    {
        // The looping sound starts only once, while its id is 0.
        if(this.goldCountSE == 0)
        {
			this.goldCountSE = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_PreQuest2", 0.3f, 0, true);
        }

        if (isSkip)
        {
            // On skip workGold jumps to the target; the add below overshoots and the clamp brings
            // it back.
            this.workGold = this.getGold;
            this.addValue = this.getExp / this.GET_FRAME;
        }

        this.workGold += this.addValue;

        // Clamping also switches the step to experience, e.g. getExp 600 gives 10 per frame.
        if (this.workGold >= this.getGold)
        {
            this.workGold = this.getGold;
            this.addValue = this.getExp / this.GET_FRAME;
        }

        this.getGoldLabel.text = ((int)this.workGold).ToString();
    }

	private void updateRank(bool isSkip = false)
	{
		// The gold loop stops as soon as experience counting begins.
		SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.goldCountSE);
		this.goldCountSE = 0;

		if(expCountSE == 0)
		{
			this.expCountSE = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_PreQuest2", 0.3f, 0, true);
		}

		this.workExp += this.addValue;

		if(isSkip)
		{
			this.workExp = this.getExp;

			// A skip flags a rank-up when the total reaches the next threshold.
			if(this.nextLevelExpList.Length > this.expIndex && nowExp + this.getExp >= this.nextLevelExpList[expIndex])
			{
				isRankUp = true;
			}

			// rIndex keeps the first pending rank-up so the window shows old values from it and
			// new values from the last entry.
			int rIndex = this.rankUpIndex;

			// スキップ時の最大値設定
			if(rUpList != null)
			{
				// A skip jumps straight to the last rank-up entry and the last threshold.
				this.rankUpIndex = rUpList.Length - 1;
			}

			if(this.nextLevelExpList != null)
			{
				this.expIndex = this.nextLevelExpList.Length - 1;
			}

			// ゲージの値とラベル
			if(this.expIndex > this.nextLevelExpList.Length)
			{
				this.nextExp = this.nextLevelExpList[this.expIndex] - (nowExp + this.getExp);
			}

			int sliderIndex = this.expIndex - 1;

			// 描画進捗をゲージに反映する
			if(this.nextLevelExpList != null && sliderIndex < this.nextLevelExpList.Length && sliderIndex >= 0)
			{
				// 次までの必要経験値
				float maxNextExp = this.nextLevelExpList[this.expIndex] - this.nextLevelExpList[sliderIndex];
				// The fill fraction: with thresholds 1000 and 1500 and nextExp 200, (1500 - 200 -
				// 1000) / 500 = 0.6.
				float nextExpTemp = this.nextLevelExpList[this.expIndex] - (int)this.nextExp - this.nextLevelExpList[sliderIndex];
				float v2 = nextExpTemp / maxNextExp;
				this.expSlider.value = v2;
			}
			else
			{
				this.expSlider.value = 1.0f;
			}

			//ランクアップ判定
			if(isRankUp)
			{
				// The window opens, the count loop stops and the rank-up sound plays.
				rankUpWindow.gameObject.SetActive(true);
				SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.expCountSE);
				this.expCountSE = 0;

				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_PreQuest3", 0.5f);

				if(rUpList != null && rankUpIndex < rUpList.Length)
				{
					//ラベル有効化
					for(int i = 0; i < PlayerRankUpPartsList.Length; i++)
					{
						PlayerRankUpPartsList[i].gameObject.SetActive(true);
					}

					// The RANK row is always filled; cost, stamina and friend rows are filled only
					// when that value rises, and the rows left over are hidden.
					int prcount = 0;
					//RANK変化があるなら描画
					PlayerRankUpPartsList[prcount].setParam("RANK", "" + rUpList[rIndex].orank, "" + rUpList[this.rankUpIndex].nrank);
					prcount++;

					//コスト変化
					if(rUpList[this.rankUpIndex].ocost < rUpList[this.rankUpIndex].ncost)
					{
						PlayerRankUpPartsList[prcount].setParam("コスト", "" + rUpList[rIndex].ocost, "" + rUpList[this.rankUpIndex].ncost);
						prcount++;
					}

					//体力変化
					if(rUpList[this.rankUpIndex].ostamina < rUpList[this.rankUpIndex].nstamina)
					{
						PlayerRankUpPartsList[prcount].setParam("体力", "" + rUpList[rIndex].ostamina, "" + rUpList[this.rankUpIndex].nstamina);
						prcount++;
					}

					//フレンド変化
					if(rUpList[this.rankUpIndex].ofriend < rUpList[this.rankUpIndex].nfriend)
					{
						PlayerRankUpPartsList[prcount].setParam("フレンド上限", "" + rUpList[rIndex].ofriend, "" + rUpList[this.rankUpIndex].nfriend);
						prcount++;
					}

					//足りないのは非表示
					for(int i = prcount; i < PlayerRankUpPartsList.Length; i++)
					{
						PlayerRankUpPartsList[i].gameObject.SetActive(false);
					}

					// The entry's text is followed by a fixed message.
					this.rankUpLabel.text = rUpList[this.rankUpIndex].rtext + "体力が全回復しました。";
				}
			}

			// 獲得経験値と描画後必要な経験値
			this.getExpLabel.text = ((int)workExp).ToString();
			// The needed experience is floored at 0.
			var nextExp = this.nextLevelExpList[this.expIndex] - (int)workExp - nowExp;
			if(nextExp < 0)
			{
				nextExp = 0;
			}

			this.nextExpLabel.text = nextExp.ToString();
		}
		else
		{
			// ゲージとゲージの文字の更新
			if((int)workExp > getExp)
			{
				// Overshoot is clamped; otherwise the remaining amount shown by the slider shrinks
				// by one step.
				workExp = getExp;
			}
			else
			{
				this.nextExp -= this.addValue;
				if(this.nextExp < 0.0f)
				{
					this.nextExp = 0.0f;
				}
			}

			// 描画進捗をゲージに反映する
			if(this.nextLevelExpList != null && expIndex < this.nextLevelExpList.Length)
			{
				int sliderIndex = this.expIndex - 1;

				// 描画進捗をゲージに反映する
				if(this.nextLevelExpList != null && sliderIndex < this.nextLevelExpList.Length && sliderIndex >= 0)
				{
					// 次までの必要経験値
					float maxNextExp = this.nextLevelExpList[this.expIndex] - this.nextLevelExpList[sliderIndex];
					float nextExpTemp = this.nextLevelExpList[this.expIndex] - (int)this.nextExp - this.nextLevelExpList[sliderIndex];
					float v2 = nextExpTemp / maxNextExp;
					this.expSlider.value = v2;
				}
				else
				{
					this.expSlider.value = 1.0f;
				}

				// At a threshold workExp is pinned to it, e.g. nowExp 900 and threshold 1000 pin
				// workExp at 100, so counting resumes from there after OnRankUpClosed.
				if((int)workExp + nowExp >= this.nextLevelExpList[this.expIndex])
				{
					this.workExp = this.nextLevelExpList[this.expIndex] - this.nowExp;
					isRankUp = true;
					rankUpWindow.gameObject.SetActive(true);
					SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.expCountSE);
					this.expCountSE = 0;

					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_PreQuest3", 0.5f);

					if(rUpList != null && this.rankUpIndex < rUpList.Length)
					{
						//ラベル有効化
						for(int i = 0; i < PlayerRankUpPartsList.Length; i++)
						{
							PlayerRankUpPartsList[i].gameObject.SetActive(true);
						}

						int prcount = 0;
						//RANK変化があるなら描画
						PlayerRankUpPartsList[prcount].setParam("RANK", "" + rUpList[this.rankUpIndex].orank, "" + rUpList[this.rankUpIndex].nrank);
						prcount++;

						//コスト変化
						if(rUpList[this.rankUpIndex].ocost < rUpList[this.rankUpIndex].ncost)
						{
							PlayerRankUpPartsList[prcount].setParam("コスト", "" + rUpList[this.rankUpIndex].ocost, "" + rUpList[this.rankUpIndex].ncost);
							prcount++;
						}

						//体力変化
						if(rUpList[this.rankUpIndex].ostamina < rUpList[this.rankUpIndex].nstamina)
						{
							PlayerRankUpPartsList[prcount].setParam("体力", "" + rUpList[this.rankUpIndex].ostamina, "" + rUpList[this.rankUpIndex].nstamina);
							prcount++;
						}

						//フレンド変化
						if(rUpList[this.rankUpIndex].ofriend < rUpList[this.rankUpIndex].nfriend)
						{
							PlayerRankUpPartsList[prcount].setParam("フレンド上限", "" + rUpList[this.rankUpIndex].ofriend, "" + rUpList[this.rankUpIndex].nfriend);
							prcount++;
						}

						//足りないのは非表示
						for(int i = prcount; i < PlayerRankUpPartsList.Length; i++)
						{
							PlayerRankUpPartsList[i].gameObject.SetActive(false);
						}

						this.rankUpLabel.text = rUpList[this.rankUpIndex].rtext + "体力が全回復しました。";

						// Moves to the next rank-up entry for the following threshold.
						++this.rankUpIndex;
					}
				}
			}

			// 経験値の表示更新
			this.getExpLabel.text = ((int)workExp).ToString();

			// 必要経験値の表示更新
			if(this.nextLevelExpList != null && this.nextLevelExpList.Length > this.expIndex)
			{
				var nextExp = this.nextLevelExpList[this.expIndex] - (int)workExp - nowExp;
				if(nextExp < 0)
				{
					nextExp = 0;
				}

				this.nextExpLabel.text = nextExp.ToString();
			}
			else
			{
				// Past the last threshold the label shows 0 and the slider is full.
				isRankUp = false;
				this.nextExpLabel.text = "0";
				this.expSlider.value = 1.0f;
			}
		}
	}

    /// <summary>
    /// 描画終了を通知する
    /// </summary>
    public IEnumerator callNotifyFunction()
    {
        //終了時処理をここで呼ぶようにする
        yield return new WaitForSeconds(1.0f);

        // A tap in the meantime may already have finished the part and cleared isNotifyEnable.
        if(this.isNotifyEnable) {
            this.NotifyEnd();
        }
    }
    
	protected override void InitializeCore(QuestResultData data)
	{
		this.memhfScene = SceneManager.Instance.getHeaderFooterScene();
        this.playerNameLabel.text = GameDataCache.GUserStatus.name;
		this.getGold = data.updateGold;
		this.getExp = data.getRankExp;
		this.nowExp = data.nowRankExp;
		this.nextLevelExpList = data.nextLevelRankExp;
		rUpList = data.rUpList;
		// The first threshold compared is entry 1.
		this.expIndex = 1;
		// 次のランクまでの経験値
		this.nextExpLabel.text = this.nowExp.ToString();

		if(this.nextLevelExpList != null)
		{
			if(this.expIndex < this.nextLevelExpList.Length)
			{
				// E.g. entry 1 at 1000 with nowExp 850 shows 150 still needed.
				this.nextExp = this.nextLevelExpList[this.expIndex] - this.nowExp;
				this.nextExpLabel.text = ((int)this.nextExp).ToString();
			}
			else
			{
				this.nextExpLabel.text = "0";
			}
		}
		else
		{
			// ランクプレイヤーデータが壊れてるので数値初期化して非表示処理

			this.getExp = 0;
			this.nowExp = 0;
			this.nextExpLabel.text = this.nowExp.ToString();
			this.expSlider.value = 1.0f;
			this.isRankUp = false;
		}

        this.rankUpWindow.gameObject.SetActive(false);
        // Counting starts with the gold step.
        this.addValue = this.getGold / this.GET_FRAME;

        // サウンドの初期化
        this.goldCountSE = 0;
        this.expCountSE = 0;

		StartCoroutine(this.startAnimation());
	}

	public IEnumerator startAnimation()
	{
		var tween = MultiTweenerController.GetTweener(this.gameObject, "rankmain");
		if(tween != null)
		{
			tween.Play(true);
			yield return StartCoroutine(tween.WaitTween());
		}

        // Update counts only once the start tween has played.
        this.isUpdateEnable = true;
        yield return null;
	}

	public void OnRankUpClosed()
	{
		// Clearing isRankUp lets Update resume counting.
		isRankUp = false;

		SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.goldCountSE);
		this.goldCountSE = 0;

		SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.expCountSE);
		this.expCountSE = 0;
		
		expIndex ++;
		// Past the last threshold, the experience target is capped at the last threshold minus
		// nowExp and workExp is set to it, so the finishing branch below runs.
		if(expIndex >= this.nextLevelExpList.Length)
		{
			// もうランクアップする必要なし終了演出や
			this.workExp = this.getExp = this.nextLevelExpList[this.nextLevelExpList.Length - 1] - nowExp;
		}
		else
		{
			// nextExp becomes the full span of the new level, e.g. 1500 - 1000 = 500.
			this.nextExp = this.nextLevelExpList[this.expIndex] - this.nextLevelExpList[this.expIndex - 1];
			this.nextExpLabel.text = ((int)this.nextExp).ToString();
		}

		this.rankUpWindow.gameObject.SetActive(false);

		// もう一周必要ならしない＆終演を起動する
		if((int)workExp >= getExp)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.goldCountSE);
			SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.expCountSE);
			expCountSE = 0;

			//下側当たり判定のGameObject有効化
			this.notifyCollider.gameObject.SetActive(true);
			//NotifyEndを有効化
			this.isNotifyEnable = true;

			this.NotifyEnd();
		}
	}

	public override void NotifyEnd()
	{
		// 描画進行不可ならタップしても何も起こりません
		if(this.isNotifyEnable) {

			// nullチェックと挙動チェック
			if(!this.isUpdateEnable || !this.isParentUpdateEnable)
			{
				// Does nothing until counting is running.
				return;
			}

            // ランクアップされていたらタップしても何も起こりません
            if (this.isRankUp)
            {
                // An open rank-up window blocks finishing.
                return;
            }

            // Update is turned off before finishing so it cannot start the end step again.
            this.isUpdateEnable = false;
            base.NotifyEnd();

			// SE再生を止める.
			SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.goldCountSE);
			this.goldCountSE = 0;

			SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.expCountSE);
			this.expCountSE = 0;
			this.isNotifyEnable = false;
        }
		// スキップ処理
		else if((int)workGold < getGold)
		{
			// Before counting ends, the first tap finishes gold and the next finishes experience.
			this.updateGold(true);
		}
		// 経験値の徴収
		else if((int)workExp < getExp)
		{
			MBEDebug.Log("exp skip....");
			this.updateRank(true);
		}
	}
}
