/*
 * Shows the base card of an evolution item in a popup. setParams activates it, waits for the
 * card's master data by manageId and fills the name, stats and icon. It then invokes onFinish. The
 * return and select buttons both just close it.
 */
using UnityEngine;
using System.Collections;

public class EvolutionStatusPopupWindow : IPopupBase {

	public IconAtlasLoader iconAtlasLoader;

	public UILabel nameLabel;
	public UILabel lvLabel;
	public UILabel costLabel;
	public UILabel hpLabel;
	public UILabel attackLabel;
	public UILabel recoveryLabel;
	public UISprite iconSprite;

	public EvolutionScene scene;

	public EvolutionBaseWindow baseWindow;

	private MenuCardParam menuCardParam;
	private EvolutionSummaryItem itemObject;

	public IEnumerator setParams (EvolutionSummaryItem itemObject, EventDelegate.Callback onFinish)
	{
		gameObject.SetActive(true);
		this.itemObject = itemObject;
		EvolutionSummaryItem evoItem = itemObject.GetComponent<EvolutionSummaryItem>();

		menuCardParam = itemObject.getBasecardParam();

		// The callback stores the result on menuCardParam.master, so display_name can be read only
		// after this yield.
		yield return StartCoroutine(GameDataCache.getMasterDataByManageId(menuCardParam.manageId
																		  , (CardMasterParams result) => {
			menuCardParam.master = result;
		}));

		nameLabel.text = menuCardParam.master.display_name;

		lvLabel.text = menuCardParam.level.ToString();

		costLabel.text = menuCardParam.cost.ToString();

		hpLabel.text = menuCardParam.hitpoint.ToString();
	
		attackLabel.text = menuCardParam.attack.ToString();
	
		recoveryLabel.text = menuCardParam.recovery.ToString();
		iconSprite.atlas = iconAtlasLoader.AtlasFromCardName(menuCardParam.resource);
		// The sprite name is the card resource plus "_iconlist", the same rule the evolution
		// material icons use.
		iconSprite.spriteName = menuCardParam.resource + "_iconlist";
		onFinish.Invoke();
	}

	public void pushCharacterDetailButton()
	{

	}

	public void pushReturnButton()
	{
		Close();
	}

	public void pushSelectButton()
	{
		Close();
	}
}
