/*
 * Drives the march animation between waves. Setting marchTrigger, or calling MarchStart, fires the
 * Animator trigger, and while either march state plays, Update slides the camera anchor forward
 * along z. SetCorridorEnd and AddLight parent objects under fixed anchors.
 */
using UnityEngine;

public class  BattleMarchEffect : MonoBehaviour
{
	[SerializeField] Animator	marchAnimation;
	[SerializeField] GameObject	lightPos;
	[SerializeField] GameObject	cameraPos;
	[SerializeField] GameObject	corridorEndPos;
	[SerializeField] float		MOVE_SPEED = 1.0f;
	public bool					marchTrigger;


#region Method
	public bool IsMarching
	{
		get
		{
			if ( marchAnimation != null )
			{
				bool ret = marchAnimation.GetCurrentAnimatorStateInfo(0).IsName("MarchAnimation") ||
						   marchAnimation.GetCurrentAnimatorStateInfo(0).IsName("BossMarchAnimation"); 
				return ret;
			}
			return false;
		}

	}
	
	// 突き当たりのオブジェクトの設置
	public void SetCorridorEnd(GameObject corridorEnd)
	{
		if (corridorEnd != null)
		{
			corridorEnd.transform.parent = corridorEndPos.transform;
		}
	}

	// ライトの認識
	public void AddLight(GameObject goLight)
	{
		if (goLight == null) return;
	
		goLight.transform.parent        = lightPos.transform;
		goLight.transform.localPosition = Vector3.zero;
		goLight.transform.localScale    = Vector3.one;
	}
#endregion
	
#region Unity
	void Awake()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		if (marchTrigger)
		{
		
			marchTrigger = false;
		
			MarchStart();
		}

		// 歩いている間少しずつ前進
		if (IsMarching)
		{
			var v = cameraPos.transform.position;
			v.z += MOVE_SPEED * Time.deltaTime;

			// Wraps z back by 16-unit steps so the anchor loops over a repeating stretch; for
			// example, 16.3 becomes 0.3.
			while (v.z > 16.0f) {
				v.z -= 16.0f;
			}
			
			cameraPos.transform.position = v;
		}
	}
	
	public void MarchStart(bool isLastWave = false)
	{
		if (marchAnimation != null)
		{
			// The last wave uses the boss trigger, and IsMarching checks both resulting states.
			marchAnimation.SetTrigger(isLastWave ? "BossMarching" : "Marching");
		}
	}
#endregion
}
