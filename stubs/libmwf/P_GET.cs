// Stand-in for the maker's request parameter P_GET of libmwf (the maker's library is not in the repository).
public class P_GET
{
	/// <summary>
	/// A text field; the only kind the callers use.
	/// </summary>
	public const int STRING = 0;

	public int type;

	public string key;

	public string value;

	public P_GET(int type, string key, string value)
	{
		this.type = type;
		this.key = key;
		this.value = value;
	}
}
