/// <summary>
/// Item shop values.
/// </summary>
public static class ItemManager
{
	/// <summary>
	/// Shop categories (ShopInfo.category) of items; ParamPack.CategoryShop holds 1 to 3.
	/// </summary>
	public enum eShopCategory
	{
		eCategory_Revival = 4,
	}
}
