using UnityEngine;

/// <summary>
/// A group of buttons of which one is selected: the selected one is shown disabled.
/// </summary>
public class SwitchButtonGroup : MonoBehaviour
{
	public int selectButtonId = 0;
	public UIButton[] buttons = new UIButton[0];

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
}
