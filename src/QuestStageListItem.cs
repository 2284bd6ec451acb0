/*
 * Draws one stage row in the stage list and turns touches on it into push or long-push callbacks.
 * Initialize takes the stage params and either shows the row locked, for a stage about to be
 * revealed, or fills it through createNewUICommon. It then sets the three stars and starts the
 * boss icon load. When there is a stage message, it grows the row to fit and publishes the new
 * size through Height. Update, OnPress, OnRelease, OnDragOut and OnClick share press flags and
 * pressTime to tell a tap from a 0.5-second long press, and isLock blocks both callbacks.
 */
using UnityEngine;
using System.Collections;

public class QuestStageListItem : MonoBehaviour {

    private const string STAR_ON = "star_small";
    private const string STAR_OFF = "star_small_nothing";

    [SerializeField]
    private CardTexture ctexture;
    [SerializeField]
    private UITexture bossImg;
    [SerializeField]
    private UILabel staminaLabel;
    [SerializeField]
    private UISprite bgImg;
    [SerializeField]
    private GameObject newObj;
    [SerializeField]
    private GameObject lockObj;
    [SerializeField]
    private GameObject clearObj;
    [SerializeField]
    private GameObject completeObj;
    [SerializeField]
    private UISprite star1;
    [SerializeField]
    private UISprite star2;
    [SerializeField]
    private UISprite star3;
    
    [SerializeField]
    private GameObject unlockObjects;
    [SerializeField]
    private UILabel stageName;
    [SerializeField]
    private UILabel waveCount;
    [SerializeField]
    private GameObject conditionObj;
    [SerializeField]
    private GameObject infoObj;
    
    [SerializeField]
    private int CONDITION_INNER_MARGIN_Y = 5;
    [SerializeField]
    private int CONDITION_OUTER_MARGIN_Y = 20;
    [SerializeField]
    private int FONT_SIZE_CURRECT = 2;
    [SerializeField]
    private int COLLIDER_MARGIN= 10;
    
    /// <summary>
    /// Default row height. Initialize replaces it with the background height when a stage message
    /// enlarges the row, and StageList reads it to space the rows.
    /// </summary>
    private float height = 106f;
    public float Height
    {
        get {return height;}
    }
    
    public delegate void onPushItem(QuestStageParams param);
    onPushItem onPushItemFunc;
    public delegate void onLongPushItem(QuestStageParams stage);
    onLongPushItem onLongPushItemFunc;
    
    QuestStageParams stageParams;
    
    uint questId;
    uint stageId;   public uint StageId {
        get {return stageId;}
    }
    
    /// <summary>
    /// setLockUI sets this and createNewUICommon clears it. While it is true, taps only play a
    /// sound and long presses do nothing.
    /// </summary>
    bool isLock = false;
    
    bool isPress = false;
    bool isLongTap = false;
    bool isRerease = false;
    
    float pressTime = 0f;
    
    /// <summary>
    /// Hides every indicator and turns every star off, so the row shows no status until Initialize
    /// runs.
    /// </summary>
    void Awake(){
        star1.spriteName = STAR_OFF;
        star2.spriteName = STAR_OFF;
        star3.spriteName = STAR_OFF;
        
        this.unlockObjects.SetActive(false);
        this.newObj.SetActive(false);
        this.lockObj.SetActive(false);
        this.clearObj.SetActive(false);
        this.completeObj.SetActive(false);
        if (this.staminaLabel != null)
        {
            this.staminaLabel.text = "0";
        }
        if (this.stageName != null)
        {
            this.stageName.text = string.Empty;
        }
        if (this.bossImg != null)
        {
            this.bossImg.gameObject.SetActive(false);
        }
        
        this.conditionObj.SetActive(false);
    }
    
