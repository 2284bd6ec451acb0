/*
 * Shows a detail screen for one card whose data a caller places in the static fields
 * (s_MenuCardParam, isFriend, s_isLockIcon, s_FinishCallBack, backSceneName) before the scene
 * loads. LoadCoroutine fetches master data if it is missing, loads voice, background and card art
 * in turn, fills the labels and may run a short tutorial. EndCoroutine fades out, unloads the art
 * and resets those statics. An expansion icon switches to a full-art view in which pinch zooms,
 * drag pans within zoom-dependent limits, a tap returns, and a long press temporarily swaps in an
 * alternate failure image. The expansionFlag and doingTransition flags are shared by all these
 * handlers to keep them from overlapping.
 */
using System;
using System.Collections;
using UnityEngine;

public class CharacterDetailScene : Scene {
    /// <summary>
    /// Seconds a touch must be held before longTouchEvent acts; compared against the time the touch
    /// controller reports.
    /// </summary>
    private const float LONG_TAP_TIME = 3.0f;
    /// <summary>
    /// Upper bound of the tutorial progress values for which LoadCoroutine runs the tutorial
    /// dialogue.
    /// </summary>
    private const int BARRAGE_TAP_COUNT = 10;
    /// <summary>
    /// Highest limit-break count that has its own icon; CreateLimitBreakIcon hides every icon for
    /// counts above it.
    /// </summary>
    private const int LIMIT_BREAK_COUNT = 4;
    public TutorialNavigation tnav;
    public GameObject TutorialObject;
    public GameObject ArrowObject;
    public GameObject tutorialArrowRoot;

	[SerializeField]
	private GameObject touchPanel;
	[SerializeField]
	private GameObject baseProfileWindow;
	[SerializeField]
	private GameObject profileWindow;
	[SerializeField]
	private GameObject statusWindow;
	[SerializeField]
	private GameObject button;

	[SerializeField]
	private UISprite raritySprite;
	[SerializeField]
	private UILabel cardNoLabel;
	[SerializeField]
	private UILabel displayNameLabel;
	[SerializeField]
	private UISprite attributeTexture;
    [SerializeField]
    private CardTexture characterTexture;
	[SerializeField]
	private UITexture backGroundImg;
	[SerializeField]
	private UILabel profileLabel;
	[SerializeField]
	private UILabel categoryTextLabel;
	[SerializeField]
	private UILabel subNameLabel;
	[SerializeField]
	private UILabel nowLevelLabel;
	[SerializeField]
	private UILabel MaxLevelLabel;
	[SerializeField]
	private UILabel nowLoveLabel;
	[SerializeField]
	private UILabel MaxLoveLabel;
	[SerializeField]
	private UILabel costLabel;
	[SerializeField]
	private UILabel nowExpLabel;
	[SerializeField]
	private UILabel nextExpLabel;
	[SerializeField]
	private UILabel hpLabel;
	[SerializeField]
	private UILabel attackLabel;
	[SerializeField]
	private UILabel healPointLabel;
	[SerializeField]
	private UILabel hpLovePlusLabel;
	[SerializeField]
	private UILabel attackLovePlusLabel;
	[SerializeField]
	private UILabel healPointLovePlusLabel;
	[SerializeField]
	private UILabel leaderSkillNameLabel;
	[SerializeField]
	private UILabel leaderSkillExplanationLabel;
	[SerializeField]
	private UILabel characterSkillNameLabel;
	[SerializeField]
	private UILabel characterSkillExplanationLabel;
	[SerializeField]
	private UILabel characterSkillPointLabel;
	[SerializeField]
	private UIButton lockButton;
	[SerializeField]
	private GameObject limitBreakObject1;
	[SerializeField]
	private GameObject limitBreakObject2;
	[SerializeField]
	private GameObject limitBreakObject3;
	[SerializeField]
	private GameObject limitBreakObject4;
	[SerializeField]
	private GameObject expObject;
	[SerializeField]
	private GameObject voiceIcon;
    [SerializeField]
    private TouchController touchController;
    [SerializeField]
    private UIDragObject dragObject;
    [SerializeField]
    private UILabel cvLabel;

    public static string backSceneName = "home";
    private Account AccountObject;
    private HeaderAndFooterScene hafScene;
	public static UInt64 characterId = 0;

