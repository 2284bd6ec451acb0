/*
 * Reports the end of the success text animation to the result scene so it can start the gauge.
 */
using UnityEngine;

public class CompositionProductionSuccessText : MonoBehaviour {

	public CompositionProductionResultScene parent = null;
	
	void Start(){

	}

	void Awake(){}

	/// <summary>
	/// Does nothing when no parent is assigned.
	/// </summary>
	public void OnFinished(){
		if(parent != null){
			parent.OnEndSuccessText();
		}
	}

}
