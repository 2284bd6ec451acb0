/*
 * Popup that shows a version notice title and a scrollable message, letting the user open the
 * update page or, when allowed, continue without updating. Closing it notifies an optional
 * receiver object by message name.
 */
using UnityEngine;

public class StartTextVersionInfoPopupWindow : IPopupBase {

	public UIScrollView scrollView;
	public GameObject textobj;

    [SerializeField]
    private string recieveMsg   = string.Empty;

    [SerializeField]
    private GameObject recieverObj;

	public UILabel Title;
	public UILabel Message;

    public UISprite nonUpdateButton;

	public StartScene startScene;

	public void initialize (){
		scrollView.ResetPosition();
	}

	/// <summary>
	/// ポップアップの情報を設定
	/// </summary>
    /// <param name="title">ポップアップに表示するタイトル</param>
    /// <param name="message">ポップアップに表示するメッセージ</param>
    /// <param name="update_flg">trueなら更新無しボタンを非表示にする</param>
    public void setParameter(string title, string message, bool update_flg)
    {
        Title.text      = title;

        // With update_flg set, the continue-without-update button is hidden. Otherwise the button
        // stays visible, and the scroll panel's bottom edge is re-anchored 200 units up and its
        // anchors are recomputed.
        if (update_flg)
        {
            nonUpdateButton.gameObject.SetActive(false);
        }
        else
        {
            UIPanel panel = scrollView.GetComponent<UIPanel>();
            panel.bottomAnchor.relative = 0f;
            panel.bottomAnchor.absolute = 200;
            panel.ResetAnchors();
            panel.UpdateAnchors();
        }
        
        StartTextBase startTextBase = textobj.GetComponent<StartTextBase>();
        startTextBase.setAttribute(StartTextAttribute.AttributeType.TEXT, true);
        startTextBase.setText(message);

        /// スクロールビューの位置を調整(本当はsetParameter前に実行したいが、
        /// コンポーネントがactiveでないと取得できないので、ここで実行する)
        scrollView.ResetPosition();
	}

    public void pushClose(){
        Close();
    }

    /**
     *  ポップアップが閉じる直前の処理
     */
    protected override void OnClosed() {
        // メッセージレシーバーが登録されていれば通知
        if (recieverObj != null)
        {
            recieverObj.SendMessage(recieveMsg);
        }
        // The receiver is notified before the base close handling runs.
        base.OnClosed();
    }

	/// <summary>
	/// ボタン処理
	/// ver 更新無しで先に進む
	/// </summary>
	public void pushNonUpdate(){
		// The scene change is requested before the popup closes.
		startScene.changeScene();
		Close();
	}

	/// <summary>
	/// ボタン処理
	/// </summary>
	public void pushUpdate()
    {
        // The popup stays open after the update page is opened.
        Application.OpenURL(GameDataCache.AppInfo.updateURLAndroid);
	}

}
