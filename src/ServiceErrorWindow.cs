/*
 * Popup shown when terms are declined; its OK button just closes it.
 */
using UnityEngine;
public class ServiceErrorWindow : IPopupBase
{

	public void initialize()
	{

	}
	public void pushOK()
	{
		Close ();
	}
	protected override void OnClosed()
	{
		base.OnClosed ();

	}
}
