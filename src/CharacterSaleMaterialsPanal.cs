/*
 * Builds the grid of material icons for the sale result. setParameter clones iconObject once for
 * each non-null card, places the clones under grid in rows of five, spaced 100 apart, sets each
 * sprite from the atlas loader and repositions the scroll view. ResetObject destroys the clones.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSaleMaterialsPanal : MonoBehaviour 
{
    public List<Vector3> positionList;
	public List<GameObject> objectList;

	public GameObject top;
	[SerializeField]
	private GameObject iconObject;
	[SerializeField]
	private GameObject grid;
	[SerializeField]
	private UIScrollView scrollView;

	/// <summary>
	/// Spacing in local units between icon centres, both across and down.
	/// </summary>
	private float iconSize = 100;
	/// <summary>
	/// Number of columns per row.
	/// </summary>
	private int iconNumX = 5;
	public IconAtlasLoader atlasLoader;

	/// <summary>
	/// アイコンのパラメータを設定
	/// </summary>
	/// <param name="iconList"></param>
    public void setParameter(List<MenuCardParam> iconList)
    {
        int num = iconList.Count;
        // An empty list only resets the scroll view and leaves its local position unchanged.
        if(num <= 0){
            scrollView.ResetPosition();
            return;
        }
		Vector2 position = new Vector2(-200,100);
		for (int i = 0; i < iconList.Count; i ++ )
		{
			var param = iconList[i];

			// A null entry is skipped, but its index still counts, so it leaves a gap in the
			// layout.
			if(param == null){
				continue;
			}
			
			var icon = (GameObject)Instantiate( iconObject, Vector3.zero, Quaternion.identity );
			icon.SetActive( true );
			
			// いろいろ変えてるのでワールド座標とスケールを覚えておく
			var scale = icon.transform.lossyScale;
			var pos   = icon.transform.localPosition;

			icon.gameObject.transform.parent = grid.gameObject.transform; // UIPanelを親に
			
			// ScrollViewをいじるとポジションがローカルじゃなくなるから
			icon.transform.localScale    = scale;
			icon.transform.localPosition = pos;
            
            // Example with 7 cards: indices 0 to 4 give x values from -200 to 200, and indices 5
            // and 6 wrap to -200 and -100.
            var x = position.x + ((i % iconNumX) * iconSize);
            
            // With 5 or fewer cards, the single row is centred. Example with 3 cards: x = i*100 -
            // 100, which gives -100, 0 and 100.
            if(i<iconNumX && num <= iconNumX)
            {
                x = (i * iconSize)-(num - 1) * (iconSize / 2);
            }
            
            // The first row lands at y 0 (100 - 100), and each further row starts 100 lower.
            if (i % iconNumX == 0)
            {
                position.y -= 100;
            }
            
            icon.transform.localPosition = new Vector3(x,position.y,icon.transform.localPosition.z);
			
			UISprite sprite = icon.GetComponent<UISprite>();
			sprite.atlas = atlasLoader.AtlasFromCardName(param.resource);
			sprite.spriteName = param.resource + "_iconlist";
            
            scrollView.ResetPosition();
		    scrollView.UpdatePosition();
		}
        
        // A single row and multiple rows use different fixed scroll view offsets.
        if(num <= iconNumX)
        {
		    scrollView.transform.localPosition = new Vector3(0,65,0);
        }else{
		    scrollView.transform.localPosition = new Vector3(0,110,0);
        }
	}

	/// <summary>
	/// マテリアルたちの初期化
	/// </summary>
	public void ResetObject()
    {
		foreach (Transform child in grid.transform) {
            // Destroy is deferred until the end of the frame, so the children remain under grid
            // for the rest of this frame.
            Destroy(child.gameObject);
		}
       
        scrollView.ResetPosition();
		scrollView.UpdatePosition();
    }
}
