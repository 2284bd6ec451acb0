/*
 * A tutorial battle runnable that adds nothing to its base class.
 */
using UnityEngine;

public class TutorialSecondBattleRunnable : TutorialBattleRunnable
{
	public TutorialSecondBattleRunnable() {}
}
