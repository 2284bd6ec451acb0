/*
 * Queues the names of characters whose card story opened in a quest result and shows one notice
 * per name. nextCharacter shows the first queued name and plays the scale tween forward.
 * OnFinishAnimation moves on only when the tween ends in reverse. With the queue empty, the part
 * marks itself finished and hides.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenStoryParts : MonoBehaviour
{
	public List<string> openedList = new List<string>();

	public UILabel explain;
	public TweenScale tweenScale;
	private bool isFinished;

	private void Awake()
	{
		// Replaces any assigned tween with the one on this object.
		tweenScale = GetComponent<TweenScale>();
		isFinished = false;
	}

	public bool IsFinished
	{
		get { return isFinished; }
		set { isFinished = value; }
	}

	public void Initialize(QuestResultData data)
	{
		if (data.charaData != null)
		{
			foreach (var item in data.charaData)
			{
				if (item.openCardStory == true)
				{
					// Initialize appends, so a second call lists the names twice.
					openedList.Add(item.characterName);
				}
			}
		}
	}

	public void nextCharacter()
	{
		if (openedList.Count > 0)
		{
			gameObject.SetActive(true);
			explain.text = string.Format("愛着度達成ボーナス\n{0}\nのミニストーリーがオープンしました！\n給湯室に行ってみましょう。",openedList[0]);
			openedList.RemoveAt(0);
			tweenScale.PlayForward();
		}
		else
		{
			isFinished = true;
			gameObject.SetActive(false);
		}
	}

	public void OnFinishAnimation ()
	{
		if (tweenScale.direction == AnimationOrTween.Direction.Reverse)
		{
			nextCharacter();
		}
	}
}
