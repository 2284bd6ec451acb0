/*
 * Loads the assets a story lists and records, per resource type and numeric key, the string later
 * used to find or release each asset. initialize clears the dispatch table, releases everything
 * recorded by the previous story and registers one asset-bundle loader per resource type. load
 * routes each request through that table, and commands read the stored strings back with
 * getResourceName. unLoad releases each entry in the way its type was loaded and clears the
 * records, so getResourceName returns null for every key afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ADVEngine
{
	public class ADVResourceManager : MonoBehaviour
	{
		Dictionary<ADVDefine.ResourceType, Dictionary<int, string>> resourceContainer =
			new Dictionary<ADVDefine.ResourceType, Dictionary<int, string>>();

		/// <summary>
		/// Loader signature shared by all types; each loader awaits its asset and then records it
		/// with add.
		/// </summary>
		private delegate IEnumerator LoadFunc(int key, string resourceName);
		Dictionary<ADVDefine.ResourceType, LoadFunc> loadFuncContainer =
			new Dictionary<ADVDefine.ResourceType, LoadFunc>();

		public IEnumerator initialize()
		{
			loadFuncContainer.Clear();

			yield return StartCoroutine(unLoad());

			//ロード関数の登録
			loadFuncContainer.Add(ADVDefine.ResourceType.CHARACTER, loadCharacterResource);
			loadFuncContainer.Add(ADVDefine.ResourceType.BGM, loadBGMResource);
			loadFuncContainer.Add(ADVDefine.ResourceType.BG, loadBackGroundResource);
			loadFuncContainer.Add(ADVDefine.ResourceType.SE, loadSEResource);
			loadFuncContainer.Add(ADVDefine.ResourceType.VOICE, loadVoiceResource);
			loadFuncContainer.Add(ADVDefine.ResourceType.GRAPHICS, loadGraphics);
		}

		public IEnumerator load(ADVDefine.ResourceType type, int key, string resourceName)
		{
			// A type with no registered loader is logged and skipped, for example when load is
			// called before initialize.
			if (!loadFuncContainer.ContainsKey(type))
			{
				MBEDebug.LogError("[ADVResourceManager] ResourceType key is not Find");
				yield break;
			}

			yield return StartCoroutine(loadFuncContainer[type](key, resourceName));
		}

		public string getResourceName(ADVDefine.ResourceType type, int key)
		{
			if (resourceContainer.ContainsKey(type) && resourceContainer[type].ContainsKey(key))
			{
				return resourceContainer[type][key];
			}
			// Null for an unknown type or key, which callers pass straight on to the asset lookup.
			return null;
		}
		
		public IEnumerator unLoad()
		{
            foreach (var temp1 in resourceContainer)
            {
                foreach (var temp2 in temp1.Value)
				{
					// Voice entries hold "bundlePath,clipName", so the unload key is rebuilt as
					// bundlePath_clipName_ followed by the AudioClip type name.
					if (temp1.Key == ADVDefine.ResourceType.VOICE)
					{
                        string[] split = temp2.Value.Split(',');

                        string path = split[0] + "_" + split[1] + "_" + typeof(AudioClip).ToString();
						AssetBundleManager.Instance.UnloadAssetBundle(path, false);
					}
					else if (temp1.Key == ADVDefine.ResourceType.CHARACTER)
					{
						// Character entries hold the bare card name, which CardTexture turns into
						// its full-size bundle path.
						AssetBundleManager.Instance.deleteLoadedResourcesSingle(CardTexture.getAssetBundlePath( temp2.Value, CardTexture.CardType.Full ),typeof(Texture2D));
					}
					else
					{
						// Other types unload by the stored string: the bundle path for BG and
						// GRAPHICS, the sound name for BGM and SE.
						AssetBundleManager.Instance.UnloadAssetBundle(temp2.Value, true);
					}
				}
			}
			
			// Runs after the bundles are released so that assets no longer referenced by them can
			// be freed.
			Resources.UnloadUnusedAssets();
			resourceContainer.Clear();

			yield break;
		}

		void add(ADVDefine.ResourceType type, int key, string resourceName)
		{
			if (!resourceContainer.ContainsKey(type))
			{
				resourceContainer.Add(type, new Dictionary<int, string>());
			}
			
			// The first name registered for a key wins; a later entry with the same type and key
			// is ignored without a message.
			if (!resourceContainer[type].ContainsKey(key))
			{
				resourceContainer[type].Add(key, resourceName);
			}
		}

		IEnumerator loadCharacterResource(int key, string resourceName)
		{
            if (resourceName == string.Empty)
            {
                MBEDebug.LogError("ちょっと待って！おかしいよ！ error!error!");
                yield break;
            }

            // A card name such as card01 maps to Card/full/card01_full.ast; the stored value is
            // the bare name, which unLoad expects.
            string path = "Card/full/" + resourceName + "_full.ast";
            yield return StartCoroutine(AssetBundleManager.Instance.LoadSingle(path, typeof(Texture2D), true));
			add(ADVDefine.ResourceType.CHARACTER, key, resourceName);
		}
		IEnumerator localLoadCharacterResource(int key, string resourceName)
		{
			if (resourceName == string.Empty)
			{
				yield break;
			}
			
			TutorialManager.loadResource(CardTexture.CardType.Full, resourceName);
			add(ADVDefine.ResourceType.CHARACTER, key, TutorialManager.getCardTextureRoot(CardTexture.CardType.Full, resourceName));
		}

		IEnumerator loadBackGroundResource(int key, string resourceName)
		{
			string path = "Story/Background/" + resourceName + ".ast";

			yield return StartCoroutine(AssetBundleManager.Instance.LoadSingle(path, typeof(Texture2D), true));
			
			add(ADVDefine.ResourceType.BG, key, path);
		}
		
		IEnumerator localLoadBackGroundResource(int key, string resourceName)
		{
			TutorialManager.loadResource(AppDefine.RESOURCE_TYPE.background, resourceName);
			add(ADVDefine.ResourceType.BG, key, TutorialManager.getResourceRoot(AppDefine.RESOURCE_TYPE.background) + resourceName);
			yield break;
		}

		IEnumerator loadBGMResource(int key, string resourceName)
		{
			yield return StartCoroutine(SoundManager.Instance.SoundLoad(SoundManager.SoundType.BGM, resourceName));
			add(ADVDefine.ResourceType.BGM, key, resourceName);
		}
		
		IEnumerator localLoadBGMResource(int key, string resourceName)
		{
			TutorialManager.loadResource(AppDefine.RESOURCE_TYPE.bgm, resourceName);
			add(ADVDefine.ResourceType.BGM, key, TutorialManager.getResourceRoot(AppDefine.RESOURCE_TYPE.bgm) + resourceName);
			yield break;
		}

		IEnumerator loadSEResource(int key, string resourceName)
		{
			yield return StartCoroutine(SoundManager.Instance.SoundLoad(SoundManager.SoundType.SE, resourceName));
			add(ADVDefine.ResourceType.SE, key, resourceName);
		}

		IEnumerator localLoadSEResource(int key, string resourceName)
		{
			TutorialManager.loadResource(AppDefine.RESOURCE_TYPE.se, resourceName);
			add(ADVDefine.ResourceType.SE, key, TutorialManager.getResourceRoot(AppDefine.RESOURCE_TYPE.se) + resourceName);
			yield break;
		}

		IEnumerator loadVoiceResource(int key, string resourceName)
		{
            string[] sprit = resourceName.Split('_');
            if (sprit.Length < 0)
			{
                yield break;
			}
			string path = string.Empty;

			// "common_001" loads Voice/common_001.ast, while "chara01_003" loads the shared
			// Voice/chara01_Voice_Group.ast and picks clip chara01_003 from it.
			if ("common" == sprit[0])
			{
                path = "Voice/" + resourceName + ".ast";
			}
			else
			{
				//コモンからではなく個別ボイスの場合
                path = "Voice/" + sprit[0] + "_Voice_Group.ast";
			}

            yield return StartCoroutine(AssetBundleManager.Instance.LoadSelect(path, resourceName, typeof(AudioClip)));

            // Stored as "path,clipName" so that unLoad can split it back into both parts.
            path = path + "," + resourceName;
            add(ADVDefine.ResourceType.VOICE, key, path);
		}

        IEnumerator localLoadVoiceResource(int key, string resourceName)
        {
            TutorialManager.loadResource(AppDefine.RESOURCE_TYPE.voice, resourceName);
            add(ADVDefine.ResourceType.VOICE, key, TutorialManager.getResourceRoot(AppDefine.RESOURCE_TYPE.voice) + resourceName);
            yield break;
        }

		IEnumerator loadGraphics(int key, string resourceName)
		{
			// "default" is recorded without loading anything; ADVManager treats that value as a
			// request for the atlas under Resources.
			if (resourceName == "default")
			{
                string path = resourceName;
                add(ADVDefine.ResourceType.GRAPHICS, key, path);
            }
            else
			{
                string path = "Story/Graphics/" + resourceName + ".ast";
                yield return StartCoroutine(AssetBundleManager.Instance.LoadAll(path));

                add(ADVDefine.ResourceType.GRAPHICS, key, path);
			}
		}
	}

	/// <summary>
	/// The base implementation returns null for every type and key; only overriding classes supply
	/// names.
	/// </summary>
	public class ADVResourceMediator : MonoBehaviour
	{
		public virtual string getResourceName(ADVDefine.ResourceType type, int key)
		{
			return null;
		}
	}
}
