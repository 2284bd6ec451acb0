/*
 * Chooses which story ADVManager runs when the scene starts and where to go when it ends.
 * Initialize suspends BGM and picks, in order, a queued list of script paths, a pending
 * office-kitchenette story name, the quest's current story, or the inspector's story object.
 * onFinishCallback resumes BGM and runs the next queued path, returning to returnScene once the
 * list is empty. Without a queue it moves to the Result or Stage scene depending on the quest
 * phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ADVScene : Scene
{
	[SerializeField]
	ADVEngine.ADVManager advManager;
	[SerializeField]
	ADVScriptableObject storyData;
	
	[HideInInspector]
	public static List<ADVScriptableObject> scriptList;
	
	[HideInInspector]
	public static List<string> scriptPathList;

	[HideInInspector]
	public static string returnScene;
	
	private bool isFinish;
	
	public static string officeKitchenetteStoryName=string.Empty;
	public GameObject recPosition;
    protected override void Initialize()
	{
        SoundManager.Instance.SuspendBGM();
		if (LobiRecManager.Instance.IsCapturing)
		{
			LobiRecManager.Instance.setRecSpritePosition(recPosition.transform.position, true);
		}
        
		//パス指定あるかチェック
		if(scriptPathList != null){
			checkAndRunScriptsPathList();
		}else
		//オフィスキッチネットスタディの時
		if( officeKitchenetteStoryName != string.Empty ){
			StartCoroutine(advManager.run(officeKitchenetteStoryName, onOfficeKitchenetteFinishCallback));
			// Cleared right after starting so the next entry into the scene does not run it again.
			officeKitchenetteStoryName = string.Empty;
		}else{
			// A null story name falls back to the inspector object, while an empty one runs
			// nothing and sets isFinish, which makes the play phase call onFinishCallback
			// directly.
			if (QuestManager.Instance.getCurrentStoryParams() == null)
			{
				StartCoroutine(advManager.run(storyData, onFinishCallback));
			}else{
				string storyName = QuestManager.Instance.getCurrentStoryParams();
				if (storyName != string.Empty)
				{
					StartCoroutine(advManager.run(storyName, onFinishCallback, true));
				}
				else
				{
					isFinish = true;
				}
			}
		}
	}
	
		
	private void	checkAndRunScriptsPathList()
	{
		if(scriptPathList.Count > 0){
			StartCoroutine(advManager.run(scriptPathList[0], onFinishCallback));
		}else{
			
			// Set to null before leaving so a later entry into the scene no longer follows the
			// queued path.
			scriptPathList = null;
			
			SceneManager.Instance.SetNextSceneOnDestroy(returnScene);
		}
	}

	public void onFinishCallback()
	{
		SoundManager.Instance.ResumeBGM();
		//サテライトに進行をゆだねるフェーズの時
		if(scriptPathList != null){
			// Removes the finished first entry; Remove drops the first equal string, which is that
			// same entry.
			scriptPathList.Remove(scriptPathList[0]);
			checkAndRunScriptsPathList();
		}else	
		//リザルト画面に移動コマンドがあったらリザルト画面に移動、無かったらステージに戻る
		if (QuestManager.Instance.QuestPhasse == QuestManager.QUEST_PHASE.RESULT_STORY)
		{
			SceneManager.Instance.SetNextScene("Result");
		}
		else
		{
			OverlayUIController.loadingBegin(true);
			SceneManager.Instance.SetNextScene("Stage");
		}
	}

	private void onOfficeKitchenetteFinishCallback()
	{
		// トップ画面に移動する
		StartCoroutine(ChangeOfficeKitchenetteScene());
	}
	
	IEnumerator ChangeOfficeKitchenetteScene ()
	{
		// Waits for the overlay fade to finish before resuming BGM and switching scenes.
		OverlayUIController.FadeOut(0.25f, 0f, 0f, 0f, 1f, false);
		yield return (StartCoroutine(OverlayUIController.Instance.waitFade()));

		SoundManager.Instance.ResumeBGM();
		SceneManager.Instance.SetNextSceneOnDestroy("OfficeKitchenetteTop");
	}

	protected override IEnumerator LoadCoroutine()
	{
		yield return null;
	}
	
	protected override void OnChangeScenePhase()
	{
		switch (scenePhase)
		{
		case SCENE_PHASE.PHASE_START:
			{
				break;
			}
		case SCENE_PHASE.PHASE_RESET:
			{
				break;
			}
		case SCENE_PHASE.PHASE_LOAD:
			{
				break;
			}
		case SCENE_PHASE.PHASE_PLAY:
			if (isFinish)
			{
				onFinishCallback();
			}
			break;
		case SCENE_PHASE.PHASE_STOP:
			{
				break;
			}
		}
	}

	protected sealed override IEnumerator EndCoroutine()
	{
		// Skips the closing fade when the loading view already covers the screen, as it does after
		// the Stage transition.
		if (!OverlayUIController.IsLoadingView)
		{
			OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, false);
			yield return (StartCoroutine(OverlayUIController.Instance.waitFade()));
		}
	}
	protected override IEnumerator ResetCoroutine()
	{
		return null;
	}
}
