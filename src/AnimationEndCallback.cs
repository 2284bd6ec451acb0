using UnityEngine;

/// <summary>
/// Put on an animated object: the animation's end event calls OnAnimationEnd, which sends
/// sendMessage to sendTarget.
/// </summary>
public class AnimationEndCallback : MonoBehaviour
{
	public string sendMessage;
	public GameObject sendTarget;

	public void OnAnimationEnd()
	{
		if (sendTarget != null && !string.IsNullOrEmpty(sendMessage))
		{
			sendTarget.SendMessage(sendMessage);
		}
	}
}
