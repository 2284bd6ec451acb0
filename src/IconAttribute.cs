/*
 * Controls the overlay parts of an icon. Each AttributeType maps to one child object, which
 * setAttribute shows or hides and isActive reports on; the shared helpers ignore null references.
 * Label setters write the level, count, number and heart texts, and the count and heart getters
 * read them back. While the organization-and-mission object is active, a coroutine flips its
 * sprite between two names on each tween cycle. A list of rotation messages can be cycled through
 * an animation label from tween callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IconAttribute : MonoBehaviour {
	#region Enum

	#region AttributeTypeクラス
	public enum AttributeType {
		TEXT,
		GLAY,
		SET,
		LOCK,
		CHECK,
		NUMBER,
		NEW,
		COST,			//数
		ORGANIZATION,	//所属
		SAME_ORGANIZATION,	//同じ勢力
		SELECT,			//選択中
		LEADER,			//リーダー
		LOVE,			//ハートアイコン

		MISSION,	//ミッション
		ORGANIZATION_AND_MISSION,	//ミッションと所属
		LOVE_TYPE2,	//ハートアイコン
		OTHER,			//その他
	};
	#endregion
	#endregion

	#region Serialize variables
	[SerializeField]	private UILabel text;
	[SerializeField]	private GameObject	glaySprite;
	[SerializeField]	private GameObject	setSprite;
	[SerializeField]	private GameObject	lockSprite;
	[SerializeField]	private GameObject	check;
	[SerializeField]	private GameObject	back;
	[SerializeField]	private UILabel		number;
	[SerializeField]	private GameObject	newSprite;
	[SerializeField]	private List<GameObject> limit;
	[SerializeField]	private GameObject	cost;
	[SerializeField]	private GameObject	organize;
	[SerializeField]	private GameObject	sameOrganize;
	[SerializeField]	private GameObject	select;
	[SerializeField]	private GameObject	leader;
	[SerializeField]	private GameObject	love;
	[SerializeField]	private UILabel loveText;
	[SerializeField]	private GameObject	mission;
	[SerializeField]	private GameObject missionAndOrganize;
	[SerializeField]	private UISprite missionAndOrganizeSprite;
	[SerializeField]	private UITweener missionAndOrganizeTweener;
	[SerializeField]	private GameObject loveType2;
	[SerializeField]	private UILabel loveType2Text;

	[SerializeField]	private GameObject otherObject;

	[SerializeField]	private UILabel animationLabel;
	[SerializeField]	private GameObject	flashObject;
	[SerializeField]	private List<UITweener>	tweener;
	/// <summary>
	/// setLv uses this label color once the level reaches its maximum; defaultColor is used below
	/// it and by setCount.
	/// </summary>
	[SerializeField]	private Color levelMaxColor = Color.white;
	[SerializeField]	private Color defaultColor = Color.white;
	#endregion

	#region Public variables
	public List<string> RotationMessageList {
		get{ return rotationMessageList; }
		set{ 
			// Restarting at zero keeps the index inside the new list, which may be shorter than
			// the old one.
			rotationCount = 0;
			rotationMessageList = value;
		}
	}
	#endregion

	#region Member variables
	private List<string> rotationMessageList = new List<string>();
	/// <summary>
	/// Holds the last value passed to setCount; getCount returns this number rather than parsing
	/// the label.
	/// </summary>
	private int possessionNumber;
	private int rotationCount	= 0;
	/// <summary>
	/// Handle to the running sprite-flip animation, kept so a new start can stop the previous one.
	/// </summary>
	private Coroutine missionAndOrganizeCoroutine;
	#endregion

	#region Public methods
	/// <summary>
	/// タイプとフラグを渡して、アイコンを制御する包括メソッド
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void setAttribute( AttributeType type, bool flag ) {

		// A type without a case changes nothing.
		switch( type ) {
		case AttributeType.TEXT:
			objectSetActive( text.gameObject, flag );
			break;
		case AttributeType.GLAY:
			objectSetActive( glaySprite, flag );
			break;
		case AttributeType.SET:
			objectSetActive( setSprite, flag );
			break;
		case AttributeType.LOCK:
			objectSetActive( lockSprite, flag );
			break;
		case AttributeType.CHECK:
			objectSetActive( check.gameObject, flag );
			break;
		case AttributeType.NUMBER:
			objectSetActive( back, flag );
			break;
		case AttributeType.NEW:
			objectSetActive( newSprite, flag );
			break;
		case AttributeType.COST:
			objectSetActive( cost, flag );
			break;
		case AttributeType.ORGANIZATION:
			objectSetActive( organize, flag );
			break;
		case AttributeType.SAME_ORGANIZATION:
			objectSetActive( sameOrganize , flag );
			break;
		case AttributeType.SELECT:
			objectSetActive( select, flag );
			break;
		case AttributeType.LEADER:
			objectSetActive( leader, flag );
			break;
		case AttributeType.LOVE:
			objectSetActive( love, flag );
			break;
		case AttributeType.MISSION:
			objectSetActive( mission, flag );
			break;
		case AttributeType.ORGANIZATION_AND_MISSION:
			// Besides showing or hiding the object, showing it also restarts the sprite-flip
			// animation.
			setMissionAndOrganizeActive ( flag );
			break;
		case AttributeType.LOVE_TYPE2:
			objectSetActive( loveType2, flag );
			break;
		case AttributeType.OTHER:
			objectSetActive( otherObject, flag );
			break;
		}
	}

	/// <summary>
	/// 全部真っ黒にしちゃうメソッド
	/// </summary>
	public void setAttributeAllClear() {
		bool flag = false;

		// This call checks the text label for null before it takes the label's GameObject.
		objectSetActive( text != null ? text.gameObject : null, flag );
		objectSetActive( glaySprite, flag );
		objectSetActive( setSprite, flag );
		objectSetActive( lockSprite, flag );
		objectSetActive( check, flag );
		objectSetActive( back, flag );
		objectSetActive( newSprite, flag );
		objectSetActive( cost, flag );
		objectSetActive( organize, flag );
		objectSetActive( sameOrganize , flag );
		objectSetActive( select, flag );
		objectSetActive( leader, flag );
		objectSetActive( love, flag );
		// Hiding the object here does not stop the animation coroutine; its loop ends when it next
		// finds the object inactive.
		setMissionAndOrganizeActive ( flag );
		objectSetActive( loveType2, flag );
		objectSetActive( otherObject, flag );

		// Zero hides every limit marker.
		setLimit(0);
	}

	/// <summary>
	/// 現在Activeかどうか知らせてくれるメソッド
	/// </summary>
	/// <returns><c>true</c>, if active was ised, <c>false</c> otherwise.</returns>
	/// <param name="type">Type.</param>
	public bool isActive( AttributeType type ) {
		switch( type ) {
		case AttributeType.TEXT:
			return objectActiveSelf( text.gameObject );
		case AttributeType.GLAY:
			return objectActiveSelf( glaySprite );
		case AttributeType.SET:
			return objectActiveSelf( setSprite );
		case AttributeType.LOCK:
			return objectActiveSelf( lockSprite );
		case AttributeType.CHECK:
			return objectActiveSelf( check.gameObject );
		case AttributeType.NUMBER:
			return objectActiveSelf( back );
		case AttributeType.NEW:
			return objectActiveSelf( newSprite );
		case AttributeType.COST:
			return objectActiveSelf( cost );
		case AttributeType.ORGANIZATION:
			return objectActiveSelf( organize );
		case AttributeType.SAME_ORGANIZATION:
			return objectActiveSelf( sameOrganize );
		case AttributeType.SELECT:
			return objectActiveSelf( select );
		case AttributeType.LEADER:
			return objectActiveSelf( leader );
		case AttributeType.LOVE:
			return objectActiveSelf( love );
		case AttributeType.MISSION:
			return objectActiveSelf( mission );
		case AttributeType.ORGANIZATION_AND_MISSION:
			return objectActiveSelf( missionAndOrganize );
		case AttributeType.LOVE_TYPE2:
			return objectActiveSelf( loveType2 );
		case AttributeType.OTHER:
			return objectActiveSelf( otherObject );
		default:
			return false;
		}
	}

	/// <summary>
	/// AttributeのLvLabelを変える
	/// </summary>
	/// <param name="now">Now.</param>
	/// <param name="max">Max.</param>
	public void setLv( int now, int max ) {
		if( text == null ) {
			return;
		}

		// Any level at or above max shows the max text and color: 10 of 10 gives LevelMax, while 9
		// of 10 gives Lv.9.
		if( now >= max ) {
			text.text = "LevelMax";
			text.color = levelMaxColor;
		}
		else {
			text.text = "Lv." + now.ToString();
			text.color = defaultColor;
		}
	}

	public void setText( string tex, Color textColor  ) {
		if( text == null ) {
			return;
		}

		text.text = tex;
		text.color = textColor;
	}

	public void setText( string tex ) {
		if( text == null ) {
			return;
		}

		text.text = tex;
	}

	/// <summary>
	/// パズルかぷせるの所持数を指定する
	/// </summary>
	/// <param name="num">Number.</param>
	public void setCount( int num ) {
		if( text == null ) {
			return;
		}

		// The label and the stored number are updated together, so getCount matches what is shown.
		text.text = num.ToString() + "個所持";
		text.color = defaultColor;
		possessionNumber = num;
	}
		
	/// <summary>
	/// パズルかぷせるの所持数を取得する
	/// </summary>
	/// <returns>The count.</returns>
	public int getCount() {
		return possessionNumber;
	}

	/// <summary>
	/// ナンバーアイコン用のかずを指定
	/// </summary>
	/// <param name="number">Number.</param>
	public void setNumber( int number ) {
		this.number.text = number.ToString();
	}

	/// <summary>
	/// リミットアイコンを設定する
	/// </summary>
	/// <param name="num">Number.</param>
	public void setLimit( int num ) {
		if( limit == null ) {
			return;
		}

		// Clamps num into 0..limit.Count and then shows the first num markers; with three markers,
		// 5 shows all three and -1 shows none.
		num = Mathf.Min( limit.Count, Mathf.Max( num, 0 ) );

		for(int i = 0; i < limit.Count; ++i ) {
			limit[i].SetActive( i < num );
		}
	}

	/// <summary>
	/// ナンバーアイコンの数を指定
	/// </summary>
	/// <returns>The number.</returns>
	public int getNumber() {
		if( number == null ) {
			return 0;
		}
		// Reads the value back from the label, so the text must be an integer such as setNumber
		// writes; int.Parse throws otherwise.
		return int.Parse( number.text );
	}

	/// <summary>
	/// レア度用のハートアイコンの指定
	/// </summary>
	/// <param name="num">Number.</param>
	/// <param name="type">Type.</param>
	public void setLoveCount( int num, AttributeType type = AttributeType.LOVE ) {
		// Only LOVE and LOVE_TYPE2 write to a label, each to its own; any other type changes
		// nothing.
		if( type == AttributeType.LOVE ) {
			if( loveText == null ) {
				return;
			}
			loveText.text = num.ToString();
		}
		if ( type == AttributeType.LOVE_TYPE2 ) {
			if( loveType2Text == null ) {
				return;
			}
			loveType2Text.text = num.ToString();
		}
	}

	/// <summary>
	/// ハートのレア度を取得
	/// </summary>
	/// <returns>The love count.</returns>
	/// <param name="type">Type.</param>
	public int getLoveCount( AttributeType type = AttributeType.LOVE ) {
		if( type == AttributeType.LOVE ) {
			if( loveText == null ) {
				return 0;
			}
			// Parses the label text that setLoveCount wrote; any other type, or a missing label,
			// gives 0.
			return int.Parse( loveText.text );
		}

		if( type == AttributeType.LOVE_TYPE2 ) {
			if( loveType2Text == null ) {
				return 0;
			}
			return int.Parse( loveType2Text.text );
		}
		return 0;
	}

	/// <summary>
	/// フラッシュアイコンを指定
	/// </summary>
	/// <param name="isActive">If set to <c>true</c> is active.</param>
	public void setFlashActive( bool isActive ) {
		objectSetActive( flashObject, isActive );
	}

	/// <summary>
	/// トゥイーンをリセット
	/// </summary>
	public void resetTween() {
		if( tweener != null ) {
			foreach( var Tweener in tweener ) {
				// Setting the factor to zero puts each tween back at its start without playing it.
				Tweener.tweenFactor = 0.0f;
			}
		}
		if( missionAndOrganizeTweener != null ) {
			missionAndOrganizeTweener.ResetToBeginning();
		}
	}

	/// <summary>
	/// テキストのTweenを見て、NameTextを回転する
	/// </summary>
	public void setAnimationText() {
		if( rotationMessageList.Count <= 0 ) {
			return;
		}

		// Shows the current message without advancing; onTextTween advances first and then shows.
		animationLabel.text = rotationMessageList[rotationCount];
	}

	/// <summary>
	/// textItemNameTweenから呼んで、ローテーションを更新する
	/// </summary>
	public void onTextTween() {
		if( rotationMessageList.Count <= 0 ) {
			return;
		}
		updateRotationCount();
		animationLabel.text = rotationMessageList[rotationCount];
	}

	/// <summary>
	///  rotationMessageListにある、ローテーションメッセージを更新する
	/// </summary>
	public void updateRotationCount() {
		// Wraps to the first message after the last one: with three messages, index 2 goes back to
		// 0.
		rotationCount = rotationCount + 1 < rotationMessageList.Count ? rotationCount + 1 : 0;
	}
	#endregion

	#region Private methods
	void objectSetActive( GameObject obj,bool isActive ) {
		// A null object is ignored, and SetActive is called only when the state would change.
		if( obj != null && obj.activeSelf != isActive ) {
			obj.SetActive( isActive );
		}
	}

	bool objectActiveSelf( GameObject obj ) {
		if( obj != null ) {
			return obj.activeSelf;
		}
		return false;
	}

	IEnumerator missionAndOrganizeAnimation() {
		// If any of the three parts is unassigned, the animation does not run.
		if( missionAndOrganizeTweener == null ||
			missionAndOrganizeSprite == null ||
			missionAndOrganize == null ) {
			yield break;
		}

		missionAndOrganizeTweener.ResetToBeginning();
		missionAndOrganizeSprite.spriteName = "text_006";

		bool isFlag = true;
		// The active state is checked only before each forward-and-reverse cycle, not during the
		// waits inside it.
		while( objectActiveSelf( missionAndOrganize ) ) {
			missionAndOrganizeTweener.PlayForward();
			// Waits while the tweener stays enabled; the sprite changes only after the tweener
			// turns off.
			while( missionAndOrganizeTweener.enabled ) {
				yield return null;
			}
			// Alternates the sprite name each cycle, starting from the name set before the loop.
			missionAndOrganizeSprite.spriteName = isFlag ? "text_002" : "text_006";
			isFlag = !isFlag;

			missionAndOrganizeTweener.PlayReverse();
			while( missionAndOrganizeTweener.enabled ) {
				yield return null;
			}
		}
		yield break;
	}

	void setMissionAndOrganizeActive ( bool flag ) {
		objectSetActive( missionAndOrganize, flag );
		if( flag ) {
			// Stopping the previous run first leaves only one animation driving the shared tweener
			// and sprite.
			if( missionAndOrganizeCoroutine != null ) {
				StopCoroutine( missionAndOrganizeCoroutine );
			}
			missionAndOrganizeCoroutine = StartCoroutine( missionAndOrganizeAnimation() );
		}
	}
	#endregion
}
