/*
 * On Awake, collects the GameObject of every child, including inactive ones, that carries a
 * ColliderBehaviour, sets each active state to initializeEnabled and keeps the list.
 * SetColliderEnabled then switches all of them together.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  指定されたオブジェクトの子要素でcollidearBehaviourがあるものを一括で有効化、無効化する.
/// コライダー付きのUIを小出しにしたい時に使えると思います。
/// </summary>
[AddComponentMenu("Volt/UI/Popup/ColliderPanelController")]
public class ColliderPanelController : MonoBehaviour
{
	public bool initializeEnabled = false;
	protected List<GameObject> panelList = new List<GameObject>();

	public ColliderPanelController () {
	}

	// Initialize.
	void Awake() 
	{
		// Passing true includes inactive children, so panels that start hidden are still collected
		// and can be switched later.
		var list = GetComponentsInChildren( typeof( ColliderBehaviour ), true );
		foreach( ColliderBehaviour _cb in list ) {
			GameObject go = _cb.gameObject;
			go.SetActive( initializeEnabled );
			panelList.Add( go.gameObject );
		}
	}
	
	/// <summary>
	/// 有効・無効　切り替え.
	/// </summary>
	/// <param name="enabled">true:有効　false:無効</param>
	public void SetColliderEnabled( bool enabled )
	{
		if( panelList != null) {
			foreach( GameObject go in this.panelList ) {
				go.SetActive( enabled );
			}
		}
	}

}
