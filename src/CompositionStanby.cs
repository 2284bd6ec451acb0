/*
 * Drives the confirmation panel shown before a power-up. initialize loads rank data, fills the
 * base and materials windows, and colors the confirm button blue or gray according to
 * isComposition. pushCompositionButton checks the selection, then walks a chain of yes/no popups
 * for limit break, auto mission and rare material, each naming the next step by method name as its
 * Yes callback. Each step opens its popup only when its check holds; otherwise it calls the next
 * step directly. The chain ends in pushSendButton, whose sendComposition sends the request,
 * records production data, removes the used materials from the cache and switches to the
 * production scene.
 */
using System;
using System.Collections;
using UnityEngine;

public class CompositionStanby : MonoBehaviour
{
	/// <summary>
	/// Const関係
	/// </summary>
	public enum COMPOSITION_RESULT
	{
		MONEY_SHORTAGE,
		MATERIAL_EMPTY,
		OK
	};
	
    public CompositionScene compositionScene;
	public CompositionBaseParamWindow baseParamWindow;
	public CompositionMaterialsWindow materialsWindow;
    //決定の窓二つ
    public PopupYesNo limitBreakPopupWindow;
    public PopupYesNo rarePopupWindow;
    public PopupYesNo autoMissionPopupWindow;

    //警告窓
    public PopupSimple warningPopupWindow;
	
	public CompositionMaterialsSelect materialsSelectWindow;
	public CompositionBaseSelect baseSelectWindow;
	
	public CompositionResult result;

	public CompositionSwitcher switcher;
	
	public UIButton compositionButton;

    /// <summary>
    /// 強化レアリティ格納位置
    /// </summary>
    public static RankMaster[] s_RankMasterList = null;

	/// <summary>
	/// 初期化
	/// </summary>
	public void initialize()
    {
        if (CompositionData.s_SelectIcon == null)
            return;
        
        s_RankMasterList = GameDataCache.getRankMasterByRankManageId(CompositionData.s_SelectIcon.master.m_growth_id);

        this.baseParamWindow.initialize();
        this.materialsWindow.initialize( this.compositionScene.getMoney() );

        // The sprite only shows whether a power-up is possible; pushCompositionButton checks again
        // when pressed.
        if (isComposition() == COMPOSITION_RESULT.OK)
        {
            compositionButton.normalSprite = "btn_blue";
            compositionButton.GetComponent<UISprite>().spriteName = "btn_blue";
        }
        else
        {
            compositionButton.normalSprite = "btn_gray";
            compositionButton.GetComponent<UISprite>().spriteName = "btn_gray";
        }

        this.closeCompositionWindow();
	}

    /// <summary>
    /// 警告窓をすべて閉じる
    /// </summary>
    public void closeCompositionWindow()
    {
        // Only the limit-break and rare popups are closed here; autoMissionPopupWindow is left as
        // it is.
        if (this.limitBreakPopupWindow.IsOpen)
            this.limitBreakPopupWindow.Close();
        if (this.rarePopupWindow.IsOpen)
            this.rarePopupWindow.Close();
    }

    /// <summary>
    /// 限界突破するか
    /// </summary>
    private bool IsLimitBreakPopup(ref bool isSuccessLimitBreak)
    {
        // Returns true when any selected material's manageId is in GameDataCache.LBSubList for the
        // base card's manageId. isSuccessLimitBreak is then true only when the base's
        // limitBreakCount is below 4, the same four slots that CompositionProductionAnim.Awake
        // lights. The first match decides, and null materials are skipped.
        foreach (MenuCardParam param in CompositionData.s_SelectMaterialsList)
        {
            if (param == null)
                continue;

            foreach (ulong manageId in GameDataCache.LBSubList[CompositionData.s_SelectIcon.manageId])
            {
                if (param.manageId == manageId)
                {
                    if (CompositionData.s_SelectIcon.limitBreakCount >= 4)
                    {
                        isSuccessLimitBreak = false;
                        return true;
                    }
                    else
                    {
                        isSuccessLimitBreak = true;
                        return true;
                    }
                }
            }
        }
        isSuccessLimitBreak = false;
        return false;
    }

