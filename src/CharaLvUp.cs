/*
 * Shows a level-up screen for each character in a quest result whose level changed, one at a time,
 * and calls a finish callback after the last. Initialize stores the result and callback.
 * nextCharacter skips characters whose level did not change, fills the labels and starts
 * startAnimation, which loads the card art, advances charaIndex and runs inAnimation. A
 * next-button press either starts outAnimation once the entrance is done, which chains back into
 * nextCharacter, or, mid-entrance, jumps every tween to its end and schedules outAnimation. The
 * coroutines share the phase field and the isWaitTween, isSkipWait and isAnimation flags so they
 * do not overlap.
 */
using UnityEngine;
using System.Collections;

public class CharaLvUp : MonoBehaviour
{
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel oldLevelLabel;
	[SerializeField]
	private UILabel oldAttackLabel;
	[SerializeField]
	private UILabel oldHitpointLabel;
	[SerializeField]
	private UILabel oldRecoveryLabel;
	[SerializeField]
	private UILabel newLevelLabel;
	[SerializeField]
	private UILabel newAttackLabel;
	[SerializeField]
	private UILabel newHitpointLabel;
	[SerializeField]
	private UILabel newRecoveryLabel;
	[SerializeField]
	private CardTexture cardTexture;
	[SerializeField]
	private GameObject bgObject;
	[SerializeField]
	private GameObject lvupImgObject;
	[SerializeField]
	private GameObject flushObject;

	/// <summary>
	/// True while an entrance or exit is running; onNextButton starts outAnimation only when this
	/// is false, and inAnimation clears it at its end.
	/// </summary>
	private bool isWaitTween = true;
	/// <summary>
	/// Voice resource of the shown character, stored before charaIndex moves on so inAnimation can
	/// still play it.
	/// </summary>
	private string currentVoice = string.Empty;
	/// <summary>
	/// Light, effect, arrow and dot tweens: inAnimation sets their duration and delay on every
	/// entrance, and a skip collapses them to near zero.
	/// </summary>
	public TweenScale light1;
	public TweenScale light2;
	public TweenScale light3;
	public TweenScale light4;
	public TweenScale eff1;
	public TweenScale lup1;
	public TweenScale arr1;
	public TweenScale arr2;
	public TweenPosition dot1;
	public TweenPosition dot2;
	public TweenPosition dot3;

	private QuestResultData tmpResult;
	/// <summary>
	/// Index of the next character to consider. startAnimation increments it before inAnimation
	/// runs, so inAnimation reads the shown character at charaIndex - 1.
	/// </summary>
	private int charaIndex;
	/// <summary>
	/// Count of entrances started; when above zero, the previous card texture is unloaded before a
	/// new one loads.
	/// </summary>
	private int animCount;
	private bool isFinished;
	/// <summary>
	/// Set by a skip and cleared by skipNext once it starts outAnimation, so presses during that
	/// half second are only logged.
	/// </summary>
	private bool isSkipWait;

	private EventDelegate.Callback finishCallback;
	/// <summary>
	/// Makes a second startAnimation call wait until the running entrance ends.
	/// </summary>
	private bool isAnimation;

	private ANIM_PHASE phase;

	/// <summary>
	/// CharacterParts polls this together with OpenStoryParts.IsFinished to decide when the result
	/// part can end.
	/// </summary>
	public bool IsFinished
	{
		get
		{
			return this.isFinished;
		}
		set
		{
			this.isFinished = value;
		}
	}

	/// <summary>
	/// Labels get zero placeholders and the background is hidden, so nothing shows until
	/// nextCharacter fills them.
	/// </summary>
	private void Awake()
	{
		charaIndex = 0;
		animCount = 0;
		nameLabel.text = string.Empty;
		oldLevelLabel.text = "0";
		oldAttackLabel.text = "0";
		oldHitpointLabel.text = "0";
		oldRecoveryLabel.text = "0";
		newLevelLabel.text = "0";
		newAttackLabel.text = "+0";
		newHitpointLabel.text = "+0";
		newRecoveryLabel.text = "+0";
		isWaitTween = true;
		bgObject.SetActive(false);
		isFinished = false;
	}

