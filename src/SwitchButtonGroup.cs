using UnityEngine;

/// <summary>
/// A group of buttons of which one is selected: the selected one is shown disabled. Pressing a
/// button (OnSelectButton with its object) selects it and sends notifyMessage with its id to
/// notifyTarget.
/// </summary>
public class SwitchButtonGroup : MonoBehaviour
{
	public int selectButtonId = 0;
	public UIButton[] buttons = new UIButton[0];
	public GameObject notifyTarget;
	public string notifyMessage = "SelectButton";

	public int SelectButtonId
	{
		get { return selectButtonId; }
	}

	/// <summary>Shows the buttons for selectButtonId.</summary>
	public void Reset()
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			if (buttons[i] != null) buttons[i].isEnabled = (i != selectButtonId);
		}
	}

	public void OnSelectButton(GameObject button)
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			if (buttons[i] == null || buttons[i].gameObject != button) continue;
			selectButtonId = i;
			Reset();
			if (notifyTarget != null) notifyTarget.SendMessage(notifyMessage, i);
			return;
		}
	}
}
