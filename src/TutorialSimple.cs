using UnityEngine;
using System.Collections;

/// <summary>
/// A short tutorial shown once on a screen (prefab "Tutorial/TutorialSimple"): a number of picture
/// pages, each ended by a tap.
/// </summary>
public class TutorialSimple : MonoBehaviour
{
	[SerializeField]
	private TutorialNavigation navigation;
	[SerializeField]
	private UITexture picture;

	private bool isFinished;
	private EventDelegate.Callback finishCallBack;

	/// <summary>
	/// range is the number of pages; page n (1-based) shows the picture "Tutorial/assetName_n"
	/// of Resources. callBack runs when the last page is tapped.
	/// </summary>
	public void tutorialInitialize(int range, string assetName, EventDelegate.Callback callBack)
	{
		isFinished = false;
		finishCallBack = callBack;
		if (navigation == null)
		{
			navigation = gameObject.AddComponent<TutorialNavigation>();
		}
		StartCoroutine(run(range, assetName));
	}

	public bool checkFinished()
	{
		return isFinished;
	}

	/// <summary>
	/// The tap on the tutorial.
	/// </summary>
	private void OnClick()
	{
		if (navigation.IsOpen && !navigation.IsActive)
		{
			navigation.IsNextPage = true;
		}
	}

	private IEnumerator run(int range, string assetName)
	{
		yield return StartCoroutine(navigation.open(true));
		for (int page = 1; page <= range; page++)
		{
			if (picture != null)
			{
				picture.mainTexture = Resources.Load("Tutorial/" + assetName + "_" + page) as Texture;
			}
			navigation.IsNextPage = false;
			while (!navigation.IsNextPage)
			{
				yield return null;
			}
		}
		yield return StartCoroutine(navigation.close(true, true));
		isFinished = true;
		if (finishCallBack != null)
		{
			finishCallBack();
		}
	}
}
