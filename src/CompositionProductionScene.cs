/*
 * Plays the composition animation for the selected card and its material cards. LoadCoroutine
 * loads master data, material textures, the starting level and gauge, and the success sprite and
 * sounds. It then fades in and starts the animation object, which calls back into this scene.
 * OnEndResultAnimation and OnEndLimitBreakAnimation open the popups. resultEnd either runs the
 * limit break animation or returns to the composition scene.
 */
using UnityEngine;
using System.Collections;

public class CompositionProductionScene : Scene
{
	/// <summary>
	/// Count of material slots. The texture and effect arrays have this size.
	/// </summary>
	const int MATERIAL_NUM_MAX = 10;
	const int GAUGE_WIDTH_MAX_SIZE = 520;
	const int GAUGE_HEIGHT_MAX_SIZE = 12;
	const string LV_TEXT_DEFAULT = "Lv.";
	/// <summary>
	/// Fixed text pieces for the limit break popup. The gain in maximum level goes between them.
	/// </summary>
	const string LIMIT_BRAKE_POPUP_1 = "は拡張性UPして\n最大LVが";
	const string LIMIT_BRAKE_POPUP_2 = "上昇した！";

	// 背景テクトチャ
	const int BG_TEXTURE_WIDTH = 2;
	const int BG_TEXTURE_HEIGHT = 2;

	private UITexture bgTexture;
	private HeaderAndFooterScene hfScene = null;

	public CompositionProductionAnim animMethod = null;
	public CardTexture baseCardTexture = null;

	public UILabel lvText = null;
	public UISprite expGauge = null;

	private bool isEndLimitBreak = false;

	[SerializeField]
	private GameObject limitText = null;
	[SerializeField]
	private GameObject expBar = null;
	[SerializeField]
	private GameObject expWindow = null;

	[SerializeField]
	private GameObject limitBreakTextWindow = null;

	[SerializeField]
	private CompositionProductionPopUpWindow resultPopupWindow = null;

	[SerializeField]
	private UISprite successSprite = null;

	/// <summary>
	/// Both arrays are indexed by material slot, 0 to 9.
	/// </summary>
	public CardTexture[] materialCardsTexture = new CardTexture[MATERIAL_NUM_MAX];
	public UI2DSprite[] materialEffect = new UI2DSprite[MATERIAL_NUM_MAX];

	// 初期化
	protected sealed override void Initialize(){
		// Hides the header and footer until EndCoroutine shows them again.
		hfScene = SceneManager.Instance.getHeaderFooterScene ();
		if (hfScene != null) hfScene.gameObject.SetActive (false);

		// Binds the animation to this scene but keeps it hidden until OnStartAnimation.
		if( animMethod != null ){
			animMethod.Setup(this);
			animMethod.DisableAnim();
		}

	}

	public void OnEnadAnimation(){
	}

	// シーン作成関数
	protected override IEnumerator LoadCoroutine(){
		// Parameters and textures load before the fade-in, so the first visible frame is complete.
		yield return StartCoroutine( InitializeProductionParameter() );
		
		yield return StartCoroutine (TexLoad ());

		//フェードイン
		OverlayUIController.FadeIn(0.15f);

		//アニメーション開始
		yield return StartCoroutine( OnStartAnimation() );
	}

	//終了後処理
	protected sealed override IEnumerator EndCoroutine(){
		// Waits for any running fade before restoring the header and footer.
		yield return StartCoroutine( SingletonMonoBehaviour< OverlayUIController >.Instance.waitFade() );
		if (hfScene != null) hfScene.gameObject.SetActive (true);
	}

	//生成時の結果記録
	public override void NotifyChanged(){
		OverlayUIController.FadeIn(0.15f);
	}

