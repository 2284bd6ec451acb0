/*
 * Item list popup for the profile screen. initialize waits for the item atlas and creates one
 * summary entry under the scroll view for each item with a positive count. It then repositions the
 * grid and resets the scroll. Open and Close play the same tween forward and backward.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class FactoryProfilePopupItemWindow : MonoBehaviour
{
	public GameObject scrollView;
	public GameObject summaryObject;

	public ItemAtlasLoader itemAtlasLoader;
	

	public ItemSummaryManager itemsummaryManager;
	
	public MultiTweenerController tweener;
	
	//テクスチャ類読み込み失敗防止にロードのコルーチンに分けました
	public IEnumerator initialize(Action callBack = null)
	{
		// Polls once per frame until the "ItemAtlas" atlas exists and gives up after five seconds
		// of Time.time. The atlas load is started elsewhere without being awaited.
		float startTime = Time.time;
		do {
			yield return null;
			if (Time.time >= startTime + 5.0f) {
				//ロード失敗したのでやめる
				break;
			}
		} while (itemAtlasLoader.getAtlas("ItemAtlas") == null);
		
		if (GameDataCache.itemList.Count > 0) {
			foreach (ItemInfo itemdata in  GameDataCache.itemList.Values) {
				// Items with a count of 0 or less get no entry and are only logged as warnings.
				if (itemdata.count > 0 ) {
					// アイテム詳細ウィンドウのコンテンツを作る
					GameObject itemSummaryObject = Instantiate(summaryObject, Vector3.zero, Quaternion.identity) as GameObject;
					// Instantiate places the copy at the world origin, so once it is parented, its
					// local position, rotation and scale are reset to sit inside the scroll view.
					itemSummaryObject.transform.parent = this.scrollView.transform;
					itemSummaryObject.transform.localPosition = Vector3.zero;
					itemSummaryObject.transform.localRotation = Quaternion.identity;
					itemSummaryObject.transform.localScale = Vector3.one;
					itemSummaryObject.AddComponent<ItemParameter>().setItemParams(itemdata);
					ItemBase itembase = itemSummaryObject.GetComponent<ItemBase>();
					// The sprite inside the shared atlas is named by the item's master resource.
					itembase.setAtlas(itemAtlasLoader.getAtlas("ItemAtlas"), itemdata.master.resource);
					itembase.setAttribute(ItemAttribute.AttributeType.ITEMNAME, true);
					itembase.setAttribute(ItemAttribute.AttributeType.EXPLANATION, true);
					itembase.setAttribute(ItemAttribute.AttributeType.COUNT, true);
					itembase.setAttribute(ItemAttribute.AttributeType.RESOURCE, true);
					ItemParams itemmasterdata = itemdata.master;
					itembase.setText(itemmasterdata.display_name);
					itembase.setExplanation(itemmasterdata.explanation);
					itembase.setCount(itemdata.count, itemdata.master.countstr);
					itembase.setManageId(itemdata.manageId);
					itemsummaryManager.add(itemSummaryObject);
					MBEDebug.Log("#itemName=" + itemmasterdata.display_name + " / Count=" + itemdata.count + " / ID=" + itemdata.manageId);
				}else{
					MBEDebug.LogWarning("#FactoryProfilePopupItemWindow 68 item Not Found Count=" + itemdata.count + " / ID=" + itemdata.manageId);
				}
			}
			// Runs once after all entries exist, so the grid lays them out together.
			itemsummaryManager.gridReposition();
			itemsummaryManager.scrollReset();
		}
	}

	public void setParameter(string message){}
	public void setNext(int next){}

    public void Open() {
        tweener.Play(true);
    }
    public void Close() {
        tweener.Play(false);
    }

    public IEnumerator TweenerWait() {
        yield return StartCoroutine(tweener.WaitTween());
    }
}
