using System.Collections.Generic;

/// <summary>
/// The chip counts of each match of the current turn, in the order they happened.
/// </summary>
public class MatchInformation
{
	// Count indexes: attributes 0-5, then LinkChipAlgorithm.CountType up to SPECIAL_CHIP plus the
	// highest chip category.
	private const int COUNT_INDEX_MAX = (int)LinkChipAlgorithm.CountType.SPECIAL_CHIP + (int)AppDefine.ChipCategory.ACTION_SKILL;

	private List<CountInformation> infoList = new List<CountInformation>();

	public void add(CountInformation info)
	{
		infoList.Add( info );
	}

	public void clear()
	{
		infoList.Clear();
	}

	public int count()
	{
		return infoList.Count;
	}

	public CountInformation getInfoByIndex(int index)
	{
		return infoList[index];
	}

	/// <summary>
	/// Every count summed over all matches.
	/// </summary>
	public CountInformation totalization()
	{
		CountInformation total = new CountInformation();
		foreach( CountInformation info in infoList )
		{
			for( int i = 0; i <= COUNT_INDEX_MAX; ++i )
			{
				int value = info.get( i );
				if( value != 0 )
				{
					total.set( i, value, true );
				}
			}
		}
		return total;
	}
}
