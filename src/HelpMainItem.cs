/*
 * One entry in the top help list. Setting HelpMenu links drag scrolling to the scene's scroll
 * view, and setting Data applies the title sprite. A tap runs transitionFromSub, which waits on
 * and then holds the scene's shared IsDoingTransition flag. It hides the view, parks the main
 * items, builds the sub items once from data.subItems by cloning original, puts them in the grid,
 * sets the back action to return to the main list, and plays the view back in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelpMainItem : MonoBehaviour 
{
    [SerializeField]
    private HelpSubItem original;

    [SerializeField]
    private UISprite titleSplite;

    [SerializeField]
    private UIDragScrollView dragScrollView;

    [SerializeField]
    private AppDefine.HelpMainItemData data;

    [SerializeField]
    private List<HelpSubItem> items;

    private HelpMenuScene helpMenu;

    /// <summary>
    /// Must be set before pushEvent runs, because the tap handler reads helpMenu directly.
    /// </summary>
    public HelpMenuScene HelpMenu
    {
        get { return this.helpMenu;}
        set 
        { 
            this.helpMenu = value;
            if(this.dragScrollView != null)
            {
                // Dragging this item then scrolls the scene's list instead of doing nothing.
                this.dragScrollView.scrollView = this.helpMenu.ScrollView;
            }
        }
    }

    public AppDefine.HelpMainItemData Data
    {
        get { return this.data;}
        set 
        { 
            this.data = value;
            if(this.data != null && this.titleSplite != null)
            {
                this.titleSplite.spriteName = this.data.resource;
                this.titleSplite.MakePixelPerfect();
            }
        }
    }

    public int ID
    {
        // The index is zero-padded to four digits, so 7 names the object "Main_0007".
        set { this.gameObject.name = "Main_" + string.Format("{0:D4}", value); }
    }

    public void pushEvent()
    {
        // Taps during another transition are dropped rather than queued.
        if(this.helpMenu.IsDoingTransition) return;

        StartCoroutine(this.transitionFromSub());
    }

    public IEnumerator transitionFromSub()
    {
        // Entries without sub data exit before touching the transition flag.
        if(this.data == null || this.data.subItems == null) yield break;

        //遷移中は入力を受け付けない
        yield return StartCoroutine(this.helpMenu.doingTransitionWait());
        // Set only after the wait, so two transitions never overlap; it is cleared at the end.
        this.helpMenu.IsDoingTransition = true;

        //今あるアイテムをどこかに待機させる
        yield return StartCoroutine(this.helpMenu.viewTweenerPlay(false));
        // This parks the main items in the safe zone and saves the scroll bar value for the return
        // trip.
        this.helpMenu.moveMainItemsFromSafeZone();

        //のちのちの作業を送りやすくするためにここでメインを保存
        this.helpMenu.TargetMainItem = this;

        //サブアイテムを作ってください
        if(this.items == null || this.items.Count <= 0)
        {
            // Sub items are created only on the first visit and reused afterward, one per element
            // of data.subItems.
            this.items = new List<HelpSubItem>();
            for(int i = 0; i < this.data.subItems.Length; i++)
            {
                AppDefine.HelpSubItemData d = this.data.subItems[i];

                HelpSubItem item = (HelpSubItem)Instantiate(this.original, Vector3.zero, Quaternion.identity);
                item.Data = d;
                item.ID = i;
                item.HelpMenu = this.helpMenu;
                // Each new item starts parked in the safe zone and is moved into the grid by the
                // loop below.
                this.helpMenu.addSafeZoon(item.transform);
                this.items.Add(item);
            }
        }
        //サブアイテムたちをviewに配置します
        foreach(HelpSubItem item in this.items)
        {
            this.helpMenu.addViewChild(item.transform);
        }
        // Waits one frame after reparenting before the grid is repositioned.
        yield return null;

        //グリッドを再配置して新しいアイテムを並べる
        this.helpMenu.gridReposing();

        //リセットパーフェクト
        this.helpMenu.viewReset();

        //戻る予約
        this.helpMenu.BackEvent = this.helpMenu.pushBackMainEvent;

        //タイトルスプライト
        this.setTitleSprite();

        //タイトル動くぞ
        yield return StartCoroutine(this.helpMenu.viewTweenerPlay(true));
        // Releases the shared flag so new taps and back presses are accepted again.
        this.helpMenu.IsDoingTransition = false;
    }

    //セーフゾーンに行ってもらいましょう
    public void moveSubItemsFromSafeZoon()
    {
        // The scene calls this when returning to the main list, so these sub items leave the grid.
        if(this.items == null || this.items.Count <= 0) return;
        foreach(HelpSubItem item in this.items)
        {
            this.helpMenu.addSafeZoon(item.transform);
        }
    }

    /// <summary>
    /// Restores the scene's title sprite from this entry's data; the scene uses it when returning
    /// from a popup.
    /// </summary>
    public void setTitleSprite()
    {
        if(this.data != null)
        {
            this.helpMenu.setTitleSprite(this.data.resource);
            this.titleSplite.MakePixelPerfect();
        }
    }
}
