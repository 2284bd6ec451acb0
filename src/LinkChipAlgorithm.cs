/*
 * Finds chip matches on a 7-column by 6-row board and turns them into OneLink groups for clearing.
 * LinkChip first scans the board for straight runs of at least LINK_NUM chips that share an
 * attribute. One scan walks along x in each row and the other walks along y in each column. It
 * then gives every run normal level and an integer average position. Next the special-shape
 * detectors run in a fixed order. Each detector only takes links still at normal level, so an
 * earlier shape claims a run before later ones see it. Detectors retire matched runs, add
 * whole-row or whole-column lines tagged with a shared id, record counts in a CountInformation,
 * and the paired lines are merged at the end.
 */
using UnityEngine;
using System.Collections.Generic;

class LinkChipAlgorithm
{
	/// <summary>連鎖タイプ</summary>
	public enum CountType
	{
		/// <summary>
		/// Values run from 6 (MATCH_FOUR) to 14. MATCH_SPECIAL is 10, the same number as
		/// LINK_LEVEL_SPECIAL, so info.set calls keyed by LINK_LEVEL_SPECIAL write to the
		/// MATCH_SPECIAL key.
		/// </summary>
		MATCH_FOUR = 6,
		MATCH_FIVE,
		MATCH_SIX,
		MATCH_CROSS,
		MATCH_SPECIAL,
		/// <summary>
		/// chipCategoryMeasure adds the chip category number to this value, so a special chip is
		/// keyed as 11 plus its category.
		/// </summary>
		SPECIAL_CHIP,
		CHIP_FIELD,
		CHIP_COUNT,
		CHIP_ENDACTION,
	}

	/// <summary>連鎖定数</summary>
	public	const int LINK_NUM				= 3;	// この連鎖数以上で落下が発生する
	/// <summary>
	/// Runs start at level 1 and become 5 once a special line replaces them. Special lines and
	/// merged six-matches are 10. Every detector skips links whose level is not 1.
	/// </summary>
	public	const int LINK_LEVEL_SPECIAL	= 10;	// スペシャルリンク
	public	const int LINK_LEVEL_OVERRIDE	= 5;	// 上書きされるリンク
	public	const int LINK_LEVEL_NORMAL		= 1;	// 通常時

	/// <summary>盤面サイズ</summary>
	private	const int FIELD_COL_NUM			= 7;
	/// <summary>
	/// The board is indexed chipMap[x, y] with x in 0..6 and y in 0..5.
	/// </summary>
	private	const int FIELD_ROW_NUM			= 6;

	// 盤面情報と、検出された消去対象のリンク情報を保管しているクラス
	private	MatchInformation	matchInformation	= new MatchInformation();
	public	MatchInformation	MatchInfo { get { return matchInformation; } }
	/// <summary>
	/// Id shared by the row line and the column line built for the same special match, so LinkChip
	/// can merge them. It only ever increments and MatchInfoDelete does not reset it, so ids stay
	/// distinct across calls.
	/// </summary>
	private int SpecialLinkCount = 0;

	// フィールドにセット
	private ChipObject[,] chipMap;

	// ミッション系処理用のカウント
	public void chipCategoryMeasure(ChipObject chip, AppDefine.BATTLE_SIDE side, CountInformation info)
	{
		// Normal chips count one under their attribute number. Other chips need parameters and are
		// skipped when their side differs, unless BOTH was requested. When counted, they go under
		// both their category key and SPECIAL_CHIP.
		if (chip.Category == AppDefine.ChipCategory.NORMAL) {
			info.set((int)chip.Attribute, 1, true);
			return;
		}
		if (chip.GetChipParameter() == null) {
			MBEDebug.LogWarning("This Chip is Parameter Null Chip=" + chip);
			return;
		}
		if (chip.GetChipParameter().Side != side && side != AppDefine.BATTLE_SIDE.BOTH) {
			return;
		}

		info.set((int)CountType.SPECIAL_CHIP + (int)chip.Category, 1, true);
		info.set((int)CountType.SPECIAL_CHIP, 1, true);
	}


