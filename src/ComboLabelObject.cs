/*
 * One pooled combo label whose active state doubles as its in-use flag. Awake hides it,
 * SetParameter shows it with its text and position, and Play restarts whichever tweens are
 * assigned. OnFinished hides it again so ComboLabel can reuse it.
 */
using UnityEngine;

/// <summary>
/// 連続攻撃数表示の単体パラメータ
/// </summary>
public class ComboLabelObject : MonoBehaviour
{
	[SerializeField]
	private	UILabel			valueLabel	= null;
	[SerializeField]
	private TweenAlpha		twnAlpha	= null;
	[SerializeField]
	private TweenPosition	twnPosition	= null;
	[SerializeField]
	private	TweenScale		twnScale	= null;

	public bool	IsActive{
		get{ return gameObject.activeSelf; }
	}

	public void Awake(){
		gameObject.SetActive( false );
	}

	/// <summary>
	/// ラベルにパラメータをセットする
	/// </summary>
	public void SetParameter( string value, Vector3 pos )
	{
		gameObject.SetActive( true );
		valueLabel.text = value;
        gameObject.transform.position = pos;
	}

	/// <summary>
	/// チェイン数表示演出再生
	/// </summary>
	public void Play()
	{
		// Alpha.
		if( twnAlpha != null ){
			// Resetting before playing makes a reused label run each tween from its beginning
			// instead of from where it last stopped.
			twnAlpha.ResetToBeginning();
			twnAlpha.PlayForward();
		}

		// Scale.
		if( twnScale != null ){
			twnScale.ResetToBeginning();
			twnScale.PlayForward();
		}

		// Position.
		if (twnPosition != null) {
			twnPosition.ResetToBeginning();
			twnPosition.PlayForward();
		}
	}

	/// <summary>
	/// チェイン数表示演出終了
	/// </summary>
	public void OnFinished()
	{
		gameObject.SetActive( false );
	}

}
