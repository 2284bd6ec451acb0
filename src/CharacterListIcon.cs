/*
 * Holds and draws one slot of the character list. CharacterIconParam bundles a card, its deck flag
 * and a link back to the icon that shows it, and CharacterListIcon fills the level, max-level,
 * deck, lock and new marks from it. A zero instanceId marks an empty slot that ignores both short
 * and long presses. Presses reach a receiver object through SendMessage: a short press sends the
 * parameter to a method the caller names, and a long press fades out and opens CharacterDetail
 * with the card.
 */
using UnityEngine;
using System.Collections;

// キャラクター一覧画面でのアイコンの情報
public class CharacterIconParam {
	public MenuCardParam cardParameter;		// アイコンのパラメータ
	public bool isDeckSet;					// デッキに入っているか
	public CharacterListIcon listIcon;
	
	public CharacterIconParam() {}
}

public class CharacterListIcon : MonoBehaviour {

	[SerializeField]
	private float WaitTime = 0.2f;
	[SerializeField]
	private CharacterIconParam iconParam;
	[SerializeField]
	private ulong instanceId;
	[SerializeField]
	private UISprite DeckSetSprite, lockSprite, newSprite;
	[SerializeField]
	private UILabel levelLabel, levelMaxLabel;
	[SerializeField]
	private GameObject levelObject;
	[SerializeField]
	private GameObject gray, number, check;
	[SerializeField]
	private UILabel numberLabel;

	private TouchUtility touchUtil;
	private GameObject receiver;
	private string onPressShorteMethodName;
	private string backSceneName;

	// アイコンの初期化処理
	public void Initialize(CharacterIconParam iconParam, string initializeMethodName, string onPressShorteMethodName, string backSceneName, GameObject receiver) {
		// Must run before any press, since OnPressShort uses the receiver and method name stored
		// here; it also sets the parameter's listIcon back-link so the receiver can reach this
		// icon from what it is sent.
		this.iconParam = iconParam;
		// キャラカードのインスタンスIDを格納
		instanceId = this.iconParam.cardParameter.instanceId;
		this.receiver = receiver;
		this.onPressShorteMethodName = onPressShorteMethodName;
		this.backSceneName = backSceneName;

		this.iconParam.listIcon = this;
	
		// Level is shown only for a real card; for an empty slot the level object is left
		// untouched.
		if(instanceId != 0) {
			// レベルの初期化
			levelLabel.text = iconParam.cardParameter.level.ToString();
			// レベルの表示
			levelObject.SetActive(true);
		}

		// デッキに所属しているかどうか
		if(iconParam.isDeckSet) {
			// デッキセットのスプライトを有効化
			DeckSetSprite.gameObject.SetActive(true);
		}

		// レベル上限かどうか
		if(iconParam.cardParameter.level >= iconParam.cardParameter.LevelMax) {
			// レベルとレベルの値を非表示に
			levelObject.SetActive(false);
			// レベル上限の表示
			levelMaxLabel.gameObject.SetActive (true);
		}

		// ロックの状態によるロックアイコンの表示
		ChangeLockIcon(iconParam.cardParameter.lock_status);

		// initializeCallBackを行う
		receiver.SendMessage(initializeMethodName, this.iconParam);

		// new_status 1 marks the card as new; any other value leaves the mark as it was.
		if (iconParam.cardParameter.new_status == 1) {
			newSprite.gameObject.SetActive(true);
		}
		
		// Holding for WaitTime, 0.2 s by default, calls OnPressLong, and releasing calls
		// OnPressShort.
		touchUtil = gameObject.AddComponent<TouchUtility>();
		touchUtil.AddTouchCallback(TouchUtility.TOUCH_STATUS.STILL_HOLD, WaitTime, "OnPressLong");
		touchUtil.AddTouchCallback(TouchUtility.TOUCH_STATUS.STILL_RELEASE, WaitTime, "OnPressShort");

	}

	public void iconSendMessage(string methodName, GameObject receiveObject) {

		receiveObject.SendMessage(methodName, iconParam);

	}

	public void OnPressShort() {
		// 空きスロットの場合何もしない
		if(instanceId == 0) {
			return;
		}
		// The back-link is set again before sending, so the receiver gets this icon in the
		// parameter.
		iconParam.listIcon = this;
		SoundManager.Instance.PlaySE ("SE_Common3", 0.5f);
		receiver.SendMessage(onPressShorteMethodName, iconParam);
	}

	private IEnumerator ChangeCharacterDetailScene() {
		// フェードアウト
		OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1.0f, false);
		// フェードが終わるのを待つ
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());

		//　New表示の消去
		newSprite.gameObject.SetActive (false);

		// キャラ詳細へ切り替え
		CharacterDetailScene.backSceneName = backSceneName;
		CharacterDetailScene.s_MenuCardParam = iconParam.cardParameter;
		SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", false);
	}

	public void OnPressLong() {
		// 空きスロットの場合何もしない
		if(instanceId == 0) {
			return;
		}
		StartCoroutine(ChangeCharacterDetailScene());
	}

	// ロックアイコンの表示・非表示
	public void ChangeLockIcon(int lockState) {
		// Any nonzero lock state shows the lock sprite; e.g. 2 shows it just like 1.
		if(lockState == 0) {
			lockSprite.gameObject.SetActive(false);
		} else {
			lockSprite.gameObject.SetActive(true);
		}
	}

	// 新規アイコンを非表示にする
	public void inactiveNewIcon() {
		newSprite.gameObject.SetActive (false);
	}
	// 表示の切り替え
	public void changeGrayScale(bool flag) {
		gray.SetActive(flag);
	}

	public void numberActive(bool flag) {
		number.SetActive (flag);
	}

	public void changeNumber(int number) {
		numberLabel.text = number.ToString ();
	}

	public bool isGray () {
		// Reads the object's own active flag, so it reports true even when a parent is hidden.
		return gray.activeSelf;
	}

	public bool isDisplayNumber() {
		return number.activeSelf;
	}

	public int getNumber() {
		// int.Parse throws on text that is not a whole number, so changeNumber should set the
		// label before this is read.
		return int.Parse (numberLabel.text);
	}

	public void changeCheck(bool flag) {
		check.SetActive (flag);
	}
	
}
