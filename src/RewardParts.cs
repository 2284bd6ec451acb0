/*
 * Shows the reward icons on the result screen, then the friend request step. InitializeCore merges
 * character and item rewards into one list, creates an icon per entry in a centered grid and
 * slides each in with a staggered tween. Tween completions count up to animationCountMax, after
 * which isGachaAnimationFinished lets pushEvent move on. pushEvent then opens the new-card scene,
 * a share prompt for a captured recording, or the friend window, and the friend request flow gates
 * NotifyEnd so the scene advances only once the request succeeded, failed and was acknowledged, or
 * was not needed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardParts : ResultParts {

	/// <summary>
	/// Base delay in seconds before the first icon slides in.
	/// </summary>
	private const float DEFAULT_DIRAY = 0.6f;

	[SerializeField] private GameObject charaIconPrefab;
	[SerializeField] private GameObject itemIconPrefab;
	[SerializeField] private Transform charaIconContainer;
	[SerializeField] private Transform itemIconContainer;
	[SerializeField] private GameObject noGetCharacter;
	[SerializeField] private GameObject noGetItem;
	[SerializeField] private GameObject notifyCollider;
	[SerializeField] private FriendWindow friendWindow;
	[SerializeField] private PopupSimple friendErrorWindow;

	[SerializeField] private UILabel UserNameText;
	[SerializeField] private UILabel LoginText;
	[SerializeField] private CardTexture cardTexture;
	[SerializeField] private HeaderRank hRank;

	[SerializeField] private GameObject friendPart;
	[SerializeField] private GameObject guestPart;

	[SerializeField] private IconAtlasLoader iconAtlasLoader;
	[SerializeField] private ItemAtlasLoader itemAtlasLoader;


	[SerializeField] private float iconOffsetX = 153.6f;
	[SerializeField] private float iconOffsetY = -153.6f;
	/// <summary>
	/// Icons per grid row.
	/// </summary>
	[SerializeField] private int iconRange = 4;

	/// <summary>
	/// Icons in creation order, matching positions in the merged reward list.
	/// </summary>
	public List<GameObject>cardObjList = new List<GameObject>();


	protected bool isProduction;
	protected List<MenuCardParam> newCardList;

	/// <summary>
	/// Blocks repeated friend-request presses.
	/// </summary>
	protected bool isFriendEnable = true;
	/// <summary>
	/// False while a friend request is in flight, which makes NotifyEnd do nothing.
	/// </summary>
	protected bool isNotifyEnable = true;

	protected bool isInAnimationFinished;
	protected int animationCount;
	protected int animationCountMax;
	/// <summary>
	/// Number of icons whose animation nextAnimation has started.
	/// </summary>
	protected int currentCharacterIndex;
	protected bool isGachaAnimationFinished;
	protected bool isGachaNew;
	protected bool isFadeIn;

	private bool isFriendRequest = false;
	private bool isFriendRequestError = false;

	protected void createFriendPart()
	{
		this.friendWindow.createWindow();
	}
	
	void Awake ()
	{
		this.isProduction = false;
	}
	
	protected override void InitializeCore (QuestResultData data)
	{
		List<ResultItemData> item = null;
		
		// Character rewards are added first, so an index below stageRewardChara.Length always
		// refers to a character reward; onFinishedItemAnimation relies on this.
		if(QuestManager.Instance.questResult.stageRewardChara != null
		   || QuestManager.Instance.questResult.stageRewardItem != null)
		{
			item = new List<ResultItemData>();
			if(QuestManager.Instance.questResult.stageRewardChara != null)
			{
				foreach(ResultItemData i in QuestManager.Instance.questResult.stageRewardChara)
				{
					item.Add(i);
				}
			}
			
			if(QuestManager.Instance.questResult.stageRewardItem != null)
			{
				foreach(ResultItemData i in QuestManager.Instance.questResult.stageRewardItem)
				{
					item.Add(i);
				}
			}
		}

		//フレンドパーツの作成（手持ちのキャラクターから、フレンドを取得する）
		this.friendWindow.setResult(data);

		this.charaIconContainer.gameObject.SetActive(true);
		this.itemIconContainer.gameObject.SetActive(true);
		noGetCharacter.SetActive(false);
		float delaySec = 0.0f;
		float durationSec = 0.0f;
		
		int index = 0;
		int count = 0;
		if(item!= null)
		{
			count = item.Count;
			this.animationCountMax += count;

			noGetCharacter.SetActive(false);
			foreach(ResultItemData i in item)
			{
				GameObject obj = (GameObject)GameObject.Instantiate(charaIconPrefab, Vector3.zero, Quaternion.identity);
				obj.SetActive(true);
				
				Vector3 scale = obj.transform.lossyScale;
				Vector3 pos = obj.transform.localPosition;
				
				obj.transform.parent = this.charaIconContainer;
				obj.transform.localScale = scale;
				
				// Grid cell: with iconRange 4, index 5 is column 1 of row 1.
				int x = index % iconRange;	//全面を何個で割るか
				int y = index / iconRange;
				
				// Row width uses the total count capped at iconRange; with 6 icons the columns sit
				// at -230.4, -76.8, 76.8 and 230.4, centered on 0.
				int range = count >= iconRange ? iconRange : count;
				float offsetX = iconOffsetX * x - iconOffsetX * (range - 1) * 0.5f;
				
				// The extra 2000 holds the icon off to the side until its tween moves it.
				pos.x += offsetX + 2000f;
				pos.y += iconOffsetY * y;
				
				obj.transform.localPosition = pos;
				
				GachaResultItem gachaResultItem = obj.GetComponent<GachaResultItem>();
				if(gachaResultItem != null)
				{
					if(i.master_category == "material")
					{
						gachaResultItem.hiddenNewIcon();
						gachaResultItem.setAtlas(iconAtlasLoader.AtlasFromCardName(i.resource), i.resource + "_iconlist", i.rare);
					}
					else if(i.master_category == "item")
					{
						gachaResultItem.hiddenNewIcon();
						gachaResultItem.setAtlas(itemAtlasLoader.getAtlas(i.resource), i.resource, i.rare);
					}
					else if(i.master_category == "card")
					{
						if(!i.isNew)
						{
							gachaResultItem.hiddenNewIcon();
						}
						else
						{
							gachaResultItem.showNewIcon();
							gachaResultItem.IsNewAnimation = true;
						}
						gachaResultItem.loadIcon(i.resource, i.rare);
					}
					
					gachaResultItem.Index = index;
					gachaResultItem.OnAnimationFinishedCallFunc = this.onFinishedItemAnimation;
					
					gachaResultItem.finished();
				}
				
				TweenPosition tween = obj.GetComponent<TweenPosition>();
				// Example: index 5 in column 1 waits 0.05 + 0.1 + 0.6 = 0.75 seconds.
				delaySec = index * 0.01f + x * 0.1f + DEFAULT_DIRAY;
				durationSec = 0.1f;
				tween.from = new Vector3(760, pos.y, 0);
				tween.to = new Vector3(offsetX, pos.y, 0);
				tween.delay = delaySec;
				tween.duration = durationSec;
				tween.enabled = true;
				tween.SetOnFinished(onFinishTweenPosition);
				tween.Play();
				
				index++;
				this.cardObjList.Add(obj);
			}
		}

		if(count <= 0)
		{
			noGetCharacter.SetActive(true);
		}
		
		// With nothing to animate the step is finished at once, since no tween will call back.
		if(animationCountMax <= 0)
		{
			this.isGachaAnimationFinished = true;
		}
	}
	
	public void OnShowFriendWindow()
	{
		// A friend id of 0 means there is no one to request, so the panel ends straight away.
		if(QuestManager.Instance.questData.friendId != 0)
		{
			this.notifyCollider.SetActive(false);
			this.friendWindow.Open();
			createFriendPart();
		}
		else
		{
			NotifyEnd();
		}
	}

	public void pushFriendRequest()
	{
		if(!this.isFriendEnable)
		{
			return;
		}
		this.isFriendEnable = false;

		if (!isFriendRequest)
		{
			// Holds NotifyEnd off until OnFinishedFriendRequest reports back.
			this.isNotifyEnable = false;
			
			isFriendRequest = true;
			GameObject objConnect = new GameObject("connecter");
			FriendRequestConnect connect = objConnect.AddComponent<FriendRequestConnect>();
			connect.AddFinishedDownloadCallback(OnFinishedFriendRequest);
			connect.StartConnect(QuestManager.Instance.questData.friendId.ToString());
		}
	}

	public void OnFinishedFriendRequest(FriendRequestConnect.Result res)
	{
		this.isNotifyEnable = true;

		if (res != null)
		{
			//成功時
			if (res.status == FriendRequestConnect.RequestStatus.Success)
			{
				// Success clears the pending flag so NotifyEnd can pass, one frame later in
				// notify.
				isFriendRequest = false;
				this.StartCoroutine(notify());
			}
			//通信成功時（ステータスエラー）
			else
			{
				// A status error leaves isFriendRequest set, so the scene advances only after
				// pushErrorOk.
				string errorMessage = FriendRequestConnect.getResultMessage(res.status);
				this.friendErrorWindow.Open(string.Empty, errorMessage);
			}
		}
		//通信失敗時
		else
		{
			this.friendErrorWindow.Open(string.Empty, "フレンド申請に失敗しました。");
		}
	}

	private IEnumerator notify()
	{
		yield return null;
		NotifyEnd();
	}

	public void pushErrorOk()
	{
		// Marks the error as acknowledged, which lets NotifyEnd pass despite the pending request.
		this.isFriendRequestError = true;
		NotifyEnd();
	}

	public override void NotifyEnd ()
	{
		if (!this.isNotifyEnable)
		{
			return;
		}

		// Passes when a failed request was acknowledged, or when no request is pending because
		// none was sent or it succeeded.
		if (this.isFriendRequestError || !this.isFriendRequest)
		{
			this.friendWindow.Close();
			
			if(this.callbackMsg.obj != null)
			{
				this.callbackMsg.obj.SendMessage(this.callbackMsg.methodName);
			}
		}
	}

	public virtual IEnumerator cardGetProductionStart()
	{
		CharacterGetScene.s_BackSceneName = "Result";
		CharacterGetScene.s_NewGetCardList = this.newCardList;
		
		OverlayUIController.FadeOut(0.15f, 0, 0, 0, 1, true);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		
		SceneManager.Instance.SetNextSceneOnCache("CharacterGet", false);
		this.isProduction = false;
	}

	public void onFinishTweenPosition()
	{
		if(!this.isInAnimationFinished)
		{
			this.animationCount++;
			
			//アイコンreadySE
			if(this.animationCount >= this.animationCountMax)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Result2-2", 0.5f, 0f, false);
				this.isInAnimationFinished = true;
				this.StartCoroutine(onFinishTweenPositionCoroutine(0.1f));
			}
		}
	}

	public IEnumerator onFinishTweenPositionCoroutine( float waittime )
	{
		yield return new WaitForSeconds( waittime );	
		this.isGachaAnimationFinished = true;
	}


	public bool nextAnimation()
	{
		// Starts the next icon's own animation; false once every icon has started.
		if(currentCharacterIndex < cardObjList.Count)
		{
			GachaResultItem item = cardObjList[currentCharacterIndex].GetComponent<GachaResultItem>();
			item.startAnimation();
			currentCharacterIndex++;
			return true;
		}

		return false;
	}

	public virtual void onFinishedItemAnimation(int index, bool isSkip)
	{
		// 新規カード演出が入るならここ
		List<MenuCardParam> getNewCardList = new List<MenuCardParam>();
		
		// index is a position in the merged list; only positions within stageRewardChara can be
		// new characters.
		if(QuestManager.Instance.questResult.stageRewardChara != null
		   && index < QuestManager.Instance.questResult.stageRewardChara.Length)
		{
			if(QuestManager.Instance.questResult.stageRewardChara[index].isNew)
			{
				ulong manageId = QuestManager.Instance.questResult.stageRewardChara[index].manageId;
				// Takes the first card record with the same manageId.
				foreach(MenuCardParam card in QuestManager.Instance.questResult.getMenuCardParamList)
				{
					if(card.manageId == manageId)
					{
						getNewCardList.Add(card);
						break;
					}
				}
			}
		}
		
		if(getNewCardList.Count > 0)
		{
			// When the new card is the last icon, the step is marked finished before the scene
			// switch.
			if(index >= this.animationCountMax - 1)
			{
				this.isGachaAnimationFinished = true;
			}
			this.isGachaNew = true;
			
			CharacterGetScene.s_BackSceneName = "Result";
			CharacterGetScene.s_NewGetCardList = getNewCardList;
			StartCoroutine(playCharacterGet());
		}
		else
		{
			if(index >= this.animationCountMax - 1)
			{
				RENTEVANDebug.Log("this.isGachaAnimationFinished = true");
				this.isGachaAnimationFinished = true;
			}
			else
			{
				// Any other icon unlocks pushEvent after 0.8 seconds.
				this.StartCoroutine(onFinishTweenPositionCoroutine(0.8f));
			}
		}
	}

	public override void NotifyChanged()
	{
		// Only after a new-card scene was started: finishes every started icon and unlocks
		// pushEvent after 0.8 seconds.
		if(this.isGachaNew)
		{
			for(int i = 0; i < this.currentCharacterIndex; i++)
			{
				if(i < cardObjList.Count)
				{
					GachaResultItem item = cardObjList[i].GetComponent<GachaResultItem>();
					item.finished();
				}
			}
			this.StartCoroutine(onFinishTweenPositionCoroutine(0.8f));
		}
	}
	
	protected IEnumerator playCharacterGet()
	{
		OverlayUIController.FadeOut(0.15f, 0, 0, 0, 1, true);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		SceneManager.Instance.SetNextSceneOnCache("CharacterGet", false);
	}
	
	public virtual void pushEvent()
	{
		if(this.isGachaAnimationFinished)
		{
			if(this.isProduction)
			{
				this.StartCoroutine(this.cardGetProductionStart());
			}
			else if(SingletonMonoBehaviour<LobiRecManager>.Instance.IsCaptured)
			{
				// The recording is stopped and IsCaptured cleared before the share prompt, so the
				// next pushEvent goes on to the friend window.
				SingletonMonoBehaviour<LobiRecManager>.Instance.stopRecoding();
				SingletonMonoBehaviour<LobiRecManager>.Instance.IsCaptured = false;
				
				SingletonMonoBehaviour<LobiRecManager>.Instance.shareReadyPopupOpen (this.gameObject, "pushShareYes", "pushShareNo");
			}
			else
			{
				OnShowFriendWindow();
			}
		}
		else
		{
			// Before the step is finished, a press skips the most recently started icon animation
			// if that icon allows skipping.
			if(currentCharacterIndex > 0 && currentCharacterIndex <= cardObjList.Count)
			{
				GachaResultItem item = cardObjList[currentCharacterIndex-1].GetComponent<GachaResultItem>();
				if(item.IsAnimationSkipEnamble)
				{
					item.animationSkip();
				}
			}
		}
	}

	public void pushShareYes()
	{
		string text = "家電少女_パズルプレイ動画";
		
		if(QuestManager.Instance.stageRes != null)
		{
			// The stage name is appended in brackets when stage data is present.
			text = text + "「" + QuestManager.Instance.stageRes.stageName + "」";
		}
		
		SingletonMonoBehaviour<LobiRecManager>.Instance.share(text, string.Empty, string.Empty, string.Empty, 0);
	}

	public void pushShareNo()
	{
		// Declining re-enters pushEvent, which continues past the already cleared recording.
		this.pushEvent();
	}
}
