/*
 * Animates a UILabel that shows an attack point total. AddPointAndBigAnim_Wait waits, activates
 * the object and sets a target value. Update then counts the shown value up toward that target for
 * half a second while the label swells and rises along a sine arc. Once time passes
 * DAMAGE_DISP_TIME, Update snaps the label to the final value and its resting position. The status
 * enum advances at the end of each Update through OnChangeStatus, and Hide zeroes the counters and
 * deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class AttackPointLabel : MonoBehaviour
{

	public UILabel label;
	private Vector3 currentScale;

	private const float GRAVITY = -55.0F;
	private const float FIRST_SPEED = 6.0f;

	/// <summary>
	/// Value currently shown, kept as a float but truncated to int for the label and for
	/// _CurrentPoint.
	/// </summary>
	private float currentPoint;
	private const float DAMAGE_DISP_TIME = 0.5f;

	private Vector3 FirstPosition;
	
	// 速度
	private float speed;
	
	private enum STATUS
	{
		NONE,
		JUMP,
		LAND,
		FADE_OUT,
		HIDE,
	}
	
	private STATUS currentStatus = STATUS.HIDE;
	private STATUS nextStatus;

	private float addNumPerFrame;
	private int limitNum;

	private float time;

	public int _CurrentPoint {
		get { return (int)currentPoint; }
	}

	// Use this for initialization
	private void Start()
	{
		FirstPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update()
	{
		// Once time passes 0.5 s this branch runs every frame and time stops growing, so the label
		// stays fixed at limitNum until AddPointAndBigAnim_Wait sets time back to 0.
		if( time > DAMAGE_DISP_TIME ) {
			transform.localPosition = FirstPosition;
			transform.localScale = Vector3.one;
			currentPoint = limitNum;
			label.text = ( (int)currentPoint ).ToString();
			nextStatus = STATUS.LAND;
		}
		else {
			// The degree conversion cancels out, leaving sin(PI * time / 0.5): time 0.25 gives 1,
			// so the scale is 1.8 and the label is raised 100 units, while time 0 and 0.5 give 0,
			// which is the resting pose.
			float _rad = Mathf.Sin( Mathf.PI * (180.0f * (time / DAMAGE_DISP_TIME)) / 180.0f );
			transform.localScale = Vector3.one + Vector3.one * 0.8f * _rad;
			transform.localPosition = new Vector3( FirstPosition.x, FirstPosition.y + (100.0f * _rad), FirstPosition.z );
			
			if( currentPoint < limitNum ) {

				float Diff = limitNum - currentPoint;
				// The rate is recomputed each frame from the remaining gap, so steps shrink near
				// the target: a gap of 100 with deltaTime 0.016 gives 100 / 0.5 * 0.016 = 3.2,
				// which rounds to 3.
				addNumPerFrame = Diff / DAMAGE_DISP_TIME;

				float CrtAdd = addNumPerFrame * Time.deltaTime;
				// A positive step below 1 is raised to 1 so rounding can never leave the count
				// stuck short of the target.
				if( 0 < CrtAdd && CrtAdd < 1 ) CrtAdd = 1f;
				currentPoint += Mathf.RoundToInt(CrtAdd);

				if( limitNum < currentPoint )
					currentPoint = limitNum;

				label.text = ((int)currentPoint).ToString();
			}

			time += Time.deltaTime;
		}

		// OnChangeStatus can set nextStatus again: after LAND is handled, currentStatus is LAND
		// while nextStatus is FADE_OUT, so FADE_OUT is processed on the following frame.
		if( currentStatus != nextStatus ) {
			OnChangeStatus( nextStatus );
			currentStatus = nextStatus;
		}
	}

	/// <summary>
	/// StartPoint.
	/// </summary>
	public IEnumerator AddPointAndBigAnim_Wait( int point, float waitSecond) {

		yield return new WaitForSeconds(waitSecond);

		this.gameObject.SetActive(true);
		nextStatus = AttackPointLabel.STATUS.JUMP;

		// Counting starts from the value already shown, so a second call counts up from the
		// previous total rather than from zero.
		int crtPoint = (int)currentPoint;
		label.text = crtPoint.ToString();
		speed = FIRST_SPEED;

		limitNum = point;

		float Diff = point - currentPoint;
		addNumPerFrame = Diff / DAMAGE_DISP_TIME;

		// Resetting time restarts both the bounce and the counting in Update.
		time = 0.0f;

	}

	private void OnChangeStatus( STATUS next ) {

		switch( next )
		{
		case STATUS.JUMP:
			break;
		case STATUS.LAND:
			nextStatus = STATUS.FADE_OUT;
			break;
		case STATUS.FADE_OUT:
			break;
		case STATUS.HIDE:
			break;
		}
	}

	/// <summary>
	///  総合攻撃ポイント設定用
	/// </summary>
	/// <param name="point">Point.</param>
	public void SetStandardAttackPoint( float point ) {
		currentPoint = (int)point;
		label.text = currentPoint.ToString();
	}

	/// <summary>
	/// デバッグ用
	/// </summary>
	/// <param name="color">Color.</param>
	public void SetLabelColor(Color color )
	{
		label.color = color;
	}

	/// <summary>
	/// 攻撃ポイント表示を０に戻す。
	/// </summary>
	public void ResetPoint() {
		currentPoint = 0.0f;
	}

	/// <summary>
	/// はてなを消す
	/// </summary>
	public void Hide()
	{
		addNumPerFrame = 0;
		ResetPoint();
		time = 0.0f;
		limitNum = 0;
		label.text = limitNum.ToString();

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// ラベルスクリプトの表示/非表示
	/// </summary>
	/// <param name="isActive">If set to <c>true</c> is active.</param>
	public void setTextActive( bool isActive ) {
		// The call has an effect only while a positive target is set; after Hide, limitNum is 0
		// and the label's enabled state is left unchanged.
		if( limitNum > 0 ) {
			label.enabled = isActive;
		}
	}
	
}
