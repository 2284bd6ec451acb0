/*
 * Runs one story from start to finish. It blocks input, optionally shows the loading view, creates
 * and resets the helper components, obtains the story asset, and loads every resource list the
 * story names. It then sets up the character atlas and emote prefabs and executes the command
 * strings in order. Commands run back to back until one marks itself synchronous; the loop then
 * waits on ADVCorutineManager for all started commands, honours a pause, and continues. The story
 * ends when the list is exhausted or the state becomes END through the skip event, after which
 * resources are unloaded, input is restored, the replacement string is cleared and the callback
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ADVEngine
{
	public class ADVManager : MonoBehaviour
	{
		public enum State
		{
			NONE = -1,
			RUN,
			END,
			PAUSE
		}

		public State NowState{get{return nowState;}}

		ADVResourceManager resourceManager;
		[SerializeField]
		ADVObjectManager objectManager;
		[SerializeField]
		private GameObject colliderPanal;

		[SerializeField]
		ADVScriptableObject storyData;
		
		[SerializeField]
		string stringReplacement = string.Empty;

		ADVCorutineManager	corutineManager;
		ADVCommandCreater	commandCreater;
		
		[SerializeField]
		State	nowState = State.NONE;
		int		commandRunningPoint;
		bool isSynchronism;
		private List<string> commandNameContainer = new List<string>();

		[SerializeField]
		bool isReplacement;

		public readonly string ASEET_BUNDLE_ROOT_STORY = "Story/Scripts/";
		private const string EMOTE_NAME_PREFIX = "emo";

		//メインメソッド
		public IEnumerator run(ADVScriptableObject storyData, EventDelegate.Callback finishCallBack = null, bool loadingDraw = false)
		{
			this.storyData = storyData;
			// Passes an empty name; because storyData has just been set, the loading branch of the
			// other overload runs only when the passed object is null.
			yield return StartCoroutine(run(string.Empty, finishCallBack, loadingDraw));
		}

		public IEnumerator run(string storyName, EventDelegate.Callback finishCallBack = null, bool loadingDraw = false)
		{
			//入力の遮断
			colliderActive(true);
			if (loadingDraw)
			{
				yield return StartCoroutine(loadingBegin());
			}
			//クラス、オブジェクトの初期化
			yield return StartCoroutine(initialize());
            
			// A story object given through the other overload or the inspector takes precedence
			// over storyName; the bundle is loaded first so that GetAsset can then return the
			// asset from it.
			if (storyData == null)
			{
				//ストーリーデータをロードする
				yield return StartCoroutine(loadStory(storyName));
				string path = ASEET_BUNDLE_ROOT_STORY + storyName + ".ast";

                storyData = AssetBundleManager.Instance.GetAsset(path, storyName, typeof(ADVScriptableObject)) as ADVScriptableObject;
			}

			//読み込みに失敗してたら終了
			if (storyData == null)
			{
				MBEDebug.LogError("[ADVManager] StoryData load is false :" + storyName);
				colliderActive(false);
				isReplacement = false;
				stringReplacement = string.Empty;
				// Marks END so that NowState reports the story as finished even though no command
				// ran.
				nowState = State.END;
				if (loadingDraw)
				{
					yield return StartCoroutine(loadingEnd());
				}
				if (finishCallBack != null)
				{
					finishCallBack();
				}
				yield break;
			}
            
			//ストーリーに使用されるリソースのカテゴリー分けされたリストを読み込む
			yield return StartCoroutine(loadResource(ADVDefine.ResourceType.CHARACTER, storyData.characterResourceList));
			yield return StartCoroutine(loadResource(ADVDefine.ResourceType.BGM, storyData.bgmResourceList));
			yield return StartCoroutine(loadResource(ADVDefine.ResourceType.BG, storyData.bgResourceList));
			yield return StartCoroutine(loadResource(ADVDefine.ResourceType.SE, storyData.seResourceList));
			yield return StartCoroutine(loadResource(ADVDefine.ResourceType.VOICE, storyData.voiceResourceList));
			yield return StartCoroutine(loadResource(ADVDefine.ResourceType.GRAPHICS, storyData.graphicsResourceList));

			// The GRAPHICS entry with key 1 selects the source for the atlas and the emote
			// prefabs; the value "default" is recorded by ADVResourceManager without loading a
			// bundle, and here selects the atlas under Resources instead.
			var assetname = resourceManager.getResourceName(ADVDefine.ResourceType.GRAPHICS,1);
            GameObject atlas = null;
            if (assetname == "default")
            {
                atlas = Resources.Load("Story/storycharaAtlas") as GameObject;
            }
            else
            {
                atlas = AssetBundleManager.Instance.GetAsset(assetname, "storycharaAtlas", typeof(GameObject)) as GameObject;
            }
			objectManager.atlas = atlas.GetComponent<UIAtlas>();

			var emoteList = new List<GameObject>();

			// Looks up emo01, emo02 and so on in order and stops at the first number that returns
			// nothing, so a gap in the numbering hides every later prefab.
			for( int i = 1; ; ++i )
			{
				var temp =  AssetBundleManager.Instance.GetAsset(assetname, EMOTE_NAME_PREFIX + i.ToString("00"), typeof(GameObject)) as GameObject ;
				if( temp == null )
				{
					break;
				}
				emoteList.Add(temp);
			}
		
			objectManager.EmotionManager.prefabList = emoteList.ToArray();

			//コマンドリストが無い場合はストーリーの終了
			if (storyData.commandList == null)
			{
				MBEDebug.LogError("[ADVManager] StoryData commandList is null");
				colliderActive(false);
				isReplacement = false;
				stringReplacement = string.Empty;
				nowState = State.END;
				storyData = null;
				if (loadingDraw)
				{
					yield return StartCoroutine(loadingEnd());
				}
				if (finishCallBack != null)
				{
					finishCallBack();
				}
				// Resources were already loaded above, so they are released on this early exit
				// too, after the callback has run.
				yield return StartCoroutine(resourceManager.unLoad());
				yield break;
			}

			//コマンドの進行フラグ
			bool isRunning = true;
			// commandRunningPoint was reset to 0 by initialize, so each run starts from the first
			// command.
			int commandNum = storyData.commandList.Length;
			
			nowState = State.RUN;
			if (loadingDraw)
			{
				yield return StartCoroutine(loadingEnd());
			}
			do
			{
				// Starts commands one after another until a synchronous one is reached; its work
				// is then awaited together with everything launched before it.
				for (;;)
				{
					//コマンドリストを最後まで進めたらストーリーの終了
					if (commandRunningPoint >= commandNum)
					{
						isRunning = false;
						break;
					}

					//コマンドの実行
					yield return StartCoroutine(command(storyData.commandList[commandRunningPoint]));

					//コマンドポイントを進める
					commandRunningPoint++;

					// isSynchronism is updated only by commands that pass the name check, so a
					// rejected line keeps the value left by the previous command.
					if (isSynchronism)
					{
						break;
					}
				}
				// Also reached after the last command, so commands still running at the end finish
				// before resources are unloaded.
				yield return StartCoroutine(corutineManager.waitCorutine());

				if (nowState == State.PAUSE)
				{
					yield return StartCoroutine(pauseCoroutine());
				}

			}while(isRunning && nowState != State.END);//エンドコマンドが入るまでループ
			
			// State is END after the loop whether it ended by exhaustion or by the skip event.
			nowState = State.END;
			yield return StartCoroutine(resourceManager.unLoad());
			colliderActive(false);
			storyData = null;
			isReplacement = false;
			stringReplacement = string.Empty;
			if (finishCallBack != null)
			{
				finishCallBack();
			}
		}

		public IEnumerator loadResource(ADVDefine.ResourceType type, string[] resourceList)
		{
			if (resourceList == null) yield break;

			foreach (var str in resourceList)
			{
				// Each entry is "key,name"; for example "3,room01" loads room01 under key 3, and a
				// non-numeric key makes int.Parse throw.
				string[] purser = ADVCommand.stringPurser(str);
				yield return StartCoroutine(resourceManager.load(type, int.Parse(purser[0]), purser[1]));
			}
		}

		public IEnumerator loadStory(string storyName)
		{
			// An empty name means the caller supplied the story object directly, so there is
			// nothing to load.
			if (storyName == string.Empty) yield break;

			string path = ASEET_BUNDLE_ROOT_STORY + storyName + ".ast";

			yield return StartCoroutine(AssetBundleManager.Instance.LoadSelect(path, storyName, typeof(ADVScriptableObject)));
		}

		public void setStringReplacement(string str)
		{
			// Only recorded here; initialize passes it to the command creator at the start of the
			// next run, and run clears it on each of its three exit paths.
			isReplacement =  true;
			stringReplacement = str;
		}

		public void stringReplacementClear()
		{
			if( commandCreater != null )
				commandCreater.stringReplacementClear();
		}
		
		/// <summary>
		/// Components are added once and reused on later runs; the resource manager's initialize
		/// also releases whatever the previous run left recorded.
		/// </summary>
		IEnumerator initialize()
		{
			//クラスの生成
			if (resourceManager == null)
			{
				resourceManager = gameObject.AddComponent<ADVResourceManager>();
			}
			if (objectManager == null)
			{
				objectManager = gameObject.AddComponent<ADVObjectManager>();
			}
			if (corutineManager == null)
			{
				corutineManager = gameObject.AddComponent<ADVCorutineManager>();
			}
            
			//オブジェクトの初期化
			objectManager.initialize(skipEvent);
			//クラスの初期化
			yield return StartCoroutine(resourceManager.initialize());
			yield return StartCoroutine(corutineManager.initialize());
			createCommandObject();
			
			commandRunningPoint = 0;
			nowState = State.NONE;

			if(isReplacement){
				commandCreater.setStringReplacement(stringReplacement);
			}
		}

		IEnumerator command(string str)
		{
			//コマンドの文字列を各要素に分ける
			string[] strPurs = ADVCommand.stringPurser(str);
			
			if (strPurs == null)
			{
				MBEDebug.LogError("[ADVManager] stringPurser is null");
				yield break;
			}

			//コマンドが不明
			if (!commandNameContainer.Contains(strPurs[0]))
			{
				MBEDebug.LogError("[ADVManager] command is key not Find :" + strPurs[0]);
				yield break;
			}
			
			//選ばれたコマンドを実行
			yield return StartCoroutine(commandCreater.create(strPurs, resourceManager, objectManager, corutineManager));
			
			//待機系コマンドがきた時の待機制御
			isSynchronism = commandCreater.isSynchronism;
		}

		private void createCommandObject()
		{
			if (commandCreater == null)
			{
				commandCreater = gameObject.AddComponent<ADVCommandCreater>();
			}

			// Rebuilt from COMMAND_LIST on each run; Contains over this list is the only name
			// check before a line reaches the command creator.
			commandNameContainer.Clear();
			foreach (string p in ADVCommand.COMMAND_LIST)
			{
				commandNameContainer.Add(p);
			}
		}
		
		IEnumerator pauseCoroutine()
		{
			for (;;)
			{
				// Polls once per frame until another caller sets the state back to RUN.
				if (nowState == State.RUN)
				{
					break;
				}
				yield return null;
			}
		}
		
		private void skipEvent()
		{
            // The main loop sees END only after the current wait ends, then stops without running
            // further commands.
            nowState = State.END;
			objectManager.MessageWindow.pushMessageWindow();
		}

		private void colliderActive(bool isActive)
		{
			if (colliderPanal != null)
			{
				if (colliderPanal.gameObject.activeSelf != isActive)
				{
					colliderPanal.gameObject.SetActive(isActive);
				}
			}
		}
        public IEnumerator loadingBegin()
        {
            // Does nothing when a loading view is already shown, so it is not started a second
            // time.
            if (!OverlayUIController.IsLoadingView)
            {
                OverlayUIController.loadingBegin(true);
                yield return (StartCoroutine(OverlayUIController.Instance.waitLoadingAction()));
            }
        }

        public IEnumerator loadingEnd()
        {
            OverlayUIController.loadingEnd(true);
            yield return (StartCoroutine(OverlayUIController.Instance.waitLoadingAction()));
        }
    }
}