    /// <summary>
    /// True while a lock-state save is in flight; PushRockIcon ignores taps until
    /// WaitSaveChangeLockState clears it.
    /// </summary>
    private bool isSend = false;
    private bool isTutorial = false;
    /// <summary>
    /// True from a qualifying long press until the original card art is restored, so a second long
    /// press cannot start another swap.
    /// </summary>
    private bool isFailure = false;
    /// <summary>
    /// Set when the failure image could not be loaded, so later long presses skip the load; cleared
    /// only in EndCoroutine.
    /// </summary>
    private bool isFailureTextureNotFound = false;

    private int resourceLoadCount = 0;
    /// <summary>
    /// True while an expand or collapse tween or the failure fade runs; pinch, drag clamping and
    /// the expand and collapse handlers do nothing meanwhile.
    /// </summary>
    private bool doingTransition = false;
    /// <summary>
    /// Scale added per unit of finger-distance change; its z of 0 leaves the depth scale untouched.
    /// </summary>
    private readonly Vector3        PinchZoom = new Vector3(0.01f, 0.01f, 0f);
    private readonly Vector3        PinchZoomMax = new Vector3(3f, 3f, 1f);
    private readonly Vector3        PinchZoomMin = new Vector3(1f, 1f, 1f);
    /// <summary>
    /// Extra pan room in x and y reached at maximum zoom; Update scales it by how far the zoom lies
    /// between minimum and maximum.
    /// </summary>
    private readonly Vector3        DragLimit = new Vector3(500f, 900f, 0f);
    private readonly Vector3        InitCardPos = new Vector3(0f, 0f, 0f);
    private Vector2 charaTexturePosDefault    = new Vector2(-180f, 147f);
    private Vector2 charaTexturePosExpansion  = new Vector2(-0f, 0f);
    /// <summary>
    /// One-element array passed to SoundLoad; its only entry is the enum's default value.
    /// </summary>
    private SoundManager.SituationType[] situationList = new SoundManager.SituationType[1];
    /// <summary>
    /// Remembers whether the status or the profile window was last shown, so transitionToNormal can
    /// reopen the same one.
    /// </summary>
    private bool showStatusWindowFlag = true;
    public static MenuCardParam s_MenuCardParam = null;
    public static bool isFriend = false;
    public static bool s_isLockIcon = true;
    /// <summary>
    /// When set, the scene was opened additively: PushBackButton destroys it instead of changing
    /// scene, and EndCoroutine invokes it once before clearing it.
    /// </summary>
    public static EventDelegate.Callback s_FinishCallBack = null;
    private Vector2 limitBasePosition = new Vector2(-118f, -15f);
    /// <summary>
    /// True while the full-art view is shown; set as soon as the expansion starts and cleared as
    /// soon as the collapse starts.
    /// </summary>
    private bool expansionFlag = false;
    /// <summary>
    /// Card lock value, with 0 meaning unlocked and any other value locked, as ChangeRockIcon reads
    /// it.
    /// </summary>
    private int lockState = 0;

    protected override IEnumerator ResetCoroutine()
    {
        yield return null;
    }

    /// <summary>
    /// The statics are reset first so the next open starts from defaults; s_FinishCallBack is kept
    /// until after it has been called below.
    /// </summary>
    protected override IEnumerator EndCoroutine() {
        characterId = 0;
        lockState = 0;
        s_MenuCardParam = null;
        isFriend = false;
        s_isLockIcon = true;

        SingletonMonoBehaviour<SoundManager>.Instance.StopAllVoice(0f);

        // The opening tween plays backwards and is awaited, then the fade is awaited, so the card
        // art is unloaded only once the screen is covered.
        GetComponent<MultiTweenerController>().Play(false);
        yield return StartCoroutine(GetComponent<MultiTweenerController>().WaitTween());
        
		OverlayUIController.FadeOut(0.15f, 0.0f, 0.0f, 0.0f, 1f, true);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());

        characterTexture.UnLoadCardTexture(false);

		// The header and footer hidden by onCreateHeaderAndFooter are shown again on exit.
		if(hafScene != null) {
            hafScene.gameObject.SetActive(true);
		}
        
        resetCharacterDetail();
        
        // The callback runs after the labels are cleared and before the BGM cleanup.
        if(s_FinishCallBack != null) {
            s_FinishCallBack();
        }

