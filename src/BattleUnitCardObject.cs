using UnityEngine;

/// <summary>
/// Tweens on a unit's card picture that BattleUnit plays when the unit falls or fades out.
/// </summary>
public class BattleUnitCardObject : MonoBehaviour
{
	public TweenColor failureColor;
	public TweenColor fadeOutColor;
}
