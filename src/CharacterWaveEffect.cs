/*
 * Coordinates four cut-ins, each a CharacterWaveObject: leader skill, friend leader skill, normal
 * wave and boss wave. Each Set coroutine loads the character texture and, when given, a voice,
 * then resets that cut-in's tweens, sets its text, clears isFinished and records state. The Start
 * methods then play the tweens and the stored voice. The finish handlers set isFinished and
 * release textures through removeWaveTexture, passing skipUnloadList so listed card names stay
 * loaded. When a friend leader skill was set, OnLeaderSkillFinished starts the friend cut-in
 * instead of finishing, and Reset clears voices, state and the friend flag before the next use.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CharacterWaveEffect:MonoBehaviour
{
	[SerializeField] public CharacterWaveObject leaderCutIn;		// リーダーカットイン用
	[SerializeField] public CharacterWaveObject friendLeaderCutIn;  // フレンドリーダースキルカットイン用
	[SerializeField] public CharacterWaveObject waveCutIn;			// ノーマルウェーブ用
	[SerializeField] public CharacterWaveObject bossWaveCutIn;		// ボスウェーブ用

	private CardTexture cardTex;
	private UITexture texture;	// キャラクタの立ち絵UITexture（通常ウェーブの時のみ使用）
	
	// 終了フラグ
	private bool isFinished = false;
	/// <summary>
	/// Set by SetFriendLeaderSkill and cleared only by Reset; it decides whether finishing the
	/// leader cut-in ends the sequence or starts the friend cut-in.
	/// </summary>
	private bool isFriendEffect = false;

	/// <summary>
	/// Voice resource names stored by the Set coroutines and emptied by Reset; while a name is
	/// empty, the matching Start method plays no voice.
	/// </summary>
	private string leaderSkillResourceVoice = string.Empty;
	private string friendLeaderSkillResourceVoice = string.Empty;
	private string bossResourceVoice         = string.Empty;
	private string nomalWaveResourceVoice    = string.Empty;
	/// <summary>
	/// Stored with the boss voice; when not null, PlayBossVoiceWaitTime plays its voicePath instead
	/// of a random voice.
	/// </summary>
	private WordData bossResourceWard        = null;

	/// <summary>
	/// Card names whose textures removeWaveTexture keeps loaded; callers fill this live list
	/// through SkipUnloadList.
	/// </summary>
	private List<string> skipUnloadList      = new List<string>();

	public List<string> SkipUnloadList{
		get{
			return skipUnloadList;
		}
	}

	public bool IsFinished{
		get{
			return isFinished;
		}
	}

	public bool IsFriendEffect {
		get {
			return isFriendEffect;
		}
	}

	// エフェクトタイプ
	public enum EffectType
	{
		NONE	= 0,
		LEADER_SKILL,
		FRIEND_LEADER_SKILL,
		NORMAL_WAVE,
		BOSS_WAVE,
	};

	private EffectType state;
	public EffectType State{ get{ return state; } }

	// Use this for initialization
	private void Awake()
	{
		cardTex = this.GetComponent<CardTexture>();
		texture = this.GetComponent<UITexture>();

	}

	// Use this for initialization
	private void Start(){
	}


	/// <summary>
	/// リーダースキルスタート
	/// </summary>
	/// <param name="_spriteName">Sprite名.</param>
	/// <param name="_text">Message.</param>
	public IEnumerator SetLeaderSkill( string _spriteName, string _text, string resource_voice= "", bool _isFrist = true, CharacterWaveObject.EffectCallback _callback = null ) {

		// コールバック
		if( _callback != null ) {
			// A null callback leaves any callback from an earlier call on the cut-in, because
			// Reset does not clear it either.
			leaderCutIn.callback = _callback;

		}

		// リーダースキル音声ロード
		if (resource_voice != string.Empty && _isFrist) {
			// The voice is loaded only when a name is given and _isFrist is true; otherwise the
			// name stored earlier stays until Reset empties it.
			leaderSkillResourceVoice = resource_voice;
			yield return StartCoroutine(SoundManager.Instance.SoundLoad(resource_voice, new SoundManager.SituationType[]{SoundManager.SituationType.btldskill}, !TutorialManager.IsTutorial));
		}

		// リーダーキャラクタロード
		yield return StartCoroutine( this.leaderCutIn.LoadCharaTexture( _spriteName ) );

			if( leaderCutIn != null ) {

				// 各情報を初期化
				leaderCutIn.ResetTween();
				// テキストセット
				leaderCutIn.setText( _text );

				// 終了フラグクリア
				isFinished = false;

				// ステータスセット
				state = EffectType.LEADER_SKILL;

			}

		yield return null;
	}

	/// <summary>
	/// リーダースキルスタート
	/// </summary>
	/// <param name="_spriteName">Sprite名.</param>
	/// <param name="_text">Message.</param>
	public IEnumerator SetFriendLeaderSkill( string _spriteName, string _text, string resource_voice = "", bool _isFrist = true, CharacterWaveObject.EffectCallback _callback = null ) {

		// The flag is raised before any loading, so a leader finish that arrives while this
		// coroutine is still loading already chains into the friend cut-in.
		isFriendEffect = true;

		// コールバック
		if( _callback != null ) {
			friendLeaderCutIn.callback = _callback;
		}

		// リーダースキル音声ロード
		if (resource_voice != string.Empty && _isFrist) {
			friendLeaderSkillResourceVoice = resource_voice;
			yield return StartCoroutine(SoundManager.Instance.SoundLoad(resource_voice, new SoundManager.SituationType[]{SoundManager.SituationType.btldskill}, !TutorialManager.IsTutorial));
		}

		// リーダーキャラクタロード
		yield return StartCoroutine( this.friendLeaderCutIn.LoadCharaTexture( _spriteName ) );

			if( friendLeaderCutIn != null ) {

				// 各情報を初期化
				friendLeaderCutIn.ResetTween();
				// テキストセット
				friendLeaderCutIn.setText( _text );

				// 終了フラグクリア
				isFinished = false;

				// ステータスセット
				if( state == EffectType.NONE ) {
					state = EffectType.FRIEND_LEADER_SKILL;
				}

			}

		yield return null;
	}


	/// <summary>
	/// ボスウェーブ情報設定
	/// </summary>
	/// <param name="_spriteName">Sprite名.</param>
	/// <param name="_text">テキスト本文</param>
	/// <param name="_title">テキストタイトル</param>
	public IEnumerator SetBossWave( string _spriteName, WordData _text, string _title, string resource_voice = "" ){

		// The boss texture is loaded before the voice, the reverse of the leader skill order.
		yield return StartCoroutine(bossWaveCutIn.LoadCharaTexture( _spriteName ) );

		if (resource_voice != string.Empty) {
			bossResourceVoice = resource_voice;
			// The word data is kept only when a voice name is given, so PlayBossVoiceWaitTime can
			// use it.
			bossResourceWard = _text;
			yield return StartCoroutine(SoundManager.Instance.SoundLoad(resource_voice, new SoundManager.SituationType[]{SoundManager.SituationType.btboss}, !TutorialManager.IsTutorial));
		}

			if( bossWaveCutIn != null ) {
				// 各情報を初期化
				bossWaveCutIn.ResetTween();
				// テキストセット
				string word = _text != null ? _text.word : string.Empty;
				bossWaveCutIn.setText(word, _title);

				// 終了フラグクリア
				isFinished = false;

				// ステータスセット
				state = EffectType.BOSS_WAVE;
			}

	}

	public IEnumerator SetWave( string _spriteName, string _text, string _title, string resource_voice = "" ) {

		yield return StartCoroutine(waveCutIn.LoadCharaTexture( _spriteName ) );

		// キャラクター音声ロード
		if (resource_voice != string.Empty) {
			nomalWaveResourceVoice = resource_voice;
			yield return StartCoroutine(SoundManager.Instance.SoundLoad(resource_voice, new SoundManager.SituationType[]{SoundManager.SituationType.btldskill}, !TutorialManager.IsTutorial));
		}

			if( waveCutIn != null ) {
				// 各情報を初期化
				waveCutIn.ResetTween();
				// テキストセット
				waveCutIn.setText( _text, _title );

				// 終了フラグクリア
				isFinished = false;
				
				// ステータスセット
				state = EffectType.NORMAL_WAVE;
			}
			
		yield return null;
	}

	// 内部管理関数
	/// <summary>
	/// 通常ウェーブカットイン開始
	/// </summary>
	public void StartWaveCharacter(){
		if( waveCutIn != null ) {
			waveCutIn.PlayTween();

			// キャラクターウェーブ
			if( nomalWaveResourceVoice != string.Empty ) {
				SoundManager.Instance.PlayRandomVoice(nomalWaveResourceVoice, SoundManager.SituationType.btldskill, 0.5f, true, 0);
			}

		}
	}

	/// <summary>
	/// ボスウェーブ再生
	/// </summary>
	public void StartBossWaveCharacter(){

		if( bossWaveCutIn != null ) {
			bossWaveCutIn.PlayTween();

			// 時間差再生
			StartCoroutine(PlayBossVoiceWaitTime(4.0f));
		}
	}

	/// <summary>
	/// リーダースキルカットイン開始
	/// </summary>
	public void StartLeaderCharacter(){
		if( leaderCutIn != null ) {
			leaderCutIn.PlayTween();

			if( leaderSkillResourceVoice != string.Empty ) {
				SoundManager.Instance.PlayRandomVoice(leaderSkillResourceVoice, SoundManager.SituationType.btldskill, 0.5f, true, 0);
			}

		}
	}

	/// <summary>
	/// フレンドリーダースキルカットイン再生
	/// </summary>
	public void StartFriendLeaderCharacter(){
		if( friendLeaderCutIn != null ) {
			friendLeaderCutIn.PlayTween();

			if( friendLeaderSkillResourceVoice != string.Empty ) {
				SoundManager.Instance.PlayRandomVoice(friendLeaderSkillResourceVoice, SoundManager.SituationType.btldskill, 0.5f, true, 0);
			}

		}
	}

	/// <summary>
	/// リーダースキル終了
	/// </summary>
	public void OnLeaderSkillFinished() {

		RENTEVANDebug.Log( " ---------- OnLeaderSkillFinished");

		// The callback runs before the finish decision, so it fires even when the friend cut-in
		// follows.
		if( this.leaderCutIn.callback != null ) {
			this.leaderCutIn.callback();
		}

		// Without a friend effect the sequence ends here; with one, the leader texture stays
		// loaded until OnFriendLeaderSkillFinished releases both cut-ins.
		if( !IsFriendEffect ) {
			this.isFinished = true;

			if( leaderCutIn != null ) {
				leaderCutIn.removeWaveTexture(skipUnloadList);
			}
		}
		else {
			StartFriendLeaderCharacter();
		}

	}

	/// <summary>
	/// フレンドリーダースキル終了.
	/// </summary>
	public void OnFriendLeaderSkillFinished() {

		RENTEVANDebug.Log( " ---------- OnFriendLeaderSkillFinished");

		if( this.friendLeaderCutIn.callback != null ) {
			this.friendLeaderCutIn.callback();
		}

		// The leader texture is released here because OnLeaderSkillFinished skipped its release
		// when the friend cut-in followed.
		if( leaderCutIn != null ) {
			leaderCutIn.removeWaveTexture(skipUnloadList);
		}

		if( friendLeaderCutIn != null ) {
			friendLeaderCutIn.removeWaveTexture(skipUnloadList);
		}

		this.isFinished = true;

	}

	/// <summary>
	/// ウェーブ終了.
	/// </summary>
	public void OnFinished(){

		// Only the texture matching the recorded wave type is released; leader skill cut-ins are
		// not released here.
		this.isFinished = true;

		if( bossWaveCutIn != null && state == EffectType.BOSS_WAVE) { 
			bossWaveCutIn.removeWaveTexture(skipUnloadList);
		}
		if( waveCutIn != null && state == EffectType.NORMAL_WAVE) {
			waveCutIn.removeWaveTexture(skipUnloadList);
		}
	}

	/// <summary>
	/// Clears voices, word data, state and the friend flag and rewinds every cut-in, but releases
	/// no textures and leaves isFinished and the callbacks unchanged.
	/// </summary>
	public void Reset() {

		if( waveCutIn != null ) {
			waveCutIn.ResetTween();
			nomalWaveResourceVoice = string.Empty;
		}

		if( leaderCutIn != null ) {
			leaderCutIn.ResetTween();
			leaderSkillResourceVoice = string.Empty;
		}

		if( friendLeaderCutIn != null ) {
			friendLeaderCutIn.ResetTween();
			friendLeaderSkillResourceVoice = string.Empty;
		}

		if( bossWaveCutIn != null ) {
			bossWaveCutIn.ResetTween();
			bossResourceVoice = string.Empty;
			bossResourceWard  = null;
		}

		state = EffectType.NONE;
		isFriendEffect = false;

	}

	/// <summary>
	/// エフェクト内で使ったリソースの解放
	/// </summary>
	public void ResourceRemove() {

		// Releases all four cut-ins whatever the current state, still keeping names in
		// skipUnloadList.
		if( waveCutIn != null ) {
			waveCutIn.removeWaveTexture(skipUnloadList);
		}

		if( leaderCutIn != null ) {
			leaderCutIn.removeWaveTexture(skipUnloadList);
		}

		if( friendLeaderCutIn != null ) {
			friendLeaderCutIn.removeWaveTexture(skipUnloadList);
		}
		
		if( bossWaveCutIn != null ) {
			bossWaveCutIn.removeWaveTexture(skipUnloadList);
		}

	}

	private IEnumerator LoadCharaTexture( string spriteName ) {
		// ロードを待つ
		yield return StartCoroutine( cardTex.Load(spriteName, CardTexture.CardType.Full) );
	}

	/// <summary>
	/// ボス演出音声時間差再生
	/// </summary>
	/// <returns>The boss voice wait time.</returns>
	/// <param name="w_time">W_time.</param>
	private IEnumerator PlayBossVoiceWaitTime(float w_time){
		yield return new WaitForSeconds(w_time);

		// Without a stored boss voice, only a warning is logged.
		if( bossResourceVoice != string.Empty ) {

			if (bossResourceWard != null) {
				SoundManager.Instance.PlayVoice(bossResourceVoice, SoundManager.SituationType.btboss, bossResourceWard.voicePath, 0.5f, true, 0);
			}
			else {
				SoundManager.Instance.PlayRandomVoice(bossResourceVoice, SoundManager.SituationType.btboss, 0.5f, true, 0);
			}
			
		}
		else {
			RENTEVANDebug.LogWarning( " CharacterWave BossVoice Resource NotFount!" );
		}

	}
	
}
