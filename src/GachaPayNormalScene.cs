/*
 * Plays the draw-result screen for the cards stored in the static s_MenuCardParamList before the
 * scene loads. LoadCoroutine fetches any missing card masters and picks the background and pipe
 * sprite from s_IsRare and the highest rarity drawn. It then prepares the first card. SetResources
 * publishes each card's rarity object and rarity through GachaMovieEvent statics. Taps in MovePlay
 * jump to the charaGet state until GachaMovieEvent.s_EndFlag is true. After that they advance
 * through SetNextCardParam or leave for the shop or the character detail scene.
 */
using UnityEngine;
using System.Collections;

public class GachaPayNormalScene : Scene
{
	[SerializeField]
	private CardTexture cardTexture;
	[SerializeField]
	private UILabel cardName;

	[SerializeField]
	private UISprite newIcon;

	[SerializeField]
	private UITexture backSprite;

	// 粘土管
	[SerializeField]
	private UISprite clayPipeSprite;
	// レアリティ表示オブジェクト
	[SerializeField]
	private GameObject rarityObjParent;
	[SerializeField]
	private UISprite attributeIcon;

	[SerializeField]
	private Animator gachaAnimator;

	public static int s_GachaType;
	public static MenuCardParam[] s_MenuCardParamList = null;
	public static bool s_IsRare = true;
	public static bool s_IsMulti = true;

	private int gachaCounter = 0;
	private int gachaNum = 1;
	/// <summary>
	/// Gate for SetNextCardParam: it is false while a card is loading, so a second request waits
	/// instead of overlapping.
	/// </summary>
	private bool isNext = true;
	private int rarityMax = 0;
	/// <summary>
	/// Set by an advancing tap and cleared only at the end of SetNextCardParam, so taps during
	/// loading are ignored.
	/// </summary>
	private bool isKeyLock = false;

	protected sealed override void Initialize()
	{
		SceneManager.Instance.SetBackGroundScene("homeBG");

        gachaAnimator.SetBool("repeatFlag", false);
	}

	protected override IEnumerator LoadCoroutine()
	{
		// 一応null回避
		if (s_MenuCardParamList == null)
		{
			yield break;
		}
		else if (s_MenuCardParamList.Length == 0)
		{
			yield break;
		}

		gachaNum = s_MenuCardParamList.Length;

		for(int i = 0; i < s_MenuCardParamList.Length; ++i)
		{
			// Only missing masters are fetched here; rarityMax is raised from every card.
			if(s_MenuCardParamList[i].master == null)
			{
				yield return StartCoroutine(GameDataCache.getMasterDataByManageId(s_MenuCardParamList[i].manageId,(result)=>{
					s_MenuCardParamList[i].master = result;
				}));
			}

			if(rarityMax < s_MenuCardParamList[i].master.rare){
				rarityMax = s_MenuCardParamList[i].master.rare;
			}
		}

		// rarityMax is the highest rare in the list; rarities 2, 6 and 4 give 6. RarityFilter
		// strips a trailing + from its text, so plus and plain forms share one sprite suffix.
		string rarity = AppDefine.getRarityString((AppDefine.Rarity)rarityMax);

		if(!s_IsRare)
		{
			backSprite.mainTexture = ChangeBackGround(false);
			clayPipeSprite.spriteName = "iron09_" + RarityFilter(rarity);
		}
		else
		{
			backSprite.mainTexture = ChangeBackGround(true);
			clayPipeSprite.spriteName = "iron10_" + RarityFilter(rarity);
		}

		// Card 0 is prepared before the fade-in; later cards are loaded by SetNextCardParam from
		// gachaCounter.
		yield return StartCoroutine(SetResources(0));

		yield return StartCoroutine(fadeIn());

		isNext = true;
		
		yield return null;
	}
	
	void newIconActive()
	{
		newIcon.gameObject.SetActive(true);
	}

