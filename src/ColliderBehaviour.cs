using UnityEngine;

/// <summary>
/// Collider behaviour.
/// </summary>
public class ColliderBehaviour : MonoBehaviour {
	/// <summary>
	/// Marker component: ColliderPanelController finds its panels by this type.
	/// </summary>
	public ColliderBehaviour()
	{
	}
}
