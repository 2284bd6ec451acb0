/*
 * Shows how many slots an extension added and the new limit, which setParameter reads from cached
 * user status at call time, so call it after the cache is updated.
 */
using UnityEngine;

public class ExtensionResult : MonoBehaviour {

	[SerializeField] private UILabel addCountLabel;
	[SerializeField] private UILabel resultCountLabel;
	[SerializeField] private PopupSimple pop;

	void Awake()
	{
		// Zeros fill both labels until setParameter runs.
		addCountLabel.text = "所持上限が" + 0 + "枠増えました。";
		resultCountLabel.text = "現在の上限 " + 0 + "枠";
	}

	public void setParameter(int count)
	{
		addCountLabel.text = "所持上限が" + count + "枠増えました。";
		resultCountLabel.text = "現在の上限 " + GameDataCache.GUserStatus.inventoryMaxSlot + "枠";
	}
	public void Open()
	{
		pop.Open (string.Empty, string.Empty, null, null);
	}
	public void Close()
	{
		pop.Close ();
	}
}