    public void Initialize(QuestStageParams stageParams, onPushItem func, onLongPushItem longfunc, bool isNewStage = false)
    {
        this.stageParams = stageParams;
        this.unlockObjects.SetActive(true);
        //新規だったら
        if(isNewStage == true){
            setLockUI();
        } else {
            createNewUICommon();
        }
	   
	    // Each star needs a cleared stage (status 4 or 10). The first needs no retries, the second
	    // needs Combo of at least middleturn, and the third needs Turn of at most hardturn.
	    // Example: Combo 12 with middleturn 10 lights the second star.
	    if ((stageParams.status > 3) && (stageParams.Retry == 0)){
	        star1.spriteName = STAR_ON;
	    }
	    else
	    {
	        star1.spriteName = STAR_OFF;
	    }
	    
	    if ((stageParams.status > 3) && (stageParams.Combo >= stageParams.middleturn)){
	        star2.spriteName = STAR_ON;
	    }
	    else
	    {
	        star2.spriteName = STAR_OFF;
	    }
	    
	    if ((stageParams.status > 3) && (stageParams.Turn <= stageParams.hardturn)){
	        star3.spriteName = STAR_ON;
	    }
	    else
	    {
	        star3.spriteName = STAR_OFF;
	    }
	  
	    if (stageParams.bossResource != string.Empty)
	    {
	        if (this.bossImg != null)
	        {
	            this.bossImg.gameObject.SetActive(true);
	        }
	        // The boss icon loads in the background, and this method does not wait for it.
	        StartCoroutine(resourceLoad(stageParams.bossResource, CardTexture.CardType.Iconskill));
	    }
	    else if (this.bossImg != null)
	    {
	        this.bossImg.gameObject.SetActive(false);
	    }
	    
	    // func...
	    onPushItemFunc = func;
	    onLongPushItemFunc = longfunc;
	    questId = stageParams.questId;
	    stageId = stageParams.stageId;
	    
	    //初見のページかステージ攻略条件メッセージがなければ
	    if(stageParams.StageMessageText == string.Empty){
    
	        return;
	    }
	    
	    conditionObj.SetActive(true);
	    
		string stageMessage = stageParams.StageMessageText;
	    // lineNumber is the count of line breaks found or inserted, plus one; CountChar holds the
	    // 30-character rule.
	    int lineNumber = CountChar(ref stageMessage, '\n') + 1;
	    
	    //メッセージ背景とテキストの取得
	    UILabel text = conditionObj.transform.FindChild("text").transform.gameObject.GetComponent<UILabel>();
	    UISprite bg = conditionObj.transform.FindChild("bg").transform.gameObject.GetComponent<UISprite>();
	    
	    text.text = stageParams.StageMessageText;
	    // Example with fontSize 20, FONT_SIZE_CURRECT 2, two lines and inner margin 5: the text is
	    // 44 high, the box is 54, and the row grows by 54 + 20 = 74.
	    bg.height = (text.fontSize + FONT_SIZE_CURRECT) * lineNumber + CONDITION_INNER_MARGIN_Y * 2;
	    text.height = (text.fontSize + FONT_SIZE_CURRECT) *  lineNumber;
	    int initHeight = this.bgImg.height;
	    //ステージウィンドウとメッセージウィンドウの大きさを更新
	    this.bgImg.height += bg.height + CONDITION_OUTER_MARGIN_Y;
	    Vector3 infoPos = bgImg.transform.localPosition;
	    // The info block moves up by half of the growth; a growth of 74 gives y = 37.
	    infoPos.y = (this.bgImg.height - initHeight) * 0.5f;
	    infoObj.transform.localPosition = infoPos;
	    Vector3 conditionPos = bgImg.transform.localPosition;
	    // Example: the row grows from 106 to 180 and the box is 54, so the message sits 90 - 27 -
	    // 5 - 20 = 38 below the background's y.
	    conditionPos.y -= this.bgImg.height * 0.5f - bg.height * 0.5f - CONDITION_INNER_MARGIN_Y - CONDITION_OUTER_MARGIN_Y;
	    conditionObj.transform.localPosition = conditionPos;
	    // The touch collider follows the enlarged background with COLLIDER_MARGIN added on each
	    // side, so touches on the message area count for the row.
	    Vector3 boxRange = base.gameObject.GetComponent<BoxCollider>().size;
	    boxRange.x = bgImg.width + COLLIDER_MARGIN * 2;
	    boxRange.y = bgImg.height + COLLIDER_MARGIN * 2;
	    base.gameObject.GetComponent<BoxCollider>().size = boxRange;
	    this.height = bgImg.height;
    }
    
