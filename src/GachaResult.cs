/*
 * Builds and drives the gacha result screen. Initialize clears the previous icons and waits for
 * resourceLoad to load the card atlases. It then places card icons under getCardRoot and item
 * icons under getItemRoot in centred rows, adds those that have a GachaResultItem to cardObjList,
 * and replays the header tweens. Reveals then run in list order through currentCharacterIndex:
 * nextAnimation starts one, nextAnimationAll starts the rest, pushAnimationNext skips the latest,
 * and initializeFinishItem puts started icons into their end state. The back and again buttons
 * call delegates set by the owner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaResult : MonoBehaviour
{
	/// <summary>
	/// Called by each GachaResultItem when its reveal ends, with its position among the drawn and
	/// whether it was skipped.
	/// </summary>
	public delegate void onAnimationFinishedCall(int index, bool isSkip);

	public delegate void gachaBackFunction();

	public delegate void gachaConfirmFunction(GachaShopInfo info, bool isMulti);

	[SerializeField]
	private int iconOffsetX = 120;

	[SerializeField]
	private int iconOffsetY = -120;

	/// <summary>
	/// Number of icons per row; iconOffsetX and iconOffsetY are the column and row spacing.
	/// </summary>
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

	/// <summary>
	/// Shop info of the last draw, reused by pushOnceMoreBtn; it is kept when Initialize gets null.
	/// </summary>
	private GachaShopInfo memInfo;

	/// <summary>
	/// Counts onFinishTweenPosition calls against animationCountMax, which is the number of cards,
	/// to decide when the first reveal may start.
	/// </summary>
	private int animationCount;

	private int animationCountMax;

	private bool isInAnimationFinished;

	/// <summary>
	/// Index in cardObjList of the next icon to reveal; every icon below it has been started.
	/// </summary>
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
	/// Write-only: setting it rearranges the buttons through switchingButton.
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
			// With the again button shown, the return button moves left to sit beside it; without
			// it, the return button is centred.
			returnButton.transform.localPosition = new Vector3(-140f, 0f);
			oneMoreButton.SetActive(true);
		}
		else
		{
			returnButton.transform.localPosition = Vector3.zero;
			oneMoreButton.SetActive(false);
		}
	}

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
		// Only cards count toward the tween wait; items are not added.
		animationCountMax += charaNum;
		// Clears everything under getCardRoot, including icons that never went into cardObjList;
		// icons under getItemRoot are left to removeObject.
		foreach (Transform item in getCardRoot.transform)
		{
			Object.Destroy(item.gameObject);
		}
		// Icons are built inside this callback, so AtlasFromCardName runs only after LoadAtlas has
		// finished.
		StartCoroutine(resourceLoad(cardList, delegate
		{
			if (charaNum > 0)
			{
				foreach (MenuCardParam menuCardParam in cardList)
				{
					GameObject icon = (GameObject)Object.Instantiate(baseIconPrefab, Vector3.zero, Quaternion.identity);
					icon.SetActive(true);
					// The world scale is read before reparenting and then set as the local scale
					// under the root.
					Vector3 lossyScale = icon.transform.lossyScale;
					Vector3 localPosition = icon.transform.localPosition;
					icon.transform.parent = getCardRoot.transform;
					icon.transform.localScale = lossyScale;
					int column = index % iconRange;
					int row = index / iconRange;
					// columnsInRow uses the whole list, capped at iconRange. With iconRange 4,
					// offset 120 and 6 cards, index 5 gets column 1, row 1 and x = 120 - 120*3*0.5
					// = -60, so the short second row starts at the left edge like the first.
					int columnsInRow = ((charaNum >= iconRange) ? iconRange : charaNum);
					float x = iconOffsetX * column - iconOffsetX * (columnsInRow - 1) * 0.5f;
					localPosition.x += x;
					localPosition.y += iconOffsetY * row;
					icon.transform.localPosition = localPosition;
					IconCardParameter iconCardParameter = icon.GetComponent<IconCardParameter>();
					if (iconCardParameter == null) iconCardParameter = icon.AddComponent<IconCardParameter>();
					IconBase iconBase = icon.GetComponent<IconBase>();
					iconCardParameter.setMenuCardParam(menuCardParam);
					iconBase.setTouchEvent("shortTouchEvent", "longTouchEvent", base.gameObject);
					iconBase.setAtlas(iconAtlasLoader.AtlasFromCardName(menuCardParam.resource), menuCardParam.resource + "_iconlist");
					// The NEW marker is shown when the card is not yet in the picture book; the
					// reveal's NEW animation uses newInsList instead.
					iconBase.setAttribute(IconAttribute.AttributeType.NEW, !GameDataCache.isCardDataInPictureBook(menuCardParam.manageId));
					// The card's reveal: its index among the drawn (cards, then items), the NEW animation of a card
					// new to the player, and the scene's call when it ends.
					GachaResultItem reveal = icon.GetComponent<GachaResultItem>();
					if (reveal != null)
					{
						reveal.IsNewAnimation = newInsList.ContainsKey(menuCardParam.instanceId);
						reveal.Index = index;
						reveal.OnAnimationFinishedCallFunc = onAnimationFinishedCallFunc;
						cardObjList.Add(icon);
					}
					// Each icon's collider stays silent on tap and plays a sound on long press,
					// which opens the card's details.
					GameObject colliderObject = iconBase.transform.FindChild("Collider").gameObject;
					colliderObject.GetComponent<IconCollider>().playTouchSE = false;
					colliderObject.GetComponent<IconCollider>().playLongPressSE = true;
					index++;
				}
				TweenPosition rootTween = getCardRoot.GetComponent<TweenPosition>();
				rootTween.tweenFactor = 0f;
				rootTween.Play(true);
			}
			delay = 0f;
			duration = 0f;
			index = 0;
			if (itemNum > 0)
			{
				foreach (ItemInfo itemInfo in itemList)
				{
					GameObject icon = (GameObject)Object.Instantiate(baseIconPrefab, Vector3.zero, Quaternion.identity);
					icon.SetActive(true);
					Vector3 lossyScale = icon.transform.lossyScale;
					Vector3 localPosition = icon.transform.localPosition;
					icon.transform.parent = getItemRoot.transform;
					icon.transform.localScale = lossyScale;
					int column = index % iconRange;
					int row = index / iconRange;
					int columnsInRow = ((itemNum >= iconRange) ? iconRange : itemNum);
					float x = iconOffsetX * column - iconOffsetX * (columnsInRow - 1) * 0.5f;
					// Items are placed 2000 to the right; their own tween is then set to move them
					// from x 800 to their grid x.
					localPosition.x += x + 2000f;
					localPosition.y += iconOffsetY * row;
					icon.transform.localPosition = localPosition;
					GachaResultItem reveal = icon.GetComponent<GachaResultItem>();
					if (reveal != null)
					{
						reveal.hiddenNewIcon();
						if (itemInfo.master.master_category == "item")
						{
							reveal.setAtlas(itemAtlasLoader.getAtlas("ItemAtlas"), itemInfo.master.resource, 0);
						}
						else if (itemInfo.master.master_category == "card")
						{
							reveal.loadIcon(itemInfo.master.resource, 0);
						}
						else
						{
							reveal.loadIcon(itemInfo.master.resource, 0);
						}
						// Item reveal indices continue after the cards: with 3 cards, the first
						// item is 3.
						reveal.Index = charaNum + index;
						reveal.OnAnimationFinishedCallFunc = onAnimationFinishedCallFunc;
					}
					TweenPosition tween = icon.GetComponent<TweenPosition>();
					// Staggers the tweens by slot: index 5 in column 1 waits 0.05 + 0.1 = 0.15 s,
					// then moves in 0.1 s.
					delay = index * 0.01f + column * 0.1f;
					duration = 0.1f;
					tween.from = new Vector3(800f, localPosition.y, 0f);
					tween.to = new Vector3(x, localPosition.y, 0f);
					tween.delay = delay;
					tween.duration = duration;
					index++;
					// Cards, then items, go into cardObjList, so reveal stepping, WaitTween and
					// removeObject act on both.
					cardObjList.Add(icon);
				}
			}
			// The header, headline, sub headline and button tweens replay from the start, even
			// when there are no icons.
			TweenPosition titleTween = titleTweenObject.GetComponent<TweenPosition>();
			titleTween.tweenFactor = 0f;
			titleTween.Play(true);
			TweenPosition headlineTween = headlineTweenObject.GetComponent<TweenPosition>();
			headlineTween.tweenFactor = 0f;
			headlineTween.Play(true);
			TweenPosition subHeadlineTween = subHeadlineTweenObject.GetComponent<TweenPosition>();
			subHeadlineTween.tweenFactor = 0f;
			subHeadlineTween.Play(true);
			TweenPosition buttonTween = buttonTweenObject.GetComponent<TweenPosition>();
			buttonTween.tweenFactor = 0f;
			buttonTween.Play(true);
		}));
	}

	public void onFinishTweenPosition()
	{
		// Once the flag is set, further calls are ignored until Initialize clears it; with no
		// cards, the first call already reaches the maximum.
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

	public void initializeFinishItem()
	{
		// Only icons already started are put into their finished state; the bound check covers a
		// list shorter than the index.
		for (int i = 0; i < currentCharacterIndex; i++)
		{
			if (i < cardObjList.Count)
			{
				GachaResultItem resultItem = cardObjList[i].GetComponent<GachaResultItem>();
				resultItem.finished();
			}
		}
	}

	public bool nextAnimation()
	{
		if (currentCharacterIndex < cardObjList.Count)
		{
			// Starts the next icon's reveal and advances; returns false once every icon has been
			// started.
			GachaResultItem resultItem = cardObjList[currentCharacterIndex].GetComponent<GachaResultItem>();
			resultItem.startAnimation();
			currentCharacterIndex++;
			return true;
		}
		return false;
	}

	public bool nextAnimationAll()
	{
		if (currentCharacterIndex < cardObjList.Count)
		{
			// Starts every remaining icon at once; each pass reads the incremented
			// currentCharacterIndex, so the loop walks the rest of the list.
			for (int i = currentCharacterIndex; i < cardObjList.Count; i++)
			{
				GachaResultItem resultItem = cardObjList[currentCharacterIndex].GetComponent<GachaResultItem>();
				resultItem.startAnimation();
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

	public void pushAnimationNext()
	{
		// Acts on the most recently started icon, and only once that icon has enabled skipping.
		if (currentCharacterIndex > 0 && currentCharacterIndex <= cardObjList.Count)
		{
			GachaResultItem resultItem = cardObjList[currentCharacterIndex - 1].GetComponent<GachaResultItem>();
			if (resultItem.IsAnimationSkipEnamble)
			{
				resultItem.animationSkip();
			}
		}
	}

	public void closeAnimation()
	{
		// Plays the root, title, headline, sub headline and button tweens backwards; item icons
		// are not moved.
		TweenPosition rootTween = getCardRoot.GetComponent<TweenPosition>();
		rootTween.Play(false);
		TweenPosition titleTween = titleTweenObject.GetComponent<TweenPosition>();
		titleTween.Play(false);
		TweenPosition headlineTween = headlineTweenObject.GetComponent<TweenPosition>();
		headlineTween.Play(false);
		TweenPosition subHeadlineTween = subHeadlineTweenObject.GetComponent<TweenPosition>();
		subHeadlineTween.Play(false);
		TweenPosition buttonTween = buttonTweenObject.GetComponent<TweenPosition>();
		buttonTween.Play(false);
	}

	public IEnumerator WaitTween()
	{
		bool isAnimation = false;
		List<TweenPosition> pTweenList = new List<TweenPosition>();
		foreach (GameObject cardObj in cardObjList)
		{
			TweenPosition pTween = cardObj.GetComponent<TweenPosition>();
			pTweenList.Add(pTween);
		}
		// Waits at least one frame, then repeats each frame until none of the collected tweens is
		// still enabled.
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
		// Destroys every icon in the list and empties it, so a later Initialize starts from no
		// icons.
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
		// The card atlases are cleared before the owner's back handler runs.
		iconAtlasLoader.ClearAtlas();
		gachaBackFunc();
	}

	public void pushOnceMoreBtn()
	{
		MBEDebug.Log("pushOnceMoreBtn");
		bool isMulti = false;
		// Draws again with the last shop info, as a multi draw when its multi_count exceeds 1.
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
		IconBase iconBase = iconObject.GetComponent<IconBase>();
		if (iconBase == null)
		{
			MBEDebug.Log("iconBase fiell");
		}
		else
		{
			StartCoroutine(changeDetailScene(iconBase));
		}
	}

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
		// Static fields hand the card to the detail scene, with GachaShop set as the scene to go
		// back to.
		CharacterDetailScene.backSceneName = "GachaShop";
		CharacterDetailScene.s_MenuCardParam = cardParameter;
		CharacterDetailScene.s_isLockIcon = false;
		SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", false);
	}

	private IEnumerator resourceLoad(MenuCardParam[] cardList, System.Action callBack)
	{
		// Collects one resource name per card, duplicates included, for LoadAtlas; callBack runs
		// after that load completes.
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
