/*
 * Keeps a local copy of the mails and fills the paged rows from it, and each row calls back here
 * to receive or delete. Each of receive, receive-all, delete and delete-all first clears its
 * static result field and starts its request through SceneManager. It then waits until
 * ConnectorManager has destroyed the connection of that type and reads the field; if the field is
 * still null, the coroutine stops with nothing changed. Successful receives update statuses and
 * GameDataCache and redraw the rows, and deletes remove mails from the list and the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Mail list of the mail screen: a row a mail (MailItem), receive-all and delete-all. DataCacheConnector stores the
/// answers of the mail calls here.
/// </summary>
public class MailList : MonoBehaviour
{
	public static MessageRecieveResult messageRecieveResultData;
	public static MessageRecieveAllResult messageRecieveAllResult;
	public static ConnectResultNotice resultDeleteMessage;
	public static MessageDeleteList messageDeleteList;

	[SerializeField]
	private GameObject itemPrefab;
	[SerializeField]
	private PageManager pageManager;
	// Asks before the delete-all.
	[SerializeField]
	private PopupYesNo deleteAllPopup;

	/// <summary>
	/// Its order matches the row positions; RemoveMessages copies it back to
	/// GameDataCache.MailList.
	/// </summary>
	private List<Message> mailList = new List<Message>();

	public IEnumerator CreateListItems(Message[] messages)
	{
		// Clearing first keeps a second call from doubling the mails; messages must not be null,
		// as AddRange throws on null.
		mailList.Clear();
		mailList.AddRange(messages);
		pageManager.DataSetter = dataSetter;
		yield return StartCoroutine(pageManager.Initialize(mailList.Count, itemPrefab));
	}

	private void dataSetter(GameObject obj, int pos)
	{
		// Rows past the end are hidden: with 5 mails, a row handed pos 5 is deactivated and not
		// filled.
		obj.SetActive(pos < mailList.Count);
		if (obj.activeSelf)
		{
			MailItem item = obj.GetComponent<MailItem>();
			item.SetParentList(this);
			item.UpdateContents(mailList[pos]);
		}
	}

	public void RecieveMessage(MailItem item)
	{
		// Cleared first so an answer left from an earlier receive is not read as this one's.
		messageRecieveResultData = null;
		SceneManager.Instance.SaveRecieveMessage(item.Message.messageId);
		StartCoroutine(RecieveMessageCoroutine(item.Message));
	}

	private IEnumerator RecieveMessageCoroutine(Message message)
	{
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPE.SAVE_RECIEVE_MESSAGE));
		MessageRecieveResult res = messageRecieveResultData;
		if (res == null)
		{
			yield break;
		}
		// A refused receive shows the failure popup and leaves the status and the cache as they
		// were.
		if (!res.result)
		{
			OverlayUIController.OpenPopup(WordDefine.MESSAGE_ITEM_WINDOW_TITLE_FAILED, WordDefine.MESSAGE_ITEM_WINDOW_MESSAGE_FAILED);
			yield break;
		}
		SetReceived(message);
		AddToCache(res.money, res.charge, res.gpoint, res.card, res.addItemlist);
		pageManager.refresh();
	}

	/// <summary>
	/// Receives every present and opens every unread mail in the list.
	/// </summary>
	public void RecieveAll()
	{
		List<string> ids = new List<string>();
		foreach (Message m in mailList)
		{
			// Status 0 and 2 are sent: for statuses 0, 1, 2, 3 on mails a, b, c, d, the request
			// carries "a,c".
			if (m.status == 0 || m.status == 2)
			{
				ids.Add(m.messageId);
			}
		}
		if (ids.Count == 0)
		{
			OverlayUIController.OpenPopup(WordDefine.MESSAGE_NON_MESSAGE_TITLE, WordDefine.MESSAGE_NON_MESSAGE_SUCCESS);
			return;
		}
		messageRecieveAllResult = null;
		SceneManager.Instance.SaveRecieveMessageAll(string.Join(",", ids.ToArray()));
		StartCoroutine(RecieveAllCoroutine());
	}

	private IEnumerator RecieveAllCoroutine()
	{
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPE.SAVE_RECIEVE_MESSAGE_ALL));
		MessageRecieveAllResult res = messageRecieveAllResult;
		if (res == null)
		{
			yield break;
		}
		foreach (Message m in mailList)
		{
			// Only mails named in res.ids are marked; when ids is null none are, yet the rewards
			// below are still added.
			if (res.ids != null && System.Array.IndexOf(res.ids, m.messageId) >= 0)
			{
				SetReceived(m);
			}
		}
		AddToCache(res.money, res.charge, res.gpoint, res.card, res.addItemlist);
		pageManager.refresh();
		if (res.failed != null && res.failed.Length > 0)
		{
			OverlayUIController.OpenPopup(WordDefine.MESSAGE_ITEM_WINDOW_TITLE_FAILED, WordDefine.MESSAGE_ITEM_WINDOW_MESSAGE_FAILED);
		}
	}

	private static void SetReceived(Message message)
	{
		// Status 2 becomes 3; any other status becomes 1, so 0 becomes 1.
		message.status = message.status == 2 ? 3 : 1;
	}

	/// <summary>
	/// Adds what the answer gives to the user status, cards and items, and shows the new gold and stones in the header.
	/// </summary>
	private void AddToCache(int money, int charge, int gpoint, MenuCardParam[] cards, ItemInfo[] items)
	{
		GameDataCache.addGameMoney(money);
		GameDataCache.addStoneNum(charge, false);
		GameDataCache.GUserStatus.gpoint += gpoint;
		if (cards != null)
		{
			foreach (MenuCardParam card in cards)
			{
				GameDataCache.setCardSlotParam(card);
				// A picture-book entry is made only for a card whose manageId is not there yet.
				if (!GameDataCache.isCardDataInPictureBook(card.manageId))
				{
					GameDataCache.setPictureData(card.createPictureBookCard(0));
				}
			}
		}
		if (items != null)
		{
			foreach (ItemInfo item in items)
			{
				// An item already held adds its count, e.g. 3 held plus 2 received gives 5; a new
				// manageId is stored as given.
				if (GameDataCache.itemList.ContainsKey(item.manageId))
				{
					GameDataCache.itemList[item.manageId].count += item.count;
				}
				else
				{
					GameDataCache.setItemData(item);
				}
			}
		}
		// The header is set from the cache totals after all adds, not from the received amounts.
		HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
		hfScene.setMoney(GameDataCache.GUserStatus.gmoney);
		hfScene.setAccountingStoneNum(GameDataCache.getStoneNum());
	}

	public void DeleteMessage(MailItem item)
	{
		resultDeleteMessage = null;
		SceneManager.Instance.SaveDeleteMessage(item.Message.messageId);
		StartCoroutine(DeleteMessageCoroutine(item.Message));
	}

	private IEnumerator DeleteMessageCoroutine(Message message)
	{
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPE.SAVE_DELETE_MESSAGE));
		if (resultDeleteMessage == null)
		{
			yield break;
		}
		// On success only this one mail is removed; a refusal opens a popup and keeps the mail.
		if (resultDeleteMessage.result)
		{
			RemoveMessages(new string[] { message.messageId });
		}
		else
		{
			OverlayUIController.OpenPopup("削除失敗", "削除に失敗しました");
		}
	}

	/// <summary>
	/// Asks first; the server then deletes the mails read and the presents received (not the unread ones).
	/// </summary>
	public void DeleteAll()
	{
		deleteAllPopup.Open(WordDefine.MESSAGE_CONFIRM_WINDOW_TITLE_DELETE, WordDefine.MESSAGE_CONFIRM_WINDOW_MESSAGE_DELETE, gameObject, "SendDeleteAll", null);
	}

	public void SendDeleteAll()
	{
		messageDeleteList = null;
		SceneManager.Instance.SaveDeleteMessageAll();
		StartCoroutine(DeleteAllCoroutine());
	}

	private IEnumerator DeleteAllCoroutine()
	{
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(CONNECT_TYPE.SAVE_DELETE_MESSAGE_ALL));
		if (messageDeleteList == null)
		{
			yield break;
		}
		// An answer with no ids counts as a failed delete: nothing is removed and the failure
		// message is shown.
		bool deleted = messageDeleteList.ids != null && messageDeleteList.ids.Length > 0;
		if (deleted)
		{
			RemoveMessages(messageDeleteList.ids);
		}
		OverlayUIController.OpenPopup(WordDefine.MESSAGE_RESULT_DELETE_TITLE, deleted ? WordDefine.MESSAGE_RESULT_DELETE_MESSAGE_SUCCESS : WordDefine.MESSAGE_RESULT_DELETE_MESSAGE_FAILED);
	}

	private void RemoveMessages(string[] ids)
	{
		mailList.RemoveAll(m => System.Array.IndexOf(ids, m.messageId) >= 0);
		GameDataCache.MailList = mailList.ToArray();
		// The page count is resized to the shorter list before the rows are refilled and laid out.
		pageManager.resize(mailList.Count);
		pageManager.refresh();
		pageManager.reposition();
	}
}
