using UnityEngine;

/// <summary>
/// Holds only the result label reference and has no behaviour of its own.
/// </summary>
public class ResultWindow : MonoBehaviour {

	public UILabel ResultLabel;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
