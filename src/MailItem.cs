using UnityEngine;

/// <summary>
/// A row of the mail list: the mail, its present, and its receive button (a present not yet received) or its delete
/// button (any other mail).
/// </summary>
public class MailItem : MonoBehaviour
{
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel bodyLabel;
	[SerializeField]
	private UILabel timeLabel;
	[SerializeField]
	private UISprite presentIcon;
	[SerializeField]
	private GameObject recieveButton;
	[SerializeField]
	private GameObject deleteButton;

	private Message message;
	private MailList parentList;

	public Message Message
	{
		get
		{
			return message;
		}
	}

	public void SetParentList(MailList list)
	{
		parentList = list;
	}

	public void UpdateContents(Message message)
	{
		this.message = message;
		titleLabel.text = message.title;
		bodyLabel.text = message.body;
		timeLabel.text = message.sendTime;
		presentIcon.spriteName = message.attach_resource;
		presentIcon.gameObject.SetActive(!string.IsNullOrEmpty(message.attach_resource));
		recieveButton.SetActive(message.status == 2);
		deleteButton.SetActive(message.status != 2);
	}

	public void SendRecieve()
	{
		parentList.RecieveMessage(this);
	}

	public void SendDelete()
	{
		parentList.DeleteMessage(this);
	}
}
