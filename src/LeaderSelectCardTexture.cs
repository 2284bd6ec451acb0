/*
 * Loads a card's full artwork and then its background texture as one coroutine, which
 * LeaderSelectScene waits on for each card slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderSelectCardTexture : MonoBehaviour {

    [SerializeField]
    private CardTexture fullTexture;
    [SerializeField]
    private UITexture backGround;

    /// <summary>
    /// The background load starts only after the artwork coroutine finishes, so a caller that
    /// yields on this sees both textures assigned.
    /// </summary>
    public IEnumerator setParameter(string resource, AppDefine.ChipAttribute attribute, int rare){
        yield return StartCoroutine(fullTexture.Load(resource, CardTexture.CardType.Full, true));
        yield return StartCoroutine(changeBackGround(attribute, rare));
    }

    private IEnumerator changeBackGround(AppDefine.ChipAttribute attribute, int rare){

        // rare is cast to AppDefine.Rarity, and the path and file name are built from the same
        // attribute and rarity pair so they name one asset to load and then fetch.
        string filePath = AppDefine.getCardBackGroundImagePath(attribute, (AppDefine.Rarity)rare);
        string fileName = AppDefine.getCardBackGroundImageFileName(attribute,  (AppDefine.Rarity)rare);
        yield return StartCoroutine(AssetBundleManager.Instance.LoadSelect(filePath, fileName, typeof(Texture2D)));
        Texture2D t = AssetBundleManager.Instance.GetAsset(filePath, fileName, typeof(Texture2D)) as Texture2D;
        backGround.mainTexture = t;
    }
}