	public LinkChipAlgorithm(ChipObject[,] chipMap)
	{
		// The array is held by reference, so each scan sees the board as it is at the time of the
		// call.
		this.chipMap = chipMap;
	}
	#region Public Method

	public void MatchInfoDelete()
	{
		matchInformation.clear();
	}

	/// <summary>
	/// リンクを繋ぐ。
	/// 第１：盤面からX方向リンクと、Y方向リンクを生成
	/// 第２：生成したリンク同士をマージ
	/// 
	/// ・はこのメソッドで自動判定
	/// [横リンク]
	/// ・横４ドロップ
	/// ・横５以上
	/// ・横６以上
	/// 
	/// [縦リンク]
	/// ・縦４ドロップ
	/// ・縦５以上
	/// ・縦６以上
	/// </summary>
	public bool LinkChip(ChipManager.State state, ChipObject from, ChipObject to, out List<OneLink> rowLinkList, out List<OneLink> columnLinkList)
	{
		// Both output lists are rebuilt on every call. The special-line collections are HashSets,
		// so one OneLink is never added twice.
		rowLinkList		= new List<OneLink>();
		columnLinkList	= new List<OneLink>();
		HashSet<OneLink> columnSpecialLinkList		= new HashSet<OneLink>();
		HashSet<OneLink> rowSpecialLinkList			= new HashSet<OneLink>();
		CountInformation info = new CountInformation();

		// 一般的なRAWのリンクを検出
		bool isDrop = false;
		// Both scans report whether any run of LINK_NUM or more chips was found, and that combined
		// flag is what LinkChip returns.
		isDrop |= RawLinkColumnChip(columnLinkList, info);	// 縦並びのエレメントをチェック
		isDrop |= RawLinkRowChip(rowLinkList, info);		// 横並びのエレメントをチェック
		// Averages must exist before the detectors compare GetAvgPos results, and resetting every
		// run to normal makes it eligible for the detectors.
		CalcLinksAvgPosAndSetNormal(rowLinkList, columnLinkList);

		// 盤面情報から特殊リンクを判定
		Link_Special_LTurn		(rowLinkList, columnLinkList, columnSpecialLinkList, rowSpecialLinkList, info);
		// After LTurn, each detector only takes normal-level links, so runs claimed by L, T or
		// crossing shapes are not counted again as five or four. Link_Six runs last and only sees
		// three-chip runs, because Five takes five or more and Four takes exactly four.
		Link_Special_Vertical	(rowLinkList, columnLinkList, columnSpecialLinkList, rowSpecialLinkList, info);
		Link_Special_Cross		(rowLinkList, columnLinkList, columnSpecialLinkList, rowSpecialLinkList, info);
		Link_Five				(from, to, rowLinkList, columnLinkList, columnSpecialLinkList, rowSpecialLinkList, info);
		Link_Four				(rowLinkList, columnLinkList, columnSpecialLinkList, rowSpecialLinkList, info);
		Link_Six				(from, to, rowLinkList, columnLinkList, columnSpecialLinkList, rowSpecialLinkList, info);

		bool	enableEffect = true;
		OptionSettings	setting = SingletonMonoBehaviour<OptionSettings>.Instance;
		// When OptionSettings is missing, the line effect stays on.
		if( (setting != null) && setting.DisableBlockLineDeleteEffect ) {
			enableEffect = false;
		}
		
		if( enableEffect ) {
			foreach (OneLink link in columnSpecialLinkList)
			{
				// ヘッド位置チップにエフェクト
				ChipObject	headChip = GetChip(link.Head.FieldX, link.Head.FieldY);
				if (headChip == null) {
					continue;
				}

				Vector3 chipPos = headChip.transform.position;
				// Lines in the column set span a row of chips, so only the y of the effect
				// position is snapped to the head chip's world y. Lines in the row set snap x
				// instead.
				Vector2 effectPos = link.EffectPos;
				effectPos.y = chipPos.y;
				link.EffectPos = effectPos;
				link.IsLineEffectColumn = true;
			}

			foreach (OneLink link in rowSpecialLinkList)
			{
				// ヘッド位置チップにエフェクト
				ChipObject	headChip = GetChip(link.Head.FieldX, link.Head.FieldY);
				if (headChip == null) {
					continue;
				}
				
				Vector3 chipPos = headChip.transform.position;
				Vector2 effectPos = link.EffectPos;
				effectPos.x = chipPos.x;
				link.EffectPos = effectPos;
				link.IsLineEffectRow = true;
			}
		}

		// Row lines whose id matches a column line are merged into it, so one match yields a
		// single link. Removal waits until the loops finish because a HashSet cannot change while
		// it is being enumerated.
		List<OneLink> removeRowLinkList = new List<OneLink>();
		foreach (OneLink link in columnSpecialLinkList)
		{
			foreach (OneLink rowLink in rowSpecialLinkList)
			{
				if (link.SpeciaLinkCnt == rowLink.SpeciaLinkCnt) {
					link.Marge(rowLink);
					removeRowLinkList.Add(rowLink);
				}
			}
		}

		foreach (OneLink link in removeRowLinkList)
		{
			rowSpecialLinkList.Remove(link);
		}

		// Special lines are appended after the plain runs, which stay in the lists at their final
		// levels.
		columnLinkList.AddRange(columnSpecialLinkList);
		rowLinkList.AddRange(rowSpecialLinkList);

		// ドロップ状態
		return isDrop;
	}

