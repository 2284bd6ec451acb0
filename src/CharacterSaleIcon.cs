/*
 * Each frame, hides this object's UISprite while its world y position is outside visibleAreaMin to
 * visibleAreaMax and shows it while inside, with both bounds inclusive. If visibleAreaMin is
 * greater than visibleAreaMax, the sprite always stays hidden.
 */
using UnityEngine;

public class CharacterSaleIcon : MonoBehaviour {
	
	//表示領域の一番上
	public float visibleAreaMax;
	//表示領域の一番下
	public float visibleAreaMin;
	// Update is called once per frame
	void Update () {
		
		//オブジェクトが表示領域の一番上より上にある場合は非表示にする
		if(this.transform.position.y > visibleAreaMax)
		{
			GetComponent< UISprite >().enabled = false ;
		}
		
		//オブジェクトが表示領域内に入ったら再表示する
		if((this.transform.position.y <= visibleAreaMax) && (this.transform.position.y >= visibleAreaMin))
		{
			GetComponent< UISprite >().enabled = true ;
		}
		
		//オブジェクトが表示領域の一番下より下にいるとき非表示にする
		if(this.transform.position.y < visibleAreaMin)
		{
			GetComponent< UISprite >().enabled = false ;
		}
	}
}
