/*
 * Shows the result of a card composition. LoadCoroutine fetches the card's master data, sets the
 * success sprite and level label, and works out the experience gauge tween from the rank table. It
 * then fades in and plays a sound effect chosen by whether the result was perfect. Progress runs
 * from PLAY_1, to PLAY_2 when the success text reports its end through OnEndSuccessText, to END
 * when the popup finishes. The static isSkipped flag lets a skip requested earlier be applied once
 * loading completes.
 */
using UnityEngine;
using System.Collections;

public class CompositionProductionResultScene : Scene
{
	public enum State
	{
		STATE_STAND_BY = 0,
		STATE_PLAY_1 = 1,
		STATE_PLAY_2 = 2,
		STATE_PLAY_3 = 3,
		STATE_END = 4
	}

	/// <summary>
	/// Gauge widths in pixels. MAX is the width of a full rank bar.
	/// </summary>
	const int GAUGE_WIDTH_MIN_SIZE = 2;
	const int GAUGE_WIDTH_MAX_SIZE = 520;
	const int GAUGE_HEIGHT_MAX_SIZE = 12;
	const string LV_TEXT_DEFAULT = "LV.";
	/// <summary>
	/// Sprite names for a normal and a perfect result.
	/// </summary>
	const string SUCCESS_TEXTURE = "seiko";
	const string SUCCESS_GRARE_TEXTURE = "daiseiko";

	// ”wŒiƒeƒNƒgƒƒ
	const int BG_TEXTURE_WIDTH = 2;
	const int BG_TEXTURE_HEIGHT = 2;

	private UITexture bgTexture;
	[SerializeField]
	private UITweener[] tweenerList;

	private HeaderAndFooterScene hfScene = null;
	private bool bInitialize = false;
	private int LevelUpEffectCount = 0;

	public CardTexture baseCardTexture = null;

	public UILabel lvText = null;
	public UISprite successSprite = null;
	public UISprite successSpriteCover = null;

	public TweenPosition levelUp = null;
	public CompositionProductionLevelupWhiteEffect levelEffect = null;
	public TweenWidth expGauge = null;

	public CompositionProductionPopUpWindow popupWindow = null;

	private State sceneState = State.STATE_STAND_BY;
	/// <summary>
	/// Number of levels gained, taken from the level difference in the result.
	/// </summary>
	private int m_levelCounter = 0;

	private int m_actualLevel = 0;

	/// <summary>
	/// Gauge width for the progress inside the rank reached after composition. Skip uses it as the
	/// final width.
	/// </summary>
	private int m_effect_exp_after = 0;
	/// <summary>
	/// Static, so a skip requested before loading finishes is applied and cleared at the end of
	/// LoadCoroutine.
	/// </summary>
	public static bool isSkipped = false;

	// ‰Šú‰»
	protected sealed override void Initialize(){
		// The header and footer are hidden while this scene runs and restored in EndCoroutine.
		hfScene = SceneManager.Instance.getHeaderFooterScene ();
		if (hfScene != null) hfScene.gameObject.SetActive (false);

		sceneState = State.STATE_STAND_BY;
	}



	void Update(){

		if (!bInitialize)
			return;

		switch( sceneState ){
		case State.STATE_PLAY_1:
			break;
		case State.STATE_PLAY_2:
			break;
		case State.STATE_PLAY_3:
			break;
		case State.STATE_END:
			break;
		case State.STATE_STAND_BY:
			break;
		default:
			break;
		}
	}

	// ƒV[ƒ“ì¬ŠÖ”
	protected override IEnumerator LoadCoroutine(){
		// Master data must be loaded before InitializeProductionParameter, which reads
		// display_name from it.
		yield return StartCoroutine(GameDataCache.getMasterDataByManageId(CompositionData.s_SelectIcon.manageId, (CardMasterParams result)
		                                                                  =>
		                                                                  {
			CompositionData.s_SelectIcon.master = result;
		}
		));


		InitializeProductionParameter ();

		// Level up effects and the gauge tween stay off until the success text animation ends.
		levelUp.gameObject.SetActive (false);
		levelEffect.gameObject.SetActive (false);
		expGauge.enabled = false;

		yield return StartCoroutine (TexLoad ());


		//ƒQ[ƒ€•`‰æ‚Ì‚Ý
		yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade() );

		//ƒtƒF[ƒhƒCƒ“
		OverlayUIController.FadeIn(0.15f);

		// Lets Update run its state switch only once loading is done.
		bInitialize = true;

		sceneState = State.STATE_PLAY_1;

