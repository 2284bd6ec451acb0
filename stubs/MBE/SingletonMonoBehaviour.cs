// Stand-in for the maker's singleton component base SingletonMonoBehaviour<T> (the maker's library is not in
// the repository).
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	/// <summary>
	/// The component found in the scene, or a new object carrying it.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)Object.FindObjectOfType(typeof(T));
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Keeps this component as the instance; a second one destroys itself and returns false.
	/// </summary>
	protected bool CheckInstance()
	{
		if (instance == null)
		{
			instance = this as T;
			return true;
		}
		if (instance == this)
		{
			return true;
		}
		Object.Destroy(this);
		return false;
	}
}
