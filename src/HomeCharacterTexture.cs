/*
 * Holds a card texture and a word frame reference for other components.
 */
using UnityEngine;

public class HomeCharacterTexture : MonoBehaviour
{
	public CardTexture cardTex;
	public HomeCharacter_WordFrame wordFrame;

	private bool isMoveEnd;

	private EventDelegate.Callback endCallBack;
}
