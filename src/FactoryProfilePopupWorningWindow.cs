/*
 * Warning popup: setParameter sets the message label, and Open and Close play one tween forward or
 * backward.
 */
using UnityEngine;

public class FactoryProfilePopupWorningWindow : MonoBehaviour
{
    public MultiTweenerController tweener;
	public UILabel text_Message;
	
	public void setParameter(string message)
	{
		text_Message.text = message;
	}

    public void Open() {
        tweener.Play(true);
    }
    public void Close() {
        tweener.Play(false);
    }

}
