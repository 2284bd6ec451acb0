/*
 * Shows a total and a limit as text on two labels, each set by its own method.
 */
using UnityEngine;

public class CharSelect_PossessionCount : MonoBehaviour
{
	[SerializeField]
	UILabel totalLabel;

	[SerializeField]
	UILabel limitLabel;

	int currentMine = 0;

	public void SetLimit( int limit )
	{
		limitLabel.text = limit.ToString();
	}

	public void SetTotal( int total )
	{
		totalLabel.text = total.ToString();
	}

	void Start()
	{

	}
}
