/*
 * Fills each result character slot with exp and affection progress. Once every slot reports done,
 * it runs the level-up screens and then the story-unlock notices before ending this result part.
 * InitializeCore matches charaData entries to slots by slotNo, gives each slot a delegate that
 * counts finishes, and chains levelupUI's finish callback into openStoryParts.nextCharacter.
 * Update drives the slots; when both screens report finished, it calls NotifyEnd after one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterParts : ResultParts
{
	/// <summary>
	/// Handle of the gauge sound started in InitializeCore and stopped in next.
	/// </summary>
	private uint seHandleId;
	private bool isPlaySE;
	/// <summary>
	/// Number of slots whose animation has finished; when it equals charaData.Length the level-up
	/// screens start.
	/// </summary>
	private int finishedCount;

	private bool isUpdateEnable;

	[SerializeField]
	private List<ResultCharacter> characterList = new List<ResultCharacter>();

	[SerializeField]
	private OpenStoryParts openStoryParts;

	[SerializeField]
	private CharaLvUp levelupUI;

	/// <summary>
	/// Makes Update start the delayed notify only once.
	/// </summary>
	private bool isAutoNotify = true;
	/// <summary>
	/// Set when next has started, so the end is reported once.
	/// </summary>
	private bool isNotify = false;

	private void Awake()
	{
	}

	protected override void InitializeCore(QuestResultData data)
	{
		levelupUI.gameObject.SetActive(true);
		if (data.charaData != null)
		{
			int index = 0;
			finishedCount = 0;

			for (int i = 0; i < characterList.Count; i++)
			{
				// Slot i is filled only when it equals the current entry's slotNo, and index
				// advances only then. With slotNos 0 and 2, slots 0 and 2 are filled and slot 1 is
				// left untouched.
				if (data.charaData.Length <= index)
				{
					break;
				}

				ResultCharacter item = characterList[i];

				if (i == data.charaData[index].slotNo)
				{
					// The sound starts once, for the first character not already at max level.
					if (!isPlaySE && data.charaData[index].oldLv < data.charaData[index].maxLevel)
					{
						seHandleId = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_PreQuest2", 0.3f);
						isPlaySE = true;
					}
					item.SetCharacterTexture(data.charaData[index].resource);
					item.SetParameter(
						data.charaData[index].getExp,
						data.charaData[index].nowExp,
						data.charaData[index].nextLevelExp,
						data.charaData[index].oldLv,
						data.charaData[index].maxLevel,
						data.charaData[index].getLove,
						data.charaData[index].nowLove,
						data.charaData[index].maxLove,
						delegate()
						{
							if (++finishedCount == data.charaData.Length)
							{
								if (openStoryParts != null)
								{
									StartCoroutine(onLvupCoroutine());
								}
							}
						}
					);

					// mvpIndex is compared with the entry index, not the slot index.
					if (index == data.mvpIndex)
					{
						item.SetMvp();
					}

					index++;
				}
			}

			if (openStoryParts != null)
			{
				openStoryParts.Initialize(data);
			}

			if (levelupUI != null)
			{
				// When the level-up screens end, the story notices begin.
				levelupUI.Initialize(data, () => {
					openStoryParts.nextCharacter();
				});
			}
		}

		StartCoroutine(tweenAnimation());
	}

	public IEnumerator onLvupCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		levelupUI.nextCharacter();
	}

	private IEnumerator tweenAnimation()
	{
		MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject, "chmain");
		if (tween != null)
		{
			tween.Play();
			yield return StartCoroutine(tween.WaitTween());
		}
		isUpdateEnable = true;
	}

	private void Update()
	{
		if (isUpdateEnable && isParentUpdateEnable && characterList.Count > 0)
		{
			foreach (var item in characterList)
			{
				item.UpdateChild();
			}
		}
		
		if (openStoryParts.IsFinished && levelupUI.IsFinished && isAutoNotify)
		{
			isAutoNotify = false;

			StartCoroutine(callNotifyFunction());
		}
	}

	public IEnumerator callNotifyFunction()
	{
		yield return new WaitForSeconds(1f);
		if (!isNotify)
		{
			NotifyEnd();
		}
	}

	public override void NotifyEnd()
	{
		// If any slot's skipExp returns true, the part does not end on this call.
		bool isAllSkip = true;
		foreach (var item in characterList)
		{
			if (item.skipExp() == true)
				isAllSkip = false;
		}

		if (openStoryParts.IsFinished == true && levelupUI.IsFinished == true)
		{
			MBEDebug.Log("CharacterParts notify end");
			if (isAllSkip == true && !isNotify)
			{
				isNotify = true;
				StartCoroutine(next());
			}
		}
	}

	private IEnumerator next()
	{
		base.NotifyEnd();
		if (isPlaySE)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopSE(seHandleId);
		}
		yield return new WaitForSeconds(0.25f);
		levelupUI.gameObject.SetActive(false);
		yield return null;
	}

	/// <summary>
	/// Hides the level-up screen whenever this part is disabled.
	/// </summary>
	private void OnDisable()
	{
		if (levelupUI != null)
		{
			levelupUI.gameObject.SetActive(false);
		}
	}
}
