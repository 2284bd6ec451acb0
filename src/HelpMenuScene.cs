/*
 * Help screen with three levels: main list, sub list and popup. Items move between a hidden safe
 * zone and the scroll grid. backEvent follows the level: pushBackEvent leaves the scene,
 * pushBackMainEvent returns to the main list, and pushBackSubEvent closes the popup. Every
 * transition waits on doingTransitionWait, sets isDoingTransition and clears it when done.
 * HelpMainItem and HelpSubItem share the same flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelpMenuScene : Scene
{
    public delegate void BackButtonEvent();

    [SerializeField]
    private HelpMainItem helpMenuItem;

    [SerializeField]
    private HelpPopupWindow window;

    [SerializeField]
    private GameObject safeZone;

    [SerializeField]
    private UIScrollView view;

    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private UIScrollBar bar;

    [SerializeField]
    private UISprite titleSprite;

    [SerializeField]
    private MultiTweenerController tweener;

    [SerializeField]
    private MultiTweenerController titleTweener;

    [SerializeField]
    private List<HelpMainItem> menuItems;

    /// <summary>
    /// The current back action, replaced at each level change and invoked by pushBackButton.
    /// </summary>
    private BackButtonEvent backEvent;
    /// <summary>
    /// Holds the main list's scroll bar value while a sub list is shown, and is reapplied by
    /// moveMainItemsFromView.
    /// </summary>
    private float barPosition;

    private bool isDoingTransition;

    /// <summary>
    /// Set by HelpMainItem when its sub list opens. It is used to park that item's sub items and to
    /// restore its title.
    /// </summary>
    private HelpMainItem targetMainItem;

    public GameObject SafeZone
    {
        get { return this.safeZone; }
        set { this.safeZone = value; }
    }

    public bool IsDoingTransition
    {
        get { return this.isDoingTransition; }
        set { this.isDoingTransition = value; }
    }

    public BackButtonEvent BackEvent
    {
        get { return this.backEvent; }
        set { this.backEvent = value; }
    }

    public UIScrollView ScrollView
    {
        get { return this.view; }
        set { this.view = value; }
    }

    public UIScrollBar ScrollBar
    {
        get { return this.bar; }
        set { this.bar = value; }
    }

    public HelpMainItem TargetMainItem
    {
        get { return this.targetMainItem; }
        set { this.targetMainItem = value; }
    }

    protected sealed override void Initialize()
    {
        SceneManager.Instance.SetAdditiveScene("headerandfooter"); //! ヘッダフッターシーンなんで
        SceneManager.Instance.SetBackGroundScene("homeBG"); //! ホーム演出背景なんで
        // At the top level, back leaves the scene.
        backEvent = pushBackEvent;
        barPosition = 0f;
    }

    protected override IEnumerator LoadCoroutine()
    {
        // Main items are built once from WordDefine.HELP_MAIN_ITEMS, parked, and then placed by
        // moveMainItemsFromView.
        if (this.menuItems == null || this.menuItems.Count <= 0)
        {
            this.menuItems = new List<HelpMainItem>();
            for (int i = 0; i < WordDefine.HELP_MAIN_ITEMS.Length; i++)
            {
                AppDefine.HelpMainItemData d = WordDefine.HELP_MAIN_ITEMS[i];

                HelpMainItem item = (HelpMainItem)Instantiate(this.helpMenuItem, Vector3.zero, Quaternion.identity);
                item.HelpMenu = this;
                item.Data = d;
                item.ID = i;
                this.addSafeZoon(item.transform);
                this.menuItems.Add(item);
            }
        }

        this.moveMainItemsFromView();

        //! そして出現して
        StartCoroutine(this.viewTweenerPlay(true));

        // The intro tween started above is not awaited, so it runs alongside this 0.15 second
        // fade.
        OverlayUIController.FadeIn(0.15f);
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());
    }

    protected override IEnumerator EndCoroutine()
    {
        // Closing the scene first closes any open popup, then plays the view out.
        yield return StartCoroutine (this.closePopup());

        yield return StartCoroutine (this.viewTweenerPlay(false));
    }

    public override void onCreateHeaderAndFooter()
    {
        HeaderAndFooterScene headerFooter = SceneManager.Instance.getHeaderFooterScene();
        if (headerFooter != null)
        {
            headerFooter.setNavigateMessage(new string[] {"基本操作やゲームに役立つ情報を確認できます。"});
        }
    }

    /// <summary>
    /// 戻るボタンを押したときのイベント
    /// </summary>
    public void pushBackButton()
    {
        // Does nothing when no back action is set.
        if(this.backEvent != null)
        {
            this.backEvent();
        }
    }

    public void setTitleSprite(string spriteName)
    {
        this.titleSprite.spriteName = spriteName;
        this.titleSprite.MakePixelPerfect();
    }

    public IEnumerator viewTweenerPlay(bool isforward)
    {
        this.titleTweener.Play(isforward);
        this.tweener.Play(isforward);
        // Both tweens start together; waiting on each in turn finishes once the slower one is
        // done.
        yield return StartCoroutine(this.tweener.WaitTween());
        yield return StartCoroutine(this.titleTweener.WaitTween());
    }

    public IEnumerator titleTweenerPlay(bool isforward)
    {
        this.titleTweener.Play(isforward);
        yield return StartCoroutine(this.titleTweener.WaitTween());
    }

    public void addViewChild(Transform t, bool isReposing = false)
    {
        // isReposing selects grid.AddChild instead of plain reparenting. Callers here use the
        // default and call gridReposing once after all items are added.
        if(isReposing)
        {
            this.grid.AddChild(t);
        }
        else
        {
            t.parent = this.grid.transform;
        }
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
    }
    public void gridReposing()
    {
        this.grid.Reposition();
    }

    public void viewReset()
    {
        this.view.ResetPosition();
        // The scroll bar goes to 0 here; moveMainItemsFromView then overwrites it with the saved
        // barPosition.
        this.bar.value = 0;
        this.view.UpdatePosition();
    }

    public void addSafeZoon(Transform t)
    {
        // Reparents to the safe zone, which parks an item outside the grid.
        t.parent = this.safeZone.transform;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
    }

    public void moveMainItemsFromSafeZone()
    {
        foreach (HelpMainItem item in this.menuItems)
        {
            this.addSafeZoon(item.transform);
        }
        // Records the main list's scroll before it is replaced by a sub list.
        this.barPosition = this.bar.value;
    }

    public IEnumerator openPopup(string titleSpriteName, string title, string text)
    {
        this.setTitleSprite(titleSpriteName);
        this.window.Open(title, text);
        yield return StartCoroutine(this.window.WaitTween());
    }

    public IEnumerator closePopup()
    {
        this.window.Close();
        yield return StartCoroutine(this.window.WaitTween());
    }

    public void moveMainItemsFromView()
    {
        //前回のサブアイテムたちをセーフゾーンにしまう
        if(this.targetMainItem != null)
        {
            // Parks the previous sub items so the grid holds only main items before repositioning.
            this.targetMainItem.moveSubItemsFromSafeZoon();
        }

        foreach (HelpMainItem item in this.menuItems)
        {
            this.addViewChild(item.transform);
        }

        this.gridReposing();
        this.viewReset();
        // Back reverts to leaving the scene, matching the top level.
        this.backEvent = pushBackEvent;
        this.bar.value = this.barPosition;

        // The title sprite returns to the main help title.
        this.setTitleSprite("text_title_help");
    }

    /// <summary>
    /// 処理中以外を検知してサインを返すとこ
    /// </summary>
    public IEnumerator doingTransitionWait()
    {
        while (this.isDoingTransition) yield return null;
    }

    //ベース画面に戻る
    public void pushBackEvent()
    {
        // Leaves help for the OtherMenu scene.
        SceneManager.Instance.SetNextSceneAdditive("OtherMenu", true);
    }

    public void pushBackMainEvent()
    {
        // Back presses during a transition are ignored.
        if(this.isDoingTransition) return;

        StartCoroutine(this.transitionFromMain());
    }

    //ポップアップからサブに戻る
    public void pushBackSubEvent()
    {
        if(this.isDoingTransition) return;
        
        StartCoroutine(this.transitionFromSub());
    }

    //メインに来た
    public IEnumerator transitionFromMain()
    {
        //遷移中は使わせないぜ☆
        yield return StartCoroutine(this.doingTransitionWait());
        this.isDoingTransition = true;

        //今あるアイテムをどこかに待機させる
        yield return StartCoroutine(this.viewTweenerPlay(false));
        // The items are swapped while the view is hidden, between the out and in tweens.
        this.moveMainItemsFromView();
        yield return StartCoroutine(this.viewTweenerPlay(true));

        this.isDoingTransition = false;
    }

    //サブに来た
    public IEnumerator transitionFromSub()
    {
        yield return StartCoroutine(this.doingTransitionWait());
        this.isDoingTransition = true;

        // The title starts hiding at the same time as the popup closes.
        this.titleTweener.Play(false);

        //ポップアップを消す
        yield return StartCoroutine(this.closePopup());

        //タイトル変える
        yield return StartCoroutine(this.titleTweener.WaitTween());
        // Restores the sub list's title only when a main item was recorded.
        if (this.targetMainItem != null)
        {
            this.targetMainItem.setTitleSprite();
        }
        // Back now returns from the sub list to the main list.
        this.BackEvent = this.pushBackMainEvent;

        //ビューを表示する
        yield return StartCoroutine(this.viewTweenerPlay(true));
        this.isDoingTransition = false;
    }

    //ポップアップに行く
    public IEnumerator transitionFromPopup(AppDefine.HelpSubItemData data)
    {
        // Null data returns at once, without waiting or setting the flag.
        if (data == null) yield break;

        yield return StartCoroutine(this.doingTransitionWait());
        this.isDoingTransition = true;

        //あるアイテムを戻れ
        yield return StartCoroutine(this.viewTweenerPlay(false));

        // サブから親に戻るためのbackeventを渡す
        this.BackEvent = this.pushBackSubEvent;

        //ポップアップを開ける
        yield return StartCoroutine(
            this.openPopup(data.resource,
                           data.title,
                           data.text
            )
        );

        // popupが開いた前提でタイトルアイテムを移動させ、妥当VIEWを表示させる
        this.titleTweener.Play(true);
        // The title is shown again only after the popup has finished opening.
        yield return StartCoroutine(this.titleTweener.WaitTween());

        this.isDoingTransition = false;
    }
}
