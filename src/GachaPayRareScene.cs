/*
 * Scene that shows the home background and, when touched during play, ends the gacha movie found
 * in the scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GachaPayRareScene : Scene
{
	public GachaPayRareScene() : base()
	{
	}

	protected sealed override void Initialize()
	{
		SceneManager.Instance.SetBackGroundScene("homeBG");
	}

	protected override IEnumerator LoadCoroutine()
	{
		yield return null;
	}

	protected override void MovePlay()
	{
		if (touchStatus == TOUCH_STATUS.ON_PUSH)
		{
			// Looks up the movie object at the moment of the press rather than keeping a
			// reference.
			GachaMovieEvent gachaMovieEvent = UnityEngine.Object.FindObjectOfType<GachaMovieEvent>();
			gachaMovieEvent.onEndMovie();
		}
	}
}
