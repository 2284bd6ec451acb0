/*
 * Runs the power-up screen. It loads icon atlases and the header, opens on the base selection
 * panel, and tears down by playing each visible panel's close tween before fading out. It also
 * carries the server step of a power-up, copying the downloaded result in the static DLData into
 * CompositionData.s_CompositionResultData. It handles the trip to the character detail scene as
 * well. The static isCharacterDetail flag and selectIcon link that trip to NotifyChanged, which
 * refreshes the lock mark of the remembered icon on return.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 強化Sceneクラス
/// </summary>
public class CompositionScene : Scene
{
    //強化のパスに
    private const string RootDiffURL_Send = "composition/composition_power_up";

    public static bool isCharacterDetail = false;

	#region public member variables
	/// <summary>
	/// 素材選択画面クラス
	/// </summary>
	public CompositionBaseSelect baseSelect;
	
	public CompositionStanby stanby;
	
	/// <summary>
	/// 外部クラス
	/// </summary>
	public CompositionMaterialsSelect materialsSelect;
	
	public CompositionResult result;

    public CompositionSwitcher switcher;
	#endregion
    //icon
    public IconAtlasLoader iconAtlasLoader;
    //押されたbutton保存用
    public List<CharacterListParam> cardList;
	#region private member variables
	/// <summary>
	/// 強化画面から受け取るデータ
	/// </summary>
	private CompositionResultData receiveResultData;
	
	/// <summary>
	/// 接続
	/// </summary>
	private VoltConnect Vconnect;
    private HeaderAndFooterScene headerAndFooter;
	#endregion
    public static CompositionResultData DLData;

	
	#region Scene members
    private IconBase selectIcon;

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected sealed override void Initialize()
	{
		// 接続生成
        Vconnect = this.gameObject.AddComponent<VoltConnect>();
		// The new connection is disposed right after it is added, and sendComposition disposes it
		// again after each power-up.
		Vconnect.dispose();
        SceneManager.Instance.SetBackGroundScene("homeBG");
        SceneManager.Instance.SetAdditiveScene("headerandfooter");
        baseSelect.setSortAlgorithm();
        materialsSelect.setSortAlgorithm();
	}
    
    protected override IEnumerator LoadCoroutine()
    {
        // Waits until no header-information connection remains, both before and after the
        // multi-load.
        yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType( (int)Connect.API_TYPE.HEADERINFORMATION_API ) );
        SceneManager.Instance.multiLoad(0x020000C9,
                                        0x00000000,null,false,true, String.Empty,true);
        
        yield return StartCoroutine( ConnectorManager.getInstance.waitDestroyByType((int)Connect.API_TYPE.HEADERINFORMATION_API) );
        
        List<string> resourceNameList = new List<string>();
        // Builds a list of distinct resource names, so each atlas is requested once even when
        // several cards share a resource.
        foreach (KeyValuePair<ulong, MenuCardParam> kvp in GameDataCache.cardInventorySlots)
        {
            if (resourceNameList.Contains(kvp.Value.resource))
                continue;

            resourceNameList.Add(kvp.Value.resource);
        }

        yield return StartCoroutine(iconAtlasLoader.LoadAtlas(resourceNameList.ToArray()));
        
        this.baseSelect.gameObject.SetActive(true);
        
        yield return this.StartCoroutine(this.baseSelect.initialize());
        
        // Runs after baseSelect is initialized; the switcher hides every other panel.
        this.switcher.baseSelectActive();
        
        isCharacterDetail = true;
        
        yield return StartCoroutine(loadHeaderFooter());

        OverlayUIController.FadeIn(0.15f);
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());
        this.GetComponent<MultiTweenerController>().Play(true);
        yield return StartCoroutine(this.startSimpleTutorial("tutorial_powerup", "powerup", 3));
        
        // Buttons are enabled only after the fade-in, the scene tween and the tutorial have all
        // finished.
        Scene.fButtonEnable = true;
    }
    protected override IEnumerator ResetCoroutine()
    {
        // Rewinds the scene tween only when its first tweener was last played forward.
        if (GetComponent<MultiTweenerController>().tweeners[0].direction == AnimationOrTween.Direction.Forward)
        {
            GetComponent<MultiTweenerController>().ResetToBeginning();
        }
        yield break;
    }
	
	/// <summary>
	/// 終了処理
	/// </summary>
	protected sealed override IEnumerator EndCoroutine()
	{
        isCharacterDetail = false;

		MultiTweenerController baseTween = null;
		MultiTweenerController materialTween = null;
		MultiTweenerController stanbyTween = null;
		MultiTweenerController resultTween = null;

		// All close tweens start together here and are awaited one by one below, so the total wait
		// is about the longest tween rather than their sum.
		if( baseSelect.gameObject.activeSelf )
		{
			baseTween = baseSelect.GetComponents<MultiTweenerController>()[0];
			if( baseTween != null ) baseTween.Play(false);
		}
		
		if( materialsSelect.gameObject.activeSelf )
		{
			materialTween = materialsSelect.GetComponents<MultiTweenerController>()[0];
			if( materialTween != null ) materialTween.Play(false);
		}
		
		if( stanby.gameObject.activeSelf )
		{
			stanbyTween = stanby.GetComponents<MultiTweenerController>()[0];
			if( stanbyTween != null ) stanbyTween.Play(false);
		}

		if( result.gameObject.activeSelf )
		{
			resultTween = result.GetComponents<MultiTweenerController>()[0];
			if( resultTween != null ) resultTween.Play(false);
		}
		
		if( baseTween != null ) yield return this.StartCoroutine( baseTween.WaitTween() );
		if( materialTween != null ) yield return this.StartCoroutine( materialTween.WaitTween() );
		if( stanbyTween != null ) yield return this.StartCoroutine( stanbyTween.WaitTween() );
		if( resultTween != null ) yield return this.StartCoroutine( resultTween.WaitTween() );

        // finish and ClearAtlas run only once the screen has faded out.
        OverlayUIController.FadeOut( 0.15f , 0, 0, 0, 1, true  );
        yield return StartCoroutine( OverlayUIController.Instance.waitFade() );

        baseSelect.finish();
        materialsSelect.finish();
        
        iconAtlasLoader.ClearAtlas();
	}

    #endregion

    
    /// <summary>
    /// GameDataCacheを元にパラメータを再設定
    /// </summary>
    public override void NotifyChanged()
    {
        // Runs on return from detail: the lock state is reread from the card's MenuCardParam, and
        // selectIcon is cleared so the update happens only once.
        if ( isCharacterDetail && selectIcon != null)
        {
            IconCardParameter iconCard = selectIcon.gameObject.GetComponent<IconCardParameter>();
            MenuCardParam menuCardParam = iconCard == null ? null : iconCard.getMenuCardParam();
            if (menuCardParam != null)
            {
                selectIcon.setAttribute(IconAttribute.AttributeType.LOCK, menuCardParam.lock_status == 1);
            }
            selectIcon = null;
        }
        // The fade-in also runs whenever isCharacterDetail is set, which LoadCoroutine does at the
        // end of loading.
        if ((this.result.gameObject.activeSelf)||(isCharacterDetail))
        {
            OverlayUIController.FadeIn(0.15f);
        }
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void pushReturnButton()
    {
        this.GetComponent<MultiTweenerController>().Play(false);
        isCharacterDetail = false;
        SceneManager.Instance.SetNextSceneAdditive( "CharacterMenu",true );
    }

	/// <summary>
	/// 強化送信
	/// </summary>
	public IEnumerator sendComposition()
	{
		// Waits for the power-up request to finish; DLData is read as soon as this wait ends.
		yield return this.StartCoroutine( ConnectorManager.getInstance.waitDestroyByType( (int)Connect.API_TYPE.CHARACTERPOWERUP_API ) );
		this.receiveResultData = DLData;
        CompositionData.s_CompositionResultData.setParamater(this.receiveResultData);

        Vconnect.dispose();
	}

    public void materialsinitialize()
    {
        StartCoroutine(materialsInitializeCorutine());
    }
    public IEnumerator materialsInitializeCorutine()
    {
        materialsSelect.gameObject.SetActive(true);
        yield return StartCoroutine(materialsSelect.setParameter());
    }

    /// <summary>
    /// headerandfooterSceneのloadを待つ
    /// </summary>
    public IEnumerator loadHeaderFooter()
    {
        yield return StartCoroutine( SceneManager.Instance.waitLoadHeaderFooter(5.0f) );
        this.headerAndFooter = SceneManager.Instance.getHeaderFooterScene();
    }
    /// <summary>
    /// headerの所持gameMoneyを設定
    /// </summary>
    public void setMoney( int num )
    {
        // headerAndFooter is assigned only in loadHeaderFooter, so setMoney and getMoney need that
        // coroutine to have finished.
        this.headerAndFooter.setMoney( num );
    }
    public int getMoney()
    {
        return this.headerAndFooter.getMoney();
    }


    public void shortTouchEvent(UnityEngine.GameObject iconObject)
    {
        //今は使わない
    }
    /// <summary>
    /// Needs both an IconCardParameter and its MenuCardParam; if either is missing, it logs and
    /// stops. The detail transition is started without an icon object, so selectIcon keeps its
    /// current value.
    /// </summary>
    public void longTouchEvent(UnityEngine.GameObject iconObject)
    {
        IconCardParameter cardParam = iconObject.GetComponent<IconCardParameter>();
        if (cardParam == null)
        {
            RENTEVANDebug.Log("IconCardParameter is null");
            return;
        }

        MenuCardParam menuCardParam = cardParam.getMenuCardParam();
        if (menuCardParam == null)
        {
            RENTEVANDebug.Log("MenuCardParam is null");
            return;
        }

        StartCoroutine(changeDetailScene(menuCardParam));
    }
    //遷移
    public IEnumerator changeDetailScene(MenuCardParam menuCardParam, UnityEngine.GameObject obj = null)
    {
        // The static backSceneName and s_MenuCardParam are set before the fade; the icon is
        // remembered only after the fade finishes.
        CharacterDetailScene.backSceneName = "Composition";
        CharacterDetailScene.s_MenuCardParam = menuCardParam;
        isCharacterDetail = true;
        OverlayUIController.FadeOut(0.15f,0,0,0,1,false  );
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());
        if(obj != null)
        {
            selectIcon = obj.GetComponent<IconBase>();
        }
        SceneManager.Instance.SetNextSceneOnCache( "CharacterDetail",false);
    }
    //dispose関連
    public void materialListClear()
    {
        // Both static selection lists are emptied before materialsSelect is reinitialized.
        CompositionData.s_SelectMaterialsObjectList.Clear();
        CompositionData.s_SelectMaterialsList.Clear();
        materialsSelect.initialize();
    }
        
}
