/*
 * Forwards a call by method name to the receiver through SendMessage.
 */
using UnityEngine;

public class SendMessageObject : MonoBehaviour {

	public GameObject receiver;
	public string methodName;

	public void sendMessage() {
		receiver.SendMessage (methodName);
	}
}
