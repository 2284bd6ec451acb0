/*
 * Shows a two-part wave number as sprites: SetTextValue pads each number to two digits, and
 * SetText picks sprites named "wave" plus that text for the left and right UISprites. Both tweens
 * come from the same child, "tweenAnim"; they are disabled on Awake, rewound on Start and played
 * by EffectPlay.
 */
using UnityEngine;

public class TextWaveEffect : MonoBehaviour {

	public UISprite leftValue;
	public UISprite rightValue;
	
	private TweenAlpha tweenAlpha;
	private TweenPosition tweenPosition;

	// Use this for initialization
	private void Awake(){		
		tweenAlpha = this.transform.FindChild("tweenAnim").GetComponent<TweenAlpha>();
		tweenPosition = this.transform.FindChild("tweenAnim").GetComponent<TweenPosition>();
		tweenAlpha.enabled = false;
		tweenPosition.enabled = false;
	}

	// Use this for initialization
	private void Start () {

		this.EffectReset();
	}
	
	// Update is called once per frame
	private void Update () {
	}

	/// <summary>
	/// 数字値によるセット
	/// </summary>
	/// <param name="l_Val">L_val.</param>
	public void SetTextValue( int l_Val, int r_Val ){

		string tmp_left;
		string tmp_right;

		// Values below 10 get a leading zero: 3 becomes "03", giving sprite "wave03", while 12
		// gives "wave12"; a negative such as -1 also gets the zero and becomes "0-1".
		if( l_Val < 10 ) {
			tmp_left = "0" + l_Val.ToString();
		}
		else {
			tmp_left = l_Val.ToString();
		}

		if( r_Val < 10 ) {
			tmp_right = "0" + r_Val.ToString();
		}
		else {
			tmp_right = r_Val.ToString();
		}

		SetText( tmp_left, tmp_right );

	}

	public void SetText( string _left, string _right ) {

		leftValue.spriteName  = "wave" + _left;
		rightValue.spriteName = "wave" + _right;

	}

	public void EffectReset(){
		tweenAlpha.ResetToBeginning();
		tweenPosition.ResetToBeginning();
	}

	public void EffectPlay(){	
		tweenAlpha.enabled = true;
		tweenAlpha.Play();
		tweenPosition.enabled = true;
		tweenPosition.Play();
	}

}
