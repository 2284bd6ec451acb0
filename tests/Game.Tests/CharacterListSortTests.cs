using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static GameRun;

public class CharacterListSortTests
{
	static MenuCardParam Card(ulong instanceId, int cardNo, int attack, uint level)
	{
		MenuCardParam p = new MenuCardParam();
		p.instanceId = instanceId;
		p.card_no = cardNo;
		p.attack = attack;
		p.level = level;
		return p;
	}

	[Fact]
	public void SortWindowSortsTheListByKindAndOrderAndKeepsTheChoice()
	{
		using GameRun run = new GameRun();
		Assert.True(run.PlayTo("home"));
		// The character menu's list button.
		SceneManager.Instance.SetNextSceneAdditive("CharacterList", true);
		Assert.True(run.PlayTo("CharacterList"));
		CharacterListScene scene = GameObject.Find("CharacterList").GetComponent<CharacterListScene>();
		// Cards as (instanceId, card_no, attack, level). Three share level 40 and two of those
		// share card_no 10, so both tie-breaks are reached.
		List<MenuCardParam> cards = new List<MenuCardParam> { Card(1, 30, 500, 10), Card(2, 10, 900, 40), Card(3, 20, 700, 40), Card(4, 10, 100, 40) };
		// The assertions read this same list, so they hold only while sorting reorders it in
		// place.
		typeof(CharacterListScene).GetField("menuCardParamList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scene, cards);
		CharacterListSortPopupWindow window = Field<CharacterListSortPopupWindow>(scene, "sortWindow");
		window.initialize((int)SummarySortAlgorithm.OrderType.Descending, (int)CharacterListScene.SortType.GET);

		scene.pushSort();
		window.SelectButton((int)CharacterListScene.SortType.ATTACK);
		window.closeButton();
		Assert.Equal(new ulong[] { 2, 3, 1, 4 }, cards.Select(c => c.instanceId));

		scene.pushSort();
		// Only the order changes; the kind stays ATTACK from the last choice.
		window.SelectOrderButton((int)SummarySortAlgorithm.OrderType.Ascending);
		window.closeButton();
		Assert.Equal(new ulong[] { 4, 1, 3, 2 }, cards.Select(c => c.instanceId));

		// Level ties fall back to the card number in the same order, then the newest copy first.
		scene.pushSort();
		window.SelectButton((int)CharacterListScene.SortType.LV);
		window.SelectOrderButton((int)SummarySortAlgorithm.OrderType.Descending);
		window.closeButton();
		// Among the level 40 ties, card 20 (id 3) comes first, then card 10 with id 4 ahead of id
		// 2. Id 1 at level 10 comes last.
		Assert.Equal(new ulong[] { 3, 4, 2, 1 }, cards.Select(c => c.instanceId));
		scene.pushSort();
		window.SelectOrderButton((int)SummarySortAlgorithm.OrderType.Ascending);
		window.closeButton();
		Assert.Equal(new ulong[] { 1, 4, 2, 3 }, cards.Select(c => c.instanceId));

		Assert.Equal((int)CharacterListScene.SortType.LV, PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_CHARACTER_LIST_TYPE.ToString(), -1));
		Assert.Equal((int)SummarySortAlgorithm.OrderType.Ascending, PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_CHARACTER_LIST_ORDER.ToString(), -1));
		Assert.Empty(EngineHost.Exceptions);
	}
}
