/*
 * Shows a rank as digit sprites, or as a hyphen label when the rank is zero. Digits are written
 * into numberList from the ones place upward, after the sprites are placed according to how many
 * digits the rank has.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeaderRank : MonoBehaviour {
	public int rank;
	public List<UISprite> numberList;
	public UILabel hyphen;

	public void setParameter(int rank)
	{
		// Ranks of 999 or more are clamped, so at most three digit sprites are used.
		if(rank >= 999)
		{
			rank = 999;
		}
		
		int[] oneDigitNormalPam = new int[] {27,6,-15};
		int[] twoDigitHyphenPam = new int[] {16,-5};
		
		this.rank = rank;
		
		if(rank == 0)
		{
			if(hyphen != null)
			{
				hyphen.gameObject.SetActive(true);
			}
			foreach(UISprite number in numberList)
			{
				number.gameObject.SetActive(false);
			}
			return;
		}
		
		// The digit count picks the layout. Two digits put the ones at x 16 and the tens at x -5.
		// Three digits use x 27, 6 and -15. One digit puts the ones at x 6.
		int digit = rank.ToString("D").Length;
		
		numberList[0].transform.localPosition = new Vector3( digit == 2 ? twoDigitHyphenPam[0] : (digit>1 ? oneDigitNormalPam[0] : oneDigitNormalPam[1]) ,-7);
		numberList[1].transform.localPosition = new Vector3( digit == 2 ? twoDigitHyphenPam[1] : 6 ,-7);
		numberList[2].transform.localPosition = new Vector3( -15  ,-7);
		
		numberList[0].spriteName = "rank" + (rank % 10);
		numberList[0].gameObject.SetActive(true);
		
		int work = rank;
		int count = 1;
		
		// Example: 253 first sets rank3 in slot 0. Then 25 gives rank5 in slot 1, and 2 gives
		// rank2 in slot 2.
		while(10 <= work)
		{
			work /= 10;
			numberList[count].spriteName = "rank" + (work % 10);
			numberList[count].gameObject.SetActive(true);
			count++;
		}
		
		if(hyphen != null)
		{
			hyphen.gameObject.SetActive(false);
		}
	}
}
