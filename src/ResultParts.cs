/*
 * Base for the result-screen panels: Initialize records a receiver and method name, then passes
 * the result data to the subclass through InitializeCore, and NotifyEnd later sends that method
 * name to the receiver so the owning scene can show its next panel.
 */
using UnityEngine;

public class ResultParts : MonoBehaviour {


	protected AppDefine.SendMsg callbackMsg;
	protected GameObject parentScene;
	protected bool isParentUpdateEnable = false;

	[SerializeField]
	protected GameObject TouchObject;


	public void setTouchObjectEnable(bool flag)
	{
		if(this.TouchObject != null)
		{
			this.TouchObject.SetActive(flag);
		}
	}

	public void setParentUpdateEnable(bool flag)
	{
		this.isParentUpdateEnable = flag;
	}



	// 初期化（ファーストコール用）
	public void Initialize(QuestResultData data, GameObject receiver, string methodName)
	{
		this.callbackMsg = new AppDefine.SendMsg(receiver, methodName);
		this.parentScene = receiver;

		InitializeCore(data);
	}

	// データ初期化用
	protected virtual void InitializeCore(QuestResultData data) { }

	public virtual void NotifyChanged() { }

	public virtual void NotifyEnd ()
	{
		if(this.callbackMsg.obj != null)
		{
			RENTEVANDebug.Log("this.callbackMsg.obj != null");
			this.callbackMsg.obj.SendMessage(this.callbackMsg.methodName);
		}
	}
}
