using System.Collections;
using UnityEngine;

/// <summary>
/// Recording icon of the gacha screen: shares the recorded play under ShareTitle. A locked icon
/// (during the tutorial) shares nothing.
/// </summary>
public class RecIcon : MonoBehaviour
{
	public bool Lock { get; set; }

	public string ShareTitle { get; set; }

	public IEnumerator share()
	{
		if (this.Lock)
		{
			yield break;
		}
		SingletonMonoBehaviour<LobiRecManager>.Instance.share(this.ShareTitle ?? string.Empty, string.Empty, string.Empty, string.Empty, 0);
		yield break;
	}
}
