/*
 * Builds the achievement screen: it loads the item atlas, fetches the achievement data from
 * achievement/get_list, fills the list for the tab in State, then fades in and enables the
 * buttons. Data and State are static, so both outlive the scene. The tab buttons only change State
 * and refresh the list from the Data already held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Achievement screen (level "Achievement"): one-time, daily and weekly/monthly missions on three
/// tabs. Claiming a reward goes through AchievementAquireConnector, which stores the new lists here.
/// </summary>
public class AchievementScene : Scene
{
	public enum LAST_SELECTED
	{
		ONE_TIME,
		SHORT_TERM,
		LONG_TERM,
	}

	public static AchievementData Data;
	/// <summary>
	/// Static, so the tab last chosen is still selected when the screen is opened again.
	/// </summary>
	public static LAST_SELECTED State = LAST_SELECTED.ONE_TIME;

	[SerializeField] private AchievementList achievementList;
	[SerializeField] private ItemAtlasLoader itemAtlasLoader;

	private UIAtlas itemAtlas;

	protected override void Initialize()
	{
		SceneManager.Instance.SetBackGroundScene("homeBG");
		SceneManager.Instance.SetAdditiveScene("headerandfooter");
	}

	protected override IEnumerator LoadCoroutine()
	{
		yield return StartCoroutine(itemAtlasLoader.LoadAtlas("ItemAtlas"));
		itemAtlas = itemAtlasLoader.getAtlas("ItemAtlas");

		ConnectorManager.getInstance.createConnectInstance<AchievementData>(CONNECT_TYPE.GET_ACHIEVEMENT_LIST, "achievement/get_list", new List<P_GET>(), true);
		yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(CONNECT_TYPE.GET_ACHIEVEMENT_LIST));
		// Every finished connection of this type is read and then deleted; a null result leaves
		// the previous Data in place.
		foreach (CONNECTION_DATA cd in ConnectorManager.getInstance.getFinishedConnection(CONNECT_TYPE.GET_ACHIEVEMENT_LIST))
		{
			AchievementData res = cd.c.getResult<AchievementData>();
			if (res != null)
			{
				Data = res;
			}
			ConnectorManager.getInstance.deleteConnection(cd);
		}
		yield return StartCoroutine(achievementList.initialize(selectedList(), itemAtlas));
		OverlayUIController.FadeIn();
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		fButtonEnable = true;
	}

	private AchievementInfo[] selectedList()
	{
		// Before any data has arrived, an empty array lets the list build with no rows.
		return Data == null ? new AchievementInfo[0] : AchievementAquireConnector.selectedList(Data);
	}

	private void selectTab(LAST_SELECTED state)
	{
		State = state;
		StartCoroutine(achievementList.refresh(selectedList()));
	}

	public void pushOneTimeTab()
	{
		selectTab(LAST_SELECTED.ONE_TIME);
	}

	public void pushShortTermTab()
	{
		selectTab(LAST_SELECTED.SHORT_TERM);
	}

	public void pushLongTermTab()
	{
		selectTab(LAST_SELECTED.LONG_TERM);
	}

	public void pushReturnButton()
	{
		SceneManager.Instance.SetNextSceneAdditive("home", true);
	}
}
