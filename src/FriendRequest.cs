/*
 * One row of the friend-request list. It either shows a request's name, level, received date and
 * leader card, or acts as the text row. Its permit and reject buttons send nothing themselves;
 * they ask the parent list, set through SetParentList, to open the matching confirmation popup.
 */
using UnityEngine;

/// <summary>
/// フレンド申請リストの一つのボタンプレハブにアタッチされている
/// </summary>
public class FriendRequest : MonoBehaviour
{
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel rankLabel;
	[SerializeField]
	private UILabel timeLabel;
	[SerializeField]
	private CardTexture cardTex;

	[SerializeField]
	private GameObject textArea;
	[SerializeField]
	private GameObject friendRequestMain;

	private DownloadFriendRequest request;
	private FriendRequestList parentList;

	public DownloadFriendRequest Request {
		get {
			return request;
		}
	}

	/// <summary>
	/// Shows either the request content or the text area, never both; the getter reads the content
	/// object's own active flag.
	/// </summary>
	public bool isFriendRequest {
		get {
			return friendRequestMain.activeSelf;
		}
		set {
			friendRequestMain.SetActive (value);
			textArea.SetActive (!value);
		}
	}

	public void SetParentList( FriendRequestList list )
	{
		parentList = list;
	}

	public void UpdateContents(DownloadFriendRequest request)
	{
		this.request = request;
		nameLabel.text = this.request.name;
		rankLabel.text = this.request.level.ToString ();
		timeLabel.text = this.request.recieveDate;
		StartCoroutine(cardTex.Load(this.request.leader, CardTexture.CardType.Battle));
	}

	public void SendFriendPermit()
	{
		parentList.OpenPermitPopup (this);
	}

	public void SendFriendReject()
	{
		parentList.OpenRejectPopup (this);
	}
}
