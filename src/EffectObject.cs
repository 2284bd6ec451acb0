/*
 * Pooled effect instance run by a time-based state machine in Update: it waits for waitTime, plays
 * for actionTime, then ends and hands itself back to EffectManager. reset must run before each
 * use. It restarts the wait timer and hides rendererObject, which is shown only while playing.
 * Subclasses hook in through actionReset, actionInitialize and actionUpdate.
 */
using UnityEngine;
using System;

/// <summary>
/// エフェクト用オブジェクト汎用クラス
/// </summary>
[AddComponentMenu("Volt/Effect/Effect Object")]
public class EffectObject : MonoBehaviour {

	public bool isParticle;


	public enum State
	{
		STATE_STAND_BY,
		STATE_PLAY,
		STATE_END
	}
	
	protected int   		effectId;
	protected string 		effectName;
	protected State 		effectState;
	protected EffectManager effectManager;
    private GameObject receiver;
    private string methodName;
	
	public bool isEffectLoop; //trueで無限ループ

	public float waitTime; //演出 開始までの時間
	public float actionTime; // 0で一度指定時間サイクルを終えたら消えて プール用の配列に格納される

	private float targetTime;//開始or終了までの時間

	public enum ActionState
	{
		ACTION_NONE,
		ACTION_WAIT,
		ACTION_PLAY,
		ACTION_END
	}
	
	protected ActionState	actionState;
	/// <summary>
	/// Update compares this with actionState and runs the transition handler only when they differ.
	/// </summary>
	private ActionState		nextActionState 		= ActionState.ACTION_WAIT;

	//表示用オブジェクト
	public GameObject 		rendererObject 			= null;

	//演出終了syncのイベント
	public Action			effectNoticeEvent		= null;

	private ParticleSystem[]	particles;
	
	public void Initialize( EffectManager manager )
	{
		effectManager = manager;
	}

	void Awake () {

		effectId = 0;
		effectName = string.Empty;
		effectState = State.STATE_STAND_BY;
        receiver = null;
        methodName = string.Empty;

		// Collected once; by default GetComponentsInChildren skips children that are inactive at
		// this point.
		particles = gameObject.GetComponentsInChildren<ParticleSystem>();
	}
	
	void Start () {

	}
	
	void Update () {

		// The frame after STATE_END, the object hides itself and returns to standby without
		// running any action logic.
		if(effectState == State.STATE_END) { 
			gameObject.SetActive(false);
			if(rendererObject != null) {
				rendererObject.SetActive(false);
			}
			effectState = State.STATE_STAND_BY;
			return; 
		}

		timeUpdate();

		if(actionState != nextActionState)
		{
			// Runs before actionState is updated, so the handler acts on nextActionState.
			onCangeActionState();
			actionState = nextActionState;
		}

		actionUpdate();
		
	}
	
	/// <summary>
	/// The manager pools this instance before the receiver is notified; DontRequireReceiver means a
	/// missing method raises no error.
	/// </summary>
	public void DestroyEffect() {
		SetEffectState(State.STATE_END);
		if(effectManager != null) {
			effectManager.DestroyEffect(this);
		}
        if (receiver != null)
        {
            receiver.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
	}

	public void SetEffectState( State state ) {
		effectState = state;
	}

	public void SetEffectId( int id ) {
		effectId = id;
	}

	public	int GetEffectId() {
		return effectId;
	}

	public void SetEffectName( string name ) {
		effectName = name;
	}

	public string GetEffectName() {
		return effectName;
	}

    public void SetReceiver(GameObject obj, string name)
    {
        receiver = obj;
        methodName = name;
    }
	
	public void EffectNotice() {
		if(effectNoticeEvent != null){
			effectNoticeEvent();
		}
	}

	public void reset() {

		actionReset();

		// With waitTime 0.5 at Time.time 10, the wait ends once Time.time passes 10.5.
		targetTime = waitTime + Time.time;
		effectState       		= State.STATE_STAND_BY;
		actionState 			= ActionState.ACTION_WAIT;
		nextActionState			= ActionState.ACTION_WAIT;
		effectNoticeEvent		= null;
		effectState				= EffectObject.State.STATE_STAND_BY;

		foreach(ParticleSystem particle in particles)
		{
			particle.Clear();
		}

		if(rendererObject != null) {
			rendererObject.SetActive(false);
		}
	}
	
	private void timeUpdate() {
		if(targetTime < Time.time) {
			switch(actionState) {
			case ActionState.ACTION_WAIT:
				nextActionState = ActionState.ACTION_PLAY;
				break;
			case ActionState.ACTION_PLAY:
				// With actionTime 0, PLAY never times out here; the effect keeps playing until
				// DestroyEffect is called.
				if(actionTime > 0) {
					nextActionState = ActionState.ACTION_END;
				}
				break;
			}
		}

	}
		
	private void onCangeActionState() {

		switch(nextActionState)
		{
		case ActionState.ACTION_WAIT:
			targetTime = waitTime + Time.time;
			if(rendererObject != null) rendererObject.SetActive(false);
			break;
		case ActionState.ACTION_PLAY:
			actionInitialize();
			targetTime = actionTime + Time.time;
			if(rendererObject != null) rendererObject.SetActive(true);
			break;
		case ActionState.ACTION_END:
			if(actionTime > 0){
				DestroyEffect();
			}
			break;
		}
	}

	protected virtual void actionReset(){
	}

	protected virtual void actionInitialize() {
	}
	
	protected virtual void actionUpdate() {
	}
	
	/// <summary>
	/// Ends only effects that neither loop nor have a timed play phase.
	/// </summary>
	protected virtual void onDestroyEffect() {
		if(!isEffectLoop && actionTime <= 0) {
			DestroyEffect();
		}
	}
}
