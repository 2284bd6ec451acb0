using System.Collections;
using UnityEngine;

namespace ADVEngine
{
	/// <summary>
	/// The story's message window: a frame, the message label, a name plate and a skip button.
	/// A tap (OnClick on the window) completes the text being written, then ends a tap wait.
	/// </summary>
	public class ADVMessageWindow : MonoBehaviour
	{
		// Frame sprites are named WINDOW_SPRITE + index, e.g. "messageWindow00".
		private const string WINDOW_SPRITE = "messageWindow";
		private const float OPEN_TIME = 0.2f;

		[SerializeField]
		private UISprite frame;
		[SerializeField]
		private UILabel messageLabel;
		[SerializeField]
		private GameObject nameWindow;
		[SerializeField]
		private UILabel nameLabel;
		[SerializeField]
		private UIButton skipButton;

		private string message = string.Empty;
		private int writtenLength;
		private bool isWriting;
		private bool isTapWait;
		private bool isOpen;
		private EventDelegate.Callback messageCallBack;
		private EventDelegate.Callback skipCallBack;
		private Coroutine writeCoroutine;

		public void initialize(EventDelegate.Callback skipEvent)
		{
			if (skipCallBack == null)
			{
				skipButton.onClick.Add(new EventDelegate(onSkip));
			}
			skipCallBack = skipEvent;

			if (writeCoroutine != null)
			{
				StopCoroutine(writeCoroutine);
			}
			isWriting = false;
			isTapWait = false;
			messageCallBack = null;
			messageClear();
			characterNameClear();
			skipButton.gameObject.SetActive(false);
			isOpen = false;
			setWindowAlpha(0f);
		}

		public void setAtlas(UIAtlas atlas)
		{
			frame.atlas = atlas;
		}

		public void messageWindowOpen(int index, int size, EventDelegate.Callback callBack)
		{
			frame.spriteName = WINDOW_SPRITE + index.ToString("00");
			if (size > 0)
			{
				frame.height = size;
			}
			StartCoroutine(fadeWindow(true, callBack));
		}

		public void messageWindowClose(EventDelegate.Callback callBack)
		{
			StartCoroutine(fadeWindow(false, callBack));
		}

		/// <summary>
		/// Writes text one character every speed seconds (0 or less writes it at once), after
		/// the current text when isAppend. callBack runs when the text is complete, or with
		/// tapWait when the player taps after that.
		/// </summary>
		public void messageWriter(float speed, bool isAppend, bool tapWait, string text, EventDelegate.Callback callBack, int size)
		{
			if (!isAppend)
			{
				message = string.Empty;
			}
			if (size > 0)
			{
				messageLabel.fontSize = size;
			}
			if (writeCoroutine != null)
			{
				StopCoroutine(writeCoroutine);
			}
			writtenLength = message.Length;
			message += text;
			isTapWait = tapWait;
			messageCallBack = callBack;
			if (!isOpen)
			{
				isOpen = true;
				setWindowAlpha(1f);
			}
			writeCoroutine = StartCoroutine(write(speed));
		}

		private IEnumerator write(float speed)
		{
			isWriting = true;
			// The callback must not run inside the command's setting, so the first frame waits.
			yield return null;
			while (writtenLength < message.Length)
			{
				if (speed > 0f)
				{
					yield return new WaitForSeconds(speed);
				}
				writtenLength = speed > 0f ? writtenLength + 1 : message.Length;
				messageLabel.text = message.Substring(0, writtenLength);
			}
			isWriting = false;
			writeCoroutine = null;
			if (!isTapWait)
			{
				finishMessage();
			}
		}

		/// <summary>
		/// A tap on the window: shows the whole text while writing, else ends the tap wait.
		/// </summary>
		public void pushMessageWindow()
		{
			if (isWriting)
			{
				if (writeCoroutine != null)
				{
					StopCoroutine(writeCoroutine);
					writeCoroutine = null;
				}
				isWriting = false;
				writtenLength = message.Length;
				messageLabel.text = message;
				if (!isTapWait)
				{
					finishMessage();
				}
				return;
			}
			finishMessage();
		}

		private void OnClick()
		{
			pushMessageWindow();
		}

		private void finishMessage()
		{
			isTapWait = false;
			EventDelegate.Callback callBack = messageCallBack;
			messageCallBack = null;
			if (callBack != null)
			{
				callBack();
			}
		}

		public void messageClear()
		{
			message = string.Empty;
			writtenLength = 0;
			messageLabel.text = string.Empty;
		}

		public void setCharacterName(string characterName)
		{
			nameLabel.text = characterName;
			nameWindow.SetActive(true);
		}

		public void characterNameClear()
		{
			nameLabel.text = string.Empty;
			nameWindow.SetActive(false);
		}

		public void onSkipFnc()
		{
			skipButton.gameObject.SetActive(true);
		}

		public void offSkipFnc()
		{
			skipButton.gameObject.SetActive(false);
		}

		private void onSkip()
		{
			skipButton.gameObject.SetActive(false);
			// The skip's push ends the current message without waiting for a tap.
			isTapWait = false;
			if (skipCallBack != null)
			{
				skipCallBack();
			}
		}

		private IEnumerator fadeWindow(bool isOpenWindow, EventDelegate.Callback callBack)
		{
			isOpen = isOpenWindow;
			for (float time = 0f; time < OPEN_TIME; time += Time.deltaTime)
			{
				setWindowAlpha(isOpenWindow ? time / OPEN_TIME : 1f - time / OPEN_TIME);
				yield return null;
			}
			setWindowAlpha(isOpenWindow ? 1f : 0f);
			if (callBack != null)
			{
				callBack();
			}
		}

		private void setWindowAlpha(float alpha)
		{
			frame.alpha = alpha;
			messageLabel.alpha = alpha;
			nameLabel.alpha = alpha;
		}
	}
}
