/*
 * Plays the evolution result animation from static fields that the caller fills before this scene
 * loads. LoadCoroutine hides the header/footer, loads both full card textures, the voice and the
 * material icons, sets the labels, enables the animator and fades in. EndCoroutine clears the
 * material list, fades out and shows the header/footer again. Because the fields are static, every
 * value stays as it is until something overwrites it. OnClickSkip forces the animator and tweens
 * to their end almost at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvolutionProductionScene : Scene
{
	static public string s_beforeCardResourceName;
	static public string s_beforeCardVoiceName;
	static public string s_beforeName;
	static public string s_afterCardResourceName;
	static public string s_afterName;
	static public string s_afterRarity;
	/// <summary>
	/// Scene passed to SetNextSceneOnDestroy by pushButton; it defaults to returning to the
	/// evolution scene.
	/// </summary>
	static public string s_nextScene = "Evolution";
	/// <summary>
	/// Filled by addMaterial or directly by EvolutionScene, and cleared in EndCoroutine so one
	/// run's icons do not leak into the next.
	/// </summary>
	static public List<string> s_materialResouceList = new List<string>();
	
	public UILabel beforeLabel;
	public UILabel afterLabel;
	public Animator productionAnim;
	
	public VoiceEmitter voice;
	public CardTexture beforeCard;
	public CardTexture afterCard;
	[SerializeField] private UITweener[] tweenerList;						//トゥイーン
	[SerializeField] private UITweener[] tweenerResultList;					//トゥイーン結果
	
	public List<EvolutionProductionMaterialIcon> materialList;				//素材icon

	private HeaderAndFooterScene hafScene;

	protected sealed override void Initialize()
	{
		
	}

	protected override IEnumerator LoadCoroutine()
	{
		// The header/footer is hidden first, and its reference is kept so EndCoroutine can show it
		// again.
		yield return StartCoroutine( loadHeaderFooter () );
		
		// Each load is awaited in turn: the after card, then the before card, then the voice.
		yield return StartCoroutine(afterCard.Load( s_afterCardResourceName, CardTexture.CardType.Full, true ));
		yield return StartCoroutine(beforeCard.Load( s_beforeCardResourceName, CardTexture.CardType.Full, true ));
		
		// When the before card has no voice name, a fixed default voice resource is used.
		voice.resource = string.IsNullOrEmpty(s_beforeCardVoiceName) ? "v0001" : s_beforeCardVoiceName;
		yield return StartCoroutine(voice.Load());
		
		// With 5 icon slots and 3 resources, slots 0–2 load and slots 3 and 4 are hidden;
		// resources beyond the slot count are ignored.
		for( var i =0; i< materialList.Count;++i ){
			if( s_materialResouceList.Count > i ){
				yield return StartCoroutine( materialList[i].load(s_materialResouceList[i],CardTexture.CardType.Battle) );
			}else{
				materialList[i].setActive(false);
			}
		}
		beforeLabel.text = string.Empty + s_beforeName + "が";
		afterLabel.text = string.Empty + s_afterName + "(" + s_afterRarity + ")に進化した！";
		// The animator is enabled only after every texture and label is ready.
		productionAnim.enabled = true;
		
		//fade-in
		OverlayUIController.FadeIn( 0.15f );
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
	}

	protected sealed override IEnumerator EndCoroutine()
	{
		// Cleared before the fade so the next evolution starts with an empty material list.
		s_materialResouceList.Clear();
		OverlayUIController.FadeOut( 0.15f, 0, 0, 0, 1, true );
		yield return StartCoroutine(OverlayUIController.Instance.waitFade());
		// Stays null if loadHeaderFooter found no header/footer scene.
		if( hafScene != null )
		{
			hafScene.gameObject.SetActive(true);
		}
	}

	public void pushButton()
	{
		SceneManager.Instance.SetNextSceneOnDestroy( s_nextScene );
	}
		                     
	/// <summary>
	/// Only names and card resources are set here; the voice name and rarity keep whatever values
	/// they had before.
	/// </summary>
	static public void setCardParameter( string afterName, string beforeName, string beforeResourceName, string afterResouceName ){
		s_afterName = afterName;
		s_afterCardResourceName = afterResouceName;

		s_beforeName = beforeName;
		s_beforeCardResourceName = beforeResourceName;
	}
	static public void addMaterial( string resource ){
		s_materialResouceList.Add( resource );
	}

	public IEnumerator loadHeaderFooter(){
		// Waits on the scene manager for the header/footer scene; the fetch below can still return
		// null.
		yield return StartCoroutine(SceneManager.Instance.waitLoadHeaderFooter(5f));
		
		hafScene = SceneManager.Instance.getHeaderFooterScene();
		if( hafScene != null)
		{
			hafScene.gameObject.SetActive(false);
		}
	}
	
	// スキップボタンタッチ時の処理
	public void OnClickSkip() {
		// 連打防止
		if( 10000.0f <= productionAnim.speed ) return;
		
		// アニメスピードアップ
		productionAnim.speed = 10000.0f;
		
		// トゥイーンアニメ全停止
		foreach(UITweener tweener in tweenerList) {
			// コンポーネント全部取得、全アニメ再生開始（時間はほぼ0sec）
			foreach(UITweener t in tweener.GetComponents<UITweener>()) {
				// Each tween restarts from its beginning with no delay and a 0.01s duration, so it
				// reaches its end state almost at once.
				t.ResetToBeginning();
				t.delay = 0;
				t.duration = 0.01f;
				t.PlayForward();
			}
		}
		
		// トゥイーン完了状態に
		foreach(UITweener tweenerR in tweenerResultList) {
			foreach(UITweener tr in tweenerR.GetComponents<UITweener>()) {
				// Result tweens are disabled, rewound and replayed with no delay, but they keep
				// their configured duration.
				tr.enabled = false;
				tr.ResetToBeginning();
				tr.delay = 0;
				tr.PlayForward();
			}
		}
	}
}
