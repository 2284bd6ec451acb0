/*
 * Posts one friend request for a target id through a VoltConnect added to this object and waits
 * for the answer. It then hands that answer to every callback added before, in the order they were
 * added, and destroys the object. Each callback gets the same result, which is null when the
 * connection reported an error code. getResultMessage turns a status into its display text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends one friend request on its own object, reports the answer to the registered callbacks,
/// then destroys that object.
/// </summary>
public class FriendRequestConnect : MonoBehaviour
{
	public enum RequestStatus
	{
		Success,
		AlreadyFriend,
		AlreadyRequested,
		FriendMax,
		TargetFriendMax,
		NotFound,
	}

	public class Result : libmwf.Connect.DataInterface
	{
		public RequestStatus status;
	}

	private List<Action<Result>> callbacks = new List<Action<Result>>();

	public static string getResultMessage(RequestStatus status)
	{
		switch (status)
		{
		case RequestStatus.Success:				return WordDefine.FRIEND_REQUEST_RESULT_SUCCESS;
		case RequestStatus.AlreadyFriend:		return WordDefine.FRIEND_REQUEST_RESULT_ISFRIEND;
		case RequestStatus.AlreadyRequested:	return WordDefine.FRIEND_REQUEST_RESULT_ISREQUEST;
		case RequestStatus.FriendMax:			return WordDefine.FRIEND_REQUEST_RESULT_OVERFLOWSELF;
		case RequestStatus.TargetFriendMax:		return WordDefine.FRIEND_REQUEST_RESULT_OVERFLOWTARGET;
		case RequestStatus.NotFound:			return WordDefine.FRIEND_SERCH_RESULT_NOTFOUND;
		// All six statuses have a case, so only a number cast outside the enum reaches this.
		default:								return WordDefine.FRIEND_REQUEST_RESULT_ERROR;
		}
	}

	public void AddFinishedDownloadCallback(Action<Result> callback)
	{
		callbacks.Add(callback);
	}

	public void StartConnect(string target)
	{
		StartCoroutine(connect(target));
	}

	private IEnumerator connect(string target)
	{
		VoltConnect vc = gameObject.AddComponent<VoltConnect>();
		vc.setURL("https://api.game.example/app/api/friend/request");
		vc.setParam(0, "target", target);
		vc.setJsonPost(false);
		vc.start<Result>();
		yield return StartCoroutine(vc.waitResult());
		// A failed connection reports null.
		Result res = vc.getErrCode() == 0 ? vc.getResult<Result>() : null;
		foreach (Action<Result> callback in callbacks)
		{
			callback(res);
		}
		// The added VoltConnect is destroyed with the object, so each request needs a new
		// FriendRequestConnect.
		Destroy(gameObject);
	}
}