		if(CompositionData.s_CompositionResultData.perfect == true) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Composition4",0.5f);
		} else {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Composition3",0.5f);
		}


		if (CompositionData.s_CompositionResultData != null)
		{
			if(CompositionData.s_CompositionResultData.afterParam != null)
			{
				if(CompositionData.s_CompositionResultData.afterParam.master != null)
				{
					// Loads the resulting card's evolution voice when the after-card master
					// exists.
					yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(CompositionData.s_CompositionResultData.afterParam.master.resource_voice, new SoundManager.SituationType[]{ SoundManager.SituationType.evolution }, true ));
				}
			}
		}
		successSprite.gameObject.SetActive (true);
		successSpriteCover.gameObject.SetActive (true);

		// Applies a pending skip once, then clears the flag so the next result plays normally.
		if (isSkipped) {
			isSkipped = false;
			OnClickSkip ();
		}

		yield return null;
	}

	//I—¹Œãˆ—
	protected sealed override IEnumerator EndCoroutine(){
		// Fades to black and waits before showing the header again.
		OverlayUIController.FadeOut(0.15f, 0.0f, 0.0f, 0.0f, 1, true);
		yield return StartCoroutine( SingletonMonoBehaviour< OverlayUIController >.Instance.waitFade() );
		if (hfScene != null) hfScene.gameObject.SetActive (true);

		yield return null;
	}



	//€”õ‚ÌŒ‹‰Ê‹L˜^
	public override void NotifyChanged(){
		OverlayUIController.FadeIn(0.15f);
	}

	/// <summary>
	/// Called when the success text finishes. It hides the text, starts the gauge tween and moves
	/// to PLAY_2.
	/// </summary>
	public void OnEndSuccessText(){
		sceneState = State.STATE_PLAY_2;
		successSprite.gameObject.SetActive (false);
		successSpriteCover.gameObject.SetActive (false);

		expGauge.enabled = true;

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Composition5",0.5f);
	}

	public void OnEndPopUpAnimation(){
		sceneState = State.STATE_END;

	}

	/// <summary>
	/// Returns to the scene that opened composition, stored in CompositionData.
	/// </summary>
	public void OnButtonClick(){
		SceneManager.Instance.SetNextSceneOnDestroy (CompositionData.s_callScene);
	}


	// •K—v‹ZE‰ö‚Ì‰Šú‰»
	private void InitializeProductionParameter() {

		// These two locals are read but not used below.
		int price = CompositionData.s_CompositionPrice;
		int exp = CompositionData.s_CompositionSumExp;

		// Placeholder level shown when there is no after-result.
		string currentLv = "999";

		if (CompositionData.s_CompositionResultData != null)
		{
			if(CompositionData.s_CompositionResultData.perfect == true)
			{
				successSprite.spriteName = SUCCESS_GRARE_TEXTURE;
				successSpriteCover.spriteName = SUCCESS_GRARE_TEXTURE;
			}
			else
			{
				successSprite.spriteName = SUCCESS_TEXTURE;
				successSpriteCover.spriteName = SUCCESS_TEXTURE;
			}
		}

		if( CompositionData.s_CompositionResultData != null && CompositionData.s_CompositionResultData.afterParam != null)
		{
			// Level gain, e.g. before 12, after 15 gives 3. This is passed to the popup with the
			// exp gain.
			uint levelDiff = CompositionData.s_CompositionResultData.afterParam.level - CompositionData.s_CompositionResultData.beforeParam.level;

			popupWindow.SetParameter (CompositionData.s_SelectIcon.master.display_name, 
			                          CompositionData.s_CompositionResultData.afterParam.exp - CompositionData.s_CompositionResultData.beforeParam.exp,
			                         levelDiff);


			//ƒŒƒxƒ‹‚Í’¼‚Üis2.6.0
			m_levelCounter = (int)levelDiff;

			//ƒJƒEƒ“ƒg‚Ì—p‚ÌƒŒƒxƒ‹
			currentLv = "" + CompositionData.s_CompositionResultData.beforeParam.level;
		}

		// Label reads "LV." plus the level before composition, e.g. "LV.12".
		lvText.text = LV_TEXT_DEFAULT + currentLv;

		expCalculation();
	}

	/// <summary>
	/// Walks the rank table to find the rank and the fraction of it for the exp before and after,
	/// then sets the gauge tween. Example with ranks valued 100, 300 and 600: before exp 150 stops
	/// at 300 and gives (150-100)/(300-100)=0.25, a width of 130. After exp 450 stops at 600 and
	/// gives (450-300)/(600-300)=0.5, a width of 260.
	/// </summary>
	private void expCalculation() {
		if (CompositionStanby.s_RankMasterList == null || CompositionData.s_SelectIcon == null) {
			return;
		}

		// ŒoŒ±’lŒvŽZ.
		uint beforeRank = 0;
		float beforeRankExp = 0.0f;
		uint afterRank = 0;
		float afterRankExp = 0.0f;
		uint currentRankExp = 0;
		bool isBreak = false;

		// beforeŒoŒ±’l.
		foreach(RankMaster rm in CompositionStanby.s_RankMasterList) {
			// Strictly greater, so an exp exactly on a threshold counts as the start of the next
			// rank.
			if(rm.value > CompositionData.s_CompositionResultData.beforeParam.exp ){
				uint currentExp = CompositionData.s_CompositionResultData.beforeParam.exp;
				beforeRankExp = (float)(currentExp - currentRankExp) / (rm.value - currentRankExp);
				isBreak = true;
				break;
			}
			beforeRank = rm.rank;
			currentRankExp = rm.value;
		}

		// afterŒoŒ±’l.
		foreach(RankMaster rm in CompositionStanby.s_RankMasterList) {
			// Uses >=, so an after exp exactly on a threshold fills the current rank instead.
			if(rm.value >= CompositionData.s_CompositionResultData.afterParam.exp ){
				uint currentExp = CompositionData.s_CompositionResultData.afterParam.exp;
				afterRankExp = (float)(currentExp - currentRankExp) / (rm.value - currentRankExp);
				isBreak = true;
				break;
			}
			afterRank = rm.rank;
			currentRankExp = rm.value;
		}

		// Set when either loop found a containing rank. Otherwise the gauge runs from minimum to
		// full.
		if (isBreak) {
			int beforeExp_Int = (int)(GAUGE_WIDTH_MAX_SIZE * beforeRankExp);
			int afterExp_Int = (int)(GAUGE_WIDTH_MAX_SIZE);
			m_effect_exp_after = (int)(GAUGE_WIDTH_MAX_SIZE * afterRankExp);

			// Same rank before and after: the bar grows to the new fraction. A rank change fills
			// the bar to 520, as in the example where rank 1 becomes rank 2.
			if(beforeRank == afterRank)
			{
				afterExp_Int = m_effect_exp_after;
			}

			expGauge.from = beforeExp_Int;
			expGauge.to = afterExp_Int;

		} else {
			int exp = GAUGE_WIDTH_MIN_SIZE;
			expGauge.from = exp;
			expGauge.to = GAUGE_WIDTH_MAX_SIZE;
		}
		expGauge.ResetToBeginning ();
	}

	/// <summary>
	/// Moves to the composition scene.
	/// </summary>
	private void end(){
		SceneManager.Instance.SetNextSceneOnDestroy( "Composition" );
	}

	// TEXTUREƒZƒbƒg
	private IEnumerator TexLoad() {
		// Loads the full-size card image of the selected card.
		if (CompositionData.s_SelectIcon != null && CompositionData.s_SelectIcon != null) {
			yield return StartCoroutine(baseCardTexture.Load(CompositionData.s_SelectIcon.resource,CardTexture.CardType.Full,true));
		} else {
			yield return null;
		}
	}

	/// <summary>
	/// Ignored once the popup is open. Otherwise every tween under each listed object is made to
	/// finish almost at once.
	/// </summary>
	public void OnClickSkip(){
		if (popupWindow.gameObject.activeSelf) {
			return;
		}
		
		foreach (UITweener tw in tweenerList) {
			UITweener[] twTweeners = tw.GetComponents<UITweener>();
			foreach( UITweener tween in twTweeners) {
				tween.delay = 0.0f;
				tween.duration = 0.01f;
			}
		}
		// With the counter cleared, the label shows the after level and the gauge target becomes
		// m_effect_exp_after.
		m_levelCounter = 0;

		int finalLv = 0;
		if (CompositionData.s_CompositionResultData != null && CompositionData.s_CompositionResultData.afterParam != null) {
			finalLv = (int)(CompositionData.s_CompositionResultData.afterParam.level) - m_levelCounter;
		}
		lvText.text = LV_TEXT_DEFAULT + finalLv.ToString();

		expGauge.from = GAUGE_WIDTH_MIN_SIZE;

		if(m_levelCounter <= 0)
		{
			expGauge.to = m_effect_exp_after;
		}
		expGauge.ResetToBeginning ();
		expGauge.PlayForward ();
		// Opening the popup also blocks any further skip.
		popupWindow.gameObject.SetActive (true);
	}
}
