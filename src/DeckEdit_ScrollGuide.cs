/*
 * Keeps a row of page dots in step with a horizontally scrolled panel whose cells are sampleCell
 * wide. Initialize creates limitIndex dots and moves the panel to the selected cell. Each time the
 * panel's offset changes, Update turns it into the nearest cell index and lights that dot, and
 * onShift scrolls by one cell through SpringPanel. When targetGrid is set, the selection is tied
 * to GameDataCache.CurrentDeckType, which stores the index plus 10. removePointObject must run
 * before Initialize is called again, or the old dots stay in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckEdit_ScrollGuide : MonoBehaviour
{
	[SerializeField] int selectIndex;
	[SerializeField] int limitIndex;
	
	[SerializeField] UIGrid grid;
	[SerializeField] GameObject originalPoint;
	[SerializeField] UIPanel scroll;
	[SerializeField] float sampleCell;
	
	[SerializeField] UIGrid targetGrid;
	
	List<NGUISpriteSwitcher> pointList = new List<NGUISpriteSwitcher>();
	List<DeckEditDeckPanel> dataList;
	public int SelectIndex{ get{ return selectIndex; } }
	public int LimitIndex{ get{ return limitIndex; } }
	
	float beforeOffset;
	bool isStart;
	public float SampleCell{ set{ sampleCell = value; } }
	public void Initialize( int selectIndex, int limitIndex )
	{
		this.selectIndex = selectIndex;
		this.limitIndex = limitIndex;
		
		// ポイントの生成
		for( int i = 0; i < limitIndex; ++i )
		{
			GameObject obj = Instantiate( originalPoint ) as GameObject;
			obj.transform.localScale = Vector3.one;
			grid.AddChild( obj.transform );
			NGUISpriteSwitcher s = obj.GetComponent< NGUISpriteSwitcher >();
			s.SetSprite( "dotbk" );
			pointList.Add( s );
			obj.transform.localScale = Vector3.one;
		}
		grid.Reposition();
		
		// スクロールバーを指定座標に
		Vector3 tmpVec = scroll.transform.localPosition;
		// The panel moves left by selectIndex cells. For example, index 2 with sampleCell 300
		// gives a clip offset x of 600 and a local x of -600, and y is kept.
		Vector2 vec = new Vector2( selectIndex * sampleCell, tmpVec.y );
		scroll.clipOffset = vec;
		scroll.transform.localPosition = new Vector3( -vec.x, vec.y, 0 );
		
		// With targetGrid set, selectIndex is replaced from CurrentDeckType after the panel has
		// already been positioned from the argument.
		if( targetGrid != null )
		{
			// セレクト個所の設定
			this.selectIndex = GameDataCache.CurrentDeckType - 10;
		}
		
		// isStart lets Update write the index back to CurrentDeckType only after Initialize has
		// run.
		isStart = true;
		UpdateIndex( this.selectIndex );
	}
	
	public void removePointObject()
	{

		foreach(NGUISpriteSwitcher point in pointList)
		{	
			Destroy(point.gameObject);
		}
		
		pointList.Clear();
		grid.Reposition();

	}
	
	public void SetSelectIndex( int selectIndex )
	{
		Vector3 tmpVec = scroll.transform.localPosition;
		Vector2 vec = new Vector2( selectIndex * sampleCell, tmpVec.y );
		scroll.clipOffset = vec;
		scroll.transform.localPosition = new Vector3( -vec.x, vec.y, 0 );
		
		UpdateIndex( selectIndex );
	}
	
	public void Start()
	{
		if( targetGrid != null )
		{
			// セレクト個所の設定
			selectIndex = GameDataCache.CurrentDeckType - 10;
			
			scroll.GetComponent< UIScrollView >().ResetPosition();
			// The scroll view is shifted left by selectIndex cells from its reset position.
			scroll.GetComponent< UIScrollView >().MoveRelative( new Vector3(-selectIndex * sampleCell, scroll.transform.localPosition.y, 0f) );
			
			// 常に再描画されて1度に移動していたので、固定化させている
			SpringPanel springPanel= scroll.GetComponent< SpringPanel >();
			springPanel.enabled = false;
			UpdateIndex( selectIndex );
		}
	}
	
	// カーソルが動いたときに毎回呼ばれて、カーソルが示しているデッキパネルを識別して、司令を送ったりしている
	void Update()
	{
		// The negated x is how far the panel has scrolled. Frames where it has not changed skip
		// all work below.
		float currentOffset = -scroll.transform.localPosition.x;
		
		if( beforeOffset == currentOffset )
		{
			return;
		}
		beforeOffset = currentOffset;
		
		int currentIndex = 0;
		// Rounds the offset to the nearest cell. With sampleCell 300, an offset of 420 falls in
		// the span 300 to 600 but below its midpoint 450, so it gives index 1; an offset of 460
		// gives 2. Negative offsets give 0.
		for( int i = 0; i < pointList.Count - 1; ++i )
		{
			if( currentOffset <= sampleCell * ( i + 1 ) )
			{
				if( currentOffset >= ( ( sampleCell * ( i + 1 ) + sampleCell * i ) * 0.5f ) )
				{
					currentIndex = i + 1;
				}
				else
				{
					currentIndex = i;
				}
				break;
			}
		}
		
		// Offsets at or past the last cell go to the last dot, which is then kept within 0 to
		// limitIndex.
		if( currentOffset >= sampleCell * ( pointList.Count - 1 ) )
		{
			currentIndex = pointList.Count - 1;
			currentIndex = Mathf.Min( limitIndex, Mathf.Max( 0, currentIndex ) );
		}
		
		if( targetGrid != null && isStart )
		{
			GameDataCache.CurrentDeckType = currentIndex + 10;
		}
		
		UpdateIndex( currentIndex );
	}
	
	public void onShift(int mov)
	{
		// A shift that would go past the last dot, or before the first, is ignored.
		if ((0 < mov) && (pointList.Count - 1 < selectIndex + mov))
		{
			return;
		}
		if ((mov < 0) && (selectIndex + mov < 0))
		{
			return;
		}
		// The SpringPanel target is the negated cell position. For example, moving +1 from index 1
		// with sampleCell 300 targets x -600. Update then follows the moving panel and updates the
		// dot.
		SpringPanel springPanel= scroll.GetComponent< SpringPanel >();
		springPanel.enabled = true;
		springPanel.target.x = -1f * sampleCell * (selectIndex + mov);
	}
	public void onLeft()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common5", 0.5f, 0, false);
		onShift(-1);
	}
	
	public void onRight()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common5", 0.5f, 0, false);
		onShift(1);
	}
	
	/// <summary>
	/// Unlights the previous dot, lights the new one and records the new index. It returns early
	/// while no dots exist, leaving selectIndex unchanged. Both indices must be within the dot
	/// list.
	/// </summary>
	void UpdateIndex( int currentIndex )
	{
		if( pointList.Count <= 0 )
		{
			return;
		}
		
		pointList[ selectIndex ].SetSprite("dotbk");
		pointList[ currentIndex ].SetSprite( "dotwt" );
		selectIndex = currentIndex;
	}
}
