/*
 * The Create methods turn a base name, plus an attribute number or a side suffix, into a prefab
 * name and hand it to Create. Create checks for EffectManager and the prefab, registers the name
 * with AddEffect, then builds the effect with or without a receiver and returns it by id. The
 * skill attack and charge effects then tween the returned effect from one point to another.
 * WaitEffectAnimationFinish lets a coroutine poll the same manager until that effect's animation
 * ends.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Makes the battle's effects through EffectManager, by prefab name under "Effect/Prefabs/".
/// When a prefab is missing (the art is not in the repository) no effect is shown, and the
/// receiver is told at once that the effect has finished, so the battle goes on.
/// </summary>
public static class EffectUtility
{
	/// <summary>
	/// Chooses the "_player" or "_enemy" suffix in CreateAttackEffect, as Side does for a bool.
	/// </summary>
	public enum Type
	{
		PLAYER,
		ENEMY,
	}

	private const string PREFAB_PATH = "Effect/Prefabs/";

	/// <summary>
	/// position is a Vector2, so every Vector3 caller loses its z here; world is passed straight to
	/// EffectManager, and the local-position helpers pass false.
	/// </summary>
	private static EffectObject Create(string name, Vector2 position, GameObject receiver, string methodName, bool world)
	{
		EffectManager manager = SingletonMonoBehaviour<EffectManager>.Instance;
		// Only the null test of Resources.Load is used, as the missing-prefab check; the loaded
		// object is not kept.
		if (manager == null || Resources.Load(PREFAB_PATH + name) == null)
		{
			// methodName is sent only when both a receiver and a non-empty name are given, so a
			// caller waiting on that message is not left hanging.
			if (receiver != null && !string.IsNullOrEmpty(methodName)) receiver.SendMessage(methodName);
			return null;
		}
		manager.AddEffect(name);
		// With no receiver the receiver-less overload is used and methodName is ignored, e.g.
		// CreateEffect("chip_sa", position, null, null, true) only places the effect.
		int id = (receiver != null)
			? manager.CreateEffect(name, position, receiver, methodName, world)
			: manager.CreateEffect(name, position, world);
		return manager.GetEffectObject(id);
	}

	/// <summary>
	/// For example, "recovery" + Side(true) gives "recovery_player".
	/// </summary>
	private static string Side(bool isPlayer)
	{
		return isPlayer ? "_player" : "_enemy";
	}

	public static EffectObject CreateEffect(string name, Vector3 position)
	{
		return Create(name, position, null, null, true);
	}

	public static EffectObject CreateEffect(string name, Vector3 position, bool world)
	{
		return Create(name, position, null, null, world);
	}

	public static EffectObject CreateEffect(string name, Vector2 position, bool world)
	{
		return Create(name, position, null, null, world);
	}

	/// <summary>Ends when the effect has ended (a missing effect has).</summary>
	public static IEnumerator WaitEffectAnimationFinish(EffectObject effect)
	{
		// A null effect, as Create returns for a missing prefab, ends the wait at once; so does a
		// missing manager.
		if (effect == null) yield break;
		EffectManager manager = SingletonMonoBehaviour<EffectManager>.Instance;
		int id = effect.GetEffectId();
		while (manager != null && !manager.CheckAnimationEnd(id))
		{
			yield return null;
		}
	}

	public static void CreateAttackEffect(int attribute, Type type, Vector3 position)
	{
		// For example, attribute 3 with Type.ENEMY gives "attack_3_enemy".
		Create("attack_" + attribute + (type == Type.PLAYER ? "_player" : "_enemy"), position, null, null, true);
	}

	public static void CreateSkillAttackEffect(int attribute, Vector3 from, Vector3 to)
	{
		EffectObject effect = Create("skill_attack_" + attribute, from, null, null, true);
		// The tween is set only when an effect was made, so the manager's Instance below is known
		// to exist.
		if (effect != null)
		{
			// Moves the effect from from to to over 0.5 seconds with no delay, at an even rate.
			SingletonMonoBehaviour<EffectManager>.Instance.SetMoveTween(effect.GetEffectId(), from, to, 0.5f, 0f, iTween.EaseType.linear, true);
		}
	}

	public static void CreateChargeEffect(AppDefine.ChipAttribute attribute, Vector3 from, Vector3 to, GameObject receiver, string methodName)
	{
		EffectObject effect = Create("charge_" + (int)attribute, from, receiver, methodName, true);
		if (effect != null)
		{
			SingletonMonoBehaviour<EffectManager>.Instance.SetMoveTween(effect.GetEffectId(), from, to, 0.5f, 0f, iTween.EaseType.linear, true);
		}
	}

	public static void CreateAttackBuffSkillEffect(Vector3 position, bool isPlayer)
	{
		Create("skill_buff_attack" + Side(isPlayer), position, null, null, true);
	}

	public static void CreateDamageCutSkillEffect(Vector3 position, bool isPlayer)
	{
		Create("skill_buff_damagecut" + Side(isPlayer), position, null, null, true);
	}

	public static void CreateRecoveryBuffSkillEffect(Vector3 position, bool isPlayer)
	{
		Create("skill_buff_recovery" + Side(isPlayer), position, null, null, true);
	}

	public static void CreateAutoRecoveryBuffSkillEffect(Vector3 position)
	{
		Create("skill_buff_autorecovery", position, null, null, true);
	}

	public static void CreateDebuffSkillEffect(AppDefine.ENCHANT_DEBUFF_TYPE type, Vector3 position)
	{
		// The enum is cast to its number, so each debuff type needs its own numbered prefab.
		Create("skill_debuff_" + (int)type, position, null, null, true);
	}

	public static void CreateRecoveryEffect(Vector2 position, bool isPlayer)
	{
		Create("recovery" + Side(isPlayer), position, null, null, true);
	}

	public static void CreateRecoveryEffectLocal(Vector2 position)
	{
		Create("recovery_player", position, null, null, false);
	}

	public static void CreateRecoveryChipEffect(Vector3 localPosition)
	{
		Create("chip_recovery", localPosition, null, null, false);
	}

	public static void CreateDamageChipEffect(Vector3 localPosition)
	{
		Create("chip_damage", localPosition, null, null, false);
	}

	public static void CreateCountDamageChipEffect(Vector3 localPosition)
	{
		Create("chip_countdamage", localPosition, null, null, false);
	}

	/// <summary>A chip turns from one attribute into another; receiver gets methodName at the end.</summary>
	public static void CreateChangeEffect(AppDefine.ChipAttribute from, AppDefine.ChipAttribute to, Vector3 position, GameObject fromChip, GameObject toChip, GameObject receiver, string methodName)
	{
		// For example, attributes 1 and 2 give "chip_change_1_2", one prefab for each ordered
		// pair.
		Create("chip_change_" + (int)from + "_" + (int)to, position, receiver, methodName, true);
	}

	public static void CreateSAChipChangeEffect(Vector3 position, GameObject fromChip, GameObject toChip, GameObject receiver, string methodName)
	{
		Create("chip_change_sa", position, receiver, methodName, true);
	}

	public static void CreateDestoryEffect(Vector3 position, GameObject fromChip, GameObject toChip, GameObject receiver, string methodName)
	{
		Create("chip_destroy", position, receiver, methodName, true);
	}

	public static void CreateSAChipEffect(Vector3 position)
	{
		Create("chip_sa", position, null, null, true);
	}

	public static void CreateMoveMissEffect(Vector3 position)
	{
		Create("chip_movemiss", position, null, null, true);
	}

	public static void CreateLineDeleteEffect_Row(float x)
	{
		// The row effect keeps x and sits at y 0 in local coordinates.
		Create("line_delete_row", new Vector2(x, 0f), null, null, false);
	}

	public static void CreateLineDeleteEffect_Column(float y)
	{
		// The column effect keeps y and sits at x 0 in local coordinates.
		Create("line_delete_column", new Vector2(0f, y), null, null, false);
	}

	public static void CreateUnitPowerUpEffect(Vector3 position)
	{
		Create("unit_powerup", position, null, null, true);
	}

	public static void CreateUnitPowerUpEffect2(Vector3 position)
	{
		Create("unit_powerup2", position, null, null, true);
	}
}
