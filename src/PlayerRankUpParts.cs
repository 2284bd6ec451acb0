/*
 * Sets the name, old and new labels to the given strings unchanged.
 */
using UnityEngine;

public class PlayerRankUpParts : MonoBehaviour
{
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel oldLabel;
	[SerializeField]
	private UILabel newLabel;

	public void setParam(string name, string ostr, string nstr)
	{
		nameLabel.text = name;
		oldLabel.text = ostr;
		newLabel.text = nstr;
	}
}
