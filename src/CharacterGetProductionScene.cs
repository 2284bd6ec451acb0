/*
 * Plays the reveal of one obtained character card. Loading lowers the background music to a third
 * and loads the card's master data, full card art, greeting voice and a background chosen by
 * attribute and rarity. It then shows one of four rarity effect objects, fades in and starts the
 * animations. A tap through MovePlay or touchEvent latches isFinish and runs endNotification,
 * which fades out, hands the card, back-scene name and optional callback to CharacterDetailScene,
 * and switches to it. Callers fill the static s_MenuCardParam, and optionally s_BackSceneName and
 * s_FinishCallBack, before the scene loads; EndCoroutine clears them and restores the music
 * volume.
 */
using UnityEngine;
using System.Collections;

public class CharacterGetProductionScene : Scene {

	/// <summary>
	/// Card to reveal, set by the caller before loading; LoadCoroutine fills its master field and
	/// EndCoroutine sets it back to null.
	/// </summary>
	public static MenuCardParam s_MenuCardParam;
	public CardTexture characterTexture;
	public UITexture backGround;
	public GameObject gacha_get;
	public Animator chara;
	public GameObject SSRObject;
	public GameObject SRObject;
	public GameObject RObject;
	public GameObject NObject;

	public AppDefine.Rarity rare;
	public AppDefine.ChipAttribute attribute;

	public VoiceEmitter voice;
	/// <summary>
	/// isEnd turns true only through endProduction; isFinish latches the first tap so the exit runs
	/// once per load.
	/// </summary>
	private bool isEnd = false;
	private bool isFinish = false;

	public string resourceName = string.Empty;
	public string voiceName = string.Empty;

	public static string s_BackSceneName;
	public static EventDelegate.Callback s_FinishCallBack;

	private float currentBGMVolume = 0.25f;

	protected sealed override void Initialize() {
		SSRObject.SetActive(false);
		SRObject.SetActive(false);
		RObject.SetActive (false);
		NObject.SetActive (false);

		gacha_get.SetActive(false);
		chara.enabled = false;
	}

	protected override IEnumerator LoadCoroutine() {
		// Remembers the volume before the fade so EndCoroutine can restore it; e.g. 0.3 is faded
		// to 0.1 over 0.2 seconds.
		currentBGMVolume = SoundManager.Instance.GetCurrentBGMVolume();
		SoundManager.Instance.FadeBGMVolume(currentBGMVolume/3, 0.2f);
		gacha_get.SetActive(false);
		chara.enabled = false;

		// The master record is fetched first because voiceName below is read from
		// master.resource_voice.
		yield return StartCoroutine(GameDataCache.getMasterDataByManageId(s_MenuCardParam.manageId, result => s_MenuCardParam.master = result));

		if(s_MenuCardParam != null) {
			resourceName = s_MenuCardParam.resource;
			voiceName = s_MenuCardParam.master.resource_voice;
			rare = (AppDefine.Rarity)s_MenuCardParam.rare;
			attribute = s_MenuCardParam.attribute;
		}

		yield return StartCoroutine(characterTexture.Load(resourceName, CardTexture.CardType.Full, false));

		// The greeting clip name is the card's voice resource plus a fixed suffix.
		voice.resource = voiceName + "_homegreet_01";
		yield return StartCoroutine(voice.Load());

		// Rarity picks exactly one effect object: 6 or more is SSR, 4 to 5 is SR, 2 to 3 is R,
		// anything lower is N; e.g. rare 5 fails the first test and activates SRObject.
		if(6 <= (int)rare) {
			SSRObject.SetActive(true);
		} else if(4 <= (int)rare){
			SRObject.SetActive(true);
		} else if(2 <= (int)rare){
			RObject.SetActive(true);
		} else {
			NObject.SetActive(true);
		}

		// 背景画像
		string filePath = AppDefine.getCardBackGroundImagePath(attribute, rare);
		string fileName = AppDefine.getCardBackGroundImageFileName(attribute, rare);
		yield return StartCoroutine(AssetBundleManager.Instance.LoadSelect(filePath, 
		                                                                  fileName, 
		                                                                   typeof(Texture2D)));

		// The texture is read back from the bundle manager, so LoadSelect above must have finished
		// first.
		Texture2D t = AssetBundleManager.Instance.GetAsset(filePath, fileName, typeof(Texture2D)) as Texture2D;
		backGround.mainTexture = t;

		OverlayUIController.FadeIn(0.15f);
		gacha_get.SetActive(true);
		chara.enabled = true;
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		// Both flags are reset only after the fade-in has finished.
		isEnd = false;
		isFinish = false;
		fButtonEnable = true;
	}

	protected sealed override IEnumerator EndCoroutine() {
		s_MenuCardParam = null;
		s_BackSceneName = string.Empty;
		s_FinishCallBack = null;
		SSRObject.SetActive(false);
		SRObject.SetActive(false);
		RObject.SetActive(false);
		NObject.SetActive(false);
		gacha_get.SetActive(false);
		chara.enabled = false;
		SoundManager.Instance.FadeBGMVolume(currentBGMVolume, 0.2f);
		yield return null;
	}

	protected override void MovePlay() {
		// Only a push while no exit is under way is handled; both branches end in endNotification.
		if(touchStatus == TOUCH_STATUS.ON_PUSH && !isFinish) {
			isFinish = true;
			if (!isEnd) {
				StartCoroutine(skipAnimation());
			}
			else {
				StartCoroutine(endNotification());
			}

		}
	}

	public IEnumerator skipAnimation() {
		yield return StartCoroutine( endNotification());
	}

	public IEnumerator endNotification() {
		OverlayUIController.FadeOut (0.3f, 1f, 1f, 1f, 1.0f, true);
		yield return StartCoroutine (OverlayUIController.Instance.waitFade ());
		// Card and return data are copied to CharacterDetailScene here because this scene's
		// EndCoroutine resets its own statics.
		CharacterDetailScene.backSceneName = s_BackSceneName;
		CharacterDetailScene.s_MenuCardParam = s_MenuCardParam;
		// With a finish callback, this scene is first destroyed as an additive scene by its
		// GameObject name; both paths then switch to CharacterDetail.
		if (s_FinishCallBack != null) {
			CharacterDetailScene.s_FinishCallBack = s_FinishCallBack;
			SceneManager.Instance.DestroyAdditiveScene (gameObject.name);
			SceneManager.Instance.SetNextSceneOnCache ("CharacterDetail", true);
		} else {
			SceneManager.Instance.SetNextSceneOnCache ("CharacterDetail", true);
		}
	}

	public void endProduction() {
		isEnd = true;
	}

	public void touchEvent() {
		if (isFinish) {
			return;
		}
		isFinish = true;
		if (!isEnd) {
			// If the production has not reached its end, both animators run at speed 10000 so they
			// finish almost at once during the fade-out.
			gacha_get.GetComponent<Animator>().speed = 10000;
			chara.speed = 10000;
		}
		StartCoroutine (endNotification());
	}

	public void playVoice() {
		// Needs s_MenuCardParam and its master record, so it works only while a card is loaded.
		SoundManager.Instance.PlayRandomVoice(s_MenuCardParam.master.resource_voice, SoundManager.SituationType.start, 0.5f);
	}
}
