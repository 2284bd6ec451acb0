/// <summary>
/// Holds the live state of one placed chip's advantage effect: the attacking and target sides, the
/// remaining and maximum turns, and advantage values derived from the chip data's base values. The
/// data constructor copies the base values and calls SetChipAdvantage straight away. Each CountTurn
/// call then decrements the count and recomputes the values, and it zeroes them when the count
/// reaches 0. When turnMax is NOLIMIT_TURN the base values are used unscaled. Otherwise COUNT chips
/// grow stronger as turns pass and other chips grow weaker. Values for the ENEMY side are stored
/// negated.
/// </summary>
public class ChipParameter
{
	/// <summary>
	/// Turn value that means no limit. CountTurn only decrements counts above it, and
	/// SetChipAdvantage uses the unscaled base values when turnMax equals it.
	/// </summary>
	public const int NOLIMIT_TURN = 0;

	protected AppDefine.BATTLE_SIDE		 	side;						// 攻撃するキャラサイド
	protected AppDefine.BATTLE_SIDE		 	targetSide;					// 攻撃されるキャラサイド
	protected int 							advantageValueAddBase;		// 自軍への有利値増減効果(基礎値)
	protected int 							advantageValueAdd;			// 自軍への有利値増減効果
	protected int 							advantageValueMulBase;		// 相手軍への有利値増減効果(基礎値)
	protected int 							advantageValueMul;			// 相手軍への有利値増減効果
	protected int							turnCount;					// チップ効果ターン数(s)
	protected int							turnMax;					// 効果ターン上限(s)
	protected AppDefine.ChipCategory	 	category;					// タイプ

	public ChipParameter(){
		this.side					= AppDefine.BATTLE_SIDE.BOTH;
		this.targetSide				= AppDefine.BATTLE_SIDE.BOTH;
		this.advantageValueAddBase	= 0;
		this.advantageValueAdd		= 0;
		this.advantageValueMulBase	= 0;
		this.advantageValueMul		= 0;
		this.turnCount				= 0;
		this.turnMax				= 0;
		this.category				= AppDefine.ChipCategory.NORMAL;
	}

	public ChipParameter(AppDefine.BATTLE_SIDE side,AppDefine.BATTLE_SIDE target,ChipData data,int turnCount){
		this.side					= side;
		this.targetSide				= target;
		//チップ待機画面から攻撃待機で持ち越す場合
		this.turnCount				= turnCount >= 0 ? turnCount : data.effectCount;
		 //チップ効果ターン数
		this.turnMax				= data.effectCount;
		this.advantageValueAddBase	= data.advantageValueAdd;
		this.advantageValueMulBase 	= data.advantageValueMul;
		this.category				= data.category;

		SetChipAdvantage();
	}

	public AppDefine.BATTLE_SIDE Side{
		get{ return side; }
	}
	public AppDefine.BATTLE_SIDE TargetSide{
		get{ return targetSide; }
	}
	public int AdvantageValueAdd{
		get{ return advantageValueAdd; }
	}
	public int AdvantageValueMul{
		get{ return advantageValueMul; }
	}
	public int TurnCount{
		get{ return turnCount; }
	}
	public int TurnMax{
		get{ return turnMax; }
	}


	/// <summary>
	/// ターン消化
	/// </summary>
	public bool CountTurn()
	{
		bool	isEnd = false;

		if (turnCount > NOLIMIT_TURN) {
			turnCount--;

			// When the count reaches zero the effect ends. Both values are cleared instead of
			// recalculated, and the true result tells the caller the chip has expired.
			if (turnCount <= NOLIMIT_TURN) {
				advantageValueAdd  = 0;
				advantageValueMul  = 0;
				isEnd = true;
			} else {
				SetChipAdvantage();
			}
		}

		return isEnd;
	}

	/// <summary>
	/// 有利効果値を設定
	/// </summary>
	private void SetChipAdvantage()
	{
		//常時表示チップ
		if (turnMax != NOLIMIT_TURN) {
			if (category == AppDefine.ChipCategory.COUNT) {
				CalcCountChipAdvantage();
			} else {
				CalcSpecialChipAdvantage();
			}
		} else {
			advantageValueAdd  = advantageValueAddBase;
			advantageValueMul  = advantageValueMulBase;
		}

		//敵軍の場合、便宜上マイナス表示なのでマイナス化してやる
		if (side == AppDefine.BATTLE_SIDE.ENEMY) {
			// The negation runs after every recalculation because each branch above reassigns the
			// values from the positive base values.
			advantageValueAdd *= -1;
			advantageValueMul *= -1;
		}
	}

	/// <summary>
	/// 有利効果値を計算(一般)
	/// </summary>
	private void CalcCountChipAdvantage()
	{
		float chipCalcValue = 0;
		//定数XXのとき分母が0になるのでturnMaxチェックを明示的にしました
		if( turnMax > NOLIMIT_TURN) {
			// Example with turnMax 4: turnCount 4, 3, 2 and 1 give factors 0.25, 0.5, 0.75 and 1.
			// A base of 10 then yields 2, 5, 7 and 10, because the int cast truncates.
			chipCalcValue = 1 - (float)(turnCount - 1) / (float)turnMax;
		}

		advantageValueAdd	= (int)(advantageValueAddBase * chipCalcValue);
		advantageValueMul	= (int)(advantageValueMulBase * chipCalcValue);
	}

	/// <summary>
	/// 有利効果値を計算(特殊)
	/// (現在の仕様では毒のみ)
	/// </summary>
	private void CalcSpecialChipAdvantage()
	{
		float chipCalcValue = 0;
		//定数XXのとき分母が0になるのでturnMaxチェックを明示的にしました
		if( turnMax > NOLIMIT_TURN) {
			// This reduces to turnCount / turnMax. With turnMax 4 the factor falls through 1,
			// 0.75, 0.5 and 0.25 as turnCount counts down, so the effect weakens each turn.
			chipCalcValue = 1 - (float)(turnMax - turnCount) / (float)turnMax;
		}

		advantageValueAdd	= (int)(advantageValueAddBase * chipCalcValue);
		advantageValueMul	= (int)(advantageValueMulBase * chipCalcValue);
	}
}
