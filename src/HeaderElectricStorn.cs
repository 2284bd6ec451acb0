/*
 * Stores a count and shows it with digit grouping, such as 1234567 as 1,234,567.
 */
using UnityEngine;

public class HeaderElectricStorn : MonoBehaviour {
	public int storn;
	public UILabel label;

	public void setParameter(int storn)
	{
		this.storn = storn;
		label.text = string.Format("{0:#,##0}" , storn);
	}
}
