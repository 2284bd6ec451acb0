/*
 * Runs the community menu scene. Initialize registers the shared header, footer and background
 * scenes, sets the title sprite and hands communityDataSetter to the PageManager. LoadCoroutine
 * then waits for a multi-connection load, copies the cached community menu entries into
 * communityList, builds the paged list and plays the opening tween. Each row gets a
 * CommunityItemInfo plus callbackButtonFunc, which sends a tap to the matching handler based on
 * the row's destination type. The back button plays the closing tween to the end and only then
 * asks for the home scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コミュニティ用シーンスクリプト.
/// </summary>
public class CommunityScene : Scene {

    /// <summary>タイトル画像名.</summary>
    private const string TITLE_IMG_COMMUNITY = "title_community";
    /// <summary>コミュニティ画面のムーバー名.</summary>
    private const string COM_MOVER_NAME_ALL = "community_all";
    private const string COM_MOVER_NAME_TITLE = "community_title";
    /// <summary>UIコミュニティ画面のAtlasファイル名.</summary>
    private const string UI_COMMUNITY_ATLAS_NAME = "UICommunity";

    #region フィールド定義
    /// <summary> コミュニティサーバとの通信用呼び出しクラス </summary>
    private VoltConnect connector;

    #region enum 定義
    /// <summary>
    /// コミュニティ画面でのフェーズ.
    /// </summary>
    public enum COMMUNITY_PHASE {
        /// <summary>
        /// CP_NONE is -1, so the other phases count from 0. Both currentPhase and nextPhase start
        /// at CP_NONE.
        /// </summary>
        CP_NONE         = -1,       // 非表示状態
        CP_TOP,                     // TOP画面
        CP_COMMUNITY,               // 公式コミュニティ
        CP_PLAY,                    // プレイ動画
        CP_ANOTHER,                 // その他リソース
    }
    
    /// <summary>
    /// 画面遷移の種類.
    /// </summary>
    public enum LOBI_DESTINATION_TYPE {
        /// <summary>遷移先なし.</summary>
        DEST_NONE = 0,
        /// <summary>コミュニティ.</summary>
        DEST_COMMUNITY = 1,
        /// <summary>プレイ動画.</summary>
        DEST_PLAY = 2,
        /// <summary>その他リソース.</summary>
        DEST_ANOTHER = 3
    }
    #endregion

    /// <summary>
    /// バックボタンに割り当てる関数ポインタの型.
    /// </summary>
    public delegate void backButtonFunction();

    /// <summary>コミュニティのフェーズ.</summary>
    private COMMUNITY_PHASE currentPhase = COMMUNITY_PHASE.CP_NONE;

    /// <summary>バックボタンに割り当てる関数.初期化時指定可能.</summary>
    private backButtonFunction bfunc;

    /// <summary>
    /// changeTitleImg uses this during Initialize without a null check, so it must be assigned in
    /// the inspector.
    /// </summary>
    [SerializeField]
    private UISprite titleImg;
    /// <summary>
    /// LoadCoroutine appends cached entries to this list. Its count sets the number of pages, and
    /// communityDataSetter reads it by row position.
    /// </summary>
    [SerializeField]
    private List<CommunityMenuData> communityList;
    [SerializeField]
    private GameObject communityPrefab;
    /// <summary> UISprite リスト コラボ </summary>
    [SerializeField]
    private List<UISprite> spriteList;
    /// <summary> 画像名 </summary>
    [SerializeField]
    private List<string> spriteName;
    [SerializeField]
    private UIAtlas uiAtlas;
    [SerializeField]
    private PageManager pageManager;
    private bool isChangeAnimation = false;

    /// <summary>次の遷移先.</summary>
    private COMMUNITY_PHASE nextPhase = COMMUNITY_PHASE.CP_NONE;
    #endregion

    #region プロパティ定義
    /// <summary>
    /// バックボタンに割り当てる関数ポインタ
    /// </summary>
    public backButtonFunction backFunc {
        set { bfunc = value; }
        get { return bfunc; }
    }
    
    /// <summary>
    /// 現在のフェーズ.
    /// </summary>
    public COMMUNITY_PHASE CurrentPhase {
        get {
            return this.currentPhase;
        }
        set {
            this.currentPhase = value;
        }
    }

    /// <summary>
    /// 遷移先のフェーズ.
    /// </summary>
    public COMMUNITY_PHASE NextPhase {
        get {
            return this.nextPhase;
        }
        set {
            this.nextPhase = value;
        }
    }
    #endregion
    #region publicメソッド定義

    /// <summary>
    /// 初期化処理.
    /// </summary>
    protected sealed override void Initialize() {
        isWaitSubSceneLoad = true;
        clearWindow();
        SceneManager.Instance.SetAdditiveScene("headerandfooter");
        SceneManager.Instance.SetBackGroundScene("homeBG");

        // This is assigned before LoadCoroutine calls pageManager.Initialize, so rows built there
        // are filled through communityDataSetter.
        if (pageManager != null) {
            pageManager.DataSetter = communityDataSetter;
        }

       fButtonEnable = true;
    }

    /// <summary>
    /// トップ画面に戻るボタンを押下された時の処理.
    /// </summary>
    public void onPushBackButton() {
        // This runs as a coroutine so the closing tween can finish before the scene changes.
        StartCoroutine(backSceneChange());
    }

    /// <summary>
    /// TOP画面を表示させる.
    /// </summary>
    public void homeSceneChange() {
        SceneManager.Instance.SetNextSceneAdditive("home", true);
    }

    /// <summary>
    /// リストの要素にボタンをつける.
    /// </summary>
    /// <param name="_attribute">遷移先.</param>
    /// <param name="_url">リンク先URL.</param>
    public void callbackButtonFunc(int _attribute, string _url) {
        // _attribute is the int type stored in CommunityItemInfo. For example, a row with type 1
        // passes its url to the community page handler, type 2 opens the play-video view, and 0 or
        // any unknown value does nothing.
        switch (_attribute) {
        // 公式コミュニティ
        case (int)LOBI_DESTINATION_TYPE.DEST_COMMUNITY:
                lobi_official_community_page(_url);
                break;
        // プレイ動画
        case (int)LOBI_DESTINATION_TYPE.DEST_PLAY:
                lobi_play_video_page();
                break;
        // その他リソース
        case (int)LOBI_DESTINATION_TYPE.DEST_ANOTHER:
                lobi_official_play_video_page();
                break;
        // 指定なしの場合は何もしない
        case (int)LOBI_DESTINATION_TYPE.DEST_NONE:
                break;
        default:
                break;
        }
    }


    /// <summary>
    /// コミュニティデータセッター
    /// </summary>
    /// <param name="obj">The object.</param>
    /// <param name="pos">The position.</param>
    private void communityDataSetter(GameObject obj, int pos) {
        // pos is the row index from PageManager. Objects without a communityListItem component are
        // ignored, and rows at or past communityList.Count are left as they are.
        communityListItem listItem = obj.GetComponent<communityListItem>();
        if (listItem != null) {
            CommunityItemInfo itemInfo = new CommunityItemInfo();
            if (communityList.Count > pos) {
                itemInfo.type = communityList[pos].type;
                itemInfo.sortNo = communityList[pos].sort_no;
                itemInfo.resource = communityList[pos].resource;
                itemInfo.url = communityList[pos].url;
                // The tap callback is set before SetData, so the row can route a press as soon as
                // its data is shown.
                listItem.onPushItemFunc = callbackButtonFunc;
                listItem.SetData(itemInfo);
            }
        }
    }

    /// <summary>
    /// 公式コミュニティ画面.
    /// </summary>
    /// <param name="_url">リンク先URL.</param>
    private void lobi_official_community_page(string _url)
    {
        CommunityBridge.officialCommunityHandler(_url);
    }

    /// <summary>
    /// プレイ動画画面.
    /// </summary>
    private void lobi_play_video_page()
    {
        LobiImpl.Instance.Rec.showPlayMove();
    }

    /// <summary>
    /// その他画像画面.
    /// </summary>
    private void lobi_official_play_video_page()
    {
    }

    /// <summary>ムーブメント再生.</summary>
    public IEnumerator OpenMoveAnimation(COMMUNITY_PHASE _phase) {
        // The open and close methods both ignore _phase and always drive the community_all
        // tweener. They differ only in the play direction.
        string obj_name = string.Empty;
        obj_name = COM_MOVER_NAME_ALL;
        Play(true,obj_name);
        yield return StartCoroutine(waitTween());
    }

    /// <summary>ムーブメント再生.</summary>
    public IEnumerator CloseMoveAnimation(COMMUNITY_PHASE _phase) {
        string obj_name = string.Empty;
        obj_name = COM_MOVER_NAME_ALL;
        Play(false, obj_name);
        yield return StartCoroutine(waitTween());
    }

    public void Play(bool forward = true, string obj_name = "") {
        // An empty name falls back to the whole-screen mover. If no tweener is found, nothing
        // plays.
        if (obj_name == string.Empty) obj_name = COM_MOVER_NAME_ALL;
        var tweener = MultiTweenerController.GetTweener(this.gameObject, obj_name);
        if (tweener != null) tweener.Play(forward);
    }

    public IEnumerator waitTween(string obj_name = "") {
        if (obj_name == string.Empty) obj_name = COM_MOVER_NAME_ALL;
        var tween = MultiTweenerController.GetTweener(this.gameObject, obj_name);
        // This completes when the tweener's own wait finishes, so callers that yield on it move on
        // only after the animation ends.
        yield return StartCoroutine(tween.WaitTween());
    }
    #endregion

    /// <summary>
    /// TOP画面のオブジェクトへ戻る.
    /// </summary>
    public sealed override IEnumerator closeAnimation() {
        // The default mover is played in reverse, and the coroutine waits for it to finish.
        Play(false);
        yield return StartCoroutine(waitTween());
    }

    public void closeShopCancel()
    {

    }

    #region privateメソッド定義

    /// <summary>
    /// Initializeメソッドが呼ばれた後、Openメソッドが実行される前に実行される.
    /// </summary>
    /// <returns>The coroutine.</returns>
    protected override IEnumerator LoadCoroutine() {
		SceneManager.Instance.multiLoad(16777216ul, 0, null, false, true);

		// The cached menu data is read only after the connector of type CONNECT_MULTI is gone.
		yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));

        if (GameDataCache.CommMenuData != null) {
            // Entries are appended in dictionary enumeration order, after whatever communityList
            // already holds.
            foreach (var kvp in GameDataCache.CommMenuData) {
                communityList.Add(kvp.Value);
            }
        }
        // One page row is created per communityList entry, so communityDataSetter receives
        // positions from 0 to Count-1.
        yield return StartCoroutine(pageManager.Initialize(communityList.Count, communityPrefab));

		isWaitSubSceneLoad = true;

		// With no arguments, Play runs the community_all mover forward. This is the opening
		// animation, and it starts after the list is built.
		Play();
		yield return StartCoroutine(waitTween());
    }

    /// <summary>
    /// 後処理.
    /// </summary>
    protected sealed override IEnumerator EndCoroutine() {
        isChangeAnimation = false;
        isWaitSubSceneLoad = true;

        yield return null;
    }

    #region トップ画面遷移関数
    /// <summary>
    /// TOP画面のオブジェクトへ戻る.
    /// </summary>
    private IEnumerator backSceneChange() {
        // The closing tween finishes before the home scene is requested. This avoids switching
        // scenes in the middle of an animation.
        yield return StartCoroutine(CloseMoveAnimation(CurrentPhase));

        SceneManager.Instance.SetNextSceneAdditive("home", true);
    }
    #endregion

    /// <summary>
    /// タイトル画像を設定する.
    /// </summary>
    private void clearWindow() {
        changeTitleImg();
    }

    /// <summary>
    /// タイトル画像を変更する.
    /// </summary>
    private void changeTitleImg() {
        string img_res = TITLE_IMG_COMMUNITY;

        // MakePixelPerfect resizes the sprite to the native size of the new image.
        titleImg.spriteName = img_res;
        titleImg.MakePixelPerfect();
    }

    #endregion

}
