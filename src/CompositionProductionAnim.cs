/*
 * Plays the power-up production. It wraps the Animator and forwards skip requests to the
 * experience bar, and once the bar animation ends it asks the production scene to open its result
 * window. For a limit break, Awake lights the slots that were already unlocked and queues the
 * newly gained ones, which limitBreakIconAnimationStart turns on later. Setup must run before the
 * bar animation or the limit-break end, so that productionScene is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CompositionProductionAnim : MonoBehaviour
{
    [SerializeField]
    private CompositionExpBar expBar;
    private CompositionProductionScene productionScene;

    private Animator animator;

    //限界突破で明るくなるEXPとかのBar
    public List<UISprite> iconList;
    public List<UISprite> iconAnimeList;

    //激突破のテキスト
    [SerializeField]
    private GameObject limitBreakText;

    //赤く光る用オブジェクト格納
    List<GameObject> iconObjList = new List<GameObject>();

    public float speed
    {
        get
        {
            return animator.speed;
        }
        set
        {
            animator.speed = value;
        }
    }

    public bool Skip
    {
        set
        {
            expBar.Skip = value;
        }
    }

    // Use this for initialization
    void Awake()
    {
        animator = this.GetComponent<Animator>();

        // DisableAnim also clears iconObjList, so it runs here before the queue is filled; calling
        // it again later discards the queued icons.
        DisableAnim();

        //限界突破の場合
        if (CompositionData.s_IsLimitBreak)
        {
            if (this.iconList == null)
                return;
            if (this.iconAnimeList == null)
                return;
                
            // 演出前の状態を設定
            for (int i = 0; i < 4; ++i)
            {
                if (i < CompositionData.s_beforeLimitBreakCount)
                {
                    iconList[i].gameObject.SetActive(true);
                }
                else if (i < CompositionData.s_SelectIcon.limitBreakCount)
                {
                    GameObject obj = iconAnimeList[i].gameObject;
                    iconObjList.Add(obj);
                }
            }
        }
	}

    public void EnableAnim()
    {
        if( this.animator != null )
        {
            this.animator.enabled = true;
        }
    }

    public void DisableAnim()
    {
        if (this.animator != null)
        {
            this.animator.enabled = false;
        }
        iconObjList.Clear();
    }

    // プロパティに値を格納する
    public void Setup( CompositionProductionScene _scene )
    {
        productionScene = _scene;
    }

    /// <summary>
    /// baseとexpバーを動かす
    /// </summary>
    public void compositionBarAnimationStart()
    {
        // baseとexpバーを動かす
        StartCoroutine( this.barAnimation() );
    }

    /// <summary>
    /// The result window opens only after the experience bar coroutine has finished.
    /// </summary>
    IEnumerator barAnimation()
    {
		// expバー
        yield return this.StartCoroutine( this.expBar.playAnimation() );
        
        // resultのアニメーションを開始させる
        StartCoroutine(productionScene.openResultWindow());
    }

    /// <summary>
    /// 演出シーンから呼び出される音再生用メソッド
    /// </summary>
    public void playSuccessSE()
    {
        if( CompositionData.s_CompositionResultData.perfect )
        {
			SoundManager.Instance.PlaySE("SE_Composition4", 0.5f);
        }
        else
        {
			SoundManager.Instance.PlaySE("SE_Composition3", 0.5f);
        }
        playVoice();
    }

    public void playVoice()
    {
        SoundManager.Instance.PlayRandomVoice( CompositionData.s_SelectIcon.master.resource_voice,
                                    SoundManager.SituationType.evolution, 0.5f );
    }

    //切り替わった瞬間に白く光るアニメーション
    public void limitBreakAnimationPlay()
    {
        // Resets the speed so that a change made through the speed property does not carry into
        // this state.
        animator.speed = 1.0f;
        animator.Play("kyoukaKakucho");
    }

    //白く光った後、赤く光るアニメーション開始
    public void limitBreakIconAnimationStart()
    {
        foreach(GameObject obj in iconObjList)
        {
            obj.SetActive(true);
        }

        // The production scene is notified only after every queued icon has been turned on.
        productionScene.OnEndLimitBreakAnimation();
    }
}
