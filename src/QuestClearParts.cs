/*
 * Shows quest-clear rewards. When the quest is cleared with at least one reward, it creates one
 * icon per reward centred in a row, sets each up as a GachaResultItem, plays the "questmain" tween
 * and a sound, and marks the animations finished after a wait. Icons report back through
 * onFinishedItemAnimation: a new reward matching an entry in getMenuCardParamList opens the
 * CharacterGet scene, and NotifyChanged resumes afterwards; other icons start the next one through
 * nextAnimation. NotifyEnd either skips the running icon or, once isGachaAnimationFinished is
 * true, closes the tween and may send the callback message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエストクリアパーツ.
/// </summary>
public class QuestClearParts : ResultParts
{
    /// <summary>
    /// アイコンの間隔.
    /// </summary>
    [SerializeField]
    private int iconOffset = 120;

    /// <summary>
    /// アイコンプレハブ.
    /// </summary>
    [SerializeField]
    private GameObject iconPrefab;

    /// <summary>
    /// 報酬一覧のContainer.
    /// </summary>
    [SerializeField]
    private Transform iconContainer;

    /// <summary>
    /// 報酬のタイトル.
    /// </summary>
    [SerializeField]
    private UILabel rewardTitleLabel;

    /// <summary>
    /// 報酬の説明文.
    /// </summary>
    [SerializeField]
    private UILabel rewardExplainLabel;

    /// <summary>
    /// ガチャ用のアイテムアイコンアトラスローダ.
    /// </summary>
    [SerializeField]
    private ItemAtlasLoader itemAtlasLoader;

    /// <summary>
    /// 生成したアイテムのGameObject保持用リスト.
    /// </summary>
    public List<GameObject> cardObjList = new List<GameObject>();

    /// <summary>
    /// 演出アニメーション数マックス.
    /// </summary>
    int animationCountMax;

    /// <summary>
    /// 現在の演出Index.
    /// </summary>
    int currentCharacterIndex;

    /// <summary>
    /// 演出アニメーションが終了したか.
    /// </summary>
    bool isGachaAnimationFinished;

    /// <summary>
    /// ガチャ演出が新キャラ出現か.
    /// </summary>
    bool isGachaNew;

    /// <summary>
    /// ポップアップが表示されているか.
    /// </summary>
    bool isPopuped;

    /// <summary>
    /// 初期化処理.
    /// </summary>
    private void Awake()
    {
        // Blanked in Awake so nothing stale shows before InitializeCore fills the labels.
        rewardTitleLabel.text = string.Empty;
        rewardExplainLabel.text = string.Empty;
        this.animationCountMax = 0;
    }

    /// <summary>
    /// コアの初期化処理処理.
    /// </summary>
    /// <param name="data">データ</param>
    protected override void InitializeCore(QuestResultData data)
    {
        this.iconContainer.gameObject.SetActive(true);
        // The atlas loader is taken from the parent scene, not from the serialized itemAtlasLoader
        // field.
        ItemAtlasLoader atlasLoader = parentScene.GetComponent<ItemAtlasLoader>();
        
        // 報酬がなかった時飛ばす
        isPopuped = false;
        // Rewards are shown only when the quest is cleared and questReward is non-null and
        // non-empty.
        if (data.isQuestClear && data.questReward != null && data.questReward.Length > 0)
        {
            // With isPopuped true, the first finished NotifyEnd only resets the flag instead of
            // sending the callback message.
            this.isPopuped = true;
            float rootTime = 0f;
            float endTime = 0f;
            this.rewardTitleLabel.text = data.questRewardTitle;
            this.rewardExplainLabel.text = data.questRewardText;

            var rewardCount = data.questReward.Length;

            // 演出アニメーション回数
            animationCountMax = rewardCount;
            for (int i = 0; i < rewardCount; i++)
            {
                var item = (GameObject)Instantiate(this.iconPrefab, Vector3.zero, Quaternion.identity);
                item.SetActive(true);
                // Scale is read before reparenting and written back after, because setting
                // transform.parent keeps world scale and would otherwise change localScale under a
                // scaled container.
                var scale = item.transform.lossyScale;
                var pos = item.transform.localPosition;
                item.transform.parent = this.iconContainer;
                item.transform.localScale = scale;
                // Centres the row: with offset 120 and three rewards, i = 0, 1, 2 adds -120, 0 and
                // +120 to x.
                pos.x += (this.iconOffset * i) - (this.iconOffset * (rewardCount - 1) * 0.5f);
                item.transform.localPosition = pos;

                // ガチャの演出セットアップ
                var grItem = item.GetComponent<GachaResultItem>();
                // Icons without a GachaResultItem get only placement and the tween.
                if (grItem != null)
                {
                    // Rewards not marked new hide the NEW icon; new ones get IsNewAnimation set
                    // instead.
                    if (!data.questReward[i].isNew)
                    {
                        // NEW表示をお休み
                        grItem.hiddenNewIcon();
                    }
                    else
                    {
                        grItem.IsNewAnimation = true;
                    }

                    // アイテムかカード種別
                    if (data.questReward[i].master_category == "item")
                    {
                        // Items use a sprite from ItemAtlas and cards load their own icon; any
                        // other category gets no image set here.
                        grItem.setAtlas(atlasLoader.getAtlas("ItemAtlas"), data.questReward[i].resource, data.questReward[i].rare);
                    }
                    else if (data.questReward[i].master_category == "card")
                    {
                        grItem.loadIcon(data.questReward[i].resource, data.questReward[i].rare);
                    }

                    // Index comes back through onFinishedItemAnimation so it can find the matching
                    // reward.
                    grItem.Index = i;
                    grItem.OnAnimationFinishedCallFunc = this.onFinishedItemAnimation;
                    grItem.finished();
                }

                var tween = item.GetComponent<TweenPosition>();
                rootTime = i * 0.01f;
                endTime = 0.1f;
                // from and to are the same point, so the tween leaves the position unchanged; each
                // starts 0.01 s later than the one before and lasts 0.1 s.
                tween.from = new Vector3(pos.x, pos.y, 0f);
                tween.to = new Vector3(pos.x, pos.y, 0f);
                tween.delay = rootTime;
                tween.duration = endTime;
                tween.enabled = true;
                tween.Play();

                this.cardObjList.Add(item);
            }

            // Sets isGachaAnimationFinished once the questmain tween and a further 0.8 s have
            // passed.
            StartCoroutine(this.onFinishTweenPositionCoroutineStart(0.8f));
            StartCoroutine(this.StartPopSE());
        }
        else
        {
            // 通常クエストで報酬なしの場合は即終了
            this.isGachaAnimationFinished = true;
            // The flag is set first so NotifyEnd takes its finishing branch, and with isPopuped
            // false it sends the callback message.
            NotifyEnd();
        }
    }
    /// <summary>
    /// お楽しみの効果音を鳴らすコルーチン.
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartPopSE()
    {
        yield return new WaitForSeconds(0.1f);
        // Runs 0.1 s after the icons are set up.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_PreQuest3", 0.5f);
    }

    /// <summary>
    /// アイテムアニメーション終了.
    /// </summary>
    public void onFinishedItemAnimation(int index, bool isSkip)
    {
        // 新キャラか判定して再生させる for キー配布用キャラ
        var menuCardParamList = new List<MenuCardParam>();
        // Rewards are read from QuestManager's questResult, not from the data given to
        // InitializeCore; an index outside that array never opens the character scene.
        if (QuestManager.Instance.questResult.questReward != null && index < QuestManager.Instance.questResult.questReward.Length)
        {
            if (QuestManager.Instance.questResult.questReward[index].isNew)
            {
                // 0円ガチャの新キャラ出現のパラメータを取得
                var manageId = QuestManager.Instance.questResult.questReward[index].manageId;
                // Only the first param with the same manageId is taken.
                foreach (var param in QuestManager.Instance.questResult.getMenuCardParamList)
                {
                    if (param.manageId == manageId)
                    {
                        menuCardParamList.Add(param);
                        break;
                    }
                }
            }
        }

        if (menuCardParamList.Count > 0)
        {
            // The last index marks all animations finished even though the character scene is
            // about to open.
            if (index >= this.animationCountMax - 1)
            {
                this.isGachaAnimationFinished = true;
            }

            this.isGachaNew = true;

            // シーン遷移用パラメータをセット
            CharacterGetScene.s_BackSceneName = "Result";
            // Static fields pass the new card list and the scene to return to over to
            // CharacterGet.
            CharacterGetScene.s_NewGetCardList = menuCardParamList;

            StartCoroutine(this.playCharacterGet());
        }
        else
        {
            // 通常アイテム or 既出キャラクター
            if (index >= this.animationCountMax - 1)            {

                MBEDebug.Log("this.isGachaAnimationFinished = true");
                this.isGachaAnimationFinished = true;
            }
            else
            {
                // Any icon but the last starts the next one after 0.5 s.
                StartCoroutine(this.onFinishTweenPositionCoroutine(0.5f));
            }
        }
    }

    /// <summary>
    /// キャラクター表示のシーンを起動させる.
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator playCharacterGet()
    {
        OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);
        // The scene change waits until the fade has finished.
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());

        SceneManager.Instance.SetNextSceneOnCache("CharacterGet", false);
    }

    /// <summary>
    /// 終了演出開始.
    /// </summary>
    /// <param name="waittime">ウェイト時間</param>
    public IEnumerator onFinishTweenPositionCoroutineStart(float waittime)
    {
        // 下に降りる
        var tween = MultiTweenerController.GetTweener(this.gameObject, "questmain");
        if (tween != null)
        {
            tween.Play(true);
            yield return StartCoroutine(tween.WaitTween());
        }

        // 挙動終了
        yield return new WaitForSeconds(waittime);
        // Set even when no questmain tweener is found.
        this.isGachaAnimationFinished = true;
    }

    /// <summary>
    /// 各アイテムTweenPosition終了.
    /// </summary>
    /// <param name="waittime">終了まで待つ時間</param>
    public IEnumerator onFinishTweenPositionCoroutine(float waittime)
    {
        // 挙動終了まで待機
        yield return new WaitForSeconds(waittime);

        // 次へ
        this.nextAnimation();
    }

    /// <summary>
    /// 次の演出へ.
    /// </summary>
    /// <returns></returns>
    public bool nextAnimation()
    {
        // currentCharacterIndex counts the icons started so far; false is returned once every icon
        // has been started.
        if (this.currentCharacterIndex < this.cardObjList.Count)
        {
            var grItem = this.cardObjList[this.currentCharacterIndex].GetComponent<GachaResultItem>();
            grItem.startAnimation();
            currentCharacterIndex++;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 選択からの復帰.
    /// </summary>
    public override void NotifyChanged()
    {
        if (this.isGachaNew)
        {
            // Icons already started are put back into their finished state, and the next one
            // starts after 0.8 s.
            for (int i = 0; i < this.currentCharacterIndex; ++i)
            {
                if (i < this.cardObjList.Count)
                {
                    var grItem = this.cardObjList[i].GetComponent<GachaResultItem>();
                    grItem.finished();
                }
            }

            StartCoroutine(this.onFinishTweenPositionCoroutine(0.8f));
        }
    }

    /// <summary>
    /// リザルト終了通知.
    /// </summary>
    public override void NotifyEnd()
    {
        MBEDebug.LogWarning("QuestClearParts NotifyEnd");
        // Until the animations are finished, a tap skips the running icon instead of ending the
        // part.
        if (this.isGachaAnimationFinished)
        {
            var tween = MultiTweenerController.GetTweener(this.gameObject, "questmain");
            if (tween != null)
            {
                tween.Play(false);
            }

            // The questmain tween plays backward on each finished call; with a reward popup, the
            // first call only clears isPopuped and a later call sends the message.
            if (this.callbackMsg.obj != null)
            {
                if (!this.isPopuped)
                {
                    this.callbackMsg.obj.SendMessage(this.callbackMsg.methodName);
                }

                this.isPopuped = false;
            }
        }
        else
        {
            // アニメーションをスキップさせる
            if (this.currentCharacterIndex > 0 && this.currentCharacterIndex <= this.cardObjList.Count)
            {
                var grItem = this.cardObjList[this.currentCharacterIndex - 1].GetComponent<GachaResultItem>();
                if (grItem.IsAnimationSkipEnamble)
                {
                    grItem.animationSkip();
                }
            }
        }
    }
}