	/// <summary>
	/// nextCharacter reads tmpResult.charaData, so this must run first; the callback may be null.
	/// </summary>
	public void Initialize(QuestResultData data, EventDelegate.Callback finishCallback = null)
	{
		this.tmpResult = data;
		this.finishCallback = finishCallback;
	}

	public void nextCharacter()
	{

		// Set when the skip loop below runs past the end of the array.
		bool isFinishEarly = false;
		// No characters left: hide the panel, mark finished and notify the owner.
		if (tmpResult.charaData.Length <= charaIndex)
		{
			bgObject.SetActive(false);
			isFinished = true;
			if (finishCallback != null)
			{
				finishCallback();
			}
		}
		else
		{
			// Characters whose level did not change get no screen. With oldLv/nowLevel pairs
			// (5,5),(3,4) and charaIndex 0, the loop stops at index 1. If every remaining entry is
			// unchanged, it reaches the end and finishes like the branch above.
			if (this.tmpResult.charaData[this.charaIndex].oldLv == this.tmpResult.charaData[this.charaIndex].nowLevel)
			{
				while (this.tmpResult.charaData[this.charaIndex].oldLv == this.tmpResult.charaData[this.charaIndex].nowLevel)
				{
					charaIndex++;
					if (tmpResult.charaData.Length <= charaIndex)
					{
						bgObject.SetActive(false);
						if (finishCallback != null)
						{
							finishCallback();
						}
						isFinishEarly = true;
						break;
					}
				}
			}

			if (isFinishEarly)
			{
				isFinished = true;
				return;
			}

			isWaitTween = true;
			bgObject.SetActive(true);
			nameLabel.text = tmpResult.charaData[charaIndex].characterName;
			oldLevelLabel.text = string.Empty + tmpResult.charaData[charaIndex].oldLv;
			oldAttackLabel.text = string.Empty + tmpResult.charaData[charaIndex].oldAtk;
			oldHitpointLabel.text = string.Empty + tmpResult.charaData[charaIndex].oldHp;
			oldRecoveryLabel.text = string.Empty + tmpResult.charaData[charaIndex].oldRec;
			newLevelLabel.text = string.Empty + tmpResult.charaData[charaIndex].nowLevel;
			// Gains are shown as differences; oldAtk 120 and newAtk 135 gives "+15".
			newAttackLabel.text = "+" + (tmpResult.charaData[charaIndex].newAtk - tmpResult.charaData[charaIndex].oldAtk);
			newHitpointLabel.text = "+" + (tmpResult.charaData[charaIndex].newHp - tmpResult.charaData[charaIndex].oldHp);
			newRecoveryLabel.text = "+" + (tmpResult.charaData[charaIndex].newRec - tmpResult.charaData[charaIndex].oldRec);
			// From the second entrance on, the previous card art is released first.
			if (animCount > 0)
			{
				cardTexture.UnLoadCardTexture(true);
			}
			StartCoroutine(startAnimation());
		}
	}

	/// <summary>
	/// Waits for any running entrance, loads the full card art, records the voice, then advances
	/// charaIndex and animCount and runs inAnimation.
	/// </summary>
	public IEnumerator startAnimation()
	{
		while (isAnimation == true)
		{
			yield return null;
		}

		isAnimation = true;

		yield return StartCoroutine(cardTexture.Load(tmpResult.charaData[charaIndex].resource, CardTexture.CardType.Full, false));
		currentVoice = tmpResult.charaData[charaIndex].vres;

		// Advanced after the load, so inAnimation uses charaIndex - 1 and the next nextCharacter
		// call starts from the following entry.
		charaIndex++;
		animCount++;
		yield return StartCoroutine(inAnimation());

		isAnimation = false;

	}

