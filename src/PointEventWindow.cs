using UnityEngine;

/// <summary>
/// 報酬イベントでプレゼントされた時，出現させるウィンドウ
/// </summary>
public class PointEventWindow : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
