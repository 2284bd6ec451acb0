/*
 * Sequences battle wave intros by driving character, text, boss-text and march sub-effects from
 * coroutines. Each public routine quits at once if a sub-effect it needs is unassigned. It then
 * runs the character effect's setup coroutine to completion, starts the parts together and polls
 * once per frame until they report done. A caller yielding on it therefore resumes only after the
 * whole intro has ended.
 */
using UnityEngine;
using System.Collections;

public class BattleWaveEffect : MonoBehaviour
{
	[SerializeField]
	private TextWaveEffect textWaveEffect;
	[SerializeField]
	private CharacterWaveEffect characterWaveEffect;
	[SerializeField]
	private TextBossWaveEffect textBossWaveEffect;
	[SerializeField]
	private BattleMarchEffect marchEffect;

	public IEnumerator runLeaderSkillEffect(string resource, string skillText, string resource_voice)
	{
		if (characterWaveEffect == null)
		{
			yield break;
		}
		
		// Reset is called before the skill setup; only this routine calls it.
		characterWaveEffect.Reset();

		yield return StartCoroutine( characterWaveEffect.SetLeaderSkill(resource, skillText, resource_voice, true, null) );
		
		characterWaveEffect.StartLeaderCharacter();
		// Only the character effect is waited on here, because the march effect is never started
		// in this routine.
		while (true) {
			if (characterWaveEffect.IsFinished)
				break;
			yield return null;
		}
	}

	public IEnumerator runWaveEffect(int waveCount, int waveCountMax, string resource,string text,string title,bool isLeaderSkill = false) {
		if (characterWaveEffect == null || textWaveEffect == null || marchEffect == null) {
			yield break;
		}
		
		yield return StartCoroutine( setPlayerWaveWord( resource, text, title ) );
		
		marchEffect.MarchStart( false );
		textWaveEffectStart( waveCount, waveCountMax );
		
		// The flag picks the leader-character animation instead of the normal wave one; the text
		// and march effects start either way.
		if (isLeaderSkill) {
			characterWaveEffect.StartLeaderCharacter();
		} else {
			characterWaveEffect.StartWaveCharacter();
		}


		while (true) {
			if ( !marchEffect.IsMarching && characterWaveEffect.IsFinished)
				break;
			yield return null;
		}
	}
	
	public IEnumerator runBossWaveEffect(string resource,WordData ward,string characterName, string resource_voice = "")
	{
		if (marchEffect == null || characterWaveEffect == null || textBossWaveEffect == null) {
			yield break;
		}
		
		yield return StartCoroutine( setEnemyWaveWord(resource, ward, characterName, resource_voice) );
		// The background music is switched only after the boss setup coroutine has finished, just
		// before the march begins.
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM( "BGM_Puzzle2", 0.25f, 0f, true, 0f );
		marchEffect.MarchStart( true );
		characterWaveEffect.StartBossWaveCharacter();
		textBossWaveEffect.gameObject.SetActive( true );
		
		while (true)
		{
			if ( !marchEffect.IsMarching && characterWaveEffect.IsFinished)
				break;
			yield return null;
		}
	}
	
	private IEnumerator setPlayerWaveWord(string resource,string text,string title)
	{		
		yield return StartCoroutine( characterWaveEffect.SetWave(resource, text, title, string.Empty) );
	}

	private IEnumerator setEnemyWaveWord(string resource,WordData ward,string characterName, string resource_voice = "")
	{	
		yield return StartCoroutine( characterWaveEffect.SetBossWave(resource, ward, characterName, resource_voice) );
	}	

	private void textWaveEffectStart(int waveCount,int waveCountMax)
	{	
		textWaveEffect.SetTextValue( waveCount,waveCountMax );
		textWaveEffect.EffectReset();
		textWaveEffect.EffectPlay();
	}
}
