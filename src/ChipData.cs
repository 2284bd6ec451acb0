/// <summary>
/// Serializable record for one chip: its display text and sprite, attribute and category, the
/// effect's type, target, range and calculation settings, its duration count, two advantage
/// modifiers, and the names of its effect and icon sprites. The constructor gives every field a
/// neutral default, so a newly constructed record holds empty strings rather than null.
/// ChipParameter reads effectCount, advantageValueAdd, advantageValueMul and category from this
/// record to build the effect state used during a battle.
/// </summary>
[System.Serializable]
public class ChipData
{
	public int								id;						//	ID

	public int								weight;					//	ウェイト

	public string							name;					//	チップ名

	public string							explanation;			//	説明

	public string							chipSpriteName; 		//	チップ用スプライト名
	public AppDefine.ChipAttribute			attribute;				//	属性
	public AppDefine.ChipCategory			category;				//	種類

																   //効果
	public AppDefine.ChipEffectType			effectType;				//	効果の種類
	public AppDefine.SkillCalcTarget		effectTarget;			//	対象
	public AppDefine.SkillRangeType			effectRange;			//	範囲
    public int                              effectLotNum;           // 【改変No.047】ランダムで攻撃回数を計算した際の結果に利用.
	public AppDefine.ChipAttribute			effectAttribute;	 	//  チップの属性変化の計算値の種類
	public AppDefine.SkillCalcBase			effectCalcBase;	 		//	計算基礎となるステータス
	public AppDefine.SkillCorrectionCalcType effectCalcType;		// 	補正計算内容
	public int								effectCalcValue;		// 	補正計算値(％)

	/// <summary>
	/// ChipParameter copies this value as both the starting count and the maximum count. A value of
	/// 0 there means the effect has no turn limit.
	/// </summary>
	public int								effectCount;			//	効果時間（カウント開始は相手ターンの開始時）

	//有利効果値増減
	public int								advantageValueAdd;
	/// <summary>
	/// ChipParameter treats this value and advantageValueAdd as base amounts. It scales them by the
	/// remaining turns and negates them for the enemy side.
	/// </summary>
	public int								advantageValueMul;

	//エフェクト
	public string							createEffectName;			//	チップ作成表示エフェクト
	public string							hitEffectName;				//	チップ命中演出
	public string							deleteEffectName;			//	チップ削除演出

	//アイコン
	public string							iconSpriteName;			//	アイコン表示用スプライト

	public ChipData()
	{
		id					= 0;
		weight				= 0;
		name				= string.Empty;
		explanation			= string.Empty;
		chipSpriteName  	= string.Empty;
		attribute			= AppDefine.ChipAttribute.NONE;
		category			= AppDefine.ChipCategory.NORMAL;
		effectType			= AppDefine.ChipEffectType.NONE;
		effectTarget		= AppDefine.SkillCalcTarget.ENEMY;
		effectRange			= AppDefine.SkillRangeType.ALL;
		effectLotNum		= 0;
		effectAttribute		= AppDefine.ChipAttribute.NONE;
		effectCalcBase		= AppDefine.SkillCalcBase.NONE;
		effectCalcType		= AppDefine.SkillCorrectionCalcType.ADD;
		effectCalcValue		= 0;
		effectCount			= 0;
		advantageValueAdd	= 0;
		advantageValueMul	= 0;
		createEffectName	= string.Empty;
		hitEffectName		= string.Empty;
		deleteEffectName	= string.Empty;
		iconSpriteName		= string.Empty;
	}
}
