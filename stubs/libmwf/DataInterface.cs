// Stand-in for the maker's reply data base class libmwf.Connect.DataInterface (the maker's library is not in
// the repository). Reply classes derive from it and are filled by Connect.getResult through LitJson.
namespace libmwf.Connect
{
	public class DataInterface
	{
	}
}
