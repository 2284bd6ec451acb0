/*
 * Runs the gacha shop screen. It loads shop data, builds a vertical list of purchase panels, and
 * sends panel callbacks to the confirmation, shortage, info and offer views. It posts the draw
 * request to the server and steps through result animations before going back to the list. A phase
 * change is requested by writing nextGachaPhase through changeGachaPhase and applied by MovePlay,
 * which starts onChangeGachaPhase whenever the two phase fields differ. NotifyChanged reapplies
 * the phase when the scene comes back from a cached scene. Button handlers and coroutines share
 * several flags (isGachaOffer, isGachaInfo, isGachaNew, isGachaAnimationFinished,
 * isSkipResultAnimation, __isReset), so the order in which each one sets or clears them matters.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using ADVEngine;
using UnityEngine;

/// <summary>
/// Overrides the Scene hooks Initialize, LoadCoroutine, EndCoroutine, ResetCoroutine, MovePlay and
/// NotifyChanged. Everything else is reached through UI buttons or through callbacks handed to the
/// panel components.
/// </summary>
public class GachaShopScene : Scene
{
    /// <summary>
    /// These constant heights equal the defaults of the serialized height fields further down. The
    /// tutorial layout reads the serialized fields, and the normal layout reads each panel's own
    /// Height.
    /// </summary>
    private const float NORMAL_GACHA_UI_HEIGHT = 630f;

    private const float EVENT_GACHA_UI_HEIGHT = 630f;

    public const float NORMAL_RARE_GACHA_UI_HEIGHT = 440f;

    public const float NORMAL_BEGINNER_GACHA_UI_HEIGHT = 440f;
    //チュートリアル用
    public TutorialNavigation tnav;
    public GameObject TutorialObject;
    public GameObject ArrowObject;
    
    public GameObject tutorialGachaButtonObject;

    /// <summary>
    /// One shared one-element array, passed to setNavigateMessage to blank the navigation text for
    /// the hot, offer and result titles.
    /// </summary>
    private readonly string[] emptyMessage = new string[1] { string.Empty };

    /// <summary>
    /// setTitle is called with the raw values 1 to 4, which match these title constants.
    /// </summary>
    private const int TITLE_TYPE_LIST = 1;

    private const int TITLE_TYPE_HOT = 2;

    private const int TITLE_TYPE_OFFER = 3;

    private const int TITLE_TYPE_RESULT = 4;

    /// <summary>
    /// The phase currently applied. Only onChangeGachaPhase assigns it, copying nextGachaPhase.
    /// </summary>
    private GachaShopScene.GACHA_PHASE gachaPhase = GachaShopScene.GACHA_PHASE.GACHA_SHOP_LIST;

    /// <summary>
    /// The phase requested through changeGachaPhase. MovePlay applies it on the next frame in which
    /// it differs from gachaPhase.
    /// </summary>
    private GachaShopScene.GACHA_PHASE nextGachaPhase = GachaShopScene.GACHA_PHASE.GACHA_SHOP_LIST;
    
    
    /// <summary>
    /// Set while the shortage, info or offer view is open, and cleared when that view closes. When
    /// it is null, pushBackButton leaves for the home scene.
    /// </summary>
    private GachaShopScene.backButtonFunction backFunc;

    [SerializeField]
    private GachaPay gachaPay;

    [SerializeField]
    private GachaPoint gachaPoint;

    [SerializeField]
    private GachaBeginner gachaBeginner;

    [SerializeField]
    private GachaOffer gachaOffer;

    [SerializeField]
    private GachaInfo gachaInfo;

    [SerializeField]
    private GachaResult gachaResult;

    [SerializeField]
    private GachaEventTicket gachaEventTicket;

    [SerializeField]
    private CharacterOverPopup coPopup;

    [SerializeField]
    private PopupSimple hotInfoConfirm;

    [SerializeField]
    private ColliderPanelController collider;

    [SerializeField]
    private GameObject gachaViewRoot;

    [SerializeField]
    private GameObject gachaUIRoot;

    [SerializeField]
    private UIScrollView sView;

    [SerializeField]
    private GameObject gachaListView;

    [SerializeField]
    private GameObject backButtonObj;

    [SerializeField]
    private GameObject eventGachaUI;

    [SerializeField]
    private GameObject eventTicketGachaUI;

    [SerializeField]
    private GameObject stepupGachaUI;

    [SerializeField]
    private GameObject titleObj;

    [SerializeField]
    private GameObject titleImgGacha;

    [SerializeField]
    private GameObject titleImgHot;

    [SerializeField]
    private GameObject titleImgOther;

    [SerializeField]
    private GameObject titleImgNormal;

    [SerializeField]
    private GameObject titleImgRare;

    [SerializeField]
    private PayGachaConfirm payGachaConfirm;

    [SerializeField]
    private PayShortageInfo payShortageInfo;

    [SerializeField]
    private PopupYesNo cOverPopup;

    [SerializeField]
    private ADVManager advManager;

    [SerializeField]
    private TutorialTapGuide tapGuide;

    [SerializeField]
    private GameObject buttonBuy;

    [SerializeField]
    private GameObject buttonCloseCenter;

    [SerializeField]
    private GameObject buttonClose;

    [SerializeField]
    private IconAtlasLoader iconAtlasLoader;

    [SerializeField]
    private GameObject WebViewPanal;

    [SerializeField]
    private UIWebViewWidget WebView;

    [SerializeField]
    private Transform recPosition;

    [SerializeField]
    private GameObject tutorialTapObject1;

    [SerializeField]
    private GameObject tutorialTapObject2;

    [SerializeField]
    private RecIcon recIcon;

    /// <summary>
    /// Panels instantiated at run time from the event, ticket and step-up templates. sortUI
    /// destroys and rebuilds all three collections, while sortUITutorial clears only the event
    /// list.
    /// </summary>
    private List<GachaEvent> eventUIList = new List<GachaEvent>();

    private List<GachaEventTicket> eventTicketUIList = new List<GachaEventTicket>();

    /// <summary>
    /// Keyed by gacha_group, so each step-up group gets exactly one panel, and step progress from
    /// GameDataCache is matched to it by the same key.
    /// </summary>
    private Dictionary<int, GachaStepup> stepupUIList = new Dictionary<int, GachaStepup>();

    /// <summary>
    /// The shop entry last chosen for confirmation, info or drawing. setTitle(4) reads its
    /// gacha_type, so it has to be set before a result title is shown.
    /// </summary>
    private GachaShopInfo currentShopInfo;

    /// <summary>
    /// Multi-draw choice saved by gachaConfirm and reused by pushPayYes and pushGachaRetry.
    /// </summary>
    private bool currentIsMulti;

    /// <summary>
    /// Cards and items returned by the last draw. getItemCount adds their lengths to find the last
    /// animation index.
    /// </summary>
    private MenuCardParam[] resultCardList;

    private ItemInfo[] resultItemList;

    /// <summary>
    /// True while the offer view is shown. gachaConfirm and pushGachaInfoButton do nothing while it
    /// is set.
    /// </summary>
    private bool isGachaOffer;

    /// <summary>
    /// True while the info view is shown. It blocks gachaConfirm unless isGinfo is passed, and
    /// blocks showGachaOffer.
    /// </summary>
    private bool isGachaInfo;

    /// <summary>
    /// True while new-character scenes are being shown for the current result. It makes
    /// NotifyChanged and onChangeGachaPhase continue the result animation instead of rebuilding it.
    /// </summary>
    private bool isGachaNew;

    /// <summary>
    /// Set when the last result item has finished animating. pushGachaNext only leaves the result
    /// after this is set.
    /// </summary>
    private bool isGachaAnimationFinished;

    /// <summary>
    /// When true, the next load or faded phase change plays fadeIn. fadeIn clears it, and each path
    /// that fades the screen out (scene end, character scenes, single-card draw) sets it again.
    /// </summary>
    private bool isFadeIn = true;

    /// <summary>
    /// Lets NotifyChanged ignore its first call. lotGacha clears it after a successful draw so the
    /// return from the result scene is handled.
    /// </summary>
    private bool isFirst = true;

    /// <summary>
    /// Set after a draw and when the result closes. On entering the list phase it makes
    /// onChangeGachaPhase rebuild the panels, and it is cleared once that is done.
    /// </summary>
    private bool __isReset;

    /// <summary>
    /// Used as a set of card instance ids the server marked as new in the last draw. Only the keys
    /// are read.
    /// </summary>
    private Dictionary<ulong, bool> newInsList = new Dictionary<ulong, bool>();

    private bool isEnableButton = true;

    /// <summary>
    /// Blocks lotGacha from running twice at once. It is cleared at the start of a draw and set
    /// again after the request finishes.
    /// </summary>
    private bool isEnableGacha = true;

    private bool _isWait;

    private bool isBegginerMission;

    /// <summary>
    /// Index of the item reported by the last animation callback. It stops updating once skip mode
    /// begins, so changeGachaNew starts from the first skipped item.
    /// </summary>
    private int currentAnimationIndex;

    private bool isSkipResultAnimation;

    /// <summary>
    /// Connection component added to this GameObject for each draw and destroyed when the draw
    /// ends.
    /// </summary>
    private VoltConnect connector;

    [SerializeField]
    private float normalGachaUIHeight = 630f;

    [SerializeField]
    private float eventGachaUIHeight = 630f;

    [SerializeField]
    private float rareGachaUIHeight = 440f;

    [SerializeField]
    private float beginnerGachaUIHeight = 440f;

    /// <summary>
    /// Swipe state for touchEvent. The down and current vectors hold screen positions, and
    /// scrollIndex is the page, clamped to -1..0 at 640 units per page.
    /// </summary>
    private bool isTouch;

    private bool isMouse;

    private bool isAutoScroll;

    private Vector3 mouseDownVec = new Vector3(0f, 0f, 0f);

    private Vector3 mouseCurrentVec = new Vector3(0f, 0f, 0f);

    private int scrollIndex;

    /// <summary>
    /// Compared by day against the current time in LoadCoroutine to decide whether to add bit 32 to
    /// the reset mask. Its starting value lies on a day long past, so the earlier-day branch is
    /// taken until something assigns it.
    /// </summary>
    public static DateTime memLoadTime =  new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Set when the inventory-full popup opens while a recording is captured, and when back leaves
    /// for home. EndCoroutine consumes it to stop the recording and share it.
    /// </summary>
    public static bool s_isVideoShare = false;
    /// <summary>
    /// Wires the three fixed panels and the result panel to this scene's handlers, hides every
    /// sub-view and dynamic template, and shows only the list title image.
    /// </summary>
    protected sealed override void Initialize()
    {
        stepupGachaUI.SetActive(false);
        eventGachaUI.SetActive(false);
        eventTicketGachaUI.SetActive(false);
        TutorialObject.SetActive(false);
        ArrowObject.SetActive(false);
        // All three fixed panels share the same draw, confirm, offer, info and shortage handlers,
        // so a change to one handler affects every panel kind.
        gachaPay.LFunc = lotGacha;
        gachaPoint.LFunc = lotGacha;
        gachaBeginner.LFunc = lotGacha;
        gachaPay.GachaConfirmFunc = gachaConfirm;
        gachaPoint.GachaConfirmFunc = gachaConfirm;
        gachaBeginner.GachaConfirmFunc = gachaConfirm;
        // The retry button on the result view goes through pushGachaRetry, which checks inventory
        // space and balance again before confirming.
        gachaResult.GachaConfirmFunc = pushGachaRetry;
        gachaResult.GachaBackFunc = finishGachaResult;
        gachaResult.OnAnimationFinishedCallFunc = onFinishedItemAnimation;
        gachaPay.OfferFunc = showGachaOffer;
        gachaPoint.OfferFunc = showGachaOffer;
        gachaBeginner.OfferFunc = showGachaOffer;
        gachaPay.HotFunc = showGachaInfo;
        gachaPoint.HotFunc = showGachaInfo;
        gachaBeginner.HotFunc = showGachaInfo;
        gachaPay.ShortageFunc = openShortageInfo;
        gachaPoint.ShortageFunc = openShortageInfo;
        gachaBeginner.ShortageFunc = openShortageInfo;
        // Default value only. lotGacha recomputes it from the draw limit before every draw.
        gachaResult.isOneMore = true;
        gachaResult.gameObject.SetActive(false);
        gachaPay.gameObject.SetActive(false);
        gachaPoint.gameObject.SetActive(false);
        gachaBeginner.gameObject.SetActive(false);
        gachaOffer.gameObject.SetActive(false);
        gachaInfo.gameObject.SetActive(false);
        cOverPopup.gameObject.SetActive(false);
        hotInfoConfirm.gameObject.SetActive(false);
        titleImgGacha.SetActive(true);
        titleImgHot.SetActive(false);
        titleImgOther.SetActive(false);
        titleImgNormal.SetActive(false);
        titleImgRare.SetActive(false);
        // Hides the web view at start-up, the same way the step-up panels close it.
        pushWebViewClose();
        
        recIcon.ShareTitle = "家電少女_開発プレイ動画";
        
        // Requests the header/footer and background scenes that LoadCoroutine and setTitle later
        // reach through SceneManager.
        SceneManager.Instance.SetAdditiveScene("headerandfooter");
        SceneManager.Instance.SetBackGroundScene("homeBG");
    }
    //ロード
    protected override IEnumerator LoadCoroutine()
    {
        MBEDebug.Log("■■■■GachaShopScene : LoadCoroutine■■■■");
        // Waits for type-1 connections still alive from an earlier scene to be destroyed before
        // starting a new load.
        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(1));
        // Bit mask handed to multiLoad as its reset argument. The only bit set here is 32.
        ulong resetCallApi = 0uL;
        // A pending closed-shop notice always forces the reset bit.
        if (GameDataCache.getCloseShopInfo() != null)
        {
            resetCallApi |= 32;
        }
        // Both values are the start of a day, so comparing them tells whether memLoadTime falls on
        // an earlier day than now.
        long memday = UnixTime.getUnixTimeByFormat(memLoadTime, "yyyy-MM-dd 00:00:00");
        long nowday = UnixTime.getUnixTimeByFormat(DateTime.Now, "yyyy-MM-dd 00:00:00");
        if (memday < nowday)
        {
            long nowt = UnixTime.getUnixTime(DateTime.Now);
            // 14400 s is 4 h and 86400 s is one day, so this is 04:00 on the day after
            // memLoadTime's day. For example, with memLoadTime at 10:00 on day D, now at 03:00 on
            // D+1 sets no bit, while 05:00 on D+1 sets bit 32.
            DateTime resetTime = UnixTime.createDateTimeByUnixTime(memday + 14400 + 86400);
            if (nowt >= UnixTime.getUnixTime(resetTime))
            {
                resetCallApi |= 32;
            }
        }
        else
        {
            // Same day. The bit is set only when memLoadTime was before 04:00 and now is at or
            // after 04:00, for example loaded at 02:00 and re-entered at 05:00.
            long nowt2 = UnixTime.getUnixTime(DateTime.Now);
            long memtt = UnixTime.getUnixTime(memLoadTime);
            long resetsec = UnixTime.getUnixTimeByFormat(memLoadTime, "yyyy-MM-dd 04:00:00");
            if (memtt < resetsec && nowt2 >= resetsec)
            {
                resetCallApi |= 32;
            }
        }
        // Starts the combined data load and then waits for its type-1 connections to finish, so
        // the cached shop lists are ready before the panels are built.
        SceneManager.Instance.multiLoad(297uL, resetCallApi);
        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(1));
        gachaListView.SetActive(true);
        // The record icon is locked while tutorial progress is between 1 and 9. The same range
        // selects the tutorial list builder and the scripted walkthrough below.
        recIcon.Lock = (GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress < 10);
        if (GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress < 10)
        {
            // The tutorial path makes an extra load with bit 32 forced, then builds the reduced
            // tutorial list.
            SceneManager.Instance.multiLoad(265uL, 32uL);
            yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(1));
            yield return StartCoroutine(sortUITutorial());
        }
        else
        {
            yield return StartCoroutine(sortUI());
        }
        // isFadeIn is true on first entry and after EndCoroutine. fadeIn clears it.
        if (isFadeIn)
        {
            yield return StartCoroutine(fadeIn());
        }
        // When card slots are full, the over-capacity popup opens on top of the list, and a
        // captured recording is marked for sharing on exit.
        if (GameDataCache.cardInventorySlots.Count >= GameDataCache.GUserStatus.inventoryMaxSlot)
        {
            if (SingletonMonoBehaviour<LobiRecManager>.Instance.IsCaptured)
            {
                s_isVideoShare = true;
            }
            cOverPopup.Open();
            coPopup.Initialize(GameDataCache.cardInventorySlots.Count, GameDataCache.GUserStatus.inventoryMaxSlot);
        }
        IsReset = true;
        // Waits for the header/footer scene before its navigation text is set.
        yield return StartCoroutine(SceneManager.Instance.waitLoadHeaderFooter(5f));
        HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
        string[] navigateMessages2 = new string[1] { "実行する開発を選択してください。" };
        hfScene.setNavigateMessage(navigateMessages2);
        
        if (GameDataCache.TutorialProgress != 0 && GameDataCache.TutorialProgress < 10)
        {
            
            TutorialObject.SetActive(true);
            
        	yield return StartCoroutine(tnav.open(true));
            
        	yield return StartCoroutine(tnav.writer($"開発には家電石が２５個必要なんですね…はい大丈夫です。ちょうど２５個あります！"));
        	// Polls every frame until onTutorialButton sets IsNextPage.
        	while (true)
        	{
        		if (tnav.IsNextPage)
        			break;
        		yield return null;
        	}
        	yield return StartCoroutine(tnav.close());
            
            //レア開発ボタンに矢印
            tapGuide.SetTarget(tutorialTapObject1);
            
            // The tap guide hides its touch guide once the highlighted object is tapped. This loop
            // holds the script until then.
            while (tapGuide.touchGuide.activeSelf) { 
                yield return null;
            }

            GachaShopInfo rareGachaInfo = GameDataCache.getShopInfoByType(11);
            if (rareGachaInfo == null) {
                rareGachaInfo = new GachaShopInfo();
                rareGachaInfo.gacha_type = 1;
                rareGachaInfo.buy_count = 1;
                rareGachaInfo.price = 25;
                rareGachaInfo.itemName = "家電石";
                rareGachaInfo.name = "レア開発";
            }
            // Opens the confirmation dialog only. The draw itself is started further down, not by
            // this dialog.
            gachaConfirm(rareGachaInfo, false, false);
            
            yield return StartCoroutine(tnav.open(true));
            yield return StartCoroutine(tnav.writer($"では実際に開発の方…お願いします！"));
            while (true)
            {
                if (tnav.IsNextPage)
                    break;
                yield return null;
            }
            yield return StartCoroutine(tnav.close());
            
            tapGuide.SetTarget(tutorialTapObject2);
            while (tapGuide.touchGuide.activeSelf) { 
                yield return null;
            }
            
            
            // The same variable is reused for the type-4 entry. When it exists, the draw is
            // started directly and runs alongside the rest of this coroutine without being
            // awaited.
            rareGachaInfo = GameDataCache.getShopInfoByType(4);
            if (rareGachaInfo != null)
            {
                currentShopInfo = rareGachaInfo;
                StartCoroutine(lotGacha(currentShopInfo, currentIsMulti));
            }
            
            yield return StartCoroutine(tnav.close());
            
            // Progress 10 is reported whether or not the draw started. That takes the progress out
            // of the 1..9 range that enables the tutorial on the next load.
            yield return StartCoroutine(VoltAPI.getInstance.tutorialProgressReport(10, 1, null, false, 0));
            
            // Without a type-4 entry no draw scene is queued, so the scene moves to the tutorial
            // home step instead.
            if (rareGachaInfo == null) {
                SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.THIRD_HOME));
            }
            
            TutorialObject.SetActive(false);
            hfScene.setFooterButtonLockState(false);
        }
        
        // Sizes the web view to its widget's width and height, after the UI root is found by name.
        WebView.setUIRoot(GameObject.Find("UI Root"));
        UIWidget widget = WebView.GetComponent<UIWidget>();
        WebView.webViewSize.x = widget.width;
        WebView.webViewSize.y = widget.height;
        
        // Turns on the shared static button switch once loading is finished.
        Scene.fButtonEnable = true;
        
        SingletonMonoBehaviour<LobiRecManager>.Instance.setRecSpritePosition(recPosition.position, true);
    }

    /// <summary>
    /// Closes every sub-view and popup, then plays the "all" tween backward and fades the overlay
    /// to black, waiting for both. It leaves isFadeIn true and the phase set back to the list, so
    /// the next load starts from a clean state.
    /// </summary>
    protected sealed override IEnumerator EndCoroutine()
    {
        MBEDebug.Log("GachaShopScene : EndCoroutine");
        gachaResult.gameObject.SetActive(false);
        cOverPopup.Close();
        isGachaInfo = false;
        gachaInfo.gameObject.SetActive(isGachaInfo);
        isGachaOffer = false;
        gachaOffer.gameObject.SetActive(isGachaOffer);
        payGachaConfirm.Close();
        payShortageInfo.Close();
        MultiTweenerController tween = MultiTweenerController.GetTweener(base.gameObject, "all");
        tween.Play(playing: false);
        OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
        yield return StartCoroutine(tween.WaitTween());
        // Releases the icon atlas loaded for the panels before leaving.
        iconAtlasLoader.ClearAtlas();
        isFadeIn = true;
        changeGachaPhase(GachaShopScene.GACHA_PHASE.GACHA_SHOP_LIST);
        setTitle(1);
        // Shares a recording only when the flag was raised and a capture exists. An active capture
        // is stopped first, and the flag is cleared so the share happens once.
        if (s_isVideoShare)
        {
            s_isVideoShare = false;
            if (SingletonMonoBehaviour<LobiRecManager>.Instance.IsCaptured)
            {
                if (SingletonMonoBehaviour<LobiRecManager>.Instance.IsCapturing)
                {
                    SingletonMonoBehaviour<LobiRecManager>.Instance.stopRecoding();
                }
                SingletonMonoBehaviour<LobiRecManager>.Instance.IsCaptured = false;
                yield return StartCoroutine(recIcon.share());
            }
        }
    }

    /// <summary>
    /// Called when the scene is shown again. The first call is ignored. After that,
    /// onChangeGachaPhase runs with fading allowed; its synchronous start assigns gachaPhase before
    /// the switch below reads it.
    /// </summary>
    public override void NotifyChanged()
    {
        if (isFirst)
        {
            isFirst = false;
            return;
        }
        StartCoroutine(onChangeGachaPhase(true));
        switch (gachaPhase)
        {
            case GachaShopScene.GACHA_PHASE.GACHA_SHOP_LIST:
                SceneManager.Instance.getHeaderFooterScene().gameObject.SetActive(value: true);
                break;
            // In the result phase the header is hidden and the result view is filled again from
            // the stored draw. That refill is skipped while returning from a new-character scene,
            // because onChangeGachaPhase continues the existing animation instead.
            case GachaShopScene.GACHA_PHASE.GACHA_RESULT:
                SceneManager.Instance.getHeaderFooterScene().gameObject.SetActive(value: false);
                StartCoroutine(fadeIn());
                if (!isGachaNew)
                {
                    gachaResult.Initialize(resultCardList, newInsList, resultItemList, currentShopInfo);
                }
                break;
        }
    }

    /// <summary>
    /// Clears isFadeIn before fading, so later phase changes skip the fade until something sets the
    /// flag again. It then plays the "base_all" tween forward and waits for it.
    /// </summary>
    protected IEnumerator fadeIn()
    {
        isFadeIn = false;
        OverlayUIController.FadeIn(0.15f);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
        MultiTweenerController tween = MultiTweenerController.GetTweener(base.gameObject, "base_all");
        tween.Play(playing: true);
        yield return StartCoroutine(tween.WaitTween());
    }

    /// <summary>
    /// Clears the result flags, hides the result view and the popup, requests the list phase and
    /// shows the pay panel. MovePlay applies the phase on its next frame.
    /// </summary>
    protected override IEnumerator ResetCoroutine()
    {
        isGachaNew = false;
        isGachaAnimationFinished = false;
        gachaResult.gameObject.SetActive(false);
        cOverPopup.gameObject.SetActive(false);
        changeGachaPhase(GachaShopScene.GACHA_PHASE.GACHA_SHOP_LIST);
        gachaPay.gameObject.SetActive(true);
        collider.SetColliderEnabled(enabled: false);
        yield return null;
    }

    /// <summary>
    /// Runs every frame. onChangeGachaPhase assigns gachaPhase before its first yield, so it is
    /// started only once for each request. The phase switch has no per-frame work.
    /// </summary>
    protected override void MovePlay()
    {
        if (gachaPhase != nextGachaPhase)
        {
            StartCoroutine(onChangeGachaPhase());
        }
        switch (gachaPhase)
        {
            case GachaShopScene.GACHA_PHASE.GACHA_SHOP_LIST:
                break;
            case GachaShopScene.GACHA_PHASE.GACHA_LOT:
                break;
            case GachaShopScene.GACHA_PHASE.GACHA_RESULT:
                break;
        }
    }

    /// <summary>
    /// Pages the panel root sideways by swiping. During auto-scroll it moves 45 units per call
    /// toward scrollIndex × 640 and snaps onto the target. For example, from 0 to page -1 (target
    /// -640) it takes 15 calls, with the last one clamped.
    /// </summary>
    public void touchEvent()
    {
        if (isAutoScroll)
        {
            // autoMoveValue is computed again from the stored drag vectors, so the scroll
            // direction stays that of the finished swipe until the vectors are reset at the snap.
            float targetX = scrollIndex * 640;
            float autoMoveValue = getAutoMoveValue();
            float nextX = gachaViewRoot.transform.localPosition.x + autoMoveValue * 45f;
            if (autoMoveValue > 0f && nextX > targetX)
            {
                nextX = targetX;
                isAutoScroll = false;
                mouseDownVec = new Vector3(0f, 0f, 0f);
                mouseCurrentVec = new Vector3(0f, 0f, 0f);
            }
            if (autoMoveValue < 0f && nextX < targetX)
            {
                nextX = targetX;
                isAutoScroll = false;
                mouseDownVec = new Vector3(0f, 0f, 0f);
                mouseCurrentVec = new Vector3(0f, 0f, 0f);
            }
            gachaViewRoot.transform.localPosition = new Vector3(nextX, gachaViewRoot.transform.localPosition.y, gachaViewRoot.transform.localPosition.z);
        }
        // Touches are ignored while an auto-scroll is running. A new drag is read only from the
        // first touch.
        if (!isAutoScroll && Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (!isTouch)
                {
                    MBEDebug.Log("on touch x=" + Input.GetTouch(0).position.x + " y=" + Input.GetTouch(0).position.y);
                    isTouch = true;
                    mouseDownVec = Input.GetTouch(0).position;
                    mouseCurrentVec = Input.GetTouch(0).position;
                }
                else
                {
                    MBEDebug.Log("on touch move x=" + Input.GetTouch(0).position.x + " y=" + Input.GetTouch(0).position.y);
                    mouseCurrentVec = Input.GetTouch(0).position;
                }
            }
            // Moved and stationary phases update the current position only when a drag was begun.
            // A touch that started during auto-scroll therefore has no effect.
            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                if (!isTouch)
                {
                    return;
                }
                MBEDebug.Log("on touch move x=" + Input.GetTouch(0).position.x + " y=" + Input.GetTouch(0).position.y);
                mouseCurrentVec = Input.GetTouch(0).position;
            }
            // Everything below runs only when the touch ends or is cancelled, converting the drag
            // into a page step.
            if (Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled)
            {
                return;
            }
            if (isTouch)
            {
                isTouch = false;
                float autoMoveValue2 = getAutoMoveValue();
                if (autoMoveValue2 != 0f)
                {
                    isAutoScroll = true;
                    // The page index is clamped to -1..0, so only two pages exist. A right swipe
                    // on page 0 starts an auto-scroll that snaps straight back to 0.
                    scrollIndex += (int)autoMoveValue2;
                    if (scrollIndex < -1)
                    {
                        scrollIndex = -1;
                    }
                    if (scrollIndex > 0)
                    {
                        scrollIndex = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns +1 or -1 for a horizontal drag longer than 70 px. A vertical movement over 140 px in
    /// either direction forces 0, and -0f compares equal to 0f. For example, dx=90 and dy=20 give
    /// 1, while dx=90 and dy=-150 give 0.
    /// </summary>
    private float getAutoMoveValue()
    {
        float result = 0f;
        if (mouseCurrentVec.x - mouseDownVec.x > 70f)
        {
            result = 1f;
        }
        if (mouseCurrentVec.x - mouseDownVec.x < -70f)
        {
            result = -1f;
        }
        if (mouseCurrentVec.y - mouseDownVec.y > 140f)
        {
            result = 0f;
        }
        if (mouseCurrentVec.y - mouseDownVec.y < -140f)
        {
            result = -0f;
        }
        MBEDebug.Log("xx" + (mouseCurrentVec.x - mouseDownVec.x));
        MBEDebug.Log("ret" + result);
        return result;
    }

    /// <summary>
    /// Applies nextGachaPhase. Fading happens only when the caller passes _fade and isFadeIn is
    /// set. At the end, the record icon is shown only in the list phase and is toggled only when
    /// its state differs.
    /// </summary>
    private IEnumerator onChangeGachaPhase(bool _fade = false)
    {
        gachaPhase = nextGachaPhase;
        bool recActive = false;
        switch (gachaPhase)
        {
            case GachaShopScene.GACHA_PHASE.GACHA_SHOP_LIST:
                // Entering the list discards all result-animation state, so a later result starts
                // from the first item.
                isGachaNew = false;
                isSkipResultAnimation = false;
                isGachaAnimationFinished = false;
                gachaListView.SetActive(value: true);
                gachaResult.gameObject.SetActive(value: false);
                backButtonObj.SetActive(value: true);
                recActive = true;
                setTitle(1);
                // The panels are rebuilt only after a draw or a closed result has set __isReset.
                // The inventory-full check is repeated here because the draw may have filled the
                // slots.
                if (__isReset)
                {
                    MBEDebug.Log("★__isReset★★★★★★★★★★★★★★★★");
                    yield return StartCoroutine(sortUI());
                    if (isFadeIn && _fade)
                    {
                        yield return StartCoroutine(fadeIn());
                    }
                    if (GameDataCache.cardInventorySlots.Count >= GameDataCache.GUserStatus.inventoryMaxSlot)
                    {
                        if (SingletonMonoBehaviour<LobiRecManager>.Instance.IsCaptured)
                        {
                            s_isVideoShare = true;
                        }
                        cOverPopup.Open();
                        coPopup.Initialize(GameDataCache.cardInventorySlots.Count, GameDataCache.GUserStatus.inventoryMaxSlot);
                    }
                    MultiTweenerController tween = MultiTweenerController.GetTweener(base.gameObject, "base_all");
                    tween.Play(playing: true);
                    __isReset = false;
                }
                break;
            case GachaShopScene.GACHA_PHASE.GACHA_LOT:
                if (isFadeIn && _fade)
                {
                    yield return StartCoroutine(fadeIn());
                }
                recActive = false;
                break;
            case GachaShopScene.GACHA_PHASE.GACHA_RESULT:
                __isReset = false;
                // First arrival from the draw scene: the result view replaces the list and the
                // tween is restarted.
                if (!isGachaNew)
                {
                    setTitle(4);
                    backButtonObj.SetActive(value: false);
                    gachaResult.gameObject.SetActive(value: true);
                    gachaListView.SetActive(value: false);
                    if (isFadeIn && _fade)
                    {
                        yield return StartCoroutine(fadeIn());
                    }
                    MultiTweenerController tween2 = MultiTweenerController.GetTweener(base.gameObject, "base_all");
                    tween2.Reset();
                    tween2.Play(playing: true);
                    if (isBegginerMission && newInsList.Count <= 0)
                    {
                        StartCoroutine(advManager.run("BeginnerGacha_02"));
                        isBegginerMission = false;
                    }
                }
                else
                {
                    if (isBegginerMission)
                    {
                        StartCoroutine(advManager.run("BeginnerGacha_02"));
                        isBegginerMission = false;
                    }
                    if (isFadeIn && _fade)
                    {
                        StartCoroutine(fadeIn());
                    }
                    gachaResult.initializeFinishItem();
                    gachaResult.nextAnimation();
                }
                recActive = false;
                break;
            // GACHA_NEW and any other value only fade in and hide the record icon.
            default:
                recActive = false;
                if (isFadeIn && _fade)
                {
                    yield return StartCoroutine(fadeIn());
                }
                break;
        }
        if (recActive != recIcon.gameObject.activeSelf)
        {
            recIcon.gameObject.SetActive(recActive);
        }
    }
    /// <summary>
    /// Hides every title image and then shows the one for the type: 1 list, 2 info, 3 offer, 4
    /// result. Any other value leaves all images hidden and the navigation text unchanged.
    /// </summary>
    private void setTitle(int type)
    {
        titleObj.SetActive(value: true);
        titleImgGacha.SetActive(value: false);
        titleImgHot.SetActive(value: false);
        titleImgOther.SetActive(value: false);
        titleImgNormal.SetActive(value: false);
        titleImgRare.SetActive(value: false);
        HeaderAndFooterScene hf = SceneManager.Instance.getHeaderFooterScene();
        switch (type)
        {
            case 1:
                titleImgGacha.SetActive(value: true);
                hf.setNavigateMessage(new string[1] { "実行する開発を選択してください。" });
                break;
            case 2:
                titleImgHot.SetActive(value: true);
                hf.setNavigateMessage(emptyMessage);
                break;
            case 3:
                hf.hiddenNavigateBar();
                titleImgOther.SetActive(value: true);
                hf.setNavigateMessage(emptyMessage);
                break;
            // The result title depends on the shop entry's gacha_type. Types 1–4, 7–9 and 13 show
            // the rare image and every other type shows the normal image, so currentShopInfo must
            // not be null here.
            case 4:
                hf.hiddenNavigateBar();
                titleObj.SetActive(value: false);
                switch (currentShopInfo.gacha_type)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                    case 9:
                    case 13:
                        titleImgRare.SetActive(value: true);
                        break;
                    default:
                        titleImgNormal.SetActive(value: true);
                        break;
                }
                hf.setNavigateMessage(emptyMessage);
                break;
        }
    }

    /// <summary>
    /// Rebuilds the shop list. It destroys every dynamic panel, gathers one fixed pay entry plus
    /// the event entries, sorts them by sort_no, creates or updates a panel for each, and then
    /// stacks the panels downward with the point panel always last.
    /// </summary>
    private IEnumerator sortUI()
    {
        List<GachaShopInfo> shopInfoList = new List<GachaShopInfo>();
        foreach (GachaEvent eventUI in eventUIList)
        {
            UnityEngine.Object.Destroy(eventUI.gameObject);
        }
        eventUIList.Clear();
        foreach (GachaStepup stepupUI in stepupUIList.Values)
        {
            UnityEngine.Object.Destroy(stepupUI.gameObject);
        }
        stepupUIList.Clear();
        foreach (GachaEventTicket ticketUI in eventTicketUIList)
        {
            UnityEngine.Object.Destroy(ticketUI.gameObject);
        }
        eventTicketUIList.Clear();
        GachaShopInfo rareGachaInfo = null;
        // Takes the first entry found in the order type 4, 3, 1, 2, so at most one fixed pay or
        // beginner entry joins the list.
        rareGachaInfo = GameDataCache.getShopInfoByType(4);
        if (rareGachaInfo == null)
        {
            rareGachaInfo = GameDataCache.getShopInfoByType(3);
            if (rareGachaInfo == null)
            {
                rareGachaInfo = GameDataCache.getShopInfoByType(1);
                if (rareGachaInfo == null)
                {
                    rareGachaInfo = GameDataCache.getShopInfoByType(2);
                }
            }
        }
        if (rareGachaInfo != null)
        {
            shopInfoList.Add(rareGachaInfo);
        }
        int[] event_type_arr = new int[4] { 7, 8, 9, 13 };
        List<GachaShopInfo> eventShopInfoList = GameDataCache.getShopInfoByTypeArray(event_type_arr);
        foreach (GachaShopInfo info in eventShopInfoList)
        {
            shopInfoList.Add(info);
        }
        // Ascending by sort_no, using a subtraction comparer.
        shopInfoList.Sort((GachaShopInfo a, GachaShopInfo b) => a.sort_no - b.sort_no);
        List<GachaUIBase> sortlist = new List<GachaUIBase>();
        gachaPay.gameObject.SetActive(value: false);
        foreach (GachaShopInfo info in shopInfoList)
        {
            GameObject panel = null;
            switch (info.gacha_type)
            {
                // Types 1, 2 and 4 all share the single gachaPay panel, and type 3 uses
                // gachaBeginner. Each case hides the other panel, because only one fixed entry is
                // ever present.
                case 1:
                case 2:
                case 4:
                    gachaPay.gameObject.SetActive(value: true);
                    gachaBeginner.gameObject.SetActive(value: false);
                    gachaPay.Initialize(hiddenTicket: false);
                    sortlist.Add(gachaPay);
                    break;
                case 3:
                    gachaBeginner.gameObject.SetActive(value: true);
                    gachaPay.gameObject.SetActive(value: false);
                    gachaBeginner.Initialize(info);
                    sortlist.Add(gachaBeginner);
                    break;
                case 7:
                case 8:
                    {
                        bool isFind = false;
                        // Event entries are grouped by gacha_group. A second entry of a group
                        // already present only updates that panel through setUp and adds nothing
                        // to the layout.
                        foreach (GachaEvent ev2 in eventUIList)
                        {
                            if (ev2.GachaGroup == info.gacha_group)
                            {
                                isFind = true;
                                ev2.setUp(info);
                                break;
                            }
                        }
                        if (!isFind)
                        {
                            panel = (GameObject)UnityEngine.Object.Instantiate(eventGachaUI, Vector3.zero, Quaternion.identity);
                            panel.SetActive(value: true);
                            // Assigning transform.parent keeps the world scale by adjusting the
                            // local scale. Writing the scale read beforehand back into localScale
                            // restores the template's own scale under the new parent.
                            Vector3 iconScale2 = panel.transform.lossyScale;
                            panel.transform.parent = gachaUIRoot.transform;
                            panel.transform.localScale = iconScale2;
                            GachaEvent eventUI = panel.GetComponent<GachaEvent>();
                            eventUI.LFunc = lotGacha;
                            eventUI.GachaConfirmFunc = gachaConfirm;
                            eventUI.OfferFunc = showGachaOffer;
                            eventUI.HotFunc = showGachaInfo;
                            eventUI.ShortageFunc = openShortageInfo;
                            eventUI.Initialize(info);
                            eventUIList.Add(eventUI);
                            sortlist.Add(eventUI);
                        }
                        break;
                    }
                // A step-up group that already has a panel is updated in place and not added to
                // the layout list.
                case 9:
                    if (stepupUIList.ContainsKey(info.gacha_group))
                    {
                        stepupUIList[info.gacha_group].setUp(info);
                        break;
                    }
                    panel = (GameObject)UnityEngine.Object.Instantiate(stepupGachaUI, Vector3.zero, Quaternion.identity);
                    panel.SetActive(value: true);
                    Vector3 iconScale = panel.transform.lossyScale;
                    panel.transform.parent = gachaUIRoot.transform;
                    panel.transform.localScale = iconScale;
                    GachaStepup stepupUI = panel.GetComponent<GachaStepup>();
                    stepupUI.LFunc = lotGacha;
                    stepupUI.GachaConfirmFunc = gachaConfirm;
                    stepupUI.OfferFunc = showGachaOffer;
                    stepupUI.HotFunc = showGachaInfo;
                    stepupUI.ShortageFunc = openShortageInfo;
                    stepupUI.WebViewCloseFunction = pushWebViewClose;
                    stepupUI.WebViewOpenFunction = pushWebViewOpen;
                    stepupUI.initialize(info, 0, 0, 0);
                    stepupUIList.Add(info.gacha_group, stepupUI);
                    sortlist.Add(stepupUI);
                    break;
                case 13:
                    {
                        // A ticket panel is built only when the player holds at least one of the
                        // entry's ticket items. Otherwise the entry is left out of the list.
                        int haveTickets = GameDataCache.getItemCountByItemList(info.pmndid);
                        if (haveTickets > 0)
                        {
                            panel = (GameObject)UnityEngine.Object.Instantiate(eventTicketGachaUI, Vector3.zero, Quaternion.identity);
                            panel.SetActive(value: true);
                            Vector3 iconScale5 = panel.transform.lossyScale;
                            panel.transform.parent = gachaUIRoot.transform;
                            panel.transform.localScale = iconScale5;
                            GachaEventTicket ticketUI = panel.GetComponent<GachaEventTicket>();
                            ticketUI.LFunc = lotGacha;
                            ticketUI.GachaConfirmFunc = gachaConfirm;
                            ticketUI.OfferFunc = showGachaOffer;
                            ticketUI.HotFunc = showGachaInfo;
                            ticketUI.ShortageFunc = openShortageInfo;
                            ticketUI.Initialize(info);
                            eventTicketUIList.Add(ticketUI);
                            sortlist.Add(ticketUI);
                        }
                        break;
                    }
            }
        }
        // Applies cached step progress to any step-up panel whose group key matches. Step info for
        // groups without a panel is ignored.
        foreach (KeyValuePair<int, GachaStepupInfo> kvp in GameDataCache.GachaStepupInfoList)
        {
            if (stepupUIList.ContainsKey(kvp.Key))
            {
                stepupUIList[kvp.Key].changeInfo(kvp.Value.stepId, kvp.Value.stepNum, kvp.Value.stepMax, kvp.Value.setNum);
            }
        }
        // Panels are stacked from (-280, 340), moving down by each panel's Height. For example,
        // heights 440 and 630 place the panels at y 340 and -100, and the point panel at -730.
        Vector3 vec3 = new Vector3(-280f, 340f, 0f);
        foreach (GachaUIBase ui in sortlist)
        {
            ui.transform.localPosition = vec3;
            vec3.y -= ui.Height;
        }
        gachaPoint.gameObject.SetActive(value: true);
        gachaPoint.Initialize();
        gachaPoint.gameObject.transform.localPosition = vec3;
        // Resets the scroll view so the rebuilt list starts at its top.
        sView.ResetPosition();
        yield return null;
    }
    /// <summary>
    /// Button handler that lets the tutorial wait loops in LoadCoroutine continue.
    /// </summary>
    public void onTutorialButton() {
        tnav.IsNextPage = true;
    }
    /// <summary>
    /// Tutorial version of sortUI. It destroys only the event panels, leaving step-up panels in
    /// their dictionary, uses only type 4 plus event types 7, 8 and 9, and places each panel while
    /// iterating instead of in a second pass.
    /// </summary>
    private IEnumerator sortUITutorial()
    {
        List<GachaShopInfo> shopInfoList = new List<GachaShopInfo>();
        foreach (GachaEvent i in eventUIList)
        {
            UnityEngine.Object.Destroy(i.gameObject);
        }
        eventUIList.Clear();
        GachaShopInfo rareGachaInfo = null;
        
        rareGachaInfo = GameDataCache.getShopInfoByType(4);
        if (rareGachaInfo != null)
        {
            // sort_no 0 puts the type-4 entry ahead of any entry with a positive sort_no after
            // sorting. This writes to the cached object itself.
            rareGachaInfo.sort_no = 0; // ソート用のため
            shopInfoList.Add(rareGachaInfo);
        }
        int[] event_type_arr = new int[3] { 7, 8, 9 };
        List<GachaShopInfo> eventShopInfoList = GameDataCache.getShopInfoByTypeArray(event_type_arr);
        foreach (GachaShopInfo info in eventShopInfoList)
        {
            shopInfoList.Add(info);
        }
        shopInfoList.Sort((GachaShopInfo a, GachaShopInfo b) => a.sort_no - b.sort_no);
        
        Vector3 vec3 = new Vector3(-280f, 340f, 0f);
        foreach (GachaShopInfo info4 in shopInfoList)
        {
            GameObject gameObject = null;
            switch (info4.gacha_type)
            {
                // The pay panel is given the type-4, 11 and 12 entries together, and it moves the
                // layout down by the serialized rare height instead of a panel Height.
                case 4:
                    gachaPay.gameObject.SetActive(value: true);
                    gachaBeginner.gameObject.SetActive(value: false);
                    gachaPay.gameObject.transform.localPosition = vec3;
                    vec3.y -= rareGachaUIHeight;
                    GachaShopInfo tinfo = GameDataCache.getShopInfoByType(4);
                    GachaShopInfo sinfo = GameDataCache.getShopInfoByType(11);
                    GachaShopInfo minfo = GameDataCache.getShopInfoByType(12);
                    gachaPay.Initialize(tinfo, sinfo, minfo);
                    break;
                case 3:
                    gachaBeginner.gameObject.SetActive(value: true);
                    gachaPay.gameObject.SetActive(value: false);
                    gachaBeginner.Initialize(info4);
                    gachaBeginner.gameObject.transform.localPosition = vec3;
                    vec3.y -= beginnerGachaUIHeight;
                    break;
                case 7:
                case 8:
                    {
                        bool isFind = false;
                        foreach (GachaEvent ev2 in eventUIList)
                        {
                            if (ev2.GachaGroup == info4.gacha_group)
                            {
                                isFind = true;
                                ev2.setUp(info4);
                                break;
                            }
                        }
                        if (!isFind)
                        {
                            gameObject = (GameObject)UnityEngine.Object.Instantiate(eventGachaUI, Vector3.zero, Quaternion.identity);
                            gameObject.SetActive(value: true);
                            Vector3 iconScale2 = gameObject.transform.lossyScale;
                            gameObject.transform.parent = gachaUIRoot.transform;
                            gameObject.transform.localScale = iconScale2;
                            gameObject.transform.localPosition = vec3;
                            GachaEvent tmp2 = gameObject.GetComponent<GachaEvent>();
                            tmp2.LFunc = lotGacha;
                            tmp2.GachaConfirmFunc = gachaConfirm;
                            tmp2.OfferFunc = showGachaOffer;
                            tmp2.HotFunc = showGachaInfo;
                            tmp2.ShortageFunc = openShortageInfo;
                            tmp2.Initialize(info4);
                            eventUIList.Add(tmp2);
                            vec3.y -= tmp2.Height;
                        }
                        break;
                    }
                case 9:
                    // An existing step-up panel is only updated and keeps its earlier position.
                    // vec3 moves down only for newly created panels.
                    if (stepupUIList.ContainsKey(info4.gacha_group))
                    {
                        stepupUIList[info4.gacha_group].setUp(info4);
                    }
                    else
                    {
                        gameObject = (GameObject)UnityEngine.Object.Instantiate(stepupGachaUI, Vector3.zero, Quaternion.identity);
                        gameObject.SetActive(value: true);
                        Vector3 iconScale = gameObject.transform.lossyScale;
                        gameObject.transform.parent = gachaUIRoot.transform;
                        gameObject.transform.localScale = iconScale;
                        gameObject.transform.localPosition = vec3;
                        GachaStepup tmp = gameObject.GetComponent<GachaStepup>();
                        tmp.LFunc = lotGacha;
                        tmp.GachaConfirmFunc = gachaConfirm;
                        tmp.OfferFunc = showGachaOffer;
                        tmp.HotFunc = showGachaInfo;
                        tmp.ShortageFunc = openShortageInfo;
                        tmp.WebViewCloseFunction = pushWebViewClose;
                        tmp.WebViewOpenFunction = pushWebViewOpen;
                        tmp.initialize(info4, 0, 0, 0);
                        stepupUIList.Add(info4.gacha_group, tmp);
                        vec3.y -= tmp.Height;
                    }
                    break;
            }
        }
        foreach (KeyValuePair<int, GachaStepupInfo> kvp in GameDataCache.GachaStepupInfoList)
        {
            if (stepupUIList.ContainsKey(kvp.Key))
            {
                stepupUIList[kvp.Key].changeInfo(kvp.Value.stepId, kvp.Value.stepNum, kvp.Value.stepMax, kvp.Value.setNum);
            }
        }
        gachaPoint.gameObject.SetActive(value: true);
        gachaPoint.Initialize();
        gachaPoint.gameObject.transform.localPosition = vec3;
        sView.ResetPosition();
        yield return null;
    }

    /// <summary>
    /// Only records the request. MovePlay applies it on the next frame through onChangeGachaPhase.
    /// </summary>
    private void changeGachaPhase(GachaShopScene.GACHA_PHASE p)
    {
        nextGachaPhase = p;
    }

    /// <summary>
    /// Re-checks the balance for the current entry before confirming. gacha_type 5 uses gpoint,
    /// types 4 and 13 use the count of the pmndid item, and all other types use stones. For
    /// example, price 25 with 20 stones opens the shortage view.
    /// </summary>
    public void pushHotGachaPay()
    {
        if (currentShopInfo != null)
        {
            int haveNum = 0;
            if (currentShopInfo.gacha_type == 5)
            {
                haveNum = GameDataCache.GUserStatus.gpoint;
            }
            else if (currentShopInfo.gacha_type == 4 || currentShopInfo.gacha_type == 13)
            {
                haveNum = GameDataCache.getItemCountByItemList(currentShopInfo.pmndid);
            }
            else
            {
                haveNum = GameDataCache.getStoneNum();
            }
            if (haveNum < currentShopInfo.price)
            {
                openShortageInfo(currentShopInfo);
            }
            else
            {
                // isGinfo is true so the open info view does not block the confirmation.
                gachaConfirm(currentShopInfo, currentIsMulti, isGinfo: true);
            }
        }
    }

    public void openShortageInfo(GachaShopInfo info)
    {
        // Categories 2 to 5 show only a centered close button, with no buy button. Every other
        // category shows close and buy.
        if (info.category == 2 || info.category == 3 || info.category == 4 || info.category == 5)
        {
            buttonClose.SetActive(value: false);
            buttonCloseCenter.SetActive(value: true);
            buttonBuy.SetActive(value: false);
        }
        else
        {
            buttonClose.SetActive(value: true);
            buttonCloseCenter.SetActive(value: false);
            buttonBuy.SetActive(value: true);
        }
        payShortageInfo.gameObject.SetActive(value: true);
        payShortageInfo.Open();
        // buy_count above 1 passes isMulti false, and a single draw passes true.
        if (info.buy_count > 1)
        {
            payShortageInfo.Initialize(info, isMulti: false);
        }
        else
        {
            payShortageInfo.Initialize(info, isMulti: true);
        }
        // Back now closes this view. closeShortageInfo clears backFunc again.
        backFunc = closeShortageInfo;
    }

    public void openRetryShortageInfo(GachaShopInfo info)
    {
        if (info.category == 2 || info.category == 3 || info.category == 4 || info.category == 5)
        {
            buttonClose.SetActive(value: false);
            buttonCloseCenter.SetActive(value: true);
            buttonBuy.SetActive(value: false);
        }
        else
        {
            buttonClose.SetActive(value: true);
            buttonCloseCenter.SetActive(value: false);
            buttonBuy.SetActive(value: true);
        }
        payShortageInfo.gameObject.SetActive(value: true);
        payShortageInfo.Open();
        payShortageInfo.Initialize(info, isMulti: false);
        backFunc = closeShortageInfo;
    }

    /// <summary>
    /// Also called by finishGachaResult. It clears backFunc regardless of which view set it.
    /// </summary>
    public void closeShortageInfo()
    {
        payShortageInfo.Close();
        backFunc = null;
    }

    /// <summary>
    /// Ignored while the offer view is open, while the info view is open (unless isGinfo), or while
    /// the dialog is already open. Otherwise it stores the entry and multi flag that pushPayYes
    /// later draws with.
    /// </summary>
    public void gachaConfirm(GachaShopInfo gachaInfo, bool isMulti, bool isGinfo = false)
    {
        if (isGachaOffer)
        {
            MBEDebug.Log("isGachaOffer");
        }
        else if (!isGinfo && isGachaInfo)
        {
            MBEDebug.Log("isGachaInfo");
        }
        else if (payGachaConfirm.IsOpen)
        {
            MBEDebug.Log("IsOpen");
        }
        else
        {
            currentShopInfo = gachaInfo;
            currentIsMulti = isMulti;
            payGachaConfirm.gameObject.SetActive(value: true);
            payGachaConfirm.Initialize(gachaInfo, isMulti);
            payGachaConfirm.Open();
        }
    }

    /// <summary>
    /// Retry from the result view. The inventory-full popup takes priority over everything. After
    /// that comes the same balance check as pushHotGachaPay, but without isGinfo.
    /// </summary>
    public void pushGachaRetry(GachaShopInfo gachaInfo, bool isMulti)
    {
        if (GameDataCache.cardInventorySlots.Count >= GameDataCache.GUserStatus.inventoryMaxSlot)
        {
            if (SingletonMonoBehaviour<LobiRecManager>.Instance.IsCaptured)
            {
                s_isVideoShare = true;
            }
            cOverPopup.Open();
            coPopup.Initialize(GameDataCache.cardInventorySlots.Count, GameDataCache.GUserStatus.inventoryMaxSlot);
        }
        else
        {
            if (currentShopInfo == null)
            {
                return;
            }
            int haveNum = 0;
            if (currentShopInfo.gacha_type == 5)
            {
                haveNum = GameDataCache.GUserStatus.gpoint;
            }
            else if (currentShopInfo.gacha_type == 4 || currentShopInfo.gacha_type == 13)
            {
                haveNum = GameDataCache.getItemCountByItemList(currentShopInfo.pmndid);
            }
            else
            {
                haveNum = GameDataCache.getStoneNum();
            }
            if (haveNum < currentShopInfo.price)
            {
                openShortageInfo(currentShopInfo);
            }
            else
            {
                gachaConfirm(currentShopInfo, currentIsMulti);
            }
        }
    }

    /// <summary>
    /// Closes an open info view first, so the draw does not run behind it. It then clears backFunc,
    /// closes the dialog and draws with the selection stored by gachaConfirm.
    /// </summary>
    public void pushPayYes()
    {
        if (isGachaInfo)
        {
            isGachaInfo = !isGachaInfo;
            gachaInfo.gameObject.SetActive(isGachaInfo);
        }
        backFunc = null;
        payGachaConfirm.Close();
        StartCoroutine(lotGacha(currentShopInfo, currentIsMulti));
    }

    public void pushPayNo()
    {
        MBEDebug.Log("pushPayNo");
        if (!payGachaConfirm.IsOpen)
        {
            MBEDebug.Log("! IsOpen");
            return;
        }
        payGachaConfirm.Close();
    }

    /// <summary>
    /// Acts only after the result view's entry animation is finished. In skip mode with new cards
    /// and all items finished, it shows the remaining new cards. Once everything has finished, it
    /// closes the result the first time only. While items are still animating, it advances to the
    /// next one.
    /// </summary>
    public void pushGachaNext()
    {
        MBEDebug.Log("@ GachaShopScene : pushGachaNext");
        if (gachaResult.IsInAnimationFinished)
        {
            if (!isGachaNew && newInsList.Count > 0 && isSkipResultAnimation)
            {
                if (isGachaAnimationFinished)
                {
                    isGachaNew = true;
                    StartCoroutine(changeGachaNew());
                    isSkipResultAnimation = false;
                }
            }
            else if (isGachaAnimationFinished && !__isReset)
            {
                // __isReset stops repeated taps from starting the close animation twice, and also
                // makes the list rebuild.
                __isReset = true;
                StartCoroutine(finishGachaResultAnimation());
            }
            else if (!isGachaAnimationFinished)
            {
                gachaResult.pushAnimationNext();
            }
        }
    }

    /// <summary>
    /// Callback from the result view after each item animates. Once isSkip is seen, skip mode and
    /// the index stay fixed for the rest of the result. Without skip, a new card at this index
    /// opens its production scene, and otherwise the next item is animated.
    /// </summary>
    public void onFinishedItemAnimation(int index, bool isSkip)
    {
        currentAnimationIndex = (isSkipResultAnimation ? currentAnimationIndex : index);
        isSkipResultAnimation = (isSkipResultAnimation ? isSkipResultAnimation : isSkip);
        if (!isSkipResultAnimation)
        {
            List<MenuCardParam> pList = new List<MenuCardParam>();
            int i;
            // Only the card at the reported index is checked, so pList holds at most one card.
            for (i = 0; i < resultCardList.Length; i++)
            {
                if (i == index && newInsList.ContainsKey(resultCardList[i].instanceId))
                {
                    pList.Add(resultCardList[i]);
                }
            }
            MBEDebug.Log("@@/pList.Count = " + pList.Count);
            if (pList.Count > 0)
            {
                // getItemCount counts cards plus items, so 10 cards and 1 item make index 10 the
                // last one.
                if (index >= getItemCount() - 1)
                {
                    isGachaAnimationFinished = true;
                }
                isGachaNew = true;
                // The production scene is told which card to show and which scene to return to.
                // isGachaNew makes the return resume the animation.
                CharacterGetProductionScene.s_BackSceneName = "GachaShop";
                CharacterGetProductionScene.s_MenuCardParam = pList[0];
                StartCoroutine(cacheCaracterGet());
            }
            else if (index >= getItemCount() - 1)
            {
                MBEDebug.Log("this.isGachaAnimationFinished = true");
                isGachaAnimationFinished = true;
            }
            else
            {
                gachaResult.nextAnimation();
            }
        }
        else if (index >= getItemCount() - 1)
        {
            MBEDebug.Log("this.isGachaAnimationFinished = true");
            isGachaAnimationFinished = true;
            isGachaNew = false;
        }
        else
        {
            gachaResult.nextAnimationAll();
        }
    }

    /// <summary>
    /// Returns 0 when neither list was set, so before any draw the last index is -1.
    /// </summary>
    private int getItemCount()
    {
        int result = 0;
        if (resultCardList != null)
        {
            result += resultCardList.Length;
        }
        if (resultItemList != null)
        {
            result += resultItemList.Length;
        }
        return result;
    }

    /// <summary>
    /// Sets isFadeIn so the return fades back in, fades to black, then opens the production scene
    /// without resetting this cached scene.
    /// </summary>
    private IEnumerator cacheCaracterGet()
    {
        isFadeIn = true;
        OverlayUIController.FadeOut(0.25f, 0f, 0f, 0f, 1f, true);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
        SceneManager.Instance.SetNextSceneOnCache("CharacterGetProduction", isReset: false);
    }

    /// <summary>
    /// Collects new cards from the first skipped index onward. For example, with the index at 3 and
    /// new cards at 2 and 5, only card 5 is passed on.
    /// </summary>
    private IEnumerator changeGachaNew()
    {
        CharacterGetScene.s_BackSceneName = "GachaShop";
        List<MenuCardParam> pList = new List<MenuCardParam>();
        for (int i = currentAnimationIndex; i < resultCardList.Length; i++)
        {
            if (newInsList.ContainsKey(resultCardList[i].instanceId))
            {
                pList.Add(resultCardList[i]);
            }
        }
        CharacterGetScene.s_NewGetCardList = pList;
        isFadeIn = true;
        OverlayUIController.FadeOut(0.25f, 0f, 0f, 0f, 1f, true);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
        SceneManager.Instance.SetNextSceneOnCache("CharacterGet", isReset: false);
    }

    /// <summary>
    /// Closes the result with the tween. Because __isReset is set, the requested list phase
    /// rebuilds the panels. The header hidden during the result is shown again at the end.
    /// </summary>
    protected IEnumerator finishGachaResultAnimation()
    {
        __isReset = true;
        gachaResult.closeAnimation();
        MultiTweenerController tween = MultiTweenerController.GetTweener(base.gameObject, "base_all");
        tween.Play(playing: false);
        yield return StartCoroutine(tween.WaitTween());
        changeGachaPhase(GachaShopScene.GACHA_PHASE.GACHA_SHOP_LIST);
        setTitle(1);
        tween.Reset();
        tween.Play(playing: true);
        yield return StartCoroutine(tween.WaitTween());
        SceneManager.Instance.getHeaderFooterScene().gameObject.SetActive(value: true);
    }

    /// <summary>
    /// Back callback of the result view. It also closes a shortage view that may have been opened
    /// by a retry.
    /// </summary>
    public void finishGachaResult()
    {
        closeShortageInfo();
        StartCoroutine(finishGachaResultAnimation());
    }

    protected IEnumerator CloseScene()
    {
        yield return null;
    }

    /// <summary>
    /// Runs one draw. It works out whether a further draw is allowed, hides the UI and fades out,
    /// posts the shop id and multi flag, stores the returned cards, items and step progress, and
    /// hands the cards to the GachaPayNormal scene. The entry guard is released on every path that
    /// reaches the end.
    /// </summary>
    protected IEnumerator lotGacha(GachaShopInfo info, bool isMulti)
    {
        if (isEnableGacha)
        {
            isEnableGacha = false;
            if (info.gacha_type != 9)
            {
                // limit_count 0 means unlimited. Otherwise one more draw is offered only if the
                // count after this draw is still below the limit. For example, limit 3 with
                // lot_count 1 gives 2 < 3, which allows it, and lot_count 2 gives 3 < 3, which
                // does not. Step-up draws never offer it.
                if (info.limit_count == 0 || (info.limit_count != 0 && info.lot_count + 1 < info.limit_count))
                {
                    gachaResult.isOneMore = true;
                }
                else
                {
                    gachaResult.isOneMore = false;
                }
            }
            else
            {
                gachaResult.isOneMore = false;
            }
            gachaResult.closeAnimation();
            MultiTweenerController tween = MultiTweenerController.GetTweener(base.gameObject, "base_all");
            tween.Play(playing: false);
            yield return StartCoroutine(tween.WaitTween());

            OverlayUIController.FadeOut(0.25f, 0f, 0f, 0f, 1f, false);
            yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
            // The request sends "1" for a multi-draw and "0" for a single draw as form fields, not
            // JSON.
            string multiStr = isMulti ? "1" : "0";
            //API通信開始
            connector = gameObject.AddComponent<VoltConnect>();
            connector.setURL("https://api.game.example/app/api/lottery_shop/drow_shop");
            connector.setParam(0, "lo", info.lotteryshop_id.ToString());
            connector.setParam(0, "ml", multiStr);
            connector.setJsonPost(isJsonPost: false);
            connector.start<GachaData>();
            yield return StartCoroutine(connector.waitResult());
            GachaData res = connector.getResult<GachaData>();
            // Cleared before the response is read, so ids from an earlier draw never remain even
            // when this one fails.
            newInsList.Clear();
            if (res != null)
            {
                if (res.cardList != null)
                {
                    if (res.newInsList != null)
                    {
                        foreach (ulong newIns in res.newInsList)
                        {
                            newInsList.Add(newIns, value: true);
                        }
                    }
                    GameDataCache.updatePayItemCountByShopId(info.lotteryshop_id, res.payCount);
                    HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
                    hfScene.setAccountingStoneNum(GameDataCache.getStoneNum());
                    MenuCardParam[] cardList = res.cardList;
                    // Each card is written into the card slots and, if missing, into the picture
                    // book before the results are shown.
                    foreach (MenuCardParam card in cardList)
                    {
                        GameDataCache.setCardSlotParam(card);
                        if (!GameDataCache.isCardDataInPictureBook(card.manageId))
                        {
                            GameDataCache.setPictureData(card.createPictureBookCard(0));
                        }
                    }
                    resultCardList = res.cardList;
                    isGachaNew = false;
                    resultItemList = res.itemList;
                    currentShopInfo = info;
                    // More than one card goes to the result phase. One card returns straight to
                    // the list with a fade queued for when the scene comes back.
                    if (resultCardList.Length > 1)
                    {
                        changeGachaPhase(GachaShopScene.GACHA_PHASE.GACHA_RESULT);
                        setTitle(4);
                    }
                    else
                    {
                        changeGachaPhase(GachaShopScene.GACHA_PHASE.GACHA_SHOP_LIST);
                        setTitle(1);
                        isFadeIn = true;
                    }
                    // The draw animation plays in the cached GachaPayNormal scene. s_IsRare is
                    // true for categories 1, 4 and 5.
                    SceneManager.Instance.SetNextSceneOnCache("GachaPayNormal", isReset: false);
                    iconAtlasLoader.ClearAtlas();
                    if (info.category == 1 || info.category == 4 || info.category == 5)
                    {
                        GachaPayNormalScene.s_IsRare = true;
                    }
                    else
                    {
                        GachaPayNormalScene.s_IsRare = false;
                    }
                    GachaPayNormalScene.s_MenuCardParamList = resultCardList;
                    // Clearing isFirst makes the next NotifyChanged apply the phase chosen above
                    // when the scene returns.
                    isFirst = false;
                    SceneManager.Instance.getHeaderFooterScene().gameObject.SetActive(value: false);
                    __isReset = true;
                }
                if (res.stepInfo != null)
                {
                    GachaStepupInfo[] stepInfo = res.stepInfo;
                    foreach (GachaStepupInfo stepup in stepInfo)
                    {
                        GameDataCache.setGachaStepupInfo(stepup);
                    }
                }
                // The server reports the draw outside its period. The cached shop list is emptied
                // and the popup returns to the Start scene.
                if (res.isClose)
                {
                    GameDataCache.gachaShopList.Clear();
                    yield return StartCoroutine(OpenPopupCommon("期間エラー", "期間外の開発を行ったため、開発を実行できませんでした。\nタイトル画面に戻ります。", "Start"));
                }
            }
            else
            {
                yield return StartCoroutine(OpenPopupCommon("通信エラー", "通信に失敗しました", "Start"));
            }
            UnityEngine.Object.Destroy(connector);
            connector = null;
            isEnableGacha = true;
        }
    }

    /// <summary>
    /// Calls the stored close handler and restores the list title. When none is set, it marks the
    /// recording for sharing and goes home.
    /// </summary>
    public void pushBackButton()
    {
        MBEDebug.Log("pushBackButton");
        if (backFunc != null)
        {
            backFunc();
            setTitle(1);
        }
        else
        {
            s_isVideoShare = true;
            SceneManager.Instance.SetNextSceneAdditive("home", true);
        }
    }

    /// <summary>
    /// Info button callback from the panels. It stores the entry that onOpenGachaInfoAnimation
    /// shows.
    /// </summary>
    public void showGachaInfo(GachaShopInfo info)
    {
        currentShopInfo = info;
        pushGachaInfoYes();
    }

    public void pushGachaInfoYes()
    {
        StartCoroutine(onOpenGachaInfoAnimation());
    }

    /// <summary>
    /// Does nothing while the confirmation dialog is open. Otherwise it sets isGachaInfo and the
    /// back handler, tweens out, swaps the list for the info view of currentShopInfo and tweens
    /// back in.
    /// </summary>
    private IEnumerator onOpenGachaInfoAnimation()
    {
        if (payGachaConfirm.IsOpen)
        {
            MBEDebug.Log("IsOpen");
        }
        else
        {
            hotInfoConfirm.Close();
            isGachaInfo = true;
            backFunc = pushGachaInfoButton;
            MultiTweenerController tween = MultiTweenerController.GetTweener(base.gameObject, "base_all");
            tween.Play(playing: false);
            yield return StartCoroutine(tween.WaitTween());
            setTitle(2);
            gachaInfo.gameObject.SetActive(value: true);
            gachaInfo.createInfo(currentShopInfo);
            gachaListView.SetActive(value: false);
            collider.SetColliderEnabled(enabled: false);
            tween.Reset();
            tween.Play(playing: true);
            yield return StartCoroutine(tween.WaitTween());
        }
    }

    public void pushGachaInfoNo()
    {
        hotInfoConfirm.Close();
        collider.SetColliderEnabled(enabled: false);
    }

    /// <summary>
    /// Delay helpers that switch the collider or isEnableButton only after the given number of
    /// seconds.
    /// </summary>
    private IEnumerator waitColliderEnable(bool isEnable, float wait)
    {
        yield return new WaitForSeconds(wait);
        collider.SetColliderEnabled(isEnable);
    }

    private IEnumerator waitButtonEnable(float wait)
    {
        isEnableButton = false;
        yield return new WaitForSeconds(wait);
        isEnableButton = true;
    }

    /// <summary>
    /// Toggle shared by the back handler and the info close button. It is ignored while the offer
    /// view is open. The back handler stays set only while the info view remains open after the
    /// toggle.
    /// </summary>
    public void pushGachaInfoButton()
    {
        if (isGachaOffer)
        {
            return;
        }
        payGachaConfirm.Close();
        isGachaInfo = !isGachaInfo;
        backFunc = pushGachaInfoButton;
        if (!isGachaInfo)
        {
            backFunc = null;
        }
        StartCoroutine(onCloseGachaInfoAnimation());
    }

    /// <summary>
    /// Tweens out, shows either the list or the info view depending on isGachaInfo, and tweens back
    /// in with the list title.
    /// </summary>
    private IEnumerator onCloseGachaInfoAnimation()
    {
        MultiTweenerController tween = MultiTweenerController.GetTweener(base.gameObject, "base_all");
        tween.Play(playing: false);
        yield return StartCoroutine(tween.WaitTween());
        gachaListView.SetActive(!isGachaInfo);
        gachaInfo.gameObject.SetActive(isGachaInfo);
        setTitle(1);
        tween.Reset();
        tween.Play(playing: true);
        yield return StartCoroutine(tween.WaitTween());
    }

    /// <summary>
    /// Offers are not opened on top of the info view.
    /// </summary>
    public void showGachaOffer(GachaShopInfo info)
    {
        if (!isGachaInfo)
        {
            StartCoroutine(onGachaOfferAnimation(info));
        }
    }

    /// <summary>
    /// Marks the offer view open and points back at its toggle before the tween, then replaces the
    /// list with the offer content for the entry.
    /// </summary>
    public IEnumerator onGachaOfferAnimation(GachaShopInfo info)
    {
        isGachaOffer = true;
        backFunc = pushGachaOfferButton;
        MultiTweenerController tween = MultiTweenerController.GetTweener(base.gameObject, "base_all");
        tween.Play(playing: false);
        yield return StartCoroutine(tween.WaitTween());
        setTitle(3);
        gachaOffer.gameObject.SetActive(value: true);
        gachaOffer.Initialize(info);
        gachaListView.SetActive(value: false);
        tween.Reset();
        tween.Play(playing: true);
        yield return StartCoroutine(tween.WaitTween());
    }

    /// <summary>
    /// Same toggle pattern as pushGachaInfoButton, but for the offer view.
    /// </summary>
    public void pushGachaOfferButton()
    {
        isGachaOffer = !isGachaOffer;
        backFunc = pushGachaOfferButton;
        if (!isGachaOffer)
        {
            backFunc = null;
        }
        StartCoroutine(onCloseGachaOffer());
    }

    public IEnumerator onCloseGachaOffer()
    {
        MultiTweenerController tween = MultiTweenerController.GetTweener(base.gameObject, "base_all");
        tween.Play(playing: false);
        yield return StartCoroutine(tween.WaitTween());
        gachaListView.SetActive(!isGachaOffer);
        gachaOffer.gameObject.SetActive(isGachaOffer);
        setTitle(1);
        tween.Reset();
        tween.Play(playing: true);
        yield return StartCoroutine(tween.WaitTween());
    }

    /// <summary>
    /// The three navigation buttons each start a load with a fixed mask, show the header again and
    /// open their target scene.
    /// </summary>
    public void pushRankUpInventoryButton()
    {
        SceneManager.Instance.multiLoad(153uL);
        SceneManager.Instance.getHeaderFooterScene().gameObject.SetActive(value: true);
        SceneManager.Instance.SetNextSceneAdditive("ShopParent", true);
    }

    public void pushPowerupButton()
    {
        SceneManager.Instance.multiLoad(201uL);
        SceneManager.Instance.getHeaderFooterScene().gameObject.SetActive(value: true);
        SceneManager.Instance.SetNextSceneAdditive("Composition", true);
    }

    public void pushSellButton()
    {
        SceneManager.Instance.multiLoad(137uL);
        SceneManager.Instance.getHeaderFooterScene().gameObject.SetActive(value: true);
        SceneManager.Instance.SetNextSceneAdditive("CharacterSale", true);
    }

    public void pushWebViewClose()
    {
        WebView.hide();
        WebViewPanal.SetActive(value: false);
    }

    /// <summary>
    /// Loads a gacha page whose path is the given string appended to a fixed base address.
    /// </summary>
    public void pushWebViewOpen(string url)
    {
        WebViewPanal.SetActive(value: true);
        WebView.Load(clear: true);
        WebView.loadUrl("https://api.game.example/app/GachaPage/" + url);
    }

    /// <summary>
    /// Stops at a notice when no stone products are listed. Otherwise it opens the shop on its sale
    /// phase and shows the header if the result had hidden it.
    /// </summary>
    public void pushPayShop()
    {
        List<ShopInfo> infoList = GameDataCache.getShopByCategoryArray(1, false, true);
        if (infoList.Count <= 0)
        {
            payShortageInfo.Close();
            OverlayUIController.OpenPopup("お知らせ", "現在、家電石は販売しておりません。", null, null);
            return;
        }
        SceneManager.Instance.multiLoad(153uL);
        ShopScene.staticPhase = ShopScene.SHOP_PHASE.SHOP_SALE;
        SceneManager.Instance.SetNextSceneAdditive("ShopParent", true);
        HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
        if ((bool)hfScene && !hfScene.gameObject.activeSelf)
        {
            hfScene.gameObject.SetActive(value: true);
        }
    }

    /// <summary>
    /// Values start at 1. GACHA_NEW has no case of its own in onChangeGachaPhase and falls through
    /// to the default branch.
    /// </summary>
    public enum GACHA_PHASE
    {
        GACHA_SHOP_LIST = 1,
        GACHA_LOT,
        GACHA_RESULT,
        GACHA_NEW
    }

    /// <summary>
    /// Type of backFunc: a close handler with no arguments that pushBackButton calls.
    /// </summary>
    private delegate void backButtonFunction();
}
