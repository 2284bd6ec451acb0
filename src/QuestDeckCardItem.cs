/*
 * Shows one card slot of a quest deck preview. Initialize stores the card and the owner id, then
 * starts a coroutine that loads into the CardTexture either that card's own texture or a
 * placeholder texture. OnShowDetail, the tap handler, fades the screen, writes the card into
 * static fields of CharacterDetailScene and switches to that scene with PreQuest as the return
 * target. The owning deck view sets DeckUIAtlas before Initialize and later turns on the gray and
 * cross overlays to mark cards that break a quest condition.
 */
using UnityEngine;
using System.Collections;

public class QuestDeckCardItem : MonoBehaviour {
	[SerializeField]
	private CardTexture cardTexture;

	private ulong characterId;
	private MenuCardParam qDeckParam;
	private int instanceId;

	[SerializeField]
	private UISprite graySprite;
	[SerializeField]
	private UISprite crossSprite;

	private UIAtlas deckUIAtlas = null;

	/// <summary>
	/// True once Initialize has received a non-null card; the deck view uses this to skip empty
	/// slots when it marks a whole deck as disallowed.
	/// </summary>
	public bool IsSetCard{
		get{
			return(qDeckParam != null);
		}
	}
	public UIAtlas DeckUIAtlas{
		set{
			deckUIAtlas = value;
		}
	}

	// Use this for initialization
	public void Initialize(ulong characterId, MenuCardParam param) {
		this.characterId = characterId;
		qDeckParam = param;
		if(qDeckParam != null) {
			StartCoroutine(resourceLoad(param.resource, CardTexture.CardType.Deck));
		} else {
			StartCoroutine(noFriendResourceLoad());
		}

		// Without a supplied atlas, crossSprite keeps the atlas it was serialized with.
		if(deckUIAtlas != null) {
			crossSprite.atlas = deckUIAtlas;
		}
	}
	/// <summary>
	/// Looks the texture up among already loaded bundles first and loads the bundle only when that
	/// lookup returns null; if the second lookup still returns null, nothing is drawn.
	/// </summary>
	public IEnumerator resourceLoad(string resource, CardTexture.CardType type) {
		var texture = AssetBundleManager.Instance.GetMainAsset(CardTexture.getAssetBundlePath(resource, type), typeof(Texture2D)) as Texture2D;
		if(texture == null) {
			yield return StartCoroutine(AssetBundleManager.Instance.LoadSingle(CardTexture.getAssetBundlePath(resource, type), typeof(Texture2D), true));
			texture = AssetBundleManager.Instance.GetMainAsset(CardTexture.getAssetBundlePath(resource, type), typeof(Texture2D)) as Texture2D;
		}
		if(texture != null) {
			yield return StartCoroutine(cardTexture.Load(texture));
		}
	}
	public IEnumerator noFriendResourceLoad() {
		yield return StartCoroutine(AssetBundleManager.Instance.LoadSelect("Quest/QuestAtlas.ast", "nofriend_deck", typeof(Texture2D)));
		var texture = AssetBundleManager.Instance.GetAsset("Quest/QuestAtlas.ast", "nofriend_deck", typeof(Texture2D)) as Texture2D;
		if(texture != null) {
			yield return StartCoroutine(cardTexture.Load(texture));
		}
	}
	// Update is called once per frame
	void Update () {
	
	}

	public void OnShowDetail() {
		// Placeholder slots and cards with instance id 0 open no detail screen.
		if(qDeckParam != null && qDeckParam.instanceId != 0) {
			StartCoroutine(ChangeCharacterDetailScene());
		}
	}
	private IEnumerator ChangeCharacterDetailScene() {
		OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, false);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());

		CharacterDetailScene.characterId = characterId;
		CharacterDetailScene.s_MenuCardParam = qDeckParam;
		// Own deck cards are initialized with id 0 and the helper card with the helper's id, so a
		// non-zero id marks the detail view as a friend's card.
		CharacterDetailScene.isFriend = (characterId != 0);
		CharacterDetailScene.backSceneName = "PreQuest";
		SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", false);
	}

	public void SetGraySprite(bool isActive) {
		graySprite.gameObject.SetActive(isActive);
	}
	public void SetCrossSprite(bool isActive) {
		crossSprite.gameObject.SetActive(isActive);
	}
}
