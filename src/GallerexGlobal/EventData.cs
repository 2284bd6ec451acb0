namespace GallerexGlobal
{
	namespace Data
	{
		/// <summary>
		/// Event situations the footer icons change with (FooterIconData.IconData.type).
		/// </summary>
		public static class EventData
		{
			public enum SituationsCategory
			{
				// An icon shown in every situation.
				ALWAYS = 0
			}
		}
	}
}
