/*
 * Builds the pre-quest view of one deck. It fills the card slots from the deck's instance ids,
 * shows the leader and helper skill texts, and fills the helper slot from the active user status
 * for the stage. It also marks cards, or the whole deck, that break the stage's tied condition.
 * Per-card conditions (rarity, category, attribute) are checked one card at a time in
 * QuestConditionCheck. Deck-wide ones (cost above or below a value, card count) are checked after
 * the loop from the summed cost and count. Any breach clears isBeginQuest, which callers read
 * through IsBeginQuest, and shows a sized condition panel when the stage has a message.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestDeckItem : MonoBehaviour {

	[SerializeField]
	private List<QuestDeckCardItem> cardList = new List<QuestDeckCardItem>();

	[SerializeField]
	private QuestDeckCardItem friendCard;

	[SerializeField]
	private UILabel leaderSkillNameLabel;
	[SerializeField]
	private UILabel leaderSkillInfoLabel;
	[SerializeField]
	private UILabel friendLeaderSkillNameLabel;
	[SerializeField]
	private UILabel friendLeaderSkillInfoLabel;

	[SerializeField]
	private UISprite friendTextIcon;
	[SerializeField]
	private GameObject conditionTextObj;

	private PreQestScene scene;

	private int deckId;
	public int DeckId{
		get{
			return deckId;
		}
	}

	/// <summary>
	/// Starts true and is only ever cleared by a condition breach; nothing in this class sets it
	/// back.
	/// </summary>
	private bool isBeginQuest = true;
	public bool IsBeginQuest {
		get{
			return isBeginQuest;
		}
	}

	/// <summary>
	/// Layout values for the condition panel, in pixels: the inner vertical margin, the extra
	/// height added to each font size per line, and the height reserved for the divider under the
	/// title.
	/// </summary>
	[SerializeField]
	private int CONDITION_INNER_MARGIN_Y = 20;
	[SerializeField]
	private int FONT_SIZE_CURRECT = 2;
	[SerializeField]
	private int LINE_SPRITE_SIZE = 10;

	// Use this for initialization
	public IEnumerator Initialize(Deck deck, ulong friendId, QuestStageParams param, PreQestScene scene) {
		this.scene = scene;
		conditionTextObj.SetActive(false);

		deckId = deck.deckType;

		// A deck without slots keeps the defaults: no cards, no helper, no panel, and isBeginQuest
		// stays true.
		if(deck.slots == null) {
			yield break;
		}
		// Not awaited: it waits for the scene's atlas while the cards below load.
		StartCoroutine(setQuestUI(deck));

		int cardIndex = 0;
		MenuCardParam tmpCard = null;
		int cardCount = 0;
		int deckCost = 0;
		// cardIndex advances for every slot, even one with no card, so slot n always maps to
		// cardList[n] and empty slots are left uninitialized; slots beyond the list size are
		// dropped.
		foreach(Slot slot in deck.slots) {
			tmpCard = GameDataCache.getMenuCardParamByInstanceId(slot.instance_id);
			if(tmpCard != null) {
				if(cardIndex >= cardList.Count) {
					break;
				}
				cardCount++;
				// Master data is fetched before Initialize and before the leader labels are set,
				// because both read tmpCard.master.
				yield return StartCoroutine(GameDataCache.getMasterDataByManageId(tmpCard.manageId, delegate(CardMasterParams result){
					tmpCard.master = result;
				}));
				cardList[cardIndex].Initialize(0, tmpCard);
				// Leader skill texts come only from slot 0, and only if that slot holds a card.
				if(cardIndex == 0) {
					if(leaderSkillNameLabel != null) {
						if(tmpCard.master.leaderSkillData != null) {
							leaderSkillNameLabel.text = "リーダー機能 :" + tmpCard.master.leaderSkillData.displayName;
						} else {
							leaderSkillNameLabel.text = "リーダー機能 ： なし";
						}
						
					}
					if(leaderSkillInfoLabel != null) {
						if(tmpCard.master.leaderSkillData != null) {
							leaderSkillInfoLabel.text = tmpCard.master.leaderSkillData.explanation;
						} else {
							leaderSkillInfoLabel.text = string.Empty;
						}
					}
				}
				// Cost and count include only slots that hold a card; the helper card is not
				// counted.
				deckCost += tmpCard.cost;
				if(param != null && param.TiedConditionsType != 0) {
					QuestConditionCheck(param, tmpCard, cardList[cardIndex]);
				}
			}
			cardIndex++;
		}
		
		MenuCardParam friendLeaderCard = null;
		// Without stage params there is no helper lookup, and the helper slot shows the
		// placeholder.
		ActiveUserStatus aStatus = param != null ? GameDataCache.getActiveUserStatus(param.questId, param.stageId, friendId) : null;
		if(aStatus != null) {
			friendLeaderCard = aStatus.leader;
			if(friendLeaderCard != null) {
				friendCard.Initialize(friendId, friendLeaderCard);
				if(aStatus.isFriend) {
					friendTextIcon.spriteName = "deck_friend";
					friendTextIcon.MakePixelPerfect();
				}
				// The helper's leader card is checked against per-card conditions like the deck's
				// own cards, but not against the deck-wide ones.
				QuestConditionCheck(param, friendLeaderCard, friendCard);
			}
		} else {
			friendCard.Initialize(0, null);
		}

		
		// Deck-wide conditions mark every filled slot at once. Example with DECK_COST_UP and value
		// 40: costs 15 + 12 + 13 = 40 satisfy 40 <= 40, so all three cards are crossed out and the
		// deck cannot begin. DECK_COST_DOWN with value 40 blocks decks costing 40 or less.
		// CARD_COUNT_DOWN with value 3 blocks decks of 4 or more cards.
		if(param != null)
		switch((AppDefine.QuestCondition)param.TiedConditionsType) {
			case AppDefine.QuestCondition.DECK_COST_UP:
				if((int)param.TiedConditionsValue <= deckCost) {
					foreach(QuestDeckCardItem item in cardList) {
						if(!item.IsSetCard) {
							continue;
						}
						item.SetCrossSprite(true);
						item.SetGraySprite(true);
						isBeginQuest = false;
					}
				}
				break;
			case AppDefine.QuestCondition.DECK_COST_DOWN:
				if((int)param.TiedConditionsValue >= deckCost) {
					foreach(QuestDeckCardItem item in cardList) {
						if(!item.IsSetCard) {
							continue;
						}
						item.SetCrossSprite(true);
						item.SetGraySprite(true);
						isBeginQuest = false;
					}
				}
				break;
			case AppDefine.QuestCondition.CARD_COUNT_DOWN:
				if((int)param.TiedConditionsValue < cardCount) {
					foreach(QuestDeckCardItem item in cardList) {
						if(!item.IsSetCard) {
							continue;
						}
						item.SetCrossSprite(true);
						item.SetGraySprite(true);
						isBeginQuest = false;
					}
				}
				break;
			case AppDefine.QuestCondition.NO_CONDITION:
				break;
		}
		

		if(friendLeaderSkillNameLabel != null) {
			// A guest's skill name is replaced by a fixed notice and its explanation is left
			// empty; only a friend's leader skill text is shown in full.
			if(aStatus != null && aStatus.leader != null && aStatus.leader.master.leaderSkillData != null) {
				if(aStatus.isFriend) {
					friendLeaderSkillNameLabel.text = "フレンド機能 ：" + aStatus.leader.master.leaderSkillData.displayName;
				} else {
					friendLeaderSkillNameLabel.text = "フレンド機能 ： ゲストのリーダー機能は発動しません";
				}
			} else {
				friendLeaderSkillNameLabel.text = "フレンド機能 ： なし";
			}
			
		}
		if(friendLeaderSkillInfoLabel != null) {
			if(aStatus != null && aStatus.leader != null && aStatus.leader.master.leaderSkillData != null) {
				if(aStatus.isFriend) {
					friendLeaderSkillInfoLabel.text = aStatus.leader.master.leaderSkillData.explanation;
				} else {
					friendLeaderSkillInfoLabel.text = string.Empty;
				}
			} else {
				friendLeaderSkillInfoLabel.text = string.Empty;
			}
		}

		// The panel stays hidden when there is no stage message, even if a condition was broken.
		if(param == null || param.StageMessageText == string.Empty) {
			yield break;
		}
		UILabel label = conditionTextObj.transform.FindChild("text").transform.GetComponent<UILabel>();
		UISprite bg = conditionTextObj.transform.FindChild("bg").transform.GetComponent<UISprite>();
		var titleObj = conditionTextObj.transform.FindChild("titleObj").transform.gameObject;
		var titleLabel = titleObj.transform.FindChild("title").transform.GetComponent<UILabel>();
		string text = param.StageMessageText;
		// CountChar may insert wrap breaks into the local copy only; the label itself gets the
		// unmodified message.
		int line = CountChar(ref text, '\n') + 1;
		label.text = param.StageMessageText;
		// Example with the default values, font size 22 and a two-line message: (22 + 2) * 2 + 20
		// * 2 = 88, plus a title of 22 + 2 + 10 = 34, gives a background height of 122.
		bg.height = (label.fontSize + FONT_SIZE_CURRECT) * line + CONDITION_INNER_MARGIN_Y * 2;
		bg.height += titleLabel.fontSize + FONT_SIZE_CURRECT + LINE_SPRITE_SIZE;
		label.height = (label.fontSize + FONT_SIZE_CURRECT) * line;
		titleLabel.height = titleLabel.fontSize + FONT_SIZE_CURRECT;
		
		Vector3 titlePos = Vector3.zero;
		// Positions are relative to the panel's centre. With a height of 122 the title sits at 61
		// - 20 - (24 + 10) / 2 = 24, and the whole panel is later raised by half the background
		// height.
		titlePos.y +=  bg.height*0.5f - CONDITION_INNER_MARGIN_Y - (titleLabel.height + LINE_SPRITE_SIZE)*0.5f;
		titleObj.transform.localPosition = titlePos;
		
		Vector3 textPos = Vector3.zero;
		int localPos = -40;
		// localPos moves the text 40 units further down; with the heights above, y = -(61 - 24 -
		// 20 + 40) = -57.
		textPos.y -= bg.height * 0.5f - label.height * 0.5f - CONDITION_INNER_MARGIN_Y - localPos;
		label.transform.localPosition = textPos;
		Vector3 conPos = Vector3.zero;
		conPos.y = bg.height * 0.5f;
		conditionTextObj.transform.localPosition = conPos;

		conditionTextObj.SetActive(!isBeginQuest);
	}

	/// <summary>
	/// Counts displayed line breaks. A run of 30 or more characters without a newline counts as
	/// wrapped once, and a newline is inserted into s at offset 30. Example: 45 characters with no
	/// newline get one break at 30 and return 1. Three characters, a newline and 20 more return 1
	/// from the real newline. After a break is inserted into the trailing run, the loop ends.
	/// </summary>
	public int CountChar(ref string s, char c) {
		int i = 0, count = 0;
		while (i < s.Length) {
			string sub = s.Substring(i);
			int index = sub.IndexOf(c);
			if (index >= 0) {
				if (index < 30){
					i += index + 1;
					count++;
				} else { 
					s = s.Insert(i + 30, "\n");
					i += 31;
					count++;
				}
			} else {
				if(sub.Length < 30) {
					break;
				}
				s = s.Insert(i + 30, "\n");
				i += 31;
				count++;
				break;
			}
		}
		return count;
	}

	/// <summary>
	/// A card whose rarity, category or attribute matches the stage's bitmask is crossed out and
	/// blocks the start; deck-wide types are left to Initialize.
	/// </summary>
	private void QuestConditionCheck(QuestStageParams param, MenuCardParam card, QuestDeckCardItem deckItem) {
		switch((AppDefine.QuestCondition)param.TiedConditionsType) {
			case AppDefine.QuestCondition.RARITY:
				if(AppDefine.isBitMatchTiedConditions((int)param.TiedConditionsValue, card.rare)) {
					deckItem.SetCrossSprite(true);
					deckItem.SetGraySprite(true);
					isBeginQuest = false;
				}
				break;
			case AppDefine.QuestCondition.CATEGORY:
				if(AppDefine.isBitMatchTiedConditions((int)param.TiedConditionsValue, (int)card.card_category)) {
					deckItem.SetCrossSprite(true);
					deckItem.SetGraySprite(true);
					isBeginQuest = false;
				}
				break;
			case AppDefine.QuestCondition.ATTRIBUTE:
				if(AppDefine.isBitMatchTiedConditions((int)param.TiedConditionsValue, (int)card.attribute)) {
					deckItem.SetCrossSprite(true);
					deckItem.SetGraySprite(true);
					isBeginQuest = false;
				}
				break;
			case AppDefine.QuestCondition.DECK_COST_UP:
			case AppDefine.QuestCondition.DECK_COST_DOWN:
			case AppDefine.QuestCondition.CARD_COUNT_DOWN:
				break;
		}

	}
	/// <summary>
	/// Stops at once without a scene or deck; otherwise polls each frame until the scene exposes
	/// its atlas. It then gives the atlas to one slot per deck slot, up to the list size, and to
	/// the condition panel background.
	/// </summary>
	private IEnumerator setQuestUI(Deck deck) {
		if(scene == null) {
			yield break;
		}
		if(deck == null) {
			yield break;
		}
		while(scene.QuestUIAtlas == null) {
			yield return null;
		}
		int cardIndex = 0;
		foreach(Slot slot in deck.slots) {
			if(cardIndex >= cardList.Count) {
				break;
			}
			cardList[cardIndex].DeckUIAtlas = scene.QuestUIAtlas;
			cardIndex ++;
		}

		UISprite bg = conditionTextObj.transform.FindChild("bg").transform.GetComponent<UISprite>();
		bg.atlas = scene.QuestUIAtlas;
	}
}
