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
		case RequestStatus.Success:				return "フレンド申請しました。";
		case RequestStatus.AlreadyFriend:		return "既にフレンドです。";
		case RequestStatus.AlreadyRequested:	return "既にフレンド申請しています。";
		case RequestStatus.FriendMax:			return "フレンド数が上限に達しています。";
		case RequestStatus.TargetFriendMax:		return "相手のフレンド数が上限に達しています。";
		default:								return "ユーザーが見つかりません。";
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
		Destroy(gameObject);
	}
}
