using UnityEngine;

namespace ADVEngine
{
	/// <summary>
	/// Holds the objects the commands draw into: background, characters, emotes and the message
	/// window.
	/// </summary>
	public class ADVObjectManager : MonoBehaviour
	{
		[SerializeField]
		private GameObject backGround;
		[SerializeField]
		private ADVCharacterManager characterManager;
		[SerializeField]
		private ADVEmotionManager emotionManager;
		[SerializeField]
		private ADVMessageWindow messageWindow;

		private UIAtlas storyAtlas;

		public GameObject bg
		{
			get { return backGround; }
		}

		public ADVCharacterManager CharacterManager
		{
			get { return characterManager; }
		}

		public ADVEmotionManager EmotionManager
		{
			get { return emotionManager; }
		}

		public ADVMessageWindow MessageWindow
		{
			get { return messageWindow; }
		}

		/// <summary>
		/// The story atlas (window and name plate sprites).
		/// </summary>
		public UIAtlas atlas
		{
			set
			{
				storyAtlas = value;
				messageWindow.setAtlas(storyAtlas);
			}
		}

		/// <summary>
		/// Clears what an earlier story left. skipEvent runs when the player presses the skip
		/// button.
		/// </summary>
		public void initialize(EventDelegate.Callback skipEvent)
		{
			backGround.GetComponent<UITexture>().mainTexture = null;
			characterManager.removeAllCharacter();
			emotionManager.StopEmo(ADVEmotionManager.EMOTION_TARGET.LEFT);
			emotionManager.StopEmo(ADVEmotionManager.EMOTION_TARGET.CENTER);
			emotionManager.StopEmo(ADVEmotionManager.EMOTION_TARGET.RIGHT);
			messageWindow.initialize(skipEvent);
		}
	}
}
