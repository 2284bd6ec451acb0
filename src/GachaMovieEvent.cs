using UnityEngine;

/// <summary>
/// Receiver of the draw movie's animation events. The pay scenes set the rarity to reveal and read
/// s_EndFlag to know that the movie has ended.
/// </summary>
public class GachaMovieEvent : MonoBehaviour
{
	public static int cardRarity;
	public static GameObject rarityObj;
	public static bool s_EndFlag;

	/// <summary>
	/// Called by the movie's last frame, or by a tap that skips it: shows the rarity text.
	/// </summary>
	public void onEndMovie()
	{
		if (s_EndFlag)
		{
			return;
		}
		s_EndFlag = true;
		if (rarityObj != null)
		{
			rarityObj.SetActive(true);
		}
	}
}