	public void newIconNonActive()
	{
		newIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// The card texture is loaded only when its object is active. All rarity children are hidden,
	/// and one frame later the child named by the rarity text, with any trailing + removed, becomes
	/// GachaMovieEvent.rarityObj without being activated here.
	/// </summary>
	private IEnumerator SetResources(int index)
	{
		if(cardTexture.gameObject.activeSelf)
		{
			yield return StartCoroutine(cardTexture.Load(s_MenuCardParamList[index].master.resource, CardTexture.CardType.Full, true));
		}

		cardName.text = s_MenuCardParamList[index].master.display_name;
		string rarity = AppDefine.getRarityString((AppDefine.Rarity)s_MenuCardParamList[index].master.rare);

		newIcon.enabled = false;
		if(!GameDataCache.isCardDataInPictureBook(s_MenuCardParamList[index].manageId))
		{
			newIcon.enabled = true;
		}
		
		// プリセットではatを参照
		attributeIcon.spriteName = "at_" + AppDefine.ConvertAttributeImageString(s_MenuCardParamList[index].master.attribute);

		foreach(Transform child in rarityObjParent.transform) {
			child.gameObject.SetActive(false);
		}
		yield return null;
		if(rarity[rarity.Length - 1] == '+')
		{
			GameObject rarityObj = rarityObjParent.transform.FindChild(RarityFilter(rarity)).gameObject;
			GachaMovieEvent.rarityObj = rarityObj;
		}else{
			GameObject rarityObj = rarityObjParent.transform.FindChild(rarity).gameObject;
			GachaMovieEvent.rarityObj = rarityObj;
		}

		GachaMovieEvent.cardRarity = s_MenuCardParamList[index].master.rare;
	}

	/// <summary>
	/// Waits until no other load is running. It then clears the old name and icon, restarts the get
	/// tween, shrinks the kira sparkles on the old rarity object (kira04 is optional) and hides
	/// that object before loading card gachaCounter.
	/// </summary>
	private IEnumerator SetNextCardParam()
	{
		while(!isNext)
		{
			yield return null;
		}
		
		isNext = false;
		
		cardName.text = string.Empty;
		newIcon.enabled = false;

		GachaMovieEvent.rarityObj.transform.FindChild("text").transform.FindChild("get").GetComponent<TweenScale>().ResetToBeginning();
		GachaMovieEvent.rarityObj.transform.FindChild("text").transform.FindChild("get").GetComponent<TweenScale>().PlayForward();
		GachaMovieEvent.rarityObj.transform.FindChild("text").transform.FindChild("kirakira").transform.FindChild("kira01").localScale = new Vector3(0,0,0);
		GachaMovieEvent.rarityObj.transform.FindChild("text").transform.FindChild("kirakira").transform.FindChild("kira02").localScale = new Vector3(0,0,0);
		GachaMovieEvent.rarityObj.transform.FindChild("text").transform.FindChild("kirakira").transform.FindChild("kira03").localScale = new Vector3(0,0,0);
		if(GachaMovieEvent.rarityObj.transform.FindChild("text").transform.FindChild("kirakira").transform.FindChild("kira04") != null)
		{
			GachaMovieEvent.rarityObj.transform.FindChild("text").transform.FindChild("kirakira").transform.FindChild("kira04").localScale = new Vector3(0,0,0);
		}
		GachaMovieEvent.rarityObj.SetActive(false);

		if(cardTexture != null)
		{
			cardTexture.UnLoadCardTexture(true);
			
			yield return null;
		}

		yield return StartCoroutine(SetResources(gachaCounter));
		

		cardTexture.GetComponent<UITexture>().enabled = false;

		// ガチャが再生される
		if(gachaCounter % 2 == 0)
		{
			// repeatFlag alternates with the card number, so it changes value on every advance;
			// counters 1, 2 and 3 give true, false and true.
			gachaAnimator.SetBool("repeatFlag", false);
		}else{
			gachaAnimator.SetBool("repeatFlag", true);
		}

		isNext = true;
		isKeyLock = false;
	}

	private IEnumerator fadeIn()
	{
		OverlayUIController.FadeIn(0.15f);
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
	}


	/// <summary>
	/// Passes only the first card to CharacterDetailScene, with GachaShop as its back scene.
	/// </summary>
	private IEnumerator ChangeCharaDetailScene()
	{
		OverlayUIController.FadeOut(0.15f, 0.0f, 0.0f, 0.0f, 1.0f, false);
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		
		if (s_MenuCardParamList == null)
		{
			yield break;
		}
		else if (s_MenuCardParamList.Length == 0)
		{
			yield break;
		}
		CharacterDetailScene.s_MenuCardParam = s_MenuCardParamList[0];
		if(cardTexture != null)
		{
			cardTexture.UnLoadCardTexture(true);
		}
		CharacterDetailScene.backSceneName = "GachaShop";
		CharacterDetailScene.s_isLockIcon = false;
		SceneManager.Instance.SetNextSceneOnDestroy("CharacterDetail");
	}

	/// <summary>
	/// With gachaNum 10, taps after the movie ends move gachaCounter from 0 to 9, and a tap at
	/// counter 9 returns to GachaShop. A single draw goes to the character detail scene instead.
	/// isKeyLock is set before either path so a repeated tap cannot start a second transition.
	/// </summary>
	protected override void MovePlay()
	{
		if (touchStatus == TOUCH_STATUS.ON_PUSH)
		{
			if (isKeyLock)
			{
				return;
			}

			if (!GachaMovieEvent.s_EndFlag)
			{
				gachaAnimator.Play("charaGet");
			}
			else
			{
				isKeyLock = true;
				
				if (gachaNum > 1)
				{
					if (gachaCounter >= gachaNum - 1)
					{
						// ガチャ画面に戻る
						SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common4", 0.5f, 0, false);
						GachaMovieEvent.s_EndFlag = false;
						SceneManager.Instance.SetNextSceneOnDestroy("GachaShop");
						if(cardTexture != null)
						{
							cardTexture.UnLoadCardTexture(true);
						}
					}
					else
					{
						gachaCounter++;
					}
					
					StartCoroutine(SetNextCardParam());
				}
				else
				{
					// ディテールに遷移
					GachaMovieEvent.s_EndFlag = false;
					StartCoroutine(ChangeCharaDetailScene());
				}
			}
		}
	}

	/// <summary>
	/// A multi draw leaves for GachaShop without showing the remaining cards, while a single draw
	/// only jumps to charaGet. Unlike MovePlay, isKeyLock is not checked here.
	/// </summary>
	public void pushSkip()
	{
		if(gachaNum > 1)
		{
			// ガチャ画面に戻る
			GachaMovieEvent.s_EndFlag = false;
			SceneManager.Instance.SetNextSceneOnDestroy("GachaShop");
		}else{
			gachaAnimator.Play("charaGet");
		}
	}


	/// <summary>
	/// Resources.Load returns null when no texture exists at the path, which leaves backSprite
	/// without a texture.
	/// </summary>
	private Texture ChangeBackGround(bool isRare) {

		string path = "Textures/BackGround/" + (isRare ? "bg_yuryo" :"bg_muryo");
		return Resources.Load(path) as Texture;
	}

	// RarityのStringを元のString形に修正
	private string RarityFilter(string rarity)
	{
		// 一文字目はRarityString
		if(rarity[rarity.Length - 1] == '+')
		{
			return rarity.Substring(0, rarity.Length - 1);
		}

		return rarity;
	}
}
