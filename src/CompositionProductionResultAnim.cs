/*
 * Bridges an Animator to its result scene. Setup stores the scene, and the OnEndAnimation message
 * is forwarded to it. EnableAnim and DisableAnim show or hide the animator's object when one is
 * held.
 */
using UnityEngine;
using System.Collections;

public class CompositionProductionResultAnim : MonoBehaviour {
	
	private CompositionProductionResultScene resultScene;
	private Animator animator;

	// Use this for initialization
	void Start () {
		
		
	}

	void Awake(){

		Animator animator = GetComponent<Animator>();
		// Starts hidden, so the animation stays off until EnableAnim is called.
		DisableAnim();

	}

	public void EnableAnim(){
		if(animator != null){
			animator.gameObject.SetActive(true);
		}
	}

	public void DisableAnim(){
		if(animator != null){
			animator.gameObject.SetActive(false);
		}
	}


	// ƒƒbƒZ[ƒW—p
	IEnumerator OnEndAnimation()
	{
		// Requires Setup to have been called, otherwise there is no scene to notify.
		resultScene.SendMessage ("OnEndAnimation");
		yield return null;
	}

	// Scene‚Å‚ÌŠÇ——p
	public void Setup( CompositionProductionResultScene _scene ){
		resultScene = _scene;
	}

}
