/*
 * Base class for the per-battle script that TutorialResultScene adds at runtime. The scene calls
 * initialize, then loadCoroutine while loading, then tutorialStart and changeNextScene in run.
 * Every hook here does nothing, so a subclass overrides only the steps it needs.
 */
using UnityEngine;
using System.Collections;

public class TutorialResultRunnable:MonoBehaviour {
	//----------------------------------
	//SerializeField
	//----------------------------------
	/// <summary>
	/// リザルトに親オブジェクト
	/// </summary>
	[SerializeField]
	protected TutorialResultBase resultBase;
	/// <summary>
	/// 演出補助オブジェクト
	/// </summary>
	[SerializeField]
	protected TutorialResultSuppotObject supportObject;


	//-------------------------------------------------
	/// <summary>
	/// コンポーネントを初期化
	/// </summary>
	/// <param name="resultBase">リザルトに親オブジェクト</param>
	/// <param name="supportObject">演出補助オブジェクト</param>
	//-------------------------------------------------
	public virtual void initialize(TutorialResultBase resultBase,TutorialResultSuppotObject supportObject) {
		// Stored on the component so the subclass's coroutines can reach the shared result object
		// and support object.
		this.resultBase = resultBase;
		this.supportObject = supportObject;
	}

	//----------------------------------
	/// <summary>
	/// 演出リソースの読み込みコルーチン
	/// </summary>
	//----------------------------------
	public virtual IEnumerator loadCoroutine() {
		yield break;
	}

	//-------------------------------------------------
	/// <summary>
	/// チュートリアル臨時演出の開始
	/// </summary>
	//-------------------------------------------------
	public virtual IEnumerator tutorialStart() {
		yield break;
	}

	//-------------------------------------------------
	/// <summary>
	/// チュートリアル終了時のシーン遷移
	/// </summary>
	//-------------------------------------------------
	public virtual void changeNextScene() {
	}
}
