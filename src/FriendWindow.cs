/*
 * Popup showing the gacha points gained and the new total from a quest result, plus the supporting
 * player's name, leader card, rank and last-login text. setResult must run before createWindow.
 * Player data is read from the local cache under a fixed key; if it is absent or of another type,
 * only the point and login labels are set.
 */
using UnityEngine;

public class FriendWindow : IPopupBase
{
	[SerializeField]
	private UILabel friendTitle;
	[SerializeField]
	private UILabel UserNameText;
	[SerializeField]
	private UILabel LoginText;
	[SerializeField]
	private CardTexture cardTexture;
	[SerializeField]
	private HeaderRank hRank;
	[SerializeField]
	private UILabel getGachaPointText;
	[SerializeField]
	private UILabel resultGachaPointText;
	[SerializeField]
	private GameObject friendPart;
	[SerializeField]
	private GameObject guestPart;

	private QuestResultData questResult;

	private void Start()
	{

	}

	public void setResult(QuestResultData data)
	{
		questResult = data;
	}

	public void createWindow()
	{
		// Embeds addGachaPoint in a fixed message.
		getGachaPointText.text = "開発ptを" + questResult.addGachaPoint + "獲得しました";
		resultGachaPointText.text = questResult.newGachaPoint.ToString();
		LoginText.text = questResult.flogint;
		ActiveUserStatus tmpFreind = null;
		object obj = LocalCache.getInstance.loadDeserializeObject("tmpFriendData", false);
		if (obj != null)
		{
			tmpFreind = obj as ActiveUserStatus;
		}
		if (tmpFreind != null)
		{
			UserNameText.text = tmpFreind.name;
			StartCoroutine(cardTexture.Load(tmpFreind.leader.resource, CardTexture.CardType.Battle, true));
			hRank.setParameter(tmpFreind.level);

			// When newFriend is true, the guest title and guest part are shown; otherwise the
			// friend title and friend part.
			if (questResult.newFriend)
			{
				friendTitle.text = "駆けつけてくれたゲスト";
				friendPart.SetActive(false);
				guestPart.SetActive(true);
			}
			else
			{
				friendTitle.text = "駆けつけてくれたフレンド";
				friendPart.SetActive(true);
				guestPart.SetActive(false);
			}
		}
	}

	private void Update()
	{
	
	}
}
