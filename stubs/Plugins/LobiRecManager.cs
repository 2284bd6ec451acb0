// Stand-in for the Lobi screen recording SDK manager (not in the repository). Recording is not available:
// it never captures; what is asked (reservation, sharing, icon position) is kept.
using System.Collections.Generic;
using UnityEngine;

public class LobiRecManager : SingletonMonoBehaviour<LobiRecManager>
{
	public bool IsCaptured { get; set; }

	public bool IsCapturing
	{
		get { return false; }
	}

	public bool IsPause { get; private set; }

	public bool IsActive { get; private set; }

	public bool IsReserved { get; private set; }

	/// <summary>
	/// Set by the game after a connection error.
	/// </summary>
	public bool ConnectError { get; set; }

	public Vector3 RecSpritePosition { get; private set; }

	public List<string> SharedTitles = new List<string>();

	public void setLobiRecActive(bool isActive)
	{
		this.IsActive = isActive;
	}

	public void startReservationRecoding()
	{
		this.IsReserved = true;
	}

	public void stopRecoding()
	{
		this.IsReserved = false;
		this.IsPause = false;
	}

	public void pause()
	{
		this.IsPause = true;
	}

	public void setRecSpritePosition(Vector3 position, bool isShow)
	{
		this.RecSpritePosition = position;
	}

	public void share(string title, string description, string tag, string url, int score)
	{
		this.SharedTitles.Add(title);
	}

	/// <summary>
	/// With nothing recorded there is nothing to share: the target gets its "no" message at once.
	/// </summary>
	public void shareReadyPopupOpen(GameObject target, string yesMethod, string noMethod)
	{
		if (target != null)
		{
			target.SendMessage(noMethod, SendMessageOptions.DontRequireReceiver);
		}
	}
}
