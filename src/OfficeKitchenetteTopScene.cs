/*
 * Runs a menu screen with three panels (top, area list and story list), and each button changes a
 * shared phase value. onChangeOfficeKitchenePhase closes the previous panel's tween before opening
 * the next one. Loading fills a badge with a count of card stories, shows a random leader card and
 * runs a tutorial before buttons are enabled. The back button walks the phases in reverse, STORY
 * to AREA to TOP, and leaves the scene only from TOP, while EndCoroutine closes whichever panel is
 * open and resets the phase to TOP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class OfficeKitchenetteTopScene : Scene {

	public enum OFFICEKITCHENE_PHASE {
		TOP = 1,
		AREA,
		STORY,
	};

	[SerializeField]	CardTexture cardTexture = null;

	[SerializeField]	UILabel				 newCountLabel = null;

	[SerializeField]	GameObject areaObject = null;
	[SerializeField]	GameObject storyObject = null;

	//TOP
	[SerializeField]	GameObject titleTopObject    = null;
	//OTHER
	[SerializeField]	GameObject titleMainObject = null;
	[SerializeField]	GameObject titleSideObject = null;

	[SerializeField]	OfficeKitchenetteAreaList areaList = null;
	[SerializeField]	OfficeKitchenetteStoryList storyList = null;

	//work
	HomeDeckListItem[] deckCardTextureList = null;

	MultiTweenerController topTween = null;
	MultiTweenerController areaTween = null;
	MultiTweenerController storyTween = null;

	/// <summary>
	/// Phase now on screen; changeOfficeKitchenePhase sets nextOfficeKitchenePhase just before the
	/// transition coroutine reads it.
	/// </summary>
	private OFFICEKITCHENE_PHASE officeKitchenePhase = OFFICEKITCHENE_PHASE.TOP;
	private OFFICEKITCHENE_PHASE nextOfficeKitchenePhase = OFFICEKITCHENE_PHASE.AREA;
	
	protected override void Initialize ()
	{
		SceneManager.Instance.SetAdditiveScene("headerandfooter");
		SceneManager.Instance.SetBackGroundScene("homeBG");

		//cache-tween
		topTween = MultiTweenerController.GetTweener( gameObject, "top" );
		areaTween = MultiTweenerController.GetTweener( gameObject, "area" );
		storyTween = MultiTweenerController.GetTweener( gameObject, "story" );
		
	}

	/// <summary>
	/// Shows the header and footer again if they are loaded, then fades the overlay in.
	/// </summary>
	public override void NotifyChanged()
	{
		if (SceneManager.Instance.getHeaderFooterScene() != null)
		{
			SceneManager.Instance.getHeaderFooterScene().gameObject.SetActive(true);
		}
		OverlayUIController.FadeIn(0.15f);
	}

	protected override IEnumerator LoadCoroutine ()
	{
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType((int)CONNECTION_TYPE.HOME_INFO));
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType((int)CONNECTION_TYPE.HOME_INFO));
		
		// Counts every card story with status 0 across all cards; for example, two cards holding
		// one and two such stories give 3.
		int newCount = 0;
		foreach ( KeyValuePair<string, Dictionary<string, CardStoryData>> cuid in GameDataCache.cardStoryList )
		{
			foreach ( KeyValuePair<string, CardStoryData> cuidStoryId in cuid.Value )
			{
				if (cuidStoryId.Value.status == 0)
				{
					newCount++;
				}
			}
		}
		newCountLabel.text = newCount.ToString();
		// The label's parent, the badge, is hidden when the count is zero, so 0 is never shown.
		if (newCount <= 0)
		{
			newCountLabel.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			newCountLabel.transform.parent.gameObject.SetActive(true);
		}

		//setup-navi
		List<MenuCardParam> list = GameDataCache.getLeaderCardList();
		// Random.Range with int arguments excludes the upper bound, so the index lies in 0 to
		// Count - 1; the next line also clamps it to the last index.
		int randValue = Random.Range(0, list.Count);
		randValue = randValue > list.Count - 1 ? list.Count - 1 : randValue;
		MenuCardParam naviCard = list[randValue];
		yield return StartCoroutine(cardTexture.Load(naviCard.resource, CardTexture.CardType.Full, true));

		topTween.Play(true);
		yield return StartCoroutine(topTween.WaitTween());

		//tutorial
		yield return StartCoroutine(startSimpleTutorial("tutorial_officekitchenette","officekitchenette",(int)TutorialMessage.TutorialType.OFFICE_KITCHENETTE ));

		// Buttons are enabled only after the top panel has opened and the tutorial has returned.
		fButtonEnable = true;
	}

	private IEnumerator onChangeOfficeKitchenePhase ()
	{
		// The previous phase decides which panel AREA must close, since AREA is entered from both
		// TOP and STORY.
		OFFICEKITCHENE_PHASE beforeScene = officeKitchenePhase;	
		officeKitchenePhase = nextOfficeKitchenePhase;

		switch (officeKitchenePhase)
		{
		case OFFICEKITCHENE_PHASE.TOP:
			// close-area
			areaTween.Play(false);
			yield return StartCoroutine(areaTween.WaitTween());
			//anim-effect
			titleTopObject.SetActive(true);
			titleMainObject.SetActive(false);
			// open-main
			topTween.Play(true);
			break;
		case OFFICEKITCHENE_PHASE.AREA:
			// close-beforeScene
			if (beforeScene == OFFICEKITCHENE_PHASE.TOP)
			{
				topTween.Play(false); //main menu
				yield return StartCoroutine(topTween.WaitTween());
			}
			if (beforeScene == OFFICEKITCHENE_PHASE.STORY)
			{
				storyTween.Play(false);
				yield return StartCoroutine(storyTween.WaitTween());
			}

			//list
			yield return	StartCoroutine( areaList.CreateListItems() );

			//anim-effect
			titleTopObject.SetActive(false);
			titleMainObject.SetActive(true);

			// open-area
			areaTween.Play(true);
			break;
		case OFFICEKITCHENE_PHASE.STORY:
			// close-area
			areaTween.Play(false);
			yield return StartCoroutine(areaTween.WaitTween());
			//anim-effect
			titleTopObject.SetActive(false);
			titleMainObject.SetActive(true);
			// open-story
			storyTween.Play(true);
			break;
		default:
			break;
		}

		yield return null;
	}

	protected sealed override IEnumerator EndCoroutine ()
	{
		// Closes only the panel of the current phase, then restores the top titles and phase so
		// the next visit starts at TOP.
		switch (officeKitchenePhase)
		{
		case OFFICEKITCHENE_PHASE.TOP:
			// close-top
			topTween.Play(false);
			yield return StartCoroutine(topTween.WaitTween());
			break;
		case OFFICEKITCHENE_PHASE.AREA:
			// close-area
			areaTween.Play(false);
			yield return StartCoroutine(areaTween.WaitTween());
			break;
		case OFFICEKITCHENE_PHASE.STORY:
			// close-story
			storyTween.Play(false);
			yield return StartCoroutine(storyTween.WaitTween());
			break;
		}

		//anim-effect
		titleTopObject.SetActive(true);
		titleMainObject.SetActive(false);
		officeKitchenePhase = OFFICEKITCHENE_PHASE.TOP;

		yield return null;
	}


	private void changeOfficeKitchenePhase ( OFFICEKITCHENE_PHASE phase )
	{
		nextOfficeKitchenePhase = phase;
		StartCoroutine(onChangeOfficeKitchenePhase());
	}
	
	public void pushMainStoryButton()
	{
		changeOfficeKitchenePhase(OFFICEKITCHENE_PHASE.AREA);
	}

	/// <summary>
	/// Starts the top panel's out tween and requests the next scene at once, without yielding for
	/// the tween here.
	/// </summary>
	public void pushSideStoryButton()
	{
		//anim-out
		topTween.Play(false);
		//jump
		SceneManager.Instance.SetNextSceneAdditive("OfficeKitchenette", false);
	}

	public void pushAreaItem ( QuestParams param )
	{
		// Building the story list and changing the phase run as two coroutines at the same time,
		// so the list fills while the area panel is still closing.
		StartCoroutine( storyList.CreateListStory( param.questId ) ) ;
		//phase
		changeOfficeKitchenePhase(OFFICEKITCHENE_PHASE.STORY);
	}

	public void pushBackButton()
	{
		// Back moves up one phase; only from TOP does it leave the scene for home.
		switch (officeKitchenePhase)
		{
		case OFFICEKITCHENE_PHASE.TOP:
			//anim-out
			topTween.Play(false);
			//jump
			SceneManager.Instance.SetNextSceneAdditive("home",true);
			break;
		case OFFICEKITCHENE_PHASE.AREA:
			changeOfficeKitchenePhase(OFFICEKITCHENE_PHASE.TOP);
			break;
		case OFFICEKITCHENE_PHASE.STORY:
			changeOfficeKitchenePhase(OFFICEKITCHENE_PHASE.AREA);
			break;
		default:	break;
		}
	}
}
