using UnityEngine;

/// <summary>
/// Constants of the puzzle field: 7 columns by 6 visible rows (see ChipManager.createChipMap).
/// </summary>
public static class Define
{
	public const int CHIP_FIELD_WIDTH = 7;
	public const int CHIP_FIELD_HEIGHT = 6;
	public const float toRad = Mathf.PI / 180f;
}
