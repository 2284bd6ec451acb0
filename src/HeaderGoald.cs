using UnityEngine;

/// <summary>
/// 資金を表示する
/// </summary>
public class HeaderGoald : MonoBehaviour {
	private const int goaldMax = 99999999;

	/// マネーについてのラベル
	public UILabel label;
	private int goald; // マネー

		/// <summary>
		/// Sets the parameter.
		/// </summary>
		/// <param name="goald">Goald.</param>
	public void setParameter(int goald)
	{
		// Capped at 99,999,999 before caching and display, so the cache and label always agree.
		this.goald = Mathf.Min(goald, goaldMax);
		GameDataCache.setGameMoney(this.goald);
		label.text = string.Format("{0:#,##0}" , this.goald);
	}

	/// <summary>
	/// Gets the parameter.
	/// </summary>
	public int getParameter()
	{
		return goald;
	}
}
