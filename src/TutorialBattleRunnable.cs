/*
 * Base for tutorial battle scripts. TutorialBattleScene adds a subclass by name, passes it the
 * shared TutorialBattleBase, then runs loadCoroutine, then tutorialStart, then changeNextScene.
 * The virtual steps here do nothing. startTutorialQuest requests the tutorial battle stage over
 * connection type 8 and stores its key code and request time in QuestManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using libmwf;

public class TutorialBattleRunnable : MonoBehaviour {

	[SerializeField]
	protected TutorialBattleBase battleBase;

	// 初期化
	public virtual void initialize(TutorialBattleBase battleBase){
		this.battleBase = battleBase;
	}

	// サーバーからロード処理
	public virtual IEnumerator loadCoroutine() {

		yield break;
	}

	// チュートリアルを開始
	public virtual IEnumerator tutorialStart(){
		yield break;
	}

	// 次のシーンへ変更
	public virtual void changeNextScene(){
	}

	// チュートリアルを終了
	public virtual IEnumerator tutorialEnd(){
		yield break;
	}

	// バトルを開始
	public IEnumerator startTutorialQuest(string api_root){
		ConnectorManager.getInstance.createConnectInstance<BattleManager.StageData>(8, "tutorial/start_tutorial_battle", new List<P_GET>(), false, "", false, true);
		yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(8));
		List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(8);
		if (clist.Count > 0){
			foreach (CONNECTION_DATA c in clist){
				BattleManager.StageData res = c.c.getResult<BattleManager.StageData>();
				if (res != null){	//通信成功の場合
					QuestManager.Instance.stageRes = res;
					QuestManager.Instance.questData.keyCode = QuestManager.Instance.stageRes.retky;
					QuestManager.Instance.questData.reqTime = c.c.Timestamp;
					MBEDebug.Log("******key = " + QuestManager.Instance.questData.keyCode);
				} else {
					SceneManager.Instance.SetNextScene("home");
				}
				ConnectorManager.getInstance.deleteConnection(c);
			}
		}
	}
}
