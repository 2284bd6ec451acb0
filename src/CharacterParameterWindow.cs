/*
 * Popup that shows one character's icon, name and stats, with buttons to open its detail scene or
 * toggle its lock. Initialize reads the MenuCardParam from the tapped icon's IconCardParameter and
 * fills the labels. The lock state comes from lockStateList when this window has already saved a
 * state for that instanceId, and from the card data otherwise. PushLockButton saves the toggled
 * state through GameDataCache's connector. The value read back from the cache then updates the
 * list, the button sprite and the icon's LOCK attribute, and the window closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterParameterWindow : IWindowBase
{
	 /// <summary>
	 /// Must be assigned: its iconAtlasLoader supplies icon atlases, and changeDetailScene performs
	 /// the move to the detail scene.
	 /// </summary>
	 public CharacterListScene scene;
    /// <summary>
    /// Lock state per instanceId as read back after each save. When Initialize runs for a known
    /// instanceId, this value is used instead of param.lock_status.
    /// </summary>
    private Dictionary<ulong,int> lockStateList = new Dictionary<ulong,int>();
	#region Attribute
	[SerializeField]
	private GameObject
		parameterWindow;//親の画面

	[SerializeField]
	private UISprite //アイコン
		characterIcon;

	[SerializeField]
	private UILabel //キャラクター名
		characterNameLabel;

	[SerializeField]
	private UILabel //コスト
		costLabel;

	[SerializeField]
	private UILabel //HP
		hpLabel; 

	[SerializeField]
	private UILabel //攻撃
		attackLabel;

	[SerializeField]
	private UILabel //回復
		recoveryLabel;

	[SerializeField]
	private GameObject //ロックボタン
		lockButton;

	[SerializeField]
	private GameObject //詳細ボタン
		detailButton;

	[SerializeField]
	private GameObject //戻るボタン
		backButton;

	/// <summary>
	/// Serialized, but Initialize overwrites it for every card shown.
	/// </summary>
	[SerializeField]
	private ulong
		instanceId;

	/// <summary>
	/// Read as 0 for unlocked; the value 1 turns on the icon's LOCK attribute after a save.
	/// </summary>
	private int
		lockState; //ロック状態に関する変数
    
    private ulong
        slotId;//スロットID
    
    private MenuCardParam 
        menuCardParam;//キャラクターのデータ
	
	private IconBase
		selectIconBase;

	private	bool
		isSend;
	#endregion

	#region Methods
	public void Initialize(IconBase iconBase)
	{
        MenuCardParam param = iconBase.GetComponent<IconCardParameter>().getMenuCardParam();
        
		//更新
		characterIcon.atlas = scene.iconAtlasLoader.AtlasFromCardName(param.resource);//スロットに入っているキャラクターのアイコン取得
        characterIcon.spriteName = param.resource + "_iconlist";
        
		//更新
        characterNameLabel.text = param.master.display_name; //キャラクター名
		costLabel.text = param.cost.ToString(); //コスト
        hpLabel.text = param.hitpoint.ToString(); //HP
		attackLabel.text = param.attack.ToString(); //攻撃
        recoveryLabel.text = param.recovery.ToString(); //回復
		instanceId = param.instanceId; //インスタンスID取得

		// Example: the card with instanceId 42 is saved as locked (1) and the window is reopened
		// for it; the window shows 1 from the list even if param.lock_status still reads 0.
		if(lockStateList.ContainsKey(instanceId))
		{
			lockState = lockStateList[instanceId];
		}
		else
		{
			lockState = param.lock_status; //ロックの状態を取得
		}

        ChangeLockButtonText();
        
		slotId = param.slotId;
		selectIconBase = iconBase;
        menuCardParam = param;
		// Cleared so the lock button accepts input for the newly shown card.
		isSend = false;
	}

	/// <summary>
	/// キャラクター詳細ボタンが押された時の処理
	/// </summary>
	public void PushCharacterDetailButton()
	{
		StartCoroutine (ChangeCharacterDetailScene ());
		
	}

	/// <summary>
	/// キャラクター詳細のシーンに変更
	/// </summary>
	/// <returns></returns>
	private IEnumerator ChangeCharacterDetailScene()
	{
		yield return StartCoroutine (scene.changeDetailScene (selectIconBase));
	}

	/// <summary>
	/// ロックボタンが押された時の処理
	/// </summary>
	public void PushLockButton()
	{
		if (isSend) {
			return;
		}
		
		// Toggle: 0 becomes 1, and any other value, such as 1, becomes 0.
		int tmp = 0;
		if (lockState == 0) {
			tmp = 1;
		}
		StartCoroutine (lockActionCoroutine (instanceId, slotId, tmp));
	}

	/// <summary>
	/// ロック情報の送信
	/// </summary>
	/// <param name="instanceId"></param>
	/// <param name="slotId"></param>
	/// <param name="lockState"></param>
	/// <returns></returns>
	public IEnumerator WaitSaveChangeLockState(ulong instanceId, ulong slotId, int lockState)
	{
		isSend = true;
		// Kept before yielding, because Initialize can replace selectIconBase while the save is in
		// progress; the attribute is then set on the icon that started the save.
		IconBase savedIconBase = selectIconBase;
		yield return StartCoroutine (GameDataCache.getCacheConnector.SaveChangeLockState (instanceId, slotId, lockState));
		// The state displayed is the one read back from the cache, not the one requested.
		int savedState = GameDataCache.getCardSlotProtection (instanceId);
        
		// Either branch leaves exactly one entry holding savedState, the same result as assigning
		// through the indexer.
		if(!lockStateList.ContainsKey(instanceId)){
			lockStateList.Add(instanceId, savedState);
		}else{
			lockStateList.Remove(instanceId);
			lockStateList.Add(instanceId, savedState);
		}
        
		// The visible button changes only if the window still shows the card that was saved.
		if (this.instanceId == instanceId) {
			this.lockState = savedState;
			ChangeLockButtonText ();
		}
        savedIconBase.setAttribute(IconAttribute.AttributeType.LOCK, (savedState == 1) ? true : false);
		isSend = false;
		yield break;
	}
	
	/// <summary>
	/// ロック情報を送り、同時に表示するボタンをリセット
	/// </summary>
	/// <param name="instanceId"></param>
	/// <param name="slotId"></param>
	/// <param name="lockState"></param>
	/// <returns></returns>
	private IEnumerator lockActionCoroutine(ulong instanceId, ulong slotId, int lockState)
	{
		yield return StartCoroutine (WaitSaveChangeLockState (instanceId, slotId, lockState));
        
        // The window stays open until the save coroutine has finished.
        close();
	}

	/// <summary>
	/// ロックボタンの内容を変える
	/// </summary>
	private void ChangeLockButtonText()
	{
        // lockButton must have a child named "Label" with a UISprite, or this lookup fails.
        UISprite tmp = lockButton.transform.FindChild("Label").GetComponent<UISprite>();
        if (lockState == 0)
        {
            tmp.spriteName = "btn_text_hogo01";
        }
        else
        {
            tmp.spriteName = "btn_text_hogo02";
        }
        // Resizes the sprite to the native size of the newly assigned sprite.
        tmp.MakePixelPerfect();
	}

	/// <summary>
	/// 戻るボタンが押された時の処理
	/// ポップアップの終了
	/// </summary>
	public void PushBackButton()
	{
        close();
	}
	
	#endregion
}
