/*
 * Shows a skill's display name and explanation in two labels. DeckEditDeckPanel fills it with the
 * leader's skill or a placeholder.
 */
using UnityEngine;


// 左上にスキル名を記述しているクラス
public class DeckEditSkillFrame : MonoBehaviour
{
	public UILabel displayNameLabel;
	public UILabel explanationLabel;
	
	public void setParameter( string displayName, string explanation)
	{
		displayNameLabel.text = displayName;
		explanationLabel.text = explanation;
	}
}
