/*
 * Shows an icon either as a whole texture or as an atlas sprite, and keeps only one of the two
 * widgets enabled at a time. Awake finds any missing widget on the same object and hides both
 * until a rendering call.
 */
using UnityEngine;

public class DrawingSwitchingIcon : MonoBehaviour {

	#region SerializeField
	[SerializeField] private UITexture uiTexture;
	[SerializeField] private UISprite uiSprite;
	#endregion SerializeField

	#region MonoBehaviour method
	void Awake() {
		if( uiTexture == null ) {
			uiTexture = GetComponent<UITexture>();
		}
		if( uiSprite == null ) {
			uiSprite = GetComponent<UISprite>();
		}

		uiTexture.enabled = false;
		uiSprite.enabled = false;
	}

	#endregion MonoBehaviour method

	public void rendering( Texture texture ) {
		if( uiSprite.enabled ) {
			uiSprite.enabled = false;
		}
		if( !uiTexture.enabled ) {
			uiTexture.enabled = true;
		}

		uiTexture.mainTexture = texture;
	}

	public void rendering( UIAtlas atlas, string spriteName ) {
		if( !uiSprite.enabled ) {
			uiSprite.enabled = true;
		}
		if( uiTexture.enabled ) {
			uiTexture.enabled = false;
		}

		uiSprite.atlas = atlas;
		uiSprite.spriteName = spriteName;
	}

	/// <summary>
	/// Empties the content of both widgets but leaves their enabled state as it is.
	/// </summary>
	public void clear() {
		uiSprite.atlas = null;
		uiSprite.spriteName = string.Empty;
		uiTexture.mainTexture = null;
	}
}
