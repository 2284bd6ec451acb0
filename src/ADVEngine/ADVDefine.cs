namespace ADVEngine
{
	/// <summary>
	/// ADV定義
	/// </summary>
	public class ADVDefine
	{
		/// <summary>
		/// Kinds of resources a story script lists (one resource list of ADVScriptableObject each).
		/// </summary>
		public enum ResourceType
		{
			CHARACTER,
			BGM,
			BG,
			SE,
			VOICE,
			GRAPHICS
		}
	}
}