	/// <summary>
	/// Resets tween timings, plays the status and character tweens, then the voice and effect, then
	/// a gain tween for each stat that changed. phase goes WAIT, START, FINISH; a skip during START
	/// switches it to SKIP so the timed waits are bypassed.
	/// </summary>
	public IEnumerator inAnimation()
	{
		// While phase is WAIT, onNextButton ignores presses.
		phase = ANIM_PHASE.WAIT;
		light1.duration = 0.4f;
		light1.delay = 0f;

		light2.duration = 0.5f;
		light2.delay = 0.2f;

		light3.duration = 0.5f;
		light3.delay = 1f;

		light4.duration = 0.4f;
		light4.delay = 0f;

		eff1.duration = 0.5f;
		eff1.delay = 0f;

		lup1.duration = 0.2f;
		lup1.delay = 0.2f;

		arr1.duration = 0.4f;
		arr1.delay = 0.2f;

		arr2.duration = 0.2f;
		arr2.delay = 0f;

		dot1.duration = 0.2f;
		dot1.delay = 0f;

		dot2.duration = 0.2f;
		dot2.delay = 0.2f;

		dot3.duration = 0.2f;
		dot3.delay = 0.2f;

		// Tween groups are looked up by name on this object; a missing group is not played.
		MultiTweenerController statustween = MultiTweenerController.GetTweener(gameObject, "lvup_status");
		MultiTweenerController charatween = MultiTweenerController.GetTweener(gameObject, "lvupchara");
		MultiTweenerController effectatween = MultiTweenerController.GetTweener(gameObject, "lvupeffect");

		if (statustween != null)
		{
			statustween.setDuration(0.2f);
			statustween.setDelay(0.5f);
			statustween.Play();
		}

		if (charatween != null)
		{
			charatween.setDuration(0.2f);
			charatween.setDelay(0.5f);
			charatween.Play();
		}

		// From here a press takes the skip path in onNextButton.
		phase = ANIM_PHASE.START;
		yield return StartCoroutine(statustween.WaitTween());
		yield return StartCoroutine(charatween.WaitTween());

		SingletonMonoBehaviour<SoundManager>.Instance.PlayRandomVoice(currentVoice, SoundManager.SituationType.evolution);

		if (effectatween != null)
		{
			effectatween.Play();
			// lightEffect runs alongside and is not awaited.
			StartCoroutine(lightEffect());
		}

		MultiTweenerController attackuptween = MultiTweenerController.GetTweener(gameObject, "attack_add");
		MultiTweenerController hpuptween = MultiTweenerController.GetTweener(gameObject, "hp_add");
		MultiTweenerController recuptween = MultiTweenerController.GetTweener(gameObject, "rec_add");

		// Checked after the waits above, so a skip during the status or character tweens lands in
		// the else branch.
		if (phase != ANIM_PHASE.SKIP)
		{
			// Each changed stat plays its tween and, 0.3 s later, a sound; changed stats are
			// staggered by 0.1 s. If hp and recovery changed but attack did not, hp starts at 0.8
			// s and recovery at 0.9 s.
			yield return new WaitForSeconds(0.8f);

			if (tmpResult.charaData[charaIndex - 1].newHp - tmpResult.charaData[charaIndex - 1].oldHp != 0)
			{
				if (hpuptween != null)
				{
					hpuptween.setDuration(0.25f);
					hpuptween.setDelay(0.05f);
					hpuptween.Play();
				}
				StartCoroutine(playStatusSe(0.3f));
				yield return new WaitForSeconds(0.1f);
			}

			if (tmpResult.charaData[charaIndex - 1].newAtk - tmpResult.charaData[charaIndex - 1].oldAtk != 0)
			{
				if (attackuptween != null)
				{
					attackuptween.setDuration(0.25f);
					attackuptween.setDelay(0.05f);
					attackuptween.Play();
				}
				StartCoroutine(playStatusSe(0.3f));
				yield return new WaitForSeconds(0.1f);
			}

			if (tmpResult.charaData[charaIndex - 1].newRec - tmpResult.charaData[charaIndex - 1].oldRec != 0)
			{
				if (recuptween != null)
				{
					recuptween.setDuration(0.25f);
					recuptween.setDelay(0.05f);
					recuptween.Play();
				}
				StartCoroutine(playStatusSe(0.3f));
				yield return new WaitForSeconds(0.1f);
			}

			// All three gain tweens must end before the entrance counts as finished.
			yield return StartCoroutine(attackuptween.WaitTween());
			yield return StartCoroutine(hpuptween.WaitTween());
			yield return StartCoroutine(recuptween.WaitTween());
		}
		else
		{
			yield return new WaitForSeconds(0.1f);
		}

		// FINISH releases outAnimation's wait loop, and clearing isWaitTween lets the next button
		// start the exit.
		phase = ANIM_PHASE.FINISH;
		isWaitTween = false;
	}

