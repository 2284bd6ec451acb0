/*
 * Handles taps on one deck slot card in the deck edit screen. setParameter must be called first,
 * because the touch callbacks read the slot, deck data, card and scene it stores. Start attaches a
 * TouchUtility and registers two callbacks by method name. Holding the card fades out and opens
 * the card's detail scene. A short release stores the deck and slot in the character select
 * scene's shared selection and moves to that scene.
 */
using UnityEngine;
using System.Collections;

public class CardTouchBehavior : MonoBehaviour {
    
    /// <summary>
    /// Index of the slot this card stands for; sent to the shared selection on a short release.
    /// </summary>
    public int slotNumber = 0;
    
    /// <summary>
    /// Owning edit scene, set by setParameter; its tween plays out before the move to character
    /// select.
    /// </summary>
    private DeckEditScene scene = null;
    
    /// <summary>
    /// Seconds passed to both touch callbacks as their timing threshold.
    /// </summary>
    [SerializeField] private float WaitTime = 0.2f;
    /// <summary>
    /// Deck this slot belongs to; handed to the character select selection on a short release.
    /// </summary>
    [SerializeField] private DeckEditData.DeckDeta deckData = null;
    [SerializeField] private UIDragScrollView scrollView = null;
    
    private StopWatch touchStopWatch = new StopWatch();
    private TouchUtility touchUtil = null;

    /// <summary>
    /// Card shown in this slot; null means the slot is empty, and a hold then does nothing.
    /// </summary>
    private MenuCardParam menuCardParam = null;
    
    /// <summary>
    /// Must run before any touch arrives, since both callbacks read these values.
    /// </summary>
    public void setParameter(int slotNumber, DeckEditData.DeckDeta data, MenuCardParam menuCardParam, DeckEditScene editScene) {
        this.slotNumber = slotNumber;
        this.deckData = data;
        this.menuCardParam = menuCardParam;
        scene = editScene;
    }
    
    void Start () {
        // The TouchUtility is created at runtime, so each card carries its own touch tracking.
        touchUtil = this.gameObject.AddComponent<TouchUtility>();
        touchUtil.SetScrollViewBehavior(scrollView, TouchUtility.SCROLLVIEW_BEHAVIOR.MULTI);
        // Callbacks are bound by name, so renaming OnStillTouch or OnShortRelease unhooks them.
        this.touchUtil.AddTouchCallback( TouchUtility.TOUCH_STATUS.STILL_HOLD , WaitTime , "OnStillTouch" );
        this.touchUtil.AddTouchCallback( TouchUtility.TOUCH_STATUS.STILL_RELEASE , WaitTime , "OnShortRelease" );
    }
    
    // Update is called once per frame
    void Update () {
    
    }
    
    void OnPress(){
    }
    void OnStillTouch(){
        // An empty slot has no card detail to show, so the hold is ignored.
        if (menuCardParam == null) {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common3", 0.5f);
        StartCoroutine(ToDetailScene());
    }
    void OnShortRelease(){
        // Writes to a static shared selection, which the character select scene reads after the
        // switch.
        DeckEdit_CharSelectScene.s_SelectDeck.setDeck(this.deckData);
        DeckEdit_CharSelectScene.s_SelectDeck.selectSlot(this.slotNumber);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Common3", 0.5f);
        StartCoroutine(ToSelectScene());
    }

    IEnumerator ToSelectScene(){
        DeckEditScene.isSend = false;
        // Queues the next scene; the tween below only plays the out animation of this screen.
        SceneManager.Instance.SetNextSceneOnCache( "DeckEdit_CharacterSelect", true );
		DeckEdit_CharSelectScene.isIndividual = true;
        yield return StartCoroutine(scene.tweenPlay(false));
    }

    IEnumerator ToDetailScene() {
        // Fades to opaque black over 0.15 seconds and waits before switching scenes.
        OverlayUIController.FadeOut(0.15f, 0.0f, 0.0f, 0.0f, 1.0f, false);
        yield return StartCoroutine( SingletonMonoBehaviour< OverlayUIController >.Instance.waitFade() );
        DeckEditScene.isSend = false;
        DeckEditScene.isOnline = false;
        // Tells the detail scene where to return and which card to show.
        CharacterDetailScene.backSceneName = "DeckEdit";
        CharacterDetailScene.s_MenuCardParam = menuCardParam;
        SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", true);
    }
}
