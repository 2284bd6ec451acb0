/*
 * Drives the evolution standby screen for one selected recipe. updateWindowParameter is the entry
 * point. It fills the before and after stat windows, colors the gold cost and picks materials from
 * the inventory. It then redraws the material icons, which also re-evaluates the evolution button.
 * The selected item and the material id list are shared state read by the send path, where a card
 * on an auto mission brings up a confirmation popup before the scene runs the evolution.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EvolutionStanbayWindow : MonoBehaviour
{
	public EvolutionScene evolutionScene;
	public EvolutionParameterWindow beforeWindow;
	public EvolutionParameterWindow afterWindow;
	public EvolutionSummaryItem summaryItem;
	public UIButton evolutionButton;

	public PopupSimple LvPopupWindow;

	public IconAtlasLoader iconAtlasLoader;

	[SerializeField]
	private UIAtlas defaultAtlas;
	[SerializeField]
	private string spriteName;


	private EvolutionSummaryItem selectItem;
	/// <summary>
	/// One entry per recipe slot, holding the chosen card instance id, or 0 when nothing was found.
	/// automaticMaterialSelect replaces the whole list, so a reference taken earlier through
	/// SelectMaterialList keeps the old list.
	/// </summary>
	private List<ulong> selectMaterialList = new List<ulong>();
	public List<ulong> SelectMaterialList {
		get { return selectMaterialList; }
	}

	private MultiTweenerController tweener;

	[SerializeField]
	private PopupYesNo autoMissionPopup;

	public void Awake() {
		this.tweener = gameObject.GetComponent<MultiTweenerController>();
	}
	
	public void updateWindowParameter(EvolutionSummaryItem item)
	{
		selectItem = item;
		summaryItem._Recipe = item._Recipe;
		MenuCardParam basecardParam = item.getBasecardParam();
		MenuCardParam evolutionParam = item.getEvolutioncardParam();

		if (evolutionParam != null) {
			// AfterManageID is copied in before setAfterParamater runs, because that method checks
			// the picture book by manageId. The after window is shown at level 1 with the base
			// card's limit break count.
			evolutionParam.manageId = item.AfterManageID;
			setAfterParamater(evolutionParam, 1, basecardParam.limitBreakCount);
		}
		beforeWindow.setParameter(basecardParam);
		// This call still sees the previous material list; updateRecipeView calls setState again,
		// so the final button state matches the new selection.
		setState(item.State);

		// Passes true, which turns the cost red, only when gmoney is strictly below the price: 900
		// against 1000 is red, 1000 against 1000 is not.
		summaryItem.setGold(GameDataCache.GUserStatus.gmoney < item.getGold());

		automaticMaterialSelect(basecardParam.instanceId, selectItem._Recipe);
		updateRecipeView();
	}

	public void setState(AppDefine.EvolutionType state)
	{
		// The button needs both an OK state and a recipe that is complete for the current
		// selection.
		evolutionButton.isEnabled = ((state == AppDefine.EvolutionType.OK) && evolutionScene.isRecipeComplete(selectItem._Recipe, SelectMaterialList));
		evolutionButton.disabledColor = Color.gray;
	}

	public void setBeforeParameter(MenuCardParam menuCardParam)
	{
		beforeWindow.setParameter(menuCardParam);
	}

	public void setAfterParamater(MenuCardParam menuCardParam, uint lv, int limit)
	{
		bool isRegister = GameDataCache.isCardDataInPictureBook(menuCardParam.manageId);
		afterWindow.setParameter(menuCardParam.master.resource, lv, menuCardParam.master.cost,
									menuCardParam.master.hitpoint, menuCardParam.master.attack, menuCardParam.master.recovery,
									limit, (int)menuCardParam.master.attribute, isRegister);
	}

	public GameObject getMaterial(int index)
	{
		return summaryItem.getMaterial(index);
	}

	public void pushSendButton()
	{
		switch (selectItem.State) {
			case AppDefine.EvolutionType.OK:

				bool isAutoMission = false;
				foreach(ulong materialInstanceId in SelectMaterialList){
					if(GameDataCache.isDuringAutoMission(materialInstanceId)){
						isAutoMission = true;
						break;
					}
				}
				isAutoMission |= GameDataCache.isDuringAutoMission(selectItem.getBasecardParam().instanceId);
			
				if(isAutoMission){
					string message = "出張中の家電少女が選択されています。";
					// The popup receives this gameObject and the method name "startEvolution" as
					// the confirm action, so that method name must stay in step with this string.
					autoMissionPopup.Open(message,"出張が無効になりますがよろしいですか？", this.gameObject,"startEvolution",null);
				}else{
					startEvolution();
				}
				break;

			case AppDefine.EvolutionType.MATERIAL_SHORTAGE:
				break;
			case AppDefine.EvolutionType.PRICE_SHORTAGE:
				break;
			case AppDefine.EvolutionType.LEVEL_SHORTAGE:
				MenuCardParam card = selectItem.getBasecardParam();
				// For a level shortage the popup names the base card's LevelMax as the level to
				// reach.
				LvPopupWindow.Open("","この家電少女を改造するには、\nLvを"+card.LevelMax.ToString()+"にする必要があります。");
				break;
			}
	}

	public void startEvolution (){
		// Checked again because this is also reached from the confirmation popup.
		if (!evolutionScene.isRecipeComplete(selectItem._Recipe, SelectMaterialList)) {
			return;
		}
		evolutionScene.pushSendEvolutionAndProduction (selectItem, SelectMaterialList);
	}

	public IEnumerator playTweener(bool forward = true)
	{
		tweener.Play(forward);
		yield return StartCoroutine(tweener.WaitTween());
	}

	public void pushReturnButton()
	{
		evolutionScene.pushStandbyToBaseSelect();

	}

	public void pushMaterialSelect()
	{
		evolutionScene.pushStandbyToMaterialSelect(selectItem);
	}
	/// <summary>
	/// Each slot takes the first matching inventory card not already chosen for an earlier slot, so
	/// no instance is picked twice. The 0 added first stays when nothing matches or the material is
	/// not of the evolution category. If an element or its card param cannot be read, the loop
	/// stops and the list ends shorter than the recipe.
	/// </summary>
	public void automaticMaterialSelect(ulong baseInstanceId, Recipe recipe) {
		//家電登録からマテリアルの図鑑をもらってくる。
		int recipeLength = recipe.MaterialCount;
		selectMaterialList = new List<ulong>();
		for (int i = 0; i < recipeLength; i++) {
			SelectMaterialList.Add(0);
			RecipeElement materialInfo = recipe.getElementByIndex(i);
			if (materialInfo == null){
				MBEDebug.LogError("get element by index is Error");
				break;
			}
			MenuCardParam materialCardParam = GameDataCache.getEvolutionMaterialCardParam(materialInfo.value);
			if (materialCardParam == null){
				MBEDebug.LogError(" param is null Error ");
				break;
			}
			if (materialCardParam.card_category == AppDefine.CardCategory.CATEGORY_EVOLUTION) {
				List<MenuCardParam> materialParamList = GameDataCache.getMatchInventoryCardListForRecipe(baseInstanceId, recipe, materialInfo.type);
				foreach(MenuCardParam param in materialParamList){
					if(!SelectMaterialList.Contains(param.instanceId)){
						SelectMaterialList[i] = param.instanceId;
						break;
					}
				}
			}
		}
	}

	public void updateRecipeView() {
		// Walks five icon slots, so summaryItem needs at least five material objects; getMaterial
		// returns null out of range. Slots past the selection list get the default sprite with
		// text and gray off.
		for (int i = 0; i < 5; i++) {
			GameObject materialObj = getMaterial(i);
			IconBase materialBase = materialObj.GetComponent<IconBase>();
			if (SelectMaterialList.Count > i) {
				RecipeElement materialInfo = selectItem._Recipe.getElementByIndex(i);
				if (materialInfo == null){
					MBEDebug.LogError("get element by index is Error");
					break;
				}
				MenuCardParam materialCardParam = GameDataCache.getEvolutionMaterialCardParam(materialInfo.value);
				if (materialCardParam == null){
					MBEDebug.LogError(" param is null Error ");
					break;
				}

				//一致数を求める。
				int iconCount = 0;
				foreach(KeyValuePair<ulong, MenuCardParam> slot in GameDataCache.cardInventorySlots)
				{
					//自身を除く
					if(selectItem.getBasecardParam().instanceId == slot.Key) continue;
					if(materialInfo.isMatch(slot.Value))
					{
						iconCount++;
					}
				}

				materialBase.setAtlas(
					iconAtlasLoader.AtlasFromCardName(materialCardParam.resource), 
					materialCardParam.resource + "_iconlist");
				materialBase.setCount(iconCount);
				materialBase.setAttribute(IconAttribute.AttributeType.TEXT,true);
				// Gray is on when the slot's id is 0.
				materialBase.setAttribute(IconAttribute.AttributeType.GLAY,!(SelectMaterialList[i] != 0));
			}else{
				materialBase.setAtlas(defaultAtlas,spriteName);
				materialBase.setAttribute(IconAttribute.AttributeType.TEXT,false);
				materialBase.setAttribute(IconAttribute.AttributeType.GLAY,false);
			}
		}
		setState(selectItem.State);
	}
}
