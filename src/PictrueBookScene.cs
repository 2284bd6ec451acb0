/*
 * Hosts the picture-book list. LoadCoroutine waits out earlier multi connections, runs a multiLoad
 * and waits again, then collects cached cards that have a resource. It initializes the list,
 * reapplies the current filter through narrowPopupWindow, fades in, plays the tweener, and sets
 * the header message. EndCoroutine reverses the tween and fade, then clears the loaded atlases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PictrueBookScene : Scene {
    public PictrueBookList pictrueBookList;
    /// <summary>
    /// Set true once loading starts and cleared when leaving. While true, NotifyChanged fades the
    /// overlay back in.
    /// </summary>
    private bool isCharacterDetail;

    [SerializeField]
    private IPopupBase narrowWindow;

    [SerializeField]
    public NarrowPopupWindow narrowPopupWindow;

    protected override void Initialize()
    {
        SceneManager.Instance.SetBackGroundScene("homeBG");
        SceneManager.Instance.SetAdditiveScene("headerandfooter");
    }

    protected override IEnumerator LoadCoroutine()
    {
        // The first wait lets earlier multi connections finish before the new multiLoad. The
        // second waits for that load, and GameDataCache.PictureBook is read only after it.
        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));
        SceneManager.Instance.multiLoad(256, 0, null, false, true, string.Empty, true);
        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType(ConnectorManager.CONNECT_MULTI));

        isCharacterDetail = true;

        var tmpCardList = new List<PictureBookCard>();
        foreach (KeyValuePair<ulong, PictureBookCard> tmp in GameDataCache.PictureBook)
        {
            // Cards with a null or empty resource are left out, since icons are looked up by
            // resource.
            if (tmp.Value.resource == null || tmp.Value.resource.Length <= 0)
            {
                continue;
            }
            tmpCardList.Add(tmp.Value);
        }

        yield return StartCoroutine(pictrueBookList.initialize(tmpCardList));

        // Comes after initialize because filtering needs characterCardList. It sends the last
        // chosen filter id to the list again.
        narrowPopupWindow.ForceUpdate();

        OverlayUIController.FadeIn();
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());
        // Not awaited, so the header setup below runs while the tween plays.
        StartCoroutine(pictrueBookList.playTweener(true));

        fButtonEnable = true;

        yield return StartCoroutine(SceneManager.Instance.waitLoadHeaderFooter(5.0f));

        HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
        string[] tmpMessages = {"出会ったことのある家電少女の情報を確認できます。"};
        hfScene.setNavigateMessage(tmpMessages);
    }

    protected override IEnumerator EndCoroutine()
    {
        isCharacterDetail = false;
        yield return StartCoroutine(pictrueBookList.playTweener(false));
        OverlayUIController.FadeOut(0.15f, 0, 0, 0, 1.0f, true);
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());
        // Atlases are cleared only after the fade-out completes.
        pictrueBookList.iconAtlasLoader.ClearAtlas();
    }

    public override void NotifyChanged()
    {
        if (isCharacterDetail == true)
        {
            OverlayUIController.FadeIn();
        }
    }

    public void pushReturnButton() 
    {
        isCharacterDetail = false;
        SceneManager.Instance.SetNextSceneAdditive("OtherMenu", true);
    }

    public void pushNarrow()
    {
        narrowWindow.Open();
    }
}
