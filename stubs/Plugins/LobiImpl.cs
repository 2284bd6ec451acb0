// Stand-in for the Lobi SDK entry LobiImpl (not in the repository): the recording service is absent, so the
// play movie list is not shown; the calls are counted.
public class LobiImpl
{
	private static LobiImpl instance;

	public static LobiImpl Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LobiImpl();
			}
			return instance;
		}
	}

	public LobiImpl.RecService Rec = new LobiImpl.RecService();

	public class RecService
	{
		public int ShowPlayMovieCount { get; private set; }

		public void showPlayMove()
		{
			this.ShowPlayMovieCount++;
		}
	}
}
