using UnityEngine;

/// <summary>
/// The party's shared hit points with their gauge. The gauge follows damage and recovery over
/// time; when it arrives, methodName is sent to the receiver given to Initialize.
/// </summary>
public class HitPointAggregateObject : MonoBehaviour
{
	// Gauge movement per second, as a share of the whole gauge.
	private const float GAUGE_SPEED = 1.0f;

	[SerializeField]
	private UISlider hpGauge;
	[SerializeField]
	private UILabel hpLabel;
	[SerializeField]
	private AttackPointLabel recoverPowerLabel;

	private int hitPoint;
	private int hitPointMax;
	private float gaugeValue = 1.0f;
	private bool isHPGaugeAnim = false;
	private GameObject receiver;
	private string methodName;

	public AttackPointLabel RecoverPowerLabel { get { return recoverPowerLabel; } }
	public bool IsHPGaugeAnim { get { return isHPGaugeAnim; } }

	public int HitPoint
	{
		get { return hitPoint; }
		set { hitPoint = Mathf.Clamp( value, 0, hitPointMax ); updateLabel(); }
	}

	public int HitPointMax
	{
		get { return hitPointMax; }
		set { hitPointMax = Mathf.Max( 0, value ); hitPoint = Mathf.Min( hitPoint, hitPointMax ); updateLabel(); }
	}

	/// <summary>
	/// Sets the gauge to the current hit points at once.
	/// </summary>
	public void Initialize(GameObject receiver, string methodName)
	{
		this.receiver = receiver;
		this.methodName = methodName;
		gaugeValue = TargetGauge;
		isHPGaugeAnim = false;
		if( hpGauge != null )
		{
			hpGauge.value = gaugeValue;
		}
		updateLabel();
	}

	public void AddDamage(float damage)
	{
		if( damage <= 0.0f )
		{
			return;
		}
		HitPoint = hitPoint - (int)damage;
		isHPGaugeAnim = true;
	}

	/// <summary>
	/// False when nothing was recovered (no points, or already full).
	/// </summary>
	public bool AddRecovery(int recovery)
	{
		if( recovery <= 0 || hitPoint >= hitPointMax )
		{
			return false;
		}
		HitPoint = hitPoint + recovery;
		isHPGaugeAnim = true;
		return true;
	}

	/// <summary>
	/// Moves the gauge one frame toward the hit points.
	/// </summary>
	public void UpdateDamageAnimation()
	{
		if( !isHPGaugeAnim )
		{
			return;
		}
		gaugeValue = Mathf.MoveTowards( gaugeValue, TargetGauge, GAUGE_SPEED * Time.deltaTime );
		if( hpGauge != null )
		{
			hpGauge.value = gaugeValue;
		}
		if( Mathf.Approximately( gaugeValue, TargetGauge ) )
		{
			isHPGaugeAnim = false;
			if( receiver != null && !string.IsNullOrEmpty( methodName ) )
			{
				receiver.SendMessage( methodName, SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	// Sent by the recovery charge effect when it reaches the label.
	private void createRecoveryPowerChargeEffect()
	{
		if( recoverPowerLabel != null )
		{
			recoverPowerLabel.setTextActive( true );
		}
	}

	private float TargetGauge
	{
		get { return ( hitPointMax <= 0 ) ? 0.0f : (float)hitPoint / hitPointMax; }
	}

	private void updateLabel()
	{
		if( hpLabel != null )
		{
			hpLabel.text = hitPoint + "/" + hitPointMax;
		}
	}
}
