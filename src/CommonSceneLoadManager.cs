/*
 * On Awake, loads the scene named by sceneName additively unless an object named commonObjectName
 * already exists, so the common objects are added only once. DestroyCommonObject removes that
 * object.
 */
using UnityEngine;

public class CommonSceneLoadManager : MonoBehaviour
{
	public string sceneName = "Common";
	public string commonObjectName = "_common";


		public void Awake()
	{
		GameObject findObj = findCommonObject();
		if(findObj == null)
		{
			RENTEVANDebug.Log(sceneName + "：Load");
			addCommonObject();
		}
	}

	public GameObject findCommonObject()
	{
		return GameObject.Find(commonObjectName);
	}

	public void addCommonObject()
	{
		Application.LoadLevelAdditive(sceneName);
	}

	public void DestroyCommonObject()
	{
		GameObject obj = findCommonObject();
		if(obj)
		{
			Destroy(obj);
		}
	}
}
