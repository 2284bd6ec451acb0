/*
 * Animates the experience bar after a power-up. The bar starts at the width for the experience
 * before the power-up, fills to full once for each level gained, and ends at the width for the new
 * experience. The level label changes and the level-up effects play on each full bar.
 * playAnimation drives the loop and asks barLengeCalculation for each target width, while the
 * level-up text and flash run as separate coroutines that are not awaited. Every number comes from
 * the before and after parameters in CompositionData.s_CompositionResultData, so those must be
 * filled before the animation starts.
 */
using System.Collections;
using UnityEngine;

public class CompositionExpBar : MonoBehaviour
{
	/// <summary>
	/// バーの最大長
	/// </summary>
	private const int BAR_MAX = 520;

	/// <summary>
	/// バーの最小長
	/// </summary>
	private const int BAR_MIN = 2;
	
	/// <summary>
	/// レベルアップオブジェクトのアニメーション
	/// </summary>
	[SerializeField]
	private MultiTweenerController levelUpTween;
	
	/// <summary>
	/// エフェクトオブジェクトのアニメーション
	/// </summary>
	[SerializeField]
	private MultiTweenerController effectTween;
	
	/// <summary>
	/// バーのアニメーション
	/// </summary>
	[SerializeField]
	private MultiTweenerController barTween;
	
	/// <summary>
	/// barの長さを調整するためのTween
	/// </summary>
	[SerializeField]
	private TweenWidth tweenWidth;
	
	/// <summary>
	/// レベル数値表示ラベル
	/// </summary>
	[SerializeField]
	private UILabel levelLabel;
	
	/// <summary>
	/// スキップフラグ
	/// </summary>
	private bool isSkip;
    /// <summary>
    /// Any assignment, whatever its value, sets the flag to true, and nothing in this class clears
    /// it. The loop reads it at the top of each pass, so a skip takes effect once the current bar
    /// tween has finished.
    /// </summary>
    public bool Skip
    {
        get
        {
            return isSkip;
        }
        set
        {
            isSkip = true;
        }
    }

    /// <summary>
    /// バーのアニメーション
    /// </summary>
    public IEnumerator playAnimation()
    {
        bool	isEnd			= false;                // 完了フラグ
        bool	isMaxLevel		= true;                 // 最大レベル
        uint	upLevel			= 0;                    // レベルアップ回数
        uint	levelUpCount	= 0;                    // レベルアップ
        uint	sub_exp			= 0;

        // upLevel is the number of full bars to draw; for example, before level 3 and after level
        // 5 gives 2 full bars, then the final partial bar.
        isMaxLevel	= CompositionData.s_CompositionResultData.afterParam.level >= CompositionData.s_CompositionResultData.afterParam.LevelMax;
        upLevel		= CompositionData.s_CompositionResultData.afterParam.level - CompositionData.s_CompositionResultData.beforeParam.level;
        sub_exp		= CompositionData.s_CompositionResultData.afterParam.exp;

        RENTEVANDebug.Log(string.Format("upLevel:{0} levelUpCount:{1} isMaxLevel:{2}", upLevel, levelUpCount, isMaxLevel));

        // バーのスタートラインを設定
        tweenWidth.from = barLengeCalculation(
                                    CompositionData.s_CompositionResultData.beforeParam.next_exp,
                                    (int)CompositionData.s_CompositionResultData.beforeParam.exp,
                                    CompositionData.s_CompositionResultData.beforeParam.base_exp
                                    );

        // Trace for before level 3, after level 5, not at max: passes 0 and 1 have levelUpCount
        // below 2, so each draws 520 and shows LV.4, then LV.5. Pass 2 draws the partial bar for
        // the after experience, shows LV.5 and sets isEnd.
        while (!isEnd)
        {
            if (isSkip)
            {
                // Raising the count to upLevel makes the next calculation return the final width,
                // and the bar grows from the minimum rather than from the earlier start.
                levelUpCount = upLevel;
                tweenWidth.from = BAR_MIN;
            }
            int bar = barLengeCalculation(upLevel, levelUpCount, isMaxLevel);

            RENTEVANDebug.Log("bar:" + bar.ToString() );

            // At max level the last bar is BAR_MIN, so the loop ends after the final full bar. The
            // label is then set to the level after, which also covers a skip.
            if ((isMaxLevel && bar <= BAR_MIN) || isEnd == true)
            {
                setLevel(CompositionData.s_CompositionResultData.afterParam.level);
                break;
            }

            tweenWidth.to = bar;
            SoundManager.Instance.PlaySE("SE_Composition5", 0.5f);
            barTween.ResetToBeginning();
            barTween.Play(true);
            yield return StartCoroutine(barTween.WaitTween());

            if (bar >= BAR_MAX)
            {
                //ここでLV.UP
                setLevel(CompositionData.s_CompositionResultData.beforeParam.level + levelUpCount + 1);
                effectTween.gameObject.SetActive(true);
                // The effects are started but not awaited, so they play while the next bar pass
                // begins.
                StartCoroutine(this.effectAnimation());
                levelUpTween.gameObject.SetActive(true);
                StartCoroutine(this.levelUpTextAnimation()); 
            }
            else
            {
                setLevel(CompositionData.s_CompositionResultData.afterParam.level);
                isEnd = true;
            }

            // Every later pass grows from the empty bar.
            tweenWidth.from = BAR_MIN;
            levelUpCount++;
        }
    }

    //上限値算出
    public int barLengeCalculation( uint upLevel, uint levelUpCount, bool isLevelMax )
    {
        if( upLevel > levelUpCount )
            return CompositionExpBar.BAR_MAX;

        int base_exp = CompositionData.s_CompositionResultData.afterParam.base_exp;
        int next_exp = CompositionData.s_CompositionResultData.afterParam.next_exp;
        int exp      = (int)CompositionData.s_CompositionResultData.afterParam.exp;

        return isLevelMax ? CompositionExpBar.BAR_MIN : barLengeCalculation( next_exp, exp, base_exp );
    }

    /// <summary>
    /// Scales progress within the current level to the 520 width and truncates; for example, base
    /// 100, next 200 and exp 150 give 520 * 0.5 = 260.
    /// </summary>
    public int barLengeCalculation( int nextExp, int exp, int baseExp )
    {
        return (int)(CompositionExpBar.BAR_MAX * ( (float)(exp - baseExp) / (float)(nextExp - baseExp) ));
    }

    /// <summary>
    /// LevelUpのアニメーションを開始する
    /// </summary>
    public IEnumerator levelUpTextAnimation()
    {
        levelUpTween.ResetToBeginning();
		SoundManager.Instance.PlaySE("SE_Composition6", 0.5f);
        levelUpTween.Play(true);
        yield return StartCoroutine(levelUpTween.WaitTween());
		levelUpTween.gameObject.SetActive(false);
    }

    /// <summary>
    /// effectのアニメーションを開始する
    /// </summary>
    public IEnumerator effectAnimation()
    {
        effectTween.ResetToBeginning();
        effectTween.Play(true);
        yield return StartCoroutine(effectTween.WaitTween());
		effectTween.gameObject.SetActive(false);
    }

	public void setLevel( uint num )
	{
		levelLabel.text = "LV. " + num;
	}
}
