/*
 * Writes the character's name and line into two labels. The hasVoice argument does not change what
 * is shown.
 */
using UnityEngine;

public class HomeCharacter_WordFrame : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel wordLabel;

	public UISprite soundSignalSprite;

	public void SetCharacterName( string str )
	{
		nameLabel.text = str;
	}

	public void SetCharacterWord( string str, bool hasVoice )
	{
		wordLabel.text = str;
	}
}
