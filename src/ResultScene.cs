/*
 * Drives the quest result screen. LoadCoroutine waits for the quest-end and multi connections,
 * takes the result data, starts voice and icon atlas loads, fills the labels and activates the two
 * rank panels. When the play phase starts, NextParts shows the panels one step at a time, each
 * panel calling NextParts back by SendMessage when done; after the last step it fades out and
 * picks the next scene. EndCoroutine then copies rank-up values into the cached user status. A
 * missing result sets isConnectError, which replaces the sequence with an error popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ResultScene : Scene
{
	/// <summary>
	/// Values are the step indices NextParts walks through; partsList only supplies the number of
	/// steps.
	/// </summary>
	enum PARTS_TYPE
	{
		PLAYER_RANK = 0,
		CHARACTER_RANK,
		STAGE_CLEAR,
		POINT_EVENT,
		REWARD,
		QUEST_CLEAR
	}

	[SerializeField]
	private List<ResultParts> partsList = new List<ResultParts>();

	[SerializeField]
	private ResultParts playerRankParts;
	[SerializeField]
	private ResultParts characterRankParts;
	[SerializeField]
	private ResultParts stageClearParts;
	[SerializeField]
	private ResultParts rewardParts;
	[SerializeField]
	private ResultParts questClearParts;
	[SerializeField]
	private ResultParts pointEventParts;

	private bool isConnectError = false;
	/// <summary>
	/// Next step for NextParts, advanced before the step runs.
	/// </summary>
	private int partsIndex = 0;
	private bool isStageClearSkip = false;
	private ResultParts currentParts;

	[SerializeField]
	private UILabel questLabel;
	[SerializeField]
	private UILabel stageLabel;
	
	[SerializeField]
	private QuestResultData resultData;
	[SerializeField]
	private ItemAtlasLoader itemAtlasLoader;
	[SerializeField]
	private IconAtlasLoader iconAtlasLoader;
	
	[SerializeField]
	private bool isTutorial;

	[SerializeField] private Transform recPosition;

	protected override void Initialize ()
	{
		if(SingletonMonoBehaviour<LobiRecManager>.Instance.IsCapturing)
		{
			SingletonMonoBehaviour<LobiRecManager>.Instance.setRecSpritePosition(this.recPosition.position, true);
		}
		
		SceneManager.Instance.SetBackGroundScene("homeBG");
		
		// Tutorial mode only for progress values 1 to 5.
		this.isTutorial = GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress < 6;
		
		if(this.questLabel != null)
			this.questLabel.text = string.Empty;
		if(this.stageLabel != null)
			this.stageLabel.text = string.Empty;
		if(!isTutorial)
		{
			AssetBundleManager.Instance.IsLoadedLog = true;
		}
	}

	protected override IEnumerator LoadCoroutine ()
	{
		this.StartCoroutine(itemAtlasLoader.LoadAtlas("ItemAtlas"));
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("BGM_Common1", 0.25f, 0f, true, 0f);
		
		// The result is read only after the quest-end connection has gone.
		yield return this.StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_QUEST_END));
		
		// On missing data the coroutine stops early; isConnectError is checked when the play phase
		// starts.
		if(QuestManager.Instance.questResult == null)
		{
			this.isConnectError = true;
			RENTEVANDebug.LogWarning("quest result is null");
			yield break;
		}
		if(GameDataCache.GUserStatus == null)
		{
			this.isConnectError = true;
			RENTEVANDebug.LogWarning("GUserStatus is null");
			yield break;
		}

		this.resultData = QuestManager.Instance.questResult;
		this.StartCoroutine(this.LoadEvolutionVoice());
		
		yield return this.StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));
		
		SceneManager.Instance.multiLoad(134217735ul, 0ul, null, false, true, "Start", true);
		yield return this.StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));
		
		//アイコンアトラス読み込み
		if(this.resultData != null && this.resultData.stageRewardItem != null)
		{
			List<string> materialList = new List<string>();
			
			// Each distinct material resource is collected once for the icon atlas load.
			foreach(ResultItemData data in this.resultData.stageRewardItem)
			{
				if(data.master_category == "material")
				{
					if(!materialList.Contains(data.resource))
					{
						materialList.Add(data.resource);
					}
				}
			}
			this.StartCoroutine(this.iconAtlasLoader.LoadAtlas(materialList.ToArray()));
		}
		
		if(this.questLabel != null)
			this.questLabel.text = resultData.questName;
		if(this.stageLabel != null)
			this.stageLabel.text = resultData.stageName;
		
		
		// The tracking event is sent only when the player rank went up.
		if(this.resultData.uNewRank > this.resultData.uOldRank)
		{
			int eventId = Partytrack.getLevelEventId(this.resultData.uNewRank, this.resultData.uOldRank);
			Partytrack.setCustomEventParameter("level_value", this.resultData.uNewRank.ToString());
			Partytrack.sendEvent(eventId);
		}
		
		
		this.playerRankParts.gameObject.SetActive(true);
		// Both rank panels start together, each with NextParts as its callback.
		this.playerRankParts.Initialize(this.resultData, this.gameObject, "NextParts");
		this.characterRankParts.gameObject.SetActive(true);
		this.characterRankParts.Initialize(this.resultData, this.gameObject, "NextParts");

		OverlayUIController.FadeIn(0.5f);
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		
		if(this.resultData.charaData != null)
		{
			SerializeSaveData.Delete("bas");
		}
		if(GameDataCache.GameStartData != null)
		{
			GameDataCache.GameStartData.battleCode = string.Empty;
		}
		
		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
		if(tween != null)
		{
			tween.Play(true);
		}
		
		// Buttons are enabled only after the fade-in has finished and the title tween has started.
		fButtonEnable = true;
	}

	public IEnumerator LoadEvolutionVoice()
	{
		if(resultData.charaData != null)
		{
			foreach(ResultCharacterData chData in resultData.charaData)
			{
				RENTEVANDebug.LogWarning("vres : " + chData.vres);
				// Voices load one at a time, each for the evolution situation.
				yield return this.StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(chData.vres, new SoundManager.SituationType[]{SoundManager.SituationType.evolution}, !this.isTutorial));
			}
		}
	}
	
	protected override IEnumerator EndCoroutine ()
	{
		MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "title");
		if(tween != null)
		{
			tween.Play(false);
			yield return StartCoroutine(tween.WaitTween());
		}
		
		OverlayUIController.FadeOut(0.15f, 0, 0, 0, 1, true);
		
		if(this.isTutorial)
		{
			// Tutorial runs report progress step 6 before the screen leaves.
			yield return StartCoroutine(VoltAPI.getInstance.tutorialProgressReport(6, 1, null, false, 0));
		}
		
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		
		
		// Runs only after the fade-out has completed.
		updateGameDataCash();
	}
	
	public void updateGameDataCash()
	{
		if(this.resultData == null || GameDataCache.GUserStatus == null)
		{
			return;
		}
		if(this.resultData.uOldRank < this.resultData.uNewRank)
		{
			//HomeSceneにスペック表示をきり替える
			if(this.resultData.rUpList != null)
			{
				// Each entry overwrites the same fields, so the last rank-up entry decides the
				// final deck cost, friend limit and stamina cap.
				foreach(ResultRankupData data in this.resultData.rUpList)
				{
					GameDataCache.GUserStatus.deckCost = data.ncost;
					GameDataCache.GUserStatus.mflen = data.nfriend;
					GameDataCache.GUserStatus.staminaMax = data.nstamina;
				}
			}
		}
	}
	
	public override void NotifyChanged()
	{
		this.StartCoroutine(this.NotifyChangedCoroutine());
	}

	IEnumerator NotifyChangedCoroutine()
	{
		OverlayUIController.FadeIn(0.15f);
		if(this.currentParts != null)
		{
			this.currentParts.NotifyChanged();
		}
		yield return null;
	}






	protected override void MovePlay ()
	{
	}
	
	protected override void OnChangeScenePhase ()
	{
		switch(scenePhase)
		{
		case SCENE_PHASE.PHASE_START:
			break;
			
		case SCENE_PHASE.PHASE_LOAD:
			break;
			
		case SCENE_PHASE.PHASE_PLAY:
			// The play phase starts the panel sequence, or the error popup if loading failed.
			if(!this.isConnectError)
			{
				NextParts();
			}
			else
			{
				this.StartCoroutine(this.resultErrorInfo());
			}
			break;
			
		case SCENE_PHASE.PHASE_STOP:
			break;
		}
	}
	
	private IEnumerator resultErrorInfo()
	{
		yield return this.StartCoroutine(this.OpenPopupCommon("通信エラー", "クエスト結果の取得に失敗しました。", "Start"));
	}
	
	
	private void NextParts()
	{
		// Example: with six list entries, calls 1 to 6 run the six steps and the seventh call
		// leaves the scene.
		if(partsIndex < partsList.Count)
		{
			if(!this.isStageClearSkip && (partsIndex == (int)PARTS_TYPE.STAGE_CLEAR))
			{
				this.isStageClearSkip = true;
			}
			
			// partsIndex is advanced before the step runs, so a panel that calls NextParts back
			// during its setup gets the following step.
			int index = partsIndex;
			partsIndex++;

			switch((PARTS_TYPE)index)
			{
			case PARTS_TYPE.PLAYER_RANK:
				this.playerRankParts.setParentUpdateEnable(true);
				this.characterRankParts.setTouchObjectEnable(false);
				break;
			case PARTS_TYPE.CHARACTER_RANK:
				this.playerRankParts.setTouchObjectEnable(false);
				this.characterRankParts.setTouchObjectEnable(true);
				this.characterRankParts.setParentUpdateEnable(true);
				break;
			case PARTS_TYPE.STAGE_CLEAR:
				this.characterRankParts.setTouchObjectEnable(false);
				this.stageClearParts.gameObject.SetActive(true);
				this.stageClearParts.Initialize(this.resultData, this.gameObject, "NextParts");
				this.stageClearParts.setParentUpdateEnable(true);
				
				break;
			case PARTS_TYPE.POINT_EVENT:
				this.stageClearParts.gameObject.SetActive(false);
				this.pointEventParts.gameObject.SetActive(true);
				this.pointEventParts.Initialize(this.resultData, this.gameObject, "NextParts");
				this.pointEventParts.setTouchObjectEnable(true);
				break;
			case PARTS_TYPE.REWARD:
				// The reward step hides every earlier panel before showing its own.
				this.pointEventParts.gameObject.SetActive(false);
				this.playerRankParts.gameObject.SetActive(false);
				this.characterRankParts.gameObject.SetActive(false);
				this.stageClearParts.gameObject.SetActive(false);

				this.rewardParts.gameObject.SetActive(true);
				this.rewardParts.Initialize(this.resultData, this.gameObject, "NextParts");
				this.rewardParts.setParentUpdateEnable(true);
				break;
			case PARTS_TYPE.QUEST_CLEAR:
				this.rewardParts.setTouchObjectEnable(false);
				this.questClearParts.gameObject.SetActive(true);
				this.questClearParts.Initialize(this.resultData, this.gameObject, "NextParts");
				this.questClearParts.setParentUpdateEnable(true);
				break;
			}
		}
		else
		{
			// Tutorial runs go to the first tutorial home scene, all others to PreQuest.
			OverlayUIController.FadeOut(0.15f, 0, 0, 0, 1, false);

			if(this.isTutorial)
			{
				SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.FIRST_HOME));
			}
			else
			{
				SceneManager.Instance.SetNextScene("PreQuest");
			}
		}
	}
	
	
	
	//UIViewから呼び出し可能
	private void SetQuestName(string label)
	{
		if(this.questLabel != null)
		{
			this.questLabel.text = label;
		}
	}
	
	private void SetStageName(string label)
	{
		if(this.stageLabel != null)
		{
			this.stageLabel.text = label;
		}
	}
}
