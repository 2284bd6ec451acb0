/*
 * Victory scene that shows the winning character's full card, name and win line, and plays a
 * jingle and a random win voice. Other code fills the static s_WinSceneData and s_EndCallBack
 * before the scene loads. end runs the callback, stops the jingle and hides the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 勝利シーン
/// </summary>
public class WinScene : Scene
{
	/// <summary>
	/// Starts with default values, so the scene can run even when nothing has been set.
	/// </summary>
	public static WinSceneData s_WinSceneData = new WinSceneData();
    public delegate void EndCallBack();
	public static EndCallBack s_EndCallBack;


	public GameObject touchPanal;
	public WinWord winWord;

	public CardTexture character;

	public class WinSceneData
	{
		public string characterName;
		public string resource;
		public string resource_voice;
		public WordData winWord;

		public WinSceneData()
		{
			characterName = "aaa";
			resource = "v041";
			resource_voice = "";
			winWord = null;
		}
	}

    protected sealed override void Initialize()
    {
		isGetAppInfo = false;
		// When winWord is null, a fixed Japanese line is shown instead.
		winWord.setParamater(s_WinSceneData.characterName, s_WinSceneData.winWord == null ? "にひひっ、あなたって" : s_WinSceneData.winWord.word);
    }

	protected override IEnumerator LoadCoroutine()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("jingle_Puzzle1", 0.25f, 0.3f, false);
		MBEDebug.Log("*********************************************読み込み***********************************");

		yield return StartCoroutine(character.Load(s_WinSceneData.resource, CardTexture.CardType.Full, true));
		// Loads the voice resource for the btmvp situation, which playVoice later picks from.
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(s_WinSceneData.resource_voice, new SoundManager.SituationType[]{SoundManager.SituationType.btmvp}, !TutorialManager.IsTutorial));
		MBEDebug.Log(s_WinSceneData.resource_voice + " " + (s_WinSceneData.winWord == null ? string.Empty : s_WinSceneData.winWord.voicePath));
	}

    protected sealed override IEnumerator EndCoroutine()
    {
		yield break;
    }

	// アニメーション開始前の処理
	public void startAnimation()
	{
	}

	// アニメーション終了後の処理
	public void endAnimation()
	{
	}

	public void activeTouchPanal()
	{
		touchPanal.SetActive(true);
	}

	public void playVoice()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlayRandomVoice(s_WinSceneData.resource_voice, SoundManager.SituationType.btmvp, 0.5f, true, 0.0f);
	}

	public void end()
	{
		// The callback runs before the jingle stops and the scene object is hidden.
		if(s_EndCallBack != null)
		{
			s_EndCallBack();
		}

		SingletonMonoBehaviour<SoundManager>.Instance.cleanBGM("jingle_Puzzle1");

		touchPanal.SetActive(false);
		// Hides this scene's object rather than requesting another scene.
		gameObject.SetActive(false);
	}
}
