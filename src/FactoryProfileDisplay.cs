/*
 * Fills the user profile screen from GameDataCache.GUserStatus and handles its buttons. initialize
 * writes every label and the exp gauge. Load builds the item popup's contents off screen and then
 * hides it. Name edits are checked here and then sent through FactoryProfileScene.sendDisplayName.
 * The other buttons fade out the overlay and switch to another scene additively.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 家電プロフィールを管理するクラス.
/// </summary>

public class FactoryProfileDisplay : MonoBehaviour
{
	[SerializeField]public FactoryProfilePopupItemWindow popupItemWindow;
	[SerializeField]public FactoryProfilePopupWorningWindow popupWorningWindow;

	//　ゲージで使う変数
	[SerializeField] public HeaderEXPGage EXPGage;
	
	[SerializeField] 
	public  FactoryProfileScene factoryProfile;
	
	/// <summary>
	/// 家電レベルのUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_level;
	
	/// <summary>
	/// 家電の名前のUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_displayName;
	
	/// <summary>
	/// 家電のユーザーNoのUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_characterId;
	
	/// <summary>
	/// 総経験値 / レベルアップに必要な経験値のUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_exp;
	
	/// <summary>
	/// 次のレベルアップに必要な経過値のUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_exp_diff_next;
	
	/// <summary>
	/// 友達の数のUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_friendCount;
	
	/// <summary>
	/// 家電箱の数のUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_inventorySlotCount;
	
	/// <summary>
	/// 図鑑の登録数のUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_pictureBookCount;
	
	/// <summary>
	/// ゴールドのUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_gameMoney;
	
	/// <summary>
	/// カデンの数のUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_kadenCount;
	
	/// <summary>
	/// ガチャポイントのUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_gachaPoint;
	
	/// <summary>
	/// クリアしたステージ数のUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_clearStageCount;
	
	/// <summary>
	/// 最後にクリアしたステージのUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_stageName;

	/// <summary>
	/// 家電ポイントのUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_starCount;
	
	/// <summary>
	/// 家電結合の連続数のUILabel
	/// </summary>
	[SerializeField]
	public UILabel text_comboMax;
	
	/// <summary>
	/// あいさつを表示するテキストボックス
	/// </summary>
	[SerializeField]
	public UIInput img_textbg;
	
	/// <summary>
	/// ロードで各UILabelに家電データ追加する
	/// </summary>
	/// <returns>Corutineの戻り値</returns>
	public IEnumerator Load()
	{	
		// Moved far off screen and activated so its initialize coroutine can build the item list
		// unseen; afterwards it is recentered and closed with its tween.
		popupItemWindow.gameObject.transform.localPosition = new Vector3(10000, 0, 0);
		popupItemWindow.gameObject.SetActive(true);
		yield return StartCoroutine(popupItemWindow.initialize());
		popupItemWindow.gameObject.transform.localPosition = Vector3.zero;
		popupItemWindow.Close();


	}

	public void initialize()
	{
		if(GameDataCache.GUserStatus!=null){

			// The shown count is fmoney plus pmoney: 1200 and 300 show "1,500".
			int kadenCount = GameDataCache.GUserStatus.fmoney + GameDataCache.GUserStatus.pmoney;
			int clearStageCount = GameDataCache.getClearStageCount();
			
			text_level.text = GameDataCache.GUserStatus.level.ToString();
			text_displayName.text = GameDataCache.GUserStatus.name;
			text_characterId.text = GameDataCache.GUserStatus.code;
			// "#,##0" adds thousands separators, so 12345 becomes "12,345".
			text_exp.text = GameDataCache.GUserStatus.exp.ToString("#,##0") + "/" + GameDataCache.GUserStatus.nexp.ToString("#,##0");
			text_exp_diff_next.text = GameDataCache.GUserStatus.snexp.ToString("#,##0");
			text_friendCount.text = GameDataCache.GUserStatus.friendCount + "/" + GameDataCache.GUserStatus.friendMax;
			// Cards currently in cardInventorySlots against the user's inventoryMaxSlot.
			text_inventorySlotCount.text = GameDataCache.cardInventorySlots.Count + "/" + GameDataCache.GUserStatus.inventoryMaxSlot;
			text_pictureBookCount.text = GameDataCache.getPictureBookDisplayCount(1) + "/" + GameDataCache.GUserStatus.picmax;
			text_gameMoney.text = GameDataCache.GUserStatus.gmoney.ToString("#,##0");
			text_kadenCount.text = kadenCount.ToString("#,##0");
			text_gachaPoint.text = GameDataCache.GUserStatus.gpoint.ToString("#,##0");
			text_clearStageCount.text = clearStageCount.ToString();
			text_stageName.text = GameDataCache.getLastStageName();
			text_starCount.text = GameDataCache.GUserStatus.star.ToString("#,##0");
			text_comboMax.text = GameDataCache.GUserStatus.combo.ToString("#,##0");
			
			EXPGage.setParameter( GameDataCache.GUserStatus.exp
			                     , GameDataCache.GUserStatus.nexp
			                     , GameDataCache.GUserStatus.bexp );

			// The input box starts out holding the current name.
			img_textbg.value = GameDataCache.GUserStatus.name;
		}
		else
		{
			MBEDebug.LogError("GameDataCache.GUserStatus == null");
		}



	}

	





	public void changeName()
	{
		StartCoroutine(ngWordCheck());
	}

	public IEnumerator ngWordCheck()
	{
		// An unchanged name sends nothing.
		if( text_displayName.text == GameDataCache.GUserStatus.name ){
			yield break;
		}
		// Names must be 1 to 10 characters; an empty or an 11-character name shows the
		// WORNING_ZOROWORD warning and is not sent.
		if( 0 == text_displayName.text.Length || 10 < text_displayName.text.Length )
		{
			popupWorningWindow.setParameter(FactoryProfileScene.WORNING_ZOROWORD);
			popupWorningWindow.Open();
			yield break;
		}
		// The server check for forbidden words and the cache update happen in the scene's
		// sendDisplayName.
		yield return StartCoroutine(factoryProfile.sendDisplayName(text_displayName.text));
	}
	
	/// <summary>
	/// クエスト選択画面への遷移を行う
	/// </summary>
	public void PushQuestSceneButton()
	{
		StartCoroutine(ChangeQuestScene());
	}
	
	/// <summary>
	/// クエスト選択画面は引用関係にあるので、アンロードしない.
	/// 引用しないシーンから遷移する場合はSceneManager.Instance.SetNextScene(string name);を使う
	/// </summary>
	/// <returns></returns>
	public IEnumerator ChangeQuestScene()
	{
		// The load is requested before the fade, so it can run during the one-second fade out.
		SceneManager.Instance.multiLoad(671ul, 0);
		OverlayUIController.FadeOut(1);
        yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade () );
        SceneManager.Instance.SetNextSceneAdditive("PreQuest");
	}
	
	public void PushChangeCharacterButton()
	{
		StartCoroutine(changeCharacterScene());
	}
	
	public IEnumerator changeCharacterScene()
	{
        OverlayUIController.FadeOut(1);
        yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade () );
        SceneManager.Instance.SetNextSceneAdditive("CharacterMenu");
	}
	
	public void PushChangePictureBookScene()
	{
		StartCoroutine(changePictureBookScene());
	}
	
	public IEnumerator changePictureBookScene()
	{
		OverlayUIController.FadeOut(0.15f);
        yield return StartCoroutine( SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade () );
		// Unlike the quest path, the load here is requested only after the 0.15 second fade has
		// finished.
		SceneManager.Instance.multiLoad(262400ul, 0);
		SceneManager.Instance.SetNextSceneAdditive("PictrueBook");
	}

	public void pushItemList()
	{
		// An empty item list shows the NO_ITEM warning instead of the popup.
		if (GameDataCache.itemList.Count <= 0) {
			popupWorningWindow.setParameter(FactoryProfileScene.NO_ITEM);
			popupWorningWindow.Open();
			return;
		}
		popupItemWindow.Open();
	}
}
