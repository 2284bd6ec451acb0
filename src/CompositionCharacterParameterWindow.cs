/*
 * A popup that shows one card's stats, filled by Initialize from the MenuCardParam on a list icon.
 * The select button marks the choice and closes the popup. OnClosed then sends recieveMsg to
 * recieverObj, but only after a select close and not after a back close. The detail button fades
 * out, clears the icon's NEW mark, and opens the character detail scene with Composition as the
 * scene to return to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CompositionCharacterParameterWindow : IPopupBase
{
	[SerializeField]
	private IconAtlasLoader iconAtlasLoader;
	[SerializeField]
	private UISprite characterIcon;
	[SerializeField]
	private UILabel levelLabel;
	[SerializeField]
	private UILabel characterNameLabel;
	[SerializeField]
	private UILabel costLabel;
	[SerializeField]
	private UILabel hpLabel;
	[SerializeField]
	private UILabel attackLabel;
	[SerializeField]
	private UILabel recoveryLabel;
	[SerializeField]
	private CompositionLimitDisplay limitDisplay;
	[SerializeField]
	private ulong instanceId;

	[SerializeField]
	private string recieveMsg = "";
	[SerializeField]
	private GameObject recieverObj = null;

	/// <summary>
	/// This tells a select close apart from a back close. OnClosed resets it, so the next opening
	/// starts unselected.
	/// </summary>
	bool isSelect = false;

	private ulong slotId;

	GameObject iconObject;
	
	public void Initialize(GameObject iconObject) {
		IconCardParameter param = iconObject.GetComponent<IconCardParameter>();
		if(param == null) {
			MBEDebug.Log("IconCardParameter fiell");
			return;
		}
		MenuCardParam menuCardParam = param.getMenuCardParam();
		if(menuCardParam == null) {
			MBEDebug.Log("MenuCardParam is null");
			return;
		}
        characterIcon.atlas = iconAtlasLoader.AtlasFromCardName(menuCardParam.resource);
		characterIcon.spriteName = menuCardParam.resource + "_iconlist";
		levelLabel.text = menuCardParam.level.ToString();
		characterNameLabel.text = menuCardParam.master.display_name;
		costLabel.text = menuCardParam.cost.ToString();
		hpLabel.text = menuCardParam.hitpoint.ToString();
		attackLabel.text = menuCardParam.attack.ToString();
        recoveryLabel.text = menuCardParam.recovery.ToString();

		limitDisplay.setParameter(menuCardParam.limitBreakCount);

        instanceId = menuCardParam.instanceId;
		slotId = menuCardParam.slotId;

		// The icon is kept for the detail button, so Initialize must run before
		// PushCharacterDetailButton.
		this.iconObject = iconObject;
	}

	public void PushSelectButton() {
		isSelect = true;
		Close();
	}	
	
	public void PushCharacterDetailButton() {
		StartCoroutine(ChangeCharacterDetailScene());
	}

	private IEnumerator ChangeCharacterDetailScene() {
		OverlayUIController.FadeOut();
		// The scene switch waits until the fade-out has finished.
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());

		// The card is read again at press time, so it reflects whatever the icon holds then.
		IconCardParameter param = iconObject.GetComponent<IconCardParameter>();
		if(param == null) {
			MBEDebug.Log("IconCardParameter fiell");
			yield break;
		}

		MenuCardParam menuCardParam = param.getMenuCardParam();
		if(menuCardParam == null) {
			MBEDebug.Log("MenuCardParam is null");
			yield break;
		}

		IconBase iconBase = iconObject.GetComponent<IconBase>();
		iconBase.setAttribute( IconAttribute.AttributeType.NEW, false );
		
		CharacterDetailScene.s_MenuCardParam = menuCardParam;
        CharacterDetailScene.backSceneName = "Composition";
        SceneManager.Instance.SetNextSceneOnCache( "CharacterDetail", false );
	}

	public void PushBackButton() {
		Close();
	}

	protected override void OnClosed() {
		if(isSelect) {
			if(recieverObj != null) {
				recieverObj.SendMessage(recieveMsg);
			}
		}
		isSelect = false;
		base.OnClosed();
	}
}
