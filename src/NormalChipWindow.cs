/*
 * Fills the chip info window for a chip. It shows the chip's attribute icon, name and explanation,
 * gathers the card images of all player and enemy units that share the chip's attribute, and adds
 * one ChipWindowItem row per side to a scroll view. With no matching units the scroll view stays
 * hidden and the default text stays shown. Enabling the window plays the scale tween forward; the
 * close button plays it backward and, when it finishes, sends onCloseMessage to onCloseTarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class NormalChipWindow : MonoBehaviour
{
	[SerializeField] private UILabel ChipNameLabel			= null;
	[SerializeField] private UISprite ChipSprite			= null;
	[SerializeField] private UILabel ChipExplanationLabel	= null;
	[SerializeField] private Transform scrollViewParent		= null;
	[SerializeField] private GameObject scrollView			= null;
	[SerializeField] private GameObject defaultText			= null;
	[SerializeField] private float scrollSpace				= 150.0f;
	[SerializeField] private GameObject onCloseTarget		= null;
	[SerializeField] private string		onCloseMessage		= null;
	[SerializeField] private TweenScale	tweener				= null;
	/// <summary>
	/// Counts the row heights already used; a row with more than three cards takes two.
	/// </summary>
	private int scrollHeightCount;
	#region 変数
	[SerializeField] private List<GameObject> itemList = new List<GameObject>();
	#endregion
	private void Awake()
	{
		ChipNameLabel.text = string.Empty;
		ChipExplanationLabel.text = string.Empty;
		scrollView.SetActive(false);
		defaultText.SetActive(true);
	}
	public void Initialize(ChipObject chip, PlayerUnitManager player, EnemyUnitManager enemy)
	{
		var chipAttrribute		= chip.Attribute;
		var data				= chip.MasterParameter;
		ChipNameLabel.text		= string.Empty;
		ChipExplanationLabel.text = string.Empty;
		scrollView.SetActive(false);
		defaultText.SetActive(true);
		int count		= 0;
		int damageValue	= 0;
		string attribute		= AttributeString.getAttributeString (chipAttrribute);
		string attributeImage	= AttributeString.getAttributeImgString( chipAttrribute );
		BattleUnit playerChara	= null;
		BattleUnit enemyChara	= null;

		itemList.Clear();
		scrollHeightCount			= 0;
		List<string> playerList		= new List<string>();
		List<string> enemyList		= new List<string>();

		ChipSprite.spriteName = attributeImage;

		// Walks unit indices from 0 until getUnitByIndex returns null, so a null at any index ends
		// the scan.
		do
		{
			playerChara = player.getUnitByIndex(count);
			if (playerChara != null && playerChara.Attribute == chipAttrribute)
			{
				playerList.Add(playerChara.CardImgName);
				damageValue += playerChara.Attackpoint;
			}
			++count;
		}while(playerChara != null);

		count = 0;
		do
		{
			enemyChara = enemy.getUnitByIndex(count);
			if (enemyChara != null && enemyChara.Attribute == chipAttrribute)
			{
				enemyList.Add(enemyChara.CardImgName);
				damageValue += enemyChara.Attackpoint;
			}
			++count;
		}while(enemyChara != null);

		if (playerList.Count > 0)
		{
			setScrollObject(playerList, false);
		}

		if (enemyList.Count > 0)
		{
			setScrollObject(enemyList, true);
		}

		UIScrollView uiScrollView = scrollView.GetComponent<UIScrollView>();
		// Resets the view after the rows are added so it shows its start with the new content.
		uiScrollView.ResetPosition();

		ChipNameLabel.text = data.name;								// チップ名
		ChipExplanationLabel.text = data.explanation;				// 説明

	}

	public void setScrollObject(List<string> spriteList, bool enemy)
	{
		scrollView.SetActive(true);
		defaultText.SetActive(false);
		ChipWindowItem itemScript = null;
		GameObject newItem = (GameObject)Instantiate ( Resources.Load ( "Stage/Prefabs/ChipWindow/chipWindowItem", typeof ( GameObject )));
		itemScript = newItem.GetComponent (typeof (ChipWindowItem)) as ChipWindowItem;
		if (itemScript != null)
		{
			itemScript.Initialize(spriteList, enemy);
		}
		newItem.transform.parent = scrollViewParent;
		newItem.transform.localScale = new Vector3(1,1,1);
		float x = 0.0f;
		// Rows stack downward by scrollSpace. For example, with the default 150, a player row of
		// four cards leaves the counter at 2, so the enemy row goes to y = -300.
		float y = -(scrollHeightCount * scrollSpace);
		Vector3 pos = new Vector3(x,y,0);
		newItem.transform.localPosition = pos;
		itemList.Add(newItem);
		++scrollHeightCount;
		if (spriteList.Count > 3)
		{
			++scrollHeightCount;
		}
	}

	public void destroyItem()
	{
		foreach(GameObject child in itemList)
		{
			Destroy(child);
		}
		itemList.Clear();
	}

	void OnEnable()
	{
		tweener.Play();
	}

	void pushCloseButton()
	{
		tweener.SetOnFinished(new EventDelegate.Callback(onFinishedClose));
		tweener.Play(false);
	}

	void onFinishedClose()
	{
		// Detaches the callback added in pushCloseButton before notifying the target.
		tweener.RemoveOnFinished(new EventDelegate(onFinishedClose));
		onCloseTarget.SendMessage(onCloseMessage);
	}
	void Update ()
	{
	}
}