	private ChipObject GetChip(int x, int y)
	{
		// Coordinates outside the board return null, so callers can probe neighbours without their
		// own bounds checks.
		if (x < 0 || FIELD_COL_NUM <= x ||
		    y < 0 || FIELD_ROW_NUM <= y) {
			return null;
		}
		return chipMap[x, y];
	}

	private OneLink GetLinkX(int y, CountInformation info)
	{
		// Collects the full row at y, skipping empty cells and ACTION_SKILL chips. Unlike
		// GetLinkY, it records nothing in info.
		OneLink link = new OneLink();
		for (int x = 0; x < FIELD_COL_NUM; x++) {
			ChipObject chip = GetChip(x, y);
			if (chip == null) {
				continue;
			}
			if (chip.Category == AppDefine.ChipCategory.ACTION_SKILL) {
				continue;
			}
			link.Add(chip);
		}

		return link;
	}

	private OneLink GetLinkY(int x, CountInformation info)
	{
		// Collects the full column at x and counts each chip into info through chipCategoryMeasure
		// for both sides.
		OneLink link = new OneLink();
		for (int y = 0; y < FIELD_ROW_NUM; y++) {
			ChipObject chip = GetChip(x, y);
			if (chip == null) {
				continue;
			}
			if (chip.Category == AppDefine.ChipCategory.ACTION_SKILL) {
				continue;
			}
			
			this.chipCategoryMeasure(chip, AppDefine.BATTLE_SIDE.BOTH, info);
			link.Add(chip);
		}

		return link;
	}

	// ライン上書き
	private void OverrideLink(OneLink normalLink, HashSet<OneLink> spLinkList, OneLink spLink,int spLinkCnt = 0)
	{
		// Retires the matched run and registers its replacement line at special level, tagged with
		// the id. The id defaults to 0 when it is omitted.
		normalLink.LinkLevel = LINK_LEVEL_OVERRIDE;
		spLink.LinkLevel = LINK_LEVEL_SPECIAL;
		spLink.SpeciaLinkCnt = spLinkCnt;
		spLinkList.Add(spLink);
	}

	// ヘッド（根本）があるか
	private bool IsHeadORTail(OneLink link, ChipObject chip)
	{
		// Compares references against the link's first and last chip.
		return (chip == link.Head || chip == link.Tail) ? true: false;
	}

	
	private void CalcLinksAvgPosAndSetNormal(List<OneLink> rowLinkList, List<OneLink> columnLinkList)
	{
		foreach (OneLink link in columnLinkList)
		{
			// Integer division truncates, so x values 1, 2, 3 and 4 average to 2.
			link.CalcAvgPos();
			link.LinkLevel = LINK_LEVEL_NORMAL;
		}
		foreach (OneLink link in rowLinkList)
		{
			link.CalcAvgPos();
			link.LinkLevel = LINK_LEVEL_NORMAL;
		}
	}

