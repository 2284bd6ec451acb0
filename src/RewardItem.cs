/*
 * Renders one point-reward row. It builds a title from the point value, a name line from the first
 * reward, a cleared or pending status text and colour, and an optional background sprite chosen by
 * status. SetData fills the labels at once and then starts setItemImage, which loads the reward
 * image through the LoginBonusItem. isLoading serialises those loads, so a second SetData made
 * while one is running waits for it before starting its own.
 */
using System.Collections;

using UnityEngine;

/**
 * @file
 * @brief ポイントリワードのリスト表示アイテム
 */

/** 
 * @brief ポイントリワードのリスト表示アイテム
 */
public class RewardItem : MonoBehaviour
{
	private const string LIST_IMAGE_DEFAULT_NAME = "ninmu_table02";	/**< 任務リスト共通画像の通常名 */
	private const string LIST_IMAGE_CLEAR_NAME ="ninmu_table01";	    /**< 任務リスト共通画像のクリア済みバージョン名 */
    private const string ITEM_TITLE_WORD = "ポイント報酬";	/**< ポイントリワードの一つ一つの単位が変わった場合はここを修正すればサーバーコードの修正不要 */

    private UIAtlas itemAtlas;   /**< 画像読込対象のアトラス */
    [SerializeField]
    private PointRewardInfo item;    /**< リワード項目のデータ */
    [SerializeField]
    private UILabel title;           /**< リワード項目見出し */
    [SerializeField]
    private UILabel itemName;        /**< リワード項目名単体表記 */
    [SerializeField]
    private GameObject clearImage;   /**< 達成済みアイテムの場合に表示するマーク */
    [SerializeField]
    private UILabel progressText;    /**< クリア状態文字 */
    [SerializeField]
    private LoginBonusItem itemImage;    /**< ログインボーナスのアイテムと兼用 */
    [SerializeField]
    private UISprite listImage;            // リスト表示背景画像

    private static Color clearedColor = new Color( 1, 0.32156864f, 0.654902f );
    private static Color progressingColor = new Color( 1, 1, 0 );

    /// <summary>
    /// Set while itemImage.setData runs; setItemImage polls it once per frame until it is cleared.
    /// </summary>
    bool isLoading;

    /**
     * @brief アイテムを画像を読み込みセットするコルーチン
     * @details 連続処理であり1つあたり1~2秒程度掛かるのですぐに読めるわけではないです。
     * @param rewards LoginBonusItemの画像読込用参照。
     * @param itemAtlas 報酬アイテム画像材料アトラスクラス参照情報
     */
    IEnumerator setItemImage( RewardDescription[] rewards, UIAtlas itemAtlas )
    {
        // ロック解除されるまで処理待ち
        while( isLoading ){
            yield return null;
        }

        // 画像の取得
        isLoading = true;

        // ログインボーナスのアイテム流用して表示
        yield return StartCoroutine( itemImage.setData( rewards, itemAtlas ) );

        // ロック解除
        isLoading = false;
    }


    /**
     * @brief リワードアイテム情報のデータ形式に合わせて情報を更新する
     * @param item リワードアイテムデータ
     * @param itemAtlas 報酬アイテム画像材料アトラスクラス参照情報
     */
    public void SetData( PointRewardInfo item, UIAtlas itemAtlas)
    {
        // Reads rewardList[0] for the name, so the list must hold at least one entry.
        this.itemAtlas =  itemAtlas;
        this.item = item;
        title.text = item.point_value + ITEM_TITLE_WORD;

        // サーバーからの情報を元にユーザに報酬として表示する情報を設定する。
        if( item.rewardList[ 0 ].category.Equals( "card" ) ){
            // カードの場合は+表記なしで名称のみ
            // 家電少女名・報酬名
            itemName.text = item.rewardList[ 0 ].name;
        }else{
            // For non-card rewards, resource item01 shows only count and unit, and any other
            // resource shows name, ×, count and unit.
            if( item.rewardList[ 0 ].resource.Equals( "item01" ) ){
                // スターは+表記なしで報酬数
                itemName.text = item.rewardList[ 0 ].count + item.rewardList[ 0 ].item_unit;
            }else{
                // その他はすべて+表記記載
                // 家電少女名・報酬名+報酬数+単位(体)
                itemName.text = item.rewardList[ 0 ].name + "×" + item.rewardList[ 0 ].count + item.rewardList[ 0 ].item_unit;
            }
        }

        // ステータスがクリアされている場合はクリア済みの表記をしてUI特性を行う
        if( item.status == PointRewardInfo.STATUS.CLEARED ){
            // Both branches set the mark, the text and the colour, so each call fully replaces the
            // previous status display.
            clearImage.SetActive( true );

            progressText.text = "達成済み";
            progressText.color = clearedColor;
        }else{
            clearImage.SetActive( false );

            progressText.text = "未達成";
            progressText.color = progressingColor;
        }

        // リスト共通画像がセットされている場合、クリア済みの場合ステータスなしを切り替えてセットする
        if( listImage != null ){
            if( item.status == PointRewardInfo.STATUS.CLEARED ){
                listImage.spriteName = LIST_IMAGE_CLEAR_NAME;
            }else{
                listImage.spriteName = LIST_IMAGE_DEFAULT_NAME;
            }
        }

        // 受け取る情報をセットする(最後に画像の読み込みを行い、ユーザの見栄えを演出する)
        StartCoroutine( setItemImage( item.rewardList, itemAtlas ) );
    }
}
