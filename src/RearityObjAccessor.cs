using UnityEngine;

public class RearityObjAccessor : MonoBehaviour 
{
	public UISprite sprite;
	public UILabel label;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Returns the public field as it was assigned.
	/// </summary>
	public UISprite GetUISprite()
	{
		return this.sprite;
	}
	
	public UILabel GetUILabel()
	{
		return this.label;
	}
}
