/*
 * Shows the rewards just received as icons under a grid, with a particle effect that emits only
 * while they are shown. Awake zeroes the emission rate. setData replaces any old icons with one
 * per reward and starts emission. closeButton stops emission and removes the icons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementAquireRewardWindow : MonoBehaviour
{
	private void Awake()
	{
		if (this.particleSystem != null)
		{
			// 3010 is above Unity's transparent queue of 3000, so these particles draw after
			// ordinary transparent objects.
			this.particleSystem.renderer.material.renderQueue = 3010;
			this.emissionRate = this.particleSystem.emissionRate;
			this.particleSystem.emissionRate = 0f;
		}
	}

	public IEnumerator setData(RewardDescription[] rewards, UIAtlas itemAtlas)
	{
		this.itemAtlas = itemAtlas;
		this.rewardList.Clear();
		this.deleteRewardListData();
		// rewards must not be null; an empty array adds no icons but still turns emission on.
		for (int i = 0; i < rewards.Length; i++)
		{
			GameObject instance = (GameObject)UnityEngine.Object.Instantiate(this.iconPrefab, Vector3.zero, Quaternion.identity);
			instance.SetActive(true);
			LoginBonusItem tmpImage = instance.GetComponentInChildren<LoginBonusItem>();
			// Each icon's image loads in its own coroutine that is not awaited, so setData can
			// finish before the images appear.
			base.StartCoroutine(tmpImage.setData(new RewardDescription[] { rewards[i] }, itemAtlas));
			UILabel tmpLabel = instance.GetComponentInChildren<UILabel>();
			tmpLabel.text = rewards[i].name + " x " + rewards[i].count;
			instance.transform.parent = this.listGrid.gameObject.transform;
			instance.transform.localPosition = new Vector3(1f, 1f, 0f);
			instance.transform.localScale = new Vector3(1f, 1f, 0f);
			this.rewardItemList.Add(instance);
		}
		if (this.particleSystem != null)
		{
			this.particleSystem.emissionRate = 5f;
		}
		yield break;
	}

	public void deleteRewardListData()
	{
		// Destroy takes effect at the end of the frame, but the list is emptied at once so later
		// calls never touch the old objects.
		foreach (GameObject item in this.rewardItemList)
		{
			UnityEngine.Object.Destroy(item);
		}
		this.rewardItemList.Clear();
	}

	public void closeButton()
	{
		if (this.particleSystem != null)
		{
			this.particleSystem.emissionRate = 0f;
		}
		this.deleteRewardListData();
	}

	private UIAtlas itemAtlas;

	[SerializeField]
	private ParticleSystem particleSystem;

	[SerializeField]
	private GameObject iconPrefab;

	[SerializeField]
	private UIGrid listGrid;

	[SerializeField]
	private List<RewardDescription[]> rewardList = new List<RewardDescription[]>();

	[SerializeField]
	private List<GameObject> rewardItemList = new List<GameObject>();

	private float emissionRate = 5f;
}
