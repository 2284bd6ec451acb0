using UnityEngine;

/// <summary>
/// Empty component: all of its handlers do nothing.
/// </summary>
public class TextBossWaveEffect : MonoBehaviour {

	// Use this for initialization
	private void Awake() {
	}

	// Use this for initialization
	private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
	}
}
