/*
 * Holds one battle card's stats and drop values as a Unity component, and owns the skill objects
 * built for it. The Create and create methods spawn child GameObjects that carry CharacterSkill or
 * LeaderSkillParam components and keep references to them. The display properties, the point check
 * and the Use methods then read those references, with element 0 of the character skill list
 * acting as the equipped skill. Using a skill starts that skill's coroutine on this component and
 * subtracts its cost from skillpoint, clamped at zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CardParam : MonoBehaviour
{
	public enum CARD_JOB
	{
		NORMAL,
		LEADER,
		HELPER
	}
	[SerializeField] string cardName;
	[SerializeField] int level;
	[SerializeField] int hitpoint;
	[SerializeField] int hitpointMax;
	[SerializeField] int skillpoint;
	[SerializeField] int skillpointMax;
	[SerializeField] int attackpoint;
	[SerializeField] int recoverpoint;
	[SerializeField] AppDefine.ChipAttribute attributeId;
	[SerializeField] AppDefine.CardCategory cardCategory;
	[SerializeField] CardParam.CARD_JOB cardJob;
	[SerializeField] int leaderSkillId;
	[SerializeField] int dropExp;
	[SerializeField] int dropCardExp;
	[SerializeField] int dropMoney;
	[SerializeField] int dropEventPoint;
	[SerializeField] int dropRarity;
	[SerializeField] string dropSpriteName;
	[SerializeField] string dropCategory;
	[SerializeField] WordData[] failureWordData;
	[SerializeField] string resource_voice;
	[SerializeField] string powerupSpriteName;
	[SerializeField] int powerupTriggerValue;
	//　カットイン(味方の味方状態の時)
	Texture cutInTexture;
	//　カットイン(失敗状態の時)
	Texture failureCutInTexture;

	/// <summary>
	/// Filled by CreateCharacterSkillObject in call order. The equip-skill properties,
	/// enableCharacterSkill and UseCharacterSkill read only element 0, while
	/// UseCharacterSkillBySkillId searches the whole list.
	/// </summary>
	List<CharacterSkill> characterSkillList = new List<CharacterSkill>();
	/// <summary>
	/// Set by CreatePreemtiveCharacterSkillObject and null until then, which
	/// UsePreemitiveSkillBySkillId reports as false.
	/// </summary>
	CharacterSkill preemitiveSkill;
	/// <summary>
	/// Set by createLeaderSkillObject. While it is null, the leader-skill name and explanation
	/// return the placeholder "なし".
	/// </summary>
	LeaderSkillParam leaderSkill;

	public string CardName {
		get {
			return cardName;
		}
		set {
			cardName = value;
		}
	}
	public int Level {
		get {
			return level;
		}
		set {
			level = value;
		}
	}
	public int Hitpoint {
		get {
			return hitpoint;
		}
		set {
			hitpoint = value;
		}
	}
	public int HitpointMax {
		get {
			return hitpointMax;
		}
		set {
			hitpointMax = value;
		}
	}
	public int Skillpoint {
		get {
			return skillpoint;
		}
		set {
			skillpoint = value;
		}
	}
	public int SkillpointMax {
		get {
			return skillpointMax;
		}
		set {
			skillpointMax = value;
		}
	}
	public int Attackpoint {
		get {
			return attackpoint;
		}
		set {
			attackpoint = value;
		}
	}
	public int Recoverpoint {
		get {
			return recoverpoint;
		}
		set {
			recoverpoint = value;
		}
	}
	public AppDefine.ChipAttribute Attribute {
		get {
			return attributeId;
		}
		set {
			attributeId = value;
		}
	}
	public AppDefine.CardCategory Category {
		get {
			return cardCategory;
		}
		set {
			cardCategory = value;
		}
	}
	public CardParam.CARD_JOB CardJob {
		get {
			return cardJob;
		}
		set {
			cardJob = value;
		}
	}

	public int LeaderSkillId {
		get {
			return leaderSkillId;
		}
		set {
			leaderSkillId = value;
		}
	}
	public string LeaderSkillName { 
		get {
			if(leaderSkill == null) {
				return "なし";
			}
			return leaderSkill.DisplayName;
		} 
	}
	public string LeaderSkillExplanation { 
		get {
			if(leaderSkill == null) {
				return "なし";
			}
			return leaderSkill.Explanation;
		} 
	}

	/// <summary>
	/// Reports the first list entry. An empty list yields the same placeholder as the leader-skill
	/// properties.
	/// </summary>
	public string EquipSkillName {
		get {
			if(characterSkillList.Count <= 0) {
				return "なし";
			}
			return characterSkillList[ 0 ].DisplayName;
		}
	}
	public string EquipSkillExplanation {
		get {
			if(characterSkillList.Count <= 0) {
				return "なし";
			}
			return characterSkillList[ 0 ].Explanation;
		}
	}

	/// <summary>
	/// Returns the live list, so a caller that adds or removes entries changes which skill counts
	/// as equipped.
	/// </summary>
	public List<CharacterSkill> CharacterSkillList {
		get {
			return characterSkillList;
		}
	}

	public CharacterSkill PreemitiveSkill {
		get {
			return preemitiveSkill;
		}
	}

	public LeaderSkillParam LeaderSkill {
		get {
			return leaderSkill;
		}
	}

	public int DropExp {
		get {
			return dropExp;
		}
		set {
			dropExp = value;
		}
	}
	public int DropCardExp {
		get {
			return dropCardExp;
		}
		set {
			dropCardExp = value;
		}
	}
	public int DropEventPoint {
		get {
			return dropEventPoint;
		}
		set {
			dropEventPoint = value;
		}
	}
	public int DropMoney {
		get {
			return dropMoney;
		}
		set {
			dropMoney = value;
		}
	}
	public int DropRarity {
		get {
			return dropRarity;
		}
		set {
			dropRarity = value;
		}
	}
	public string DropSpriteName {
		get {
			return dropSpriteName;
		}
		set {
			dropSpriteName = value;
		}
	}
	public string DropCategory {
		get {
			return dropCategory;
		}
		set {
			dropCategory = value;
		}
	}
	//　カードデータから引く
	public WordData[] FailureWordData {
		get {
			return failureWordData;
		}
		set {
			failureWordData = value;
		}
	}
	//　カードデータから引く
	public string ResourceVoice {
		get {
			return resource_voice;
		}
		set {
			resource_voice = value;
		}
	}

	// 汎用成長機能用のスプライト名
	// アプリ起動時に読み込まれる必要があるので、Cardデータから引く
	public string PowerupSpriteName {
		get {
			return powerupSpriteName;
		}
		set {
			powerupSpriteName = value;
		}
	}

	// 汎用成長機能用のトリガー値
	// アプリ起動時に読み込まれる必要があるので、Cardデータから引く
	public int PowerupTriggerValue {
		get {
			return powerupTriggerValue;
		}
		set {
			powerupTriggerValue = value;
		}
	}

	/// <summary>
	/// Overwrites the listed serialized fields, so Inspector values for them are lost at startup.
	/// cardCategory, dropEventPoint, dropCategory, failureWordData and the powerup fields keep
	/// their serialized values. dropRarity starts at -1, as in CardData.
	/// </summary>
	void Awake()
	{
		cardName = "不明";
		level = 0;
		hitpoint = 0;
		hitpointMax = 0;
		skillpoint = 0;
		skillpointMax = 0;
		attackpoint = 0;
		recoverpoint = 0;
		attributeId = AppDefine.ChipAttribute.NONE;
		cardJob = CardParam.CARD_JOB.NORMAL;
		leaderSkillId = 0;
		resource_voice = string.Empty;
		dropExp = 0;
		dropCardExp = 0;
		dropMoney = 0;
		dropRarity = -1;
		dropSpriteName = string.Empty;
	}

	/// <summary>
	/// CharacterSkillオブジェクト作成
	/// </summary>
	/// <param name="skillData">スキルデータ</param>
	/// <param name="battleUnitManager">バトルユニット管理</param>
	/// <param name="chipManager">チップ管理</param>
	/// <param name="userUnit">使用ユニット</param>
	public void CreateCharacterSkillObject(CharacterSkillData skillData, IBattleUnitManager battleUnitManager, ChipManager chipManager, BattleUnit userUnit)
	{
		// Nothing is created when the data is null or its baseCalc array is null or empty. Callers
		// can only tell this apart from a built skill by the list's count.
		if(skillData == null) {
			return;
		}
		if(skillData.baseCalc == null) {
			return;
		}
		if(skillData.baseCalc.Length == 0) {
			return;
		}
		CharacterSkill characterSkill = null;
		// Each call adds a new child object and appends it to the list. Calling twice with the
		// same data gives two entries, and only the first becomes the equipped skill.
		GameObject characterSkillObj = new GameObject("CharacterSkill");
		characterSkill = characterSkillObj.AddComponent("CharacterSkill") as CharacterSkill;
		characterSkill.transform.parent = this.transform;
		characterSkill.Initialize(skillData, battleUnitManager, chipManager, userUnit);
		characterSkillList.Add(characterSkill);
	}

	/// <summary>
	/// CharacterPreemitiveSkillオブジェクト作成
	/// </summary>
	/// <param name="skillData">スキルデータ</param>
	/// <param name="battleUnitManager">バトルユニット管理</param>
	/// <param name="chipManager">チップ管理</param>
	/// <param name="userUnit">使用ユニット</param>
		public void CreatePreemtiveCharacterSkillObject(CharacterSkillData skillData, IBattleUnitManager battleUnitManager, ChipManager chipManager, BattleUnit userUnit)
	{
		if(skillData == null) {
			return;
		}
		if(skillData.baseCalc == null) {
			return;
		}
		if(skillData.baseCalc.Length == 0) {
			return;
		}
		CharacterSkill characterSkill = null;
		// Same build steps as CreateCharacterSkillObject, but the result replaces preemitiveSkill
		// instead of joining the list. An earlier preemptive skill object stays as a child.
		GameObject characterSkillObj = new GameObject("PreemtiveCharacterSkill");
		characterSkill = characterSkillObj.AddComponent("CharacterSkill") as CharacterSkill;
		characterSkill.transform.parent = this.transform;
		characterSkill.Initialize(skillData, battleUnitManager, chipManager, userUnit);
		preemitiveSkill = characterSkill;
	}

	/// <summary>
	/// リーダースキルオブジェクト作成
	/// </summary>
	public void createLeaderSkillObject(LeaderSkillData skillData, BattleUnit useUnit)
	{
		// skillData is not checked here. Initialize runs before the object is parented, the
		// reverse of the character-skill builders. A second call replaces leaderSkill.
		GameObject leaderSkillObj = new GameObject("LeaderSkillParam");
		leaderSkill = leaderSkillObj.AddComponent<LeaderSkillParam>();
		leaderSkill.Initialize(skillData, useUnit);
		leaderSkillObj.transform.parent = this.transform;
	}
	
	/// <summary>
	/// キャラクタースキル発動可能か検査
	/// </summary>
	/// <param name="addPoint">追加で必要なスキルポイント</param>
	public bool enableCharacterSkill(int addPoint = 0)
	{
		// True only with at least one skill and enough points for its cost plus addPoint. With 30
		// points, cost 20 and addPoint 5, the test is 30 >= 25, so true; with addPoint 15 it is 30
		// >= 35, so false.
		if (characterSkillList.Count > 0 && skillpoint >= (characterSkillList[ 0 ].SkillPoint + addPoint)) {
			return true;
		}

		return false;
	}
	/// <summary>
	/// HP値取得
	/// </summary>
	public float getHitpointGaugeValue()
	{
		// A zero or negative maximum returns 0 instead of dividing by it. Otherwise 30 of 120
		// gives 0.25. The ratio is not clamped, so a hitpoint above the maximum gives more than 1.
		if(hitpointMax <= 0) {
			return 0.0f;
		}
		return (float)hitpoint / (float)hitpointMax; 
	}
	
	/// <summary>
	/// スキルポイント値取得
	/// </summary>
	public float getSkillpointGaugeValue()
	{
		if(skillpointMax <= 0) {
			return 0.0f;
		}
		return (float)skillpoint /  (float)skillpointMax; 
	}

	/// <summary>
	/// 不足スキルポイント数取得
	/// </summary>
	/// <returns>The need skill point.</returns>
	public int getNeedSkillPoint()
	{
		// Points still missing to a full gauge, floored at zero. Max 100 with 70 current gives 30;
		// 110 current gives 0.
		int point = skillpointMax - skillpoint;
		if(point < 0) {
			point = 0;
		}
		return point;
	}

	/// <summary>
	/// 属性(文字列)取得
	/// </summary>
	public string getAttributeString()
	{
		return AttributeString.getAttributeString( attributeId );
	}
	
	/// <summary>
	/// 属性(イメージ文字列)取得
	/// </summary>
	public string getAttributeImgString()
	{
		return AttributeString.getAttributeImgString( attributeId );
	}

	/// <summary>
	/// カード種類(文字列)取得
	/// </summary>
	public string getCategoryString()
	{
		return AppDefine.ConvertCardCategoryString( cardCategory );
	}
	
	/// <summary>
	/// キャラクタースキル使用
	/// </summary>
	public void UseCharacterSkill(GameObject receiver, string methodName, int addPoint = 0, float waitTime = 0.0f, bool isSkillWait = true)
	{
		if(characterSkillList.Count <= 0) {
			return;
		}
		if(!enableCharacterSkill(addPoint)) {
			MBEDebug.Log("CharacterSkill can't action");
			return;
		}
		// The coroutine runs on this component, so deactivating or destroying the card's
		// GameObject stops it. Only the base cost is subtracted, since addPoint just raises the
		// threshold checked above: 30 points and cost 20 leave 10. The clamp keeps skillpoint at
		// zero or above.
		StartCoroutine( characterSkillList[0].UseCharacterSkill( receiver, methodName, waitTime, isSkillWait ) );
		skillpoint -= characterSkillList[ 0 ].SkillPoint;
		if(skillpoint < 0) {
			skillpoint = 0;
		}
	}
	
	//　キャラクタースキルID発動
	public int UseCharacterSkillBySkillId(int skillId, GameObject receiver, string methodName, float waitTime = 0.0f)
	{
		int nextWaitTurn = 0;
		CharacterSkill skill = null;
		// Takes the first entry with a matching SkillId. When none matches, it logs and returns 0
		// without spending points.
		foreach(CharacterSkill setSkill in characterSkillList) {
			if(setSkill.SkillId == skillId) {
				skill = setSkill;
				break;
			}
		}

		if(skill == null) {
			MBEDebug.Log("CharacterSkill not found;");
			return nextWaitTurn;
		}
		// There is no point check on this path. The cost is subtracted and then clamped, so 5
		// points with cost 20 leave 0.
		StartCoroutine(skill.UseCharacterSkill(receiver, methodName, waitTime, true));
		skillpoint -= skill.SkillPoint;
		if(skillpoint < 0) {
			skillpoint = 0;
		}
		// The skill's coolTime is returned as the turns to wait, raised to 1 when it is 0:
		// coolTime 3 returns 3, and coolTime 0 returns 1.
		nextWaitTurn = skill.SkillData.coolTime;
		if(nextWaitTurn == 0) {
			nextWaitTurn = 1;
		}
		return nextWaitTurn;
	}
	
	// 先行発動スキル使用
	public bool UsePreemitiveSkillBySkillId(GameObject receiver, string methodName, float waitTime = 0.0f)
	{
		// Starts the preemptive skill with no point cost and no cool time, and reports whether
		// there was one to start.
		bool isSuccess = false;
		if(preemitiveSkill == null) {
			MBEDebug.Log("PreemitiveSkill not found;");
			isSuccess = false;
		}else {
			StartCoroutine(preemitiveSkill.UseCharacterSkill(receiver, methodName, waitTime, true));
			isSuccess = true;
		}
		return isSuccess;	
	}
}
