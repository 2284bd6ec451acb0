/*
 * Holds one ranking row's data and the component that draws it. SetData chooses a top-three layout
 * with a rank-numbered background, an arrow-only layout for rank 0 or below, or a normal layout.
 * Each layout except the arrow-only one marks the player's own row and starts the card image load.
 * SetPageData turns item counts into page numbers and toggles the paging controls. Image loads on
 * one row wait for each other through isLoading.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class PointRankingInfo
{
	public int rank_value;
	public uint rank_point;
	public string name;
	public string img_resource;
	public int level;
	public bool mine;

	public PointRankingInfo()
	{
		// With rank 0 left at its default, SetData shows only the arrow.
		rank_value = 0; //順位(ランキングデータの取得起点を0にする為)
		rank_point = 0;
		name = String.Empty; //ユーザ名
		img_resource = String.Empty;
		level = 0;
		mine = false;
	}
}

public class RankingItem : MonoBehaviour {

	const string LABEL_POINT_PREFIX = "累計ポイント：";
	const string LABEL_POINT_SUFFIX = " pt";
	const string LABEL_RANK_SUFFIX = " 位";
	const string RANK_BG_SPRITE_NAME = "ranking_table_0";

	/// <summary>
	/// Derived in SetPageData. They keep their earlier values when a call passes a zero max or
	/// amount.
	/// </summary>
	private int pageNum = 0;
	private int pageMax = 0;
	private int amount = 0;

    [SerializeField]
    private PointRankingInfo item;


    [SerializeField]
    private GameObject Obj_arrow;	//矢印部品オブジェクト
	//UI_page部品用オブジェクト
	[SerializeField]
	private UILabel	pageObj;
	[SerializeField]
	private GameObject regObj;
	[SerializeField]
	private GameObject prevObj;
	[SerializeField]
	private GameObject nextObj;
	[SerializeField]
	private GameObject procObj;

    
    [SerializeField]
    private GameObject Obj_sp;		//ランキングTOP3用詳細オブジェクト
    [SerializeField]
    private UILabel itemName_sp;	//提督名(ユーザ名)
    [SerializeField]
    private UILabel itemLevel_sp;	//レベル
    [SerializeField]
    private UILabel itemPoint_sp;	//累計ポイント
    [SerializeField]
    private UISprite itemRankBg;//タイトルバー
    [SerializeField]
    private CardTexture listImage_sp;	//アイテム画像
    [SerializeField]
    private GameObject mine_effect_sp;	//自分エフェクト演出

    [SerializeField]
    private GameObject Obj_no;			//通常用詳細オブジェクト
    [SerializeField]
    private UILabel itemName_no;		//提督名(ユーザ名)
    [SerializeField]
    private UILabel itemLevel_no;		//レベル
    [SerializeField]
    private UILabel itemPoint_no;		//累計ポイント
    [SerializeField]
    private UILabel itemRank_no;		//順位
    [SerializeField]
    private CardTexture listImage_no;	//アイテム画像
    [SerializeField]
    private GameObject mine_effect_no;	//自分エフェクト演出

	//通信スレッドの混濁を防ぐ為、ロード毎に画像取得スレッドを待つ
	private bool	isLoading = false;

	/// <summary>
	/// isLoading is per instance, so this only makes loads on the same row wait for one another. It
	/// is cleared once the awaited load ends.
	/// </summary>
	private IEnumerator setItemImage(bool isSp = false){
		while( isLoading )
			yield return null;

		isLoading = true;
		if( isSp )
			yield return StartCoroutine (listImage_sp.Load (item.img_resource, CardTexture.CardType.Battle, false));
		else
			yield return StartCoroutine (listImage_no.Load (item.img_resource, CardTexture.CardType.Battle, false));
		isLoading = false;
	}

    //**********Pege_data
    public void SetPageData(int _pageMax=0,int _pageNum=0,int _amount=0)
    {
		this.amount = _amount;
		if( _pageMax>0 && _amount>0 )
		{

			// Item counts become pages, rounding up. For example, 45 items at 20 per page give 2
			// with a remainder of 5, so pageMax is 3. An offset of 20 gives pageNum 1 and the
			// label "2/3", with both previous and next shown.
			pageMax = _pageMax / _amount;
			
			if(_pageMax%_amount != 0)
				pageMax ++;
			
			pageNum = _pageNum / _amount;
		}
		
		// On the first page the previous and reg controls are hidden.
		if(pageNum<=0)
		{
			regObj.SetActive(false);
			prevObj.SetActive(false);
		}
		else
		{
			prevObj.SetActive(true);
			regObj.SetActive(true);
		}
		
		// On the last page, or when there are no pages, next and proc are hidden.
		if(pageNum+1>=pageMax)
		{
			nextObj.SetActive(false);
			procObj.SetActive(false);
		}
		else
		{
			nextObj.SetActive(true);
			procObj.SetActive(true);
		}

		// With no pages the page label is hidden.
		if(pageMax>0)
		{
			pageObj.gameObject.SetActive(true);
			int a = pageNum + 1;
			pageObj.text = a.ToString() + '/' + pageMax.ToString();
		}
		else
		{
			pageObj.gameObject.SetActive(false);
		}
    }



    //付与データセット
    public void SetData(PointRankingInfo item,bool sp_mode=false)
    {
        this.item = item;
        // The top-three layout needs sp_mode and a rank from 1 to 3. Ranks 1 to 3 without sp_mode
        // fall through to the normal layout.
        if (this.item.rank_value <= 3 && this.item.rank_value >= 1 && sp_mode == true)
        {
			Obj_sp.SetActive(true);
			Obj_no.SetActive(false);
			
			Obj_arrow.SetActive(false);
			
		    itemName_sp.text = this.item.name;
			itemLevel_sp.text = this.item.level.ToString();
			itemPoint_sp.text = LABEL_POINT_PREFIX + this.item.rank_point.ToString() + LABEL_POINT_SUFFIX;
			// The background sprite is the prefix followed by the rank. For example, rank 2 gives
			// "ranking_table_02".
			string s = RANK_BG_SPRITE_NAME + this.item.rank_value.ToString();
			itemRankBg.spriteName = s;
			StartCoroutine(setItemImage(true));
			if (this.item.mine == true)
			{
				mine_effect_no.SetActive(false);
				mine_effect_sp.SetActive(true);
			}
			else
			{
				mine_effect_no.SetActive(false);
				mine_effect_sp.SetActive(false);
			}
        }
		else if(this.item.rank_value <= 0)
		{
			//マイナスは仕様上再テスト不要の値(=>INVALID のはず)
			Obj_sp.SetActive(false);
			// Both detail layouts are hidden and only the arrow object stays visible.
			Obj_no.SetActive(false);
			Obj_arrow.SetActive(true);
		}
        else
        {
            Obj_no.SetActive(true);
            Obj_sp.SetActive(false);

            Obj_arrow.SetActive(false);

			itemName_no.text = this.item.name;
			itemLevel_no.text = this.item.level.ToString();
			itemPoint_no.text = LABEL_POINT_PREFIX + this.item.rank_point.ToString() + LABEL_POINT_SUFFIX;
			// Only the normal layout shows the rank number as text, since the top-three layout
			// shows rank through its background sprite.
			itemRank_no.text = this.item.rank_value.ToString() + LABEL_RANK_SUFFIX;
			
			if(this.item.mine == true)
			{
				mine_effect_no.SetActive(true);
				mine_effect_sp.SetActive(false);
			}
			else
			{
				mine_effect_no.SetActive(false);
				mine_effect_sp.SetActive(false);
			}

			// The normal-layout image load starts after the labels and effects are set.
			StartCoroutine(setItemImage(false));
		}
    }
	
}