    /// <summary>
    /// Counts line breaks in s and inserts a break into s (hence ref) where 30 or more characters
    /// run without one. Example: for abc, a line break, then def, the break is found at 3, the scan
    /// moves past it and the count is 1; the remaining def is short, so the result is 1. For a
    /// 45-character remainder with no break, one break goes in after the 30th character, the count
    /// rises, and the loop ends.
    /// </summary>
    public int CountChar(ref string s,char c)
    {
	    int count = 0 ;
	    int startIndex = 0;
	   
	    while(startIndex < s.Length)
	    {
	    	string tmp = s.Substring(startIndex);
	        int right = tmp.IndexOf(c);
	        //改行があった時の処理
	        if(right >= 0){
	            // A break 30 or more characters ahead is handled the same way: a new break goes in
	            // at 30, and the scan resumes after it.
	            if(right < 30) {
	            startIndex += right + 1;
	            
		        count++;
		        } else {
		            //改行文字を挿入
		       		s = s.Insert(startIndex + 30, "\n");
		       		startIndex += 31;
		       		count++;
		        }
	        } else {
	            if(tmp.Length >= 30) {
		            //改行文字を挿入
		       		s = s.Insert(startIndex + 30, "\n");
		       		startIndex += 31;
		       		count++;
		       		break;
	        	} else {
	            	break;
	            }
	        }
	    }
	    return count;
	}
    
    // ステージ情報セット.
    public void createNewUICommon()
    {
        this.unlockObjects.SetActive(true);
        this.lockObj.SetActive(false);
	    this.waveCount.gameObject.SetActive(true);
	         
	    isLock = false;
	    this.waveCount.text = stageParams.waveCount.ToString();
	    if (this.stageName != null)
	    {
	        this.stageName.text = stageParams.name;
	        this.stageName.color = (stageParams.status == QuestManager.QUEST_STAGE_VIEW_STATUS_LOCK) ? Color.gray : Color.white;
	    }
	    if(bgImg.atlas.GetSprite(stageParams.resource) != null){
	        this.bgImg.spriteName = stageParams.resource;
	    } else {
	    	this.bgImg.spriteName = "qe_silver";
	    }
	    if (this.staminaLabel != null)
	    {
	        this.staminaLabel.text = stageParams.useStamina.ToString();
	    }
	    
	    int starNum = 0;
	    
	    if ((stageParams.status > 3) && (stageParams.Retry == 0)){
	        starNum++;
	    }
	    
	    if ((stageParams.status > 3) && (stageParams.Combo >= stageParams.middleturn)){
	        starNum++;
	    }
	    
	    if ((stageParams.status > 3) && (stageParams.Turn <= stageParams.hardturn)){
	        starNum++;
	    }
	    
	    if (starNum == 3){
	        this.completeObj.SetActive(true);
	    } else if(stageParams.status == QuestManager.QUEST_STAGE_VIEW_STATUS_LOCK){
	        setLockUI();
	    } else if(stageParams.status == QuestManager.QUEST_STAGE_VIEW_STATUS_NEW){
	        this.newObj.SetActive(true);
	    } else if( stageParams.status == QuestManager.QUEST_STAGE_VIEW_STATUS_CLEAR || stageParams.status == QuestManager.QUEST_STAGE_VIEW_STATUS_COMP) {
	        this.clearObj.SetActive(true);
	    }
    }
    /// <summary>
    /// Unlike createNewUICommon, this leaves the current sprite in place when the atlas lacks the
    /// resource.
    /// </summary>
    public void updateBG()
    {
        if(bgImg.atlas.GetSprite(stageParams.resource) != null){
	    this.bgImg.spriteName = stageParams.resource;
	    } 
    }
    
