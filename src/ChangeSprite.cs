/*
 * Shows a sort-type sprite name from AppDefine or an entry of spriteNameList, picked by index,
 * then resizes the sprite pixel-perfect.
 */
using System.Collections.Generic;

public class ChangeSprite : UnityEngine.MonoBehaviour
{
    public UISprite targetSprite;
    public List<string> spriteNameList;
	public bool isSortSprite;
	
	public void change(int number)
	{
		if(isSortSprite)
		{
			targetSprite.spriteName = (AppDefine.getSelectSortNameByType((AppDefine.SortType)number));
		}
		else
		{
			// An out-of-range index logs a warning and leaves the sprite unchanged.
			if(number < 0 || spriteNameList.Count <= number)
			{
				MBEDebug.LogWarning("[ChangeSprite][methodName:change] out of range");
				return;
			}
			
			targetSprite.spriteName = spriteNameList[number];
		}
        
        targetSprite.MakePixelPerfect();
	}
}
