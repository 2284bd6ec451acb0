/*
 * Runs the pre-battle flow of picking a quest area, a stage, an optional helper character and a
 * deck, then hands off to the story or stage scene. UI callbacks and finishing tweens push a
 * GAME_PHASE onto changePhaseQueue. MovePlay dequeues one when no "backend" marker is set, and
 * onChangeGamePhase then restarts the scene's load phase, so LoadCoroutine rebuilds the screen for
 * the new gamePhase. QuestManager.Instance.questData carries the chosen quest, stage, friend and
 * deck ids between steps. Texture preloads share resourceQueue, with resourceLoading and
 * stopResourceLoad taking turns through the isLoading and isDiscontinuation flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PreQestScene : Scene
{
		/// <summary>
		/// Values of QuestManager.Instance.questType: normal quests use the "normalarea" tweener
		/// and areaList, event quests a sorted list of event items; pushChangeCategoryButton flips
		/// between the two.
		/// </summary>
		public const int QUEST_TYPE_NORMAL = 0;
		public const int QUEST_TYPE_EVENT = 1;

		/// <summary>
		/// Seconds between helper-list refreshes in pushUpdateActiveUser, e.g. after a refresh at
		/// Time.time 9.0 a tap at 10.5 is ignored and one at 11.2 goes through.
		/// </summary>
		private const float QUEST_ACTIVE_USER_UPDATE_INTERVAL = 2.0f;

		/// <summary>
		/// Selects what LoadCoroutine builds and what EndCoroutine tears down; the last three are
		/// blocking popups queued by getQuestData or getQuestStageData when inventory or deck
		/// checks fail.
		/// </summary>
		public enum GAME_PHASE
		{
				FADE_EFFECT = 0,
				QUEST_SELECT,
				STAGE_SELECT,
				FRIEND_SELECT,
				DECK_SELECT,
				STORY,
				CHARACTER_SLOT_OVER,
				DECK_COST_OVER,
				DECK_SAME_SET,
		}

		/// <summary>
		/// Sub-state of stage selection: pushQuestStageItem sets STAMINACHECK_INIT, MovePlay moves
		/// it to STAMINACHECK and starts checkStamina, and STAMINAPOPUP holds while the recovery
		/// offer is open; stage taps are only accepted in SELECT.
		/// </summary>
		public enum STAGE_SELECT_PHASE
		{
				SELECT = 0,
				STAMINACHECK_INIT,
				STAMINACHECK,
				STAMINAPOPUP
		}

		/// <summary>
		/// One queued asset-bundle load, consumed in order by resourceLoading.
		/// </summary>
		public class ResouceData
		{
				public string path;
				public System.Type type;

				public ResouceData (string path, System.Type type)
				{
						this.path = path;
						this.type = type;
				}
		}

		/// <summary>
		/// Set by moveBattleAnimation so the STORY phase starts the battle hand-off once, and read
		/// by EndCoroutine to fade out before leaving.
		/// </summary>
		bool isStartQuest = false;
		/// <summary>
		/// Pending texture loads; a new batch is only queued after stopResourceLoad has drained the
		/// old one.
		/// </summary>
		[SerializeField]
		Queue<ResouceData> resourceQueue = new Queue<ResouceData>();
		/// <summary>
		/// Key into GameDataCache.activeUserList, built as TiedConditionsType + "_" +
		/// TiedConditionsValue, so type 3 with value 12 gives "3_12".
		/// </summary>
		string activeKey = string.Empty;
		bool isStaminaCheck = false;
		/// <summary>
		/// Becomes true after the first fade-in of a load; from then on NotifyChanged fades in
		/// again and clears taskList.
		/// </summary>
		bool isCharacterDetail = false;
		/// <summary>
		/// Whether a helper was chosen; deckBackAnimation uses it to return to helper selection
		/// instead of stage selection.
		/// </summary>
		bool isSelectFrined = false;
		/// <summary>
		/// Blocks repeated quest taps and ticket requests until the current one finishes.
		/// </summary>
		bool isWait = false;
		/// <summary>
		/// One fade-in per reset; ResetCoroutine sets it back to true.
		/// </summary>
		bool isFadeIn = true;
		/// <summary>
		/// The home background scene is set only on the first load of this instance, since
		/// ResetCoroutine leaves this flag alone.
		/// </summary>
		bool isFirstInitialize = true;
		[SerializeField]
		TweenPosition normalQuestTween;
		[SerializeField]
		QuestList questList;
		[SerializeField]
		StageList stageList;
		[SerializeField]
		FriendList friendList;
		[SerializeField]
		FriendDetail friendDetail;
		[SerializeField]
		DeckList deckList;
		[SerializeField]
		PopupYesNo cOverPopup;
		[SerializeField]
		PopupYesNo yesnoPopup;
		[SerializeField]
		CharacterOverPopup coPopup;
		[SerializeField]
		TicketUseWindow ticketUseWindow;
		[SerializeField]
		PopupSimple TicketShortageWindow;
		[SerializeField]
		PopupSimple timeoutWindow;
		[SerializeField]
		GameObject moneyShortagePopup;
		[SerializeField]
		GameObject costOverPopup;
		[SerializeField]
		GameObject sameSetPopup;
		[SerializeField]
		StarInfoWidnow starInfoWindow;
		[SerializeField]
		AreaList areaList;
		[SerializeField]
		UIGrid questListGrid;
		[SerializeField]
		Transform recPosition;

		/// <summary>
		/// Current screen; changed only through changePhaseQueue or by LoadCoroutine's own checks.
		/// </summary>
		GAME_PHASE gamePhase = GAME_PHASE.QUEST_SELECT;
		/// <summary>
		/// Requested screen changes; MovePlay applies at most one per call, through
		/// onChangeGamePhase.
		/// </summary>
		Queue<GAME_PHASE> changePhaseQueue = new Queue<GAME_PHASE>();
		STAGE_SELECT_PHASE stagePhase;
		EventListItem useTicketTarget;
		/// <summary>
		/// Markers of running coroutines keyed by name ("backend", "stage"); only key presence
		/// matters, values are always 1.
		/// </summary>
		public Dictionary<string, int> taskList = new Dictionary<string, int> ();
		/// <summary>
		/// Stage picked in pushQuestStageItem; the helper and deck screens read it, so the
		/// FRIEND_SELECT branch of LoadCoroutine expects it to be set.
		/// </summary>
		QuestStageParams	currentQuestParam;
		/// <summary>
		/// Set by stopResourceLoad to make resourceLoading stop after its current item.
		/// </summary>
		bool				isDiscontinuation;
		/// <summary>
		/// True while resourceLoading runs; stopResourceLoad waits on it.
		/// </summary>
		bool isLoading;
		/// <summary>
		/// Time.time of the last accepted helper-list refresh.
		/// </summary>
		float oldUpdateTime;
		/// <summary>
		/// Blocks taps on other helpers while one helper's detail is opening.
		/// </summary>
		bool isPushingFriendItem;

		/// <summary>
		/// Loaded lazily by loadQuestUIAtlas when the helper screen is built.
		/// </summary>
		UIAtlas questUIAtlas;

		public UIAtlas QuestUIAtlas {
				get {
						return questUIAtlas;
				}
				set {
						questUIAtlas = value;
				}
		}

		/// <summary>
		/// Adds the header/footer scene and hides every popup so only LoadCoroutine or later taps
		/// open them; the yes/no popup gets its stamina-shortage title here.
		/// </summary>
		protected override void Initialize ()
		{
				SceneManager.Instance.SetAdditiveScene ("headerandfooter");
				cOverPopup.gameObject.SetActive (false);
				costOverPopup.SetActive (false);
				starInfoWindow.gameObject.SetActive (false);
				moneyShortagePopup.SetActive (false);
				yesnoPopup.ChangeMessage ("体力が不足しています", string.Empty, null, null, null);
				yesnoPopup.gameObject.SetActive (false);

				AssetBundleManager.Instance.IsLoadedLog = true;
		}

		/// <summary>
		/// Only after the first fade-in of a load has run does a scene change notification fade in
		/// and drop the coroutine markers in taskList.
		/// </summary>
		public override void NotifyChanged ()
		{
				if (isCharacterDetail) {
						OverlayUIController.FadeIn (0.15f);
						taskList.Clear ();
				}
		}
	
		/// <summary>
		/// Returns to quest selection with no helper chosen and the stage sub-state in SELECT;
		/// LoadCoroutine may still move straight to stage selection.
		/// </summary>
		protected override IEnumerator ResetCoroutine ()
		{
				isFadeIn = true;
				isStartQuest = false;
				isCharacterDetail = false;
				gamePhase = GAME_PHASE.QUEST_SELECT;
				stagePhase = STAGE_SELECT_PHASE.SELECT;
				isSelectFrined = false;
				yield break;
		}
	
		protected override void OnChangeScenePhase ()
		{
				switch (scenePhase) {
				case SCENE_PHASE.PHASE_START:
						
						break;
				case SCENE_PHASE.PHASE_RESET:
						
						break;
				case SCENE_PHASE.PHASE_LOAD:
						
						break;
				case SCENE_PHASE.PHASE_PLAY:
						
						break;
				case SCENE_PHASE.PHASE_STOP:
						
						break;
				}
		}
	
		protected override void MoveReset ()
		{
		}

		/// <summary>
		/// Only hides and resets the list objects; it does not reload data.
		/// </summary>
		protected IEnumerator QuestResetCoroutine ()
		{
				RENTEVANDebug.Log ("<<<<<<<<<<<QuestResetCoroutine");
				yield return StartCoroutine (resetSceneObjects ());
		}
	
		/// <summary>
		/// Hides the popups and resets the quest, stage and helper lists so LoadCoroutine can
		/// rebuild only the active screen.
		/// </summary>
		protected IEnumerator resetSceneObjects ()
		{
				questList.resetSceneObjects ();
				stageList.resetSceneObjects ();
				friendList.resetSceneObjects ();
				questList.gameObject.SetActive (false);
				cOverPopup.gameObject.SetActive (false);
				starInfoWindow.gameObject.SetActive (false);
				moneyShortagePopup.SetActive (false);
				yield break;
		}

		/// <summary>
		/// Every phase change goes through here, so each screen switch reruns LoadCoroutine in
		/// full.
		/// </summary>
		protected void changeResetPhase ()
		{
				RENTEVANDebug.Log ("<<<<<<<<<<<changeResetPhase");
				ChangeScenePhase (SCENE_PHASE.PHASE_LOAD);
				StartCoroutine ("Load");
		}
	
		/// <summary>
		/// Reloads server data, settles gamePhase, builds that screen's UI, updates the header,
		/// then plays the entry tweens. The order matters: data waits come before the UI build, and
		/// the tweens only after the fade.
		/// </summary>
		protected override IEnumerator LoadCoroutine ()
		{
				RENTEVANDebug.Log ("///////////////////////////////////////////////////////////////////LoadCoroutine : " + gamePhase);
				isDiscontinuation = false;

				// Bit flag sent with multiLoad when coming back from battle; it is tested again
				// after the UI build to force a full header/footer refresh.
				ulong resetCallApi = 0;
				if (QuestManager.Instance.questResult != null || QuestManager.Instance.MemQuestPhasse == QuestManager.QUEST_PHASE.BATTLE) {
						RENTEVANDebug.Log ("battle MULTI_API_BIT_HEADERFOOTER_DATA");
						resetCallApi |= 131072ul;
				}

				// Waiting on pending multi connections before and after the request keeps this
				// load from overlapping another one and makes the data ready before it is read
				// below.
				yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType (ConnectorManager.CONNECT_MULTI));
				SceneManager.Instance.multiLoad (671ul, resetCallApi, null, false);
				yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType (ConnectorManager.CONNECT_MULTI));
				QuestManager.Instance.OnChangeQuestPhaseFunc = onChangeQuestPhase;
				if (isFirstInitialize) {
						isFirstInitialize = false;
						SceneManager.Instance.SetBackGroundScene ("homeBG");
				}

				// This reads the quest phase before the changeQuestPhase(SETUP) call below
				// overwrites it, so a return from the shop with a quest id still set resumes at
				// stage selection.
				if (QuestManager.Instance.QuestPhasse == QuestManager.QUEST_PHASE.SETUP_STAGE && QuestManager.Instance.questData.questId != 0) {
						gamePhase = GAME_PHASE.STAGE_SELECT;
				}

				// After a battle the cached helper list for that stage's condition key is emptied
				// and the chosen friend is cleared, so the next helper screen reloads it and no
				// old helper is kept.
				if (QuestManager.Instance.MemQuestPhasse == QuestManager.QUEST_PHASE.BATTLE) {
						RENTEVANDebug.Log ("@@@@@@ MemQuestPhasse activeuser clear");
						QuestStageParams stage = GameDataCache.getQuestStageParams (QuestManager.Instance.questData.questId, QuestManager.Instance.questData.stageId);
						if (stage != null) {
								string tmpkey = stage.TiedConditionsType + "_" + stage.TiedConditionsValue;
								if (GameDataCache.activeUserList.ContainsKey (tmpkey)) {
										GameDataCache.activeUserList [tmpkey].Clear ();
								}
						}
						QuestManager.Instance.questData.friendId = 0;
				}
				QuestManager.Instance.changeQuestPhase (QuestManager.QUEST_PHASE.SETUP);
				yield return StartCoroutine (resetSceneObjects ());
				// New quests take priority over new stages, so a new quest sends the player back
				// to quest selection even when stage selection was picked above.
				if (QuestManager.Instance.getNewQuestList ().Count > 0) {
						gamePhase = GAME_PHASE.QUEST_SELECT;
				} else if (QuestManager.Instance.getNewQuestStageList ().Count > 0) {
						gamePhase = GAME_PHASE.STAGE_SELECT;
				}
				// Same clearing as after a battle, for the case where a quest result is waiting;
				// questResult is set to null at the end of this load, so this runs once.
				if (QuestManager.Instance.questResult != null) {
						RENTEVANDebug.Log ("@@@@@@ questResult activeuser clear");
						QuestStageParams stage = GameDataCache.getQuestStageParams (QuestManager.Instance.questData.questId, QuestManager.Instance.questData.stageId);
						if (stage != null) {
								string tmpkey = stage.TiedConditionsType + "_" + stage.TiedConditionsValue;
								if (GameDataCache.activeUserList.ContainsKey (tmpkey)) {
										GameDataCache.activeUserList [tmpkey].Clear ();
								}
						}
						QuestManager.Instance.questData.friendId = 0;
				}

				yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType (ConnectorManager.CONNECT_MULTI));

				// Builds the UI for the chosen screen; blocking popups only open here, after the
				// check that queued them has caused a reload.
				switch (gamePhase) {
				case GAME_PHASE.QUEST_SELECT:

						questList.gameObject.SetActive (true);
						yield return StartCoroutine (getQuestData ());
						resetNavigateText ();
                    
						break;
				case GAME_PHASE.STAGE_SELECT:
						stageList.gameObject.SetActive (true);
						stagePhase = STAGE_SELECT_PHASE.SELECT;
						yield return StartCoroutine (getQuestStageData (false));
						resetNavigateText ();

						break;
				// With no helpers for this stage's condition key, DECK_SELECT is queued and helper
				// selection is skipped on the next MovePlay.
				case GAME_PHASE.FRIEND_SELECT:
						StartCoroutine (loadQuestUIAtlas ());
						friendList.gameObject.SetActive (true);
						SceneManager.Instance.LoadActiveUserList (false, QuestManager.Instance.questData.questId, QuestManager.Instance.questData.stageId);
						yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType (CONNECT_TYPE.GET_ACTIVE_USER_LIST));

						activeKey = currentQuestParam.TiedConditionsType + "_" + currentQuestParam.TiedConditionsValue;
						if (GameDataCache.activeUserList.ContainsKey (activeKey)) {
								if (GameDataCache.activeUserList [activeKey].Count > 0) {
										
										// Any earlier batch is stopped before the helper leader
										// textures are queued, so the old list's loads do not hold
										// up these.
										yield return StartCoroutine (stopResourceLoad ());
										foreach (ActiveUserStatus data in GameDataCache.activeUserList[activeKey]) {
												resourceQueue.Enqueue (new ResouceData (CardTexture.getAssetBundlePath (data.leader.resource, CardTexture.CardType.Battle), typeof(Texture2D)));
										}

										StartCoroutine (resourceLoading ());
										friendList.resetSceneObjects ();
										friendList.initializeItem (pushFriendItem, currentQuestParam);
								} else {
										changePhaseQueue.Enqueue (GAME_PHASE.DECK_SELECT);
								}
						} else {
								changePhaseQueue.Enqueue (GAME_PHASE.DECK_SELECT);
						}
						resetNavigateText ();
						break;

				case GAME_PHASE.DECK_SELECT:
						deckList.gameObject.SetActive (true);
						yield return StartCoroutine (LoadDeckData ());
						resetNavigateText ();
						break;

				case GAME_PHASE.CHARACTER_SLOT_OVER:
						cOverPopup.Open ();
						// The popup is given the current slot count and the maximum, the same
						// values whose comparison queued this phase.
						coPopup.Initialize (GameDataCache.cardInventorySlots.Count, GameDataCache.GUserStatus.inventoryMaxSlot);
						break;
				case GAME_PHASE.DECK_COST_OVER:
						costOverPopup.SetActive (true);
						break;
				case GAME_PHASE.DECK_SAME_SET:
						sameSetPopup.SetActive (true);
						break;
				}

				// Money and stones always refresh; the full header update only runs when the
				// after-battle bit was set above.
				HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene ();
				if (hfScene != null) {
						RENTEVANDebug.Log ("update hf");
						hfScene.setMoney (GameDataCache.GUserStatus.gmoney);
						hfScene.setAccountingStoneNum (GameDataCache.getStoneNum ());

						if ((resetCallApi & 131072ul) > 0) {
								hfScene.updateHeaderFooterUI ();
						}
				}

				// isCharacterDetail turns on here, so later scene notifications trigger their own
				// fade-in.
				if (isFadeIn) {
						isCharacterDetail = true;
						OverlayUIController.FadeIn (0.15f);
						isFadeIn = false;
				}

				// Entry tweens run only after data, UI and fade are ready; quest selection plays
				// the list tween, then the area tween for the current quest type, then the
				// new-quest animation.
				switch (gamePhase) {
				case GAME_PHASE.QUEST_SELECT:
						yield return StartCoroutine (SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade ());
						questList.Play (true);
						yield return StartCoroutine (questList.weightTween ());
						if (QuestManager.Instance.questType == QUEST_TYPE_NORMAL) {
								RENTEVANDebug.Log ("LoadCoroutine normalarea");
								
								MultiTweenerController natween = MultiTweenerController.GetTweener (gameObject, "normalarea");
								if (natween != null) {

										natween.Play (true);
										yield return StartCoroutine (natween.WaitTween ());
								}
						} else {
								questList.PlayArea (true);
								yield return StartCoroutine (questList.weightAreaTween ());
						}
						yield return StartCoroutine (questList.startNewQuestAnimation ());
						break;

				case GAME_PHASE.STAGE_SELECT:
						stageList.Play (true);
						yield return StartCoroutine (stageList.weightTween ());
						yield return StartCoroutine (stageList.startNewStageAnimation ());
						break;
				case GAME_PHASE.FRIEND_SELECT:
						// When the list is empty, DECK_SELECT was queued above and the helper list
						// stays hidden.
						if (GameDataCache.activeUserList.ContainsKey (activeKey) && GameDataCache.activeUserList [activeKey].Count > 0) {
								friendList.Play (true);
						}
						break;
				case GAME_PHASE.DECK_SELECT:
						deckList.Play (true);
						break;
				}
				// Clearing the result here makes the after-battle clearing and header update above
				// run only on the first load after a battle.
				QuestManager.Instance.questResult = null;
				fButtonEnable = true;
		}
	
		public override IEnumerator NotifyCheckServerStatus ()
		{
				yield return StartCoroutine (checkServerStatus ());
		}

		/// <summary>
		/// Queues card textures for every deck slot and the chosen helper's leader, lets them load
		/// in the background, then builds the deck list. Master data is fetched one slot at a time,
		/// so a deck list with many cards takes several waits.
		/// </summary>
		protected IEnumerator LoadDeckData ()
		{
				yield return StartCoroutine (stopResourceLoad ());

				if (GameDataCache.deckList != null) {
						MenuCardParam tmpCard = null;
						foreach (KeyValuePair< int,Deck> kvp in GameDataCache.deckList) {
								foreach (Slot slot in kvp.Value.slots) {
										tmpCard = GameDataCache.getMenuCardParamByInstanceId (slot.instance_id); 
										if (tmpCard != null) {
												// The callback fills tmpCard.master before the yield
												// returns, so the null check below sees the fetched
												// value.
												yield return StartCoroutine (GameDataCache.getMasterDataByManageId (tmpCard.manageId, delegate(CardMasterParams result) {
														tmpCard.master = result;	
												}));

												if (tmpCard.master != null) {
														resourceQueue.Enqueue (new ResouceData (CardTexture.getAssetBundlePath (tmpCard.master.resource, CardTexture.CardType.Deck), typeof(Texture2D)));
												}
										}
								}
						}

						MenuCardParam friendLeaderCard = null;
						// The helper is looked up by quest, stage and friend id; with friendId 0
						// after a battle or a skipped helper screen, no leader texture is queued.
						ActiveUserStatus aStatus = GameDataCache.getActiveUserStatus (QuestManager.Instance.questData.questId, QuestManager.Instance.questData.stageId, QuestManager.Instance.questData.friendId);
						if (aStatus != null) {
								friendLeaderCard = aStatus.leader;
								if (friendLeaderCard != null) {
										resourceQueue.Enqueue (new ResouceData (CardTexture.getAssetBundlePath (friendLeaderCard.master.resource, CardTexture.CardType.Deck), typeof(Texture2D)));
								}
						}


						StartCoroutine (resourceLoading ());
				}
				// One frame passes between clearing and rebuilding the deck list.
				deckList.ClearObjects ();
				yield return null;
				yield return StartCoroutine (deckList.Initialize (QuestManager.Instance.questData.friendId, pushDeckButton, currentQuestParam, this));
		}

		protected override IEnumerator UnloadCoroutine ()
		{
				yield return StartCoroutine (deckList.Finalize ());
		}


		/// <summary>
		/// Plays the exit tween for the current screen; the slot-over popup waits for its opening
		/// tween before it closes. When a battle is starting it fades out first, then waits for the
		/// stage connection and stops preloads before leaving.
		/// </summary>
		protected override IEnumerator EndCoroutine ()
		{
				switch (gamePhase) {
				case GAME_PHASE.QUEST_SELECT:
						questList.Play (false);

						
						if (QuestManager.Instance.questType == QUEST_TYPE_NORMAL) {
								MultiTweenerController natween = MultiTweenerController.GetTweener (gameObject, "normalarea");
								if (natween != null) {
										natween.Play (false);
										yield return StartCoroutine (natween.WaitTween ());
								}

						} else {
								questList.PlayArea (false);
								yield return StartCoroutine (questList.weightAreaTween ());
						}
						break;
				case GAME_PHASE.STAGE_SELECT:
						stageList.Play (false);
						break;
				case GAME_PHASE.FRIEND_SELECT:
						friendList.Play (false);
						friendDetail.Close ();
						break;
				case GAME_PHASE.DECK_SELECT:
						deckList.Play (false);
						break;
				case GAME_PHASE.CHARACTER_SLOT_OVER:
						yield return StartCoroutine (cOverPopup.WaitTween ());
						cOverPopup.Close ();
						yield return StartCoroutine (cOverPopup.WaitTween ());
						break;
				}

				if (isStartQuest) {
						OverlayUIController.FadeOut (0.15f, 0, 0, 0, 1);
						yield return StartCoroutine (SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade ());
				}

				yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType (ConnectorManager.CONNECT_BUTTLE_GET_STAGE));
				yield return StartCoroutine (stopResourceLoad ());

				SingletonMonoBehaviour<SoundManager>.Instance.cleanBGM ("BGM_Start1");
		}
	
		/// <summary>
		/// Only the quest screen needs list setup during the load phase.
		/// </summary>
		protected override void MoveLoad ()
		{
				switch (gamePhase) {
				case GAME_PHASE.QUEST_SELECT:
						questList.Initialize ();
			
						break;
				}
		}
	
		/// <summary>
		/// Ongoing checks: quest timeout popup, queued phase changes, the stamina check start and
		/// the battle hand-off.
		/// </summary>
		protected override void MovePlay ()
		{
				QuestManager.Instance.UpdatePhase ();
                
				if (GameDataCache.checkQuestTimeout ()) {
						timeoutWindow.gameObject.SetActive (true);
						timeoutWindow.Open (string.Empty, string.Empty, null, null);
				}
                
				// A change is applied only when the previous backend coroutine has removed its
				// marker, which spaces out successive dequeues from the queue.
				if (!taskList.ContainsKey ("backend") && changePhaseQueue.Count > 0) {
						onChangeGamePhase ();
				}
                
				switch (gamePhase) {
				case GAME_PHASE.QUEST_SELECT:
						break;

				case GAME_PHASE.STAGE_SELECT:
						switch (stagePhase) {
						// Moving to STAMINACHECK before starting the coroutine keeps later calls
						// from starting a second server check.
						case STAGE_SELECT_PHASE.STAMINACHECK_INIT:
										stagePhase = STAGE_SELECT_PHASE.STAMINACHECK;
										StartCoroutine (checkStamina ());
								break;
						}
						break;

				case GAME_PHASE.FRIEND_SELECT:
						break;

				case GAME_PHASE.DECK_SELECT:
						break;

				case GAME_PHASE.STORY:
						// isStartQuest is set at the start of moveBattleAnimation, so staying in
						// STORY does not start the hand-off again.
						if (!isStartQuest) {
								StartCoroutine (moveBattleAnimation ());
						}
						break;
				case GAME_PHASE.CHARACTER_SLOT_OVER:
						break;
				case GAME_PHASE.DECK_COST_OVER:
						break;
				case GAME_PHASE.DECK_SAME_SET:
						break;
				}
							
				// Starts a zero-second marker; while it is present the phase-change check above is
				// skipped.
				if (!taskList.ContainsKey ("backend")) {
						StartCoroutine (backend (0.0f));
				}
		}

		/// <summary>
		/// Hides the deck, shows loading and creates the quest result; when a stage response comes
		/// back it moves the quest to PRE_STORY, deletes the "bas" save and opens the story scene
		/// if there is a pre-story, else the stage scene.
		/// </summary>
		IEnumerator moveBattleAnimation ()
		{
				isStartQuest = true;
				deckList.Play (false);
				yield return StartCoroutine (deckList.weightTween ());
				OverlayUIController.loadingBegin (true);
				yield return StartCoroutine (SceneManager.Instance.CreateQuestResult ());
				if (QuestManager.Instance.stageRes != null) {
						QuestManager.Instance.changeQuestPhase (QuestManager.QUEST_PHASE.PRE_STORY);
						SerializeSaveData.Delete ("bas");

						if (QuestManager.Instance.getPreStoryParams () != null) {
								SceneManager.Instance.SetNextScene ("ADVStory");
						} else {
								SceneManager.Instance.SetNextScene ("Stage");
						}

						LobiRecManager.Instance.startReservationRecoding ();
				}
		}
	
		public void onChangeQuestPhase (QuestManager.QUEST_PHASE phase, QuestManager.QUEST_PHASE lastPhase)
		{
		}

		/// <summary>
		/// Takes one queued phase; with an empty queue it keeps the current phase, which is how
		/// pushChangeCategoryButton reloads quest selection for the new quest type. In both cases
		/// the scene reloads.
		/// </summary>
		protected void onChangeGamePhase ()
		{
				if (changePhaseQueue.Count > 0) {
						gamePhase = changePhaseQueue.Dequeue ();
				}
				switch (gamePhase) {
				case GAME_PHASE.QUEST_SELECT:
						break;
				case GAME_PHASE.STAGE_SELECT:
						break;
				case GAME_PHASE.FRIEND_SELECT:
						break;
				case GAME_PHASE.DECK_SELECT:
						break;
				case GAME_PHASE.STORY:
						break;
				case GAME_PHASE.CHARACTER_SLOT_OVER:
						break;
				case GAME_PHASE.DECK_COST_OVER:
						break;
				case GAME_PHASE.DECK_SAME_SET:
						break;
				}
				changeResetPhase ();
		}
	
		/// <summary>
		/// Holds the "backend" marker in taskList for the given wait; MovePlay starts it with 0.
		/// </summary>
		protected IEnumerator backend (float wait)
		{         
				taskList ["backend"] = 1;
				yield return new WaitForSeconds (wait);
				taskList.Remove ("backend");
				yield return null;
		}

		/// <summary>
		/// Fetches quests for the current type, then checks, in this order, full inventory, deck
		/// cost over and duplicate set, queuing the first that fails instead of building the list.
		/// </summary>
		protected IEnumerator getQuestData ()
		{
				yield return StartCoroutine (GameDataCache.getCacheConnector.getQuestData (QuestManager.Instance.questType, false));

				if (GameDataCache.cardInventorySlots.Count >= GameDataCache.GUserStatus.inventoryMaxSlot) {
						changePhaseQueue.Enqueue (GAME_PHASE.CHARACTER_SLOT_OVER);
				} else if (GameDataCache.isDeckCostOver () > 0) {
						changePhaseQueue.Enqueue (GAME_PHASE.DECK_COST_OVER);
				} else if (GameDataCache.isDeckSameSet () > 0) {
						changePhaseQueue.Enqueue (GAME_PHASE.DECK_SAME_SET);
				} else {
						int count = 0;
						List<QuestParams> tmpList = new List<QuestParams> ();
						if (QuestManager.Instance.questType == QUEST_TYPE_NORMAL) {
								// Normal quests: icons are queued newest-first and this waits
								// until four have been taken from the queue, e.g. with 10 icons
								// cnt becomes 6 and the wait ends once 6 remain; with 3 icons cnt
								// is 0 and it waits for all of them.
								yield return StartCoroutine (stopResourceLoad ());

								List<KeyValuePair<ulong, QuestParams>> qpList = new List<KeyValuePair<ulong, QuestParams>> (GameDataCache.normalQuestParamList);
								qpList.Reverse ();
								foreach (KeyValuePair<ulong, QuestParams> kvpQP in qpList) {
										resourceQueue.Enqueue (new ResouceData (CardTexture.getAssetBundlePath (kvpQP.Value.quest_resource, CardTexture.CardType.Iconskill), typeof(Texture2D)));
								}
								int cnt = 4;
								cnt = Mathf.Max (0, resourceQueue.Count - cnt);
								StartCoroutine (resourceLoading ());
								while (resourceQueue.Count > cnt) {
										yield return null;
								}

								// For normal quests tmpList stays empty, so the list items below
								// are only created for event quests.
								yield return StartCoroutine (areaList.initialize ());
						} else if (QuestManager.Instance.questType == QUEST_TYPE_EVENT) {

								foreach (KeyValuePair<ulong, QuestParams> p in GameDataCache.eventQuestParamList) {
										
										tmpList.Add (p.Value);
										
								}
						}
						// Descending sortNo, e.g. 5, 9, 2 becomes 9, 5, 2.
						tmpList.Sort ((QuestParams a, QuestParams b) => {
								return b.sortNo - a.sortNo;
						});

						foreach (QuestParams qp in tmpList) {
								questList.createEventItem (count, qp, delegate(EventListItem target) {
										// A ticket-locked item goes through the ticket flow and
										// remembers its list item so useTicketItem can unlock it;
										// an open item goes through pushQuestItem like a normal
										// tap.
										if (target.memQuestParams.ticketLockCount > 0) {
												useTicketTarget = target;
												QuestManager.Instance.questData.questId = target.memQuestParams.questId;
												int tmpUseTicket = GameDataCache.checkUseTicket (QuestManager.Instance.questData);
												if (tmpUseTicket > 0) {
														bool tmp = GameDataCache.checkItemCount (QuestManager.Instance.questData);
														if (tmp) {
																ticketUseWindow.Open ();
																ticketUseWindow.Initialize (GameDataCache.getCurrentQuestParams (QuestManager.Instance.questData));
														} else {
																TicketShortageWindow.gameObject.SetActive (true);
																TicketShortageWindow.Open (string.Empty, string.Empty, null, null);
														}
												}
										} else {
												pushQuestItem (target.memQuestParams.questId);
										}
								});
								count++;
						}
						questListGrid.Reposition ();
				}


				yield return null;
		}

		/// <summary>
		/// Builds the header hint lines: element 0 is the fixed prompt for the screen, and on quest
		/// selection the lines under "quest" from the server follow, so 2 server lines give an
		/// array of 3. Screens not listed here leave a single null entry.
		/// </summary>
		protected void resetNavigateText ()
		{
				int cnt = 0;
				if (gamePhase == GAME_PHASE.QUEST_SELECT) {
						cnt = GameDataCache.navigateTextList.ContainsKey ("quest") ? GameDataCache.navigateTextList ["quest"].Length : 0;
				}

				string[] t = new string[cnt + 1];
				switch (gamePhase) {
				case GAME_PHASE.QUEST_SELECT:
						t [0] = "エリアを選択してください。";
						if (GameDataCache.navigateTextList.ContainsKey ("quest")) {
								for (int i = 0; i < GameDataCache.navigateTextList ["quest"].Length; i++) {
										t [i + 1] = GameDataCache.navigateTextList ["quest"] [i];
								}
						}
						break;
				case GAME_PHASE.STAGE_SELECT:
						t [0] = "ステージを選択してください。";
						break;
				case GAME_PHASE.FRIEND_SELECT:
						t [0] = "応援に駆けつけてもらう家電少女を選択してください。";
						break;
				case GAME_PHASE.DECK_SELECT:
						t [0] = "このチームで出撃します。よければ「バトル開始」をタッチしてください。左右フリックでチームの変更が可能です。";
						break;
				}

				HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene ();
				hfScene.setNavigateMessage (t);
		}

		/// <summary>
		/// The "stage" marker spans the fetch and UI build; it runs the same three blocking checks
		/// as getQuestData and only loads the shop list and creates stage items when all pass.
		/// </summary>
		protected IEnumerator getQuestStageData (bool isReset, bool isCreateUI = true)
		{
				taskList ["stage"] = 1;
				yield return StartCoroutine (GameDataCache.getCacheConnector.getQuestStageData (QuestManager.Instance.questData.questId, isReset));
				if (GameDataCache.cardInventorySlots.Count >= GameDataCache.GUserStatus.inventoryMaxSlot) {
						changePhaseQueue.Enqueue (GAME_PHASE.CHARACTER_SLOT_OVER);
				} else if (GameDataCache.isDeckCostOver () > 0) {
						changePhaseQueue.Enqueue (GAME_PHASE.DECK_COST_OVER);
				} else if (GameDataCache.isDeckSameSet () > 0) {
						changePhaseQueue.Enqueue (GAME_PHASE.DECK_SAME_SET);
				} else {
						SceneManager.Instance.LoadShopList ();
						yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType (ConnectorManager.CONNECT_SHOP_LIST));

						if (isCreateUI) {
								yield return StartCoroutine (createStageItem ());
						}
				}
				taskList.Remove ("stage");
				yield return null;
		}

		/// <summary>
		/// The local stageList holds the stage data and shadows the field; this.stageList is the UI
		/// list. Textures start loading before the items are created.
		/// </summary>
		protected IEnumerator createStageItem ()
		{  
				yield return StartCoroutine (stopResourceLoad ());

				int index = 0;
				List<QuestStageParams> stageList = GameDataCache.getQusetStageList (QuestManager.Instance.questData.questId, false);
				if (stageList.Count > 0) {
						foreach (QuestStageParams stage in stageList) {
								resourceQueue.Enqueue (new ResouceData (CardTexture.getAssetBundlePath (stage.bossResource, CardTexture.CardType.Iconskill), typeof(Texture2D)));
						}
						StartCoroutine (resourceLoading ());

						foreach (QuestStageParams stage in stageList) {
								this.stageList.createItem (index++, stage, pushQuestStageItem, longPushQuestStageItem);
						}
				}
				yield return null;
		}

		/// <summary>
		/// Same helper-list build as the FRIEND_SELECT branch of LoadCoroutine, and it also plays
		/// the list; an empty or missing list queues DECK_SELECT instead.
		/// </summary>
		protected IEnumerator getFriendData ()
		{
				if (GameDataCache.activeUserList.ContainsKey (activeKey)) {
						if (GameDataCache.activeUserList [activeKey].Count == 0) {
								changePhaseQueue.Enqueue (GAME_PHASE.DECK_SELECT);
								yield return null;
								yield break;
						}
				} else {
						changePhaseQueue.Enqueue (GAME_PHASE.DECK_SELECT);
						yield return null;
						yield break;
				}

				yield return StartCoroutine (stopResourceLoad ());
				foreach (ActiveUserStatus user in GameDataCache.activeUserList[activeKey]) {
						resourceQueue.Enqueue (new ResouceData (CardTexture.getAssetBundlePath (user.leader.resource, CardTexture.CardType.Battle), typeof(Texture2D)));
				}
				StartCoroutine (resourceLoading ());

				friendList.resetSceneObjects ();
				friendList.initializeItem (pushFriendItem, currentQuestParam);
				friendList.Play (true);
				yield return null;
		}

		/// <summary>
		/// Asks the server whether current stamina covers the stage's cost. On success the stage
		/// list hides and helper selection is queued; on failure a recovery offer opens when the
		/// category-2 shop has an item, else a notice opens and stage taps are accepted again.
		/// </summary>
		protected IEnumerator checkStamina ()
		{
				ConnectorManager.getInstance.createConnectInstance<StaminaCheckResult> (22, "quest/check_stamina",
					new List<P_GET> {
												new P_GET (0, "stamina", GameDataCache.getCurrentQuestStageUseStamina (QuestManager.Instance.questData).ToString ())
				}, true);
				yield return StartCoroutine (ConnectorManager.getInstance.waitConnectionByType (22));

				List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection (22);
				if (clist.Count > 0) {
						foreach (CONNECTION_DATA c in clist) {
								StaminaCheckResult res = c.c.getResult<StaminaCheckResult> ();
								if (res != null) {
										if (res.isSuccess) {
												
												stageList.Play (false);
												yield return StartCoroutine (stageList.weightTween ());

												changePhaseQueue.Enqueue (GAME_PHASE.FRIEND_SELECT);
										} else {
												bool isEnable = false;
												ShopInfo shopInfo = GameDataCache.getShopByCategory (2);
												SaleItemInfo saleItemInfo = null;
												if (shopInfo != null) {
														// Only the first sale item is used; its price is
														// shown in the offer.
														foreach (SaleItemInfo saleitem in shopInfo.saleItemList) {
																saleItemInfo = saleitem;
																isEnable = true;
																break;
														}
												}
                        
												if (isEnable) {
														string message = "家電石を" + saleItemInfo.price + "個使用して\n体力を全回復\nさせることができます";
              
														stagePhase = STAGE_SELECT_PHASE.STAMINAPOPUP;
														yesnoPopup.Open ("体力が不足しています", message, null, null, null);
												} else {
														stagePhase = STAGE_SELECT_PHASE.SELECT;
														StartCoroutine (OpenPopupCommon ("体力不足", "バトル開始に必要な体力が足りません。", string.Empty));
												}
										}
								}
								// Each finished connection is deleted after its result is read,
								// whatever the outcome.
								ConnectorManager.getInstance.deleteConnection (c);
						}
				}
		}

		/// <summary>
		/// Buys the first category-2 sale item; when the reply reports a count above zero it
		/// deducts the price from stones, fills the stamina gauge and moves on to helper selection
		/// like a passed stamina check.
		/// </summary>
		protected IEnumerator useStaminaItem ()
		{
				bool isConnect = false;
				ShopInfo shopInfo = GameDataCache.getShopByCategory (2);
				SaleItemInfo saleItemInfo = null;
				if (shopInfo != null) {
						foreach (SaleItemInfo saleitem in shopInfo.saleItemList) {
								saleItemInfo = saleitem;
								isConnect = true;
								break;
						}
				}
				if (isConnect) {						
						ConnectorManager.getInstance.createConnectInstance<buyItemResult> (23, "shop/buy",
				new List<P_GET> {
																new P_GET (0, "shop", shopInfo.shop_id.ToString ()),
				
																new P_GET (0, "si", saleItemInfo.itemId.ToString ())
				}, true);
						yield return StartCoroutine (ConnectorManager.getInstance.waitConnectionByType (23));

						List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection (23);
						if (clist.Count > 0) {
								foreach (CONNECTION_DATA c in clist) {
										buyItemResult res = c.c.getResult<buyItemResult> ();
										if (res != null) {
												RENTEVANDebug.Log ("price = " + res.price);
												RENTEVANDebug.Log ("count = " + res.count);
												if (res.count > 0) {
						
														HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene ();
														GameDataCache.subStoneNum (res.price);
														hfScene.setAccountingStoneNum (GameDataCache.getStoneNum ());
														if (shopInfo.category == 2) {
																hfScene.staminaGaugeMax ();
														}
														VoltAPI.getInstance.ServerStatus = 128ul;

														stageList.Play (false);
														yield return StartCoroutine (stageList.weightTween ());
														changePhaseQueue.Enqueue (GAME_PHASE.FRIEND_SELECT);

												}
										}
										ConnectorManager.getInstance.deleteConnection (c);
								}
						}
				}
				yield return null;
		}


		/// <summary>
		/// Spends a ticket on the selected quest; success updates the item count and unlocks the
		/// remembered list item, failure shows the ticket shortage popup. isWait is released at the
		/// end either way.
		/// </summary>
		protected IEnumerator useTicketItem ()
		{
				ConnectorManager.getInstance.createConnectInstance<useTicketResult> (24, "quest/use_ticket",
				new List<P_GET> {
											new P_GET (0, "qe", QuestManager.Instance.questData.questId.ToString ())
				}, true);
				yield return StartCoroutine (ConnectorManager.getInstance.waitConnectionByType (24));

				List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection (24);
				if (clist.Count > 0) {
						foreach (CONNECTION_DATA c in clist) {
								useTicketResult res = c.c.getResult<useTicketResult> ();
								if (res != null) {
										if (res.isSuccess) {
										
												ticketUseWindow.Close ();
												GameDataCache.updateItemCount (QuestManager.Instance.questData);
												useTicketTarget.unlock ();
										} else {
										
												ticketUseWindow.Close ();
												TicketShortageWindow.gameObject.SetActive (true);
												TicketShortageWindow.Open (string.Empty, string.Empty, null, null);
										}
								}
								ConnectorManager.getInstance.deleteConnection (c);
						}
				}

				isWait = false;
		}

		//
		// event
		//
		public void pushQuestItem (uint questId)
		{
				// In the ticket branch isWait is released right away because the popup takes over;
				// otherwise changeEreaAnimation releases it after the exit tweens.
				if (isWait) return;
				isWait = true;
				RENTEVANDebug.Log ("questId" + questId);
				QuestManager.Instance.questData.questId = questId;

				if (QuestManager.Instance.questType == QUEST_TYPE_NORMAL) {
						MultiTweenerController natween = MultiTweenerController.GetTweener (gameObject, "normalarea");
						if (natween != null) {
								natween.Play (false);
						}
				}

				int tmpUseTicket = GameDataCache.checkUseTicket (QuestManager.Instance.questData);
				if (tmpUseTicket > 0) {
						bool tmp = GameDataCache.checkItemCount (QuestManager.Instance.questData);
						if (tmp) {
								ticketUseWindow.Open ();
								ticketUseWindow.Initialize (GameDataCache.getCurrentQuestParams (QuestManager.Instance.questData));
						} else {
								TicketShortageWindow.gameObject.SetActive (true);
								TicketShortageWindow.Open (string.Empty, string.Empty, null, null);
						}
						isWait = false;
				} else {
						StartCoroutine (changeEreaAnimation ());
				}
		}

		/// <summary>
		/// STAGE_SELECT is queued only after the list tweens finish, so the reload does not cut the
		/// exit animation.
		/// </summary>
		private IEnumerator changeEreaAnimation ()
		{
				questList.Play (false);
				if (QuestManager.Instance.questType == QUEST_TYPE_NORMAL) {
						MultiTweenerController natween = MultiTweenerController.GetTweener (gameObject, "normalarea");
						if (natween != null) {
								natween.Play (false);
						}
				} else {
						questList.PlayArea (false);
						yield return StartCoroutine (questList.weightAreaTween ());
				}
				yield return StartCoroutine (questList.weightTween ());
				changePhaseQueue.Enqueue (GAME_PHASE.STAGE_SELECT);
				isWait = false;
		}

		/// <summary>
		/// Clears quest data and returns to the home scene.
		/// </summary>
		public void pushTimeoutOK ()
		{
				GameDataCache.clearQuest ();
				SceneManager.Instance.SetNextSceneAdditive ("home", true);
		}

		public void useTicket ()
		{
				// Shares isWait with pushQuestItem, so a ticket request and a quest tap cannot run
				// together.
				if (isWait) return;
				isWait = true;
				StartCoroutine (useTicketItem ());
		}

		public void closeTicketNGButton ()
		{
				TicketShortageWindow.Close ();
		}

		//
		// stage
		//
		public void pushQuestStageItem (QuestStageParams param)
		{
				// Checked against maximum stamina, not current: a stage costing 30 with a maximum
				// of 25 gets the shortage notice at once, while one costing 20 waits for the
				// server check started from MovePlay.
				if (stagePhase == STAGE_SELECT_PHASE.SELECT) {
						QuestManager.Instance.questData.questId = param.qid;
						QuestManager.Instance.questData.stageId = param.sid;
						if (GameDataCache.getCurrentQuestStageUseStamina (QuestManager.Instance.questData) <= GameDataCache.GUserStatus.staminaMax) {
								
								stagePhase = STAGE_SELECT_PHASE.STAMINACHECK_INIT;
								
								
								currentQuestParam = param;
								activeKey = currentQuestParam.TiedConditionsType + "_" + currentQuestParam.TiedConditionsValue;
								isSelectFrined = false;
						} else {
								StartCoroutine (OpenPopupCommon ("体力不足", "バトル開始に必要な体力が足りません。", string.Empty));
						}
				}
		}

		/// <summary>
		/// A long press opens the star info for that stage without changing selection state.
		/// </summary>
		public void longPushQuestStageItem (QuestStageParams stage)
		{
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE ("SE_Common2", 0.5f);
				starInfoWindow.gameObject.SetActive (true);
				starInfoWindow.Open ();
				starInfoWindow.setStarInfo (stage);
		}

		public void closeStarWindow ()
		{
				starInfoWindow.Close ();
		}

		public void pushChangeCategoryButton ()
		{
				StartCoroutine (onQuestIconChangeAnimation ());
		}

		/// <summary>
		/// After the type flips, the area tween of the type being left is hidden, then the scene
		/// reloads quest selection for the new type.
		/// </summary>
		private IEnumerator onQuestIconChangeAnimation ()
		{
				questList.Play (false);
				yield return StartCoroutine (questList.weightTween ());
            
				QuestManager.Instance.questType = (QuestManager.Instance.questType == QUEST_TYPE_NORMAL) ? QUEST_TYPE_EVENT : QUEST_TYPE_NORMAL;
            

				if (QuestManager.Instance.questType == QUEST_TYPE_NORMAL) {
						questList.PlayArea (false);
						yield return StartCoroutine (questList.weightAreaTween ());
				} else {
						MultiTweenerController natween = MultiTweenerController.GetTweener (gameObject, "normalarea");
						if (natween != null) {
								natween.Play (false);
								yield return StartCoroutine (natween.WaitTween ());
						}
				}

				onChangeGamePhase ();
		}

		public void pushStageBackButton ()
		{
				StartCoroutine (stageBackAnimation ());
		}

		/// <summary>
		/// Going back is queued only in SELECT; during a stamina check or popup the list hides but
		/// no phase change is queued.
		/// </summary>
		public IEnumerator stageBackAnimation ()
		{
				stageList.Play (false);
				yield return StartCoroutine (stageList.weightTween ());
				if (stagePhase == STAGE_SELECT_PHASE.SELECT) {
						changePhaseQueue.Enqueue (GAME_PHASE.QUEST_SELECT);
				}
		}

		//
		// friend
		//
		public void pushFriendItem (ulong friendId)
		{
				// Looks up the tapped id among helpers by characterId. A match opens the detail
				// window, and its callback releases the tap guard and marks a helper as chosen;
				// with no match it goes straight to deck selection.
				RENTEVANDebug.Log ("friendId" + friendId);
				if (isPushingFriendItem) {
						return;
				}
				isPushingFriendItem = true;
				QuestManager.Instance.questData.friendId = friendId;
            
				ActiveUserStatus target = null;
				foreach (ActiveUserStatus user in GameDataCache.activeUserList[activeKey]) {
						if (user.characterId == QuestManager.Instance.questData.friendId) {
								target = user;
								break;
						}
				}
				if (target != null) {
						friendDetail.gameObject.SetActive (true);
						friendDetail.Open ();
						StartCoroutine (friendDetail.Initialize (target, pushFriendItem, () => {
								isPushingFriendItem = false;
								isSelectFrined = true;
						
						}));
						// The chosen helper is also stored in the local cache under
						// "tmpFriendData".
						LocalCache.getInstance.saveSerializeObject ("tmpFriendData", target, false);
				} else {
						friendList.Play (false);
						changePhaseQueue.Enqueue (GAME_PHASE.DECK_SELECT);
						isPushingFriendItem = false;
						isSelectFrined = true;
				}
		}

		/// <summary>
		/// Waits for the fade started by the caller, then opens character detail on top of the
		/// cached scene.
		/// </summary>
		private IEnumerator transition2Detail ()
		{
				yield return StartCoroutine (SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade ());
				SceneManager.Instance.SetNextSceneOnCache ("CharacterDetail");
		}

		/// <summary>
		/// Detail window buttons: 1 goes on to deck selection, 2 shows the helper's character
		/// detail and returns to "PreQuest", 3 closes the window.
		/// </summary>
		public void pushFriendItem (int buttonType)
		{
				switch (buttonType) {
				case 1:
						RENTEVANDebug.Log ("next");
						StartCoroutine (changeDeckSelectAnimation ());
						break;
				case 2:
						RENTEVANDebug.Log ("card");
						ActiveUserStatus target = GameDataCache.getActiveUserStatus (QuestManager.Instance.questData.questId, QuestManager.Instance.questData.stageId, QuestManager.Instance.questData.friendId);
						RENTEVANDebug.Log ("friendId" + QuestManager.Instance.questData.friendId);
						CharacterDetailScene.characterId = target.characterId;
						CharacterDetailScene.backSceneName = "PreQuest";
						CharacterDetailScene.s_MenuCardParam = target.leader;
						CharacterDetailScene.isFriend = true;
			
						OverlayUIController.FadeOut (0.15f, 0, 0, 0, 1);
						StartCoroutine (transition2Detail ());
                  
						break;
				case 3:
						RENTEVANDebug.Log ("back");
						friendDetail.Close ();
						break;
				}
		}

		private IEnumerator changeDeckSelectAnimation ()
		{
				friendDetail.Close ();
				friendList.Play (false);
				yield return StartCoroutine (friendList.weightTween ());
				changePhaseQueue.Enqueue (GAME_PHASE.DECK_SELECT);
		}

		//
		// deck
		//
		public void pushDeckButton (int deckId)
		{
				// Stores the deck and queues STORY; MovePlay then starts moveBattleAnimation.
				RENTEVANDebug.Log ("@@@@@@@@@@@@@@@@@ deckId" + deckId);
				QuestManager.Instance.questData.deckId = deckId;
				changePhaseQueue.Enqueue (GAME_PHASE.STORY);
		}

		public void pushDeckBackButton ()
		{
				StartCoroutine (deckBackAnimation ());
		}

		/// <summary>
		/// Returns to helper selection if a helper was chosen, else to stage selection.
		/// </summary>
		private IEnumerator deckBackAnimation ()
		{
				deckList.Play (false);
				yield return StartCoroutine (deckList.weightTween ());
				if (isSelectFrined) {
						changePhaseQueue.Enqueue (GAME_PHASE.FRIEND_SELECT);
				} else {
						changePhaseQueue.Enqueue (GAME_PHASE.STAGE_SELECT);
				}
		}

		public void pushFriendBackButton ()
		{
				StartCoroutine (friendBackAnimation ());
		}

		/// <summary>
		/// STAGE_SELECT is queued after the exit tween so the reload starts once the list is
		/// hidden.
		/// </summary>
		public IEnumerator friendBackAnimation ()
		{
				friendList.Play (false);
				yield return StartCoroutine (friendList.weightTween ());
				changePhaseQueue.Enqueue (GAME_PHASE.STAGE_SELECT);
		}

		/// <summary>
		/// Checks stones against the first sale item's price before buying: price 5 with 3 stones
		/// opens the shortage popup, while 5 stones is enough.
		/// </summary>
		public void pushStaminaYesButton ()
		{
				yesnoPopup.gameObject.SetActive (false);
				bool isConnect = false;
				ShopInfo shopInfo = GameDataCache.getShopByCategory (2);
				SaleItemInfo saleItemInfo = null;
				if (shopInfo != null) {
						foreach (SaleItemInfo saleitem in shopInfo.saleItemList) {
								saleItemInfo = saleitem;
								isConnect = true;
								break;
						}
				}
				if (isConnect) {
						
						int useStone = saleItemInfo.price;
						
						if (GameDataCache.getStoneNum () < useStone) {
								moneyShortagePopup.SetActive (true);
						} else {
								StartCoroutine (useStaminaItem ());
						}
				}
		}

		/// <summary>
		/// Declining leaves stamina as is and accepts stage taps again.
		/// </summary>
		public void pushStaminaNoButton ()
		{
				yesnoPopup.gameObject.SetActive (false);
				stagePhase = STAGE_SELECT_PHASE.SELECT;
		}
	
		/// <summary>
		/// Loads the data the shop needs before opening it.
		/// </summary>
		public void pushRankUpInventoryButton ()
		{
				SceneManager.Instance.multiLoad (153ul,
				0, null, false);
				SceneManager.Instance.SetNextSceneAdditive ("ShopParent", true);
		}
	
		public void pushShopButton ()
		{
				// With no category-1 shop items it shows a notice and accepts stage taps again;
				// otherwise it sets SETUP_STAGE so the return from the shop resumes at stage
				// selection.
				List<ShopInfo> list = GameDataCache.getShopByCategoryArray (1, false, true);
            
				if (list.Count <= 0) {
						moneyShortagePopup.SetActive (false);
						stagePhase = STAGE_SELECT_PHASE.SELECT;

						OverlayUIController.OpenPopup ("お知らせ", "現在、家電石は販売しておりません。", null, null);
				} else {
						SceneManager.Instance.multiLoad (153ul,
						0, null, false);
						ShopScene.backSceneName = "PreQuest";
						QuestManager.Instance.changeQuestPhase (QuestManager.QUEST_PHASE.SETUP_STAGE);
						ShopScene.staticPhase = ShopScene.SHOP_PHASE.SHOP_SALE;
						SceneManager.Instance.SetNextSceneAdditive ("ShopParent", true);
				}
		}

		public void pushPowerupButton ()
		{
				// Loads the data the composition scene needs, then opens it.
				SceneManager.Instance.multiLoad (201ul, 0, null, false);
				SceneManager.Instance.SetNextSceneAdditive ("Composition", true);
		}
		
		public void pushSellButton ()
		{
				// Loads the data the character sale scene needs, then opens it.
				SceneManager.Instance.multiLoad (137ul, 0, null, false);
				SceneManager.Instance.SetNextSceneAdditive ("CharacterSale", true);
		}

		public void pushDeckEditButton ()
		{
				SceneManager.Instance.SetNextSceneAdditive ("DeckEdit", true);
		}

		/// <summary>
		/// Throttled by QUEST_ACTIVE_USER_UPDATE_INTERVAL; taps inside the interval are dropped,
		/// not delayed.
		/// </summary>
		public void pushUpdateActiveUser ()
		{
				if (Time.time > oldUpdateTime + QUEST_ACTIVE_USER_UPDATE_INTERVAL) {
						oldUpdateTime = Time.time;
						StartCoroutine (updateActiveUser ());
				}
		}

		/// <summary>
		/// Requests a fresh helper list for the current stage, waits for it, then rebuilds the
		/// helper screen.
		/// </summary>
		public IEnumerator updateActiveUser ()
		{
				SceneManager.Instance.LoadActiveUserList (true, QuestManager.Instance.questData.questId, QuestManager.Instance.questData.stageId);
				yield return StartCoroutine (ConnectorManager.getInstance.waitDestroyByType (CONNECT_TYPE.GET_ACTIVE_USER_LIST));

				friendList.resetSceneObjects ();
				yield return StartCoroutine (getFriendData ());
		}

		/// <summary>
		/// Loads queued assets one at a time in order; it ends when the queue empties or when
		/// stopResourceLoad asks it to stop, which takes effect after the current load.
		/// </summary>
		private 

		IEnumerator resourceLoading ()
		{
				isLoading = true;
				while (resourceQueue.Count > 0 && !isDiscontinuation) {
						ResouceData data = resourceQueue.Dequeue ();
						yield return StartCoroutine (AssetBundleManager.Instance.LoadSingle (data.path, data.type));
				}
				isLoading = false;
		}
	
		/// <summary>
		/// A missing atlas leaves questUIAtlas null, so the next helper-screen load tries again.
		/// </summary>
		private IEnumerator loadQuestUIAtlas ()
		{
				if (questUIAtlas == null) {
						string atlasPath = "Quest/QuestAtlas.ast";
						string atlasName = "QuestAtlas";
						yield return StartCoroutine (AssetBundleManager.Instance.LoadInvoled (atlasPath, atlasName, typeof(GameObject)));
						GameObject p = AssetBundleManager.Instance.GetAsset (atlasPath, atlasName, typeof(GameObject)) as GameObject;
						if (p == null) {
								yield break;
						}

						questUIAtlas = p.GetComponent<UIAtlas> ();
				}
		}

		/// <summary>
		/// The queue is cleared only after the running loader has stopped, so resourceLoading
		/// cannot take an item from the old batch once a new batch is queued.
		/// </summary>
		private IEnumerator stopResourceLoad ()
		{
				isDiscontinuation = true;
				while (isLoading) {
						yield return null;
				}
				isDiscontinuation = false;
				resourceQueue.Clear ();
		}
}
