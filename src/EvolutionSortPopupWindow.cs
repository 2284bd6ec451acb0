/*
 * Sort popup for the evolution base list: it reads the selected switch from a SwitchButtonGroup on
 * the same object, reporting 0 when there is none, and on selection swaps the sprite and closes.
 */
using UnityEngine;

public class EvolutionSortPopupWindow : IPopupBase {

	[SerializeField] private EvolutionBaseWindow window;		//家電少女リスト
	public ChangeSprite changeSprite;						//画像変更用
	
	private SwitchButtonGroup buttonGroup;						//押されているスイッチ
	
	public int SelectButtonId
	{
		get{
			int buttonId = 0;
			if( buttonGroup != null ){
				buttonId = buttonGroup.SelectButtonId;
			}
			return buttonId;
		}
	}
	
	protected override void OnAwake()
	{
		buttonGroup = gameObject.GetComponent<SwitchButtonGroup>();
		base.OnAwake();
	}
	
	public void SelectButton( int id )
	{
		changeSprite.change(id);
		Close();
	}
}
