using UnityEngine;
using System.Collections;

/// <summary>
/// A class that manages the game usage time.
/// </summary>
public class ControlTimeManager : SingletonMonoBehaviour<ControlTimeManager>
{
	#region Constant Variables

	// === Time limit value (seconds) ===
	/// <summary>
	/// Pazzle's time limit value (seconds)
	/// </summary>
	public const float DEFAULT_TIME = 5.0f;

	#endregion

	#region Serialize variable

	/// <summary>
	/// Remaining time
	/// </summary>
	[SerializeField]
	private float activeTime;
		
	/// <summary>
	/// Time until hiding
	/// </summary>
	[SerializeField]
	private float invisibleTime;

	/// <summary>
	/// Maximum value of time
	/// </summary>
	[SerializeField]
	private float activeTimeMax;
	
	/// <summary>
	/// Maximum value of time
	/// </summary>
	[SerializeField]
	private float timeMax;

	/// <summary>
	/// Additional time from the skill
	/// </summary>
	[SerializeField]
	private float skillAdditiveTime;


	[SerializeField]
	private bool isActive;
	
	[SerializeField]
	private bool isStart;
	
	[SerializeField]
	private bool isTimeUp;
	
	[SerializeField]
	private bool isInitialize;
	
	[SerializeField]
	private bool isTimeStop;

	[SerializeField]
	private bool isDebugInfinityPuzzleSwitch;

	[SerializeField]
	private bool isDebugOpenMenu;


	private bool islabel = false;

	private Coroutine timeCoroutine;

	/// <summary>
	/// Label that shows the remaining time
	/// </summary>
	[SerializeField]
	private UILabel TimerLabel;
	#endregion


	
	#region Get/Set
	/// <summary>
	/// Get of time of game use
	/// </summary>
	public float GameTime
	{
		get { return activeTime; }
		// Increases apply at once. Decreases count down at 6 seconds of game time per real second,
		// so 10 to 4 takes about one second. Each set starts a new coroutine.
		set
		{
			if (timeCoroutine != null) StopCoroutine(timeCoroutine);
			timeCoroutine = StartCoroutine(timeAnimation(activeTime, value, 6.0f));
		}
	}
	
	/// <summary>
	/// Skill additional time Get / Set
	/// </summary>
	public float SkillAdditiveTime
	{
		get { return skillAdditiveTime; }
		set { skillAdditiveTime = value; }
	}

	/// <summary>
	/// Get of maximum value of game use time
	/// </summary>
	public float GameTimeMax
	{
		get { return activeTimeMax; }
	}

	/// <summary>
	/// Get whether active or not
	/// </summary>
	public bool IsActive
	{
		get { return isActive; }
	}

	/// <summary>
	/// Did the time finish?
	/// </summary>
	public bool IsTimeUp
	{
		get { return isTimeUp; }
	}

	/// <summary>
	/// Has it started?
	/// </summary>
	public bool IsStart
	{
		get { return isStart; }
	}

	/// <summary>
	/// Is it initialized?
	/// </summary>
	public bool IsInitialize
	{
		get { return isInitialize; }
	}
	
	/// <summary>
	/// Get current real time
	/// </summary>
	public float GlobalTime
	{
		get { return Time.time; }
	}

	/// <summary>
	/// Calculate maximum value of time
	/// </summary>
	public float TimeMax
	{
		// Never below 1 second, so a negative skill time cannot empty the limit: timeMax 5 with
		// skillAdditiveTime -10 gives 1.
		get { return Mathf.Max(1.0f, timeMax + skillAdditiveTime); }
	}

	/// <summary>
	/// DebugInfinityPuzzle Switch
	/// </summary>
	public bool IsDebugInfinityPuzzleSwitch
	{
		get { return isDebugInfinityPuzzleSwitch; }
		set { isDebugInfinityPuzzleSwitch = value; }
	}

	/// <summary>
	/// DebugOpenMenu Switch
	/// </summary>
	public bool IsDebugOpenMenu
	{
		get { return isDebugOpenMenu; }
		set { isDebugOpenMenu = value; }
	}
	#endregion


	/// <summary>
	/// Time to stop
	/// </summary>
	public void TimerStop()
	{
		isTimeStop = true;
	}

	/// <summary>
	/// Time to resume
	/// </summary>
	public void TimerStart()
	{
		isTimeStop = false;
	}

	/// <summary>
	/// Awake
	/// </summary>
	public void Awake()
	{
		// Initiale variable state
		activeTime				= 0.0f;
		activeTimeMax			= 0.0f;
		timeMax					= 0.0f;
		skillAdditiveTime		= 0.0f;
		isActive				= false;
		isStart					= false;
		isTimeUp				= false;
		isInitialize			= false;
		isTimeStop				= false;
		isDebugInfinityPuzzleSwitch = false;
		isDebugOpenMenu			= false;

		// The label shows "0.0" until Initialize and Update run.
		SetLabel(0.0f);
	}

