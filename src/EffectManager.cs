/*
 * Singleton that keeps effect prefabs by name, hands out EffectObject instances taken from a pool
 * or newly instantiated, and tracks live effects by an increasing integer id. Each CreateEffect
 * overload gets an instance from GetPoolEffect, scales its position, resets it, gives it the next
 * id and registers it in activeEffectList. Some overloads also record a receiver GameObject in
 * checkActiveEffectList. DestroyEffect undoes this: it returns the instance to the pool and drops
 * both id entries. Callers poll CheckAnimationEnd or CheckAnimationEndForInvoker, which turn true
 * once the id or receiver is no longer tracked.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager:SingletonMonoBehaviour<EffectManager> {

    public UIRoot uiRoot;
	
	public GameObject UIEffectRoot		= null;
	public GameObject NGUIMixRoot		= null;
	
	public GameObject[] InvariablyUseEffectList;
	
	/// <summary>
	/// Maps effect name to prefab; keys come from the prefab names in Awake or from the names
	/// passed to AddEffect.
	/// </summary>
	Dictionary<string, GameObject> effectList = new  Dictionary<string, GameObject>();
	/// <summary>
	/// Holds ended instances of any effect name; GetPoolEffect searches it in order for a matching
	/// name.
	/// </summary>
	List<EffectObject> effectPool = new List<EffectObject>();
	/// <summary>
	/// Live effects keyed by id; an entry exists from CreateEffect until DestroyEffect.
	/// </summary>
	Dictionary<int, EffectObject> activeEffectList = new Dictionary<int, EffectObject>();
	/// <summary>
	/// Receiver per live id, read only by CheckAnimationEndForInvoker.
	/// </summary>
	Dictionary<int, GameObject> checkActiveEffectList = new Dictionary<int, GameObject>();
	
	/// <summary>
	/// Incremented before use, so the first id handed out is 1.
	/// </summary>
	int autoIncrementId = 0;

	Camera		particleCamera = null;
	void Awake()
	{
		CheckInstance ();
		autoIncrementId = 0;
		particleCamera = gameObject.camera;
		if(InvariablyUseEffectList != null) {
			for(int i = 0; i < InvariablyUseEffectList.Length; ++i) {
				// Dictionary.Add throws if two entries in the list share a name.
				effectList.Add(InvariablyUseEffectList[i].name, InvariablyUseEffectList[i] );
			}
		}
	}
	
	public void AddEffect(string effectName) {
		if(effectList.ContainsKey(effectName) == false) {
			// If no prefab exists at this Resources path, nothing is added, and a later
			// GetPoolEffect for this name throws.
			GameObject newEffectObj = (GameObject)Resources.Load("Effect/Prefabs/" + effectName);
			if(newEffectObj != null) {
				effectList.Add(effectName, newEffectObj);
			}
    	}
	}
	
	//生成 ワールド座標で指定
	public int CreateEffect(string effectName, Vector2 position, GameObject receiver, string methodName, bool world = true)
    {
		EffectObject newEffectObj = GetPoolEffect(effectName);
	
		newEffectObj.transform.position = position * ConversionPositionScale(newEffectObj.isParticle, world);
		newEffectObj.reset();
        autoIncrementId++;
        newEffectObj.SetEffectId(autoIncrementId);
		if(activeEffectList.ContainsKey(autoIncrementId) == false) {
        	activeEffectList.Add(autoIncrementId, newEffectObj);
		}
		newEffectObj.SetReceiver(receiver, methodName);
        if (receiver != null)
        {
            checkActiveEffectList.Add(autoIncrementId, receiver);
        }
		
		return autoIncrementId;
    }
	/// <summary>
	/// waitTime is set before reset because reset computes the wait deadline from waitTime.
	/// </summary>
	public int CreateEffect(string effectName, Vector2 position, GameObject receiver, string methodName, float waitTime, bool world = true)
    {
		EffectObject newEffectObj = GetPoolEffect(effectName);
		
		newEffectObj.waitTime = waitTime;
		newEffectObj.transform.position = position * ConversionPositionScale(newEffectObj.isParticle, world);
		newEffectObj.reset();
        autoIncrementId++;
        newEffectObj.SetEffectId(autoIncrementId);
		if(activeEffectList.ContainsKey(autoIncrementId) == false) {
        	activeEffectList.Add(autoIncrementId, newEffectObj);
		}
        newEffectObj.SetReceiver(receiver, methodName);
        if (receiver != null)
        {
            checkActiveEffectList.Add(autoIncrementId, receiver);
        }
		
		return autoIncrementId;
    }
    /// <summary>
    /// Here the receiver is recorded only for CheckAnimationEndForInvoker; no message name is set
    /// on the instance.
    /// </summary>
    public int CreateEffect(string effectName, Vector2 position, GameObject receiver, bool world = true)
    {
		EffectObject newEffectObj = GetPoolEffect(effectName);
	
		newEffectObj.transform.position = position * ConversionPositionScale(newEffectObj.isParticle, world);
		newEffectObj.reset();
        autoIncrementId++;
        newEffectObj.SetEffectId(autoIncrementId);
		if(activeEffectList.ContainsKey(autoIncrementId) == false) {
        	activeEffectList.Add(autoIncrementId, newEffectObj);
		}
        if (receiver != null)
        {
            checkActiveEffectList.Add(autoIncrementId, receiver);
        }
		
		return autoIncrementId;
    }
    public int CreateEffect(string effectName, Vector2 position, bool world = true)
    {
		EffectObject newEffectObj = GetPoolEffect(effectName);
	
		newEffectObj.transform.position = position * ConversionPositionScale(newEffectObj.isParticle, world);
		newEffectObj.reset();
        autoIncrementId++;
        newEffectObj.SetEffectId(autoIncrementId);
		if(activeEffectList.ContainsKey(autoIncrementId) == false) {
        	activeEffectList.Add(autoIncrementId, newEffectObj);
		}
		
		return autoIncrementId;
    }
	
	public void SetMoveTween(int effectId, Vector3 from, Vector3 to, float time, float delay, iTween.EaseType ease, bool world = true) {
		// The as cast yields null both for an unknown id and for an effect that is not an
		// iTweenEffect.
		iTweenEffect effect =  GetEffectObject(effectId) as iTweenEffect;
		if(effect == null){
			MBEDebug.LogWarning(effectId + " is not tween effect!");
			return;
		}
		
		// from and to are scaled the same way CreateEffect scales its position.
		float scale = ConversionPositionScale(effect.isParticle, world);
		from *= scale;
		to *= scale;
		
		effect.transform.position = from;
		effect.transform.localScale = new Vector3(1, 1, 1);
		// The active time covers the delay plus the move, so the effect does not end before the
		// tween finishes.
		effect.SetActTime(time + delay);
		effect.SetMoveTo(iTween.Hash("x", to.x, "y", to.y, "time", time, "delay", delay, "easetype", ease));
	}
	
	/// <summary>
	/// Reuses the first pooled instance with a matching name and reactivates it; otherwise it
	/// instantiates the prefab. The break right after RemoveAt is needed, because continuing a
	/// foreach over a list that was just changed throws.
	/// </summary>
	public EffectObject GetPoolEffect(string effectName)
	{

		EffectObject activeEffect = null;
		
		int count = 0;
		if(effectPool.Count > 0) {
			foreach(EffectObject effect in effectPool) {
				if(effect.GetEffectName() == effectName) {
					activeEffect = effect;
					activeEffect.gameObject.SetActive(true);
					effectPool.RemoveAt(count);
					break;
				}
				count++;
			}
		}

		if(activeEffect == null) {
			if(effectList.ContainsKey(effectName) == false ) {
				// This only logs; the indexer on the next line then throws KeyNotFoundException.
				MBEDebug.LogWarning(" effectList key NotFound  : " + effectName);
			}

			GameObject EffectPrefab = effectList[effectName].gameObject;
			GameObject EffectInstantiate = (GameObject)Instantiate(EffectPrefab, Vector3.zero, Quaternion.identity);
			activeEffect = EffectInstantiate.GetComponent<EffectObject>();
			activeEffect.Initialize(this);

			activeEffect.SetEffectName(effectName);
			// Particle effects go under this manager's own transform; others go under
			// UIEffectRoot.
			Transform EffectOriginTrans = activeEffect.isParticle ? gameObject.transform : UIEffectRoot.transform;
			activeEffect.transform.parent = EffectOriginTrans;
			// Assigning parent keeps world scale, so lossyScale is the scale the instance had at
			// the scene root; writing it back as localScale makes that scale relative to the new
			// parent.
			Vector3 scale = activeEffect.transform.lossyScale;
			activeEffect.transform.localScale = scale;
		}

		return activeEffect;
	}
    
	/// <summary>
	/// Walks every descendant recursively, multiplying startSize by size and startSpeed by the UI
	/// root's x scale; each call applies the factors again.
	/// </summary>
	protected void resizeParticleSize( GameObject gObj, float size )
    {
        int i = 0;

		if( gObj == null || gObj.transform.childCount == 0 ) return;

        GameObject cgObj = null;

        for (i = 0; i < gObj.transform.childCount; i++)
        {
			cgObj = gObj.transform.GetChild(i).gameObject;

			if( cgObj != null )
            {
				ParticleSystem particleSys = cgObj.GetComponent<ParticleSystem>();

                if (particleSys != null)
                {
                    particleSys.startSize = particleSys.startSize * size;
                    particleSys.startSpeed = particleSys.startSpeed * uiRoot.transform.lossyScale.x;

					ParticleSystemRenderer renderer = particleSys.renderer as ParticleSystemRenderer;
					if(renderer != null) {
					}
                }
                resizeParticleSize(cgObj, size);
            }
        }
    }

	
	/// <summary>
	/// Only pooled instances are destroyed; live effects in activeEffectList are left alone.
	/// </summary>
	public void ClearEffectPool()
	{
		foreach(EffectObject effect in effectPool)
		{
			Destroy(effect.gameObject);
		}
		effectPool.Clear();
	}

	/// <summary>
	/// STATE_END makes the instance deactivate itself on its next Update.
	/// </summary>
	public void DestroyEffect(EffectObject effectObject) {

		effectObject.SetEffectState(EffectObject.State.STATE_END);
		effectPool.Add(effectObject);
		activeEffectList.Remove(effectObject.GetEffectId());
        checkActiveEffectList.Remove(effectObject.GetEffectId());

	}
	
	/// <summary>
	/// Returns true for any id not currently live, including ids that were never issued.
	/// </summary>
	public bool CheckAnimationEnd(int autoIncrementId) {
		bool animEnd = true;
		if(activeEffectList.ContainsKey(autoIncrementId) == true) {
			animEnd = false;
		}
		return animEnd;
	}

    public bool CheckAnimationEndForInvoker(GameObject obj)
    {
        bool animEnd = true;
        // ContainsValue scans all entries; the result stays false while any live effect still
        // lists this receiver.
        if (checkActiveEffectList.ContainsValue(obj) == true)
        {
            animEnd = false;
        }
        return animEnd;
    }

	
	public EffectObject GetEffectObject(int effectId) {
		EffectObject effect = null;
		if(activeEffectList.ContainsKey(effectId) == true) {
			effect = activeEffectList[effectId];
		}
		return effect;
	}
	
	public void DispParticle(bool disp) {
		// The camera comes from this GameObject in Awake.
		particleCamera.enabled = disp;
	}

	/// <summary>
	/// With a UI root x scale of 0.0025, a particle placed in world coordinates gets a factor of
	/// 1/0.0025 = 400, and a non-particle placed in local coordinates gets 0.0025. The other two
	/// cases return 1.
	/// </summary>
	public float ConversionPositionScale(bool perticle, bool world ) {
		float ConversionScale = 1f;
		if(perticle) {
			if(world == true) {
			    ConversionScale = 1 / uiRoot.transform.lossyScale.x;
			}
		} else {
			if(world == false) {
				ConversionScale = uiRoot.transform.lossyScale.x;
			}
		}
		return ConversionScale;
	}

}
