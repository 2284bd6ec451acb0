using System.Collections.Generic;

/// <summary>
/// Counts by index (chip attribute, match type, ...): set adds to or replaces a count, get reads
/// it (0 when never set).
/// </summary>
public class CountInformation
{
	private Dictionary<int, int> counts = new Dictionary<int, int>();

	public void set(int index, int value, bool isAdd)
	{
		int current;
		counts.TryGetValue(index, out current);
		counts[index] = isAdd ? current + value : value;
	}

	public int get(int index)
	{
		int value;
		counts.TryGetValue(index, out value);
		return value;
	}

	/// <summary>True when no count is above 0.</summary>
	public bool empty()
	{
		foreach (int value in counts.Values)
		{
			if (value > 0) return false;
		}
		return true;
	}
}
