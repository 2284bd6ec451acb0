/*
 * Decides which skills the units of the side held in selfUnit will use and hands them out one at a
 * time. Initialize must run first: it stores the unit, chip and battle managers and builds
 * CheckSkillTable, which maps each base calc type to a checker. CheckUseSkill or
 * CheckUsePreemitiveSkill then refills skillQueue by running every calc of each candidate skill
 * through a checker that tests the skill's target condition in checkEffectCondition against hit
 * points, defeated counts or chip counts. A calc that fails yields an effect with skillId 0 and is
 * dropped, and callers drain the queue with GetUseSkill.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// スキルAIコントローラー
/// </summary>
[AddComponentMenu("Volt/AI/SkillAIControler")]
public class SkillAIControler : MonoBehaviour
{
    /// <summary>スキル基本処理テーブル</summary>
    Dictionary<AppDefine.SkillBaseCalcType, CheckSkillInfo> CheckSkillTable;

    /// <summary>使用スキルキュー</summary>
    Queue<AppDefine.SkillCallInfo> skillQueue = new Queue<AppDefine.SkillCallInfo>();

    /// <summary>自ユニット データ</summary>
    EnemyUnitManager selfUnit;

    /// <summary>敵ユニット データ</summary>
    PlayerUnitManager targetUnit;

    /// <summary>バトルマネージャ データ</summary>
    BattleManager battleManager;

    /// <summary>チップマネージャ データ</summary>
    ChipManager chipManager;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(EnemyUnitManager self, PlayerUnitManager target, ChipManager cManager, BattleManager battleManager)
    {
        // selfUnit is the side this controller chooses skills for and targetUnit the opposing
        // side, matching the isSelf flags of the hit point helpers below.
        selfUnit = self;
        targetUnit = target;
        chipManager = cManager;
        this.battleManager = battleManager;

        // Rebuilt on every call. UNIT_BUFF, UNIT_DEBUFF and ENCHANT share checkEnchantSkill, and
        // CHIP_DESTROY is routed to checkChangeSkill here, while the preemptive path sends it to
        // checkDestroySkill; both of those only test the target condition. Any calc type not
        // listed falls through getSkillInfo to an empty effect.
        CheckSkillTable = new Dictionary<AppDefine.SkillBaseCalcType, CheckSkillInfo>(){
                {AppDefine.SkillBaseCalcType.ATTACK, checkAttackSkill},
                {AppDefine.SkillBaseCalcType.HEAL, checkHealSkill},
                {AppDefine.SkillBaseCalcType.UNIT_BUFF, checkEnchantSkill},
                {AppDefine.SkillBaseCalcType.UNIT_DEBUFF, checkEnchantSkill},
                {AppDefine.SkillBaseCalcType.ENCHANT, checkEnchantSkill},
                {AppDefine.SkillBaseCalcType.CHIP_CHANGE, checkChangeSkill},
                {AppDefine.SkillBaseCalcType.CHIP_DESTROY, checkChangeSkill},
                {AppDefine.SkillBaseCalcType.CHIP_DEBUFF, checkChipDebuffSkill},
                {AppDefine.SkillBaseCalcType.REVIVAL, checkRevivalSkill},
        };
    }

    /// <summary>
    /// スキル使用チェック
    /// </summary>
    public bool CheckUseSkill()
    {

        // Cleared first so entries from an earlier check never carry over; the return value
        // reports whether this check queued anything.
        skillQueue.Clear();

        var unitList = selfUnit.getEnableSkillUnitList();
        var skillInfo = new List<AppDefine.SkillCallInfo>();
        if (unitList.Count > 0)
        {
            //スキルチェック
            foreach (var unit in unitList)
            {
                // skillInfo is reused per unit, so each unit draws only among its own candidates
                // and adds at most one entry to the queue.
                skillInfo.Clear();
                var sklList = unit.CharacterSkillList;
                var weightNum = 0;
                foreach (var skill in sklList)
                {
                    // Limited skills leave both the candidate list and the weight sum; the
                    // fallback further down still takes sklList[0] without looking at this flag.
                    if (skill.IsLimitation)
                    {
                        continue;
                    }

                    //スキルデータ
                    var skillData = skill.SkillData;
                    var calcList = skill.CharacterSkillCalcList;
                    var effectInfo = new List<AppDefine.SkillEffectInfo>();
                    // index counts every calc, including those that produce no effect, so each
                    // effect's calcBaseIndex is its position in the skill's full calc list.
                    var index = 0;
                    foreach (var calc in calcList)
                    {
                        var info = getSkillInfo(index, unit, skillData, calc);
                        // skillId 0 is the empty result from createNullEffect, meaning the
                        // condition failed or the calc type has no checker.
                        if (info.skillId != 0)
                        {
                            effectInfo.Add(info);
                        }
                        index++;
                    }

                    // A skill becomes a candidate when at least one calc passes, and its weight
                    // joins the unit's total.
                    if (effectInfo.Count > 0)
                    {
                        var checkSkill = new AppDefine.SkillCallInfo(skillData.skillId, skillData.weight, unit, effectInfo.ToArray(), false);
                        weightNum += skillData.weight;
                        skillInfo.Add(checkSkill);
                    }
                }

                if (skillInfo.Count > 0)
                {
                    // Weighted draw: the integer Random.Range excludes its upper bound, so rand
                    // runs from 1 to weightNum, and the first skill whose running total reaches
                    // rand is queued.
                    if (weightNum > 0)
                    {
                        //重みによる抽選
                        var rand = UnityEngine.Random.Range(1, weightNum + 1);
                        // Example: weights 30, 0 and 70 give weightNum 100; rand 30 picks the
                        // first skill, while rand 31 passes the second (total still 30) and picks
                        // the third at 100, so a zero-weight skill is never drawn next to weighted
                        // ones.
                        var total = 0;
                        foreach (var callInfo in skillInfo)
                        {
                            total += callInfo.weight;
                            if (total >= rand)
                            {
                                RENTEVANDebug.LogWarning("id : " + callInfo.skillId + ". enable enemy skill");
                                skillQueue.Enqueue(callInfo);
                                break;
                            }
                        }
                    } else {
                        // With a weight sum of zero or less every candidate is equally likely;
                        // Range(0, Count) yields an index from 0 to Count - 1.
                        skillQueue.Enqueue(skillInfo[UnityEngine.Random.Range(0, skillInfo.Count)]);
                    }
                } else {
                    // No skill passed, so the unit falls back to its first listed skill.
                    // createSkillCallInfo still runs each calc through getSkillInfo, so failing
                    // calcs are dropped and the queued entry can hold no effects.
                    if (sklList.Count > 0)
                    {
                        RENTEVANDebug.Log("not call skill run first skill");
                        skillQueue.Enqueue(createSkillCallInfo(unit, sklList[0]));
                    }
                }
            }

        }


        return skillQueue.Count > 0;
    }

    /// <summary>
    /// 先制スキル使用チェック
    /// </summary>
    public bool CheckUsePreemitiveSkill()
    {

        // Cleared so only this check's preemptive skills are queued.
        skillQueue.Clear();

        var unitList = selfUnit.getEnablePreemitiveSkillUnitList();
        if (unitList.Count > 0)
        {
            //スキルチェック
            foreach (var unit in unitList)
            {

                // Each unit carries at most one preemptive skill; when it is null the unit adds
                // nothing.
                var skill = unit.PreemitiveSkill;
                if (skill != null)
                {

                    //スキルデータ
                    var skillData = skill.SkillData;
                    var calcList = skill.CharacterSkillCalcList;

                    var effectInfo = new List<AppDefine.SkillEffectInfo>();
                    var index = 0;
                    foreach (var calc in calcList)
                    {
                        // Dispatches with its own switch instead of CheckSkillTable, so
                        // CHIP_DEBUFF, REVIVAL and any other type land in default, are logged and
                        // add no effect.
                        switch (calc.BaseCalc.baseCalcType)
                        {
                            case AppDefine.SkillBaseCalcType.ATTACK:
                                var eInfo = checkAttackSkill(index, unit, skillData, calc.BaseCalc);
                                if (eInfo.skillId != 0)
                                {
                                    effectInfo.Add(eInfo);
                                }
                                break;
                            case AppDefine.SkillBaseCalcType.HEAL:
                                var hInfo = checkHealSkill(index, unit, skillData, calc.BaseCalc);
                                if (hInfo.skillId != 0)
                                {
                                    effectInfo.Add(hInfo);
                                }
                                break;

                            case AppDefine.SkillBaseCalcType.ENCHANT:
                            case AppDefine.SkillBaseCalcType.UNIT_BUFF:
                            case AppDefine.SkillBaseCalcType.UNIT_DEBUFF:
                                var enInfo = checkEnchantSkill(index, unit, skillData, calc.BaseCalc);
                                if (enInfo.skillId != 0)
                                {
                                    effectInfo.Add(enInfo);
                                }
                                break;

                            case AppDefine.SkillBaseCalcType.CHIP_CHANGE:
                                var cInfo = checkChangeSkill(index, unit, skillData, calc.BaseCalc);
                                if (cInfo.skillId != 0)
                                {
                                    effectInfo.Add(cInfo);
                                }
                                break;

                            case AppDefine.SkillBaseCalcType.CHIP_DESTROY:
                                var dInfo = checkDestroySkill(index, unit, skillData, calc.BaseCalc);
                                if (dInfo.skillId != 0)
                                {
                                    effectInfo.Add(dInfo);
                                }
                                break;

                            default:
                                RENTEVANDebug.LogWarning("baseCalcType 255 is not set :" + calc.BaseCalc.baseCalcType);
                                break;
                        }

                        // Advances for skipped calcs as well, keeping calcBaseIndex aligned with
                        // the full calc list.
                        index++;
                    }

                    if (effectInfo.Count > 0)
                    {

                        // No draw happens here: every unit whose preemptive skill has a passing
                        // calc is queued, in unit list order, with a fixed weight of 100 and the
                        // last flag true, where CheckUseSkill passes false.
                        var checkSkill = new AppDefine.SkillCallInfo(skillData.skillId, 100, unit, effectInfo.ToArray(), true);
                        skillQueue.Enqueue(checkSkill);
                    }
                }
            }
        }

        return skillQueue.Count > 0;
    }

    /// <summary>
    /// [アタック]のチェック
    /// </summary>
    AppDefine.SkillEffectInfo checkAttackSkill(int calcBaseIndex, BattleUnit unit, CharacterSkillData skillData, CharacterBaseCalc calcBase)
    {
        // retInfo is not filled in this method, so the effect returned below carries an empty
        // target array.
        var retInfo = new List<BattleUnit>();

        //効果条件チェック
        var isCheck = checkEffectCondition(unit, skillData, calcBase);
        // A failed condition returns the empty effect (skillId 0), which every caller drops.
        if (isCheck == false)
        {
            return createNullEffect();
        }

        //効果対象の判定
        switch (calcBase.rangeType)
        {
            case 1:
                //単体
                break;

            case 2:
                //全体
                break;

            case 3:
                //体力値順
                break;
        }

        // Records the skill id, the calc's index and the acting unit.
        var effectInfo = new AppDefine.SkillEffectInfo(skillData.skillId, calcBaseIndex, unit, retInfo.ToArray());
        return effectInfo;

    }

    /// <summary>
    /// [ヒール]のチェック
    /// </summary>
    AppDefine.SkillEffectInfo checkHealSkill(int calcBaseIndex, BattleUnit unit, CharacterSkillData skillData, CharacterBaseCalc calcBase)
    {
        // Same flow as checkAttackSkill: a passing condition yields an effect with an empty target
        // array.
        var retInfo = new List<BattleUnit>();

        //効果条件チェック
        var isCheck = checkEffectCondition(unit, skillData, calcBase);
        if (isCheck == false)
        {
            return createNullEffect();
        }

        //効果対象の判定
        switch (calcBase.rangeType)
        {

            case 1:
                //単体
                break;

            case 2:
                //全体
                break;

            case 3:
                //体力値順
                break;
        }

        var effectInfo = new AppDefine.SkillEffectInfo(skillData.skillId, calcBaseIndex, unit, retInfo.ToArray());
        return effectInfo;

    }


    /// <summary>
    /// [エンチャント,バフ,デバフ]のチェック
    /// </summary>
    AppDefine.SkillEffectInfo checkEnchantSkill(int calcBaseIndex, BattleUnit unit, CharacterSkillData skillData, CharacterBaseCalc calcBase)
    {
        // Serves ENCHANT, UNIT_BUFF and UNIT_DEBUFF; passes exactly when the skill's target
        // condition does.
        var retInfo = new List<BattleUnit>();

        //効果条件チェック
        var isCheck = checkEffectCondition(unit, skillData, calcBase);
        if (isCheck == false)
        {
            return createNullEffect();
        }

        var effectInfo = new AppDefine.SkillEffectInfo(skillData.skillId, calcBaseIndex, unit, retInfo.ToArray());
        return effectInfo;
    }

    /// <summary>
    /// [チェンジ]のチェック
    /// </summary>
    AppDefine.SkillEffectInfo checkChangeSkill(int calcBaseIndex, BattleUnit unit, CharacterSkillData skillData, CharacterBaseCalc calcBase)
    {
        // Serves CHIP_CHANGE and, through CheckSkillTable, CHIP_DESTROY; passes exactly when the
        // target condition does.
        var retInfo = new List<BattleUnit>();

        //効果条件チェック
        var isCheck = checkEffectCondition(unit, skillData, calcBase);
        if (isCheck == false)
        {
            return createNullEffect();
        }

        var effectInfo = new AppDefine.SkillEffectInfo(skillData.skillId, calcBaseIndex, unit, retInfo.ToArray());
        return effectInfo;
    }

    /// <summary>
    /// [デストロイ]のチェック
    /// </summary>
    AppDefine.SkillEffectInfo checkDestroySkill(int calcBaseIndex, BattleUnit unit, CharacterSkillData skillData, CharacterBaseCalc calcBase)
    {
        // Reached only from the preemptive switch; passes exactly when the target condition does.
        var retInfo = new List<BattleUnit>();

        //効果条件チェック
        var isCheck = checkEffectCondition(unit, skillData, calcBase);
        if (isCheck == false)
        {
            return createNullEffect();
        }

        var effectInfo = new AppDefine.SkillEffectInfo(skillData.skillId, calcBaseIndex, unit, retInfo.ToArray());
        return effectInfo;
    }

    /// <summary>
    /// [チップデバフ]のチェック
    /// </summary>
    AppDefine.SkillEffectInfo checkChipDebuffSkill(int calcBaseIndex, BattleUnit unit, CharacterSkillData skillData, CharacterBaseCalc calcBase)
    {

        // The chip attribute to look for is BLACK when offset type 3 is 0; for any other offset
        // type the value in offset value 3 is cast to ChipAttribute.
        var chipAttribute = (AppDefine.ChipAttribute)(calcBase.baseCalcOffsetType3 == 0 ? (int)AppDefine.ChipAttribute.BLACK : calcBase.baseCalcOffsetValue3);
        // The chip search runs before the condition, and both must succeed; either failing gives
        // the empty effect.
        if (chipManager.findSkillChip(chipAttribute))
        {
            {
                //効果条件チェック
                var isCheck = checkEffectCondition(unit, skillData, calcBase);
                if (isCheck)
                {
                    var retInfo = new List<BattleUnit>();
                    var effectInfo = new AppDefine.SkillEffectInfo(skillData.skillId, calcBaseIndex, unit, retInfo.ToArray());
                    return effectInfo;
                }

            }
        }
        return createNullEffect();

    }


    /// <summary>
    /// [リバイバル]のチェック
    /// </summary>
    AppDefine.SkillEffectInfo checkRevivalSkill(int calcBaseIndex, BattleUnit unit, CharacterSkillData skillData, CharacterBaseCalc calcBase)
    {
        //効果条件チェック
        {
            var isCheck = checkEffectCondition(unit, skillData, calcBase);
            if (isCheck)
            {
                // Targets are the dead units of selfUnit. With none, the effect is empty even when
                // the condition passes, so revival is only offered when there is someone to
                // revive.
                var retInfo = selfUnit.getDeadUnitList();
                if (retInfo.Count > 0)
                {

                    var effectInfo = new AppDefine.SkillEffectInfo(skillData.skillId, calcBaseIndex, unit, retInfo.ToArray());
                    return effectInfo;
                }
            }
        }
        return createNullEffect();

    }

    // -------------------------------------------------------

    /// <summary>
    /// 効果条件チェック
    /// </summary>
    bool checkEffectCondition(BattleUnit unit, CharacterSkillData skillData, CharacterBaseCalc calcBase)
    {
        // Only used by types 20, 21, 40 and 41, where any non-empty list passes.
        var retInfo = new List<BattleUnit>();
        var checkf = false;
        // Type and value both come from skillData and calcBase is not read, so every calc of one
        // skill gets the same answer for the same battle state.
        switch (skillData.targetConditionType)
        {

            // Type 0 has no condition and always passes.
            case 0:
                //none
                checkf = true;
                break;

            // Types 10 and 11 compare the acting unit's HP with targetConditionValue percent of
            // its own max, inclusive both ways: max 1000 and value 30 give a threshold of 300, and
            // HP exactly 300 passes both.
            case 10:
                //自ターゲットHPのN%以上
                if (checkUnitHitpoint(unit, skillData.targetConditionValue))
                {
                    checkf = true;
                }
                break;
            case 11:
                //自ターゲットHPのN%以下
                if (checkUnitHitpoint(unit, skillData.targetConditionValue, false))
                {
                    checkf = true;
                }
                break;
            // Types 20 and 21 pass when at least one living unit of selfUnit meets the percent
            // threshold; the number of such units is not bounded further.
            case 20:
                //自ターゲットHPのN%以上の味方キャラがN人以上N人未満
                retInfo = getUnitByHitpoint(skillData.targetConditionValue);
                if (retInfo.Count > 0)
                {
                    checkf = true;
                }
                break;
            case 21:
                //自ターゲットHPのN%以下の味方キャラがN人以上N人未満
                retInfo = getUnitByHitpoint(skillData.targetConditionValue, true, false);
                if (retInfo.Count > 0)
                {
                    checkf = true;
                }
                break;
            // Types 30 and 31 compare the combined HP of the living units of selfUnit with a
            // percentage of their combined max; see checkHitpointSUM.
            case 30:
                //味方キャラHPの合計値がN%以上でN人以上N人未満
                if (checkHitpointSUM(skillData.targetConditionValue))
                {
                    checkf = true;
                }
                break;
            case 31:
                //味方キャラHPの合計値がN%以下でN人以上N人未満
                if (checkHitpointSUM(skillData.targetConditionValue,true,false))
                {
                    checkf = true;
                }
                break;

            // Types 40, 41, 50 and 51 repeat 20, 21, 30 and 31 against targetUnit instead of
            // selfUnit.
            case 40:
                //敵キャラのN%以上の敵キャラがN人以上N人未満
                retInfo = getUnitByHitpoint(skillData.targetConditionValue, false);
                if (retInfo.Count > 0)
                {
                    checkf = true;
                }
                break;

            case 41:
                //敵キャラのN%以下の敵キャラがN人以上N人未満
                retInfo = getUnitByHitpoint(skillData.targetConditionValue, false, false);
                if (retInfo.Count > 0)
                {
                    checkf = true;
                }
                break;

            case 50:
                //敵キャラHPの合計値がN%以上でN人以上N人未満
                if (checkHitpointSUM(skillData.targetConditionValue, false))
                {
                    checkf = true;
                }
                break;
            case 51:
                //敵キャラHPの合計値がN%以下でN人以上N人未満
                if (checkHitpointSUM(skillData.targetConditionValue, false,false))
                {
                    checkf = true;
                }
                break;

            // Types 60 to 71 count units at 0 HP or below, 60/61 on selfUnit and 70/71 on
            // targetUnit; with value 2 and three units down, 60 passes and 61 fails.
            case 60:
                //味方キャラが倒された数がN人以上
                if (checkDiedSUM(skillData.targetConditionValue))
                {
                    checkf = true;
                }
                break;

            case 61:
                //味方キャラが倒された数がN人以下
                if (checkDiedSUM(skillData.targetConditionValue,true,false))
                {
                    checkf = true;
                }
                break;

            case 70:
                //敵キャラが倒された数がN人以上
                if (checkDiedSUM(skillData.targetConditionValue, false))
                {
                    checkf = true;
                }
                break;

            case 71:
                //敵キャラが倒された数がN人以下
                if (checkDiedSUM(skillData.targetConditionValue,false , false))
                {
                    checkf = true;
                }
                break;

            // Types 80 and 81 never set checkf, so skills with these condition types never pass.
            case 80:
                //自ターゲットHPの状態異常がつく特性がついてる

                break;
            case 81:
                //相手ターゲットHPの状態異常がつく特性がついている

                break;
            // Types 90/91 use getEffectChipCount(false) and 100/101 use getEffectChipCount(true),
            // each compared inclusively with targetConditionValue.
            case 90:
                //ドロップ-赤チップを含む数がN以上	
                if (chipManager.getEffectChipCount(false) >= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 91:
                //ドロップ-赤チップを含む数がN以下	
                if (chipManager.getEffectChipCount(false) <= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 100:
                //入手-赤チップを含む数がN個以上
                if (chipManager.getEffectChipCount(true) >= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 101:
                //入手-赤チップを含む数がN個以下
                if (chipManager.getEffectChipCount(true) <= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            // Types 1000 to 1051: the tens digit picks the attribute (0 red, 1 green, 2 blue, 3
            // yellow, 4 purple, 5 black) and a ones digit of 0 means at least, 1 at most, both
            // inclusive.
            case 1000:
                //存在-赤チップを含む数がN個以上
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.RED) >= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 1001:
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.RED) <= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 1010:
                //存在-緑チップを含む数がN個以上
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.GREEN) >= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 1011:
                //存在-緑チップを含む数がN個以下
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.GREEN) <= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 1020:
                //存在-青チップを含む数がN個以上
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.BLUE) >= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 1021:
                //存在-青チップを含む数がN個以下
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.BLUE) <= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 1030:
                //存在-黄チップを含む数がN個以上
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.YELLOW) >= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 1031:
                //存在-黄チップを含む数がN以下
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.YELLOW) <= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 1040:
                //存在-紫チップを含む数がN以上
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.PURPLE) >= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 1041:
                //存在-紫チップを含む数がN以下
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.PURPLE) <= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 1050:
                //存在-黒チップを含む数がN以上
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.BLACK) >= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;
            case 1051:
                //存在-黒チップを含む数がN以下
                if (chipManager.getChipCountByAttribute(AppDefine.ChipAttribute.BLACK) <= skillData.targetConditionValue)
                {
                    checkf = true;
                }
                break;

            // Unknown types are logged as errors and fail.
            default:
                RENTEVANDebug.LogError("SKILL_EFFECT_COND is undefind : " + skillData.targetConditionType);
                break;
        }
        return checkf;
    }

    //デフォルトの計算結果
    AppDefine.SkillEffectInfo createNullEffect()
    {
        // skillId 0 is the marker every caller tests to discard a result; the unit and target
        // array are null.
        var ret = new AppDefine.SkillEffectInfo(0, 0, null, null);
        return ret;
    }

    /// <summary>
    /// バトルユニットのレンジを取得する
    /// </summary>
    List<BattleUnit> getUnitByHitpoint(int effValue, bool isSelf = true, bool isHigh = true)
    {
        // Scans indices from 0 until getUnitByIndex returns null, so no unit after the first empty
        // index is visited.
        var unitIndex = 0;
        // The cast to IBattleUnitManager gives both branches of the conditional one type, letting
        // the same loop walk either side.
        var unitManager = isSelf ? selfUnit : (IBattleUnitManager)targetUnit;

        BattleUnit unit;
        var ret = new List<BattleUnit>();
        do
        {
            unit = unitManager.getUnitByIndex(unitIndex);
            if (unit != null)
            {
                // Units at 0 HP or below are skipped, so only living units can match.
                if (unit.Hitpoint > 0)
                {
                    if (checkUnitHitpoint(unit, effValue, isHigh))
                    {
                        ret.Add(unit);
                    }
                }
            }
            unitIndex++;
        } while (unit != null);

        return ret;
    }

    /// <summary>
    /// 味方キャラHPの合計値がN%以上or以下
    /// </summary>
    bool checkHitpointSUM(int effValue, bool isSelf = true, bool isHigh = true)
    {

        var hpMax = 0;
        var hpSum = 0;
        var unitIndex = 0;
        var unitManager = isSelf ? selfUnit : (IBattleUnitManager)targetUnit;
        BattleUnit unit;
        do
        {
            unit = unitManager.getUnitByIndex(unitIndex);
            if (unit != null)
            {
                if (unit.Hitpoint > 0)
                {
                    // Only living units add to both sums, so a defeated unit's max HP does not
                    // lower the ratio.
                    hpSum += unit.Hitpoint;
                    hpMax += unit.HitpointMax;
                }
            }
            unitIndex++;
        } while (unit != null);

        // Example: living units at 400/1000 and 300/500 give hpSum 700 and hpMax 1500; value 50
        // makes the threshold 750, so "at least" fails and "at most" passes. With every unit
        // defeated both sums are 0 and either direction passes.
        var percent = (int)(hpMax * (effValue / 100f));
        return isHigh ? hpSum >= percent : hpSum <= percent;
    }

    /// <summary>
    /// 味方キャラが倒された数がN人以上or以下
    /// </summary>
    bool checkDiedSUM(int effValue, bool isSelf = true, bool isHigh = true)
    {

        var num = 0;
        var unitIndex = 0;
        var unitManager = isSelf ? selfUnit : (IBattleUnitManager)targetUnit;
        BattleUnit unit;
        do
        {
            unit = unitManager.getUnitByIndex(unitIndex);
            if (unit != null)
            {
                // A unit at 0 HP or below counts as defeated.
                if (unit.Hitpoint <= 0)
                {
                    num++;
                }
            }
            unitIndex++;
        } while (unit != null);

        return isHigh ? num >= effValue : num <= effValue;
    }

    /// <summary>
    /// バトルユニットリストを取得する
    /// </summary>
    List<BattleUnit> getBattleUnitListAll(bool isSelf)
    {
        // Same walk as getUnitByHitpoint without the threshold, returning every living unit on the
        // chosen side.
        var unitIndex = 0;
        var unitManager = isSelf ? selfUnit : (IBattleUnitManager)targetUnit;

        BattleUnit unit;
        var ret = new List<BattleUnit>();
        do
        {
            unit = unitManager.getUnitByIndex(unitIndex);
            if (unit != null)
            {
                if (unit.Hitpoint > 0)
                {
                    ret.Add(unit);
                }
            }
            unitIndex++;
        } while (unit != null);

        return ret;
    }

    /// <summary>
    /// HP値の比較
    /// </summary>
    bool checkUnitHitpoint(BattleUnit unit, int val, bool isHigh = true)
    {
        // The threshold is truncated toward zero: max 999 and val 10 give 99.9, so 99, and HP
        // exactly 99 passes in both directions.
        var percent = (int)(unit.HitpointMax * ((float)val / 100f));
        return isHigh ? unit.Hitpoint >= percent : unit.Hitpoint <= percent;
    }

    /// <summary>
    /// スキルを取得する
    /// </summary>
    public AppDefine.SkillCallInfo GetUseSkill()
    {
        // Entries come out first in, first out; once the queue is empty the result has skillId 0
        // with a null unit and null effects.
        if (skillQueue.Count > 0)
        {
            return skillQueue.Dequeue();
        }
        return new AppDefine.SkillCallInfo(0, 0, null, null, false);
    }
    /// <summary>
    /// Shared signature of the checkers, so CheckSkillTable can store them.
    /// </summary>
    delegate AppDefine.SkillEffectInfo CheckSkillInfo(int calcBaseIndex, BattleUnit unit, CharacterSkillData skillData, CharacterBaseCalc calcBase);

    /// <summary>
    /// Looks up the checker by the calc's base type and passes it the inner BaseCalc;
    /// CheckSkillTable exists only after Initialize, and an unmapped type gives the empty effect.
    /// </summary>
    public AppDefine.SkillEffectInfo getSkillInfo(int calcBaseIndex, BattleUnit unit,CharacterSkillData skillData,CharacterSkillCalcBase calcBase){
        if (CheckSkillTable.ContainsKey(calcBase.BaseCalc.baseCalcType))
        {
            return CheckSkillTable[calcBase.BaseCalc.baseCalcType](calcBaseIndex, unit, skillData, calcBase.BaseCalc);
        }
        return createNullEffect();
    }

    /// <summary>
    /// スキル情報から条件を無視して作成する
    /// </summary>
    AppDefine.SkillCallInfo createSkillCallInfo(BattleUnit unit,CharacterSkill skillData)
    {
        // Each calc still goes through getSkillInfo, so target conditions are still tested and
        // failing calcs dropped; the call info is built with the skill's own weight even when no
        // effect remains.
        var effectInfo = new List<AppDefine.SkillEffectInfo>();
        var index = 0;
        foreach (var calc in skillData.CharacterSkillCalcList)
        {
            var info = getSkillInfo(index, unit, skillData.SkillData, calc);
            if (info.skillId != 0)
            {
                effectInfo.Add(info);
            }
            index++;
        }

        return new AppDefine.SkillCallInfo(skillData.SkillData.skillId, skillData.SkillData.weight, unit, effectInfo.ToArray(), false);
    }
}
