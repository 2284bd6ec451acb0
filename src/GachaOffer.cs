/*
 * Builds the gacha offer list in a scroll view. It shows a rate banner, then one row for each
 * rarity code with a nonzero rate, from 9 down to 0. A list banner follows, and then each rarity's
 * title with the names of its items. Every element is a clone of an inactive template object,
 * parented to the grid and recorded in offerItemList, and Initialize destroys all of them before
 * each rebuild. The counters index and titleIndex pass by reference from PushGachaRate into
 * PushGachaList, so each clone's vertical position continues from the one before it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaOffer : MonoBehaviour
{
	// ITEM, TITLE移動量
	private const int MOV_ITEM_Y = 40;
	private const int MOV_TITLE_Y = 70;

	/// <summary>
	/// A clone is created at the world origin without a parent, so its pos starts at zero. The
	/// placement formula therefore gives y = 180 - 40*index - 70*titleIndex: the first element sits
	/// at 180, each row moves 40 down, and each title already placed adds a further 70.
	/// </summary>
	private const int DEFAULT_POS_Y = -180;

	// レアリティ確率
	[SerializeField]
	private UISprite nWeightObj;
	[SerializeField]
	private UISprite rWeightObj;
	[SerializeField]
	private UISprite srWeightObj;
	[SerializeField]
	private UISprite ssrWeightObj;
	[SerializeField]
	private UISprite urWeightObj;
	[SerializeField]
	private UISprite nPlusWeightObj;
	[SerializeField]
	private UISprite rPlusWeightObj;
	[SerializeField]
	private UISprite srPlusWeightObj;
	[SerializeField]
	private UISprite ssrPlusWeightObj;
	[SerializeField]
	private UISprite urPlusWeightObj;

	// 確率文字列
	[SerializeField]
	private UISprite rateBanner;
	// 文字列
	[SerializeField]
	private UISprite popListBanner;

	// スクロールビュー
	[SerializeField]
	private UIScrollView sView;
	// グリッド
	[SerializeField]
	private UIGrid offerGrid;
	// レアTITLE
	[SerializeField]
	private GameObject RareTitleObject;
	// カード名
	[SerializeField]
	private GameObject NameObject;

	// 配置済みGameObject管理コンテナ
	private List<GameObject> offerItemList = new List<GameObject>();

	/// <summary>
	/// The ten rarity sprites and both banners act only as templates and are never shown
	/// themselves. That is why their labels are reset to 0% and they are hidden before any list is
	/// built.
	/// </summary>
	void Awake()
	{
		InitRatityTextAll();
		InitRarityUnActiveAll();
		rateBanner.gameObject.SetActive(false);
		popListBanner.gameObject.SetActive(false);
	}

	/// <summary>
	/// The templates are reset, so a rarity missing from the new info shows 0% instead of the
	/// previous shop's value. CalcRarityRate must run before PushGachaRate, because AddRateObj
	/// clones a template together with the label text already written on it.
	/// </summary>
	public void Initialize(GachaShopInfo info)
	{
		foreach(GameObject item in offerItemList)
		{
			Destroy(item);
		}
		offerItemList.Clear();

		InitRatityTextAll();
		InitRarityUnActiveAll();
		rateBanner.gameObject.SetActive(false);
		popListBanner.gameObject.SetActive(false);

		CalcRarityRate(info);

		int listCount = 0;
		int titleCount = 0;

		// Both counters start at 0. The list section continues from where the rate section leaves
		// them.
		PushGachaRate(info, ref listCount, ref titleCount);
		PushGachaList(info, ref listCount, ref titleCount);

		sView.ResetPosition();
	}

	// レアリティ排出率初期化
	private void InitRatityTextAll()
	{
		nWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text		= "0%";
		rWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text		= "0%";
		srWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= "0%";
		ssrWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= "0%";
		urWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= "0%";

		nPlusWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text		= "0%";
		rPlusWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text		= "0%";
		srPlusWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= "0%";
		ssrPlusWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= "0%";
		urPlusWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= "0%";
	}

	// 非表示化
	private void InitRarityUnActiveAll()
	{
		nWeightObj.gameObject.SetActive(false);
		rWeightObj.gameObject.SetActive(false);
		srWeightObj.gameObject.SetActive(false);
		ssrWeightObj.gameObject.SetActive(false);
		urWeightObj.gameObject.SetActive(false);
		nPlusWeightObj.gameObject.SetActive(false);
		rPlusWeightObj.gameObject.SetActive(false);
		srPlusWeightObj.gameObject.SetActive(false);
		ssrPlusWeightObj.gameObject.SetActive(false);
		urPlusWeightObj.gameObject.SetActive(false);
	}

	// レアリティ排出率表示計算処理
	private void CalcRarityRate(GachaShopInfo info)
	{
		// Each weight is put before a % sign exactly as stored, so a weight of 3 shows as 3%.
		// Codes outside 0 to 9 reach the default case and are ignored, and a later entry with the
		// same code overwrites an earlier one.
		foreach(RareWeightData rare_info in info.rare_weight_list)
		{
			switch (rare_info.rare)
			{
				// N
			case 0:
				nWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text		= rare_info.weight + "%";
				break;
				// N+
			case 1:
				nPlusWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text		= rare_info.weight + "%";
				break;
				// R
			case 2:
				rWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text		= rare_info.weight + "%";
				break;
				// R+
			case 3:
				rPlusWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text		= rare_info.weight + "%";
				break;
				// SR
			case 4:
				srWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= rare_info.weight + "%";
				break;
				// SR+
			case 5:
				srPlusWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= rare_info.weight + "%";
				break;
				// SSR
			case 6:
				ssrWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= rare_info.weight + "%";
				break;
				// SSR+
			case 7:
				ssrPlusWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= rare_info.weight + "%";
				break;
				// UR
			case 8:
				urWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= rare_info.weight + "%";
				break;
				// UR+
			case 9:
				urPlusWeightObj.GetComponent<RearityObjAccessor>().GetUILabel().text	= rare_info.weight + "%";
				break;
			default:
				break;
			}
		}
	}

	// ガチャ排出率生成処理
	private void PushGachaRate(GachaShopInfo info, ref int index, ref int titleIndex)
	{
		// Instantiate copies the template's inactive state, so the clone has to be activated
		// explicitly while the template stays hidden.
		rateBanner.gameObject.SetActive(false);

		GameObject rateBannerObj = UnityEngine.Object.Instantiate(rateBanner.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
		rateBannerObj.SetActive(true);

		// Sizeを取得
		Vector3 size = rateBannerObj.transform.lossyScale;
		Vector3 pos = rateBannerObj.transform.localPosition;

		// Assigning the parent keeps world scale, which would change the local scale under a
		// scaled grid. Writing back the scale read from the unparented clone restores it.
		rateBannerObj.transform.parent = offerGrid.gameObject.transform;
		rateBannerObj.transform.localScale = size;

		// 配置位置計算
		int moveY = index * MOV_ITEM_Y + titleIndex * MOV_TITLE_Y + DEFAULT_POS_Y;

		pos.x = 0;
		pos.y -= moveY;
		rateBannerObj.transform.localPosition = pos;

		offerItemList.Add(rateBannerObj);

		// The rate banner counts as a title, so the rate rows after it sit 70 lower. With three
		// rows, the banner is at y 180 and the rows are at 110, 70 and 30.
		titleIndex++;

		// 逆順で設定
		for(int j=9; j>=0; j--)
		{
			// 優先度チェック
			foreach(RareWeightData weightData in info.rare_weight_list)
			{
				// For each code j, only the first entry whose r equals j is used. A zero rate ends
				// the search with no row; otherwise one row is added and the break after the
				// switch skips later entries with the same code. A code with no entry gets no row.
				if(j != weightData.r)
				{
					continue;
				}

				// 0の場合、項目を生成しない
				if(IsRateZero(weightData.w))
				{
					break;
				}

				switch (weightData.r)
				{
					// N
					case 0:
						AddRateObj(nWeightObj, ref index, titleIndex);
						break;

					case 1:
						AddRateObj(nPlusWeightObj, ref index, titleIndex);
						break;
					// R
					case 2:
						AddRateObj(rWeightObj, ref index, titleIndex);
						break;

					case 3:
						AddRateObj(rPlusWeightObj, ref index, titleIndex);
						break;
					// SR
					case 4:
						AddRateObj(srWeightObj, ref index, titleIndex);
						break;
					
					case 5:
						AddRateObj(srPlusWeightObj, ref index, titleIndex);
						break;

					// SSR
					case 6:
						AddRateObj(ssrWeightObj, ref index, titleIndex);
						break;
					
					case 7:
						AddRateObj(ssrPlusWeightObj, ref index, titleIndex);
						break;

					// UR
					case 8:
						AddRateObj(urWeightObj, ref index, titleIndex);
						break;
					case 9:
						AddRateObj(urPlusWeightObj, ref index, titleIndex);
						break;
					default:
						break;
				}

				break;
			}
		}

		// Leaves one empty 40-unit step after the last rate row. In the three-row example index
		// becomes 4, and the list banner lands at y -50.
		index++;
	}

	// ガチャ排出リスト生成処理
	private void PushGachaList(GachaShopInfo info, ref int index, ref int titleIndex)
	{
		const int RARITY_ARRAY_NUM = 10;
		// Descending codes make titles and names run from the highest rarity down, the same order
		// as the rate section.
		int[] rarityArray = new int[RARITY_ARRAY_NUM]{9, 8, 7, 6, 5, 4, 3, 2, 1, 0};

		// Reset for each rarity, so a title is created once, and only if at least one item has
		// that rarity.
		bool isTitle = false;

		popListBanner.gameObject.SetActive(false);

		GameObject popListBannerObj = UnityEngine.Object.Instantiate(popListBanner.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
		popListBannerObj.SetActive(true);

		// Sizeを取得
		Vector3 size = popListBannerObj.transform.lossyScale;
		Vector3 pos = popListBannerObj.transform.localPosition;
		
		popListBannerObj.transform.parent = offerGrid.gameObject.transform;
		popListBannerObj.transform.localScale = size;
		
		// 配置位置計算
		int moveY = index * MOV_ITEM_Y + titleIndex * MOV_TITLE_Y + DEFAULT_POS_Y;
		
		pos.x = 0;
		pos.y -= moveY;
		popListBannerObj.transform.localPosition = pos;
		
		offerItemList.Add(popListBannerObj);
		
		index++;

		// Every rarity rescans the whole lot_item_list, so items keep their list order within a
		// rarity. An item whose rare is outside 0 to 9 is never shown.
		foreach(int rarity in rarityArray)
		{
			isTitle = false;

			foreach(LotItemData item in info.lot_item_list)
			{
				// レアリティチェック
				if(item.rare == rarity)
				{
					if(!isTitle)
					{
						// The title uses the current index and titleIndex before the increment,
						// and its names then sit 70 lower. Continuing the example with index 5 and
						// titleIndex 1, the title is at y -90, its first name at -160 and the next
						// at -200.
						GameObject rarityTitle = UnityEngine.Object.Instantiate(
							RareTitleObject, 
							Vector3.zero, 
							Quaternion.identity) as GameObject;
						rarityTitle.SetActive(true);
						
						// Sizeを取得
						Vector3 titleSize = rarityTitle.transform.lossyScale;
						Vector3 titlePos = rarityTitle.transform.localPosition;
						
						rarityTitle.transform.parent = offerGrid.gameObject.transform;
						rarityTitle.transform.localScale = titleSize;
						
						// 配置位置計算
						int titleMoveY = index * MOV_ITEM_Y + titleIndex * MOV_TITLE_Y + DEFAULT_POS_Y;
						
						titlePos.x = 0;
						titlePos.y -= titleMoveY;
						rarityTitle.transform.localPosition = titlePos;
						
						OfferRareTitle comp = rarityTitle.GetComponent<OfferRareTitle>();
						string titleStr = AppDefine.getRarityString((AppDefine.Rarity)rarity);
						comp.setTitle(titleStr);
						
						offerItemList.Add(rarityTitle);
						
						isTitle = true;

						titleIndex++;
					}

					GameObject tmpObject = UnityEngine.Object.Instantiate(
						NameObject, 
						Vector3.zero, 
						Quaternion.identity) as GameObject;
					tmpObject.SetActive(true);

					// Sizeを取得
					Vector3 nameSize = tmpObject.transform.lossyScale;
					Vector3 namePos = tmpObject.transform.localPosition;
					
					tmpObject.transform.parent = offerGrid.gameObject.transform;
					tmpObject.transform.localScale = nameSize;
					
					// 配置位置計算
					int nameMoveY = index * MOV_ITEM_Y + titleIndex * MOV_TITLE_Y + DEFAULT_POS_Y;
					
					namePos.x = 0;
					namePos.y -= nameMoveY;
					tmpObject.transform.localPosition = namePos;

					OfferName nameComp = tmpObject.GetComponent<OfferName>();
					nameComp.setName(item.name, item.category, item.attribute);

					offerItemList.Add(tmpObject);
				

					index++;
				}
			}
		}
	}

	// 各レアリティ確立を表示する処理
	private void AddRateObj(UISprite originSprite, ref int index, int titleIndex)
	{
		// Places the clone at the current index and then advances index. titleIndex is passed by
		// value because rate rows never change it.
		originSprite.gameObject.SetActive(false);

		GameObject rarityObj = UnityEngine.Object.Instantiate(originSprite.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
		rarityObj.SetActive(true);

		// Sizeを取得
		Vector3 size = rarityObj.transform.lossyScale;
		Vector3 pos = rarityObj.transform.localPosition;

		rarityObj.transform.parent = offerGrid.gameObject.transform;
		rarityObj.transform.localScale = size;

		// 配置位置計算
		int moveY = index * MOV_ITEM_Y + titleIndex * MOV_TITLE_Y + DEFAULT_POS_Y;

		pos.x = 0;
		pos.y -= moveY;
		rarityObj.transform.localPosition = pos;

		offerItemList.Add(rarityObj);

		index++;
	}

	// 確率が0(%)か判定
	private bool IsRateZero(string rateStr)
	{
		// Fractional strings such as "0.5" are accepted. Values like "00" also count as
		// zero.
		double rate = double.Parse(rateStr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
		// double.Parse throws on a null or non-numeric string, which stops PushGachaRate partway
		// through the rows. Any value equal to zero, such as 0.0 or -0, returns true.
		if(rate == 0)	return true;

		return false;
	}



}
