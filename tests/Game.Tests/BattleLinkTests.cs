using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static GameRun;

// A player turn of the battle: chips placed as the tutorial battle places them, one swap, the links
// the board finds, the attack that the links give and the damage it does to the enemy.
public class BattleLinkTests : IDisposable
{
	static readonly string GameLevels = AppContext.BaseDirectory + "Levels.txt";

	public void Dispose()
	{
		EngineHost.LevelsFile = GameLevels;
	}

	// 0 red, 1 yellow, 2 green, 3 blue, 4 purple (the order of the appearing chips).
	static readonly AppDefine.ChipAttribute[] Attributes = { AppDefine.ChipAttribute.RED, AppDefine.ChipAttribute.YELLOW, AppDefine.ChipAttribute.GREEN, AppDefine.ChipAttribute.BLUE, AppDefine.ChipAttribute.PURPLE };

	class Battle
	{
		public ChipManager chips;
		public PlayerUnitManager players;
		public BattleUnit player, enemy;
		public List<AppDefine.PuzzleAction> actions = new List<AppDefine.PuzzleAction>();
	}

	// The battle wired as tutorialInitialize wires it, one red player unit (attack 100) and one green
	// enemy (HP 1000), the board from createChipMap (rows from the top, y = 5, down), the turn begun.
	static Battle Begin(int[] board)
	{
		string dir = Path.Combine(Path.GetTempPath(), "battle-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineHost.DataPath = dir;
		// The battle manager alone as the root of a level (in the Stage level, BattleScene would load a battle of its own),
		// with the Stage level's effect manager.
		EngineHost.LevelsFile = Path.Combine(dir, "Levels.txt");
		File.WriteAllText(EngineHost.LevelsFile, File.ReadAllText(GameLevels).Replace("child Stage ", "child BattleLinkTest ") + "\nBattleLinkTest BattleManager\n");
		EngineHost.Boot("BattleLinkTest");
		BattleManager manager = (BattleManager)UnityEngine.Object.FindObjectOfType(typeof(BattleManager));
		manager.tutorialInitialize();
		PlayerUnitManager players = Field<PlayerUnitManager>(manager, "playerManager");
		EnemyUnitManager enemies = Field<EnemyUnitManager>(manager, "enemyManager");
		Battle battle = new Battle { chips = Field<ChipManager>(manager, "chipManager"), players = players };
		players.StartCoroutine(players.createBattleUnit(new CardData { cardName = "P", hitpoint = 500, hitpointMax = 500, attackpoint = 100, attributeId = AppDefine.ChipAttribute.RED, slotNo = 0 }));
		enemies.StartCoroutine(enemies.createBattleUnit(battle.chips, new CardData { cardName = "E", hitpoint = 1000, hitpointMax = 1000, attackpoint = 50, attributeId = AppDefine.ChipAttribute.GREEN }, Vector3.zero));
		Assert.True(EngineHost.RunUntil(() => players.UnitCount == 1 && enemies.UnitCount == 1, 60), string.Join("\n", EngineHost.Exceptions));
		players.initializeForHitPointAggregate();
		battle.player = players.getUnitByIndex(0);
		battle.enemy = enemies.getUnitByIndex(0);

		battle.chips.SetChipDataList(Attributes.Select((a, i) => new ChipData { id = i + 1, attribute = a, deleteEffectName = "chip_delete" }).ToArray());
		// Refills are never red, so only the swap's links feed the red unit.
		for (int i = 0; i < Attributes.Length; i++) battle.chips.AddAppearChip(new ChipManager.AppearChip { manageId = i + 1, weight = i == 0 ? 0 : 1 });
		battle.chips.Initialize(battle.chips.createChipMap(board));
		// Records each action on its way to the player's addAction.
		battle.chips.setOnAddAction((action, positions) => { battle.actions.Add(action); players.addAction(action, positions); });
		EngineHost.Exceptions.Clear();
		battle.chips.BeginTurn();
		Assert.True(EngineHost.RunUntil(() => battle.chips.CurrentState == ChipManager.State.STATE_USER, 30));
		return battle;
	}

	static string Cells(OneLink link)
	{
		return string.Join(" ", link.chips.Select(c => c.FieldX + "," + c.FieldY + ":" + c.Attribute));
	}

	// The actions the chip manager sends once the swapped chips have moved and the links are removed.
	static string Actions(Battle battle)
	{
		Assert.True(EngineHost.RunUntil(() => battle.actions.Count > 0, 60), string.Join("\n", EngineHost.Exceptions));
		return string.Join(" ", battle.actions.Select(a => a.attribute + "x" + a.num + "@" + a.combination));
	}

	// The player's attack (as when the board settles): the enemy's hit points after it.
	static int Strike(Battle battle)
	{
		battle.players.changePhaseWaitAttack();
		Assert.True(EngineHost.RunUntil(() => battle.enemy.Hitpoint < 1000, 120), string.Join("\n", EngineHost.Exceptions));
		Assert.Empty(EngineHost.Exceptions);
		return battle.enemy.Hitpoint;
	}

	[Fact]
	public void FourRedsInARowClearTheWholeRowAndTheRedChainOfFiveHitsHarder()
	{
		Battle battle = Begin(new[] {
			0, 1, 2, 3, 4, 0, 1,
			3, 4, 0, 1, 2, 3, 4,
			1, 2, 3, 4, 0, 1, 2,
			4, 0, 1, 2, 3, 4, 0,
			2, 3, 0, 0, 1, 2, 3,
			0, 0, 2, 0, 4, 0, 1,
		});
		// The red chip at (2,1) moves down: four reds along the bottom row.
		ChipObject red = battle.chips.ChipMap[2, 1];
		battle.chips.ExchangeChip(2, 1, 2, 0);
		Assert.Equal(ChipManager.State.STATE_EXCHANGE, battle.chips.NextState);
		Assert.Same(red, battle.chips.ChipMap[2, 0]);

		// Four in a row: the run is overridden (level 5) by a line clear of its row (level 10).
		List<OneLink> horizontal = Field<List<OneLink>>(battle.chips, "workColumnLinkList");
		Assert.Empty(Field<List<OneLink>>(battle.chips, "workRowLinkList"));
		Assert.Equal(2, horizontal.Count);
		Assert.Equal("0,0:RED 1,0:RED 2,0:RED 3,0:RED", Cells(horizontal[0]));
		Assert.Equal(5, horizontal[0].LinkLevel);
		Assert.Equal("0,0:RED 1,0:RED 2,0:RED 3,0:RED 4,0:PURPLE 5,0:RED 6,0:YELLOW", Cells(horizontal[1]));
		Assert.Equal(10, horizontal[1].LinkLevel);

		// The cleared row gives one action per attribute in one combo; the five reds are a chain of
		// five: 100 * (1 + 0.25 * 2) = 150, and x2 on green: 300.
		Assert.Equal("REDx5@1 PURPLEx1@1 YELLOWx1@1", Actions(battle));
		Assert.Equal(150, battle.player.TotalAttack);
		Assert.Equal(700, Strike(battle));
	}
}