	/// <summary>
	/// Plays the stat sound after f seconds, or at once if a skip has already happened.
	/// </summary>
	private IEnumerator playStatusSe(float f)
	{
		if (phase != ANIM_PHASE.SKIP)
		{
			yield return new WaitForSeconds(f);
		}
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Result1", 0.5f);
	}

	/// <summary>
	/// Normally shows the flash at full scale after 0.9 s and plays the sound 0.1 s later; after a
	/// skip it plays the sound at once and leaves the flash to onNextButton.
	/// </summary>
	private IEnumerator lightEffect()
	{
		if (phase != ANIM_PHASE.SKIP)
		{
			yield return new WaitForSeconds(0.9f);
			flushObject.transform.localScale = new Vector3(1f, 1f, 1f);
			yield return new WaitForSeconds(0.1f);
		}
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Composition6", 0.5f);
	}

	/// <summary>
	/// Reverses the gain, status and character tweens, waits for the last two, hides the effect
	/// pieces, then waits for inAnimation to reach FINISH before showing the next character, so a
	/// skip cannot advance while the entrance coroutine still runs.
	/// </summary>
	public IEnumerator outAnimation()
	{
		isWaitTween = true;
		MultiTweenerController statustween = MultiTweenerController.GetTweener(gameObject, "lvup_status");
		MultiTweenerController charatween = MultiTweenerController.GetTweener(gameObject, "lvupchara");
		MultiTweenerController effectatween = MultiTweenerController.GetTweener(gameObject, "lvupeffect");
		MultiTweenerController attackuptween = MultiTweenerController.GetTweener(gameObject, "attack_add");
		MultiTweenerController hpuptween = MultiTweenerController.GetTweener(gameObject, "hp_add");
		MultiTweenerController recuptween = MultiTweenerController.GetTweener(gameObject, "rec_add");

		if (attackuptween != null)
		{
			attackuptween.Play(false);
		}
		if (hpuptween != null)
		{
			hpuptween.Play(false);
		}
		if (recuptween != null)
		{
			recuptween.Play(false);
		}

		if (statustween != null)
		{
			// The delay is cleared so the reverse starts at once instead of after the 0.5 s
			// entrance delay.
			statustween.setDelay(0);
			statustween.Play(false);
		}
		if (charatween != null)
		{
			charatween.setDelay(0);
			charatween.Play(false);
		}

		yield return StartCoroutine(statustween.WaitTween());
		yield return StartCoroutine(charatween.WaitTween());

		if (effectatween != null)
		{
			effectatween.Stop();
			lvupImgObject.transform.localScale = new Vector3(0f, 0f, 0f);
			flushObject.transform.localScale = new Vector3(0f, 0f, 0f);
		}

		while (phase != ANIM_PHASE.FINISH)
		{
			yield return null;
		}

		nextCharacter();
	}

