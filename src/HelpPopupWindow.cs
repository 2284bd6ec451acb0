/*
 * Empty subclass of IPopupBase; HelpMenuScene calls its inherited Open, Close and WaitTween.
 */
using UnityEngine;

public class HelpPopupWindow : IPopupBase 
{

}
