/*
 * Plays the puzzle automatically once initialize has run and auto mode is on. Each frame it counts
 * down a randomized move interval, and when that expires and the ChipManager reports a guide, it
 * moves the first guide chip toward the second. Separately, it counts down a skill interval and
 * taps a random skill chip. Both countdowns run only while ControlTimeManager reports active and
 * not timed up, and either started or the first-trigger flag set. Fast mode shortens both
 * intervals and, through isDebugSkill, holds skill taps until more than five skill chips have
 * built up.
 */
using UnityEngine;

public class AutoModeObject : MonoBehaviour
{
#region Constants
	private const float AUTOMODE_INTERVAL_TIME				= 1.5f;
	private const float AUTOMODE_INTERVAL_TIME_FAST			= 0.01f;
	private const float AUTOMODE_INTERVAL_FUZZY				= 0.3f;
	private const float AUTOMODE_SKILL_INTERVAL_MIN_TIME	= 1.0f;
	private const float AUTOMODE_SKILL_INTERVAL_MAX_TIME	= 5.0f;
	private const float AUTOMODE_SKILL_INTERVAL_MIN_TIME_FAST = 0.1f;
	private const float AUTOMODE_SKILL_INTERVAL_MAX_TIME_FAST = 2.0f;
#endregion
	
	private ChipManager  chipManager;

	private bool isAutoMode;
	private bool isUseSkill;
	private bool isFast;
		
	private bool isDebugSkill;
	private bool debugSkillEnable;
	private bool isInitialize;
	/// <summary>
	/// Lets automatic moves run before the time manager starts; it is cleared after the first
	/// successful move.
	/// </summary>
	private bool isfristTrigger;

	private float intervalTime;
	private float skillIntervalTime;

	[SerializeField] GameObject touchBoard;
#region Properties

	public bool IsAutoMode
	{
		get{ return isAutoMode;}
		set{ isAutoMode = value;}
	}
	
	public bool IsUseSkill
	{
		get{ return isUseSkill;}
		set{ isUseSkill = value;}
	}
	
	public bool IsFast
	{
		get{ return isFast;}
		set{ isFast = value;}
	}
	
	public void StartAutoMode()
	{
		IsUseSkill = true;
		IsAutoMode = true;
	}
	
	public void StartAutoFastMode()
	{
		IsUseSkill	= true;
		IsAutoMode	= true;
		IsFast		= true;
		isDebugSkill = true;
	}
	
	public void StopAutoMode()
	{
		IsAutoMode		= false;
		IsFast			= false;
		IsUseSkill		= false;
	}

	public void SetFristTriggerState()
	{
		ResetInterval();
		isfristTrigger = true;
	}
#endregion

	private void ResetInterval()
	{
		float baseTime = 0.0f;
		
		if (IsFast)
		{
			baseTime = AUTOMODE_INTERVAL_TIME_FAST;
		}
		else
		{
			baseTime = AUTOMODE_INTERVAL_TIME;
		}
		// Adds up to 0.3 seconds of jitter, so a normal interval lies between 1.5 and 1.8 seconds
		// and a fast one between 0.01 and 0.31.
		intervalTime = baseTime + Random.Range( 0.0f, AUTOMODE_INTERVAL_FUZZY );
	}

	private void ResetSkillInterval()
	{
		float minTime = 0.0f;
		float maxTime = 0.0f;
		
		if (IsFast)
		{
			minTime = AUTOMODE_SKILL_INTERVAL_MIN_TIME_FAST;
			maxTime = AUTOMODE_SKILL_INTERVAL_MAX_TIME_FAST;
		}
		else
		{
			minTime = AUTOMODE_SKILL_INTERVAL_MIN_TIME;
			maxTime = AUTOMODE_SKILL_INTERVAL_MAX_TIME;
		}
		// Normal mode picks a wait of 1 to 5 seconds, and fast mode picks 0.1 to 2 seconds.
		skillIntervalTime = Random.Range( minTime, maxTime );
	}
	
#region Initialization

	public void initialize( ChipManager _instance )
	{
		if ( _instance != null ) {
			var bi 				= _instance;
				chipManager = bi;
		}

		ResetInterval();
		isInitialize = true;
	}
#endregion

	void Update()
	{
		if (!isInitialize) return;

		if (IsAutoMode) AutoModeUpdate();
	}
	
	private void AutoModeUpdate()
	{
		if( SingletonMonoBehaviour<ControlTimeManager>.Instance.IsStart || isfristTrigger) {
			
			if ( SingletonMonoBehaviour<ControlTimeManager>.Instance.IsActive 
				&&	 ( SingletonMonoBehaviour<ControlTimeManager>.Instance.IsTimeUp == false ) ) {
				intervalTime -= Time.deltaTime;
				// The interval is reset only after a move succeeds, so a failed attempt, or a
				// frame without a guide, is retried on the next frame.
				if ( intervalTime <= 0 ) {
					if (this.chipManager.IsGuide())
					{
						if( SendChipMove() ) {
							ResetInterval();
						}
					}

				}

				if (IsUseSkill) {
					skillIntervalTime -= Time.deltaTime;
					SendSkillTap();
				}
			}

		}

	}

	private bool SendChipMove()
	{
		var isMove = false;
		
		var chips       = this.chipManager.GuideChipList;
		ChipObject chip0 = chips[0];
		ChipObject chip1 = chips[1];
		
		if ((chip0 != null) && (chip1 != null))
		{
			// The vector points from chip1 toward chip0; for example, chip0 at x 100 and chip1 at
			// x 0 gives (100, 0).
			var x = chip0.transform.localPosition.x - chip1.transform.localPosition.x;
			var y = chip0.transform.localPosition.y - chip1.transform.localPosition.y;
			Vector2	vec		= new Vector2( x , y );

			if( this.chipManager.CheckMoveChip( chip0, vec, true ) ) {
				isMove = true;
				if (isfristTrigger) isfristTrigger = false;
			}
		}
		
		return isMove;
		
	}

	private void SendSkillTap()
	{
		if (debugSkillEnable == false)
		{
			if (chipManager.SkillChipCount > 5)
			{
				debugSkillEnable = true;
			}
		}

		// skillIntervalTime stays at zero until the first tap calls ResetSkillInterval, so the
		// first eligible frame taps at once.
		if ((skillIntervalTime <= 0) && (chipManager.SkillChipCount > 0))
		{
			// In debug skill mode, taps wait until the count has once exceeded five; they then
			// continue until the skill chips run out, which restores the wait.
			if ((isDebugSkill == true) && (debugSkillEnable == false)) return;

			var chanceIndex = Random.Range(0, chipManager.SkillChipCount);
			var chanceChip	= chipManager.SkillChipList[chanceIndex];

			if (chanceChip != null)
			{
				chipManager.OnChipTap(chanceChip);
				ResetSkillInterval();

				if ((isDebugSkill == true)  && debugSkillEnable == true && chipManager.SkillChipCount <= 0) {
					debugSkillEnable = false;
				}
			}
		}

	}

	private void OnDestroy()
	{
		chipManager = null;
	}
}
