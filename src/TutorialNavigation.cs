using UnityEngine;
using System.Collections;

/// <summary>
/// The navigator's message window of the tutorials. writer() writes a page; the scene sets
/// IsNextPage on the player's tap, which ends the page.
/// </summary>
public class TutorialNavigation : MonoBehaviour
{
	private const float OPEN_TIME = 0.2f;
	// Seconds per character.
	private const float WRITE_SPEED = 0.03f;

	[SerializeField]
	private UILabel messageLabel;

	private bool isActive;
	private bool isOpen;
	private bool isNextPage;
	private bool isStop;
	private Vector3 defaultPosition;
	private bool isDefaultPositionSet;

	public TextDisplayOperation.OperationType DisplayType { get; set; }
	public UISimpleMessageBox.PageFeedType PageFeedType { get; set; }
	public UISimpleMessageBox.CallBackTiming NotifyTiming { get; set; }

	/// <summary>
	/// True while the window opens, closes or moves.
	/// </summary>
	public bool IsActive
	{
		get { return isActive; }
	}

	public bool IsOpen
	{
		get { return isOpen; }
	}

	public bool IsNextPage
	{
		get { return isNextPage; }
		set { isNextPage = value; }
	}

	/// <summary>
	/// While set, a page sequence (writer with pages) holds before its next page.
	/// </summary>
	public bool IsStop
	{
		set { isStop = value; }
	}

	private UILabel label
	{
		get
		{
			if (messageLabel == null)
			{
				GameObject obj = new GameObject("Message");
				obj.transform.parent = transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				messageLabel = obj.AddComponent<UILabel>();
			}
			return messageLabel;
		}
	}

	private void Awake()
	{
		setDefaultPosition();
	}

	private void setDefaultPosition()
	{
		if (!isDefaultPositionSet)
		{
			defaultPosition = transform.localPosition;
			isDefaultPositionSet = true;
		}
	}

	public IEnumerator open(bool isClear)
	{
		isActive = true;
		gameObject.SetActive(true);
		if (isClear)
		{
			label.text = string.Empty;
		}
		yield return StartCoroutine(fade(0f, 1f));
		isOpen = true;
		isActive = false;
	}

	/// <summary>
	/// Fades the window out; it stays active when isActive, and keeps its text unless isClear.
	/// </summary>
	public IEnumerator close(bool isActive = false, bool isClear = true)
	{
		this.isActive = true;
		isOpen = false;
		yield return StartCoroutine(fade(1f, 0f));
		if (isClear)
		{
			label.text = string.Empty;
		}
		this.isActive = false;
		if (!isActive)
		{
			gameObject.SetActive(false);
		}
	}

	public IEnumerator move(Vector3 position, float time)
	{
		setDefaultPosition();
		isActive = true;
		Vector3 from = transform.localPosition;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			float rate = t / time;
			transform.localPosition = new Vector3(from.x + (position.x - from.x) * rate, from.y + (position.y - from.y) * rate, from.z + (position.z - from.z) * rate);
			yield return null;
		}
		transform.localPosition = position;
		isActive = false;
	}

	public IEnumerator moveDefaultPosition(float time)
	{
		setDefaultPosition();
		yield return StartCoroutine(move(defaultPosition, time));
	}

	/// <summary>
	/// Writes one page and returns when it is written; IsNextPage is cleared at its start.
	/// </summary>
	public IEnumerator writer(string text)
	{
		isNextPage = false;
		for (int i = 1; i <= text.Length; i++)
		{
			label.text = text.Substring(0, i);
			yield return new WaitForSeconds(WRITE_SPEED);
		}
		label.text = text;
	}

	/// <summary>
	/// Writes the pages one after another, each ended by a tap; callBack gets each page's index
	/// after its tap. A page waits while IsStop is set.
	/// </summary>
	public IEnumerator writer(string[] texts, System.Action<UISimpleMessageBox.CallBackTiming, int> callBack)
	{
		for (int i = 0; i < texts.Length; i++)
		{
			while (isStop || !isOpen)
			{
				yield return null;
			}
			isNextPage = false;
			for (int n = 1; n <= texts[i].Length; n++)
			{
				label.text = texts[i].Substring(0, n);
				yield return new WaitForSeconds(WRITE_SPEED);
			}
			while (!isNextPage)
			{
				yield return null;
			}
			isNextPage = false;
			if (callBack != null)
			{
				callBack(NotifyTiming, i);
			}
		}
	}

	private IEnumerator fade(float from, float to)
	{
		for (float t = 0f; t < OPEN_TIME; t += Time.deltaTime)
		{
			label.alpha = from + (to - from) * t / OPEN_TIME;
			yield return null;
		}
		label.alpha = to;
	}
}
