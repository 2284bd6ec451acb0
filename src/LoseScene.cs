/*
 * Loss screen that plays the lose jingle and hands control back to the battle scene. animation()
 * alternates: one call marks the start and plays the jingle, the next tells the stored BattleScene
 * the scene ended, clears it, restores the animator speed saved in Initialize and deactivates the
 * object. OnClickSkip makes the animator run far faster.
 */
using UnityEngine;
using System.Collections;

public class LoseScene : Scene {
	public static BattleScene s_battleScene;

	[SerializeField]
	private Animator loseAnimator;

	private float orgSpeed;
	private bool isStart;

	protected sealed override void Initialize ()
	{
		isGetAppInfo = false;
		orgSpeed = loseAnimator.speed;
	}

	protected override IEnumerator LoadCoroutine ()
	{
		yield break;
	}

	protected sealed override IEnumerator EndCoroutine ()
	{
		yield break;
	}

	public void startAnimation()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM ("jingle_Puzzle2", 0.25f, 0.3f, false,0f);
	}

	public void animation()
	{
		if (isStart) {
			if (s_battleScene != null) {
				s_battleScene.endLoseScene ();
			}
			s_battleScene = null;
			loseAnimator.speed = orgSpeed;
			gameObject.SetActive (false);
			isStart = false;
		} else {
			isStart = true;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM ("jingle_Puzzle2", 0.25f, 0.3f, false,0f);
		}
	}

	public void OnClickSkip() {
		loseAnimator.speed = 10000f;
	}
}
