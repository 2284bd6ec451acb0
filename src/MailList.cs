using UnityEngine;

/// <summary>
/// Mail list of the mail screen. DataCacheConnector stores the answers of the mail calls here.
/// </summary>
public class MailList : MonoBehaviour
{
	public static MessageRecieveResult messageRecieveResultData;
	public static MessageRecieveAllResult messageRecieveAllResult;
	public static ConnectResultNotice resultDeleteMessage;
	public static MessageDeleteList messageDeleteList;
}
