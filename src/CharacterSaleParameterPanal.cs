/*
 * Label holder for the sale screen. Each setter writes an integer as plain text with no range
 * checks. saleMaxLabel is private, so only setParameter changes it.
 */
using UnityEngine;

public class CharacterSaleParameterPanal : MonoBehaviour 
{
	public UILabel possessionMinLabel;
	public UILabel possessionMaxLabel;
	[SerializeField]
	private UILabel saleMaxLabel;
	public UILabel selectNumLabel;
	public UILabel moneyLabel;

	public void setParameter(int possessionMin, int possessionMax, int saleMax)
	{
		possessionMinLabel.text = possessionMin.ToString();
		possessionMaxLabel.text = possessionMax.ToString();
		saleMaxLabel.text = saleMax.ToString();
	}
	
	/// <summary>
	/// 選択したキャラの数
	/// </summary>
	/// <param name="number"></param>
	public void setSelectNum(int number)
	{
		selectNumLabel.text = number.ToString();
	}
	
	/// <summary>
	/// 売却金額
	/// </summary>
	/// <param name="money"></param>
	public void setMoneyNum(int money)
	{
		moneyLabel.text = money.ToString();
	}
}
