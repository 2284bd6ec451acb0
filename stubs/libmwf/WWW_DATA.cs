// Stand-in for the maker's download entry WWW_DATA (the maker's library is not in the repository).
public class WWW_DATA
{
	/// <summary>
	/// Connection type given by the caller.
	/// </summary>
	public int type;

	/// <summary>
	/// Name the caller keys the download by (the asset bundle name).
	/// </summary>
	public string name;

	public string path;

	public int version;

	public ExWWW www;
}
