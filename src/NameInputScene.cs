/*
 * Runs the name-entry step. On load it opens the input window, hides the invite-code window when
 * GameDataCache.AppInfo.isExam is set, fades in, starts BGM, plays the entry tween and focuses the
 * name field. The OK button checks the length and hands the name, code and DLData to
 * SceneManager.SaveCreateInitializeCharacter. create then waits for that save connection and reads
 * the outcome from the same DLData object. Only a result with no NG-word, range or invite-code
 * error goes on to report tutorial progress, play the exit tween, clear the cached master version,
 * store the name and move to the next story scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ADVEngine;
using libmwf;

public class NameInputScene : Scene{

	public IPopupBase window;
	public GameObject codeWindow;
	public UIInput input;
	public UIInput code;
	public PopupSimple popup;
	public ADVManager advManager;
    private MultiTweenerController tweenerController;
	private bool isSend;

	public CreateCharacterData DLData = new CreateCharacterData();

	protected override void Initialize () {

		//ホームシーン背景を表示する
		SceneManager.Instance.SetBackGroundScene("homeBG");
        tweenerController = GetComponent<MultiTweenerController>();
	}
	
	protected override IEnumerator LoadCoroutine () {

		window.Open("名前入力", "");
		if (GameDataCache.AppInfo.isExam){
			codeWindow.SetActive(false);
		}

		// フェードイン
		OverlayUIController.FadeIn(0.15f);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());

		// 音楽を流し始める
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("BGM_Common1", 0.25f, 0f, true, 0.0f);

        tweenerController.Play(true);
        yield return StartCoroutine(tweenerController.WaitTween());

        input.isSelected = true;
	}
	
	protected override IEnumerator EndCoroutine () {
		// フェードアウト

		OverlayUIController.FadeOut(0.3f, Color.black, false);

		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
	}


	//戻るボタンが押された時の処理
	public override void NotifyChanged(){
		
		base.NotifyChanged();
		
	}
	

	//コルーチンをリセットする
	protected override IEnumerator ResetCoroutine () {
		return base.ResetCoroutine();
	}

	/// <summary>
	/// The length check comes before the isSend guard, so an invalid name shows the popup even
	/// while a request is pending. A 10-character name passes and an 11-character one is rejected.
	/// </summary>
	public void pushOKButton() {

		if (input.label.text.Length <= 0 || input.label.text.Length > 10){
			popup.Open("","名前は１文字以上、\n１０文字以内で入力してください。");
			return;
		}

		if (isSend){
			return;
		}
		isSend = true;
		SceneManager.Instance.SaveCreateInitializeCharacter(input.label.text, code.label.text, DLData);

		StartCoroutine(create());
	}

	public IEnumerator create() {

		yield return StartCoroutine(createCharacter());
		// isSend is cleared as soon as the save connection ends, so after any error popup the
		// player can press OK again. It is set again only on the success path, before the progress
		// report.
		isSend = false;

		CreateCharacterData createResponse = DLData;
		// A null DLData or a false isResult only logs an error; no popup is shown and the scene
		// stays put.
		if(createResponse != null && createResponse.isResult == true) {
			
			MBEDebug.Log ("inviteResult : " +createResponse.inviteResult);
			if (createResponse.isNGWord){
				popup.Open("","使用できない文字列が含まれています。");
				yield break;
			}
			if (createResponse.isOutOfRange){
				popup.Open("","名前は１文字以上、\n１０文字以内で入力してください。");
				yield break;
			}
			
			// Code 0 shows a confirmation popup and continues, 999 continues silently, and codes 1
			// to 5 or any other value show a popup and stop.
			if (createResponse.inviteResult == 0){
				popup.Open("","招待コードが認証されました");
			}else if (createResponse.inviteResult == 1){
				popup.Open("","招待コードが正しくありません。\nもう一度入力してください");
				yield break;
			}else if (createResponse.inviteResult == 2){
				popup.Open("","自分の招待コードは登録できません");
				yield break;
			}else if (createResponse.inviteResult == 3){
				popup.Open("","その招待コードすでに登録されています");
				yield break;
			}else if (createResponse.inviteResult == 4){
				popup.Open("","入力できる招待コードは、1人までです");
				yield break;
			}else if (createResponse.inviteResult == 5){
				popup.Open("","入力した招待コードは、\n報酬を受け取る事ができる最大人数に\n達しています");
				yield break;
			}else if (createResponse.inviteResult == 999){
			}else{
				//他のリザルトコードない場合の処置(通常はここに来ない)
				popup.Open("","登録に失敗しました");
				yield break;
			}
		} else {
			MBEDebug.LogError("connect error.......");
			yield break;
		}
		isSend = true;
		TutorialResultResponse response = new TutorialResultResponse();
		yield return StartCoroutine(VoltAPI.getInstance.tutorialProgressReport(3, 1, response));

		// フェードアウト
		tweenerController.Play(false);
		yield return StartCoroutine(tweenerController.WaitTween());

		//ダウンロードしたマスターを削除するだけ（マスターリソースは削除されない）
		LocalCache.getInstance.setTemporaryString("master_version", "", false);
		if (createResponse != null){
			GameDataCache.UserName =  createResponse.name;
		}
		
		storyEndCallBack();
	}
	
	/// <summary>
	/// Starts no request itself; it only waits on ConnectorManager for connections of type
	/// SAVE_CREATE_CHARACTER.
	/// </summary>
	public IEnumerator createCharacter(){
		
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPE.SAVE_CREATE_CHARACTER));
		
	}

	// ストーリー終了時のコールバック関数
	public void storyEndCallBack(){

		//初ログインの際はチュートリアルバトルを導入する (チュートリアル２)
		SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.TUTORIAL_STORY_2));
	}
}
