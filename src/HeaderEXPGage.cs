/*
 * Sets a slider to the fraction of the current rank's exp range already earned.
 */
using UnityEngine;
using GallerexGlobal;
using GallerexGlobal.Data;

public class HeaderEXPGage : MonoBehaviour 
{

	public int nowPoint;				//今持ってるexp
	public UISlider slider;				//ゲージ
	public int maxPoint = 99999;		//レベルが上がるまでに必要な全exp

	/// <summary>
	/// 各種パラメーターをセットするメソッド
	/// </summary>
	public void setParameter(int now,int max, int expBase)
	{
		this.nowPoint = now - expBase;
		this.maxPoint = max - expBase;
		// With now 1200, max 1500 and base 1000 this gives 200/500 = 0.4; max equal to base
		// divides by zero and yields Infinity or NaN.
		this.slider.value = (float)nowPoint/(float)maxPoint;
	}
}
