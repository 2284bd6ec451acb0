/*
 * Shows the current deck's cards as a row of items, with the selected card as the home character.
 * Initialize reads the deck for the cached current deck type and starts the character load. It
 * then fills one item per occupied slot and hides the rest. pushDeckMember runs a transition that
 * fades the row out, reorders depth around the new choice, fades it in and reloads the character.
 * isTransiting drops taps until the transition ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeDeckList : MonoBehaviour
{
	int selected;
	[SerializeField]
	HomeDeckListItem[] deckCardTextureList;

	[SerializeField]
	HomeCharacter homeCharacter;

	private bool isTransiting = false; //トランジション中

	private int DEPTH_MAX = 15;

	private MultiTweenerController outTween;

	private MultiTweenerController inTween;

	void Awake()
	{
		outTween = MultiTweenerController.GetTweener(this.gameObject, "out");
		inTween = MultiTweenerController.GetTweener(this.gameObject, "in");
	}

	public IEnumerator Initialize()
	{
		int pos = 0;

		foreach(var item in deckCardTextureList)
		{
			// Items are shrunk to almost nothing while they are filled and restored to full size
			// after the loop.
			item.gameObject.transform.localScale = new Vector3(1e-14f, 1e-14f, 1e-14f) ;
		}

		CardMasterParams fullmaster = null;

		if(GameDataCache.deckList == null
		   || GameDataCache.deckList.Count <= 0
		   || !GameDataCache.deckList.ContainsKey(GameDataCache.CurrentDeckType))
		{
			MBEDebug.LogError("home deck list is empty or null");
			yield break;
		}

		// A slot status of 0 marks an empty slot. If the remembered selection points at one, it
		// falls back to slot 0.
		if(GameDataCache.deckList[GameDataCache.CurrentDeckType].slots[selected].status == 0)
		{
			selected = 0;
		}
		ulong instanceId = GameDataCache.deckList[GameDataCache.CurrentDeckType].slots[selected].instance_id;
		ulong fullmanageId = GameDataCache.cardInventorySlots[instanceId].manageId;
		yield return StartCoroutine( 
			GameDataCache.getMasterDataByManageId(fullmanageId, (CardMasterParams result) =>
			{
				fullmaster = result;
			})
		);
		// The callback result is replaced by a direct cache lookup keyed by the manage id as a
		// string.
		fullmaster = GameDataCache.cardMaster[fullmanageId.ToString()];

		// Not awaited, so item loading runs alongside the character animation.
		StartCoroutine(loadFullImage(fullmaster));

		// pos counts only occupied slots, so items are packed to the front. For slots occupied,
		// empty, occupied, items 0 and 1 are filled.
		foreach(var slot in GameDataCache.deckList[GameDataCache.CurrentDeckType].slots)
		{
			deckCardTextureList[pos].gameObject.SetActive( slot.status != 0 );

			if(slot.status == 0)
			{
				continue;
			}

			var manageId = GameDataCache.cardInventorySlots[slot.instance_id].manageId;

			//Masterデータの有無確認
			CardMasterParams master = null;

			yield return StartCoroutine( 
				GameDataCache.getMasterDataByManageId(manageId, (CardMasterParams result) =>
				{
					master = result;
				})
			);

			master = GameDataCache.cardMaster[manageId.ToString()];

			//Masterデータが存在しない場合
			if(master == null)
			{
				MBEDebug.LogWarning("master is null"+ manageId );
			}

			//位置が範囲外の場合
			if(pos >= deckCardTextureList.Length || pos < 0)
			{
				MBEDebug.LogWarning("range over : "+ pos );
			}

			StartCoroutine( deckCardTextureList[pos].Initialize(master) );

			pos++;
		}

		foreach(var item in deckCardTextureList)
		{
			item.gameObject.transform.localScale = Vector3.one ;
		}

		// Hides items past the last filled one. For three slots with two filled, item 2 is hidden.
		while(pos < GameDataCache.deckList[GameDataCache.CurrentDeckType].slots.Length)
		{
			deckCardTextureList[pos++].gameObject.SetActive(false);
		}
	}

	public IEnumerator loadFullImage(CardMasterParams fullmaster)
	{
		yield return StartCoroutine( homeCharacter.StartAnimation(fullmaster) );
	}

	IEnumerator transition(int pos)
	{
		// Choosing the current card releases the lock at once, without animating.
		if(pos == selected)
		{
			isTransiting = false;
			yield break;
		}

		outTween.ResetToBeginning();
		outTween.Play(true);

		yield return StartCoroutine(outTween.WaitTween());

		selected = pos;

		foreach(var item in deckCardTextureList)
		{
			// Depth falls with distance from the selection. With DEPTH_MAX 15 and selected 2,
			// positions 1, 2 and 3 get 14, 15 and 14, so the chosen card draws on top.
			item.cardTexture.Texture.depth = DEPTH_MAX - Mathf.Abs(item.Position - selected);
		}

		inTween.ResetToBeginning();
		inTween.Play(true);

		// The character reloads while the in-tween plays, and the lock clears only after both
		// finish.
		yield return StartCoroutine( homeCharacter.StartAnimation(deckCardTextureList[selected].master) );

		yield return StartCoroutine(inTween.WaitTween());

		isTransiting = false;
	}

	public void pushDeckMember(int pos)
	{
		// Taps during a transition are dropped, not queued.
		if(isTransiting)
		{
			return;
		}

		isTransiting = true;

		StartCoroutine(transition(pos));
	}
}
