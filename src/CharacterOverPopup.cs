/*
 * Shows a warning popup when the card inventory has reached its slot limit, with buttons that move
 * to other scenes. CheckCharacterOver reads the current count and the limit from GameDataCache,
 * opens the PopupYesNo on the same object and then writes both numbers into the label through
 * Initialize.
 */
using UnityEngine;
using System;


public class CharacterOverPopup : MonoBehaviour
{
    [SerializeField]
    UILabel countLabel;

    /// <summary>
    /// 所持数オーバー時の呼び出し処理
    /// </summary>
    public void CheckCharacterOver()
    {
        // 所持上限を超えてる
        if (GameDataCache.cardInventorySlots.Count >= GameDataCache.GUserStatus.inventoryMaxSlot)
        {
            // The popup opens only when the count is equal to or above the limit, so it appears at
            // exactly full as well as over full.
            GetComponent<PopupYesNo>().Open();
            Initialize(GameDataCache.cardInventorySlots.Count, GameDataCache.GUserStatus.inventoryMaxSlot);
        }
    }

    public void Initialize(int now, int max)
    {
        countLabel.text = "現在所持数" + now + "/" + max + "";        
    }	

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
    {
        // 値の初期化。
        countLabel.text = string.Empty;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    //! 所持枠上限ボタンイベント
    public void pushRankUpInventoryButton()
    {
        // Each button handler makes the same pair of calls: multiLoad with its own numeric id,
        // then SetNextSceneAdditive with the scene that belongs to that button.
        SceneManager.Instance.multiLoad(153, 0, null);
        SceneManager.Instance.SetNextSceneAdditive("ShopParent");
    }

    //! 強化ボタンイベント
    public void pushPowerupButton()
    {
        SceneManager.Instance.multiLoad(201, 0, null);
        SceneManager.Instance.SetNextSceneAdditive("Composition");
    }

    //! 売却ボタンイベント
    public void pushSellButton()
    {
        SceneManager.Instance.multiLoad(137, 0, null);
        SceneManager.Instance.SetNextSceneAdditive("CharacterSale");
    }
}
