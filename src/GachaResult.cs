using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out drawn cards and items in rows of iconRange, plays the intro tweens, steps through each
/// item's reveal, and handles back, draw-again and long press.
/// </summary>
public class GachaResult : MonoBehaviour
{
	public delegate void onAnimationFinishedCall(int index, bool isSkip);

	public delegate void gachaBackFunction();

	public delegate void gachaConfirmFunction(GachaShopInfo info, bool isMulti);

	[SerializeField]
	private int iconOffsetX = 120;

	[SerializeField]
	private int iconOffsetY = -120;

	[SerializeField]
	private int iconRange = 4;

	public List<GameObject> cardObjList = new List<GameObject>();

	private onAnimationFinishedCall onAnimationFinishedCallFunc;

	[SerializeField]
	private ItemAtlasLoader itemAtlasLoader;

	[SerializeField]
	private UILabel gachaTypeTitle;

	[SerializeField]
	private UILabel itemNone;

	[SerializeField]
	private GameObject getCardRoot;

	[SerializeField]
	private GameObject getItemRoot;

	[SerializeField]
	private GameObject baseIconPrefab;

	[SerializeField]
	private GameObject otherTitleImg;

	[SerializeField]
	private GameObject titleTweenObject;

	[SerializeField]
	private GameObject headlineTweenObject;

	[SerializeField]
	private GameObject subHeadlineTweenObject;

	[SerializeField]
	private GameObject buttonTweenObject;

	[SerializeField]
	private GameObject subTitleNomal;

	[SerializeField]
	private GameObject subTitleRare;

	[SerializeField]
	private GameObject returnButton;

	[SerializeField]
	private GameObject oneMoreButton;

	[SerializeField]
	private UIAtlas defaultAtlas;

	private GachaShopInfo memInfo;

	private int animationCount;

	private int animationCountMax;

	private bool isInAnimationFinished;

	private int currentCharacterIndex;

	public IconAtlasLoader iconAtlasLoader;

	protected gachaConfirmFunction gachaConfirmFunc;

	protected gachaBackFunction gachaBackFunc;

	public onAnimationFinishedCall OnAnimationFinishedCallFunc
	{
		set
		{
			onAnimationFinishedCallFunc = value;
		}
	}

	public bool IsInAnimationFinished
	{
		get
		{
			return isInAnimationFinished;
		}
	}

	public gachaConfirmFunction GachaConfirmFunc
	{
		set
		{
			gachaConfirmFunc = value;
		}
	}

	/// <summary>
	/// Write-only. True shifts the back button left to make room for draw-again; false centres it
	/// and hides draw-again.
	/// </summary>
	public bool isOneMore
	{
		set
		{
			switchingButton(value);
		}
	}

	public gachaBackFunction GachaBackFunc
	{
		set
		{
			gachaBackFunc = value;
		}
	}

	private void Awake()
	{
		animationCount = 0;
	}

	private void Update()
	{
	}

	public void switchingButton(bool isOneMore)
	{
		if (isOneMore)
		{
			returnButton.transform.localPosition = new Vector3(-140f, 0f);
			oneMoreButton.SetActive(true);
		}
		else
		{
			returnButton.transform.localPosition = Vector3.zero;
			oneMoreButton.SetActive(false);
		}
	}