        SingletonMonoBehaviour<SoundManager>.Instance.ClearSoundManagerBGMExcept();

        s_FinishCallBack = null;
        isFailureTextureNotFound = false;
    }

    /// <summary>
    /// Per-open counters and flags are reset before anything loads.
    /// </summary>
    protected override IEnumerator LoadCoroutine() {
        resourceLoadCount = 0;
        isSend = false;
        isFailure = false;

        TutorialObject.SetActive(false);
        ArrowObject.SetActive(false);

        // Without card data nothing is wired or loaded, and fButtonEnable is left unchanged.
        if(s_MenuCardParam == null) { yield break; }

        // Pinches, taps and long presses are routed to the full-art handlers; each of them ignores
        // input unless the full-art view is open.
        touchController.PinchEventFunc = pinchEvent;
        touchController.TapEventFunc = PushBackGround;
        touchController.LongTouchEventFunc = longTouchEvent;
        // The card starts centred and cannot be dragged; dragging is enabled only once the
        // full-art view is reached.
        characterTexture.transform.localPosition = InitCardPos;
        dragObject.enabled = false;

        yield return StartCoroutine(InitializeMenuCardParamDetail());
        yield return StartCoroutine(loadHeaderFooter());

        OverlayUIController.FadeIn(0.1f);

        GetComponent<MultiTweenerController>().Play(true);

        // The tutorial runs for any nonzero progress value up to BARRAGE_TAP_COUNT, so 0 and
        // values above 10 skip it.
        if(GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress <= BARRAGE_TAP_COUNT) {
            isTutorial = true;

            TutorialObject.SetActive(true);
            // The arrow bobs from the anchor's position to 10 units below it; without a
            // TweenPosition the arrow stays hidden.
            TweenPosition tPosition = ArrowObject.GetComponent<TweenPosition>();
            if(tPosition != null) {
                Vector3 tpos = tutorialArrowRoot.transform.localPosition;
                ArrowObject.SetActive(true);
                tPosition.from = new Vector3(tpos.x, tpos.y, tpos.z);
                tPosition.to   = new Vector3(tpos.x, tpos.y - 10f, tpos.z);
                ArrowObject.transform.localPosition = tpos;
            }
            // Each page waits until onTutorialButton sets IsNextPage; after the last page the next
            // scene is set to the tutorial's third home step.
            yield return StartCoroutine(tnav.open(true));
            yield return StartCoroutine(tnav.writer("無事に開発が成功しましたね！\nレアリティがＲ以上の家電少女さんはリーダー機能を会得しているみたいですよ。"));
            while(!tnav.IsNextPage) { yield return null; }
            ArrowObject.SetActive(false);
            yield return StartCoroutine(tnav.writer("チームのリーダーとフレンドのリーダーが、リーダー機能を発揮できます。"));
            while(!tnav.IsNextPage) { yield return null; }
            yield return StartCoroutine(tnav.writer("リーダーは『家電少女』メニューの『編成』から変更できるみたいですね。"));
            while(!tnav.IsNextPage) { yield return null; }
            yield return StartCoroutine(tnav.writer("それでは工場に戻りましょう！"));
            while(!tnav.IsNextPage) { yield return null; }
            yield return StartCoroutine(tnav.close(false, true));
            TutorialObject.SetActive(false);
            SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.THIRD_HOME));
        } else {
            isTutorial = false;
        }

        // Buttons are enabled only after the detail, the start of the fade-in and any tutorial
        // have finished.
        fButtonEnable = true;
    }

    /// <summary>
    /// Bound to the tutorial's advance button; the waiting loops in LoadCoroutine poll this flag.
    /// </summary>
    public void onTutorialButton() {
        tnav.IsNextPage = true;
    }

    /// <summary>
    /// Loads resources one after another (voice, background, card art), then fills every label from
    /// s_MenuCardParam and its master record.
    /// </summary>
    public IEnumerator InitializeMenuCardParamDetail()
    {
        if( s_MenuCardParam == null ) yield break;

        // マスタを取得していなかったら取得する
        if(s_MenuCardParam.master == null) {
            // Master data is fetched by manageId only when the param lacks it; the callback stores
            // the result on the param.
            yield return StartCoroutine(GameDataCache.getMasterDataByManageId(s_MenuCardParam.manageId, (result) => { s_MenuCardParam.master = result; }));
        }

        yield return StartCoroutine( LoadCharacterVoice( s_MenuCardParam.master.resource_voice ) );
        yield return StartCoroutine( ChangeBackGround( s_MenuCardParam.master.attribute, s_MenuCardParam.master.rare ) );
        yield return StartCoroutine( LoadCharacterResource( s_MenuCardParam.master.resource ) );					// カードデータ

        // Passes 0 to changeCardSlotNewGetFlag for this card's instance each time the detail
        // opens.
        GameDataCache.changeCardSlotNewGetFlag(s_MenuCardParam.instanceId, 0);

	    raritySprite.spriteName = AppDefine.getRaritySpriteString( (AppDefine.Rarity)s_MenuCardParam.master.rare );
	    raritySprite.MakePixelPerfect();
	    cardNoLabel.text = s_MenuCardParam.master.sort_no.ToString();
	    displayNameLabel.text = s_MenuCardParam.master.display_name;
	    profileLabel.text = s_MenuCardParam.master.explanation;
	    nowLevelLabel.text = s_MenuCardParam.level.ToString();
	    MaxLevelLabel.text = s_MenuCardParam.LevelMax.ToString();
	    costLabel.text = s_MenuCardParam.master.cost.ToString();
	    nowExpLabel.text = s_MenuCardParam.exp.ToString();

	    // At or above the level cap the next-exp field repeats the current exp instead of
	    // next_exp; for example, level 50 of cap 50 with 1200 exp shows 1200 in both fields.
	    nextExpLabel.text = (s_MenuCardParam.LevelMax <= s_MenuCardParam.level) ? s_MenuCardParam.exp.ToString() : s_MenuCardParam.next_exp.ToString();
	    nowLoveLabel.text = s_MenuCardParam.love.ToString();
	    MaxLoveLabel.text = s_MenuCardParam.master.card_love_max.ToString();
	    // Love bonuses appear as "(+N)" beside the base stats; an effect of 12 gives "(+12)".
	    hpLovePlusLabel.text = "(+" + s_MenuCardParam.hitpoint_love_effect+ ")";
	    attackLovePlusLabel.text = "(+" + s_MenuCardParam.attack_love_effect + ")";
	    healPointLovePlusLabel.text = "(+" + s_MenuCardParam.recovery_love_effect + ")";
	    hpLabel.text = s_MenuCardParam.hitpoint_base.ToString();
	    attackLabel.text = s_MenuCardParam.attack_base.ToString();
	    healPointLabel.text = s_MenuCardParam.recovery_base.ToString();
	    categoryTextLabel.text = getCardCategoryString(s_MenuCardParam.master.card_category);
	    subNameLabel.text = s_MenuCardParam.master.sub_name;
	    cvLabel.text = s_MenuCardParam.master.cv_name;

	    CreateLimitBreakIcon(s_MenuCardParam.limitBreakCount);

		string attributeString = AttributeString.getAttributeImgString( s_MenuCardParam.master.attribute );
		attributeTexture.spriteName = "at_"+attributeString+"";

        // Only the first character skill entry is shown; without one, name and points stay blank
        // and the explanation shows the fallback text.
        if(s_MenuCardParam.master.characterSkillData != null && s_MenuCardParam.master.characterSkillData[0] != null) {
	        characterSkillNameLabel.text = s_MenuCardParam.master.characterSkillData[0].displayName;
		    characterSkillPointLabel.text = s_MenuCardParam.master.characterSkillData[0].skillPoint.ToString();
		    characterSkillExplanationLabel.text = s_MenuCardParam.master.characterSkillData[0].explanation;
        } else {
            characterSkillNameLabel.text = string.Empty;
    		characterSkillPointLabel.text = string.Empty;
	    	characterSkillExplanationLabel.text = "なし";
        }

		if(s_MenuCardParam.master.leaderSkillData != null) {
	      	leaderSkillNameLabel.text = s_MenuCardParam.master.leaderSkillData.displayName;
		    leaderSkillExplanationLabel.text = s_MenuCardParam.master.leaderSkillData.explanation;
        } else {
            leaderSkillNameLabel.text = string.Empty;
    		leaderSkillExplanationLabel.text = "なし";
        }
        lockState = s_MenuCardParam.lock_status;
        
		ChangeRockIcon();

        // A friend's card hides the experience, lock and voice controls; for friends the voice
        // file was also not loaded in LoadCharacterVoice.
        if(isFriend) {
            expObject.SetActive(false);
            lockButton.gameObject.SetActive(false);
            voiceIcon.SetActive(false);
        } else {
            expObject.SetActive(true);
            lockButton.gameObject.SetActive(true);
            voiceIcon.SetActive(true);
        }

        // The lock button is also hidden when the caller cleared s_isLockIcon.
        if(!s_isLockIcon || isFriend) {
            lockButton.gameObject.SetActive(false);
        }
    }

    private IEnumerator ChangeBackGround(AppDefine.ChipAttribute attribute, int rare) {
        string filePath = AppDefine.getCardBackGroundImagePath( attribute, (AppDefine.Rarity)rare );
        string fileName = AppDefine.getCardBackGroundImageFileName( attribute, (AppDefine.Rarity)rare );

        yield return StartCoroutine( AssetBundleManager.Instance.LoadSingle( filePath, typeof(Texture2D), true ) );
        Texture2D t = AssetBundleManager.Instance.GetMainAsset( filePath, typeof(Texture2D) ) as Texture2D;
        backGroundImg.mainTexture = t;
        // Each of the three loaders adds one to resourceLoadCount once its step is done.
        resourceLoadCount += 1;
    }

    public IEnumerator LoadCharacterResource(string resource) {
        yield return StartCoroutine( characterTexture.Load(resource, CardTexture.CardType.Full, true) );
        resourceLoadCount += 1;
    }

    public IEnumerator LoadCharacterVoice(string resource) {
        // An empty voice resource or a friend's card skips loading, yet the count still advances.
        if(resource != string.Empty && !isFriend) {
            yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(resource, situationList, true) );
        }
        resourceLoadCount += 1;
    }

	/// <summary>
	/// Toggles the lock: 0 becomes 1 and any other value becomes 0.
	/// </summary>
	public void PushRockIcon() {
        if(isSend) { return; }

        int l = 0;
        if(lockState == 0) { l = 1; }

        if(s_MenuCardParam == null) {
        	RENTEVANDebug.LogWarning( "s_MenuCardParam is null" );
        } else {
            StartCoroutine(WaitSaveChangeLockState(s_MenuCardParam.instanceId, s_MenuCardParam.slotId, l));
        }
	}

    /// <summary>
    /// Saves the requested value, then reads the resulting value back from GameDataCache instead of
    /// trusting the request, so the icon shows what the cache holds. The parameter shadows the
    /// field, hence this.lockState.
    /// </summary>
    public IEnumerator WaitSaveChangeLockState(UInt64 instanceId, UInt64 slotId, int lockState) {
        isSend = true;
        yield return StartCoroutine(GameDataCache.getCacheConnector.SaveChangeLockState(instanceId, slotId, lockState));
        this.lockState = GameDataCache.getCardSlotProtection(instanceId);
		ChangeRockIcon();
        isSend = false;
    }

	/// <summary>
	/// Sets the button's normalSprite and its UISprite together, so both show the same lock icon.
	/// </summary>
	private void ChangeRockIcon() {
		if( lockState == 0 ) {
			lockButton.normalSprite = "ico_nolock";
			lockButton.GetComponent<UISprite>().spriteName = "ico_nolock";
		} else {
			lockButton.normalSprite = "ico_lock";
			lockButton.GetComponent<UISprite>().spriteName = "ico_lock";
		}
	}

	/// <summary>
	/// Shows the first count icons for counts 1 to LIMIT_BREAK_COUNT; a count of 2 turns icons 1
	/// and 2 on and icons 3 and 4 off. Zero, negative or larger counts hide all four.
	/// </summary>
	private void CreateLimitBreakIcon(int count) {
		if( count == 1 ){
            limitBreakObject1.SetActive(true);
		    limitBreakObject2.SetActive(false);
		    limitBreakObject3.SetActive(false);
		    limitBreakObject4.SetActive(false);
        } else if ( count == 2 ) {
		    limitBreakObject1.SetActive(true);
		    limitBreakObject2.SetActive(true);
		    limitBreakObject3.SetActive(false);
		    limitBreakObject4.SetActive(false);
		} else if ( count == 3 ) {
		    limitBreakObject1.SetActive(true);
		    limitBreakObject2.SetActive(true);
		    limitBreakObject3.SetActive(true);
		    limitBreakObject4.SetActive(false);
		} else if ( count == LIMIT_BREAK_COUNT ) {
		    limitBreakObject1.SetActive(true);
		    limitBreakObject2.SetActive(true);
		    limitBreakObject3.SetActive(true);
		    limitBreakObject4.SetActive(true);
        } else {
		    limitBreakObject1.SetActive(false);
		    limitBreakObject2.SetActive(false);
		    limitBreakObject3.SetActive(false);
		    limitBreakObject4.SetActive(false);
        }
	}

	/// <summary>
	/// Does nothing without card data or with an empty voice resource.
	/// </summary>
	public void PushCharacterVoiceIcon() {
        if(s_MenuCardParam == null) { return; }
        if(s_MenuCardParam.master.resource_voice == string.Empty) { return; }
        PlayCharacterVoice(s_MenuCardParam.master.resource_voice);
	}

	private void PlayCharacterVoice(string characterName) {
         SingletonMonoBehaviour<SoundManager>.Instance.PlayRandomVoice(characterName, SoundManager.SituationType.homegreet, 0.5f, true, 0f);
	}

	/// <summary>
	/// Ignored during the tutorial and in the full-art view, where a tap on the background is the
	/// way back.
	/// </summary>
	public void PushBackButton() {
		if(isTutorial) {
			return;
		}

		if(expansionFlag) {
			return;
		}


        // An additive scene destroys itself by its GameObject name; otherwise the scene switches
        // to backSceneName.
        if(s_FinishCallBack != null) {
            SceneManager.Instance.DestroyAdditiveScene(gameObject.name);
        } else {
        	SceneManager.Instance.SetNextSceneOnDestroy(backSceneName);
        }

	}
    
    /// <summary>
    /// Uses the second MultiTweenerController on this object; its five tweeners get staggered
    /// delays of 0.3, 0.3, 0.6, 0.6 and 0 before playing forward.
    /// </summary>
    private IEnumerator transitionExpansion() {
        doingTransition = true;

        GetComponents<MultiTweenerController>()[1].tweeners[0].delay = 0.3f;
        GetComponents<MultiTweenerController>()[1].tweeners[1].delay = 0.3f;
        GetComponents<MultiTweenerController>()[1].tweeners[2].delay = 0.6f;
        GetComponents<MultiTweenerController>()[1].tweeners[3].delay = 0.6f;
        GetComponents<MultiTweenerController>()[1].tweeners[4].delay = 0f;
        GetComponents<MultiTweenerController>()[1].Play(true);
        yield return StartCoroutine(GetComponents<MultiTweenerController>()[1].WaitTween());

        // The windows and touch panel are hidden only after the tween finishes, and dragging is
        // enabled last.
        baseProfileWindow.SetActive(false);
        button.SetActive(false);
        statusWindow.SetActive(false);
        profileWindow.SetActive(false);
        touchPanel.SetActive(false);

        doingTransition = false;
        dragObject.enabled = true;
    }
    /// <summary>
    /// expansionFlag is set before the coroutine starts, so a second tap during the tween is
    /// ignored.
    /// </summary>
    public void PushExpansionIcon() {
        if(doingTransition) { return; }
        if(expansionFlag) { return; }

        expansionFlag = true;
        StartCoroutine(transitionExpansion());
	}
    /// <summary>
    /// Reverses transitionExpansion: the windows come back first, dragging stops and the card is
    /// recentred, then the same tweeners play backwards with mirrored delays.
    /// </summary>
    private IEnumerator transitionToNormal() {
        doingTransition = true;

        baseProfileWindow.SetActive(true);
        button.SetActive(true);
        // Reopens whichever of the two windows PushChangeStateButton last selected.
        if(showStatusWindowFlag)    { statusWindow.SetActive(true);  }
        else                        { profileWindow.SetActive(true); }
        dragObject.enabled = false;
        characterTexture.transform.localPosition = InitCardPos;
        touchPanel.SetActive(true);

        GetComponents<MultiTweenerController>()[1].tweeners[0].delay = 0.3f;
        GetComponents<MultiTweenerController>()[1].tweeners[1].delay = 0.3f;
        GetComponents<MultiTweenerController>()[1].tweeners[2].delay = 0f;
        GetComponents<MultiTweenerController>()[1].tweeners[3].delay = 0f;
        GetComponents<MultiTweenerController>()[1].tweeners[4].delay = 0.7f;
        GetComponents<MultiTweenerController>()[1].Play(false);
        yield return StartCoroutine(GetComponents<MultiTweenerController>()[1].WaitTween());

        doingTransition = false;
    }
    /// <summary>
    /// Tap handler from the touch controller that acts only in the full-art view. expansionFlag is
    /// cleared after the collapse starts, which also lets a waiting failureDraw restore the
    /// original art.
    /// </summary>
    public void PushBackGround() {
        if(doingTransition) { return; }
        if(!expansionFlag)  { return; }

        characterTexture.transform.localPosition = InitCardPos;
        StartCoroutine(transitionToNormal());
        expansionFlag = false;
    }
    /// <summary>
    /// Swaps between the status and profile windows; ignored in the full-art view.
    /// </summary>
    public void PushChangeStateButton() {
        if (expansionFlag) return;

        if(showStatusWindowFlag) { 
            statusWindow.SetActive(false);
            profileWindow.SetActive(true);
            showStatusWindowFlag = false;
        } else {
            statusWindow.SetActive(true);
            profileWindow.SetActive(false);
            showStatusWindowFlag = true;
        }
    }

	/// <summary>
	/// Blanks the labels and icons and restores the normal-view defaults, so the next open starts
	/// with the status window shown.
	/// </summary>
	private void resetCharacterDetail() {

		raritySprite.spriteName = string.Empty;
		cardNoLabel.text = string.Empty;
		displayNameLabel.text = string.Empty;
	    profileLabel.text = string.Empty;
	    nowLevelLabel.text = string.Empty;
	    MaxLevelLabel.text = string.Empty;
		costLabel.text = string.Empty;
		nowExpLabel.text = string.Empty;
		nextExpLabel.text = string.Empty;
		hpLabel.text = string.Empty;
		attackLabel.text = string.Empty;
		healPointLabel.text = string.Empty;
		categoryTextLabel.text = string.Empty;
		subNameLabel.text = string.Empty;

		attributeTexture.spriteName = string.Empty;

		characterSkillNameLabel.text = string.Empty;
		characterSkillPointLabel.text = string.Empty;
		characterSkillExplanationLabel.text = string.Empty;

      	leaderSkillNameLabel.text = string.Empty;
	    leaderSkillExplanationLabel.text = string.Empty;

		lockButton.normalSprite = "ico_nolock";
		lockButton.GetComponent<UISprite>().spriteName = "ico_nolock";

        expansionFlag = false;
	    showStatusWindowFlag = true;
	}

    private string getCardCategoryString(AppDefine.CardCategory category)
    {      
        return AppDefine.ConvertCardCategoryString(category);
    }

    public IEnumerator loadHeaderFooter() {
        yield return null;
    }

    /// <summary>
    /// Hides the shared header and footer while the detail is open; EndCoroutine shows them again.
    /// </summary>
    public override void onCreateHeaderAndFooter() {
        hafScene = SceneManager.Instance.getHeaderFooterScene();
        if (hafScene != null) {
            hafScene.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// interval is the change in finger distance since the last report, applied at 0.01 scale per
    /// unit, so +50 adds 0.5 to the x and y scale. If either axis reaches 3 or drops below 1, the
    /// whole scale snaps to that bound.
    /// </summary>
    public void pinchEvent(float interval)
    {
        if (!expansionFlag || doingTransition) { return; }

        characterTexture.transform.localScale += (PinchZoom * (1.0f * interval));
        if (characterTexture.transform.localScale.x >= PinchZoomMax.x || characterTexture.transform.localScale.y >= PinchZoomMax.y)
        {
            characterTexture.transform.localScale = PinchZoomMax;
        }
        if (characterTexture.transform.localScale.x < PinchZoomMin.x || characterTexture.transform.localScale.y < PinchZoomMin.y)
        {
            characterTexture.transform.localScale = PinchZoomMin;
        }
    }

    /// <summary>
    /// Clamps the dragged card each frame to limits that grow with zoom; does nothing outside the
    /// full-art view or during a transition.
    /// </summary>
    void Update() {
        if (!expansionFlag || doingTransition) { return; }

        float yScale = characterTexture.transform.localScale.y;
        // Pinchでドラッグ限界値を変える
        Vector3 limit = new Vector3(100f + (DragLimit.x * ((characterTexture.transform.localScale.x - 1f) / (PinchZoomMax.x - 1f))),
                                    (DragLimit.y * ((characterTexture.transform.localScale.y - 1f) / (PinchZoomMax.y - 1f))));

        // At scale 1 the limit is (100, 0), so x stays within ±100 and y is pinned to 0. At scale
        // 2 it is (350, 450), and at scale 3 it is (600, 900).
        if (characterTexture.transform.localPosition.x >= limit.x)
        {
            // CancelMovement stops the drag's remaining motion at the edge; the two-argument
            // Vector3 sets z to 0.
            dragObject.CancelMovement();
            characterTexture.transform.localPosition = new Vector3(limit.x, characterTexture.transform.localPosition.y);
        }
        if (characterTexture.transform.localPosition.x < -limit.x)
        {
            dragObject.CancelMovement();
            characterTexture.transform.localPosition = new Vector3(-limit.x, characterTexture.transform.localPosition.y);
        }
        if (characterTexture.transform.localPosition.y >= limit.y)
        {
            dragObject.CancelMovement();
            characterTexture.transform.localPosition = new Vector3(characterTexture.transform.localPosition.x, limit.y);
        }
        if (characterTexture.transform.localPosition.y < -limit.y)
        {
            dragObject.CancelMovement();
            characterTexture.transform.localPosition = new Vector3(characterTexture.transform.localPosition.x, -limit.y);
        }
    }

    /// <summary>
    /// Plays the first homegreet clip named from the voice resource; a resource "abc" gives
    /// "abc_homegreet_01".
    /// </summary>
    public void playHome1Voice() {
        if(s_MenuCardParam == null) return;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(s_MenuCardParam.master.resource_voice, SoundManager.SituationType.homegreet, s_MenuCardParam.master.resource_voice + "_" + SoundManager.SituationType.homegreet + "_01", 0.5f, true, 0f);
    }

    /// <summary>
    /// Acts only once a touch has lasted at least LONG_TAP_TIME, in the full-art view, when no swap
    /// is active and the failure image has not already been found missing.
    /// </summary>
    public void longTouchEvent(float time) {
        if(time < LONG_TAP_TIME || isFailure || !expansionFlag || isFailureTextureNotFound) { return; }

        isFailure = true;
        StartCoroutine(failureDraw());
    }

    /// <summary>
    /// Swaps the card art for an alternate image loaded from
    /// "Card/failure/&lt;resource&gt;_failure.ast", keeping the current texture to restore later.
    /// </summary>
    public IEnumerator failureDraw() {
        doingTransition = true;

        Texture t = characterTexture.Texture.mainTexture;
        string path = "Card/failure/" + s_MenuCardParam.master.resource + "_failure.ast";
        yield return StartCoroutine(AssetBundleManager.Instance.LoadSingle(path, typeof(Texture2D), true));
        Texture failure = AssetBundleManager.Instance.GetMainAsset(path, typeof(Texture2D)) as Texture;
        // A missing image clears the busy flags and records the miss, so later long presses skip
        // the load.
        if(failure == null) {
            isFailure = false;
            doingTransition = false;
            isFailureTextureNotFound = true;
            RENTEVANDebug.LogWarning("failure texture is not found");
            yield break;
        }

        // The swap happens behind a fade to black and a 0.5 second pause; then the screen fades
        // back in and input resumes.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Puzzle21", 0.5f, 0f, false);
        OverlayUIController.FadeOut(0.3f, Color.black, false);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());

        yield return StartCoroutine(characterTexture.Load(failure));
        yield return new WaitForSeconds(0.5f);
        
        OverlayUIController.FadeIn(0.15f);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
        
        doingTransition = false;
        
        // The alternate image stays until the full-art view is left. Its bundle asset is then
        // released and the saved texture reloaded, and only after that may another long press
        // start.
        while(expansionFlag) {
            yield return null;
        }
        AssetBundleManager.Instance.deleteLoadedResourcesSingle(path, typeof(Texture2D));
        yield return StartCoroutine(characterTexture.Load(t));
        isFailure = false;
    }
}
