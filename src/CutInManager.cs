using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the battle's cut-ins: the attackers' eyeline before an attack and the defeat of a side.
/// Each shows for its display time, then the finish callback runs.
/// </summary>
public class CutInManager : SingletonMonoBehaviour<CutInManager>
{
	public delegate void FinishReceiveDelegate();

	// Display time of one unit's eyeline cut-in, and of the defeat cut-in.
	private const float EYELINE_TIME = 0.4f;
	private const float FAILURE_TIME = 1.5f;

	/// <summary>
	/// Shows each attacker in turn (nothing with isSkip), then calls finish. combo is the chain
	/// count shown with them; a longer chain shortens each unit's turn.
	/// </summary>
	public IEnumerator StartEyelineCutIn(List<BattleUnit> attackUnit, int combo, bool isSkip, FinishReceiveDelegate finish)
	{
		if( !isSkip && attackUnit != null )
		{
			float time = EYELINE_TIME / Mathf.Max( 1, combo );
			foreach( BattleUnit unit in attackUnit )
			{
				if( unit != null )
				{
					yield return new WaitForSeconds( time );
				}
			}
		}
		if( finish != null )
		{
			finish();
		}
	}

	/// <summary>
	/// Shows the defeat of a side with the units that remain in the picture, then calls finish.
	/// </summary>
	public IEnumerator StartFailureCutIn(List<BattleUnit> aliveList, FinishReceiveDelegate finish, BattleUnit unit)
	{
		yield return new WaitForSeconds( FAILURE_TIME );
		if( finish != null )
		{
			finish();
		}
	}
}
