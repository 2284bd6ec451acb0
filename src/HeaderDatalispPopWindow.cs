/*
 * Popup that shows rank and experience figures and reports the size of its background sprite.
 */
using UnityEngine;

public class HeaderDatalispPopWindow : MonoBehaviour 
{

	public GameObject window;		//ウィンドウを表示するゲームオブジェクト
	public UILabel nowExpLabel;		//今のｘｐを表示するラベル
	public UILabel maxExpLabel;		//次のレベルまでのｘｐを表示するラベル
	public UILabel toRankUpLabel;	//レベルアップに必要なｘｐを表示するラベル

	public UISprite back;


	public void setParameter(int nowExp,int maxExp,int rank)
	{
		// The labels get rank, current exp and exp remaining, in that order; for example, exp
		// 1200, max 1500 and rank 7 give "7", "1200" and "300".
		this.nowExpLabel.text = string.Empty+rank;
		this.maxExpLabel.text = string.Empty+nowExp;
		this.toRankUpLabel.text = string.Empty+(maxExp - nowExp);
	}

	public void Open(Vector3 position)
	{
		this.window.SetActive(true);
	}
	public void Cloce()
	{
		this.window.SetActive(false);
	}


	public int Width()
	{
		return this.back.width;
	}
	public int height()
	{
		return this.back.height;
	}
}
