// Stand-in for NGUI's UIInput (NGUI is not in the repository): a text field shown by its label. A new
// value runs onChange; Submit runs onSubmit. One input at a time is selected (has the keyboard).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (v == mValue) return;
			mValue = v;
			if (label != null) label.text = v;
			Run(onChange);
		}
	}

	public string text { get { return value; } set { this.value = value; } }

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value) selection = this;
			else if (selection == this) selection = null;
		}
	}

	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = before;
		}
	}
}
