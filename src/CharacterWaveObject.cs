/*
 * Handles one cut-in: a main character texture and an additive copy, each loaded through its own
 * CardTexture, plus title and body labels and tween sets for the main image, the copy and the
 * text. ResetTween hides both textures, rewinds every tween and disables it. PlayTween shows the
 * textures, starts the copy at alpha 0, and enables and plays every tween. removeWaveTexture
 * detaches the textures and unloads each card unless its name is in the skip list. The callback
 * field is held here for the owning effect to invoke.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class CharacterWaveObject : MonoBehaviour {

	public delegate void EffectCallback();

	// 表示系
	public CardTexture cardTex;
	public CardTexture add_cardTex;
	public UITexture texture;
	public UITexture add_texture;
	public UILabel txt_title;	// テキストタイトル
	public UILabel txt_word;	// テキスト本文

	// ダミー系
	public TweenScale add_twnScale;
	public TweenAlpha add_twnAlpha;
	public TweenPosition add_twnPosition;

	// 通常用
	public TweenScale twnScale;
	public TweenAlpha twnAlpha;
	public TweenPosition twnPosition;

	// テキスト用
	public TweenPosition txt_twnPosition;
	public TweenScale txt_twnScale;

	/// <summary>
	/// Invoked by the owning effect when this cut-in finishes; it stays set until it is
	/// overwritten.
	/// </summary>
	public EffectCallback callback;

	// Use this for initialization
	private void Awake()
	{
		// チュイーンリセット
		ResetTween();
	}

	// Use this for initialization
	private void Start(){

	}

	/// <summary>
	/// Textureのセット
	/// </summary>
	/// <param name="tex">Tex.</param>
	public void setTexture( Texture tex ){
		if( texture != null && tex != null ) {
			texture.mainTexture = tex;
		}

		// 加算表示用
		if( add_texture != null && tex != null ) {
			add_texture.mainTexture = tex;
		}
	}

	public IEnumerator LoadCharaTexture( string _spriteName ) {

		// ロードを待つ
		if( add_cardTex != null ) {
			// The loads run one after the other, additive copy first; a missing CardTexture is
			// skipped.
			yield return StartCoroutine( add_cardTex.Load(_spriteName, CardTexture.CardType.Full) );
		}
		if( cardTex != null ) {
			yield return StartCoroutine( cardTex.Load(_spriteName, CardTexture.CardType.Full) );
		}
	}

	/// <summary>
	/// テキストセット
	/// </summary>
	/// <param name="_word">テキスト本文.</param>
	/// <param name="_title">テキストタイトル.</param>
	public void setText( string _word, string _title = null ){
		// A null argument leaves the existing label text, while an empty string clears it.
		if( _word != null && txt_word != null ) {
			txt_word.text  = _word;
		}
		if( _title != null && txt_title != null ) {
			txt_title.text = _title;
		}
	}

	/// <summary>
	/// TweenをResetする.
	/// </summary>
	public void ResetTween(){
		if( texture != null ) {
			texture.enabled = false;
		}
		if( add_texture != null ) {
			add_texture.enabled = false;
		}
		if( add_twnScale != null ) {
			// Each tween is rewound before being disabled so the next Play starts from its
			// beginning.
			add_twnScale.ResetToBeginning();
			add_twnScale.enabled = false;
		}
		if( add_twnAlpha != null ) {
			add_twnAlpha.ResetToBeginning();		
			add_twnAlpha.enabled = false;
		}
		if( add_twnPosition != null ) {
			add_twnPosition.ResetToBeginning();
			add_twnPosition.enabled = false;
		}
		if( twnScale != null ) {
			twnScale.ResetToBeginning();
			twnScale.enabled = false;
		}
		if( twnAlpha != null ) {
			twnAlpha.ResetToBeginning();
			twnAlpha.enabled = false;
		}
		if( twnPosition != null ) {
			twnPosition.ResetToBeginning();
			twnPosition.enabled = false;
		}
		if( txt_twnPosition != null ) {
			txt_twnPosition.ResetToBeginning();
			txt_twnPosition.enabled = false;
		}
		if( txt_twnScale != null ) {
			txt_twnScale.ResetToBeginning();
			txt_twnScale.enabled = false;
		}
	}

	/// <summary>
	/// Tween再生.
	/// </summary>
	public void PlayTween(){
		if( texture != null ) {
			texture.enabled = true;
		}

		// 加算表示用
		if( add_texture != null ) {
			add_texture.enabled = true;
			// The additive copy starts fully transparent, so it stays invisible until add_twnAlpha
			// changes its alpha.
			add_texture.alpha = 0.0f;
		}

		if( add_twnScale != null ) {
			add_twnScale.enabled = true;
			add_twnScale.Play();
		}
		if( add_twnAlpha != null ) {
			add_twnAlpha.enabled = true;
			add_twnAlpha.Play();
		}
		if( add_twnPosition != null ) {
			add_twnPosition.enabled = true;
			add_twnPosition.Play();
		}
		if( twnScale != null ) {
			twnScale.enabled = true;
			twnScale.Play();
		}
		if( twnAlpha != null ) {
			twnAlpha.enabled = true;
			twnAlpha.Play();
		}
		if( twnPosition != null ) {
			twnPosition.enabled = true;
			twnPosition.Play();
		}
		if( txt_twnPosition != null ) {
			txt_twnPosition.enabled = true;
			txt_twnPosition.Play();
		}
		if( txt_twnScale != null ) {
			txt_twnScale.enabled = true;
			txt_twnScale.Play();
		}
	}

	public void removeWaveTexture(List<string> skipList) {

		bool isSkipDelete;
		UITexture dummy = null;
		UITexture dummy2 = null;
		
		if (texture != null) {
			dummy = texture;
			texture.mainTexture = null;
		}

		if (add_texture != null) {
			dummy2 = add_texture;
			add_texture.mainTexture = null;
		}

		if( cardTex != null ) {
			// A card is kept loaded only when its name appears in the skip list; an empty list
			// unloads everything.
			isSkipDelete = (skipList.Count > 0 && skipList.Contains(cardTex.cardName));

			if (!isSkipDelete) {
				cardTex.UnLoadCardTexture(true);

				if (dummy != null) {
					UnityEngine.Object.DestroyImmediate(dummy.mainTexture, true);
				}
			}
		}

		if (add_cardTex != null) {
			isSkipDelete = (skipList.Count > 0 && skipList.Contains(add_cardTex.cardName));

			if (!isSkipDelete) {
				add_cardTex.UnLoadCardTexture(true);

				if (dummy2 != null) {
					UnityEngine.Object.DestroyImmediate(dummy2.mainTexture, true);
				}
			}
		}

	}

}
