/*
 * Base class for footer buttons. It switches a UISprite between an "_on_icon" and an "_off_icon"
 * sprite from the given atlas, and can swap both names for a situation-specific variant taken from
 * MultiData. On press-down it asks the FooterIconManager to raise the button and show the guard
 * collider. On release over the same object it highlights this icon, preloads models for some
 * target scenes, and starts a scene change according to isAddScene and isSceneClear. setParameter
 * supplies the sprite, atlas and manager reference that the later calls use.
 */
using UnityEngine;
using GallerexGlobal.Data;

public class FooterIcon : MonoBehaviour
{
	protected const string	_ON_ICON	= "_on_icon";	//変更する画像名の後ろに付ける文字
	protected const string	_OFF_ICON	= "_off_icon";	//変更する画像名の後ろに付ける文字
	
	[SerializeField] public string nextSceneName;	//飛ぶシーンの名前
	[SerializeField] public bool isAddScene = false;		//追加シーンかどうか
	[SerializeField] public bool isSceneClear = false;	//シーンを切り替える時、今居るシーンを削除するかどうか

	UISprite sprite;					//画像のスプライトを入れておく
	/// <summary>
	/// This field hides the inherited MonoBehaviour.enabled, so setting it does not disable the
	/// component; only OnPress reads it to decide whether a release counts as a tap.
	/// </summary>
	bool enabled = true;				//押せるかどうか
	bool selected = false;				//フォーカスがあたってるかどうか
	string iconOn;						//フォーカスがあたってるかどうかの画像が何か
	string iconOff;						//フォーカスがあたってないときの画像が何か
	FooterIconManager manager = null;	//フッダーを管理するやつの参照
	bool isLock = false;				//クリックさせるか

	/// <summary>
	/// Holds the last matched situation type, starting at 1, and is reapplied on every setParameter
	/// so a reconfigured icon keeps its variant.
	/// </summary>
	private int situation_type = 1;
	protected FooterIconData.MultiData multiData = null;

	public bool IsLock
	{
		get
		{
			return isLock;
		}
		set
		{
			isLock = value;
		}
	}

    public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public int Depth
	{
		set
		{
			// The sprite is fetched here lazily because FooterIconManager.Awake sets Depth before
			// any setParameter call has cached it.
			if (sprite == null) {
				sprite = this.GetComponent<UISprite> ();
			}
			sprite.depth = value;
		}
	}


	public FooterIconData.MultiData MultiData
	{
		get
		{
			return this.multiData;
		}
		set
		{
			this.multiData = value;
		}
	}


	/// <summary>
	/// 各種パラメーターをセットする
	/// </summary>
	protected void setParameter(
		string iconOn,
		string iconOff,
		UIAtlas atlas,
		FooterIconManager manager)
	{
		this.iconOn = iconOn;
		this.iconOff = iconOff;

		sprite = this.gameObject.GetComponent<UISprite>();
		sprite.atlas = atlas;
		// The current selected state is kept, so reconfiguring a highlighted icon leaves it
		// showing its "on" sprite.
		sprite.spriteName = (selected == true) ? iconOn : iconOff;
		sprite.MakePixelPerfect();
		this.manager = manager;

		// Reapplies the remembered situation so the new base names are replaced by the matching
		// variant, if there is one.
		this.changeSituation(this.situation_type);
	}

