using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Single entry point for one icon: forwards calls to the attribute, collider and sprite. Each call
/// does nothing when the matching reference is unassigned.
/// </summary>
public class IconBase : MonoBehaviour {
	#region Serialize variables
	public				IconCollider			iconCollider;
	public				GameObject				renderer;
	public				UISprite				iconSprite;
	public				IconAttribute			attribute;
	public				IconCardParameter		parameter;
	public				UITweener				textTween;
	#endregion

	#region Private variables
	Coroutine			coroutine		= null;
	#endregion

	#region Gettr / Setter

	public IconCardParameter Parameter {
		get{ return parameter; }
	}

	/// <summary>
	/// Returns null when there is no attribute. Setting a list replaces it and restarts the
	/// rotation at the first message.
	/// </summary>
	public List<string> RotationMessageList  {
		get{ return attribute != null ? attribute.RotationMessageList : null; }
		set{ if( attribute != null ) { attribute.RotationMessageList = value; } }
	}

	public UITweener TextTween {
		get{ return textTween; }
	}
	#endregion

	#region Public methods
	/// <summary>
	/// アトラスの設定
	/// </summary>
	/// <param name="atlas">Atlas.</param>
	/// <param name="spriteName">Sprite name.</param>
	public void setAtlas( UIAtlas atlas, string spriteName ) {
		// Sets atlas and sprite together. The one-argument overload keeps the current atlas, so
		// the name must exist in it.
		if( iconSprite != null ) {
			iconSprite.atlas = atlas;
			iconSprite.spriteName = spriteName;
		}
	}

	/// <summary>
	/// IconAtlasのスプライト切り替え
	/// </summary>
	/// <param name="spriteName">SpriteName.</param>
	public void setAtlas( string spriteName ) {
		if( iconSprite != null ) {
			iconSprite.spriteName = spriteName;
		}
	}

	/// <summary>
	/// Spriteのサイズを変更
	/// </summary>
	/// <param name="w">The width.</param>
	/// <param name="h">The height.</param>
	public void setSize( int w, int h ) {
		// Keeps the tap area the same size as the sprite. For example, setSize(120, 120) gives a
		// 120 by 120 collider box.
		if( iconSprite != null ) {
			iconSprite.width  = w;
			iconSprite.height = h;
		}

		if( iconCollider != null ) {
			iconCollider.setSize(w,h);
		}
	}

	/// <summary>
	/// TouchEventの設定、変更
	/// </summary>
	/// <param name="shortEventName">Short event name.</param>
	/// <param name="longEventName">Long event name.</param>
	/// <param name="receiver">Receiver.</param>
	public void setTouchEvent( string shortEventName , string longEventName , GameObject receiver ) {
		// The first call adds TouchUtility to the collider object; later calls only swap the event
		// names and receiver.
		if( iconCollider != null ) {
			iconCollider.setTouchEvent( shortEventName, longEventName , receiver );
		}
	}		

	/// <summary>
	/// IconRendererのActive切り替え
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void setRendererActive( bool flag ) {
		// Art and tap area are toggled separately, and changing one leaves the other as it was.
		if( renderer != null && renderer.activeSelf != flag ) {
			renderer.SetActive( flag );
		}
	}

	/// <summary>
	/// IconColliderのActive切り替え
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void setColliderActive( bool flag ) {
		if( iconCollider != null && iconCollider.gameObject.activeSelf != flag ) {
			iconCollider.gameObject.SetActive( flag );
		}
	}
		
	/// <summary>
	/// Attributeの設定
	/// IconAttributeのsetAttributeを呼び出してくれる
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void setAttribute( IconAttribute.AttributeType type, bool flag ) {
		if( attribute != null ) {
			attribute.setAttribute(type,flag);
		}
	}

	/// <summary>
	/// Attribute全部黒にして非表示にするメソッド
	/// </summary>
	public void setAttributeAllClear() {
		if( attribute != null ) {
			attribute.setAttributeAllClear();
		}
	}

	/// <summary>
	/// GameObjectのActiveを返してくれるメソッド
	/// </summary>
	/// <returns><c>true</c>, if attribute active was ised, <c>false</c> otherwise.</returns>
	public bool isAttributeActive( IconAttribute.AttributeType type ) {
		if( attribute != null ) {
			return attribute.isActive(type);
		}
		return false;
	}

	/// <summary>
	/// IconAttribute.setNumberを呼び出して整理番号を送る
	/// </summary>
	/// <param name="num">Number.</param>
	public void setNumber( int num ) {
		if( attribute != null ) {
			attribute.setNumber(num);
		}
	}

	/// <summary>
	/// アイコンに文字を表示するメソッド
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="color">Color.</param>
	public void setText( string text, Color color ) {
		if ( attribute != null ) {
			attribute.setText(text , color);
		}
	}

	/// <summary>
	/// アイコンに文字を表示するメソッド
	/// </summary>
	/// <param name="text">Text.</param>
	public void setText( string text ) {
		if( attribute != null ) {
			attribute.setText(text);
		}
	}

	/// <summary>
	/// AttributeのLvLabelを変更
	/// </summary>
	/// <param name="now">Now.</param>
	/// <param name="max">Max.</param>
	public void setLv( int now , int max ) {
		if( attribute != null ) {
			attribute.setLv(now, max);
		}
	}
		
	/// <summary>
	/// パズルかぷせるの所持数を管理するメソッド
	/// </summary>
	/// <param name="num">Number.</param>
	public void setCount( int num ) {
		if( attribute != null ) {
			attribute.setCount( num );
		}
	}

	/// <summary>
	/// リミットアイコンを設定する
	/// </summary>
	/// <param name="limit">Limit.</param>
	public void setLimit( int limit ) {
		if( attribute != null ) {
			attribute.setLimit( limit );
		}
	}

	/// <summary>
	/// パズルかぷせるの所持数を返すメソッド
	/// </summary>
	/// <returns>The count.</returns>
	public int getCount() {
		// Returns 0 both when there is no attribute and when the count really is 0.
		if( attribute != null ) {
			return attribute.getCount();
		}
		return 0;
	}

	/// <summary>
	/// アイコンのレア度を制御するメソッド
	/// </summary>
	/// <param name="num">Number.</param>
	/// <param name="type">Type.</param>
	public void setLoveCount( int num ,IconAttribute.AttributeType type = IconAttribute.AttributeType.LOVE ) {
		if( attribute != null ) {
			attribute.setLoveCount(num, type);
		}
	}

	/// <summary>
	/// アイコンのレア度を返すメソッド
	/// </summary>
	/// <returns>The love count.</returns>
	/// <param name="type">Type.</param>
	public int getLoveCount( IconAttribute.AttributeType type = IconAttribute.AttributeType.LOVE ) {
		if( attribute != null ) {
			return attribute.getLoveCount( type );
		}
		return 0;
	}

	/// <summary>
	/// フラッシュアイコンを指定するメソッド
	/// </summary>
	/// <param name="isActive">If set to <c>true</c> is active.</param>
	public void setFlashObjectActive( bool isActive ) {
		if( attribute != null ) {
			attribute.setFlashActive( isActive );
		}
	}

	/// <summary>
	/// Tweenのリセット
	/// </summary>
	public void resetTween() {
		if( attribute != null ) {
			attribute.resetTween();
		}
	}
	#endregion
}
