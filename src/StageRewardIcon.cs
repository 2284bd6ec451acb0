/*
 * Plays this icon's "rget" tween, if present, with a 0.3 s duration after a 0.2 s delay.
 */
using UnityEngine;
/// <summary>
/// ステージクリア報酬用アイテム制御.
/// </summary>
public class StageRewardIcon : MonoBehaviour {
	public void startTween() {
		MultiTweenerController tween = MultiTweenerController.GetTweener(gameObject,"rget");
		if(tween != null) {
			tween.setDuration(0.3f);
			tween.setDelay(0.2f);
			tween.Play();
		}
	}
}
