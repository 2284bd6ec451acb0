/*
 * Runs the result screen after the second tutorial battle. loadCoroutine fetches the result data
 * and preloads every story script. tutorialStart plays five result productions back to back and
 * then one story script, and changeNextScene moves on to the tutorial's gacha step. Both
 * coroutines stop early when no data came back, and initialize must reset advIndex first.
 */
using UnityEngine;
using System.Collections;

public class TutorialSecondResultRunnable:TutorialResultRunnable {
	//----------------------------------
	//DEFINE
	//----------------------------------
	/// <summary>
	/// 2回目の戦闘の結果API
	/// </summary>
	private const string API_RESULT_DATA = "tutorial/get_second_battle_result_data";

	//----------------------------------
	//Menber
	//----------------------------------
	private int advIndex;
	/// <summary>
	/// All eleven scripts are loaded, but tutorialStart plays only the first.
	/// </summary>
	private readonly string[] ADV_STORY = new string[]{
			"TutorialSecondBattleResult01",
			"TutorialSecondBattleResult02",
			"TutorialSecondBattleResult03",
			"TutorialSecondBattleResult04",
			"TutorialSecondBattleResult05",
			"TutorialSecondBattleResult06",
			"TutorialSecondBattleResult07",
			"TutorialSecondBattleResult08",
			"TutorialSecondBattleResult09",
			"TutorialSecondBattleResult10",
			"TutorialSecondBattleResult11",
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
		// Resets the story cursor so that the closing script is entry 0.
		advIndex = 0;
	}

	//----------------------------------
	/// <summary>
	/// 演出リソースの読み込みコルーチン
	/// </summary>
	//----------------------------------
	public override IEnumerator loadCoroutine() {
		yield return StartCoroutine(resultBase.getData(API_RESULT_DATA));

		// Without data, the shared quest result keeps its previous value and no story is loaded.
		if(resultBase.ResponseData == null) {
			yield break;
		}
		// Shared through QuestManager so the reward part can read the reward characters and card
		// list.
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

		// Each production waits for its part to report finished before the next starts, so this
		// order is the order on screen.
		yield return StartCoroutine(resultBase.startProduction(TutorialDefine.RESULT_TYPE.STAR));
		yield return StartCoroutine(resultBase.startProduction(TutorialDefine.RESULT_TYPE.QUEST_RESULT));
		yield return StartCoroutine(resultBase.startProduction(TutorialDefine.RESULT_TYPE.CHARACTER_LEVEL_UP));
		yield return StartCoroutine(resultBase.startProduction(TutorialDefine.RESULT_TYPE.RANK));
		yield return StartCoroutine(resultBase.startProduction(TutorialDefine.RESULT_TYPE.REWORD));
		// advIndex is 0 here after initialize, so this plays the first script in the list.
		yield return StartCoroutine(resultBase.runADV(ADV_STORY[advIndex++]));
	}

	//-------------------------------------------------
	/// <summary>
	/// チュートリアル終了時のシーン遷移
	/// </summary>
	//-------------------------------------------------
	public override void changeNextScene() {
		SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.GACHA));
	}
}
