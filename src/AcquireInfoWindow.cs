/*
 * Shows the battle's acquired gold, rank experience, card experience and dropped cards inside a
 * popup. setDropInfo writes the three counters and hides every drop slot and the "none" text. It
 * then shows the none text for an empty drop list, or starts LoadCardTexture, which activates and
 * loads the slots one after another. SetWindowMode switches between the full window with a close
 * button and the compact sub-window, moving the object to a fixed height for each mode. Awake
 * zeroes the labels so stale values never show before the first update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AcquireInfoWindow : MonoBehaviour {
	[SerializeField] private UILabel goldText;
	[SerializeField] private UILabel rankExpText;
	[SerializeField] private UILabel cardExpText;
	[SerializeField] public CardTexture[] dropCardList;

	[SerializeField] public GameObject window;
	[SerializeField] public GameObject subWindow;
	[SerializeField] public GameObject closeButton;

	[SerializeField] public GameObject noneText;

	private bool isSubWindow;

	[SerializeField] private PopupSimple popup;

#region メソッド
	
	public bool IsSubWindow
	{
		get{ return isSubWindow; }
		set{ isSubWindow = value; }
	}

#endregion

#region Unity操作

	private void Awake()
	{
		goldText.text = "0";
		rankExpText.text = "0";
		cardExpText.text = "0";
	}

#endregion

#region メソッド
	public float mainPositionY  = -50.0f;
	public float subpPositionY  = 25.0f;

	public void Open() {
		if (popup != null) {
			popup.Open(string.Empty, string.Empty, null, null);
		}
	}

	public void Close() {
		popup.Close();
	}

	public void SetWindowMode(bool bSub = false)
	{

		if( bSub == false ) {
			window    .gameObject.SetActive(true );
			subWindow .gameObject.SetActive(false );

			var pos    = this.transform.position;
			    pos.y  = mainPositionY;
			this.transform.localPosition = pos;

			closeButton.gameObject.SetActive( true );
		}
		else {
			window    .gameObject.SetActive(false );
			subWindow .gameObject.SetActive(true );

			var pos    = this.transform.position;
			    pos.y  = subpPositionY;
			this.transform.localPosition = pos;
		
			closeButton.gameObject.SetActive( false );
		}
	}

	public void setDropInfo(int _gold, int _rankExp, int _cardExp, List<string> _dropList)
	{
		goldText.text	= _gold		.ToString();
		rankExpText.text= _rankExp	.ToString();
		cardExpText.text= _cardExp	.ToString();

		// Clearing first matters because a drop list shorter than the previous one would otherwise
		// leave old cards visible in the later slots.
		cardDisable();

		if (_dropList.Count > 0)
		{
			StartCoroutine(LoadCardTexture(_dropList));
		}
		else
		{
			noneText.SetActive(true);
		}
	}

	public IEnumerator LoadCardTexture(List<string> _dropList)
	{
		// Each slot waits for the previous load to finish, so cards appear in order, and slot i
		// always receives drop entry i.
		for(var i=0; i<_dropList.Count; i++)
		{
			dropCardList[i].gameObject.SetActive(true);
			yield return StartCoroutine(dropCardList[i].Load(_dropList[i],CardTexture.CardType.Battle, true));
		}
	}

	private void cardDisable()
	{
		noneText.SetActive(false);

		for(var i=0; i<dropCardList.Length; i++)
		{
			dropCardList[i].gameObject.SetActive(false);
		}
	}

#endregion
}
