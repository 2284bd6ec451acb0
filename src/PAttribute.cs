/// <summary>
/// Kinds of a request parameter (P_GET).
/// </summary>
public static class PAttribute
{
	public static readonly int STRING = P_GET.STRING;
}
