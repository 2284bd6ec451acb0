using UnityEngine;

/// <summary>
/// The item an entry object stands for.
/// </summary>
public class ItemParameter : MonoBehaviour
{
	private ItemInfo itemInfo;

	public void setItemParams(ItemInfo info)
	{
		itemInfo = info;
	}
}