	// 縦のエレメント一致をチェック
	private bool RawLinkColumnChip(List<OneLink> columnLinkList, CountInformation info)
	{
		// Walks each row y along x, adding chips to chipList while they share one attribute. A gap
		// closes the run: an empty cell, or an ACTION_SKILL, destroyed, falling or deactivated
		// chip. A change of attribute also closes it, and runs of LINK_NUM or more are stored as
		// copies.
		bool isDrop = false;
		
		int x, y;
		// NONE marks that no run is open.
		AppDefine.ChipAttribute attribute = AppDefine.ChipAttribute.NONE;
		List<ChipObject> chipList = new List<ChipObject>();

		columnLinkList.Clear();	// 一度リストを初期化
		for (y = 0; y < FIELD_ROW_NUM; y++)
		{
			chipList.Clear();
			for (x = 0; x < FIELD_COL_NUM; x++)
			{
				ChipObject chip	= GetChip(x, y);
				if (chip == null ||
					chip.Category == AppDefine.ChipCategory.ACTION_SKILL ||		// 昭和スキルチップは機能したくないので無視
				    chip.IsDestroy ||
				    chip.IsFall ||
				    chip.IsDeactive)
				{
					if (LINK_NUM <= chipList.Count)	// 入れているチップ数が規定よりおおきかったらリンクリストに登録して、
					{
						columnLinkList.Add(new OneLink(chipList));
						isDrop = true;
					}
					attribute	= AppDefine.ChipAttribute.NONE;	// 属性を初期化
					chipList.Clear();	// 今まで入れていたチップを初期化
				}
				else
				{
					if (attribute == AppDefine.ChipAttribute.NONE)	// 属性が一致してないところから開始
					{
						attribute	= chip.Attribute;
					}

					// 新しい属性のチップが来たら今まで入れていたリストを格納して、新しく属性を設定して、リストを初期化
					// ただし、規定の数以下の場合はリストの初期化だけ。格納はしない
					if (attribute != chip.Attribute)
					{
						if (LINK_NUM <= chipList.Count)	// 入れているチップ数が規定よりおおきかったらリンクリストに登録して、
						{
							columnLinkList.Add(new OneLink(chipList));
							isDrop = true;
						}
						attribute = chip.Attribute;
						chipList.Clear();
					}
					chipList.Add(chip);
				}
			}
			// Runs that reach the board edge are only closed here. Example: A A B B B B B across x
			// 0..6 drops the A pair when B appears at x 2, and the five B chips are stored only by
			// this check.
			if (LINK_NUM <= chipList.Count)	// 横並び終了時は、入れているチップの確認を末尾でしかしないので最後に実施する。
			{
				columnLinkList.Add(new OneLink(chipList));
				isDrop = true;
			}
			attribute = AppDefine.ChipAttribute.NONE;
		}

		return isDrop;
	}

