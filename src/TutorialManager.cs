/*
 * Keeps one static TutorialManager instance, whose presence is what IsTutorial reports, and caches
 * objects loaded from Resources by full path while it exists. tutorialStart finds or creates the
 * instance and tutorialEnd destroys its GameObject. OnDestroy then clears the cache, unloads
 * unused assets and drops the static reference. The loaders build paths under "Tutorial/" and
 * return null with a warning when there is no instance or nothing loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour{

	private static TutorialManager instance = null;

	public static bool IsTutorial{
		get{return (instance != null);}
	}

	// 生成
	public static IEnumerator tutorialStart(){

		if(instance == null){
			instance = (TutorialManager)FindObjectOfType(typeof(TutorialManager));

			if(instance == null){
				GameObject g = new GameObject("TutorialManager");
				instance = g.AddComponent<TutorialManager>();
			}
		}
		yield return null;
	}

	// 破棄
	public static void tutorialEnd(){
		if (instance != null){
			Destroy(instance.gameObject);
		}
	}

	// リソース管理
	public static Object loadResource(AppDefine.RESOURCE_TYPE type, string resource){

		// パス＋ロードする
		return loadResource(TutorialManager.getResourceRoot(type) + resource);
	}

	// カード用
	public static Object loadResource(CardTexture.CardType type, string resource){

		// パス＋ロードする
		return loadResource(TutorialManager.getCardTextureRoot(type) + resource + "_" + CardTexture.CardTypeToName(type));
	}
		
	
	private Dictionary<string, Object> resourceList = new Dictionary<string, Object>();

	/// <summary>
	/// A cached entry whose object was destroyed compares equal to null, so it is removed and
	/// loaded again. Only non-null loads are cached, so a missing asset is looked up again on every
	/// call.
	/// </summary>
	public static Object loadResource(string path){

		MBEDebug.Log("[TutorialManager] resource :" + path);
		if(instance != null){
			if (instance.resourceList.ContainsKey(path)){
				if (instance.resourceList[path] != null){
					return instance.resourceList[path];
				} else {
					instance.resourceList.Remove(path);
				}
			}

			Object obj = Resources.Load(path);
			if (obj != null){
				instance.resourceList.Add(path, obj);
				return obj;
			}
		}

		MBEDebug.LogWarning("[TutorialManager] nothing resource :" + path);
		return null;
	}

	// Destoryでリソースを破棄する
	private void OnDestroy() {

		if (instance != null){
			// リソース管理
			foreach(KeyValuePair<string, Object> data in instance.resourceList){
				Object obj = data.Value;
				obj = null;
			}
			instance.resourceList.Clear();

			Resources.UnloadUnusedAssets ();
		}

		instance = null;
	}

	// Resources格納先
	public static string getCardTextureRoot(CardTexture.CardType type){
		return "Tutorial/card/" + CardTexture.CardTypeToName(type) + "/";
	}

	public static string getCardTextureRoot(CardTexture.CardType type, string resource){
		return TutorialManager.getCardTextureRoot(type) + resource +"_" + CardTexture.CardTypeToName(type);
	}
		

	public static string getResourceRoot(AppDefine.RESOURCE_TYPE type){
		return "Tutorial/" + type.ToString() + "/";
	}


	/// <summary>
	/// Does nothing without an instance, because loading goes through the instance cache.
	/// </summary>
	public static void PlayVoice(string resourceAllPath, float volume = 0.5f, float fade = 0.0f){
		if(instance != null){
			AudioClip clip = TutorialManager.loadResource(resourceAllPath) as AudioClip;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayVoiceOnClip(clip, resourceAllPath, 0.5f, 0.0f);
		}
	}	

	public static void PlayBGM(string resourceAllPath){
		if(instance != null){
			AudioClip clip = TutorialManager.loadResource(resourceAllPath) as AudioClip;
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMOnClip(clip,resourceAllPath,0.25f, 0.0f, true, 0.0f);
		}
	}
}
