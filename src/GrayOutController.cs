/*
 * Animates one gray-out sprite's height, width and position as a single tween group. resizeHeight,
 * resizeWidth and reposition only record from/to values and set pending flags. play then pins
 * every tween that was not requested to the sprite's current value, restarts the group and clears
 * the flags, so each request applies to the next play only. isPlay stays true from play until the
 * wait coroutine sees the group finish, while the Height setter resizes at once with no tween, and
 * Awake hides the sprite until open is called.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GrayOutController : MonoBehaviour
{
	
	#region [inspector] Variable

	[SerializeField]
	public UISprite targetSprite = null;

	[SerializeField]
	public MultiTweenerController tweener	= null;
	[SerializeField]
	public TweenPosition tweenPosition		= null;
	[SerializeField]
	private TweenHeight tweenHeight			= null;
	[SerializeField]
	private TweenWidth tweenWidth			= null;

	[SerializeField]
	private bool isPlay 					= false;
	/// <summary>
	/// Pending-request flags: the resize and reposition calls set them, and play clears them.
	/// </summary>
	private bool isResizeHeight				= false;
	private bool isResizeWidth				= false;
	private bool isReposition 				= false;

	/// <summary>
	/// The Height setter and resizeHeight handle only TOP, BOTTOM and CENTER here; any other value
	/// leaves the margin as computed, the same as TOP.
	/// </summary>
	[SerializeField]
	private GrayOutController.Type heightType	= Type.CENTER;
	/// <summary>
	/// resizeWidth handles LEFT, RIGHT and CENTER; any other value leaves the margin as computed,
	/// the same as RIGHT.
	/// </summary>
	[SerializeField]
	private GrayOutController.Type widthType	= Type.CENTER;
	
	#endregion

#region property

	public bool IsPlay
	{
		get
		{
			return this.isPlay;
		}
	}

	public float Duration
	{
		set
		{
			tweener.setDuration( value );
		}
	}

	public int Height
	{
		get
		{
			return targetSprite.height;
		}

		// Applies instantly and shifts the sprite by half the size change: 100 to 60 gives margin
		// 20, so TOP moves y by +20, BOTTOM by -20 and CENTER not at all. Integer division drops
		// an odd half pixel, and the shift is added to the current position, so repeated sets
		// accumulate.
		set
		{
			int beforeHeight	= targetSprite.height;
			int margin			= ( beforeHeight - value ) / 2;     
			targetSprite.height	= value ;
			
			switch( heightType )
			{
				case Type.TOP:
					break;
				case Type.BOTTOM:
					margin = -margin;
					break;
				case Type.CENTER:
					margin = 0;
					break;
			}
			
			targetSprite.transform.localPosition	+= new Vector3( 0 , margin );
		}
	}

	public GrayOutController.Type HeightType
	{
		get
		{
			return this.heightType;
		}

		set
		{
			this.heightType = value;
		}
	}

	public GrayOutController.Type WidthType
	{
		get
		{
			return this.widthType;
		}

		set
		{
			this.widthType = value;
		}
	}

	#endregion

	#region public method

	public void Awake()
	{
		this.close();
	}

	// グレーアウトの高さをアニメーションをかけて変更する
	public void resizeHeight( int height )
	{
		this.isResizeHeight				= true;
		this.isReposition				= true;
		this.tweenHeight.from			= this.targetSprite.height;
		this.tweenHeight.to				= height;
		this.tweenPosition.from			= this.targetSprite.transform.localPosition;

		// もし positionがTOPなら変えない positionがBOTTOMならposition を変える 中央なら初期位置値に戻す
		int margin						= ( this.targetSprite.height - height ) / 2;
		switch( this.heightType )
		{
			case Type.TOP:
				break;
			case Type.BOTTOM:
				margin = -margin;
				break;
			case Type.CENTER:
				margin = 0;
				break;
		}
		Vector3 basePosition			= this.targetSprite.transform.localPosition;
		// If a width resize is already pending, its x target is kept, so the two requests combine
		// in either order.
		if( this.isResizeWidth ){ basePosition.x = this.tweenPosition.to.x; }
		this.tweenPosition.to			= basePosition + new Vector3( 0 , margin );
	}

	// グレーアウトの幅を変更する
	public void resizeWidth( int width )
	{
		this.isResizeWidth				= true;
		this.isReposition				= true;
		this.tweenWidth.from			= this.targetSprite.width;
		this.tweenWidth.to				= width;
		this.tweenPosition.from			= this.targetSprite.transform.localPosition;

		// もし positionがTOPなら変えない positionがBOTTOMならposition を変える 中央なら初期位置値に戻す
		int margin						= ( this.targetSprite.width - width ) / 2;
		switch( this.widthType )
		{
			case Type.LEFT:
				margin = -margin;
				break;

			case Type.RIGHT:
				break;

			case Type.CENTER:
				margin = 0;
				break;
		}
		Vector3 basePosition			= this.targetSprite.transform.localPosition;
		// If a height resize is already pending, its y target is kept.
		if( this.isResizeHeight ){ basePosition.y = this.tweenPosition.to.y; }
		this.tweenPosition.to			= basePosition + new Vector3( margin , 0 );
	}

	// グレーアウトの位置を変えるパターン
	public void reposition( Vector3 position )
	{
		this.isReposition				= true;
		this.tweenPosition.from			= this.targetSprite.transform.localPosition;
		// A later resizeHeight or resizeWidth rebuilds the target from the current position and
		// replaces this one.
		this.tweenPosition.to			= position;
	}

	// 再生を行う
	public void play()
	{
		if( isPlay )
		{
			MBEDebug.LogWarning( "[GrayOutController] tween is being run" );
			return;
		}
		// Tweens not requested since the last play are pinned to current values, so they cannot
		// replay leftover from/to values.
		if( !isReposition ){ this.tweenPosition.from	= this.targetSprite.transform.localPosition; this.tweenPosition.to		= this.targetSprite.transform.localPosition; }
		if( !isResizeHeight ){ this.tweenHeight.from	= this.targetSprite.height; this.tweenHeight.to		= this.targetSprite.height; }
		if( !isResizeWidth ){ this.tweenWidth.from		= this.targetSprite.width; this.tweenWidth.to		= this.targetSprite.width; }
		tweener.ResetToBeginning();
		tweener.Play( true );
		this.isPlay = true;
		StartCoroutine( wait() );
		// The flags clear right away, so new requests can be queued while the tween runs; play
		// still refuses to start until isPlay turns false.
		this.isReposition		= false;
		this.isResizeHeight		= false;
		this.isResizeWidth		= false;
	}

	// 再生待機
	public IEnumerator wait()
	{
		// isPlay is cleared only after the group's WaitTween coroutine completes.
		yield return StartCoroutine( tweener.WaitTween() );
		this.isPlay = false;
	}

	public void open()
	{
		targetSprite.gameObject.SetActive( true );
	}

	public void close()
	{
		targetSprite.gameObject.SetActive( false );
	}

	#endregion

	public enum Type
	{
		TOP,
		BOTTOM,

		LEFT,
		RIGHT,

		CENTER
	}
}
