/*
 * CommunityItemInfo holds one community row's destination type, sort number, image name and link.
 * communityListItem loads that image from an asset bundle by resource name. When pressed, it
 * passes the type and url to the callback that the scene set.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// コミュニティに関する情報.
/// </summary>
[System.Serializable]
public class CommunityItemInfo {

    /// <summary>
    /// タップした時の遷移先.
    /// </summary>
    public int type;

    /// <summary>
    /// ソート番号.
    /// </summary>
    public int sortNo;

    /// <summary>
    /// 画像リソース名.
    /// </summary>
    public string resource;

    /// <summary>
    /// リンク先URL.
    /// </summary>
    public string url;

    public CommunityItemInfo() {
        type = 0;
        sortNo = 0;
        resource = string.Empty;
        url = string.Empty;
    }
}

public class communityListItem : MonoBehaviour {
    private UIAtlas itemAtlas;
    [SerializeField]
    private CommunityItemInfo item;
    [SerializeField]
    private UITexture imageTex;
    private bool isLoading = false;

    public delegate void PushItem(int type, string url);

    private PushItem onPushItem;

    public PushItem onPushItemFunc {
        set { onPushItem = value; }
    }

    private IEnumerator setItemImage(string _res) {
        // The bundle path is built as Community/<resource>.ast.
        string filePath = "Community/" + _res + ".ast";
        yield return StartCoroutine(AssetBundleManager.Instance.LoadSingle(filePath, typeof(Texture2D), true));
        Texture2D tex = AssetBundleManager.Instance.GetMainAsset(filePath, typeof(Texture2D)) as Texture2D;
        // The texture is assigned only after loading ends, so SetData returns before the image
        // appears.
        imageTex.mainTexture = tex;
    }

    public void SetData(CommunityItemInfo item) {
        this.item = item;
        StartCoroutine(setItemImage(item.resource));
    }

    public void pushButton() {
        // A press before any callback has been set does nothing.
        if (onPushItem != null) {
            onPushItem(item.type, item.url);
        }
    }
}
