/*
 * Tracks which card instances fill the slots of one recipe and tints the matching icons.
 * instanceList holds one instance id per slot, and 0 marks an empty slot. The slot index comes
 * from EvolutionScene.getIndexByElementType, so Scene must be set before initialize, set, isNeed
 * or isComplete is called. set places a card in the first empty matching slot, while remove and
 * allRemove reset slots to 0; each of these refreshes the icon colours it affects.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvolutionRecipePanel : MonoBehaviour
{
	[SerializeField] private List<IconBase> iconList;				//アイコン一覧
	[SerializeField] private UIButton okButton;						//OKボタン
	[SerializeField] private UIAtlas defaultAtlas;					//デフォルトのAtlas
	
	private Recipe recipe;											//レシピ1合体
	private EvolutionScene evolutionScene;							//親Scene
	/// <summary>
	/// One entry per slot, where 0 means empty.
	/// </summary>
	private List<ulong> instanceList = new List<ulong>();			//セットされているインスタンスのリスト

	public EvolutionScene Scene{
		set{ evolutionScene = value;	}
	}
	
	public List<ulong> InstanceList{
		get{	return instanceList;	}
	}
	
	public void initialize( Recipe recipe, List<ulong> autoSelectInstanceList ){
		this.recipe = recipe;
		// The caller's list is stored as is, so later set and remove calls also change that list.
		instanceList = autoSelectInstanceList;

		foreach( ulong id in instanceList ){
			MBEDebug.Log("instanceList:"+id);
		}

		// An icon that has a list entry shows the material card atlas of the recipe element at the
		// same index, even when the entry is 0 (updatePreview then greys it); an icon with no
		// entry gets the default atlas.
		for (int i = 0; i < iconList.Count; ++i) {
			if( instanceList.Count > i ){
				MBEDebug.Log("true:"+i);
				RecipeElement e = this.recipe.getElementByIndex(i);
				if( e == null ){ MBEDebug.LogError("element is nothing"); continue; }

				// avoid NPE (ALL-4109)
				MenuCardParam param = GameDataCache.getEvolutionMaterialCardParam (e.value);
				if (param != null) {
					iconList [i].setAtlas (evolutionScene.getIconAtlas (param.resource), param.resource + "_iconlist");
				} else {
					MBEDebug.LogError ("card param is not");
				}
				continue;
			}
			MBEDebug.Log("false:"+i);
			iconList[i].setAtlas(defaultAtlas,"non_iconlist");
		}

		updatePreview();
	}

	public bool isComplete(){
		return evolutionScene.isRecipeComplete( recipe, instanceList );
	}
	
	/// <summary>
	/// Returns true when the card matches some element whose slot is still 0, that is, when it
	/// could still be placed.
	/// </summary>
	public bool isNeed( MenuCardParam param ){
		bool isUpdate = false;
		foreach( RecipeElement e in recipe.elementList){
			int index = evolutionScene.getIndexByElementType(e.getElementType());
			if( e.isMatch(param) && instanceList.Count > index ){ 
				// The |= keeps the result true once any matching empty slot has been found.
				isUpdate |= (instanceList[index] == 0);
			}
		}
		return isUpdate;
	}
	
	public bool isSet( ulong instanceId ){
		return instanceList.Contains(instanceId);
	}
	
	public bool set( MenuCardParam param ){
		if( instanceList.Contains(param.instanceId) ) return false;			//一枚のカードを2つ使うのはやめましょう
		
		bool isSet = false;
		// Elements are tried in list order and the loop stops at the first empty match, so one
		// call fills at most one slot; non-material types map to index 99, and the Count check
		// skips them.
		foreach( RecipeElement e in recipe.elementList){
			AppDefine.RecipeElementType type = e.getElementType();
			int index = evolutionScene.getIndexByElementType(type);
			if( instanceList.Count > index && e.isMatch(param) ){ 
				if( instanceList[index] == 0 ){
					instanceList[index] = param.instanceId;
					updatePreview( index );
					isSet = true;
					break;
				}
			}
		}
		//Addされているかどうか
		return isSet;
	}
	
	public bool remove( ulong instanceId ){
		// IndexOf clears only the first slot holding this id; set never adds an id that is already
		// present.
		int count = instanceList.IndexOf(instanceId);
		if( count >= 0 ){
			instanceList[count] = 0;
			updatePreview(count);
		}
		return count >= 0;
	}
	
	public void allRemove(){
		for( int i = 0; i< instanceList.Count;++i ){
			instanceList[i] = 0;
		}
		updatePreview();
	}
	
	public void updatePreview(){
		for (int i = 0; i < iconList.Count; ++i) {
			updatePreview(i);
		}
	}
	
	public void updatePreview( int index ){
		// Indices outside the icon list are ignored.
		if( iconList.Count <= index || index < 0 ) return;
		
		if( instanceList.Count > index ){
			// Filled slots are tinted white and empty (0) slots grey; icons with no list entry
			// stay white.
			iconList[index].iconSprite.color = (instanceList[index] > 0)?Color.white:Color.gray;
		}else{
			iconList[index].iconSprite.color = Color.white;
		}
	}
}
