/*
 * Shows a number, clamped to 999, in a label and moves the label to an entry from positionList,
 * normally the first one.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberLabelPositionCorrection : MonoBehaviour {
	public int number;
	public UILabel rankLabel;
	public List<Vector3> positionList;

	public void setParameter(int number)
	{
		if(number >= 999)
		{
			number = 999;
		}

		this.number = number;
		
		Vector3 pos = positionList.Count > 0 ? positionList[0] : Vector3.zero;
		int work = number;
		
		if(positionList.Count > 0)
		{
			int count = 0;
			// The loop runs once per digit past the first, except that 10 skips it. Example with
			// one entry: 999 loops twice, and on the second pass count 1 reaches the list size, so
			// the last entry is used.
			while(10 < work)
			{
				work /= 10;
				
				if(count >= positionList.Count)
				{
					pos = positionList[positionList.Count -1];
				}
				count++;
			}

			rankLabel.transform.localPosition = new Vector3(pos.x,pos.y,pos.z);
		}

		rankLabel.text = number.ToString();
	}
}
