// Stand-in for NGUI's UIDragObject (NGUI is not in the repository): moves a target by the drags its
// object receives (scaled by `scale`); after release it keeps drifting with the last movement, slowing
// down, until that stops or CancelMovement is called.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public Vector3 scale = new Vector3(1f, 1f, 0f);
	public float momentumAmount = 35f;

	Vector3 mMomentum = Vector3.zero;
	bool mPressed;

	void OnPress(bool pressed)
	{
		if (!enabled) return;
		mPressed = pressed;
		if (pressed) mMomentum = Vector3.zero;
	}

	void OnDrag(Vector2 delta)
	{
		if (!enabled || !mPressed) return;
		Vector3 offset = Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale);
		Move(offset);
		mMomentum = Vector3.Lerp(mMomentum, offset * (momentumAmount * 0.02f), 0.67f);
	}

	void Update()
	{
		if (mPressed || mMomentum.sqrMagnitude < 0.0001f) return;
		Move(mMomentum * Time.deltaTime * 60f);
		mMomentum *= Mathf.Exp(-9f * Time.deltaTime);
	}

	void Move(Vector3 offset)
	{
		Transform t = target != null ? target : transform;
		t.localPosition += offset;
	}

	public void CancelMovement()
	{
		mMomentum = Vector3.zero;
		mPressed = false;
	}
}
