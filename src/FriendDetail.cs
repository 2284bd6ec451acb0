/*
 * A detail panel for a friend's leader card. Initialize fills in the user name, waits for the
 * leader's master data from GameDataCache, writes the stats, skill texts and friend ID, starts
 * loading the card texture without waiting, stores the button callback and then calls onFinish.
 * Open and Close play the "friend_detail" tween forward or backward and turn the panel's colliders
 * on or off. The three buttons report 1, 2 or 3 through the stored callback.
 */
using UnityEngine;
using System.Collections;

public class FriendDetail : MonoBehaviour {
    public delegate void onPushItem(int buttonType);

    [SerializeField]
    ColliderPanelController cctrl;
    
    //Cache
    [SerializeField]
    UILabel UserNameText;
    [SerializeField]
    UILabel CardNameText;
    [SerializeField]
    UILabel UserIdText;
    
    [SerializeField]
    CardTexture cardTexture;

    [SerializeField]
    UILabel CardLvText;
    [SerializeField]
    UILabel CardHPText;
    [SerializeField]
    UILabel CardAPText;
    [SerializeField]
    UILabel CardRPText;

    [SerializeField]
    UILabel skillName;
    [SerializeField]
    UILabel skillDetail;

    [SerializeField]
    UILabel leaderSkillName;
    [SerializeField]
    UILabel leaderSkillDetail;
	
    onPushItem onPushItemFunc;
	
	void Awake () 
	{
		// Clears the labels so no template text appears before Initialize fills them.
		UserNameText.text = string.Empty;
		CardNameText.text = string.Empty;
	}
    
    public void Open()
    {
        MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "friend_detail");
        if (tween != null)
        {
            tween.Play(true);
        }
        cctrl.SetColliderEnabled(true);
    }

    public void Close()
    {
        MultiTweenerController tween = MultiTweenerController.GetTweener(this.gameObject, "friend_detail");
        if (tween != null)
        {
            tween.Play(false);
        }
        cctrl.SetColliderEnabled(false);
    }
    
    public IEnumerator Initialize(ActiveUserStatus activeData, onPushItem func, EventDelegate.Callback onFinish)
    {
		UserNameText.text = activeData.name;

		// The callback writes the fetched master data back onto activeData.leader, and the lines
		// below read it from there, so this wait must finish first.
		yield return StartCoroutine(GameDataCache.getMasterDataByManageId(activeData.leader.manageId, delegate(CardMasterParams result) 
		{ 
			activeData.leader.master = result;
		}));

        CardNameText.text = activeData.leader.master.display_name;

        CardLvText.text = activeData.leader.level.ToString();
        CardHPText.text = activeData.leader.hitpoint.ToString();
        CardAPText.text = activeData.leader.attack.ToString();
        CardRPText.text = activeData.leader.recovery.ToString();
		
        // 機能
        if (activeData.leader.master.characterSkillData != null) {
            // Only the first entry of the character skill array is shown.
            skillName.text = "機能：" + activeData.leader.master.characterSkillData[0].displayName;
            skillDetail.text = activeData.leader.master.characterSkillData[0].explanation;
        } else {
            skillName.text = "機能：なし";
            skillDetail.text = string.Empty;
        }

        // リーダー機能
        if (activeData.leader.master.leaderSkillData != null) {
            leaderSkillName.text = "リーダー機能：" + activeData.leader.master.leaderSkillData.displayName;
            leaderSkillDetail.text = activeData.leader.master.leaderSkillData.explanation;
        } else {
            leaderSkillName.text = "リーダー機能：なし";
            leaderSkillDetail.text = string.Empty;
        }
		

        // The friend code is passed to StringUtility.SplitByCount with a count of 3 and a space
        // separator before being shown after "ID:".
        UserIdText.text = "ID:"+StringUtility.SplitByCount(activeData.friendCode, 3, " ");

		// とりあえずここで初期化しておく。
		cardTexture.Texture.mainTexture = (Texture)null;
		// This coroutine is started but not awaited, so onFinish below can run before the card
		// image appears.
		StartCoroutine(resourceLoad(activeData.leader.resource, CardTexture.CardType.Battle));
		
		onPushItemFunc = func;
		
		onFinish();
    }

    void Update() { }

    //! 次へボタンイベント
    public void pushNextButton()
    {
        // The buttons do nothing until Initialize has stored a callback.
        if (onPushItemFunc != null)
        {
            onPushItemFunc(1);
        }
    }

    //! キャラクター詳細ボタンイベント
    public void pushCharacterDetailButton()
    {
        if (onPushItemFunc != null)
        {
            onPushItemFunc(2);
        }
    }

    //! 閉じるボタンイベント
    public void pushCloseButton()
    {
        if (onPushItemFunc != null)
        {
            onPushItemFunc(3);
        }
    }

	public IEnumerator resourceLoad(string resource, CardTexture.CardType type)
	{
		// The bundle manager's cache is checked first; the bundle is loaded only when the texture
		// is missing, and then it is read again.
		Texture2D texture = AssetBundleManager.Instance.GetMainAsset(CardTexture.getAssetBundlePath(resource, type), typeof(Texture2D)) as Texture2D;
		
		if (texture == null)
		{
			yield return StartCoroutine(AssetBundleManager.Instance.LoadSingle(CardTexture.getAssetBundlePath(resource, type), typeof(Texture2D), true));
			texture = AssetBundleManager.Instance.GetMainAsset(CardTexture.getAssetBundlePath(resource, type), typeof(Texture2D)) as Texture2D;
		}
		
	    // If the texture is still missing, the card image stays cleared as it was set in
	    // Initialize.
	    if (texture != null)
	    {
			yield return StartCoroutine(cardTexture.Load(texture));
	    }
	}
}
