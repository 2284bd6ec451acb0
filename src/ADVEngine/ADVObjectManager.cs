using UnityEngine;

namespace ADVEngine
{
	/// <summary>
	/// Holds the objects the commands draw into: background, characters, emotes and the message
	/// window. Parts that the scene does not supply are built under this object.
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
		/// Builds missing parts and clears what an earlier story left. skipEvent runs when the
		/// player presses the skip button.
		/// </summary>
		public void initialize(EventDelegate.Callback skipEvent)
		{
			if (backGround == null)
			{
				backGround = createChild("BackGround");
			}
			if (backGround.GetComponent<UITexture>() == null)
			{
				backGround.AddComponent<UITexture>();
			}
			if (characterManager == null)
			{
				characterManager = createChild("Character").AddComponent<ADVCharacterManager>();
			}
			if (emotionManager == null)
			{
				emotionManager = createChild("Emotion").AddComponent<ADVEmotionManager>();
			}
			if (messageWindow == null)
			{
				messageWindow = createChild("MessageWindow").AddComponent<ADVMessageWindow>();
			}

			backGround.GetComponent<UITexture>().mainTexture = null;
			characterManager.removeAllCharacter();
			emotionManager.StopEmo(ADVEmotionManager.EMOTION_TARGET.LEFT);
			emotionManager.StopEmo(ADVEmotionManager.EMOTION_TARGET.CENTER);
			emotionManager.StopEmo(ADVEmotionManager.EMOTION_TARGET.RIGHT);
			messageWindow.initialize(skipEvent);
		}

		private GameObject createChild(string objectName)
		{
			GameObject obj = new GameObject(objectName);
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			return obj;
		}
	}
}