	/// <summary>
	/// It is called from other classes when using this class to recalculate time.
	/// </summary>
	/// <param name="_GameTimeMax">Maximum time</param>
	public void Initialize(float _GameTimeMax = 0.0f)
	{
		// When the setting value is unspecified, it becomes constant value time. When specified, the setting time is set.
		if (_GameTimeMax <= 0.0f)
		{
			timeMax = DEFAULT_TIME;
		}
		else
		{
			timeMax = _GameTimeMax;
		}

		// Setting the time limit
		activeTimeMax = timeMax;

		// Complete initialization
		isInitialize = true;
		
		// Reset time
		Reset();
	}

	/// 時間加算アニメーション
	public IEnumerator timeAnimation(float from, float to, float speed) {
		// A target of zero or less still ends the time at once through TimeUp.
		if(from<to) {
			activeTime = to;
			if( activeTime <= 0.0f ) TimeUp();
			yield break;
		}
		activeTime = from;
		while( activeTime>to ){
			activeTime -= Time.deltaTime*speed;
			yield return null;
		}
		activeTime = to;
		if( activeTime <= 0.0f ) TimeUp();
	}

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		/// When initialization is not complete, do not perform anything.
		if (!isInitialize) return;

		/// If you stop time, do not do anything
		if (isTimeStop) return;

		// To time count process
		if (isStart && isActive && !isTimeUp && activeTime > 0.0f)
		{
			// Time count processing
			activeTime -= Time.deltaTime;

			// Time's up.
			if (activeTime <= 0.0f)
			{
				/// Time's up.
				TimeUp();
			}

			// Reflected on the text
			SetLabel(activeTime);
		}
		// Processing before starting time count
		else if (!isStart && !isTimeUp)
		{
			// Reflected on the text
			SetLabel(activeTimeMax);
		}
	}


	/// <summary>
	///  設定
	/// </summary>
	/// <param name="_time"></param>
	private void SetLabel(float _time)
	{
		// Label is null, everything skipped
		if (TimerLabel == null) return;

		// Rounds to one decimal before formatting, so 4.96 shows "5.0".
		float t = Mathf.Round(_time * 10) / 10;
		TimerLabel.text = t.ToString("f1");
	}

	#region Time control

	/// <summary>
	/// Pause
	/// </summary>
	public void Pause()
	{
		MBEDebug.Log("== ControlTime Pause == ");

		// Set invalid flag
		isActive = false;
	}

	/// <summary>
	/// Start
	/// </summary>
	public void Start()
	{
		MBEDebug.Log("== ControlTime Start == ");

		// Enable flag is set, start flag is set
		isStart		= true;
		isActive	= true;

		// With the debug infinity switch on, a stop set by TimerStop survives Start and the count
		// stays frozen.
		if (!isDebugInfinityPuzzleSwitch)
		{
			isTimeStop = false;
		}
	}

	/// <summary>
	/// Time to initialize
	/// </summary>
	public void Reset()
	{
		MBEDebug.Log("== ControlTime Reset == ");

		// Set working variables
		activeTime		= TimeMax;
		// TimeMax includes skillAdditiveTime, so a skill bonus must be set before Reset or
		// Initialize to lengthen the limit.
		activeTimeMax	= TimeMax;

		// Set flag
		isStart		= false;
		isTimeUp	= false;
		// isStart is false here, so Update shows the full limit in the label until Start is
		// called.
		isActive	= true;

		isTimeStop	= false;
	}

	/// <summary>
	/// ResetTime
	/// </summary>
	public void ResetTime()
	{
		MBEDebug.Log("== ControlTime ResetTime == ");

		// Set working variables
		activeTime = TimeMax;
	}

	
	/// <summary>
	/// TimeUp
	/// </summary>
	public void TimeUp()
	{
		// ControlTimerObject's update runs before isTimeUp is set, so it still sees that flag as
		// false.
		activeTime = 0.0f;
		
		// To update the last
		SingletonMonoBehaviour<ControlTimerObject>.Instance.Update();

		// Set flag
		isTimeUp = true;
		isActive = true;

		// Set text
		SetLabel(activeTime);
	}
	
	/// <summary>
	/// AddTime
	/// </summary>
	public void AddTime(float _add)
	{
		activeTime += _add;
		
		// Extend time limit
		if (activeTime > activeTimeMax)
		{
			// The limit grows by the full addition, not to the new time: active 4, max 5, add 3
			// gives active 7, max 8.
			activeTimeMax += _add;
		}
		
		// Maximum time 99s
		if (activeTimeMax >= 100.0f)
		{
			// Any limit of 100 or more becomes 99, and activeTime is then cut down to it below.
			activeTimeMax = 99.0f;
		}
		
		// Minimum time 0.1s
		if (activeTimeMax <= 0.0f)
		{
			activeTimeMax = 0.1f;
		}
		
		// Minimum time 0.1s
		if (activeTime <= 0.0f)
		{
			// A negative addition never reaches zero here, so AddTime never triggers TimeUp
			// itself.
			activeTime = 0.1f;
		}
		
		// Cutting
		if (activeTimeMax < activeTime)
		{
			activeTime = activeTimeMax;
		}
	}
	
	/// <summary>
	/// DebugPause
	/// </summary>
	public void DebugPause()
	{
		Pause();
	}

	/// <summary>
	/// DebugStart
	/// </summary>
	public void DebugStart()
	{
		Start();
	}
	
	/// <summary>
	/// DebugReset
	/// </summary>
	public void DebugReset()
	{
		Reset();
	}


	#endregion
}
