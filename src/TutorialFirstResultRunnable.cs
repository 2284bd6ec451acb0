/*
 * Runs the result screen after the first tutorial battle. loadCoroutine fetches the result data
 * and preloads every story script. tutorialStart then alternates story scripts with result
 * productions, and changeNextScene picks the next tutorial scene. advIndex walks ADV_STORY in
 * order, so initialize must reset it before tutorialStart runs. Both coroutines stop early when no
 * result data came back.
 */
using UnityEngine;
using System.Collections;

public class TutorialFirstResultRunnable:TutorialResultRunnable {
	//----------------------------------
	//DEFINE
	//----------------------------------
	/// <summary>
	/// 最初の戦闘の結果API
	/// </summary>
	private const string API_RESULT_DATA = "tutorial/get_first_battle_result_data";

	//----------------------------------
	//Menber
	//----------------------------------
	private int advIndex;
	/// <summary>
	/// Every name here is loaded by loadCoroutine, but tutorialStart plays only the first five of
	/// the eleven, entries 0 through 4.
	/// </summary>
	private readonly string[] ADV_STORY = new string[]{
			"TutorialFirstBattleResult01",
			"TutorialFirstBattleResult02",
			"TutorialFirstBattleResult03",
			"TutorialFirstBattleResult04",
			"TutorialFirstBattleResult05",
			"TutorialFirstBattleResult06",
			"TutorialFirstBattleResult07",
			"TutorialFirstBattleResult08",
			"TutorialFirstBattleResult09",
			"TutorialFirstBattleResult10",
			"TutorialFirstBattleResult11",
	};

	//-------------------------------------------------
	/// <summary>
	/// コンポーネントを初期化
	/// </summary>
	/// <param name="resultBase">リザルトに親オブジェクト</param>
	/// <param name="supportObject">演出補助オブジェクト</param>
	//-------------------------------------------------
	public override void initialize(TutorialResultBase resultBase, TutorialResultSuppotObject supportObject) {
		base.initialize(resultBase, supportObject);
		// Resets the cursor into ADV_STORY so a reused component starts again from the first
		// script.
		advIndex = 0;
	}

	//----------------------------------
	/// <summary>
	/// 演出リソースの読み込みコルーチン
	/// </summary>
	//----------------------------------
	public override IEnumerator loadCoroutine() {
		yield return StartCoroutine(resultBase.getData(API_RESULT_DATA));

		// A failed or empty fetch leaves ResponseData null; the shared quest result is then not
		// set and no story is loaded.
		if(resultBase.ResponseData == null) {
			yield break;
		}
		// Stored on QuestManager so that TutorialResultRewardParts can read the reward characters
		// and card list from it.
		QuestManager.Instance.questResult = resultBase.ResponseData;

		//ADV読み込み
		foreach(string advName in ADV_STORY) {
			yield return StartCoroutine(resultBase.loadStory(advName));
		}
	}

	//-------------------------------------------------
	/// <summary>
	/// チュートリアル臨時演出の開始
	/// </summary>
	//-------------------------------------------------
	public override IEnumerator tutorialStart() {
		if(resultBase.ResponseData == null) {
			yield break;
		}
		//BGM鳴らす
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("BGM_Common1", 0.25f);

		// Each advIndex++ reads the current entry and then advances, so the five story calls in
		// this method play entries 0, 1, 2, 3 and 4 in turn.
		yield return StartCoroutine(resultBase.runADV(ADV_STORY[advIndex++]));

		yield return StartCoroutine(resultBase.startProduction(TutorialDefine.RESULT_TYPE.STAR));
		yield return StartCoroutine(resultBase.runADV(ADV_STORY[advIndex++]));
		yield return StartCoroutine(resultBase.startProduction(TutorialDefine.RESULT_TYPE.CHARACTER_LEVEL_UP));
		// The third script has the leader name from the result data substituted into its text; it
		// is empty if no data was fetched.
		yield return StartCoroutine(resultBase.runADVWithNameReplacement(ADV_STORY[advIndex++], resultBase.LeaderName));
		yield return StartCoroutine(resultBase.startProduction(TutorialDefine.RESULT_TYPE.RANK));
		yield return StartCoroutine(resultBase.runADV(ADV_STORY[advIndex++]));
		yield return StartCoroutine(resultBase.startProduction(TutorialDefine.RESULT_TYPE.REWORD));
		yield return StartCoroutine(resultBase.runADV(ADV_STORY[advIndex++]));
	}

	//-------------------------------------------------
	/// <summary>
	/// チュートリアル終了時のシーン遷移
	/// </summary>
	//-------------------------------------------------
	public override void changeNextScene() {
		SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.SECOND_HOME));
	}
}
