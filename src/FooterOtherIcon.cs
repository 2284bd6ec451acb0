/*
 * "Other" footer button whose badge counts auto missions that are ready to be collected.
 * UpdateAutoMissionCount reloads the auto mission model, waits for the gray connector to close,
 * and then keeps timeDataList aligned by position with GameDataCache.AutoMissionList.Values. Each
 * entry stores a local completion time, now + FinishDistance, refreshed only when FinishDistance
 * changes. The count then includes started missions still present in cardInventorySlots that are
 * either COMPLETED or past their local completion time. The positional pairing relies on
 * AutoMissionList.Values yielding missions in the same order on each call.
 */
using UnityEngine;
using System;
using System.Collections;
using GallerexGlobal.Data;
using GallerexGlobal;

public class FooterOtherIcon : FooterIcon
{
    private FooterIconData.OtherIconData iconData;
    public NumAndAdjustBG numObj; //補正つきの数値管理クラス
	/// <summary>
	/// Reset to zero and recounted on every update.
	/// </summary>
	private int          count;

	// タイマ管理クラス
	private class TimeData
	{
		/// <summary>
		/// The last FinishDistance seen for this position, used to detect when the server value has
		/// changed.
		/// </summary>
		public long finishDistance = 0;
		/// <summary>
		/// The local completion moment, in the same unit as UnixTime.getUnixTime.
		/// </summary>
		public long completeTime = 0;
	}

	// タイマ管理値
	private System.Collections.Generic.List<TimeData> timeDataList = new System.Collections.Generic.List<TimeData>();

    public void setParameter(FooterIconData.IconData data, UIAtlas atlas, FooterIconManager manager)
    {
        this.setParameter(
            data.iconName + _ON_ICON
            , data.iconName + _OFF_ICON
            , atlas
            , manager);
        //数値は代入たけ表示は非同期　ここでいうと4に設定しているが1は表示されていない　数字を背景基準で中央に持ってくるためにはこの処理が必要
        this.numObj.SetLimit(99); //通知上限値
        this.numObj.SetNumber(data.count); //数値

        bool bActive = (0 < data.count);
        if (this.numObj.gameObject.activeSelf != bActive) {
            this.numObj.gameObject.SetActive(bActive);
        }
    }

    public void setParameter(FooterIconData.OtherIconData data, UIAtlas atlas, FooterIconManager manager)
    {
        this.setParameter(
            data.iconName + _ON_ICON
            , data.iconName + _OFF_ICON
            , atlas
            , manager);
        iconData = data;
    }

	/// <summary>
	/// コルーチン: Model情報取得してIcon更新
	/// </summary>
	public IEnumerator UpdateAutoMissionCount()
	{
		// モデルを更新してから反映する。
		SceneManager.Instance.multiLoad((ulong)ModelManagerHome.SelectModels.MODEL_AUTO_MISSION);
		// Waiting here makes sure the model request has finished before the cache is read.
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType((int)ConnectorManager.ConnectorType.GRAY));

		// 初期化はここ。
		if(timeDataList.Count == 0)
		{
			// On the first call, one entry is created per mission.
			foreach(AutoMissionData data in GameDataCache.AutoMissionList.Values)
			{
				var time = new TimeData ();
				time.finishDistance = data.FinishDistance; // 初期化時点での終了時間。
				time.completeTime = UnixTime.getUnixTime (DateTime.Now) + data.FinishDistance; // 完了時間。
				timeDataList.Add (time);
		    }
		}
		else // Update時は、完了時点以外は判定を間引く。
		{
			int index = 0;
			foreach(AutoMissionData data in GameDataCache.AutoMissionList.Values)
			{
				// The list grows when more missions appear; a new entry starts at 0, so a new
				// mission whose FinishDistance is also 0 keeps a completeTime of 0.
				if(index >= timeDataList.Count)
				{
					timeDataList.Add (new TimeData ());
				}
				// An unchanged value keeps the original completeTime, so the countdown continues
				// from when it was first seen: FinishDistance 300 seen at time 1000 gives 1300,
				// and a later call at 1200 still finds 100 remaining.
				if( timeDataList[index].finishDistance == data.FinishDistance )
				{
					// Updateされず、比較用データから変更がない場合は間引く。
					index++;
					continue;
				}
				timeDataList[index].finishDistance = data.FinishDistance;
				timeDataList[index].completeTime = UnixTime.getUnixTime (DateTime.Now) + data.FinishDistance;
				index++;
			}
		}

		// 制御系はここ
		count = 0;
		// j moves in step with timeDataList; every branch increments it, so entries stay paired
		// with the same mission position.
		int j = 0;
		foreach(AutoMissionData data in GameDataCache.AutoMissionList.Values)
		{
			// Sub-states ordered below NOT_STARTED are skipped.
			if( AutoMissionSubState.NOT_STARTED > data.ss ) // 開始前なら状態不明
			{
				++j;
				continue;
			}

			// A mission whose iid is no longer in cardInventorySlots is skipped.
			if(GameDataCache.cardInventorySlots.ContainsKey(data.iid) != true) // 帰還報酬取得済みなら不要
			{
				++j;
				continue;
			}

			if( AutoMissionSubState.COMPLETED == data.ss ) // 完了の場合
			{
				++count;
				++j;
				continue;
			}
			else if ( 0 == data.FinishDistance ) // 帰還報酬が取得可能かどうか
			{
				++j;
				continue;
			}
			else // あと何秒かを取得はここ。
			{
				// Truncated to int; zero or negative means the local completion time has passed,
				// so the mission is counted.
				int remainTime = (int)(timeDataList[j].completeTime - UnixTime.getUnixTime (DateTime.Now));
				if ( 0 >= remainTime)
				{
					// Missionが発行され、かつ帰還時間が過ぎている場合。
					++count;
				}
				++j;
			}
		}


		numObj.SetLimit(99); //上限値を設定
		numObj.SetNumber(count); //数値
		// Unlike setParameter, this sets the active state every time without comparing first.
		numObj.gameObject.SetActive(count > 0);

		yield break;
	}
}
