using UnityEngine;

namespace ADVEngine
{
	/// <summary>
	/// Emotes (emo01, emo02, ... prefabs of the story's graphics bundle) shown above the
	/// characters, one at a time per position.
	/// </summary>
	public class ADVEmotionManager : MonoBehaviour
	{
		public enum EMOTION_TARGET
		{
			LEFT,
			CENTER,
			RIGHT
		}

		private const float EMOTE_HEIGHT = 300f;

		public GameObject[] prefabList;

		private GameObject[] emotes = new GameObject[3];

		/// <summary>
		/// Shows emote index (0 is emo01) at target and plays its state; returns its animator.
		/// </summary>
		public Animator StartEmo(EMOTION_TARGET target, int index)
		{
			StopEmo(target);
			if (prefabList == null || index < 0 || index >= prefabList.Length || prefabList[index] == null)
			{
				MBEDebug.LogError("[ADVEmotionManager] emote not found : " + index);
				return null;
			}
			GameObject emote = (GameObject)Instantiate(prefabList[index]);
			emote.transform.parent = transform;
			emote.transform.localScale = Vector3.one;
			emote.transform.localPosition = new Vector3(ADVCharacterManager.positionX((int)target), EMOTE_HEIGHT, 0f);
			emotes[(int)target] = emote;

			Animator animator = emote.GetComponent<Animator>();
			if (animator != null)
			{
				animator.Play("emo" + (index + 1).ToString("00"));
			}
			return animator;
		}

		public void StopEmo(EMOTION_TARGET target)
		{
			int i = (int)target;
			if (i < 0 || i >= emotes.Length)
			{
				return;
			}
			if (emotes[i] != null)
			{
				Destroy(emotes[i]);
			}
			emotes[i] = null;
		}
	}
}
