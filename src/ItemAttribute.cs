/// <summary>
/// Parts of an item entry (ItemBase) that can be shown or hidden.
/// </summary>
public static class ItemAttribute
{
	public enum AttributeType
	{
		ITEMNAME,
		EXPLANATION,
		COUNT,
		RESOURCE,
	}
}