	private IEnumerator InitializeProductionParameter()
	{
		string resName = string.Empty;

		if (CompositionData.s_SelectIcon != null)
		{
			resName = CompositionData.s_SelectIcon.resource + "_full";
		}

		// Master data is needed later for the voice resource and the popup display name.
		yield return StartCoroutine(GameDataCache.getMasterDataByManageId(CompositionData.s_SelectIcon.manageId, (CardMasterParams result)
		                                                                  =>
		 {
			CompositionData.s_SelectIcon.master = result;
		}
		));

		// Loads a battle-size texture for each material. Example: with 3 materials, slots 0 to 2
		// load and slots 3 to 9 have their card and effect hidden.
		for (int cnt = 0; cnt < MATERIAL_NUM_MAX; cnt++)
		{
			if (cnt <= CompositionData.s_ProductionData.materialsResourceNameList.Count - 1)
			{
				yield return StartCoroutine(materialCardsTexture[cnt].Load(CompositionData.s_ProductionData.materialsResourceNameList[cnt], CardTexture.CardType.Battle, true));
			}
			else
			{
				materialCardsTexture[cnt].gameObject.SetActive(false);
				materialEffect[cnt].gameObject.SetActive(false);
			}
		}

		// Shows the level before composition, e.g. "Lv.12".
		if( CompositionData.s_CompositionResultData != null && CompositionData.s_CompositionResultData.beforeParam != null )
		{
			lvText.text = LV_TEXT_DEFAULT + CompositionData.s_CompositionResultData.beforeParam.level;
		}

		// Sets the gauge width from the exp before composition.
		expCalculation();

		// Loads the sound effect for a perfect or normal result and sets the matching sprite.
		if (CompositionData.s_CompositionResultData.perfect == true) {
			yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(SoundManager.SoundType.SE, "SE_Composition4"));
			successSprite.spriteName = "daiseiko";
		} else {
			yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(SoundManager.SoundType.SE, "SE_Composition3"));
			successSprite.spriteName = "seiko";
		}

		// Popup text is the card name, the first fragment, the limit break count gained times 5,
		// then the second fragment. A count going from 1 to 3 shows 10.
		if (CompositionData.s_IsLimitBreak) limitBreakText();

		//ボイスのロード
		if(CompositionData.s_SelectIcon != null && 
		   CompositionData.s_SelectIcon.master != null && 
		   CompositionData.s_SelectIcon.master.resource_voice.Length > 0){
			// Skipped when the card has no voice resource name.
			yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(CompositionData.s_SelectIcon.master.resource_voice, new SoundManager.SituationType[]{ SoundManager.SituationType.evolution }, true ));
		}

	}

	// ()限界突破ポップアップ
	public void limitBreakText(){
		((limitBreakTextWindow.transform.FindChild("text")) as Transform).GetComponent<UILabel>().text = 
			CompositionData.s_SelectIcon.master.display_name + 
				LIMIT_BRAKE_POPUP_1 + 
				(CompositionData.s_CompositionResultData.afterParam.limitBreakCount - CompositionData.s_CompositionResultData.beforeParam.limitBreakCount) * 5 +
				LIMIT_BRAKE_POPUP_2;
	}

	/// <summary>
	/// Walks the rank table to the first value above the exp before composition and sizes the gauge
	/// to that fraction of 520 pixels. Example with ranks 100 and 300 and exp 150:
	/// (150-100)/(300-100)=0.25, a width of 130.
	/// </summary>
	public void expCalculation() {
		if (CompositionStanby.s_RankMasterList == null || CompositionData.s_SelectIcon == null) {
			return;
		}
		uint beforeRank = 0;
		float beforeRankExp = 0.0f;
		uint currentRankExp = 0;
		bool isBreak = false;
		
		// 経験値取得.
		foreach(RankMaster rm in CompositionStanby.s_RankMasterList) {
			if(rm.value > CompositionData.s_CompositionResultData.beforeParam.exp ){
				uint currentExp = CompositionData.s_CompositionResultData.beforeParam.exp;
				beforeRankExp = (float)(currentExp - currentRankExp) / (rm.value - currentRankExp);
				isBreak = true;
				break;
			}
			beforeRank = rm.rank;
			currentRankExp = rm.value;
		}
		
		if (isBreak) {
			int beforeExp_Int = (int)(GAUGE_WIDTH_MAX_SIZE * beforeRankExp);
			
			expGauge.SetDimensions(beforeExp_Int, GAUGE_HEIGHT_MAX_SIZE);
		} else {
			// No rank value exceeds the exp, so the gauge is shown at half width, 260.
			int exp = GAUGE_WIDTH_MAX_SIZE/2;
			expGauge.SetDimensions(exp, GAUGE_HEIGHT_MAX_SIZE);
		}
	}

	/// <summary>
	/// Makes the animation visible, then waits for the fade-in to finish.
	/// </summary>
	IEnumerator OnStartAnimation(){
		if( animMethod != null ){
			animMethod.EnableAnim();
		}

		//ゲーム描画を待つ
		yield return StartCoroutine( SingletonMonoBehaviour< OverlayUIController >.Instance.waitFade() );
	}

	// TEXTUREセット
	private IEnumerator TexLoad() {
		// Loads the full-size image of the selected card.
		if (CompositionData.s_SelectIcon != null) {
			yield return StartCoroutine(baseCardTexture.Load(CompositionData.s_SelectIcon.resource,CardTexture.CardType.Full,true));
		}
	}

	/// <summary>
	/// A very high speed and the skip flag make the animation object finish almost at once.
	/// </summary>
	public void OnClickSkip(){
		animMethod.speed = 10000.0f;
		animMethod.Skip = true;
	}

	/// <summary>
	/// Called by the animation when the limit break animation ends. It opens the limit break
	/// window.
	/// </summary>
	public void OnEndLimitBreakAnimation(){
		StartCoroutine(openLimitWindow());
	}

	/// <summary>
	/// Called by the animation when the result animation ends. It fills and shows the result popup.
	/// </summary>
	public void OnEndResultAnimation(){
		StartCoroutine(openResultWindow());
	}

	public IEnumerator openLimitWindow(){
		limitBreakTextWindow.SetActive(true);
		
		// Plays the tween group named "genkaipopWindow" on this object and waits for it to end.
		MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject, "genkaipopWindow");
		tween.Play(true);
		yield return StartCoroutine(tween.WaitTween());
	}

	/// <summary>
	/// Passes the card name, exp gain and level gain to the popup, then replays its tweens from the
	/// start.
	/// </summary>
	public IEnumerator openResultWindow(){
		resultPopupWindow.SetParameter (CompositionData.s_SelectIcon.master.display_name,
		                                CompositionData.s_CompositionResultData.afterParam.exp - CompositionData.s_CompositionResultData.beforeParam.exp,
		                                CompositionData.s_CompositionResultData.afterParam.level - CompositionData.s_CompositionResultData.beforeParam.level);
		
		resultPopupWindow.GetComponent<MultiTweenerController> ().ResetToBeginning ();
		resultPopupWindow.GetComponent<MultiTweenerController> ().Play (true);
		yield return StartCoroutine(resultPopupWindow.GetComponent<MultiTweenerController> ().WaitTween ());
	}


	/// <summary>
	/// With a limit break, the result popup is played in reverse and the limit break animation
	/// starts. Otherwise the scene ends.
	/// </summary>
	public void resultEnd(){
		if (CompositionData.s_IsLimitBreak) {
			resultPopupWindow.GetComponent<MultiTweenerController>().Play(false);
			animMethod.limitBreakAnimationPlay();
		} else {
			end();
		}
	}

	/// <summary>
	/// Queues the composition scene and fades to black over 0.3 seconds.
	/// </summary>
	public void end(){
		SceneManager.Instance.SetNextSceneOnDestroy( "Composition" );
		OverlayUIController.FadeOut(0.3f, Color.black, false);
	}
}
