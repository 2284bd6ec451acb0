// Stand-in for NGUI's AnimationOrTween (NGUI is not in the repository): the play direction of a tween.
public static class AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}