    public void setLockUI(){
        this.staminaLabel.text = string.Empty;
        this.bgImg.spriteName = "qe_lock";
	    this.lockObj.SetActive(true);
	    isLock = true;
	    this.waveCount.gameObject.SetActive(false);
	    this.unlockObjects.SetActive(false);
    }
    
    // ステージ用アイテム push
    public void pushQuestStageItem()
    {
        RENTEVANDebug.Log("push quest stage item");
		// Skips the timing checks in OnClick and plays no sound.
		if(!isLock && onPushItemFunc != null)
        {
            onPushItemFunc(stageParams);
        }
    }
    
    void Update(){
        if(isPress == true)
        {
            // The long-push callback fires once per press. isPress is cleared here, and isLongTap
            // then makes OnClick ignore the same touch.
            if (Time.time >= pressTime + 0.5f)
            {
                isPress = false;
                isLongTap = true;
                if(isLock == false)     //ロックされていない
                {
                    RENTEVANDebug.Log("LongPress");
                    if (onLongPushItemFunc != null)
                    {
                        onLongPushItemFunc(stageParams);
                    }
                }
            }
        }
        // A release clears all press state on the next frame.
        if(isRerease == true)
        {
            isPress = false;
            isLongTap = false;
            isRerease = false;
        }
    }
    public void OnPress()
    {
        pressTime = Time.time;
        isPress = true;
        isRerease = false;
    }
    public void OnRelease()
    {
        RENTEVANDebug.Log("Release");
        isRerease = true;
    }
    public void OnDragOut()
    {
        isPress = false;
    }
    public void OnClick()
    {
        // A touch counts as a tap only if it was not a long press and arrives less than 0.5
        // seconds after OnPress. The time check still applies after Update has cleared isLongTap.
        if(!isLongTap && Time.time < pressTime + 0.5f)
        {
            if(isLock == false)     //ロックされていない
            {
                RENTEVANDebug.Log("Touch");
                
				if( onPushItemFunc != null )
				{
					// SE
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "SE_Common2", 0.5f, 0.0f, false );
                    onPushItemFunc(stageParams);
                }
            }
            else
            {
                // SE
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "SE_Common1", 0.5f, 0.0f, false );
			}
        }
    }
    public void startNewFlush()
    {
        MultiTweenerController tw = MultiTweenerController.GetTweener(gameObject, "new_stage_open");
        if (tw != null)
        {
            tw.Play(true);
        }
    }

    /// <summary>
    /// Waits for the tween that startNewFlush started; when the row has no such tween, it ends
    /// after one frame.
    /// </summary>
    public IEnumerator waitNewAnimation()
    {
        MultiTweenerController tw = MultiTweenerController.GetTweener(gameObject, "new_stage_open");
        
        if (tw != null)
        {
            yield return StartCoroutine(tw.WaitTween());
        }
        yield return null;
    }
    /// <summary>
    /// Polls the asset bundle each frame until the texture is there, and gives up quietly once the
    /// stopwatch passes 10. Only a texture that was found is handed to ctexture.
    /// </summary>
    public IEnumerator resourceLoad(string resource, CardTexture.CardType type)
    {
        Texture resTex = null;
        
        StopWatch watch = new StopWatch();

        watch.Start();

        while (resTex == null)
        {
            resTex = AssetBundleManager.Instance.GetMainAsset(CardTexture.getAssetBundlePath(resource, type), typeof(Texture2D)) as Texture2D;

            if (watch.ElapsedTime > 10)
            {
                yield break;
            }
            yield return null;
        }

        if (resTex != null)
        {
            yield return StartCoroutine(ctexture.Load((Texture2D)resTex));
        }
    }
}
