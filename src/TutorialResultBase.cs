/*
 * Holds the shared state of a tutorial result screen. It fetches the battle result, exposes it
 * through ResponseData and LeaderName, and fills the quest and stage labels. It also runs story
 * scripts and result productions for a runnable. Productions come from partsList one at a time,
 * indexed by RESULT_TYPE, and startProduction waits until the shown part calls
 * noticeProductionFinish. initialize clears the flags and data and prepares the connector.
 */
using UnityEngine;
using ADVEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialResultBase:MonoBehaviour {
	//----------------------------------
	//SerializeField
	//----------------------------------
	[SerializeField]
	private List<ResultParts> partsList = new List<ResultParts>();
	[SerializeField]
	private UIWidget collederPanal;

	[SerializeField]
	private UILabel questLabel;
	[SerializeField]
	private UILabel stageLabel;
	[SerializeField]
	private ADVManager advEngine;

	//----------------------------------
	//Member
	//----------------------------------
	private ResultParts currentParts;
	private TutorialQuestResultData responseData;
	/// <summary>
	/// True while a production is on screen; it is cleared by noticeProductionFinish, or by
	/// startProduction when the index is invalid.
	/// </summary>
	private bool isProduction;
	private VoltConnect connector;
	/// <summary>
	/// Set while a fetch is in flight, so a second getData call during that time returns at once
	/// without fetching.
	/// </summary>
	private bool isSend;

	//----------------------------------
	//Property
	//----------------------------------
	/// <summary>
	/// 演出パラメーター
	/// </summary>
	public QuestResultData ResponseData {
		// Returns null both before any fetch and after a fetch that produced no result.
		get {
			if(responseData == null) {
				return null;
			}
			return responseData.resultData;
		}
	}

	public string LeaderName {
		get {
			if(responseData == null) {
				// Returns an empty string, not null, when there is no data, so it can go straight
				// into text replacement.
				return string.Empty;
			}
			return responseData.leaderName;
		}
	}


	//-------------------------------------------------
	/// <summary>
	/// コンポーネントの初期化
	/// </summary>
	//-------------------------------------------------
	public void initialize() {
		SceneManager.Instance.SetAdditiveScene("headerandfooter");
		isProduction = false;
		isSend = false;
		currentParts = null;
		responseData = null;
		if(connector == null) {
			connector = base.gameObject.AddComponent<VoltConnect>();
		}
		// Called on both a newly added and a reused connector, before any request is made.
		connector.dispose();
	}

	//----------------------------------
	/// <summary>
	/// 戦闘結果APIの結果を取得
	/// </summary>
	/// <returns> 戦闘結果APIの結果 </returns>
	//----------------------------------
	public IEnumerator getData(string apiRoot) {
		if(isSend) {
			yield break;
		}
		isSend = true;

		if(connector == null) {
			connector = base.gameObject.AddComponent<VoltConnect>();
		}

		connector.setURL("https://api.game.example/app/api/" + apiRoot);
		connector.setJsonPost(false);
		connector.start<TutorialQuestResultData>();
		yield return StartCoroutine(connector.waitResult());

		// If getResult yields null, the labels keep their old text, and ResponseData and
		// LeaderName report null and empty.
		responseData = connector.getResult<TutorialQuestResultData>();
		if(responseData != null) {
			this.setQuestName(responseData.resultData.questName);
			this.setStageName(responseData.resultData.stageName);
		}
		connector.dispose();

		// Cleared only after the response is handled, so a later getData call can fetch again.
		isSend = false;
	}

	//-------------------------------------------------
	/// <summary>
	/// 指定したADVの流し込みを実行
	/// </summary>
	/// <param name="advName">ADV名</param>
	//-------------------------------------------------
	public IEnumerator runADV(string advName, EventDelegate.Callback callBack = null) {
		yield return StartCoroutine(advEngine.run(advName, callBack, false));
	}

	//-------------------------------------------------
	/// <summary>
	/// 指定したADVの流し込みを実行(置換文字列付き)
	/// </summary>
	/// <param name="advName">ADV名</param>
	/// <param name="replacement">置換文字列</param>
	//-------------------------------------------------
	public IEnumerator runADVWithNameReplacement(string advName, string replacement, EventDelegate.Callback callBack = null) {
		// The replacement holds only for this run and is cleared when the script ends, so later
		// runADV calls show unreplaced text.
		advEngine.setStringReplacement(replacement);
		yield return StartCoroutine(advEngine.run(advName, callBack, false));
		advEngine.stringReplacementClear();
	}


	//----------------------------------
	/// <summary>
	/// 演出の表示をスタート
	/// </summary>
	/// <param name="type">演出の種類</param>
	//----------------------------------
	public IEnumerator startProduction(TutorialDefine.RESULT_TYPE type) {
		// Example: a RESULT_TYPE whose value is 2 selects partsList[2]; a value below 0, or at or
		// above partsList.Count, is logged and no part is shown.
		int index = (int)type;
		// The previous part is told to end and is hidden before the next one is shown, so at most
		// one part is active at a time.
		if(currentParts != null) {
			currentParts.NotifyEnd();
			currentParts.gameObject.SetActive(false);
		}

		if(index < partsList.Count && 0 <= index) {
			currentParts = partsList[index];
			currentParts.gameObject.SetActive(true);
			// The part receives this object and the method name "noticeProductionFinish" as its
			// finish callback; that method clears isProduction and releases the wait below.
			currentParts.Initialize(responseData.resultData, base.gameObject, "noticeProductionFinish");
			isProduction = true;
		}
		else {
			MBEDebug.LogError("index is out of range");
			// With no part to wait for, the wait below ends on its first check instead of looping
			// forever.
			isProduction = false;
		}

		yield return StartCoroutine(productionFinishWaitCoroutine());
	}

	//----------------------------------
	/// <summary>
	/// 指定したストーリーを読み込み
	/// </summary>
	/// <param name="storyName">ストーリー名</param>
	//----------------------------------
	public IEnumerator loadStory(string storyName) {
		yield return StartCoroutine(advEngine.loadStory(storyName));
	}

	//----------------------------------
	/// <summary> 演出の終了を待つコルーチン </summary>
	//----------------------------------
	public IEnumerator productionFinishWaitCoroutine() {
		// Polls once per frame until noticeProductionFinish, or an invalid index in
		// startProduction, clears the flag.
		while(isProduction) {
			yield return null;
		}
	}

	//-------------------------------------------------
	/// <summary>
	/// クエスト名のラベルにデータをセット
	/// </summary>
	/// <param name="label">クエスト名</param>
	//-------------------------------------------------
	public void setQuestName(string label) {
		if(questLabel != null) {
			questLabel.text = label;
		}
	}

	//-------------------------------------------------
	/// <summary>
	/// ステージ名のラベルにデータをセット
	/// </summary>
	/// <param name="label">ステージ名</param>
	//-------------------------------------------------
	public void setStageName(string label) {
		if(stageLabel != null) {
			stageLabel.text = label;
		}
	}

	//-------------------------------------------------
	/// <summary>
	/// 演出の終了通知
	/// </summary>
	//-------------------------------------------------
	private void noticeProductionFinish() {
		// Not called anywhere in this class; its name is handed to the part in startProduction as
		// the finish callback.
		isProduction = false;
	}

	//-------------------------------------------------
	/// <summary>
	/// シーンの処理をタップで進めるの通知
	/// </summary>
	//-------------------------------------------------
	public void notifyChanged() {
		// Forwards the tap notice to the part on screen, and does nothing before the first
		// production starts.
		if(currentParts != null) {
			currentParts.NotifyChanged();
		}
	}
}
