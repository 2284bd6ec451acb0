/*
 * One entry in a help sub list. Setting HelpMenu links drag scrolling to the scene's scroll view,
 * and setting Data applies the title sprite. A tap asks the scene to open the popup with this
 * entry's data, unless a transition is running.
 */
using UnityEngine;

public class HelpSubItem : MonoBehaviour 
{
    [SerializeField]
    private UIDragScrollView dragScrollView;

    [SerializeField]
    private UISprite titleSprite;

    [SerializeField]
    private AppDefine.HelpSubItemData data;

    private HelpMenuScene helpMenu;

    public HelpMenuScene HelpMenu
    {
        get { return this.helpMenu;}
        set 
        { 
            this.helpMenu = value;
            if(this.dragScrollView != null)
            {
                this.dragScrollView.scrollView = this.helpMenu.ScrollView;
            }
        }
    }

    public AppDefine.HelpSubItemData Data
    {
        get { return this.data;}
        set 
        { 
            this.data = value;
            if(this.data != null && this.titleSprite != null)
            {
                this.titleSprite.spriteName = this.data.resource;
                this.titleSprite.MakePixelPerfect();
            }
        }
    }

    public int ID
    {
        // The index is zero-padded to four digits, so 3 names the object "Sub_0003".
        set { this.gameObject.name = "Sub_" + string.Format("{0:D4}", value); }
    }

    public void pushEvent()
    {
        // The coroutine runs on this item but uses the scene's shared flag, which stops
        // overlapping transitions.
        if(this.helpMenu.IsDoingTransition) return;

        //ポップアップへ遷移
        StartCoroutine(this.helpMenu.transitionFromPopup(data));
    }
}
