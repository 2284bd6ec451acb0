// Stand-in for NGUI's UISlider (NGUI is not in the repository): a progress bar the player may drag.
public class UISlider : UIProgressBar
{
}
