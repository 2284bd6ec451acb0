/*
 * Drives two child tweens found by name: a TweenAlpha on "tweenBgAnim" and a TweenPosition on
 * "tweenTxtAnim". Awake finds and disables them, Start rewinds them, and EffectReset rewinds them
 * and clears the finish flag. EffectPlay enables and plays both tweens. EffectEnd sets the flag
 * that isEffectEnd reports.
 */
using UnityEngine;

public class TextActionEffect : MonoBehaviour {

	private TweenAlpha     tweenAlpha;
	private TweenPosition  tweenPosition;
	private bool isFinish  = false;

	// Use this for initialization
	private void Awake()
	{
		tweenAlpha    = this.transform.FindChild("tweenBgAnim").GetComponent<TweenAlpha>();
		tweenPosition = this.transform.FindChild("tweenTxtAnim").GetComponent<TweenPosition>();

		tweenAlpha.enabled    = false;
		tweenPosition.enabled = false;
	}

	// Use this for initialization
	private void Start () {

		this.EffectReset();

	}
	
	// Update is called once per frame
	private void Update () {
	
	}

	public void EffectReset(){
		tweenAlpha.ResetToBeginning();
		tweenPosition.ResetToBeginning();

		isFinish  = false;
	}

	public void EffectPlay(){	
		tweenAlpha.enabled = true;
		tweenAlpha.Play();
		tweenPosition.enabled = true;
		tweenPosition.Play();
	}

	public void EffectEnd(){
		isFinish = true;
	}

	public bool  isEffectEnd(){
		return isFinish;
	}

}
