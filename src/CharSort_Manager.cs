/*
 * Opens and closes a sort window through touch handlers, and logs the sort category that a button
 * passes in.
 */
using UnityEngine;

public class CharSort_Manager : MonoBehaviour {

    [System.Serializable]
	public enum Category
	{
		NEW,
		CARD_NUMBER,
		ATK,
		HP,
		ATTRIBUTE,
		LV,
		FAVORITE,
		HEAL,
		REARITY,
		DIVISION,
	}

	[SerializeField]
	private GameObject windowObj;

	// Use this for initialization
	void Start () {
	}

	void OnTouchOpenWindowButton()
	{
			windowObj.SetActive(true);
	}

	void OnTouchCloseWindowButton()
	{
			windowObj.SetActive(false);
	}

	void OnTouchButton(Category category)
	{
		Debug.Log(category.ToString());
	}
}
