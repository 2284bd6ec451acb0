/*
 * Slides a scene's title frame and return button together. InAnim moves both to their on-screen
 * spots, and OutAnim moves them to positions further out. Both use the same 0.4 second easeOutCirc
 * tween in local coordinates.
 */
using UnityEngine;

public class CommonSceneTitle : MonoBehaviour {
	[SerializeField] private UISprite frame;
	[SerializeField] private ReturnButtonBehavior returnButton;
	public void InAnim() {
		iTween.Stop(gameObject);
		// Frame moves to local x -110. OutAnim sends it to x -550.
		iTween.MoveTo(
			frame.gameObject,
			iTween.Hash(
			"x", -110,
			"y", 300,
			"islocal", true,
			"time", 0.4f,
			"easetype", iTween.EaseType.easeOutCirc)
			);
		// The return button keeps y 291 in both directions. Only x changes, from 160 in to 415
		// out.
		iTween.MoveTo(
			returnButton.gameObject,
			iTween.Hash(
			"x", 160,
			"y", 291,
			"islocal", true,
			"time", 0.4f,
			"easetype", iTween.EaseType.easeOutCirc)
			);
	}
	
	public void OutAnim() {
		iTween.Stop(gameObject);
		iTween.MoveTo(
			frame.gameObject,
			iTween.Hash(
			"x", -550,
			"y", 300,
			"islocal", true,
			"time", 0.4f,
			"easetype", iTween.EaseType.easeOutCirc)
			);
		iTween.MoveTo(
			returnButton.gameObject,
			iTween.Hash(
			"x", 415,
			"y", 291,
			"islocal", true,
			"time", 0.4f,
			"easetype", iTween.EaseType.easeOutCirc)
			);
	}
	
	void Start () {
	
	}
}
