using UnityEngine;

/// <summary>
/// A text block of the title screen's notices (the version notice body). setAttribute shows or
/// hides a part; setText fills the body.
/// </summary>
public class StartTextBase : MonoBehaviour
{
	[SerializeField]
	private UILabel textLabel;

	private UILabel label
	{
		get
		{
			if (textLabel == null)
			{
				textLabel = GetComponent<UILabel>();
				if (textLabel == null)
				{
					textLabel = gameObject.AddComponent<UILabel>();
				}
			}
			return textLabel;
		}
	}

	public void setAttribute(StartTextAttribute.AttributeType type, bool isEnable)
	{
		switch (type)
		{
		case StartTextAttribute.AttributeType.TEXT:
			label.gameObject.SetActive(isEnable);
			break;
		}
	}

	public void setText(string text)
	{
		label.text = text;
	}
}
