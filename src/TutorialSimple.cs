using UnityEngine;
using System.Collections;

/// <summary>
/// A short tutorial shown once on a screen (prefab "Tutorial/TutorialSimple"): the pages of
/// TutorialMessage for its type with a picture, each page ended by a tap.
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
	/// type is a TutorialMessage.TutorialType; assetName names the picture under
	/// Resources "Tutorial/". callBack runs when the last page is tapped.
	/// </summary>
	public void tutorialInitialize(int type, string assetName, EventDelegate.Callback callBack)
	{
		isFinished = false;
		finishCallBack = callBack;
		if (navigation == null)
		{
			navigation = gameObject.AddComponent<TutorialNavigation>();
		}
		if (picture != null)
		{
			picture.mainTexture = Resources.Load("Tutorial/" + assetName) as Texture;
		}
		StartCoroutine(run(TutorialMessage.getMessages((TutorialMessage.TutorialType)type)));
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

	private IEnumerator run(string[] messages)
	{
		yield return StartCoroutine(navigation.open(true));
		foreach (string message in messages)
		{
			yield return StartCoroutine(navigation.writer(message));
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
