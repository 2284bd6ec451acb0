/// <summary>
/// Values the server and the client share about shops.
/// </summary>
public static class ParamPack
{
	/// <summary>
	/// Shop categories (ShopInfo.category); 1 is the stone shop.
	/// </summary>
	public enum CategoryShop : ulong
	{
		NONE = 0,
		PAY_STAMINA = 2,
		PAY_EXTENTION = 3
	}

	/// <summary>
	/// Stone shop types (ShopInfo.type).
	/// </summary>
	public enum TypeSealShop
	{
		PAY_20 = 20
	}

	public static class General
	{
		/// <summary>
		/// Server status bits that make the client fetch data again (see VoltAPI.multiLoad). The client status is the
		/// header's (its stamina after a refill): the next load fetches it again.
		/// </summary>
		public enum ReturnHashList : ulong
		{
			REFRESH_CLIENT_STATUS = AppDefine.SERVER_HOME_CHECK_STATUS,
			REFRESH_SHOP_LIST = AppDefine.SERVER_SHOP_STATUS
		}
	}
}
