using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ADVEngine
{
	/// <summary>
	/// The standing characters of a story. Position 0 is left, 1 centre, 2 right (as
	/// ADVEmotionManager.EMOTION_TARGET); each position is a slot object holding a UITexture.
	/// </summary>
	public class ADVCharacterManager : MonoBehaviour
	{
		public const float POSITION_SPACE = 250f;
		// Where characters come from and go to when they enter or leave the screen.
		private const float OUT_SIDE_X = 800f;
		private const float OUT_SIDE_Y = 900f;
		private const float JUMP_HEIGHT = 60f;
		private const float WALK_HEIGHT = 15f;

		private static readonly Color LIGHT_COLOR = Color.white;
		private static readonly Color GRAY_COLOR = Color.gray;

		private Dictionary<int, UITexture> characters = new Dictionary<int, UITexture>();

		public static float positionX(int position)
		{
			return (position - 1) * POSITION_SPACE;
		}

		/// <summary>
		/// Shows the character resourceName at position on layer (depth), fading in over time.
		/// </summary>
		public void characterDraw(int position, string resourceName, int layer, float time, EventDelegate.Callback callBack)
		{
			UITexture texture = getCharacter(position, true);
			texture.mainTexture = loadTexture(resourceName);
			texture.depth = layer;
			texture.color = LIGHT_COLOR;
			Transform slot = texture.transform.parent;
			slot.localPosition = new Vector3(positionX(position), 0f, 0f);
			StartCoroutine(fade(texture, 0f, 1f, time, callBack));
		}

		public void characterFade(int position, bool isFadeIn, float time, EventDelegate.Callback callBack)
		{
			UITexture texture = getCharacter(position, false);
			if (texture == null)
			{
				if (callBack != null)
				{
					callBack();
				}
				return;
			}
			StartCoroutine(fade(texture, isFadeIn ? 0f : 1f, isFadeIn ? 1f : 0f, time, callBack));
		}

		/// <summary>
		/// Brings position to the front of the line-up: it is lit, the others are grayed.
		/// </summary>
		public void characterLight(int position)
		{
			foreach (KeyValuePair<int, UITexture> pair in characters)
			{
				pair.Value.color = pair.Key == position ? LIGHT_COLOR : GRAY_COLOR;
			}
		}

		public void characterGrayOut(int position)
		{
			UITexture texture = getCharacter(position, false);
			if (texture != null)
			{
				texture.color = GRAY_COLOR;
			}
		}

		/// <summary>
		/// Vertical part of an entrance: 0 parabolic (a jump), 1 walk (steps), 2 from above.
		/// The horizontal part is an emotionalRendition (7, 9).
		/// </summary>
		public bool characterAdmission(int animType, int position, EventDelegate.Callback callBack, float duration)
		{
			UITexture texture = getCharacter(position, false);
			if (texture == null || animType < 0 || animType > 2)
			{
				return false;
			}
			Transform slot = texture.transform.parent;
			StartCoroutine(moveY(slot, animType, animType == 2 ? OUT_SIDE_Y : 0f, 0f, duration, callBack));
			return true;
		}

		/// <summary>
		/// Vertical part of an exit (types as characterAdmission); the character is removed at the end.
		/// </summary>
		public bool characterLeave(int animType, int position, EventDelegate.Callback callBack, float duration)
		{
			UITexture texture = getCharacter(position, false);
			if (texture == null || animType < 0 || animType > 2)
			{
				return false;
			}
			Transform slot = texture.transform.parent;
			StartCoroutine(moveY(slot, animType, 0f, animType == 2 ? OUT_SIDE_Y : 0f, duration, delegate()
			{
				removeCharacter(position);
				if (callBack != null)
				{
					callBack();
				}
			}));
			return true;
		}

		/// <summary>
		/// Moves of a character: 7 in from the left, 8 out to the left, 9 in from the right,
		/// 10 out to the right; any other type is a jump on the spot.
		/// </summary>
		public bool emotionalRendition(int type, int position, EventDelegate.Callback callBack, float duration)
		{
			UITexture texture = getCharacter(position, false);
			if (texture == null)
			{
				return false;
			}
			Transform slot = texture.transform.parent;
			float x = positionX(position);
			switch (type)
			{
			case 7:
				StartCoroutine(moveX(slot, -OUT_SIDE_X, x, duration, callBack));
				break;
			case 8:
				StartCoroutine(moveX(slot, x, -OUT_SIDE_X, duration, callBack));
				break;
			case 9:
				StartCoroutine(moveX(slot, OUT_SIDE_X, x, duration, callBack));
				break;
			case 10:
				StartCoroutine(moveX(slot, x, OUT_SIDE_X, duration, callBack));
				break;
			default:
				StartCoroutine(moveY(slot, 0, 0f, 0f, duration, callBack));
				break;
			}
			return true;
		}

		public void removeAllCharacter()
		{
			foreach (UITexture texture in characters.Values)
			{
				if (texture != null)
				{
					Destroy(texture.transform.parent.gameObject);
				}
			}
			characters.Clear();
		}

		private void removeCharacter(int position)
		{
			UITexture texture = getCharacter(position, false);
			if (texture != null)
			{
				Destroy(texture.transform.parent.gameObject);
			}
			characters.Remove(position);
		}

		private UITexture getCharacter(int position, bool isCreate)
		{
			UITexture texture;
			if (characters.TryGetValue(position, out texture) && texture != null)
			{
				return texture;
			}
			if (!isCreate)
			{
				return null;
			}
			GameObject slot = new GameObject("Position" + position);
			slot.transform.parent = transform;
			slot.transform.localScale = Vector3.one;
			slot.transform.localPosition = new Vector3(positionX(position), 0f, 0f);
			GameObject obj = new GameObject("Character");
			obj.transform.parent = slot.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			texture = obj.AddComponent<UITexture>();
			characters[position] = texture;
			return texture;
		}

		/// <summary>
		/// A character from a bundle has its bare name; a tutorial one its path under Resources.
		/// </summary>
		private Texture loadTexture(string resourceName)
		{
			Object asset = resourceName.StartsWith("Tutorial/")
				? TutorialManager.loadResource(resourceName)
				: AssetBundleManager.Instance.GetMainAsset("Card/full/" + resourceName + "_full.ast", typeof(Texture2D));
			Sprite sprite = asset as Sprite;
			return sprite != null ? sprite.texture : asset as Texture;
		}

		private IEnumerator fade(UITexture texture, float from, float to, float time, EventDelegate.Callback callBack)
		{
			// The callback must not run inside the command's setting, so the first frame waits.
			yield return null;
			for (float t = 0f; t < time; t += Time.deltaTime)
			{
				texture.alpha = from + (to - from) * t / time;
				yield return null;
			}
			texture.alpha = to;
			if (callBack != null)
			{
				callBack();
			}
		}

		private IEnumerator moveX(Transform slot, float from, float to, float time, EventDelegate.Callback callBack)
		{
			// The callback must not run inside the command's setting, so the first frame waits.
			yield return null;
			for (float t = 0f; t < time; t += Time.deltaTime)
			{
				Vector3 p = slot.localPosition;
				slot.localPosition = new Vector3(from + (to - from) * t / time, p.y, p.z);
				yield return null;
			}
			Vector3 end = slot.localPosition;
			slot.localPosition = new Vector3(to, end.y, end.z);
			if (callBack != null)
			{
				callBack();
			}
		}

		/// <summary>
		/// Vertical move from..to with, for type 0, one jump arc and, for type 1, four steps.
		/// </summary>
		private IEnumerator moveY(Transform slot, int type, float from, float to, float time, EventDelegate.Callback callBack)
		{
			// The callback must not run inside the command's setting, so the first frame waits.
			yield return null;
			for (float t = 0f; t < time; t += Time.deltaTime)
			{
				float rate = t / time;
				float y = from + (to - from) * rate;
				if (type == 0)
				{
					y += JUMP_HEIGHT * 4f * rate * (1f - rate);
				}
				else if (type == 1)
				{
					float step = rate * 4f % 1f;
					y += WALK_HEIGHT * 4f * step * (1f - step);
				}
				Vector3 p = slot.localPosition;
				slot.localPosition = new Vector3(p.x, y, p.z);
				yield return null;
			}
			Vector3 end = slot.localPosition;
			slot.localPosition = new Vector3(end.x, to, end.z);
			if (callBack != null)
			{
				callBack();
			}
		}
	}
}
