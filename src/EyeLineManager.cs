/*
 * Loads eyeline textures into slots, then slides them to stacked heights together with an optional
 * combo counter, and reports when the whole set has finished. set() queues an entry and loads its
 * texture, and play() starts one tween per queued entry. Each tween's finish calls
 * finishCallBack(), which removes entries in order; when none remain it clears the playing flag
 * and runs the stored callback. set() is ignored while playing, so all loading must happen before
 * play().
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EyeLineManager : MonoBehaviour {

    // eyelineオフジェクトの座標
    public float height = 128;

    public List<MultiTweenerController> eyelineTweeners;
    public List<CardTexture> eyelineTextures;
    public MultiTweenerController comboTweener;

    // ラベル
    [SerializeField]
    private UILabel comboLabel;

    // 高さ情報を保持
    private List<List<float>> heightTable = new List<List<float>>(){
        new List<float>{0.0f},
        new List<float>{55.0f, -55.0f},
        new List<float>{115.0f, 0.0f, -115.0f},
        new List<float>{165.0f, 55.0f, -55.0f, -165.0f},
        new List<float>{230.0f, 115.0f, 0.0f, -115.0f, -230.0f},
        new List<float>{280.0f, 165.0f, 55.0f, -55.0f, -165.0f, -280.0f}
    };

    // 終了後呼ぶコールバック
    private System.Action onFinishCallBack;

    // eyeline情報
    private struct EyelineData {
        public string resource;
        public string resource_voice;

        public EyelineData(string resource) {
            this.resource = resource;
            this.resource_voice = "";
        }
        public EyelineData(string resource, string resource_voice) {
            this.resource = resource;
            this.resource_voice = resource_voice;
        }
    }

    /// <summary>
    /// Keys are assigned sequentially from 0 by set(), and finishCallBack() removes them in that
    /// same order using actionCount.
    /// </summary>
    private Dictionary<int, EyelineData> eyelineContainer = new Dictionary<int, EyelineData>();

    // アニメーション中は再生指示を促していない
    [SerializeField]
	private bool isPlay = false;
    public bool IsPlay { get { return isPlay; } }

    [SerializeField]
	private int actionCount = 0;


	public IEnumerator set(int index, string resource)
	{
		if(isPlay)
		{
			yield break;
		}
        // The key is the current count, so entries fill texture slots 0, 1, 2… in call order;
        // there must be at least as many textures as calls.
        int containerCount = eyelineContainer.Count;
		eyelineContainer.Add( containerCount, new EyelineData( resource ) );

		yield return StartCoroutine( eyelineTextures[containerCount].Load(resource, CardTexture.CardType.Eyeline, true) );
	}

    public void play(int combo, System.Action finishCallback = null)
    {
        // With nothing loaded, or a run already in progress, the callback runs immediately and is
        // not stored.
        if(eyelineContainer.Count <= 0 || isPlay)
        {
            if (finishCallback != null ){
                finishCallback();
            }
            return;
        }

        onFinishCallBack = finishCallback;

        // ヘッダーを使わないので
        int counter = eyelineContainer.Count - 1;

        actionCount = 0;
        for(int i = 0; i < eyelineContainer.Count; i++)
        {
            TweenPosition tweenPos = eyelineTweeners[i].GetComponent<TweenPosition>();	// Tween Position取得
            // The row is chosen by entry count: with 3 entries, row 2 {115, 0, -115} puts slot 0
            // at 115 and slot 2 at -115. The table has rows for one to six entries.
            tweenPos.from.y = heightTable[ counter ][ i ];			// 移動値を設定
            tweenPos.to.y = heightTable[ counter ][ i ];			// 最終的なY位置

            // 終了検知用コールバックをセット
            tweenPos.SetOnFinished( () => { finishCallBack(); } );
		
            eyelineTweeners[i].ResetToBeginning();				//  Tween Resetでアニメーションリセット
            eyelineTweeners[i].Play( true ); 					//真を渡すことにより、再生処理がされる
        }

		// コンボ数表示
	    if( comboTweener != null && combo > 0 )
		{
	        if( comboLabel != null )
	        {
				comboLabel.text = combo.ToString();
	        }
	        comboTweener.ResetToBeginning();
	        comboTweener.Play( true );
	    }

        // Cleared only in finishCallBack() once every entry has been removed.
        isPlay = true;
    }

	public IEnumerator wait()
	{
		// Ends at once if nothing is queued or play() has not started.
		while( eyelineContainer.Count > 0 && isPlay)
		{
			yield return null;
		}
	}



    public void finishCallBack()
    {
        // 終了検知用
        AssetBundleManager.Instance.deleteLoadedResourcesSingle ( eyelineContainer[ actionCount ].resource_voice, typeof( AudioClip ) );
        eyelineContainer.Remove( actionCount );

        actionCount++;

        // 戻す
        if( eyelineContainer.Count <= 0 )
        {
            isPlay = false;

            if( onFinishCallBack != null ){
                onFinishCallBack();
            }
        }
    }


	// リソース開放
	public IEnumerator ResourceUnLoad()
	{
		// Unloads every slot, whether or not set() filled it.
		foreach( CardTexture tex_ in eyelineTextures )
		{
			tex_.UnLoadCardTexture(true);
		}

		yield break;
	}


}
