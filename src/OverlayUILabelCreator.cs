/*
 * Instantiates copies of masterLabel as children of this object, places each at a given world
 * position and then shifts it in local space by the serialized offsets. CreateUILabelObject
 * returns the single copy's child named "Label", while CreateUILabelObjects returns component T
 * from each of num copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class OverlayUILabelCreator : MonoBehaviour
{
	[SerializeField] private GameObject masterLabel;
	[SerializeField] private float OffsetPositionX;
	[SerializeField] private float OffsetPositionY;

	public OverlayUILabelCreator()
	{
	}

	public GameObject CreateUILabelObject( Vector3 _position ) {
		if( masterLabel == null ) {
			return null;
		}

		GameObject label = Instantiate( masterLabel, Vector3.zero, Quaternion.identity ) as GameObject;
		if( label == null ) {
			return null;
		}

		// The parent is set first so that, after the world position is applied, the offsets are
		// added in this object's local space.
		label.transform.parent = this.gameObject.transform;

		Vector3 pos = _position;
		label.transform.position = pos;
		label.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

		// The offset is added to the local position: OffsetPositionY 20 moves the copy 20 local
		// units above the world point it was placed at.
		pos = label.transform.localPosition;
		pos.x += OffsetPositionX;
		pos.y += OffsetPositionY;
		label.transform.localPosition = pos;

		GameObject label2 = label.transform.FindChild( "Label" ).gameObject;
		if( label2 == null ) {
			return null;
		}
		
		return label2;

	}

	public T[] CreateUILabelObjects<T>( Vector3 _position, int num ) where T : MonoBehaviour
	{
		if( masterLabel == null ) {
			return null;
		}

		List<T> all_label = new List<T>();

		for( int i = 0; i < num; ++i ) {
			GameObject label = Instantiate( masterLabel, Vector3.zero, Quaternion.identity ) as GameObject;
			if( label == null ) {
				// A failed instantiation returns null for the whole batch, and copies made earlier
				// stay in the scene.
				return null;
			}

			label.transform.parent = this.gameObject.transform;
			// Only the copy's root takes this object's layer; its children keep their own layers.
			label.layer = this.gameObject.layer;

			Vector3 pos = _position;
			label.transform.position = pos;
			label.transform.localScale = Vector3.one;

			pos = label.transform.localPosition;
			pos.x += OffsetPositionX;
			pos.y += OffsetPositionY;
			label.transform.localPosition = pos;

			// GetComponent returns null when a copy lacks T, so the array can contain nulls, and a
			// num of zero or less gives an empty array.
			all_label.Add( label.GetComponent<T>() );
		}
		
		return all_label.ToArray();

	}

}
