/*
 * Fills a scrollable notice panel in one of two layouts: TYPE_PAYMENT_INFO shows the
 * payment-services page, and any other type shows the commercial-transactions page. Each page has
 * its own inspector-editable main and sub texts and label positions, so the two can be tuned
 * separately. Once labels and positions change, the scroll view is reset to fit the new content.
 */
using UnityEngine;

public class ShopSaleInfo : MonoBehaviour {

	public const int TYPE_PAYMENT_INFO = 1; // 決済情報
	public const int TYPE_SALE_INFO = 2;	// 特商法

	[SerializeField] private UILabel titleLabel;
	[SerializeField] private UILabel mainInfoLabel;
	[SerializeField] private UILabel subInfoLabel;
	[SerializeField] private UIScrollView sView;

	// 決済画面用
	[SerializeField] private Vector3 payInfoPos = new Vector3(-290f,291f,0);
	[SerializeField] private Vector3 payInfoSubPos = new Vector3(-290f,-340f,0);
	[SerializeField] private string payInfoText = "・フォントはロダンローズB。サイズは24 pt。行間は31.5pt。左寄せ。1行28文字入ります。あああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああ";
	[SerializeField] private string payInfoSubText = "・ご相談窓口所在地：ああああああああああああ連絡先：http//ああああああああああああああ・phpああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああ";

	// サブページ用
	[SerializeField] private Vector3 saleInfoPos = new Vector3(-290f,291f,0);
	[SerializeField] private Vector3 saleInfoSubPos = new Vector3(-290f,-340f,0);
	[SerializeField] private string saleInfoText = "・フォントはロダンローズB。サイズは24 pt。行間は31.5pt。左寄せ。1行28文字入ります。あああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああ";
	[SerializeField] private string saleInfoSubText = "・ご相談窓口所在地：ああああああああああああ連絡先：http//ああああああああああああああ・phpああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああああ";

	private void Awake()
	{
		// Labels stay blank until initialzeShopSaleInfo picks a page.
		titleLabel.text = string.Empty;
		mainInfoLabel.text = string.Empty;
		subInfoLabel.text = string.Empty;

	}

	public void initialzeShopSaleInfo(int type)
	{
		switch (type) {
		case TYPE_PAYMENT_INFO:
			titleLabel.text = "資金決済法に基づく表示";
			mainInfoLabel.text = payInfoText;
			subInfoLabel.text = payInfoSubText;

			mainInfoLabel.gameObject.transform.localPosition = payInfoPos;
			subInfoLabel.gameObject.transform.localPosition = payInfoSubPos;
			break;

		case TYPE_SALE_INFO:
		// Unknown type values fall through to the commercial-transactions page, so the panel is
		// never left blank.
		default:
			titleLabel.text = "特定商取引法に基づく表記";
			mainInfoLabel.text = saleInfoText;
			subInfoLabel.text = saleInfoSubText;

			mainInfoLabel.gameObject.transform.localPosition = saleInfoPos;
			subInfoLabel.gameObject.transform.localPosition = saleInfoSubPos;
			break;
		}
		// Runs after text and positions change, so the scroll bounds match the new content.
		sView.ResetPosition ();
	}
}
