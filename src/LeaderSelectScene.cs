/*
 * Drives the leader-select tutorial scene. On load it fetches a card list from the server and
 * loads icon atlases for all the cards. It then binds each card to the icon and texture slot at
 * the same index, routing icon taps to LeaderSelectController, selects the second card and fades
 * in. Confirming through the popup calls sendSelect, which reports the chosen card's manageId and
 * tutorial progress and then queues the first home scene. getData and sendSelectCharacter share
 * the isSend flag, so whichever starts second returns at once while the other is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using libmwf;

public class LeaderSelectScene : Scene {

    private class LeaderSelectData : libmwf.Connect.DataInterface {
        public MenuCardParam[] cardList;
    }

    private const string API_ROOT_LEADER_SELECT = "tutorial/get_leader_select_card";

    [SerializeField]
    private PopupYesNo appointmentPopup;
    [SerializeField]
    private LeaderSelectController selectContoroller;
    [SerializeField]
    private List<IconBase> iconList;
    [SerializeField]
    private List<LeaderSelectCardTexture> textureList;
    [SerializeField]
    private SlideMoverObject mover;

    private IconAtlasLoader iconAtlasLoader;
    private VoltConnect Vconnect;
    private bool isSend = false;

    /// <summary>
    /// The connection component is added once and reused, and it is disposed here and again at the
    /// end of each fetch.
    /// </summary>
    protected override void Initialize() {
        if(Vconnect == null) {
            Vconnect = gameObject.AddComponent<VoltConnect>();
        }
        Vconnect.dispose();
    }


    protected override IEnumerator LoadCoroutine() {
        if(iconAtlasLoader == null) {
            iconAtlasLoader = gameObject.AddComponent<IconAtlasLoader>();
        }

        yield return StartCoroutine(getData());

        // フェードイン
        OverlayUIController.FadeIn(0.15f);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());


        TutorialResultResponse response = new TutorialResultResponse();
    }

    protected override IEnumerator EndCoroutine() {

        // フェードアウト
        OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);
        yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
    }

    public void pushAppointment(){
        appointmentPopup.Open();
    }

    public void sendSelect(){
        StartCoroutine(sendSelectCharacter());
    }

    /// <summary>
    /// isSend is cleared at the end whether or not data arrived; when the result is null, no slot
    /// is bound and the selection is left unset.
    /// </summary>
    private IEnumerator getData() {
        if(isSend) {
            yield break;
        }
        isSend = true;

        Vconnect.setURL("https://api.game.example/app/api/" + API_ROOT_LEADER_SELECT);
        Vconnect.setJsonPost(false);
        Vconnect.start<LeaderSelectData>();
        yield return StartCoroutine(Vconnect.waitResult());

        LeaderSelectData data = Vconnect.getResult<LeaderSelectData>();

        if(data != null) {

            List<string> resourceList = new List<string>();
            foreach (MenuCardParam card in data.cardList) {
                resourceList.Add(card.resource);
            }
            // Every card's atlas is loaded in one call before the binding loop, so
            // AtlasFromCardName can resolve each card inside it.
            yield return StartCoroutine(iconAtlasLoader.LoadAtlas(resourceList.ToArray()));

            for(int i = 0; i < data.cardList.Length; i++) {

                // カードの数がデータ領域以上になったらループを抜ける
                if(iconList.Count <= i || textureList.Count <= i) {
                    break;
                }

                // The icon stores its MenuCardParam so LeaderSelectController.touchEvent can read
                // it back on a tap.
                iconList[i].gameObject.GetComponent<IconCardParameter>().setMenuCardParam(data.cardList[i]);
                iconList[i].setAtlas(
                    iconAtlasLoader.AtlasFromCardName(data.cardList[i].resource),
                    data.cardList[i].resource + "_iconlist"
                );
                iconList[i].setTouchEvent("touchEvent", "touchEvent",
                 selectContoroller.gameObject);

                yield return StartCoroutine(textureList[i].setParameter(
                    data.cardList[i].resource,
                    data.cardList[i].attribute,
                    data.cardList[i].rare)
                    );
            }

            // Index 1 is the starting selection for both the controller and the slider, so the
            // response must hold at least two cards.
            selectContoroller.initialize(data.cardList[1]);
            mover.initialize(1);
        }
        Vconnect.dispose();
        isSend = false;
    }

    private IEnumerator sendSelectCharacter(){

        if(isSend) {
            yield break;
        }
        isSend = true;

        TutorialResultResponse response = new TutorialResultResponse();
        // The three server calls are awaited in sequence before the scene change is requested. The
        // same response object is passed to the first and the third call.
        yield return StartCoroutine(VoltAPI.getInstance.createTutorialParameter(selectContoroller.SelectMenuCardParam.manageId, response));
        yield return StartCoroutine(VoltAPI.getInstance.updateTutorialParameter(3000109, null));
        yield return StartCoroutine(VoltAPI.getInstance.tutorialProgressReport(3, 1, response));

        SceneManager.Instance.SetNextScene(TutorialDefine.getChangeSceneName(TutorialDefine.TUTORIAL_TYPE.FIRST_HOME));

        isSend = false;
    }
}
