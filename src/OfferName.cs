/*
 * Shows an offer name as the attribute image string, the short category in angle brackets, and the
 * name. The label is tinted by attribute and the icon is hidden. Awake clears the label until
 * setName is called.
 */
using UnityEngine;

public class OfferName : MonoBehaviour 
{
	[SerializeField]
	private UILabel offer_name;
	[SerializeField]
	private UISprite icon;
	
	// Use this for initialization
	void Awake () 
	{
		this.offer_name.text = string.Empty;
	}
	
	public void setName ( string name, int category, int attribute)
	{
		// The int arguments are cast directly to AppDefine.ChipAttribute and
		// AppDefine.CardCategory before conversion.
		this.offer_name.text = AppDefine.ConvertCardAttributeImageString ((AppDefine.ChipAttribute)attribute) + " <" + AppDefine.ConvertCardCategoryStringShort ((AppDefine.CardCategory)category) + "> " + name;

		this.setTextColor (attribute);

		this.icon.gameObject.SetActive (false);
	}

	private void setTextColor (int attribute)
	{
		// Attributes 0 to 4 each get their own color; any other value falls back to white.
		switch (attribute) {
		case 0: // フレイム
			this.offer_name.color = new Color (0.847058833f, 0, 0.125490203f, 1);
			break;
		case 1: // ウィンド
			this.offer_name.color = new Color(0.19607843160629272f, 0.80392158031463623f, 0.19607843160629272f, 1);
			break;
		case 2: // ライトニング
			this.offer_name.color = new Color(0, 0.74901962280273438f, 1, 1f);
			break;
		case 3: // アクア
			this.offer_name.color = new Color(1, 0.843137264060974f, 0, 1f);
			break;
		case 4: // ダーク
			this.offer_name.color = new Color(0.85490196943283081f, 0.43921568989753723f, 0.8392157f, 1f);
			break;
		default: // その他
			this.offer_name.color = new Color(1, 1, 1, 1f);
			break;
		}
	}
	
}