	public void changeSituation(int type = 1)
	{
		if (this.multiData == null) {
			return;
		}
		// If nothing matches, the sprite names and situation_type stay unchanged.
		FooterIconData.IconData data = this.MultiData.getSituationMatchIcon (type);
		if (data != null) {
			this.iconOn = data.iconName + FooterIcon._ON_ICON;
			this.iconOff = data.iconName + FooterIcon._OFF_ICON;
			sprite.spriteName = (selected == true) ? iconOn : iconOff;
			sprite.MakePixelPerfect();
			// The stored value is the matched entry's type, which can be the ALWAYS category value
			// rather than the requested type.
			this.situation_type = data.type;
		}
	}


	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	public void on()
	{
		// The highlight and the guard release happen before the early returns, so an icon with no
		// nextSceneName is still highlighted when tapped.
		manager.onSwitch(this.gameObject.name);
		this.manager.guardEnd(this);

        if (string.IsNullOrEmpty(this.nextSceneName)) {
            return ;
        }
        // Scene.fButtonEnable is a shared gate that each branch below clears after starting a
        // transition, so further taps do nothing until it is set true again.
        if(!Scene.fButtonEnable) {
            return;
        }

        //ガチャボタンに行く時のみサーバへのアクセス(ガチャ情報取得)をかける
        if (this.nextSceneName == "GachaShop")    {
            // Preloads the models the target scene needs; the flags are OR-ed into one bitmask and
            // cast to ulong.
            SceneManager.Instance.multiLoad((ulong)(ModelManagerStandard.SelectModels.MODEL_IS_LOTTERY_FREE_COUNT |
                                                    ModelManagerStandard.SelectModels.MODEL_GACHA_ALL));
        }
        //交換ショップのアイコンが押されたときのみ、ショップ情報取得を行う
        else if (this.nextSceneName == "ShopParent") {
            SceneManager.Instance.multiLoad((ulong)(ModelManagerStandard.SelectModels.MODEL_SHOP));
        }
		else if (this.nextSceneName == "PreQuest") {
			SceneManager.Instance.multiLoad((ulong)(ModelManagerStandard.SelectModels.MODEL_QUEST_MAP));
		}

		HeaderAndFooterScene headerFooterScene = SceneManager.Instance.getHeaderFooterScene ();
		if (headerFooterScene != null) {
			// Every navigation through the footer also refreshes the "other" icon's auto mission
			// badge.
			StartCoroutine (headerFooterScene.footer.other.UpdateAutoMissionCount ());
		}


		//追加シーンを呼ぶ時() または 今のシーンを削除する時
        if (isAddScene)
        {
            SceneManager.Instance.SetAdditiveScene(this.nextSceneName);
            Scene.fButtonEnable =  false;
        }
        else if (isSceneClear)
        {
            SceneManager.Instance.SetNextScene(this.nextSceneName);
            Scene.fButtonEnable =  false;
        }
		else
		{
            SceneManager.Instance.SetNextSceneAdditive(this.nextSceneName, true);
            Scene.fButtonEnable =  false;
        }

        // Liveが動画撮影中・配信中であれば
        if (SingletonMonoBehaviour<LobiRecManager>.Instance.IsCaptured)
        {
            GachaShopScene.s_isVideoShare = true;
        }

    }
	/// <summary>
    /// フォーカスがあたってない時の状態にする
    /// </summary>
	public void off()
	{
		this.selected = false;
		if ((sprite) != null)
		{
			sprite.spriteName = iconOff;
		}
	}

	/// <summary>
	/// フォーカスがあたってる時の状態にする
	/// </summary>
	public void flash()
	{
        this.selected = true;
		if ((sprite) != null)
		{
			sprite.spriteName = iconOn;
		}
	}
	//---------------------------------------イベント用関数------
	/// <summary>
    /// 押したとき離したときに呼ばれる
    /// </summary>
	void OnPress(bool isDown)
	{
		// A locked icon ignores both press and release, so it never raises the guard.
		if (UICamera.currentTouch == null || this.IsLock == true)
		{
			return;
		}

		if (isDown) {
			this.manager.guardBegin (this);
			return;
		}


        // A release counts as a tap only if the touch is still over this GameObject and the icon
        // is enabled.
        if (enabled && UICamera.currentTouch.current == this.gameObject)
        {
			SoundManager.Instance.PlaySE("SE_Common2", 0.5f);
			on();
		}
        else
        {
			// A cancelled press plays a different sound and only releases the guard, with no
			// navigation.
			SoundManager.Instance.PlaySE("SE_Common1", 0.5f);
			manager.guardEnd(this);
		}
	}
}