	/// <summary>
	/// Can be called again: earlier items and counters are reset first. A null info keeps the
	/// previous memInfo for draw-again. itemList may be null.
	/// </summary>
	public void Initialize(MenuCardParam[] cardList, Dictionary<ulong, bool> newInsList, ItemInfo[] itemList, GachaShopInfo info)
	{
		removeObject();
		animationCount = 0;
		animationCountMax = 0;
		isInAnimationFinished = false;
		currentCharacterIndex = 0;
		if (info != null)
		{
			memInfo = info;
		}
		float delay = 0f;
		float duration = 0f;
		int index = 0;
		int charaNum = cardList.Length;
		int itemNum = 0;
		if (itemList != null)
		{
			itemNum = itemList.Length;
		}
		// Only cards count toward animationCountMax, which onFinishTweenPosition compares against.
		animationCountMax += charaNum;
		foreach (Transform item in getCardRoot.transform)
		{
			Object.Destroy(item.gameObject);
		}
		// Icons are built only after the card atlases have loaded, because setAtlas reads from
		// them.
		StartCoroutine(resourceLoad(cardList, delegate
		{
			if (charaNum > 0)
			{
				MenuCardParam[] array = cardList;
				foreach (MenuCardParam menuCardParam in array)
				{
					GameObject gameObject = (GameObject)Object.Instantiate(baseIconPrefab, Vector3.zero, Quaternion.identity);
					gameObject.SetActive(true);
					// Scale and position are read before reparenting, which keeps the world pose,
					// and are then applied as local values under the root.
					Vector3 lossyScale = gameObject.transform.lossyScale;
					Vector3 localPosition = gameObject.transform.localPosition;
					gameObject.transform.parent = getCardRoot.transform;
					gameObject.transform.localScale = lossyScale;
					// Grid slot: column = index % iconRange, row = index / iconRange.
					int num = index % iconRange;
					int num2 = index / iconRange;
					// Columns are centred on the width of a full row. With iconRange 4 and offset
					// 120 they sit at -180, -60, 60 and 180; with 2 cards, at -60 and 60. A short
					// last row still uses full-row centring.
					int num3 = ((charaNum >= iconRange) ? iconRange : charaNum);
					float num4 = (float)(iconOffsetX * num) - (float)iconOffsetX * (float)(num3 - 1) * 0.5f;
					localPosition.x += num4;
					localPosition.y += iconOffsetY * num2;
					gameObject.transform.localPosition = localPosition;
					IconCardParameter iconCardParameter = gameObject.GetComponent<IconCardParameter>();
					if (iconCardParameter == null) iconCardParameter = gameObject.AddComponent<IconCardParameter>();
					IconBase component = gameObject.GetComponent<IconBase>();
					iconCardParameter.setMenuCardParam(menuCardParam);
					component.setTouchEvent("shortTouchEvent", "longTouchEvent", base.gameObject);
					component.setAtlas(iconAtlasLoader.AtlasFromCardName(menuCardParam.resource), menuCardParam.resource + "_iconlist");
					// The NEW badge shows when the card is not yet in the picture book.
					bool flag = false;
					if (!GameDataCache.isCardDataInPictureBook(menuCardParam.manageId))
					{
						flag = true;
					}
					component.setAttribute(IconAttribute.AttributeType.NEW, flag);
					// The card's reveal: its index among the drawn (cards, then items), the NEW animation of a card
					// new to the player, and the scene's call when it ends.
					GachaResultItem reveal = gameObject.GetComponent<GachaResultItem>();
					if (reveal != null)
					{
						reveal.IsNewAnimation = newInsList.ContainsKey(menuCardParam.instanceId);
						reveal.Index = index;
						reveal.OnAnimationFinishedCallFunc = onAnimationFinishedCallFunc;
						cardObjList.Add(gameObject);
					}
					GameObject gameObject2 = component.transform.FindChild("Collider").gameObject;
					gameObject2.GetComponent<IconCollider>().playTouchSE = false;
					gameObject2.GetComponent<IconCollider>().playLongPressSE = true;
					index++;
				}
				// The whole card root slides in as one tween, restarted from its beginning.
				TweenPosition component2 = getCardRoot.GetComponent<TweenPosition>();
				component2.tweenFactor = 0f;
				component2.Play(true);
			}
			delay = 0f;
			duration = 0f;
			index = 0;
			if (itemNum > 0)
			{
				ItemInfo[] array2 = itemList;
				foreach (ItemInfo itemInfo in array2)
				{
					GameObject gameObject3 = (GameObject)Object.Instantiate(baseIconPrefab, Vector3.zero, Quaternion.identity);
					gameObject3.SetActive(true);
					Vector3 lossyScale2 = gameObject3.transform.lossyScale;
					Vector3 localPosition2 = gameObject3.transform.localPosition;
					gameObject3.transform.parent = getItemRoot.transform;
					gameObject3.transform.localScale = lossyScale2;
					int num5 = index % iconRange;
					int num6 = index / iconRange;
					int num7 = ((itemNum >= iconRange) ? iconRange : itemNum);
					float num8 = (float)(iconOffsetX * num5) - (float)iconOffsetX * (float)(num7 - 1) * 0.5f;
					// Items start 2000 units to the right, off screen. Each item's own tween then
					// moves it from x 800 to its slot.
					localPosition2.x += num8 + 2000f;
					localPosition2.y += iconOffsetY * num6;
					gameObject3.transform.localPosition = localPosition2;
					GachaResultItem component3 = gameObject3.GetComponent<GachaResultItem>();
					if (component3 != null)
					{
						component3.hiddenNewIcon();
						if (itemInfo.master.master_category == "item")
						{
							component3.setAtlas(itemAtlasLoader.getAtlas("ItemAtlas"), itemInfo.master.resource, 0);
						}
						else if (itemInfo.master.master_category == "card")
						{
							component3.loadIcon(itemInfo.master.resource, 0);
						}
						else
						{
							component3.loadIcon(itemInfo.master.resource, 0);
						}
						component3.Index = charaNum + index;
						component3.OnAnimationFinishedCallFunc = onAnimationFinishedCallFunc;
					}
					TweenPosition component4 = gameObject3.GetComponent<TweenPosition>();
					// Stagger is 0.01 s per item plus 0.1 s per column. Item 5 with iconRange 4
					// (column 1) waits 0.15 s.
					delay = (float)index * 0.01f + (float)num5 * 0.1f;
					duration = 0.1f;
					component4.from = new Vector3(800f, localPosition2.y, 0f);
					component4.to = new Vector3(num8, localPosition2.y, 0f);
					component4.delay = delay;
					component4.duration = duration;
					index++;
					// Cards, then items, go into cardObjList, so reveal stepping, WaitTween and
					// removeObject act on both.
					cardObjList.Add(gameObject3);
				}
			}
			TweenPosition component5 = titleTweenObject.GetComponent<TweenPosition>();
			component5.tweenFactor = 0f;
			component5.Play(true);
			TweenPosition component6 = headlineTweenObject.GetComponent<TweenPosition>();
			component6.tweenFactor = 0f;
			component6.Play(true);
			TweenPosition component7 = subHeadlineTweenObject.GetComponent<TweenPosition>();
			component7.tweenFactor = 0f;
			component7.Play(true);
			TweenPosition component8 = buttonTweenObject.GetComponent<TweenPosition>();
			component8.tweenFactor = 0f;
			component8.Play(true);
		}));
	}

