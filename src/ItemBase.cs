using UnityEngine;

/// <summary>
/// One item entry: icon, name, explanation and held count.
/// </summary>
public class ItemBase : MonoBehaviour
{
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UILabel explanationLabel;
	[SerializeField] private UILabel countLabel;
	[SerializeField] private UISprite icon;

	private ulong manageId;

	public void setAtlas(UIAtlas atlas, string spriteName)
	{
		icon.atlas = atlas;
		icon.spriteName = spriteName;
	}

	public void setAttribute(ItemAttribute.AttributeType type, bool isActive)
	{
		switch (type)
		{
		case ItemAttribute.AttributeType.ITEMNAME:		nameLabel.gameObject.SetActive(isActive);			break;
		case ItemAttribute.AttributeType.EXPLANATION:	explanationLabel.gameObject.SetActive(isActive);	break;
		case ItemAttribute.AttributeType.COUNT:			countLabel.gameObject.SetActive(isActive);			break;
		case ItemAttribute.AttributeType.RESOURCE:		icon.gameObject.SetActive(isActive);				break;
		}
	}

	public void setText(string text)
	{
		nameLabel.text = text;
	}

	public void setExplanation(string text)
	{
		explanationLabel.text = text;
	}

	/// <summary>
	/// The count followed by the item's unit, e.g. 5 and "個" give "5個".
	/// </summary>
	public void setCount(int count, string unit)
	{
		countLabel.text = count + unit;
	}

	public void setManageId(ulong manageId)
	{
		this.manageId = manageId;
	}
}
