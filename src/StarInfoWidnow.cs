/*
 * Shows the three star goals of one stage in a popup, with each goal's state and the first reward
 * icon for each goal. setStarInfo fills the goal texts from the stage's thresholds, marks each
 * star by the same rules the stage list uses, and starts loading the rewards. setCombo can later
 * light the combo star from a live combo count. Loads run one at a time through isLoading, so
 * quick successive calls fill the icons in order.
 */
using UnityEngine;
using System.Collections;

public class StarInfoWidnow : MonoBehaviour {

    [SerializeField]
    private UILabel easyText;
    [SerializeField]
    private UILabel normalText;
    [SerializeField]
    private UILabel hardText;
    
    [SerializeField]
    private UISprite easyIcon;
    [SerializeField]
    private UISprite normalIcon;
    [SerializeField]
    private UISprite hardIcon;
    
    [SerializeField]
    private UISprite easyEndIcon;
    [SerializeField]
    private UISprite normalEndIcon;
    [SerializeField]
    private UISprite hardEndIcon;
    
    [SerializeField]
    private DrawingSwitchingIcon rowRewardIcon;
    [SerializeField]
    private DrawingSwitchingIcon middleRewardIcon;
    [SerializeField]
    private DrawingSwitchingIcon higthRewardIcon;
    
    [SerializeField]
    private PopupSimple popup;
    
    /// <summary>
    /// The middle goal's combo threshold, copied from middleturn by setStarInfo.
    /// </summary>
    [SerializeField]
    private int comboCount;
    
    /// <summary>
    /// The combo already recorded for the stage; setCombo ignores lower values.
    /// </summary>
    private int oldComboCount;
    
    private bool isLoading = false;

	private void Awake(){
	    easyText.text = "初級\nノーコンテニューでクリアする";
	    normalText.text = "中級\n0コンボを達成する";
	    hardText.text = "上級\n0ターン以内にクリア";
	    // Until setStarInfo runs, the texts show zero thresholds and every star is off.
	    changeStar(easyEndIcon, easyIcon, false);
	    changeStar(normalEndIcon,normalIcon,false);
	    changeStar(hardEndIcon,hardIcon,false);
	}

    public void Open()
    {
        if (popup != null)
        {
            popup.Open(string.Empty, string.Empty, null, null);
        }
    }
    public void Close()
    {
        popup.Close();
    }
    
    public void setStarInfo(QuestStageParams stage)
    {
        rowRewardIcon.clear();
		middleRewardIcon.clear();
		higthRewardIcon.clear();
		StartCoroutine(load(stage));
       
	    easyText.text = "初級\nノーコンテニューでクリアする";
	    normalText.text = "中級\n" + stage.middleturn + "コンボを達成する";
	    hardText.text = "上級\n" + stage.hardturn + "ターン以内にクリア";
	    
	    comboCount = stage.middleturn;
	    oldComboCount = stage.Combo;
	    
	    // Each star needs a cleared stage (status 4 or 10). Easy needs no retries, normal needs
	    // Combo of at least middleturn, and hard needs Turn of at most hardturn.
	    changeStar(easyEndIcon,easyIcon, (stage.status > 3) && (stage.Retry == 0));
	    changeStar(normalEndIcon,normalIcon, (stage.status > 3) &&(stage.middleturn <= stage.Combo));
	    changeStar(hardEndIcon,hardIcon, (stage.status > 3) && (stage.hardturn >= stage.Turn));
    }
    
    public IEnumerator resourceLoad(RewardData data, DrawingSwitchingIcon icon){
        
        if(icon == null){
            yield break;
        }
        
        string path = string.Empty;
        
        // Cards load one texture bundle per sprite name, and items take their sprite from a shared
        // item atlas. Any other category leaves the icon cleared.
        if(data.Category == "card")
        {
            path = "Card/iconbattle/" + data.SpriteName + "_iconbattle.ast";

            RENTEVANDebug.Log(path);
            yield return StartCoroutine(AssetBundleManager.Instance.LoadSingle(path, typeof(Texture2D),true));
            icon.rendering( AssetBundleManager.Instance.GetMainAsset( "Card/iconbattle/" + data.SpriteName + "_iconbattle.ast", typeof(Texture2D) ) as Texture2D );
        }
        else if( data.Category == "item" )
        {
            path = "Item/ItemAtlas.ast";

            RENTEVANDebug.Log(path);
            yield return StartCoroutine(AssetBundleManager.Instance.LoadInvoled(path,"ItemAtlas", typeof(GameObject)));
            GameObject go = AssetBundleManager.Instance.GetAsset(path,"ItemAtlas", typeof(GameObject)) as GameObject;
            if (go != null)
            {
                icon.rendering(go.GetComponent<UIAtlas>(), data.SpriteName);
            }
        }
    }
    
    public IEnumerator load(QuestStageParams stage){
        // Waits while another load runs, so reward icons from successive calls load one call at a
        // time.
        while(isLoading){
            yield return null;
        }
        isLoading = true;
        if(stage.rrl != null && stage.rrl.Length > 0){
            yield return StartCoroutine(resourceLoad(stage.rrl[0], rowRewardIcon));
        }
        
        if(stage.mrl != null && stage.mrl.Length > 0){
            yield return StartCoroutine(resourceLoad(stage.mrl[0], middleRewardIcon));
        }
        
        if(stage.hrl != null && stage.hrl.Length > 0){
            yield return StartCoroutine(resourceLoad(stage.hrl[0], higthRewardIcon));
        }
        isLoading = false;
    }
    public void setCombo(int combo)
    {
        // Example: threshold 30 and recorded combo 10. A live combo of 5 returns here, 20 turns
        // the star off, and 35 turns it on. This check does not look at the stage status.
        if(oldComboCount > combo)
        {
            return;
        }
        changeStar(normalEndIcon,normalIcon, (comboCount <= combo));
    }
    /// <summary>
    /// gTarget is shown only for a goal that is reached, and sTarget switches between the on and
    /// off star sprites.
    /// </summary>
    private void changeStar(UISprite gTarget, UISprite sTarget, bool flag)
    {
        if(flag == true)
        {
            gTarget.gameObject.SetActive(true);
            sTarget.spriteName = "img_icon_star_on";
        }
        else
        {
            gTarget.gameObject.SetActive(false);
            sTarget.spriteName = "img_icon_star_off";
        }
    }
}