    /// <summary>
    /// 出張状態の娘がいるか
    /// </summary>
    private bool IsAutoMissionPopup()
    {
        // Null entries are skipped; the first material for which GameDataCache.isDuringAutoMission
        // holds ends the search with true.
        foreach (MenuCardParam param in CompositionData.s_SelectMaterialsList)
        {
            if (param == null)
                continue;

            if (GameDataCache.isDuringAutoMission(param.instanceId))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Rare以上が材料にいるか
    /// </summary>
    private bool IsRarePopup()
    {
        foreach (MenuCardParam param in CompositionData.s_SelectMaterialsList)
        {
            if (param == null)
                continue;

            // Any material with a rare value of 2 or more triggers the warning.
            if (param.rare >= 2)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 限界突破する(拡張性アップ)
    /// </summary>
    public void openLimitBreakPopup()
    {
        // Yes in this popup continues to openAutoMissionPopup, looked up by name on this
        // gameObject, so renaming that method breaks the chain.
        limitBreakPopupWindow.Open("拡張性UP"
                                    , "ベースの家電少女のレベル上限が\nアップします。\n強化してもよろしいですか？"
                                    , this.gameObject
                                    , "openAutoMissionPopup");
    }

    /// <summary>
    /// 限界突破する(拡張性UPできません)
    /// </summary>
    public void openNonLimitBreakPopup()
    {
        // Continues the same way as openLimitBreakPopup; only the text differs, for a base already
        // at the limit-break cap.
        limitBreakPopupWindow.Open("拡張性UPできません"
                                    , "同じ家電少女が素材に選択されています。\n拡張性が最大のため拡張性UPできませんが、\n強化してもよろしいですか？"
                                    , this.gameObject
                                    , "openAutoMissionPopup");
    }

    /// <summary>
    /// 出張状態の娘
    /// </summary>
    public void openAutoMissionPopup()
    {
        // Moves on to openRarePopup, either after Yes or directly when no material is on an auto
        // mission.
        if (IsAutoMissionPopup())
            this.autoMissionPopupWindow.Open("出張中の家電少女が選択されています。",
                                                        "出張が無効になりますがよろしいですか？",
                                                        this.gameObject,
                                                        "openRarePopup"
                                                        );
        else
            openRarePopup();
    }

    /// <summary>
    /// レアリティ警告
    /// </summary>
    public void openRarePopup()
    {
        // The last check: pushSendButton runs either after Yes or directly when no rare material
        // is selected.
        if (IsRarePopup())
        {
            //ボタン右側
            this.rarePopupWindow.Open("素材にR以上が含まれています"
                                            , "強化後、素材に選択された家電少女は\nいなくなります。\n本当によろしいですか？"
                                            , this.gameObject
                                            , "pushSendButton");
        }
        else
        {
            pushSendButton();
        }
    }

    /// <summary>
    /// Set while sendComposition runs and cleared at its end, this flag stops a second press from
    /// sending again.
    /// </summary>
    private bool isSend = false;


    public void pushCompositionButton()
    {
        //2重送信用
        if (isSend) return;

        // MATERIAL_EMPTY returns without any message; only a money shortage shows the warning
        // popup.
        COMPOSITION_RESULT result = isComposition();
        if (result != COMPOSITION_RESULT.OK)
        {
            switch (result)
            {
                case COMPOSITION_RESULT.MATERIAL_EMPTY:
                    break;
                case COMPOSITION_RESULT.MONEY_SHORTAGE:
                    //Money不足
                    this.warningPopupWindow.Open("ゴールド不足", "ゴールドが不足しています。", null, null);
                    break;
            }
            return;
        }

        if (CompositionData.s_SelectMaterialsList == null)
            return;
                
        bool isSuccessLimitBreak = false;
        // The branches open the first popup whose check holds; each popup's Yes then leads through
        // the remaining checks.
        if (IsLimitBreakPopup(ref isSuccessLimitBreak))
        {
            if (isSuccessLimitBreak)
                openLimitBreakPopup();
            else
                openNonLimitBreakPopup();
        }
        else if (IsAutoMissionPopup())
            openAutoMissionPopup();
        else if (IsRarePopup())
            openRarePopup();
        else
            pushSendButton();
    }

    public void pushSendButton()
    {
        // The panel's close tween starts before the request is sent.
        this.GetComponent<MultiTweenerController>().Play(false);
        StartCoroutine(sendComposition());
    }

    /// <summary>
    /// CharacterMenu送信
    /// </summary>
    /// <returns></returns>
    public IEnumerator sendComposition()
    {
        isSend = true;
        // Joins the slot ids of the non-null materials with commas; for example, slots 12, null
        // and 15 give "12,15".
        string power_up_ids = String.Empty;

        for (int i = 0; i < CompositionData.s_SelectMaterialsList.Count; i++)
        {
            MenuCardParam param = CompositionData.s_SelectMaterialsList[i] == null ? null : CompositionData.s_SelectMaterialsList[i];
            if (param == null)
                continue;

            if (power_up_ids.Length == 0)
                power_up_ids = param.slotId.ToString();
            else
                power_up_ids += "," + param.slotId;
        }

        // The base and material slot ids are handed to SceneManager before
        // CompositionScene.sendComposition waits for the result.
        SceneManager.Instance.SaveCompositionPowerUp(CompositionData.s_SelectIcon.slotId.ToString(), power_up_ids);
        yield return StartCoroutine(this.compositionScene.sendComposition());

        if (CompositionData.s_CompositionResultData.isResult)
        {
            OverlayUIController.FadeOut(0.15f, 0, 0, 0, 1, true);
            yield return StartCoroutine(OverlayUIController.Instance.waitFade());
            //演出用の配列設定

            CompositionData.s_ProductionData.materialsResourceNameList.Clear();
            foreach(MenuCardParam param in CompositionData.s_SelectMaterialsList)
            {
                if (param == null)
                    continue;

                CompositionData.s_ProductionData.materialsResourceNameList.Add(param.resource);
            }

            // baseExp must be read here, before s_SelectIcon is replaced by the after parameters
            // below, and the resource names must be collected before the materials are deleted
            // from the cache.
            CompositionData.s_ProductionData.baseExp = CompositionData.s_SelectIcon.exp;
            CompositionData.s_ProductionData.materialsSumExp = CompositionData.s_CompositionSumExp;

            //dispose
            foreach(MenuCardParam param in CompositionData.s_SelectMaterialsList)
            {
                if (param == null)
                    continue;

                // Removes each used material from GameDataCache by its instanceId.
                GameDataCache.deleteCardSlotParamByInstanceId(param.instanceId);
            }

            // The production animation reads s_SelectIcon, for its limitBreakCount and voice
            // resource, so from here on it sees the values after the power-up.
            CompositionData.s_SelectIcon = CompositionData.s_CompositionResultData.afterParam;

            this.result.gameObject.SetActive(true);
            yield return StartCoroutine(this.result.initialize());
            this.switcher.resultActive();

            //演出シーンへの遷移
            CompositionData.s_callScene = "Composition";
            SceneManager.Instance.SetNextSceneOnCache("CompositionProduction",false);
        }
        else
        {
            // On failure, only the result flags are logged and the screen stays as it is.
            RENTEVANDebug.LogError("sendComposition error");
            RENTEVANDebug.LogError("CompositionData.s_CompositionResultData.inRareCard:" + CompositionData.s_CompositionResultData.inRareCard);
            RENTEVANDebug.LogError("CompositionData.s_CompositionResultData.inSameCard:" + CompositionData.s_CompositionResultData.inSameCard);
            RENTEVANDebug.LogError("CompositionData.s_CompositionResultData.shortageGameMoney:" + CompositionData.s_CompositionResultData.shortageGameMoney);
            RENTEVANDebug.LogError("CompositionData.s_CompositionResultData.afterGameMoney:" + CompositionData.s_CompositionResultData.afterGameMoney);
        }
        // isSend is cleared on both paths once the coroutine reaches its end.
        isSend = false;
    }

	IEnumerator transition()
	{	
		// 今はアニメーションで終了を呼ぶ
		CloseAnimation();

		// Waits for the first tween, then prepares the materials panel before hiding this one.
		yield return this.StartCoroutine( this.gameObject.GetComponents<MultiTweenerController>()[0].WaitTween() );
		yield return this.StartCoroutine( this.materialsSelectWindow.setParameter() );
		
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Material選択セットアニメーション
	/// </summary>
	public void pushMaterialSelect()
	{
		this.materialsSelectWindow.gameObject.SetActive(true);
		this.StartCoroutine( this.transition() );
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void pushReturnButton()
	{
		this.StartCoroutine( this.returnBaseSelect() );
	}
	
	/// <summary>
	/// BaseSelect戻り処理
	/// </summary>
	/// <returns></returns>
	public IEnumerator returnBaseSelect()
	{
		// Closes this panel, then resets the materials panel, activating it only briefly for the
		// reset and the second tween, and reopens base selection.
		this.gameObject.GetComponents<MultiTweenerController>()[0].Play(false);
		yield return this.StartCoroutine( this.gameObject.GetComponents<MultiTweenerController>()[0].WaitTween() );
		
        this.materialsSelectWindow.gameObject.SetActive(true);
		this.materialsSelectWindow.reset();
		this.gameObject.GetComponents<MultiTweenerController>()[1].Play(true);
		this.materialsSelectWindow.gameObject.SetActive(false);
		
		this.baseSelectWindow.gameObject.SetActive(true);
		yield return this.StartCoroutine( this.baseSelectWindow.initialize() );

        this.closeCompositionWindow();
        this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// 強化出来るかどうか
	/// </summary>
	/// <returns></returns>
	public COMPOSITION_RESULT isComposition()
	{
		// 素材数が0の場合は強化できない
		if( CompositionData.s_SelectMaterialsList.Count <= 0 )
			return COMPOSITION_RESULT.MATERIAL_EMPTY;
		
		// お金が足りない
		if( this.compositionScene.getMoney() < int.Parse( materialsWindow.moneyLabel.text ) )
			return COMPOSITION_RESULT.MONEY_SHORTAGE;
		
		// Reached only with at least one material and enough money. The cost is parsed from
		// materialsWindow.moneyLabel.text, so that label must hold a plain integer; for example,
		// money 1000 against "1200" gives MONEY_SHORTAGE.
		return COMPOSITION_RESULT.OK;
	}
	
	IEnumerator oneFrameDelay( EventDelegate.Callback callback )
	{
		// The do-while yields at least one frame, then keeps waiting while this object is
		// inactive, before it runs the callback.
		do
		{
			yield return null;
		}
		while ( !this.gameObject.activeSelf );
		
		callback();
	}
	
	
	public void CloseAnimation()
	{
		// Both animation methods defer their Play call through oneFrameDelay rather than calling
		// it at once.
		this.StartCoroutine( this.oneFrameDelay( () =>
		{
			this.gameObject.GetComponents<MultiTweenerController>()[0].Play(false);
		}
		));
		
	}
	
	public void OpenAnimation()
	{
		this.StartCoroutine( this.oneFrameDelay( () =>
		{
			this.gameObject.GetComponents<MultiTweenerController>()[0].Play(true);
		}
		));
	}
}
