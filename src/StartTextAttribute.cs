/// <summary>
/// Parts of a title screen text (StartTextBase).
/// </summary>
public static class StartTextAttribute
{
	public enum AttributeType
	{
		// The body text.
		TEXT
	}
}
