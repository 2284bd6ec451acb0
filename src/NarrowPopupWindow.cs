/*
 * A popup that passes a filter choice to a target object: SelectButton sends the chosen id as the
 * UpdateNarrow message, changes the sprite and closes. ForceUpdate sends the last sent id again,
 * which starts at 0.
 */
using UnityEngine;

public class NarrowPopupWindow : IPopupBase
{
	[SerializeField]
	private GameObject target;
	
	public ChangeSprite changeSprite;
	
	private SwitchButtonGroup buttonGroup;

	public int SelectButtonId
	{
		get
		{
			int selectId = 0;
			if (buttonGroup != null)
			{
				selectId = buttonGroup.SelectButtonId;
			}
			return selectId;
		}
	}
	
	
	private string narrowValue = string.Empty;
	
	private int oldSelectId;

	public bool isReposition = true;
	
	private int narrowType;
	
	protected override void OnAwake()
	{
		buttonGroup = gameObject.GetComponent<SwitchButtonGroup>();
		base.OnAwake();
	}

	public void ForceUpdate()
	{
		target.SendMessage("UpdateNarrow", oldSelectId);
	}
	
	public void SelectButton(int id)
	{
		// Choosing the id that is already applied only closes the popup, with no new message.
		if(oldSelectId == id)
		{
			Close();
			return;
		}

		target.SendMessage("UpdateNarrow", id);

		oldSelectId = id;
		
		changeSprite.change(id);

		Close();
	}

}
