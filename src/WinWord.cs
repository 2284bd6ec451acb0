/*
 * Sets the character name label and the win line label in one call.
 */
using UnityEngine;

public class WinWord : MonoBehaviour
{
	public UILabel name;
	public UILabel word;

	public void setParamater(string characterName, string word)
	{
		this.name.text = characterName;
		this.word.text = word;
	}
}
