/*
 * Shows one row of up to six character cards for the chip info window, loading each card image,
 * hiding unused slots, and marking the row as player or enemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChipWindowItem : MonoBehaviour
{
	private const int	CHARACTER_MAX_NUM = 6;
	[SerializeField] private	CardTexture[]	cardTexture	= null;
	[SerializeField] private	GameObject		playerDisp	= null;
	[SerializeField] private	GameObject		enemyDisp	= null;
	[SerializeField] private	GameObject		line_top	= null;
	[SerializeField] private	GameObject		line_buttom	= null;

	private void Awake()
	{
	}

	public void Initialize(List<string> spriteList, bool enemy)
	{
		int max = spriteList.Count;
		int valiableCount = 0;

		// Entries beyond the sixth are ignored, and the cardTexture array needs at least six
		// slots.
		for(int i=0; i<CHARACTER_MAX_NUM; i++)
		{
			if (max > i)
			{
				cardTexture[i].gameObject.SetActive(true);
				cardTexture[i].cardName = spriteList[i];
				StartCoroutine(cardTexture[i].Load(spriteList[i], CardTexture.CardType.Battle, true));
				++valiableCount;
			}
			else
			{
				cardTexture[i].gameObject.SetActive(false);
			}
		}
	
		// 表示用ビルボード
		if( valiableCount > 3 ) {
			line_top    .SetActive( false );
			line_buttom .SetActive( true  );
		}
		else {
			line_top    .SetActive( true  );
			line_buttom .SetActive( false );
		}

		playerDisp.SetActive(!enemy);
		enemyDisp .SetActive( enemy);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