	// 横のエレメント一致をチェック
	private bool RawLinkRowChip(List<OneLink> rowLinkList, CountInformation info)
	{
		// Builds runs the same way as RawLinkColumnChip, but walks each column x along y, and a
		// falling chip may extend a run.
		bool isDrop = false;
		
		int x, y;
		AppDefine.ChipAttribute attribute = AppDefine.ChipAttribute.NONE;
		List<ChipObject> chipList = new List<ChipObject>();

		rowLinkList.Clear();	// 一度リストを初期化
		for (x = 0; x < FIELD_COL_NUM; x++)
		{
			chipList.Clear();
			ChipObject beforeFallChip = null;
			for (y = 0; y < FIELD_ROW_NUM; y++)
			{
				ChipObject chip = GetChip(x, y);
				bool enable = false;
				if (chip != null &&
				    chip.Category != AppDefine.ChipCategory.ACTION_SKILL &&		// 昭和スキルチップは機能したくないので無視
				    !chip.IsDestroy &&
				    !chip.IsDeactive)
				{
					// A falling chip joins only if a chip exists in the cell just before it and
					// its world y minus that chip's y is under 10. A difference of 4 keeps it,
					// while 15 breaks the run.
					if (beforeFallChip != null &&
					    chip.IsFall)
					{
						// タイミングによって落下チップがつながってしまうので、それを防ぐ
						// 1個前の高さと比較
						float diff = (chip.transform.position - beforeFallChip.transform.position).y;
						if (diff < 10f)
						{
							enable = true;
						}
						else
						{
							enable = false;
						}
					}
					else if (!chip.IsFall)
					{
						enable = true;
					}
				}

				// Set for every cell, empty or rejected ones included. After an empty cell it is
				// null, so a falling chip there never joins.
				beforeFallChip = chip;
				if (!enable)
				{
					if (LINK_NUM <= chipList.Count)	// 入れているチップ数が規定よりおおきかったらリンクリストに登録して、
					{
						rowLinkList.Add(new OneLink(chipList));
						isDrop = true;
					}
					attribute	= AppDefine.ChipAttribute.NONE;			// 属性を初期化
					chipList.Clear();	// 今まで入れていたチップを初期化
				}
				else
				{
					if (attribute == AppDefine.ChipAttribute.NONE)	// 属性が一致してないところから開始
					{
						attribute	= chip.Attribute;
					}

					// 新しい属性のチップが来たら今まで入れていたリストを格納して、新しく属性を設定して、リストを初期化
					// ただし、規定の数以下の場合はリストの初期化だけ。格納はしない
					if (attribute != chip.Attribute)
					{
						if (LINK_NUM <= chipList.Count)	// 入れているチップ数が規定よりおおきかったらリンクリストに登録して、
						{
							rowLinkList.Add(new OneLink(chipList));
							isDrop = true;
						}
						attribute = chip.Attribute;
						chipList.Clear();
					}
					chipList.Add(chip);
				}
			}
			if (LINK_NUM <= chipList.Count)	// 横並び終了時は、入れているチップの確認を末尾でしかしないので最後に実施する。
			{
				rowLinkList.Add(new OneLink(chipList));
				isDrop = true;
			}
			attribute = AppDefine.ChipAttribute.NONE;
		}

		return isDrop;
	}

	// ﾚｲﾝ交差したL字判定
	private void Link_Special_LTurn(List<OneLink> rowLinkList, List<OneLink> columnLinkList, HashSet<OneLink> spLinksX, HashSet<OneLink> spLinksY, CountInformation info)
	{
		// Pairs a normal column-list run with a normal row-list run when the head or tail of one
		// is the head or tail of the other, forming an L.
		foreach (OneLink link in columnLinkList)	// 縦ライン
		{
			if (link.LinkLevel != LINK_LEVEL_NORMAL) continue;
			int x, y;
			link.GetAvgPos(out x, out y);
			ChipObject head	= link.Head;
			ChipObject tail	= link.Tail;

			foreach (OneLink innerLink in rowLinkList)	// 横ライン情報
			{
				if (innerLink.LinkLevel != LINK_LEVEL_NORMAL) continue;
				int innerX, innerY;
				innerLink.GetAvgPos(out innerX, out innerY);
				if (!IsHeadORTail(innerLink, head) && !IsHeadORTail(innerLink, tail)) continue;	// 縦と横のリンク根本が同一か
				
				// L字成立
				OneLink spLinkX = GetLinkX(y, info);
				OverrideLink(link, spLinksX, spLinkX, SpecialLinkCount);
				
				spLinkX = GetLinkY(innerX, info);
				OverrideLink(innerLink, spLinksY, spLinkX, SpecialLinkCount);
				SpecialLinkCount++;
			}
		}
	}

