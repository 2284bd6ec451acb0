/*
 * Builds one QuestDeckItem per entry of GameDataCache.deckList by cloning a hidden template into
 * an NGUI grid, then works out which deck is centred in a horizontal scroll view. Initialize must
 * run as a coroutine before Update or pushNextButton can be used, because both read the filled
 * deckList. While the user is not dragging, Update recomputes deckIndex from the scroll offset and
 * greys out decks that cannot start the quest. pushNextButton sends the chosen deck's DeckId to
 * the callback given to Initialize. ClearObjects and Finalize destroy the clones.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;

public class DeckList : MonoBehaviour
{
    public delegate void onPushItem(int deckSlotId);

    const float DECK_GUIDE_OFFSET = 20;

    [SerializeField]
    GameObject deckBase;

    [SerializeField]
    UIGrid deckContainer;

    [SerializeField]
    UIScrollView scroll;

    [SerializeField]
    int deckIndex;

    onPushItem onPushItemFunc;

    [SerializeField]
    DeckEdit_ScrollGuide guide;

    [SerializeField]
    UISprite graySprite;
    [SerializeField]
    string selectSprite = string.Empty;
    [SerializeField]
    string nonSelectSprite = string.Empty;

    /// <summary>
    /// デッキリスト.
    /// </summary>
    List<QuestDeckItem> deckList = new List<QuestDeckItem>();
    List<UISprite> deckGuideList = new List<UISprite>();

    void Start()
    {
    }

    /// <summary>
    /// デッキインデックスを戻す
    /// </summary>
    public void shiftBack() {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common5", 0.5f);
        // Only the scroll guide is shifted here; deckIndex itself is recomputed from the scroll
        // position in Update.
        guide.onShift(-1);
    }

    /// <summary>
    /// デッキインデックスを上げる
    /// </summary>
    public void shiftNext() {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common5", 0.5f);
        guide.onShift(+1);
    }

    public void Play(bool forward = true)
    {
        // トゥイーンがある場合はそれを再生する。
        MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "all");
        if (tween != null)
        {
            tween.Play(forward);
        }
    }

    public IEnumerator weightTween()
    {
        // トゥイーンが終了するまで待つ
        MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "all");
        yield return StartCoroutine(tween.WaitTween());
    }

    public IEnumerator Initialize(ulong friendId, onPushItem func, QuestStageParams param, PreQestScene scene)
    {
        this.onPushItemFunc = func;

        // The cached deck type is offset by 10 to get a list index, e.g. a CurrentDeckType of 12
        // starts at index 2.
        deckIndex = GameDataCache.CurrentDeckType-10;

        // デッキ情報がとれてる
        if (GameDataCache.deckList != null)
        {
            int deckTotal = GameDataCache.deckList.Count;
            this.guide.Initialize(deckIndex, deckTotal);

            // スクロールバーを生成する.
            var guideNum = 0;

            // ベースは非表示にしておく。
            deckBase.SetActive(false);

            foreach (var kvp in GameDataCache.deckList)
            {
                // The template is hidden before cloning, so each clone is switched on by hand.
                GameObject inst = (GameObject)Instantiate(deckBase, Vector3.zero, Quaternion.identity);
                inst.SetActive(true);

                QuestDeckItem deckItem = inst.GetComponent<QuestDeckItem>();

                Vector3 iconScale = inst.transform.localScale;

                // The scale is read before AddChild because reparenting into the grid can change
                // it; it is restored straight after.
                deckContainer.AddChild(inst.transform);

                // ディレクター初期化でプレハブのSACLSEが効くのでここで整える。
                inst.transform.localScale = iconScale;

                // デッキ編成
                yield return StartCoroutine(deckItem.Initialize(kvp.Value, friendId, param, scene));

                // 取得デッキリストに追加
                deckList.Add(deckItem);

                guideNum++;
            }
        }

        UpdateScrollable();
    }

    /// <summary>
    /// デッキUIを破棄する。
    /// </summary>
    public void ClearObjects()
    {
        // PointObjectを外してから削除する。
        guide.removePointObject();

        // Unity's Destroy takes effect at the end of the frame, so each guide image is unparented
        // first to drop it from the hierarchy at once.
        foreach (var img in deckGuideList) {
            img.transform.parent = null;
            Destroy(img.gameObject);
        }
        deckGuideList.Clear();

        foreach (var deck in deckList)
        {
            // NGUIの登録解除処理
            deckContainer.RemoveChild(deck.transform);

            Destroy(deck.gameObject);
        }
        deckList.Clear();
    }

    public IEnumerator Finalize()
    {
        ClearObjects();

        yield return null;
    }

    void Update()
    {
        if (!this.scroll.isDragging)
        {
            UpdateCurrentDeck();
        }
    }

    void UpdateCurrentDeck()
    {
        // The scroll view's content moves opposite to the scroll, so negating its x gives the
        // offset to compare with item positions.
        float scrollpos = -this.scroll.transform.localPosition.x;

        // Picks the neighbour nearest the offset, splitting at the midpoint. With items at x 0,
        // 300 and 600 and an offset of 200, i = 0 matches (200 <= 300), the midpoint is 150, and
        // deckIndex becomes 1. An offset past the last item leaves deckIndex unchanged.
        for (int i = 0; i < deckList.Count - 1; ++i)
        {
            if (scrollpos <= deckList[i + 1].transform.localPosition.x)
            {
                if (scrollpos >= (deckList[i + 1].transform.localPosition.x + deckList[i].transform.localPosition.x) * 0.5f)
                {
                    deckIndex = i + 1;
                }
                else
                {
                    deckIndex = i;
                }
                break;
            }
        }

        UpdateScrollable();

        if ( deckIndex < deckList.Count ) {
            // The grey cover is shown when the centred deck cannot begin the quest.
            graySprite.gameObject.SetActive( ! deckList[deckIndex].IsBeginQuest );
        }
    }

    void UpdateScrollable()
    {
    }

    public void pushNextButton()
    {
        int deckSlot = 0;
        // Falls back to the last deck when deckIndex is outside the list.
        QuestDeckItem deck = deckList[deckList.Count -1];
        if ( deckIndex >= 0 && deckIndex < deckList.Count ) {
            deck = deckList[deckIndex];
            deckSlot = deck.DeckId;
        }

        // 左にいったあと右いったあとのアクセスは最後の数を参照する。
        if (deckSlot == 0) {
            // deckSlot is still 0 here if the index was out of range or the selected deck's DeckId
            // is 0, and in both cases the last deck's id is used.
            deckSlot = deckList[deckList.Count -1].DeckId;
        }

        // Decks that cannot begin the quest are ignored: no sound plays and the callback is not
        // called.
        if ( ! deck.IsBeginQuest ) {
            return;
        }

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Puzzle1",0.5f);

        if (this.onPushItemFunc != null)
        {
            this.onPushItemFunc(deckSlot);
        }
    }
}
