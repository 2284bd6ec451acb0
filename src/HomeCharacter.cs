/*
 * Shows the home character's full card image with a speech frame of weighted random lines and
 * optional voice. StartAnimation stores the card master, reloads the image between two tweens,
 * then rebuilds the word list from the master, picks a line, loads greeting voices and plays the
 * line's voice. A tap either replays the current voice or fades the frame out, picks a different
 * line and fades it back in. isRandomWordTransitionNow blocks a second swap until the first
 * finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeCharacter : MonoBehaviour {
	/// <summary>
	/// 表示される単語の情報
	/// </summary>
	[System.Serializable]
	private class HomeWordData
	{
		/// <summary>
		/// 表示される単語
		/// </summary>
		public readonly string word;
		/// <summary>
		/// ボイスファイル名
		/// </summary>
		public readonly string voicePath;
		/// <summary>
		/// ボイスファイルの有無
		/// </summary>
		public readonly bool hasVoice;
		/// <summary>
		/// この単語が登場する確率を表す
		/// </summary>
		public readonly int selectRate;

		/// <summary>
		/// Voice counts as present only for a non-null, non-empty path, so OnTouchPlayVoice skips
		/// lines without one.
		/// </summary>
		public HomeWordData(string word, string voicePath, int selectRate)
		{
			this.word       = word;
			this.voicePath  = voicePath;
			this.hasVoice   = voicePath != null && (string.Empty != voicePath);
			this.selectRate = selectRate;
		}
	}

	/// <summary>
	/// 単語帳のクラス
	/// </summary>
	[System.Serializable]
	private class WordList
	{
		private const int RATE_MIN = 0;
		private const int RATE_MAX = 100;

		/// <summary>
		/// 現在表示中の単語
		/// </summary>
		public int currentWordIdx = 0;
		private List< HomeCharacter.HomeWordData > words = new List<HomeCharacter.HomeWordData>();

		/// <summary>
		/// An index at or past the end, or any index on an empty list, gives null instead of
		/// throwing.
		/// </summary>
		public HomeCharacter.HomeWordData this[int idx]
		{
			get { return (idx < words.Count && !empty() ) ? words[idx] : null; }
		}

		public bool empty()
		{
			return 0 >= words.Count;
		}

		public void Add(HomeCharacter.HomeWordData data)
		{
			words.Add(data);
		}

		public void Clear()
		{
			words.Clear();
		}

		public HomeCharacter.HomeWordData GetCurrent()
		{
			// The indexer returns null when the list is empty.
			return this[currentWordIdx];
		}

		public HomeCharacter.HomeWordData SelectRandomWord()
		{
			if( empty() )
				return null;

			int nextIdx = currentWordIdx;
			int rateMax = 0;
			// Weighted pick. Rates 10, 30, 60 give rateMax 100 and a draw of 0–99. Because the
			// comparison is strict, 0–9 picks the first, 10–39 the second and 40–99 the third.
			// Only words with a weight above 0 can be drawn, so a change is needed only when two can.
			int drawable = 0;
			foreach(var item in words){ rateMax += item.selectRate; if( item.selectRate > 0 ) drawable++; }
			do
			{
				int sum = 0;
				// The upper bound is exclusive, so rate runs from 0 to rateMax - 1. If every
				// weight is zero, no word matches, nextIdx keeps the current index and the loop
				// exits, since drawable is 0.
				int rate = Random.Range(0, rateMax);
				for(int i = 0;i < words.Count;i++)
				{
					sum += words[i].selectRate;
					if(rate < sum)
					{
						nextIdx = i;
						break;
					}
				}
			}while(drawable > 1 && nextIdx == currentWordIdx);

			// The stored index lets the next draw avoid repeating this word and lets GetCurrent
			// return it.
			currentWordIdx = nextIdx;
			return words[ currentWordIdx ];
		}
	}

	[SerializeField]
	public HomeCharacterTexture character;

	[SerializeField]
	public HomeCharacter_WordFrame wordFrame;

	[SerializeField]
	CardMasterParams master;

	/// <summary>
	/// Set by OnTouchSelectRandomWord and cleared at the end of randomWordTransition.
	/// </summary>
	bool isRandomWordTransitionNow = false;
	[SerializeField]
	WordList currentWordList;

	/// <summary>
	/// The frame fades out before the text is swapped. If the list is empty, the frame is left
	/// hidden and only the flag is cleared.
	/// </summary>
	IEnumerator randomWordTransition()
	{
		var tweener = wordFrame.GetComponent<MultiTweenerController>();
		tweener.tweeners[0].PlayReverse();
		yield return StartCoroutine( tweener.WaitTween() );
		var data = currentWordList.SelectRandomWord();
		if( data != null )
		{
			wordFrame.SetCharacterWord(data.word, data.hasVoice);
			// The new line's voice plays as the frame fades back in.
			OnTouchPlayVoice();

			tweener.tweeners[0].PlayForward();
		}
		isRandomWordTransitionNow = false;
	}

	/// <summary>
	/// ランダムワードを選択することを試みる。
	/// 連続呼び出し時は適用されない
	/// </summary>
	public void OnTouchSelectRandomWord()
	{
		if( isRandomWordTransitionNow ) return;
		isRandomWordTransitionNow = true;

		MBEDebug.Log("Play Volce:" + currentWordList.currentWordIdx );

		StartCoroutine( randomWordTransition() );
	}

	public void OnTouchPlayVoice()
	{
		// Nothing plays for an empty list or a line without a voice path.
		var data = currentWordList.GetCurrent();
		if( data != null && data.hasVoice )
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice(
					master.resource_voice, 
					SoundManager.SituationType.homegreet, 
					data.voicePath, 
					0.5f, true, 0f);
		}
	}

	/// <summary>
	/// The character reload finishes before the word reload starts, so the two animations run one
	/// after the other.
	/// </summary>
	public IEnumerator StartAnimation(CardMasterParams _master)
	{
		this.master = _master;
		yield return StartCoroutine( reloadFullCharacter() );
		yield return StartCoroutine( reloadWord() );
	}

	IEnumerator reloadWord()
	{
		var wtween = wordFrame.GetComponent<MultiTweenerController>();
		wtween.Play(false);
		yield return StartCoroutine( wtween.WaitTween() );

		// A fresh list resets currentWordIdx to 0 for the new character.
		this.currentWordList = new WordList();
		MakeWordList( ref currentWordList, master.wordList );
		var data = currentWordList.SelectRandomWord();

		if( data != null )
			wordFrame.SetCharacterWord(data.word, data.hasVoice);
		wordFrame.SetCharacterName(master.display_name);

		wtween.Play(true);

		// 単語ボイスの取得
		yield return StartCoroutine(
				SingletonMonoBehaviour<SoundManager>.Instance.SoundLoad(
					master.resource_voice, 
					new[]{SoundManager.SituationType.homegreet}, 
					true)
			);

		// 取得したら鳴らしてみる
		OnTouchPlayVoice();

		// Waits on the tween started by Play(true), so StartAnimation ends only after the frame's
		// tween completes.
		yield return StartCoroutine( wtween.WaitTween() );
	}

	IEnumerator reloadFullCharacter( )
	{
		MultiTweenerController ctween = MultiTweenerController.GetTweener(this.gameObject, "character");

		ctween.Play(false);
		yield return StartCoroutine( ctween.WaitTween() );

		// The image is swapped between the outgoing and incoming tweens.
		yield return StartCoroutine( character.cardTex.Load(master.resource, CardTexture.CardType.Full, true) );

		ctween.Play(true);
		yield return StartCoroutine( ctween.WaitTween() );
	}

	/// <summary>
	/// Each entry's index field becomes its selection weight, so the draw odds follow those values.
	/// The list passed in is cleared and refilled in place.
	/// </summary>
	void MakeWordList(ref WordList refWordList, WordData[] wordList )
	{
		refWordList.Clear();
		foreach(var item in wordList)
		{
			var data = new HomeWordData(item.word, item.voicePath, item.index);
			refWordList.Add( data );
		}
	}

	/// <summary>
	/// Loads the full card image without the surrounding tweens.
	/// </summary>
	IEnumerator TexLoad(){
		yield return StartCoroutine(character.cardTex.Load(master.resource, CardTexture.CardType.Full, true));
	}
}
