using UnityEngine;

/// <summary>
/// Base of the sort comparers: sortEvaluation compares one key in the chosen direction.
/// </summary>
public class SummarySortAlgorithm
{
	/// <summary>
	/// Stored in PlayerPrefs as an int (the sort windows use it as a button id).
	/// </summary>
	public enum OrderType
	{
		Ascending = 0,
		Descending = 1,
	}

	/// <summary>
	/// Negative when value1 goes first: the smaller value for Ascending, the larger for Descending.
	/// </summary>
	public static int sortEvaluation(int value1, int value2, OrderType type)
	{
		return ( type == OrderType.Ascending ) ? value1.CompareTo( value2 ) : value2.CompareTo( value1 );
	}

	public static int sortEvaluation(long value1, long value2, OrderType type)
	{
		return ( type == OrderType.Ascending ) ? value1.CompareTo( value2 ) : value2.CompareTo( value1 );
	}

	public static int sortEvaluation(ulong value1, ulong value2, OrderType type)
	{
		return ( type == OrderType.Ascending ) ? value1.CompareTo( value2 ) : value2.CompareTo( value1 );
	}

	public static int sortEvaluation(float value1, float value2, OrderType type)
	{
		return ( type == OrderType.Ascending ) ? value1.CompareTo( value2 ) : value2.CompareTo( value1 );
	}
}
