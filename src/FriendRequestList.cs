/*
 * Builds and maintains the paged list of incoming friend requests in the mail scene.
 * CreateListItems copies the downloaded requests once, publishes their count and lets PageManager
 * fill rows through dataSetter; later calls only lay the rows out again or hide them. Approvals
 * and rejections go out through SceneManager, then a coroutine waits for that connection type and
 * reads a static result filled outside this class. A success removes the request from this list
 * and from GameDataCache and re-counts, and an empty list swaps the scroll view for the none
 * display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendRequestList : MonoBehaviour {

	[SerializeField]
	private MailScene scene;
	[SerializeField]
	private GameObject requestPrefab;
	[SerializeField]
	private GameObject textPrefab;
	[SerializeField]
	private FriendRejectPopup rejectPopup;
	[SerializeField]
	private FriendPermitPopup permitPopup;
	[SerializeField]
	private UITweener noneDisp;
	[SerializeField]
	private PageManager pageManager;

	/// <summary>
	/// Local copy of the requests; a row position indexes straight into it.
	/// </summary>
	private List<DownloadFriendRequest> friendRequestList = new List<DownloadFriendRequest>();
	private UIScrollView scrollView;
	/// <summary>
	/// Set once rows are built so a repeated CreateListItems does not append the requests again;
	/// ClearListItem resets it.
	/// </summary>
	private bool isCreated;

	/// <summary>
	/// request permit の結果を格納
	/// SceneManagerを経由し、ここが勝手に受け取る
	/// </summary>
	public static ConnectReturnCode resultPermit;
	/// <summary>
	/// Result of the last reject request, read the same way as resultPermit.
	/// </summary>
	public static ConnectResultNotice resultReject;

	private MultiTweenerController tweener;

	void Awake()
	{
		scrollView = gameObject.GetComponentInChildren<UIScrollView>();
		tweener = gameObject.GetComponent<MultiTweenerController>();
	}

	public void ClearListItem()
	{	
		friendRequestList.Clear ();
		// One page slot is kept for the text row that dataSetter places after the last request.
		pageManager.resize (1);
		pageManager.refresh ();
		pageManager.reposition ();
		isCreated = false;
	}

	/// <summary>
	/// Row callback for PageManager. With 3 requests, positions 0 to 2 show requests, position 3
	/// becomes the text row, and position 4 or beyond is hidden.
	/// </summary>
	private void dataSetter (GameObject obj, int pos)
	{
		obj.SetActive (pos < friendRequestList.Count + 1);
		if (obj.activeSelf) {
			FriendRequest data = obj.GetComponent<FriendRequest> ();
			data.isFriendRequest = pos < friendRequestList.Count;
			if (data.isFriendRequest) {
				data.SetParentList (this);
				data.UpdateContents (friendRequestList [pos]);
			}
		}
	}

	public IEnumerator CreateListItems(DownloadFriendRequest[] requests)
	{
		noneDisp.gameObject.SetActive (false);
		// Already built: the requests argument is ignored and the existing rows are only laid out
		// again, or the scroll view is hidden when none remain.
		if (isCreated) {
			if (friendRequestList.Count > 0) {
				pageManager.reposition ();
			} else {
				scrollView.gameObject.SetActive (false);
			}
			yield break;
		}

		friendRequestList.AddRange (requests);
		scrollView.gameObject.SetActive (requests.Length > 0);
		GameDataCache.setFriendRequestCount (friendRequestList.Count);
		scene.SetFriendCount (friendRequestList.Count);

		// Rows are filled through dataSetter, which reads friendRequestList by position.
		pageManager.DataSetter = dataSetter;
		yield return StartCoroutine (pageManager.Initialize (friendRequestList.Count, requestPrefab));

		isCreated = true;
	}

	public void OpenPermitPopup(FriendRequest obj)
	{
		permitPopup.Open (obj, this); 
	}

	public void SendFriendPermit(FriendRequest obj)
	{
		// SceneManager sends the approval by character id; the coroutine then waits for that
		// connection and reads resultPermit.
		SceneManager.Instance.SaveFriendPermit (obj.Request.characterId);
		StartCoroutine (SendFriendPermitCoroutine(obj));
	}

	enum PermitReturnCode
	{
		FAILED = 0,
		SUCCESS = 1,
		OVERFROW_SELF = 101,
		OVERFROW_TARGET = 102,
		PERMITTED = 202,
	}

	private IEnumerator SendFriendPermitCoroutine(FriendRequest obj)
	{
		// Waits on ConnectorManager for the SAVE_FRIEND_PERMIT connection before reading the
		// static result.
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType (CONNECT_TYPE.SAVE_FRIEND_PERMIT));
		ConnectReturnCode notice = resultPermit;
		if (notice == null) {
			// 赤色エラーが表示される
			yield break;
		}

		MBEDebug.Log ("SentFriendParmit : " + notice.returnCode);
		string errorMessage = "承認処理に失敗しました";
		// errorMessage starts as the generic failure text, so FAILED and any unlisted code keep it
		// and only SUCCESS clears it. PERMITTED removes the row and still shows the failure popup,
		// because its message is not empty.
		switch ((PermitReturnCode)notice.returnCode) {
		case PermitReturnCode.FAILED:
			break;
		case PermitReturnCode.OVERFROW_SELF:
			errorMessage = "自分のフレンドがいっぱいです。";
			break;
		case PermitReturnCode.OVERFROW_TARGET:
			errorMessage = "相手のフレンドがいっぱいです";
			break;
		case PermitReturnCode.SUCCESS:
			// A successful approval also adds one to the cached friend count.
			GameDataCache.GUserStatus.flen ++;
			errorMessage = string.Empty;
			break;
		case PermitReturnCode.PERMITTED:
			errorMessage = "既にフレンドになっています。";
			RemoveRequestObject (obj);
			break;
		}
		if (errorMessage.Length > 0) {
			OverlayUIController.OpenPopup ("フレンド承認失敗", errorMessage);
		} else {
			RemoveRequestObject (obj);
		}
		isCreated = true;
	}

	public void OpenRejectPopup(FriendRequest obj)
	{
		rejectPopup.Open (obj, this);
	}

	/// <summary>
	/// Plays the list's enter or exit tween; with no requests it animates the none display instead,
	/// restarting it from the start when moving forward, and waits until that tweener disables
	/// itself.
	/// </summary>
	public IEnumerator MoveTween(bool forward)
	{
		if (friendRequestList.Count > 0) {
			if (forward) {
				tweener.Reset ();
			}
			tweener.Play (forward);
			yield return StartCoroutine (tweener.WaitTween ());
		} else {
			noneDisp.gameObject.SetActive (true);
			if (forward) {
				noneDisp.tweenFactor = 0f;
			}
			noneDisp.Play (forward);
			while (noneDisp.enabled) {
				yield return null;
			}
		}
	}

	public void SendFriendReject(FriendRequest obj) 
	{
		// SceneManager sends the rejection by character id; the coroutine then waits for that
		// connection and reads resultReject.
		SceneManager.Instance.SaveFriendReject(obj.Request.characterId);
		StartCoroutine (SendFriendRejectCoroutine(obj));
	}


	private IEnumerator SendFriendRejectCoroutine(FriendRequest obj)
	{
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType (CONNECT_TYPE.SAVE_FRIEND_REJECT));
		ConnectResultNotice notice = resultReject;
		if (notice == null) {
			// 赤色エラーが表示される
			yield break;
		}
		
		MBEDebug.Log ("SentFriendParmit : " + notice.result);
		// A false result keeps the row and shows the reject-failure popup.
		if (notice.result) {
			RemoveRequestObject (obj);
		} else {
			OverlayUIController.OpenPopup ("フレンド拒否失敗", "拒否処理に失敗しました");
		}
	}

	/// <summary>
	/// Drops the request from the local and cached lists, resizes the pages to the count plus one
	/// slot for the text row, then republishes the count. Removing the only request resizes to 1
	/// and shows the none display.
	/// </summary>
	private void RemoveRequestObject(FriendRequest obj)
	{
		friendRequestList.Remove (obj.Request);
		GameDataCache.FriendRequestList.Remove (obj.Request);
		pageManager.resize (friendRequestList.Count+1);
		pageManager.refresh ();
		pageManager.reposition ();
		scene.SetFriendCount (friendRequestList.Count);
		GameDataCache.setFriendRequestCount (friendRequestList.Count);
		if (friendRequestList.Count == 0) {
			DispNonePopup ();
		}
	}

	/// <summary>
	/// Hides the scroll view and replays the none display from its beginning.
	/// </summary>
	private void DispNonePopup()
	{
		scrollView.gameObject.SetActive (false);
		noneDisp.gameObject.SetActive (true);
		noneDisp.ResetToBeginning();
		noneDisp.Play ();
	}
}
