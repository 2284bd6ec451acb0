/*
 * Builds and scrolls the vertical list of stage rows, stacking each new QuestStageListItem below
 * the previous one. It also plays the reveal sequence for stages that the last quest result newly
 * opened. Row push and long-push callbacks pass through this list, which forwards them to the
 * handlers given to createItem. viewItemList holds the rows in creation order: createItem indexes
 * into it, startNewStageAnimation searches it, and resetSceneObjects destroys and empties it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageList : MonoBehaviour {

    [SerializeField]
    private GameObject listRoot;
    public GameObject ListRoot
    {
        get {return listRoot;}
    }
    [SerializeField]
    private UIScrollBar sBar;
    [SerializeField]
    private UIScrollView sView;
    [SerializeField]
    private float LIST_MARGIN = 24;
    public delegate void onPushItem(QuestStageParams param);
    onPushItem onPushItemFunc;
    public delegate void onLongPushItem(QuestStageParams stage);
    onLongPushItem onLongPushItemFunc;
    
    [SerializeField]
    private List<GameObject> viewItemList = new List<GameObject>();
    void Start(){
        if (sView != null)
        {
            sView.ResetPosition();
        }
    }
    public void Play(bool forward = true){
        MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject,"all");
        
        if(tween != null){
            tween.Play(forward);
        }
    }
    
    public IEnumerator weightTween(){
        MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject,"all");
        
        yield return StartCoroutine(tween.WaitTween());
    }
    
    public void createItem(int index,QuestStageParams qParams,onPushItem func, onLongPushItem longfunc)
    {
        GameObject item = (GameObject)Instantiate(Resources.Load("Quest/Prefabs/stageItem", typeof(GameObject)));
        QuestStageListItem buff = item.GetComponent( typeof( QuestStageListItem ) ) as QuestStageListItem;
        bool isNewStage = false;
        // A row is marked new only when the last result opened no new quest. A new row starts
        // locked, and startNewStageAnimation reveals it.
        if(QuestManager.Instance.getNewQuestList().Count <= 0 )
        {
            List<QuestStageParams> stageList = QuestManager.Instance.getNewQuestStageList();
            if(stageList.Count > 0)
            {
                foreach(QuestStageParams stage in stageList)
                {
                    if(stage.stageId == qParams.stageId)
                    {
                        isNewStage = true;
                        break;
                    }
                }
            }
        }
        // The row gets this list's forwarders, so the handlers stored below are the ones that get
        // called.
        buff.Initialize( qParams, pushQuestItem, longPushQuestItem, isNewStage);
        
        float x = -0.0f;   
			//リストの高さ
        float height_move = 0f;
        if(index != 0){   
            // Row centres are half of each row's height plus LIST_MARGIN apart. Example: a
            // previous row at y 0 with height 106, this row 180 tall and margin 24 give y = -(53 +
            // 90 + 24) = -167. buff.Height is read after Initialize, so a grown row's height is
            // used.
            height_move = viewItemList[index - 1].transform.localPosition.y;
            float h1 = viewItemList[index - 1].GetComponent<QuestStageListItem>().Height;
            float h2 = buff.Height;
            height_move -= (h1 + h2) * 0.5f + LIST_MARGIN;
        }
        
        item.transform.parent = ListRoot.transform;
        //ひとつ前のアイテムのサイズ+LIST_MARGIN+現在のアイテムの半分
        item.transform.localPosition = new Vector3(x,height_move,0.0f);
        item.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
        viewItemList.Add(item);
        
        // Each call replaces the handlers, so all rows report to the handlers from the last
        // createItem call.
        onPushItemFunc = func;
        onLongPushItemFunc = longfunc;
        //シーンのはじめのアイテム移動時
        if (sView != null)
        {
            sView.ResetPosition();
            //カメラがちょびっと戻りすぎだったので調整
            sView.MoveRelative(new Vector3(0.0f, -15.0f, 0.0f));
        }
    }
    
	/// <summary>
	/// For each row whose stage is new, this starts a scale tween from 1 to 1 that only serves as a
	/// 0.5-second timer. It then starts the row's flush, waits 0.5 seconds and plays a sound, so
	/// the rows light up one after another. Once every timer tween has finished, all the rows are
	/// unlocked with createNewUICommon, and their flush tweens are awaited one by one.
	/// </summary>
	public IEnumerator startNewStageAnimation()
    {
        RENTEVANDebug.Log("@ start");
    	List<QuestStageParams> stageList = QuestManager.Instance.getNewQuestStageList();
    	List<QuestStageListItem> stageItemList = new List<QuestStageListItem>();
    	if(stageList.Count <= 0)
        {
    	}
        else
        {
        	List<UITweener> tweenList = new List<UITweener>();
            QuestStageListItem tmpItem = null;
            foreach( GameObject obj in viewItemList )
            {
                tmpItem = obj.GetComponent(typeof(QuestStageListItem)) as QuestStageListItem;
                if(tmpItem != null)
                {
                    foreach(QuestStageParams st in stageList)
                    {
                        if( tmpItem.StageId == st.stageId)
                        {
                            TweenScale targetTweener = obj.AddComponent<TweenScale>();
                            targetTweener.from = new Vector3(1.0f,1.0f,1.0f);
                            targetTweener.to = new Vector3(1.0f,1.0f,1.0f);
                            targetTweener.delay = 0.5f;
                            targetTweener.duration = 0.001f;
                            targetTweener.enabled = true;
                            targetTweener.Play();
                            tweenList.Add(targetTweener);
                            stageItemList.Add(tmpItem);
                            //新規UIアニメーションスタート
                            tmpItem.startNewFlush();
                            yield return new WaitForSeconds(0.5f);
                            StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.PlaySEByAssetBundle( "SE_PreQuest1", 0.5f, 0.0f, false ));
                        }
                    }
                }
            }
            
            //移動が終わるまで
            if(tweenList.Count > 0)
            {
                yield return StartCoroutine(waitAnimation(tweenList));
	            foreach(QuestStageListItem itm in stageItemList)
	            {
	                itm.createNewUICommon();
	            }
	            foreach(QuestStageListItem itm in stageItemList)
	            {
	                yield return StartCoroutine(itm.waitNewAnimation());
	           }
           }
        }
        
        yield return null;
    }
    
    /// <summary>
    /// Waits one frame before each check and returns once no tween in tList is enabled, after one
    /// more frame. An empty list ends after two frames.
    /// </summary>
    private IEnumerator waitAnimation(List<UITweener> tList)
    {
	    	bool isAnimation = false;
            do{
            	isAnimation = false;
                yield return null;
                foreach(UITweener tw in tList){
                    if(tw.enabled == true)
                    {
                    	isAnimation = true;
                        break;
                    }
                }
            }while(isAnimation);
        
        yield return null;
    }
    // アイテム push
    public void pushQuestItem( QuestStageParams param )
    {
            onPushItemFunc( param );
    }
    
    public void longPushQuestItem( QuestStageParams stage ){
        RENTEVANDebug.Log("longPushQuestItem");
        if(onLongPushItemFunc != null)
        {
            onLongPushItemFunc(stage);
        }
    }
    
    /// <summary>
    /// Destroys every row and empties viewItemList, so createItem can start again at index 0.
    /// </summary>
    public void resetSceneObjects(){
        if( viewItemList.Count > 0)
        {
            for(int i = 0 ; i < viewItemList.Count; i++)
            {
                Destroy(viewItemList[i]);
            }
            viewItemList.Clear();
        }
        if (sView != null)
        {
            sView.ResetPosition();
        }
    }
}
