/*
 * Eyeline images are queued and then played as a stacked tween animation. set loads each resource
 * into the next texture slot under a sequential key, and play gives one tweener per queued entry a
 * y position from the height table before starting them all. Each tween finish calls
 * finishCallBack, which removes entries in key order until none remain, then clears isPlay and
 * runs the stored callback; wait lets a coroutine block until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyEyeLineManager : MonoBehaviour
{
	public List<MultiTweenerController> eyelineTweeners = new List<MultiTweenerController>();
	public List<CardTexture> eyelineTextures = new List<CardTexture>();

	[SerializeField]
	private float height = 256.0f;
	/// <summary>
	/// Row n-1 holds the y positions for n eyelines, top to bottom; for example, two entries use
	/// 355 and 245.
	/// </summary>
	private List<List<float>> heightTable = new List<List<float>> {
		new List<float> { 300.0f },
		new List<float> { 355.0f, 245.0f },
		new List<float> { 415.0f, 300.0f, 185.0f },
		new List<float> { 465.0f, 355.0f, 245.0f, 135.0f },
		new List<float> { 530.0f, 415.0f, 300.0f, 185.0f, 70.0f },
		new List<float> { 580.0f, 465.0f, 355.0f, 245.0f, 135.0f, 20.0f },
	};

	private struct EyelineData
	{
		public string resource;
		public string resource_voice;

		public EyelineData(string resource)
		{
			this.resource = resource;
			this.resource_voice = string.Empty;
		}
		public EyelineData(string resource, string resource_voice)
		{
			this.resource = resource;
			this.resource_voice = resource_voice;
		}
	}
	private Action onFinishCallBack = null;
	private Dictionary<int, EyelineData> eyelineContainer = new Dictionary<int, EyelineData>();

	[SerializeField]
	private bool isPlay = false;
	public bool IsPlay
	{
		get { return isPlay; }
	}
	[SerializeField]
	private int actionCount = 0;

	public IEnumerator set(int index, string resource)
	{
		if (isPlay) {
			yield break;
		}

		// The key is the current count, so entries added to an empty container get keys 0, 1, 2
		// and the texture slot with the same index.
		int num = eyelineContainer.Count;
		eyelineContainer.Add(num, new EyelineData(resource));
		yield return StartCoroutine(eyelineTextures[num].Load(resource, CardTexture.CardType.Eyeline, true));
	}

	public void play(Action finishCallback = null)
	{
		// When nothing is queued or a play is running, the callback runs at once.
		if (eyelineContainer.Count <= 0 || isPlay) {
			if (finishCallback != null) {
				finishCallback();
			}
			return;
		}

		onFinishCallBack = finishCallback;

		// j picks the row matching the entry count; with three entries, row 2 places tweeners 0 to
		// 2 at 415, 300 and 185.
		int j = eyelineContainer.Count - 1;
		// Starting from zero lets finishCallBack remove keys in the order 0, 1, 2.
		actionCount = 0;
		for (int i = 0; i < eyelineContainer.Count; i++) {
			var eyeline = eyelineTweeners[i];
			var pos = eyeline.GetComponent<TweenPosition>();
			pos.from.y = heightTable[j][i];
			pos.to.y = heightTable[j][i];
			pos.SetOnFinished(() =>
			{
				finishCallBack();
			});
			eyeline.ResetToBeginning();
			eyeline.Play(true);
		}
		isPlay = true;
	}

	public IEnumerator wait()
	{
		while (eyelineContainer.Count > 0 && isPlay) {
			yield return null;
		}
	}

	public void finishCallBack()
	{
		AssetBundleManager.Instance.deleteLoadedResourcesSingle(eyelineContainer[actionCount].resource_voice, typeof(AudioClip));
		eyelineContainer.Remove(actionCount);
		++actionCount;
		if (eyelineContainer.Count <= 0) {
			isPlay = false;
			if (onFinishCallBack != null) {
				onFinishCallBack();
			}
		}
	}

	public IEnumerator ResourceUnLoad()
	{
		foreach (CardTexture t in eyelineTextures)
		{
			t.UnLoadCardTexture(true);
		}
		yield break;
	}
}
