/*
 * Starts an Animator either at once or after a delay timed by a StopWatch that Update polls, and
 * stores a callback. When OnFinishedAnimation is called, it runs that callback and then disables
 * both the Animator and this component, so each PlayOneShot call re-enables them before playing.
 */
using UnityEngine;

/// <summary>
/// Anim再生制御クラス
/// 再生終了時Delegateを呼び出す
/// </summary>
public class AnimatorController : MonoBehaviour {
	public Animator controlAnim;
	private StopWatch playTimeStopWatch ;
	private float delay;
	private bool isDelaying;
	private EventDelegate.Callback callBack;
	
	public void PlayOneShot()
	{
		PlayOneShot(null);
	}
	
	public void PlayOneShot(float delay)
	{
		PlayOneShot(delay, null);
	}
	
	public void PlayOneShot(EventDelegate.Callback callBack)
	{
		if(enabled == false)
		{
			enabled = true;
		}
		this.callBack = callBack;
		controlAnim.enabled = true;
	}

	public void PlayOneShot(float delay, EventDelegate.Callback callBack)
	{
		if(enabled == false)
		{
			enabled = true;
		}
		this.callBack = callBack;
		isDelaying = true;
		this.delay = delay;
		// The Animator stays disabled here; Update turns it on once the StopWatch reaches the
		// delay.
		playTimeStopWatch.Start();
	}
	
	private void OnFinishedAnimation()
	{
		if (callBack != null)
		{
			callBack();
		}
		controlAnim.enabled = false;
		enabled = false;
	}
	
	
	void Awake() {
		playTimeStopWatch = new StopWatch();
		controlAnim.enabled = false;
	}
	
	void Update() {
		if(isDelaying == false) return;
		// Once the delay has passed, isDelaying is cleared, so Update stops checking until the
		// next delayed PlayOneShot.
		if(delay <= playTimeStopWatch.ElapsedTime)
		{
			isDelaying = false;
			controlAnim.enabled = true;
		}
	}
}
