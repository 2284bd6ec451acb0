/*
 * Holds an ordered group of chips found as one match. It also keeps the group's level, pairing id,
 * cached integer average position and the line-effect settings that LinkChipAlgorithm fills in.
 */
using UnityEngine;
using System.Collections.Generic;

public class OneLink
{
	public List<ChipObject> chips;
	private	int	linkLevel;
	private	int	spLinkCnt;

	public int LinkLevel {
		get {
			return linkLevel;
		}
		set {
			int level = value;
			// The setter caps the level at LINK_LEVEL_SPECIAL, so 12 is stored as 10.
			if (LinkChipAlgorithm.LINK_LEVEL_SPECIAL < level) {
				level = LinkChipAlgorithm.LINK_LEVEL_SPECIAL;
			}
			linkLevel = level;
		}
	}
	public ChipObject this[int idx] {
		get {
			// An index past the end returns null instead of throwing.
			if (chips.Count <= idx) {
				return null;
			}
			return chips[idx];
		}
	}

	public int Count { get {
			return chips.Count;
		}
	}

	public ChipObject Head {
		get {
			if (chips.Count <= 0) {
				return null;
			}
			return chips[0];
		}
	}

	public ChipObject Tail {
		get {
			if (chips.Count <= 0) {
				return null;
			}
			return chips[chips.Count - 1];
		}
	}

	public	int	SpeciaLinkCnt
	{
		get
		{
			return spLinkCnt;
		}
		set
		{
			spLinkCnt = value;
		}
	}
	Vector2 effectPos = Vector2.zero;
	public Vector2 EffectPos
	{
		get { return effectPos; }
		set { effectPos = value; }
	}

	bool isLineEffectRow = false;
	public bool IsLineEffectRow
	{
		get { return isLineEffectRow; }
		set { isLineEffectRow = value; }
	}
	
	bool isLineEffectColumn = false;
	public bool IsLineEffectColumn
	{
		get { return isLineEffectColumn; }
		set { isLineEffectColumn = value; }
	}


	/// <summary>
	/// Stays at int.MaxValue until CalcAvgPos runs, so whole-board lines built by the default
	/// constructor keep it.
	/// </summary>
	int avgX = int.MaxValue;
	int avgY = int.MaxValue;

	public OneLink()
	{
		chips = new List<ChipObject>();
	}
	public OneLink(List<ChipObject> chips)
	{
		// Copies the list, so the scanners can clear and reuse their buffer after creating a link.
		this.chips = new List<ChipObject>();
		this.chips.AddRange(chips);
	}

	#region Public Method
	public void Add(ChipObject chip)
	{
		chips.Add(chip);
	}
	
	// 平均の位置を算出する。
	public void CalcAvgPos()
	{
		int valX = 0;
		int valY = 0;
		foreach (ChipObject chip in chips)
		{
			valX += chip.FieldX;
			valY += chip.FieldY;
		}
		// Integer division truncates, and an empty link throws DivideByZeroException.
		avgX = valX / chips.Count;
		avgY = valY / chips.Count;
	}

	// 算出している平均の位置を取得する。
	public void GetAvgPos(out int avgX, out int avgY)
	{
		avgX = this.avgX;
		avgY = this.avgY;
	}
	// 他のリンクをマージ
	public void Marge(OneLink _val)
	{
		// Appends without checking for chips already present, so merged links can hold a chip
		// twice.
		foreach (ChipObject chip in _val.chips)
		{
			Add(chip);
		}
	}
	
	#endregion
}