	// ﾚｲﾝ重複したⅠ字判定
	public void Link_Special_Vertical(List<OneLink> rowLinkList, List<OneLink> columnLinkList, HashSet<OneLink> spLinksX, HashSet<OneLink> spLinksY, CountInformation info)
	{
		// Pairs a vertical row-list run whose head or tail is any chip of a normal horizontal
		// column-list run, such as a vertical run ending in the middle of a horizontal one. Both
		// lines pass through that shared chip.
		foreach (OneLink link in rowLinkList)		// 横ライン
		{
			ChipObject head	= link.Head;
			ChipObject tail	= link.Tail;
			foreach (OneLink innerLink in columnLinkList)	// 縦ライン情報
			{
				if (innerLink.LinkLevel != LINK_LEVEL_NORMAL) continue;

				foreach (ChipObject innerChip in innerLink.chips)
				{
					// The outer run's level is checked here, so once it has been overridden it
					// stops matching further chips.
					if (link.LinkLevel != LINK_LEVEL_NORMAL) continue;

					if (innerChip == head || innerChip == tail)
					{
						
						// L字成立
						OneLink spLinkX = GetLinkX(innerChip.FieldY, info);
						OverrideLink(innerLink, spLinksX, spLinkX, SpecialLinkCount);
						spLinkX = GetLinkY(innerChip.FieldX, info);
						OverrideLink(link, spLinksY, spLinkX, SpecialLinkCount);
						SpecialLinkCount++;
					}
				}
			}
		}
	}

	// ﾚｲﾝ交差したＹ字判定
	// 横3連の『真ん中』と縦4連リンクで作られたリンクの処理
	private int Link_Special_Cross(List<OneLink> rowLinkList, List<OneLink> columnLinkList, HashSet<OneLink> spLinksX, HashSet<OneLink> spLinksY, CountInformation info)
	{
		// Matches a horizontal column-list run whose x span holds the row-list run's x, while the
		// row-list run's y span holds the first run's y, so the two runs intersect. A local count
		// feeds info, separately from the id counter.
		int specialLinkCount = 0;
		foreach (OneLink link in columnLinkList)	// 縦ライン
		{
			if (link.LinkLevel != LINK_LEVEL_NORMAL) continue;
			foreach (OneLink innerLink in rowLinkList)		// 横ライン
			{
				if (link.LinkLevel != LINK_LEVEL_NORMAL || innerLink.LinkLevel != LINK_LEVEL_NORMAL) continue;

				if (    link.Head.FieldX <= innerLink.Head.FieldX && innerLink.Head.FieldX <= link.Tail.FieldX
				    &&  innerLink.Head.FieldY <= link.Head.FieldY && link.Head.FieldY      <= innerLink.Tail.FieldY)
				{
					// L字成立
					OneLink spLinkX = GetLinkX(link.Head.FieldY, info);
					OverrideLink(link, spLinksX, spLinkX, SpecialLinkCount);

					spLinkX = GetLinkY(innerLink.Head.FieldX, info);
					OverrideLink(innerLink, spLinksY, spLinkX, SpecialLinkCount);
					specialLinkCount++;
					SpecialLinkCount++;
				}
			}
		}
		if (0 < specialLinkCount)
		{
			// Unlike the L and T detectors, crossings are counted into info under MATCH_CROSS and
			// MATCH_SPECIAL.
			info.set((int)CountType.MATCH_CROSS, specialLinkCount, true);
			info.set(LINK_LEVEL_SPECIAL, specialLinkCount, true);
		}
		return specialLinkCount;
	}