	/// <summary>
	/// Counts finished tweens. After animationCountMax of them, it waits 0.5 s and starts the first
	/// reveal, only once per Initialize. With no cards the max is 0, so the first call triggers it.
	/// </summary>
	public void onFinishTweenPosition()
	{
		if (!isInAnimationFinished)
		{
			animationCount++;
			if (animationCount >= animationCountMax)
			{
				isInAnimationFinished = true;
				MBEDebug.Log("onFinishTweenPosition @ nextAnimation");
				StartCoroutine(onFinishTweenPositionCoroutine());
			}
		}
	}

	public IEnumerator onFinishTweenPositionCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		nextAnimation();
	}

	/// <summary>
	/// Snaps every item whose reveal has already started (index below currentCharacterIndex) to its
	/// finished look.
	/// </summary>
	public void initializeFinishItem()
	{
		for (int i = 0; i < currentCharacterIndex; i++)
		{
			if (i < cardObjList.Count)
			{
				GachaResultItem component = cardObjList[i].GetComponent<GachaResultItem>();
				component.finished();
			}
		}
	}

	/// <summary>
	/// Starts the next item's reveal. Returns false once every reveal has started.
	/// </summary>
	public bool nextAnimation()
	{
		if (currentCharacterIndex < cardObjList.Count)
		{
			GachaResultItem component = cardObjList[currentCharacterIndex].GetComponent<GachaResultItem>();
			component.startAnimation();
			currentCharacterIndex++;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Starts all remaining reveals at once.
	/// </summary>
	public bool nextAnimationAll()
	{
		if (currentCharacterIndex < cardObjList.Count)
		{
			for (int i = currentCharacterIndex; i < cardObjList.Count; i++)
			{
				GachaResultItem component = cardObjList[currentCharacterIndex].GetComponent<GachaResultItem>();
				component.startAnimation();
				currentCharacterIndex++;
			}
			return true;
		}
		return false;
	}

	public bool isFinishdAnimation()
	{
		if (currentCharacterIndex < cardObjList.Count)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Skips the most recently started reveal, but only after that item has enabled skipping.
	/// </summary>
	public void pushAnimationNext()
	{
		if (currentCharacterIndex > 0 && currentCharacterIndex <= cardObjList.Count)
		{
			GachaResultItem component = cardObjList[currentCharacterIndex - 1].GetComponent<GachaResultItem>();
			if (component.IsAnimationSkipEnamble)
			{
				component.animationSkip();
			}
		}
	}

	public void closeAnimation()
	{
		TweenPosition component = getCardRoot.GetComponent<TweenPosition>();
		component.Play(false);
		TweenPosition component2 = titleTweenObject.GetComponent<TweenPosition>();
		component2.Play(false);
		TweenPosition component3 = headlineTweenObject.GetComponent<TweenPosition>();
		component3.Play(false);
		TweenPosition component4 = subHeadlineTweenObject.GetComponent<TweenPosition>();
		component4.Play(false);
		TweenPosition component5 = buttonTweenObject.GetComponent<TweenPosition>();
		component5.Play(false);
	}

	/// <summary>
	/// Ends on the first frame in which no item TweenPosition is enabled. The first check runs
	/// after one frame.
	/// </summary>
	public IEnumerator WaitTween()
	{
		bool isAnimation = false;
		List<TweenPosition> pTweenList = new List<TweenPosition>();
		foreach (GameObject cardObj in cardObjList)
		{
			TweenPosition pTween = cardObj.GetComponent<TweenPosition>();
			pTweenList.Add(pTween);
		}
		do
		{
			isAnimation = false;
			yield return null;
			foreach (TweenPosition pTweenCheck in pTweenList)
			{
				if (pTweenCheck.enabled)
				{
					isAnimation = true;
					break;
				}
			}
		}
		while (isAnimation);
	}

	public void removeObject()
	{
		if (cardObjList.Count > 0)
		{
			for (int i = 0; i < cardObjList.Count; i++)
			{
				Object.Destroy(cardObjList[i]);
			}
			cardObjList.Clear();
		}
	}

	public void pushBackBtn()
	{
		MBEDebug.Log("pushBackBtn");
		iconAtlasLoader.ClearAtlas();
		gachaBackFunc();
	}

	/// <summary>
	/// Draw-again repeats the last shop entry, as a multi draw when its multi_count is above 1.
	/// memInfo must have been set by an earlier Initialize.
	/// </summary>
	public void pushOnceMoreBtn()
	{
		MBEDebug.Log("pushOnceMoreBtn");
		bool isMulti = false;
		if (memInfo.multi_count > 1)
		{
			isMulti = true;
		}
		gachaConfirmFunc(memInfo, isMulti);
	}

	public void shortTouchEvent(GameObject iconObject)
	{
	}

	public void longTouchEvent(GameObject iconObject)
	{
		IconBase component = iconObject.GetComponent<IconBase>();
		if (component == null)
		{
			MBEDebug.Log("iconBase fiell");
		}
		else
		{
			StartCoroutine(changeDetailScene(component));
		}
	}

	/// <summary>
	/// Fades out and waits for the fade before handing the card to the detail scene, with GachaShop
	/// as the scene to return to.
	/// </summary>
	public IEnumerator changeDetailScene(IconBase iconBase)
	{
		MenuCardParam cardParameter = iconBase.GetComponent<IconCardParameter>().getMenuCardParam();
		if (cardParameter == null)
		{
			MBEDebug.Log("IconCardParameter fiell");
			yield break;
		}
		OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, false);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		CharacterDetailScene.backSceneName = "GachaShop";
		CharacterDetailScene.s_MenuCardParam = cardParameter;
		CharacterDetailScene.s_isLockIcon = false;
		SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", false);
	}

	/// <summary>
	/// Loads atlases for every drawn card's resource, then runs callBack.
	/// </summary>
	private IEnumerator resourceLoad(MenuCardParam[] cardList, System.Action callBack)
	{
		List<string> cList = new List<string>();
		foreach (MenuCardParam card in cardList)
		{
			cList.Add(card.resource);
		}
		yield return StartCoroutine(iconAtlasLoader.LoadAtlas(cList.ToArray()));
		if (callBack != null)
		{
			callBack();
		}
	}
}