	/// <summary>
	/// If the entrance is done and no skip is pending, the exit starts. During START, everything
	/// jumps to its end and the exit follows 0.5 s later. If a skip is pending, the press is only
	/// logged. In WAIT, SKIP or FINISH with isWaitTween still true, nothing happens.
	/// </summary>
	public void onNextButton()
	{
		if (isWaitTween == false)
		{
			MBEDebug.Log("[onNextButton]isWaitTween");
			if (isSkipWait == false)
			{
				MBEDebug.Log("[onNextButton]isSkipWait");
				StartCoroutine(outAnimation());
			}
		}
		else if (isSkipWait == false)
		{
			MultiTweenerController statustween = MultiTweenerController.GetTweener(gameObject, "lvup_status");
			MultiTweenerController charatween = MultiTweenerController.GetTweener(gameObject, "lvupchara");
			MultiTweenerController effectatween = MultiTweenerController.GetTweener(gameObject, "lvupeffect");
			MultiTweenerController attackuptween = MultiTweenerController.GetTweener(gameObject, "attack_add");
			MultiTweenerController hpuptween = MultiTweenerController.GetTweener(gameObject, "hp_add");
			MultiTweenerController recuptween = MultiTweenerController.GetTweener(gameObject, "rec_add");
			switch (phase)
			{
				case ANIM_PHASE.WAIT:
					break;
				case ANIM_PHASE.START:
					// SKIP makes inAnimation, playStatusSe and lightEffect drop their timed waits.
					phase = ANIM_PHASE.SKIP;
					isSkipWait = true;
					if (attackuptween != null)
					{
						attackuptween.setDelay(0f);
						// A near-zero duration makes each group reach its end almost at once.
						attackuptween.setDuration(0.00001f);
						attackuptween.Play();
					}
					if (hpuptween != null)
					{
						hpuptween.setDelay(0f);
						hpuptween.setDuration(0.00001f);
						hpuptween.Play();
					}
					if (recuptween != null)
					{
						recuptween.setDelay(0f);
						recuptween.setDuration(0.00001f);
						recuptween.Play();
					}
					if (statustween != null)
					{
						statustween.setDelay(0f);
						statustween.setDuration(0.00001f);
						statustween.Play();
					}
					if (charatween != null)
					{
						charatween.setDelay(0f);
						charatween.setDuration(0.00001f);
						charatween.Play();
					}
					if (effectatween != null)
					{
						// Reset followed by factor 1 puts the effect group in its end state.
						effectatween.Reset();
						effectatween.setFactor(1f);
						effectatween.setDelay(0f);
						effectatween.setDuration(0f);
						effectatween.Play();
						// Each tween is set just short of complete with a tiny duration so it
						// finishes almost at once; effSpeedReset restores the light durations
						// shortly after.
						light1.duration = 0.000001f;
						light1.delay = 0f;
						light1.tweenFactor = 0.999999f;
						light2.duration = 0.000001f;
						light2.delay = 0f;
						light2.tweenFactor = 0.999999f;
						light3.duration = 0.000001f;
						light3.delay = 0f;
						light3.tweenFactor = 0.999999f;
						light4.duration = 0.000001f;
						light4.delay = 0f;
						light4.tweenFactor = 0.999999f;

						eff1.duration = 0.000001f;
						eff1.delay = 0f;
						eff1.tweenFactor = 0.999999f;

						lup1.duration = 0.000001f;
						lup1.delay = 0f;
						lup1.tweenFactor = 0.999999f;

						arr1.duration = 0.000001f;
						arr1.delay = 0f;
						arr1.tweenFactor = 0.999999f;

						arr2.duration = 0.000001f;
						arr2.delay = 0f;
						arr2.tweenFactor = 0.999999f;

						dot1.duration = 0.000001f;
						dot1.delay = 0f;
						dot1.tweenFactor = 0.999999f;

						dot2.duration = 0.000001f;
						dot2.delay = 0f;
						dot2.tweenFactor = 0.999999f;

						dot3.duration = 0.000001f;
						dot3.delay = 0f;
						dot3.tweenFactor = 0.999999f;
					}

					// Shows at once the flash that lightEffect would show after 0.9 s.
					flushObject.transform.localScale = new Vector3(1f, 1f, 1f);
					StartCoroutine(effSpeedReset());
					StartCoroutine(skipNext());
					break;
				case ANIM_PHASE.SKIP:
					break;
				case ANIM_PHASE.FINISH:
					break;
			}
		}
		else
		{
			MBEDebug.Log("[onNextButton]isSkipWait now");
		}
	}

	/// <summary>
	/// After 0.01 s, restores the four light durations; the other timings stay as set until the
	/// next inAnimation resets them.
	/// </summary>
	private IEnumerator effSpeedReset()
	{
		yield return new WaitForSeconds(0.01f);
		light1.duration = 0.4f;
		light2.duration = 0.5f;
		light3.duration = 0.5f;
		light4.duration = 0.4f;
	}

	/// <summary>
	/// Leaves the skipped end state on screen for 0.5 s, then starts the exit and clears isSkipWait
	/// so presses are handled again.
	/// </summary>
	private IEnumerator skipNext()
	{
		MBEDebug.Log("skipNext");
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(outAnimation());
		isSkipWait = false;
	}

	/// <summary>
	/// WAIT while setting up, START while tweens run, SKIP after a press cut the entrance short,
	/// FINISH once it is done.
	/// </summary>
	private enum ANIM_PHASE
	{
		WAIT = 0,
		START = 1,
		SKIP = 2,
		FINISH = 3,
	}
}