	// copy & chenge link_special_L
	private int Link_Six(ChipObject from, ChipObject to, List<OneLink> rowLinkList, List<OneLink> columnLinkList, HashSet<OneLink> spLinksX, HashSet<OneLink> spLinksY, CountInformation info)
	{
		// Merges same-attribute runs lying side by side: their averages are at most 2 apart along
		// the run and exactly 1 apart across it. Example: x 1..3 at y 2 averages (2,2), and x 2..4
		// at y 3 averages (3,3), so they merge into one six-chip special link in place.
		int specialLinkCount = 0;
		foreach (OneLink link in columnLinkList)	// 縦ライン
		{
			if (link.LinkLevel != LINK_LEVEL_NORMAL) continue;

			foreach (OneLink innerLink in columnLinkList)		// 横ライン情報
			{
				if (innerLink.LinkLevel != LINK_LEVEL_NORMAL) continue;

				if (innerLink == link) continue;		// 自分が含まれているので次へ
				if (link.Head.Attribute != innerLink.Head.Attribute) continue;

				int linkAvgX, linkAvgY;
				link.GetAvgPos(out linkAvgX, out linkAvgY);
				int innerAvgX, innerAvgY;
				innerLink.GetAvgPos(out innerAvgX, out innerAvgY);
				int checkX = Mathf.Abs(linkAvgX - innerAvgX);
				int checkY = Mathf.Abs(linkAvgY - innerAvgY);
				if (checkX <= 2 && 0 <= checkX &&
				    checkY == 1)
				{
					// The outer run is not rechecked inside this loop, so it can absorb more than
					// one neighbour, and each merge is counted.
					link.Marge(innerLink);						// マージ
					link.LinkLevel = LINK_LEVEL_SPECIAL;		// 変更
					innerLink.LinkLevel = LINK_LEVEL_OVERRIDE;	// 無効化
					specialLinkCount++;
				}
			}
		}
		
		foreach (OneLink link in rowLinkList)	// 縦ライン
		{
			if (link.LinkLevel != LINK_LEVEL_NORMAL) continue;

			foreach (OneLink innerLink in rowLinkList)		// 横ライン情報
			{
				if (innerLink.LinkLevel != LINK_LEVEL_NORMAL) continue;

				if (innerLink == link) continue;		// 自分が含まれているので次へ
				if (link.Head.Attribute != innerLink.Head.Attribute) continue;
				
				int linkAvgX, linkAvgY;
				link.GetAvgPos(out linkAvgX, out linkAvgY);
				int innerAvgX, innerAvgY;
				innerLink.GetAvgPos(out innerAvgX, out innerAvgY);
				int checkX = Mathf.Abs(linkAvgX - innerAvgX);
				int checkY = Mathf.Abs(linkAvgY - innerAvgY);
				if (checkY <= 2 && 0 <= checkY &&
				    checkX == 1)
				{
					link.Marge(innerLink);						// マージ
					link.LinkLevel = LINK_LEVEL_SPECIAL;		// 変更
					innerLink.LinkLevel = LINK_LEVEL_OVERRIDE;	// 無効化
					specialLinkCount++;
				}
			}
		}

		if (0 < specialLinkCount)
		{
			info.set((int)CountType.MATCH_SIX, specialLinkCount, true);
			info.set(LINK_LEVEL_SPECIAL, specialLinkCount, true);
		}
		return specialLinkCount;
	}

