// Stand-in for NGUI's SpringPanel (NGUI is not in the repository): while enabled, eases its panel's
// position toward `target` (the clip offset follows the other way), then disables itself and calls onFinished.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		bool done = (after - target).sqrMagnitude < 0.0001f;
		if (done) after = target;
		transform.localPosition = after;
		Vector3 offset = after - before;
		Vector2 co = mPanel.clipOffset;
		mPanel.clipOffset = new Vector2(co.x - offset.x, co.y - offset.y);
		UIScrollView sv = GetComponent<UIScrollView>();
		if (sv != null) sv.UpdateScrollbars();
		if (!done) return;
		enabled = false;
		if (onFinished == null) return;
		current = this;
		onFinished();
		current = null;
	}
}