	/// <summary>
	/// Each run of five or more is replaced by the board line it lies on, plus a line across it at
	/// its average. The cross line moves to from or to when that chip sits in the run with the
	/// run's attribute. Example: run x 1..5 at y 2 averages to x 3, and with a matching from at
	/// (4,2) the column goes through x 4.
	/// </summary>
	private int Link_Five(ChipObject from, ChipObject to, List<OneLink> rowLinkList, List<OneLink> columnLinkList, HashSet<OneLink> spLinksX, HashSet<OneLink> spLinksY, CountInformation info)
	{
		int linkCnt = 0;
		foreach (OneLink link in columnLinkList)	// 縦ライン
		{
			if (link.LinkLevel != LINK_LEVEL_NORMAL) continue;
			int avgX, avgY;
			link.GetAvgPos(out avgX, out avgY);
			if (LINK_NUM + 2 <= link.Count)	// 5以上
			{
				OneLink spLink = GetLinkX(avgY, info);
				OverrideLink(link, spLinksX, spLink, SpecialLinkCount);

				int optionX = avgX;
				// The swap position is only consulted when from or to is given, and from is tested
				// before to.
				if(!( (null == from) && (null == to) ))
				{
					if(((from.FieldY == avgY) && (link.Head.FieldX <= from.FieldX) && (from.FieldX <= link.Tail.FieldX)))  // 　同領域にfromあり
					{
						if( from.Attribute == link.Head.Attribute )	// 属性が同じならリンククラスの平均X位置の代わりにリンクタイルからのX位置を使用する
						{
							optionX = from.FieldX;
						}
					}
					else if(((to.FieldY == avgY) && (link.Head.FieldX <= to.FieldX) && (to.FieldX <= link.Tail.FieldX)))  // 同領域にtoあり
					{
						if( to.Attribute == link.Head.Attribute)
						{
							optionX = to.FieldX;
						}
					}
				}
				spLink = GetLinkY(optionX, info);
				// This cross line is added directly at special level rather than through
				// OverrideLink.
				spLink.LinkLevel =  LINK_LEVEL_SPECIAL;
				spLinksY.Add(spLink);	// 縦列に SPチップ を生成
				linkCnt++;
				SpecialLinkCount ++;
			}
		}

		foreach (OneLink link in rowLinkList)	// 横ライン
		{
			if (link.LinkLevel != LINK_LEVEL_NORMAL) continue;
			int avgX, avgY;
			link.GetAvgPos(out avgX, out avgY);
			if (LINK_NUM + 2 <= link.Count)	// 5以上
			{
				OneLink spLink = GetLinkY(avgX, info);
				OverrideLink(link, spLinksY, spLink,SpecialLinkCount);

				int optionY = avgY;
				if(!( (null == from) && (null == to) ))
				{
					if(((from.FieldX == avgX) && (link.Head.FieldY <= from.FieldY) && (from.FieldY <= link.Tail.FieldY)))	// ドロップのfromがある場合は、fromへのアニメーションを強制
					{
						if( from.Attribute == link.Head.Attribute )	// 属性が同じならリンククラスの平均Y位置の代わりにリンクタイルからのY位置を使用する
						{
							optionY = from.FieldY;
						}
					}
					
					else if(((to.FieldX == avgX) && (link.Head.FieldY <= to.FieldY) && (to.FieldY <= link.Tail.FieldY)))	// ドロップのtoがある場合は、toへのアニメーションを強制
					{
						if( to.Attribute == link.Head.Attribute)
						{
							optionY = to.FieldY;
						}
					}
				}
							
				spLink = GetLinkX(optionY, info);
				spLink.LinkLevel = LINK_LEVEL_SPECIAL;
				spLinksX.Add(spLink);	// 横列に SPチップ を生成
				linkCnt++;
				SpecialLinkCount++;
			}
		}
		if (0 < linkCnt)
		{
			info.set((int)CountType.MATCH_FIVE, linkCnt, true);
			info.set(LINK_LEVEL_SPECIAL, linkCnt, true);
		}
		
		return linkCnt;
	}

	/// <summary>
	/// Each run of exactly four chips is replaced by the full board line it lies on: a row for a
	/// horizontal column-list run and a column for a vertical row-list run.
	/// </summary>
	private int Link_Four(List<OneLink> rowLinkList, List<OneLink> columnLinkList, HashSet<OneLink> spLinksX, HashSet<OneLink> spLinksY, CountInformation info)
	{
		int linkCnt = 0;
		foreach (OneLink link in columnLinkList)	// 縦ライン
		{
			if (link.LinkLevel != LINK_LEVEL_NORMAL) continue;
			int avgX, avgY;
			link.GetAvgPos(out avgX, out avgY);
			if (link.Count == LINK_NUM + 1)	// 4
			{
				OneLink spLink = GetLinkX(avgY, info);
				OverrideLink(link, spLinksX, spLink, SpecialLinkCount);
				linkCnt++;
				SpecialLinkCount++;
			}
		}

		foreach (OneLink link in rowLinkList)		// 横ライン
		{
			if (link.LinkLevel != LINK_LEVEL_NORMAL) continue;
			int avgX, avgY;
			link.GetAvgPos(out avgX, out avgY);
			
			if (link.Count == LINK_NUM + 1)	// 4
			{
				OneLink spLink = GetLinkY(avgX, info);
				OverrideLink(link, spLinksY, spLink, SpecialLinkCount);
				linkCnt++;
				SpecialLinkCount++;				
			}
		}
		if (0 < linkCnt)
		{
			info.set((int)CountType.MATCH_FOUR, linkCnt, true);
			info.set(LINK_LEVEL_SPECIAL, linkCnt, true);
		}
		
		return linkCnt;
	}

	
	#endregion
}
