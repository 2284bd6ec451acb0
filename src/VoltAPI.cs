using UnityEngine;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Collections.Generic;
using System;

public class VoltAPI : MonoBehaviour
{
    private static VoltAPI m_instance;

    public static ulong apiFlag = AppDefine.MULTI_API_BIT_USER_DATA | AppDefine.MULTI_API_BIT_QUEST_NORMAL | AppDefine.MULTI_API_BIT_QUEST_EVENT | AppDefine.MULTI_API_BIT_CARD_INVENTORY |
        AppDefine.MULTI_API_BIT_SHOP | AppDefine.MULTI_API_BIT_GACHA | AppDefine.MULTI_API_BIT_LIMITBREAK | AppDefine.MULTI_API_BIT_DECKLIST | AppDefine.MULTI_API_BIT_PICTUREBOOK |
        AppDefine.MULTI_API_BIT_NAVIGATETEXT | AppDefine.MULTI_API_BIT_EVOL_MATLIST | AppDefine.MULTI_API_BIT_EVOL_RECIPELIST
        | AppDefine.MULTI_API_BIT_HEADERFOOTER_DATA |
        AppDefine.MULTI_API_BIT_MAIN_APPINFO | AppDefine.MULTI_API_BIT_MAIN_STARTDATA | AppDefine.MULTI_API_BIT_MAIN_ASSETVERSION
        | AppDefine.MULTI_API_BIT_MATERIAL_ITEM_LIST | AppDefine.MULTI_API_BIT_MATERIAL_MASTER_LIST;

    public static VoltAPI getInstance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject result = new GameObject("VoltAPI");
                m_instance = result.AddComponent<VoltAPI>();
            }
            return m_instance;
        }
    }

    private bool OnRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
        MBEDebug.LogWarning("+++ OnRemoteCertificateValidationCallback ");
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    private ulong serverStatus = 0;
    public ulong ServerStatus
    {
        set
        {
            serverStatus = serverStatus | value;
        }
    }

    private bool isFirstMultiConnection = true;
    public bool IsFirstMultiConnection {
        get { return isFirstMultiConnection; }
    }



    void Awake() {
        DontDestroyOnLoad(this.gameObject);
    }

    /**
     * @brief ---マルチデータ取得API---
     * 	起動時、ロード中、ハードリンク時に一括でデータ取得
     */
    public IEnumerator multiLoad(ulong callApiFlag = 0, ulong resetCallApi = 0, P_GET[] plist = null, string errorChangeScene = "", bool isErrorPop = true) {
        ulong callFlag = (callApiFlag == 0 && resetCallApi == 0) ? VoltAPI.apiFlag : callApiFlag;
        if (GameDataCache.cardMaster.Count == 0) resetCallApi |= AppDefine.MULTI_API_BIT_CARD_MASTER_LIST;
        //サーバのサブステータスを見て、取得要否に影響するデータクリア
        if ((serverStatus & AppDefine.SERVER_CHECK_STATUS) != 0) {
            GameDataCache.GUserStatus = null;
        }
        if ((serverStatus & AppDefine.SERVER_ROOM_CHECK_STATUS) != 0) {
            GameDataCache.PictureBook.Clear();
        }
        if ((serverStatus & AppDefine.SERVER_QUEST_LIMIT_NORMAL_STATUS) != 0) {
            GameDataCache.normalQuestParamList.Clear();
        }
        if ((serverStatus & AppDefine.SERVER_QUEST_LIMIT_EVENT_STATUS) != 0) {
            GameDataCache.eventQuestParamList.Clear();
        }
        if ((serverStatus & AppDefine.SERVER_SHOP_STATUS) != 0) {
            GameDataCache.shopDataClear();
        }
        if ((serverStatus & AppDefine.SERVER_GACHASHOP_STATUS) != 0) {
            GameDataCache.gachaShopList.Clear();
        }
        if ((serverStatus & AppDefine.SERVER_INVENTORY_CARD_STATUS) != 0) {
            GameDataCache.itemList.Clear();
            if ((callFlag & AppDefine.MULTI_API_BIT_USER_DATA) > 0) {
                resetCallApi |= AppDefine.MULTI_API_BIT_ITEM_LIST;
            }
        }
        if ((serverStatus & AppDefine.SERVER_HOME_CHECK_STATUS) != 0) {
            GameDataCache.HFData = null;
            resetCallApi |= AppDefine.MULTI_API_BIT_HEADERFOOTER_DATA;
        }
        if ((serverStatus & AppDefine.SERVER_CARD_MASTER_STATUS) != 0) {
            GameDataCache.cardMaster.Clear();
            resetCallApi |= AppDefine.MULTI_API_BIT_CARD_MASTER_LIST;
        }

        //データ存在チェックして取得なしパラメータを切る
        if (GameDataCache.GUserStatus != null) {
            callFlag &= ~AppDefine.MULTI_API_BIT_USER_DATA;
        }
        if (GameDataCache.shopList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_SHOP;
        }
        if (GameDataCache.gachaShopList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_GACHA;
        }
        if (GameDataCache.normalQuestParamList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_QUEST_NORMAL;
        }
        if (GameDataCache.eventQuestParamList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_QUEST_EVENT;
        }
        if (GameDataCache.LBSubList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_LIMITBREAK;
        }
        if (GameDataCache.cardInventorySlots.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_CARD_INVENTORY;
        }
        if (GameDataCache.deckList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_DECKLIST;
        }
        if (GameDataCache.PictureBook.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_PICTUREBOOK;
        }
        if (GameDataCache.navigateTextList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_NAVIGATETEXT;
        }
        if (GameDataCache.EvolutionMaterial.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_EVOL_MATLIST;
        }
        if (GameDataCache.SupportData != null) {
            callFlag &= ~AppDefine.MULTI_API_BIT_SUPPORT_LIST;
        }
        if (GameDataCache.EvolutionRecipe.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_EVOL_RECIPELIST;
        }
        if (GameDataCache.itemList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_ITEM_LIST;
        }
        if (GameDataCache.materialItemList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_MATERIAL_ITEM_LIST;
        }
        if (GameDataCache.materialMasterList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_MATERIAL_MASTER_LIST;
        }
        if (GameDataCache.MailList != null) {
            callFlag &= ~AppDefine.MULTI_API_BIT_MAIL_LIST;
        }
        if (GameDataCache.FriendRequestList != null) {
            callFlag &= ~AppDefine.MULTI_API_BIT_FRIEND_REQUEST;
        }
        if (GameDataCache.GHomeData != null) {
            callFlag &= ~AppDefine.MULTI_API_BIT_HOME_DATA;
        }
        if (GameDataCache.HFData != null) {
            callFlag &= ~AppDefine.MULTI_API_BIT_HEADERFOOTER_DATA;
        }
        if (GameDataCache.CommMenuData != null && GameDataCache.CommMenuData.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_COMMUNITY_MENU;
        }
        if (GameDataCache.cardStoryList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_CARD_STORY_LIST;
        }
        if (GameDataCache.mainStoryList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_MAIN_STORY_LIST;
        }
        if (GameDataCache.AppInfo != null) {
            callFlag &= ~AppDefine.MULTI_API_BIT_MAIN_APPINFO;
        }
        if (GameDataCache.GameStartData != null) {
            callFlag &= ~AppDefine.MULTI_API_BIT_MAIN_STARTDATA;
        }
        if (AssetBundleManager.Instance.isVersionLoaded()) {
            callFlag &= ~AppDefine.MULTI_API_BIT_MAIN_ASSETVERSION;
        }
        if (GameDataCache.cardMaster.Count > 0) {
			callFlag &= ~AppDefine.MULTI_API_BIT_CARD_MASTER_LIST;
		}
        if (GameDataCache.AutoMissionList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_AUTOMISSION_LIST;
        }
        if (GameDataCache.TradeShopList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_TRADE_LIST;
        }
        if (GameDataCache.LaboShopList.Count > 0) {
            callFlag &= ~AppDefine.MULTI_API_BIT_LABO_LIST;
        }
        

        callFlag |= resetCallApi;
        serverStatus = 0;

        List<P_GET> multiParams = new List<P_GET>();
        if ((callFlag & AppDefine.MULTI_API_BIT_USER_DATA) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_USER_DATA");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_QUEST_NORMAL) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_QUEST_NORMAL");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_QUEST_EVENT) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_QUEST_EVENT");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_CARD_INVENTORY) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_CARD_INVENTORY");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_SHOP) > 0) {
            GameDataCache.ShopHash = string.Empty;
            MBEDebug.LogWarning("MULTI_API_BIT_SHOP");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_GACHA) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_GACHA");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_LIMITBREAK) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_LIMITBREAK");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_DECKLIST) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_DECKLIST");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_PICTUREBOOK) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_PICTUREBOOK");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_NAVIGATETEXT) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_NAVIGATETEXT");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_EVOL_MATLIST) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_EVOL_MATLIST");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_SUPPORT_LIST) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_SUPPORT_LIST");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_EVOL_RECIPELIST) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_EVOL_RECIPELIST");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_MAIL_LIST) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_MAIL_LIST");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_FRIEND_REQUEST) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_FRIEND_REQUEST");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_ITEM_LIST) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_ITEM_LIST");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_HOME_DATA) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_HOME_DATA");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_HEADERFOOTER_DATA) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_HEADERFOOTER_DATA");
        }

        if ((callFlag & AppDefine.MULTI_API_BIT_CARD_MASTER_LIST) > 0) {
			MBEDebug.LogWarning("MULTI_API_BIT_CARD_MASTER_LIST");
		}

        if ((callFlag & AppDefine.MULTI_API_BIT_CARD_STORY_LIST) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_CARD_STORY_LIST");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_MAIN_STORY_LIST) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_MAIN_STORY_LIST");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_MAIN_APPINFO) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_MAIN_APPINFO");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_MAIN_STARTDATA) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_MAIN_STARTDATA");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_MAIN_ASSETVERSION) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_MAIN_ASSETVERSION");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_COMMUNITY_MENU) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_COMMUNITY_MENU");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_AUTOMISSION_LIST) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_AUTOMISSION_LIST");
        }
        if ((callFlag & AppDefine.MULTI_API_BIT_TRADE_LIST) > 0) {
            MBEDebug.LogWarning("MULTI_API_BIT_TRADE_LIST");
        }
        string versionKey = string.Empty;
        AssetVersionCommon cacheVersionData = null;
        if((callFlag & AppDefine.MULTI_API_BIT_MAIN_ASSETVERSION) > 0) {
            object assetVersionObject = LocalCache.getInstance.loadDeserializeObject(GameDataCache.createKey("assetVersion"), false);
            if(assetVersionObject != null) {
                LC_AssetVersionList loadLCData = assetVersionObject as LC_AssetVersionList;
                if(loadLCData != null) {
                    cacheVersionData = new AssetVersionCommon();
                    loadLCData.back(cacheVersionData);
                    AssetBundleManager.Instance.IsFirstAssetDownload = false;
                }
            }
            if(cacheVersionData != null) {
                versionKey = cacheVersionData.vKey;
            }
            multiParams.Add(new P_GET(P_GET.STRING, "directory", "/Android"));
            multiParams.Add(new P_GET(P_GET.STRING, "vk", versionKey));
        }

        //リクエストパラメータがない場合は通信しない
        if(callFlag == 0) { yield break; }

        //リクエストフラグのパラメータ追加
        multiParams.Add(new P_GET(P_GET.STRING, AppDefine.PARAM_MULTIDATA_REQ, callFlag.ToString()));

        //必要に応じてハッシュ追加
        if ((callFlag & AppDefine.MULTI_API_BIT_SHOP) > 0) {
            multiParams.Add(new P_GET(P_GET.STRING, "shophash", GameDataCache.ShopHash));
        }

        //追加のパラメータがあれば追加
        if(plist != null) {
            for (int k = 0; k < plist.Length; k++) {
                multiParams.Add(plist[k]);
            }
        }

        ConnectorManager.getInstance.createConnectInstance<MultiResponse>(ConnectorManager.CONNECT_MULTI, AppDefine.URL_USER_GETALL, multiParams, false, errorChangeScene, false, isErrorPop);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_MULTI));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_MULTI);
        if (clist.Count > 0) {
            for (int i = 0; i < clist.Count; i++) {
                CONNECTION_DATA c = clist[i];
                MultiResponse res = c.c.getResult<MultiResponse>();
                if (res != null) {
                    //ユーザー情報
                    if (res.userStatus != null) {
                        GameDataCache.GUserStatus = res.userStatus;
                    }
                    // 所持アイテムリスト
                    if(res.itemlist != null) {
                        foreach(ItemInfo info in res.itemlist) {
                            GameDataCache.setItemData(info);
                        }
                    }
                    // 所持素材取得
                    if(res.materialItemlist != null) {
                        foreach(ItemInfo info in res.materialItemlist) {
                            GameDataCache.setMaterialCount(info.manageId, info.count, false);
                        }
                    }
                    // 所持素材マスタ取得
                    if (res.mml != null) {
                        GameDataCache.MaterialMasterList.Clear();
                        foreach (ItemInfo info in res.mml) {
                            GameDataCache.setMaterialItem(info);
                        }
                    }
                    // ラボショップラインナップリスト
                    if (res.lsl != null) {
                        GameDataCache.LaboShopList.Clear();
                        foreach (LaboData data in res.lsl) {
                            GameDataCache.setLaboData(data);
                        }
                    }
                    //ショップリスト
                    if (res.shopList != null) {
                        // もう一旦ここに来たらシヤットを全部リセットしよう
                        GameDataCache.shopDataClear();
                        foreach (ShopInfo param in res.shopList) {
                            GameDataCache.setShopParam(param);
                        }
                        GameDataCache.ShopHash = res.shopHash;
                    }
                    //ガチャショップリスト
                    if (res.gachaShopList != null) {
                        foreach (GachaShopInfo param in res.gachaShopList) {
                            GameDataCache.setGachaParam(param);
                        }
                        GachaShopScene.memLoadTime = System.DateTime.Now;
                    }
                    //ステップアップ進捗
                    if (res.gachaStepInfo != null) {
                        foreach (GachaStepupInfo param in res.gachaStepInfo) {
                            GameDataCache.setGachaStepupInfo(param);
                        }
                    }
                    //カードスロット
                    if (res.cardSlots != null) {
                        foreach (MenuCardParam mcard in res.cardSlots) {
                            GameDataCache.setCardSlotParam(mcard);
                        }
                    }
                    //リミットサブリスト
                    if (res.lbList != null) {
                        GameDataCache.setLimitBleakSubList(res.lbList);
                    }
                    //クエスト情報
                    if (res.questStageParams != null) {
                        foreach (QuestStageParams s in res.questStageParams) {
                            GameDataCache.setQuestStage(s);
                        }
                    }

                    if (res.questParams != null) {
                        foreach (QuestParams p in res.questParams) {
                            if (p.questType == (int)AppDefine.QUEST_TYPE.NORMAL) {
                                GameDataCache.setNormalQuest(p);
                            }
                            else
                            if (p.questType == (int)AppDefine.QUEST_TYPE.LIMIT_EVENT) {
                                GameDataCache.setEventQuest(p);
                            }
                        }
                    }
                    //デッキリスト
                    if (res.deckList != null) {
                        foreach (Deck param in res.deckList) {
                            GameDataCache.setDeck(param);
                        }
                    }
                    //図鑑リスト
                    if (res.picList != null) {
                        foreach (PictureBookCard data in res.picList) {
                            GameDataCache.setPictureData(data);
                        }
                    }
                    //全画面説明
                    if(res.navList != null) {
                        foreach(NavigateTextData navdata in res.navList) {
                            if(navdata.list != null && navdata.key != String.Empty) {
                                GameDataCache.setNavigateText(navdata.key, navdata.list);
                            }
                        }
                    }
                    //進化用素材
                    if(res.evolMatList != null) {
                        GameDataCache.EvolutionMaterial.Clear();
                        foreach(MenuCardParam param in res.evolMatList) {
                            GameDataCache.setEvolutionMaterial(param);
                        }
                    }

                    //サポートデータ
                    if(res.supportData != null) {
                        SupportDownloadData dt = new SupportDownloadData();
                        dt.copy(res.supportData);
                        GameDataCache.SupportData = dt;
                    }
                    //レシピリスト
                    if(res.recipeList != null) {
                        GameDataCache.EvolutionRecipe.Clear();
                        foreach(RecipeList recipe in res.recipeList) {
                            GameDataCache.setRecipe(recipe);
                        }
                    }

                    if (res.messageList != null && (callFlag & AppDefine.MULTI_API_BIT_MAIL_LIST) > 0) {
                        //未読チェック
                        GameDataCache.MailList = res.messageList;
                    }
                    
                    if (res.requestList != null && (callFlag & AppDefine.MULTI_API_BIT_FRIEND_REQUEST) > 0) {
                        //友達申請
                        GameDataCache.FriendRequestList = new List<DownloadFriendRequest>(res.requestList);
                    }
                    if(res.homedata != null) {
                        if(GameDataCache.GHomeData != null) {
                            if(GameDataCache.GHomeData.mailCount != res.homedata.mailCount) {
                                GameDataCache.MailList = null;
                            }
                            if (GameDataCache.GHomeData.reqCount != res.homedata.reqCount) {
                                GameDataCache.FriendRequestList = null;
                            }
                        }
                        GameDataCache.GHomeData = res.homedata;
                        if(res.homedata.icode != string.Empty) {
                            GameDataCache.InviteCode = res.homedata.icode;
                        }

                        List<BannerInfo> bannerList = new List<BannerInfo>();
                        for (int j = 0; j < GameDataCache.GHomeData.bannerList.Length; j++) {
                            BannerInfo banner = GameDataCache.GHomeData.bannerList[j];
                            if (banner.type == AppDefine.HOME_BANNER_TYPE.URL_IOS) continue;
                            bannerList.Add(banner);
                        }
                        GameDataCache.GHomeData.bannerList = bannerList.ToArray();
                    }

                    if(res.hfd != null) {
                        GameDataCache.HFData = res.hfd;
                        //トップ復帰時用に、HFDのexp情報をユーザステータスへコピー
                        if ( res.userStatus == null && GameDataCache.GUserStatus != null) {
                            GameDataCache.GUserStatus.exp = GameDataCache.HFData.exp;
                            GameDataCache.GUserStatus.nexp = GameDataCache.HFData.expMax;
                            GameDataCache.GUserStatus.bexp = GameDataCache.HFData.expBase;
                            GameDataCache.GUserStatus.snexp = GameDataCache.HFData.expMax - GameDataCache.HFData.exp;
                        }
                    }

                    if (res.communitymenu != null) {
                        foreach (CommunityMenuData cmd in res.communitymenu) {
                            if (GameDataCache.CommMenuData.ContainsKey(cmd.sort_no)) {
                                GameDataCache.CommMenuData[cmd.sort_no] = cmd;
                            } else {
                                GameDataCache.CommMenuData.Add(cmd.sort_no, cmd);
                            }
                        }
                    }
                    //オートクエストリスト
                    if(res.missionList != null) {
                        GameDataCache.autoMissionDataClear();
                        foreach (AutoMissionData d in res.missionList) {
                            GameDataCache.setAutoMissionData(d);
                        }
                        GameDataCache.AutoMissionStaminaBase = res.staminaBase;
                    }

                    //交換所リスト
                    if (res.tradeShopList != null) {
                        GameDataCache.tradeShopDataClear();
                        foreach (TradeShop d in res.tradeShopList) {
                            GameDataCache.setTradeShopData(d);
                        }
                    }

                    //BEGIN カードマスターリスト
					if (res.cardMasterList != null && res.cardMasterList.Length > 0) {

						String ckey = String.Empty;
						foreach (CardMasterParams cp in res.cardMasterList) {

							ckey = cp.manage_id.ToString();

							if (GameDataCache.cardMaster.ContainsKey(ckey)) {
								GameDataCache.cardMaster[ckey] = cp;
							} else {
								GameDataCache.cardMaster.Add(cp.manage_id.ToString(), cp);
							}
						}
						GameDataCache.getCacheConnector.saveCardMaster();
					}
					//END
                    if(res.cardstory != null && res.cardstory.Count > 0) {
                        GameDataCache.cardStoryList = (Dictionary<string, Dictionary<string, CardStoryData>>)res.cardstory;
                    }
                    if(res.mainstory != null && res.mainstory.Count > 0) {
                        GameDataCache.mainStoryList = (List<MainStoryData>)res.mainstory;
                    }
                    if(res.appinfo != null) {
                        GameDataCache.AppInfo = res.appinfo;
                    }
                    if(res.startdata != null) {
                        GameDataCache.GameStartData = res.startdata;
                    }
                    if(res.assetversions != null) {
                        AssetVersionCommon list = res.assetversions;
                        bool isSuccess = false;
                        if(list != null) {
                            if(list.versionData == null && list.vKey != string.Empty && list.vKey == versionKey) {
                                if(cacheVersionData != null) {
                                    list = cacheVersionData;
                                }
                            }
                        }
                        if(list != null) {
                            if(list.versionData != null) {
                                isSuccess = AssetBundleManager.Instance.addAssetVersionCommon(list);
                            }
                        }
                        if(!isSuccess) {
                            AssetBundleManager.Instance.setVersionError("バージョンファイルの取得に失敗");
                        }
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
        isFirstMultiConnection = false;
    }

    /// <summary>
    /// スタート時のデータを取得する
    /// </summary>
    /// <returns></returns>
    public IEnumerator getStartData()
    {
        string deviceUniqueId = Account.Instance.getDeviceId();
        string authbaseType = Account.getAuthBaseType();

        ConnectorManager.getInstance.createConnectInstance<StartData>(ConnectorManager.CONNECT_GET_START_DATA, 
            AppDefine.URL_START_GET_START_DATA,
            new List<P_GET>(), false, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_GET_START_DATA));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_GET_START_DATA);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                StartData dt = c.c.getResult<StartData>();
                if(dt != null && dt.data != null)
                {
                    GameDataCache.GameStartData = dt.data;
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    /// <summary>
    /// アセットバージョンのキャッシュ、LocalChacheと通信を判別して使用するAPI
    /// VoltAPI.multiLoadのパラメータ変更検討中の為に準備
    /// </summary>
    /// <param name="isErrorPopupEnable">Is error popup enable.</param>
    public IEnumerator LoadAssetVersion(bool isErrorPopupEnable = true) {
        string versionKey = string.Empty;
        AssetVersionCommon cacheVersionData = null;
        object assetVersionObject = LocalCache.getInstance.loadDeserializeObject(GameDataCache.createKey("assetVersion"), false);
        if (assetVersionObject != null) {
            LC_AssetVersionList loadLCData = assetVersionObject as LC_AssetVersionList;
            if (loadLCData != null) {
                cacheVersionData = new AssetVersionCommon();
                loadLCData.back(cacheVersionData);
                AssetBundleManager.Instance.IsFirstAssetDownload = false;
            }
        }
        if (cacheVersionData != null) {
            versionKey = cacheVersionData.vKey;
        }

        List<P_GET> plist = new List<P_GET>();
        plist.Add(new P_GET(P_GET.STRING, "directory", "/Android"));
        plist.Add(new P_GET(P_GET.STRING, "vk", versionKey));
        ConnectorManager.getInstance.createConnectInstance<AssetVersionList>(ConnectorManager.CONNECT_ASSET_GET_VERSION, AppDefine.URL_ASSET_GET_VERSION, plist, false, string.Empty, false, isErrorPopupEnable);
        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_ASSET_GET_VERSION));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_ASSET_GET_VERSION);

        AssetVersionList listdata = null;
        AssetVersionCommon list = null;
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                listdata = c.c.getResult<AssetVersionList>();
                if (listdata != null && listdata.data != null) {
                    list = listdata.data;
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
        bool isSuccess = false;
        if (list != null) {
            if (list.versionData == null && list.vKey != string.Empty && list.vKey == versionKey) {
                if (cacheVersionData != null) {
                    list = cacheVersionData;
                }
            }
        }
        if (list != null) {
            if (list.versionData != null) {
                isSuccess = AssetBundleManager.Instance.addAssetVersionCommon(list);
            }
        }
        if (!isSuccess) {
            AssetBundleManager.Instance.setVersionError("バージョンファイルの取得に失敗");
        }
    }

    /// <summary>
    /// ログイン処理用
    /// </summary>
    /// <returns></returns>
    public IEnumerator login()
    {
        if(GameDataCache.LoginBonusData != null)
        {
            yield break;
        }

        List<P_GET> gpList = new List<P_GET>();
        if (StartScene.battle_deleted_flg) {
            gpList.Add(new P_GET(P_GET.STRING, "btd", "1"));
        }
        
        ConnectorManager.getInstance.createConnectInstance<LoginBonusInfo>(25,
            "login_bonus/login",
            gpList, false, "Start", false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(25));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(25);
        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                LoginBonusInfo res = c.c.getResult<LoginBonusInfo>();
                if (res != null)
                {
                    GameDataCache.LoginBonusData = res;

                    if(GameDataCache.LoginBonusData.cinfo != null) {
                        GameDataCache.g_comebackInfo = new ComebackInfo();
                        GameDataCache.g_comebackInfo.copy(GameDataCache.LoginBonusData.cinfo);
                    }
                    StartScene.battle_deleted_flg = false;

                    SceneManager.memLoginTime = DateTime.Now;
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield break;
    }
    /// <summary>
    /// マスタデータのバージョンをみる
    /// </summary>
    /// <returns></returns>
    public IEnumerator getVersion() 
    {
        string voiceFlag = PreLoadScene.isVoiceOnry ? "1" : "0";
        List<P_GET> plist = new List<P_GET>();
        plist.Add(new P_GET(P_GET.STRING, "appVersion", Version.Instance.getVersion()));
        plist.Add(new P_GET(P_GET.STRING, "voice_flag", voiceFlag));
        ConnectorManager.getInstance.createConnectInstance<VersionData>(ConnectorManager.CONNECT_CHECK_VERSION, AppDefine.URL_CHECK_VERSION,
            plist, false, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_CHECK_VERSION));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_CHECK_VERSION);

        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                GameDataCache.versiondata = c.c.getResult<VersionData>();
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    //初回クエスト開始送信API
    public IEnumerator sendRunQuest() {
        QuestManager.Instance.stageRes = null;
        QuestManager.Instance.questData.keyCode = string.Empty;
        QuestManager.Instance.questData.reqTime = string.Empty;
        List<P_GET> plist = new List<P_GET>();
        plist.Add(new P_GET(P_GET.STRING, "qe", QuestManager.Instance.questData.questId.ToString()));
        plist.Add(new P_GET(P_GET.STRING, "st", QuestManager.Instance.questData.stageId.ToString()));
        plist.Add(new P_GET(P_GET.STRING, "fr", QuestManager.Instance.questData.friendId.ToString()));
        plist.Add(new P_GET(P_GET.STRING, "de", QuestManager.Instance.questData.deckId.ToString()));

        ConnectorManager.getInstance.createConnectInstance<BattleManager.StageData>(ConnectorManager.CONNECT_BUTTLE_GET_STAGE, AppDefine.URL_BATTLE_GET_STAGE,
                    plist, false, "Start", false, true);// 第五引数に画面名を入れるとその画面でエラー時にホーム遷移する

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_BUTTLE_GET_STAGE));


        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_BUTTLE_GET_STAGE);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                BattleManager.StageData res = c.c.getResult<BattleManager.StageData>();
                if (res != null) {
                    QuestManager.Instance.stageRes = res;
                    QuestManager.Instance.questData.keyCode = QuestManager.Instance.stageRes.retky;
                    QuestManager.Instance.questData.reqTime = c.c.Timestamp;
                    MBEDebug.Log("******key = " + QuestManager.Instance.questData.keyCode + " / key Timestamp " + QuestManager.Instance.questData.reqTime);
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    //クエスト用のステージデータを取得API
    public IEnumerator getBattleStage() {
        QuestManager.Instance.stageRes = null;
        QuestManager.Instance.questData.keyCode = string.Empty;
        QuestManager.Instance.questData.reqTime = string.Empty;

        ConnectorManager.getInstance.createConnectInstance<BattleManager.StageData>(ConnectorManager.CONNECT_GET_LESSION_STAGE, AppDefine.URL_BATTLE_GET_LESSION,
                    new List<P_GET>(), false, "Start", false, true);// 第五引数に画面名を入れるとその画面でエラー時にホーム遷移する

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_GET_LESSION_STAGE));


        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_GET_LESSION_STAGE);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                BattleManager.StageData  response = c.c.getResult<BattleManager.StageData>();
                if(response != null) {
                    QuestManager.Instance.stageRes = response;
                    QuestManager.Instance.questData.questId = QuestManager.Instance.stageRes.questId;
                    QuestManager.Instance.questData.stageId = QuestManager.Instance.stageRes.stageId;
                    QuestManager.Instance.questData.reqTime = c.c.Timestamp;
                    MBEDebug.Log("@@@@@key = " + QuestManager.Instance.questData.keyCode + " / key Timestamp " + QuestManager.Instance.questData.reqTime);
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    //クエスト用の結果送信API
    public IEnumerator sendQuestResult(string resultType, string keyCode, string retry, string turnCount, string maxCombo, string mvpIndex, BattleManager.StageData stageRes)
    {
        List<P_GET> plist = new List<P_GET>();
        plist.Add(new P_GET(P_GET.STRING, "key", keyCode));
        plist.Add(new P_GET(P_GET.STRING, "result", resultType));
        plist.Add(new P_GET(P_GET.STRING, "retry", retry));
        plist.Add(new P_GET(P_GET.STRING, "turn", turnCount));
        plist.Add(new P_GET(P_GET.STRING, "combo", maxCombo));
        plist.Add(new P_GET(P_GET.STRING, "mvpIndex", mvpIndex));
        ConnectorManager.getInstance.createConnectInstance<QuestResultData>(ConnectorManager.CONNECT_QUEST_END, AppDefine.URL_QUEST_END,
                    plist, false, "Start", false, true);// 第五引数に画面名を入れるとその画面でエラー時にホーム遷移する

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_QUEST_END));


        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_QUEST_END);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                QuestManager.Instance.questResult = c.c.getResult<QuestResultData>();
                if (QuestManager.Instance.questResult != null) {
                    QuestManager.Instance.questResult.questName = stageRes.questName;
                    QuestManager.Instance.questResult.stageName = stageRes.stageName;
                    if (resultType == ((int)AppDefine.QUEST_RESULT_TYPE.CLEAR).ToString()) {
                        //クエストの情報を更新
                        GameDataCache.updateCurrentQuestStage(QuestManager.Instance.questData, QuestManager.Instance.questResult.updateScore, (int)AppDefine.QUEST_STATUS.FINISHED);
                        GameDataCache.updateCurrentQuestStatus(QuestManager.Instance.questData, (int)AppDefine.QUEST_STATUS.FINISHED, (QuestManager.Instance.questResult.isQuestClear) ? 1 : 0, 0);
                        //追加されたクエストは追加、変更もあるはず
                        if (QuestManager.Instance.questResult.updateQuestList != null) {
                            foreach (QuestParams q in QuestManager.Instance.questResult.updateQuestList) {
                                GameDataCache.setQuest(q, true);
                                // 現在のクエストも取得
                                yield return StartCoroutine(GameDataCache.getCacheConnector.getQuestStageData(q.questId, false));
                            }
                        }
                        //クエストステージの情報も追加・変更あるみたい
                        if (QuestManager.Instance.questResult.addQuestStageList != null) {
                            foreach (QuestStageParams s in QuestManager.Instance.questResult.addQuestStageList) {
                                GameDataCache.setQuestStage(s);
                            }
                        }
                        if (QuestManager.Instance.questResult.updateQuestStageList != null) {
                            foreach (QuestStageParams s in QuestManager.Instance.questResult.updateQuestStageList) {
                                GameDataCache.setQuestStage(s);
                            }
                        }

                        if (QuestManager.Instance.questResult.getMenuCardParamList != null) {
                            foreach (MenuCardParam card in QuestManager.Instance.questResult.getMenuCardParamList) {
                                GameDataCache.setCardSlotParam(card);
                            }
                        }
                        if (QuestManager.Instance.questResult.updateMenuCardParamList != null) {
                            foreach (MenuCardParam card in QuestManager.Instance.questResult.updateMenuCardParamList) {
                                GameDataCache.setCardSlotParam(card);
                            }
                        }
                        //クエストで入手したアイテムを更新
                        if(QuestManager.Instance.questResult.addItemlist != null) {
                            foreach(ItemInfo info in QuestManager.Instance.questResult.addItemlist) {
                                if (GameDataCache.itemList.ContainsKey(info.manageId)) {
                                    GameDataCache.itemList[info.manageId].count += info.count;
                                } else {
                                    GameDataCache.setItemData(info);
                                }
                            }
                        }
                        //クエストで入手したアイテムを更新
                        if (QuestManager.Instance.questResult.addMaterialItemlist != null) {
                            foreach (ItemInfo info in QuestManager.Instance.questResult.addMaterialItemlist) {
                                GameDataCache.setMaterialCount(info.manageId, info.count, true);
                            }
                        }
                        GameDataCache.addStoneNum(QuestManager.Instance.questResult.addWallet, false);
                        GameDataCache.GUserStatus.gmoney += QuestManager.Instance.questResult.getGold;
                        GameDataCache.GUserStatus.gpoint = QuestManager.Instance.questResult.newGachaPoint;
                        GameDataCache.GUserStatus.level = QuestManager.Instance.questResult.uNewRank;
                        GameDataCache.GUserStatus.star = QuestManager.Instance.questResult.star;
                        if (GameDataCache.GUserStatus.combo < int.Parse(maxCombo)) {
                            GameDataCache.GUserStatus.combo = int.Parse(maxCombo);
                        }
                    }
                }
                else {
                    MBEDebug.LogWarning("Quest update failed");
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    public IEnumerator CheckServerStatus()
    {
        ConnectorManager.getInstance.createConnectInstance<ConnectResultNotice>(ConnectorManager.CONNECT_CHECK_STATUS, AppDefine.URL_START_CHECK_STATUS,
            new List<P_GET>(), false, "PreStart", false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_CHECK_STATUS));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_CHECK_STATUS);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                ConnectResultNotice ret = c.c.getResult<ConnectResultNotice>();

                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    /// <summary>
    /// ホーム
    /// </summary>
    /// <returns></returns>
    public IEnumerator getHeaderAndFooterData(bool isReset = false)
    {
        if(!isReset && GameDataCache.HFData != null)
        {
            yield break;
        }

        ConnectorManager.getInstance.createConnectInstance<ResultHeaderFooterData>(ConnectorManager.CONNECT_HOME_GETHEADERANDFOOTERDATA, AppDefine.URL_HOME_GETHEADERFOOTERDATA,
            new List<P_GET>(), false, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_HOME_GETHEADERANDFOOTERDATA));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_HOME_GETHEADERANDFOOTERDATA);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                ResultHeaderFooterData ret = c.c.getResult<ResultHeaderFooterData>();

                if (ret != null && ret.hfd != null)
                {
                    GameDataCache.HFData = ret.hfd;
                }

                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    public IEnumerator getHomeData(bool isReset = false)
    {
        if (!isReset && GameDataCache.GHomeData != null)
        {
            yield break;
        }

        ConnectorManager.getInstance.createConnectInstance<resultHomeData>(ConnectorManager.CONNECT_HOME_GETHOMEDATA, AppDefine.URL_HOME_GETHOMEDATA,
            new List<P_GET>(), false, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_HOME_GETHOMEDATA));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_HOME_GETHOMEDATA);

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                resultHomeData ret = c.c.getResult<resultHomeData>();

                if (ret != null && ret.homedata != null)
                {
                    GameDataCache.GHomeData = ret.homedata;

                    List<BannerInfo> bannerList = new List<BannerInfo>();
                    for (int i = 0; i < GameDataCache.GHomeData.bannerList.Length; i++) {
                        BannerInfo banner = GameDataCache.GHomeData.bannerList[i];
                        if (banner.type == AppDefine.HOME_BANNER_TYPE.URL_IOS) continue;
                        bannerList.Add(banner);
                    }
                    GameDataCache.GHomeData.bannerList = bannerList.ToArray();
                }

                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    /// <summary>
    /// チュートリアル進捗用
    /// </summary>
    /// <param name="progressId">受取ID</param>
    /// <param name="status">送信ステータス</param>
    /// <param name="isConnectingView">コネクティングビュー表示：true_表示、false_非表示</param>
    /// <param name="response">結果報告用パラメータ</param>
    /// <returns></returns>
    public IEnumerator tutorialProgressReport(int progressId, int status, TutorialResultResponse response = null, bool isConnectingView = false, int preLoad = 0)
    {
        List<P_GET> plist = new List<P_GET>();
        plist.Add(new P_GET(P_GET.STRING, "progressId", progressId.ToString()));
        plist.Add(new P_GET(P_GET.STRING, "status", status.ToString()));
        plist.Add(new P_GET(P_GET.STRING, "preLoad", preLoad.ToString()));

        ConnectorManager.getInstance.createConnectInstance<TutorialResultResponse>(ConnectorManager.CONNECT_TUTORIAL_INSRT_PROGRESS,
            AppDefine.URL_TUTORIAL_INSRT_PROGRESS,
            plist, isConnectingView, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_TUTORIAL_INSRT_PROGRESS));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_TUTORIAL_INSRT_PROGRESS);
        if(clist.Count > 0)
        {
            foreach(CONNECTION_DATA c in clist)
            {
                if(response != null)
                {
                    response.copy(c.c.getResult<TutorialResultResponse>());
                    if (response.isResult) {
                        GameDataCache.TutorialProgress = progressId;
                        if(GameDataCache.GameStartData != null && GameDataCache.GameStartData.tutorialProgress != null) {
                            GameDataCache.GameStartData.tutorialProgress.progressId = progressId;
                            GameDataCache.GameStartData.tutorialProgress.status = status;
                        }
                    }
                    else {
                        MBEDebug.LogWarning("Tutorial Progress Update faild");
                    }
                }
                else {
                    TutorialResultResponse r = c.c.getResult<TutorialResultResponse>();
                    if (r != null && r.isResult) {
                        GameDataCache.TutorialProgress = progressId;
                        if (GameDataCache.GameStartData != null && GameDataCache.GameStartData.tutorialProgress != null) {
                            GameDataCache.GameStartData.tutorialProgress.progressId = progressId;
                            GameDataCache.GameStartData.tutorialProgress.status = status;
                        }
                    }
                    else {
                        MBEDebug.LogWarning("Tutorial Progress Update faild");
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    public IEnumerator getTutorialProgress(TutorialProgress progress)
    {
        ConnectorManager.getInstance.createConnectInstance<TutorialProgress>(ConnectorManager.CONNECT_TUTORIAL_GET_PROGRESS,
            AppDefine.URL_TUTORIAL_GET_PROGRESS,
            new List<P_GET>(), false, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_TUTORIAL_GET_PROGRESS));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_TUTORIAL_GET_PROGRESS);
        if(clist.Count > 0)
        {
            foreach(CONNECTION_DATA c in clist)
            {
                if(progress != null)
                {
                    progress.copy(c.c.getResult<TutorialProgress>());
                }

                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    public IEnumerator getCharacterCreatedFlag(GetCharacterParameter parameter)
    {
        ConnectorManager.getInstance.createConnectInstance<GetCharacterParameter>(ConnectorManager.CONNECT_TUTORIAL_GET_CHR_FLAG,
            AppDefine.URL_TUTORIAL_GET_CHR_FLAG,
            new List<P_GET>(), false, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_TUTORIAL_GET_CHR_FLAG));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_TUTORIAL_GET_CHR_FLAG);
        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                if (parameter != null)
                {
                    parameter.copy(c.c.getResult<GetCharacterParameter>());
                }

                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    public IEnumerator tutorialProgressUpdate(int progressId, int status, TutorialResultResponse response = null)
    {
        List<P_GET> plist = new List<P_GET>();
        plist.Add(new P_GET(P_GET.STRING, "progressId", progressId.ToString()));
        plist.Add(new P_GET(P_GET.STRING, "status", status.ToString()));

        ConnectorManager.getInstance.createConnectInstance<TutorialResultResponse>(ConnectorManager.CONNECT_TUTORIAL_UPDT_PROGRESS,
            AppDefine.URL_TUTORIAL_UPDT_PROGRESS,
            plist, false, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_TUTORIAL_UPDT_PROGRESS));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_TUTORIAL_UPDT_PROGRESS);
        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                if (response != null)
                {
                    response.copy(c.c.getResult<TutorialResultResponse>());
                }

                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield break;
    }

    public IEnumerator createTutorialParameter(ulong selectCardId, TutorialResultResponse response = null)
    {
        List<P_GET> plist = new List<P_GET>();
        plist.Add(new P_GET(P_GET.STRING, "selectCardId", selectCardId.ToString()));

        ConnectorManager.getInstance.createConnectInstance<TutorialResultResponse>(ConnectorManager.CONNECT_TUTORIAL_CREATE_PARM,
            AppDefine.URL_TUTORIAL_CREATE_PARM,
            plist, false, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_TUTORIAL_CREATE_PARM));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_TUTORIAL_CREATE_PARM);
        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                if (response != null)
                {
                    response.copy(c.c.getResult<TutorialResultResponse>());
                }

                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    public IEnumerator updateTutorialParameter(int gachaCardId, TutorialResultResponse response = null)
    {
        List<P_GET> plist = new List<P_GET>();
        plist.Add(new P_GET(P_GET.STRING, "gachaCardId", gachaCardId.ToString()));

        ConnectorManager.getInstance.createConnectInstance<TutorialResultResponse>(ConnectorManager.CONNECT_TUTORIAL_UP_DATE_PARM,
            AppDefine.URL_TUTORIAL_UP_DATE_PARM,
            plist, false, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_TUTORIAL_UP_DATE_PARM));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_TUTORIAL_UP_DATE_PARM);
        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA c in clist)
            {
                if (response != null)
                {
                    response.copy(c.c.getResult<TutorialResultResponse>());
                }

                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    //Data::ユーザステータス情報を取得しにいくAPI
    public IEnumerator getGameUserStatus(bool isReset)
    {
        if (!isReset && GameDataCache.GUserStatus != null) { yield return null; yield break; }

        ConnectorManager.getInstance.createConnectInstance<GameUserStatusData>(ConnectorManager.CONNECT_GET_GAMEUSERSTATUS,
            AppDefine.URL_GET_GAMEUSERSTATUS,
            new List<P_GET>(), true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_GET_GAMEUSERSTATUS));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_GET_GAMEUSERSTATUS);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {

                GameUserStatusData res = c.c.getResult<GameUserStatusData>();
                if (res != null) {
                    GameDataCache.GUserStatus = res.userStatus;
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield return null;
    }


    //図鑑の情報を取得しにいくAPI
    public IEnumerator getPictureBook(bool isReset)
    {
        if (!isReset && GameDataCache.PictureBook.Count > 0) { yield return null; yield break; }

        ConnectorManager.getInstance.createConnectInstance<PictureBookDownData>(ConnectorManager.CONNECT_PICTURE_BOOK,
            AppDefine.URL_GET_PICTUREBOOK,
            new List<P_GET>(), true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_PICTURE_BOOK));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_PICTURE_BOOK);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                PictureBookDownData res = c.c.getResult<PictureBookDownData>();
                if (res != null) {

                    if (isReset) {
                        GameDataCache.PictureBook.Clear();
                    }
                    if (res.cardList != null) {
                        foreach (PictureBookCard data in res.cardList) {
                            GameDataCache.setPictureData(data);
                        }
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield return null;
    }



    /// <summary>
    /// ガチャショップで購入可能なパラメータを取得しにいくAPI
    /// </summary>
    /// <param name="isReset"></param>
    /// <returns></returns>
    public IEnumerator getGachaShopList(bool isReset)
    {
        if (!isReset && GameDataCache.gachaShopList.Count > 0) { yield return null; yield break; }

        ConnectorManager.getInstance.createConnectInstance<GachaShopList>(ConnectorManager.CONNECT_SHOP_GACHA_LIST,
            AppDefine.URL_GACHASHOP_LIST,
            new List<P_GET>(), true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_SHOP_GACHA_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_SHOP_GACHA_LIST);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                GachaShopList res = c.c.getResult<GachaShopList>();
                if (res != null) {
                    if (res.shopList != null) {
                        foreach (GachaShopInfo param in res.shopList) {
                            GameDataCache.setGachaParam(param);
                        }
                    }
                    //ステップアップ進捗
                    if (res.gachaStepInfo != null) {
                        foreach (GachaStepupInfo param in res.gachaStepInfo) {
                            GameDataCache.setGachaStepupInfo(param);
                        }
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield return null;
    }

    /// <summary>
    /// ショップで購入可能なパラメータを取得しにいくAPI
    /// </summary>
    /// <param name="isReset"></param>
    /// <returns></returns>
    public IEnumerator getShopList(bool isReset)
    {
        if (!isReset && GameDataCache.shopList.Count > 0) { yield return null; yield break; }
        List<P_GET> plist = new List<P_GET>();
        //更新状態確認用のハッシュ追加
        if (GameDataCache.ShopHash.Length > 0) {
            plist.Add(new P_GET(P_GET.STRING, "shophash", GameDataCache.ShopHash));
        }
        ConnectorManager.getInstance.createConnectInstance<ShopList>(ConnectorManager.CONNECT_SHOP_LIST,
            AppDefine.URL_SHOP_GET_SHOP_LIST,
            plist, true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_SHOP_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_SHOP_LIST);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                ShopList res = c.c.getResult<ShopList>();
                if (res != null) {
                    if (isReset) {
                        GameDataCache.shopDataClear();
                    }
                    if (res.shopList != null) {
                        foreach (ShopInfo param in res.shopList) {
                            GameDataCache.setShopParam(param);
                        }
                        GameDataCache.ShopHash = res.shopHash;
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield return null;
    }

    /// <summary>
    /// 交換所で購入可能なパラメータを取得しにいくAPI
    /// </summary>
    /// <param name="isReset"></param>
    /// <returns></returns>
    public IEnumerator getTradeShopList(bool isReset) {
        if (!isReset && GameDataCache.TradeShopList.Count > 0) { yield return null; yield break; }

        ConnectorManager.getInstance.createConnectInstance<TradeShopListData>(ConnectorManager.CONNECT_TRADE_SHOP_LIST,
            AppDefine.URL_TRADE_SHOP_GET_LIST,
            new List<P_GET>(), true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_TRADE_SHOP_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_TRADE_SHOP_LIST);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                TradeShopListData res = c.c.getResult<TradeShopListData>();
                if (res != null) {
                    if (isReset) {
                        GameDataCache.tradeShopDataClear();
                    }
                    if (res.tradeShopList != null) {
                        foreach (TradeShop param in res.tradeShopList) {
                            GameDataCache.setTradeShopData(param);
                        }
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield return null;
    }


    /// <summary>
    /// 課金アイテムの購入判定を実行するAPI
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="receipt"></param>
    /// <param name="sign"></param>
    /// <returns></returns>
    public IEnumerator buyPayItem(String pushage, string productId, string receipt, string sign = AppDefine.COMMON_NOT_USE)
    {
		MBEDebug.Log("[mb]call buyPayItem.............");
		string url = string.Empty;
		url = "shop/buy_wallet_android";
        List<P_GET> plist = new List<P_GET>();
        plist.Add(new P_GET(P_GET.STRING, "pid", productId));
        plist.Add(new P_GET(P_GET.STRING, "rec", receipt));
        plist.Add(new P_GET(P_GET.STRING, "sig", sign));
        plist.Add(new P_GET(P_GET.STRING, "age", pushage));

        ConnectorManager.getInstance.createConnectInstance<buyPayItemResult>(ConnectorManager.URL_SHOP_BUY_PAY_ITEM,
            url,
            plist, true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.URL_SHOP_BUY_PAY_ITEM));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.URL_SHOP_BUY_PAY_ITEM);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                GameDataCache.s_buyPayItemResult = c.c.getResult<buyPayItemResult>();
                if (GameDataCache.s_buyPayItemResult != null) {
                    if (GameDataCache.s_buyPayItemResult.count > 0) {
						#if UNITY_ANDROID
						Partytrack.sendPayment("家電石×"+ (GameDataCache.s_buyPayItemResult.count + GameDataCache.s_buyPayItemResult.freecount), 1 , "JPY", (double)GameDataCache.s_buyPayItemResult.buy_price);
						#endif
                        GameDataCache.addStoneNum(GameDataCache.s_buyPayItemResult.count, isRealMoney: true);
                        GameDataCache.addStoneNum(GameDataCache.s_buyPayItemResult.freecount, isRealMoney: false);
                        //WalletButtonのテキストを更新しないといけない。。。だるい。。
                        HeaderAndFooterScene hfScene = SceneManager.Instance.getHeaderFooterScene();
                        if (hfScene != null) {
                            hfScene.setAccountingStoneNum(GameDataCache.getStoneNum());
                        }
						PaymentPlugin.accept(productId);
                    }
                    if (GameDataCache.s_buyPayItemResult.isCreated) {
						PaymentPlugin.accept(productId);
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
		PaymentPlugin.shift();
		yield return null;
    }


    /// <summary>
    /// デッキリストの情報を取得しにいくAPI
    /// </summary>
    /// <param name="isReset"></param>
    /// <returns></returns>
    public IEnumerator getDeckDataList(bool isReset)
    {
        if(!isReset && GameDataCache.deckList.Count > 0) { yield return null; yield break; }
        ConnectorManager.getInstance.createConnectInstance<DLDeckList>(ConnectorManager.CONNECT_INVENTORY_DECKLIST,
            AppDefine.URL_GET_DECKDATALIST,
            new List<P_GET>(), true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_INVENTORY_DECKLIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_INVENTORY_DECKLIST);
        if(clist.Count > 0)
        {
            foreach(CONNECTION_DATA c in clist)
            {
                DLDeckList res = c.c.getResult<DLDeckList>();
                if (res != null) {
                    if (res.deckList != null) {
                        foreach (Deck param in res.deckList) {
                            GameDataCache.setDeck(param);
                        }
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield return null;
    }

    /// <summary>
    /// カードインベントリスロットを取得しにいくAPI
    /// </summary>
    /// <param name="isReset"></param>
    /// <returns></returns>
    public IEnumerator getCardInventorySlots(bool isReset)
    {
        if(!isReset && GameDataCache.cardInventorySlots.Count > 0) { yield return null; yield break;  }

        ConnectorManager.getInstance.createConnectInstance<CardSlotList>(ConnectorManager.CONNECT_INVENTORY_CARDSLOTS,
            AppDefine.URL_GET_CARDINVENTORYSLOTS, new List<P_GET>(),
            true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_INVENTORY_CARDSLOTS));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_INVENTORY_CARDSLOTS);

        if(clist.Count > 0)
        {
            foreach(CONNECTION_DATA c in clist)
            {
                CardSlotList res = c.c.getResult<CardSlotList>();

                if(res != null && res.cardSlots != null)
                {
                    GameDataCache.cardInventorySlots.Clear();
                    foreach(MenuCardParam param in res.cardSlots)
                    {
                        GameDataCache.setCardSlotParam(param);
                    }
                }

                ConnectorManager.getInstance.deleteConnection(c);

            }
        }
        yield return null;
    }

    public IEnumerator escapeQuest(string enckey) {

        List<P_GET> plist = new List<P_GET>();
        plist.Add(new P_GET(P_GET.STRING, "ek", enckey));
        ConnectorManager.getInstance.createConnectInstance<TutorialResultResponse>(ConnectorManager.CONNECT_QUEST_STAGE_ESCAPE,
            AppDefine.URL_STAGE_ESCAPE,
            plist, false, string.Empty, false, true);
        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_QUEST_STAGE_ESCAPE));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_QUEST_STAGE_ESCAPE);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                TutorialResultResponse res = c.c.getResult<TutorialResultResponse>();

                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }

    //デッキ編成情報を送信する
    public IEnumerator sendDeckEdit(string message, List<DeckEditData.DeckDeta> dlist) {
        MBEDebug.Log("sendDeckEdit start : " + message);

        ConnectorManager.getInstance.createConnectInstance<SendDeckEditData>(ConnectorManager.CONNECT_DECK_EDIT,
            AppDefine.URL_DECK_EDIT,
            new List<P_GET>() { new P_GET(P_GET.STRING, "deckData", message) }, true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_DECK_EDIT));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_DECK_EDIT);
        SendDeckEditData res = null;
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                res = c.c.getResult<SendDeckEditData>();

                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
        if(res != null && res.isResult) {
            //キャッシュを更新
            foreach(DeckEditData.DeckDeta deck in dlist) {
                if(deck.editingStatus) {
                    GameDataCache.setDeck(deck.deck);
                }
            }
        }

        MBEDebug.Log("sendDeckEdit end");
        yield return null;
    }

    /// <summary>
    /// ポイントイベントリストの情報を取得しにいくAPI
    /// </summary>
    /// <param name="isReset"></param>
    /// <returns></returns>
    public IEnumerator getPointEventList(bool isReset)
    {
        if (!isReset && GameDataCache.PointEvent.Count > 0) { yield return null; yield break; }
        ConnectorManager.getInstance.createConnectInstance<PointEventList>(ConnectorManager.CONNECT_POINT_EVENT_LIST,
            AppDefine.URL_POINT_EVENT_LIST,
            new List<P_GET>(), true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_POINT_EVENT_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_POINT_EVENT_LIST);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                PointEventList res = c.c.getResult<PointEventList>();
                if (res != null) {
                    if (isReset) {
                        GameDataCache.PointEvent.Clear();
						GameDataCache.PointEventRankingStatus = 0;
                    }
                    if (res.eventData != null) {
                        foreach (PointEvent param in res.eventData) {
                            GameDataCache.setPointEventParam(param);
							GameDataCache.PointEventRankingStatus = param.ranking_status;
                        }
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield return null;
    }

    /// <summary>
    /// ポイントイベント報酬の情報を取得しにいくAPI
    /// </summary>
    /// <param name="isReset"></param>
    /// <returns></returns>
    public IEnumerator getPointEventRewardList(bool isReset, string eventId="")
    {
        if (!isReset && GameDataCache.PointEventReward.Count > 0) { yield return null; yield break; }
        ConnectorManager.getInstance.createConnectInstance<PointEventRewardList>(ConnectorManager.CONNECT_POINT_EVENT_REWARD_LIST,
            AppDefine.URL_POINT_EVENT_REWARD_LIST,
            new List<P_GET>() { new P_GET(P_GET.STRING, "eid", eventId) }, true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_POINT_EVENT_REWARD_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_POINT_EVENT_REWARD_LIST);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                PointEventRewardList res = c.c.getResult<PointEventRewardList>();
                if (res != null) {
                    if (isReset) {
                        GameDataCache.PointEventReward.Clear();
                    }
                    if (res.eventRewardList != null) {
                        foreach (PointEventRewardData param in res.eventRewardList) {
                            GameDataCache.setPointEventRewardParam(param);
                        }
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield return null;
    }

    /// <summary>
    /// ポイントイベントランキングの情報を取得しにいくAPI
    /// </summary>
    /// <param name="isReset"></param>
    /// <returns></returns>
	public IEnumerator getPointEventRankingList(bool isReset, string eventId = "", string offset = "")
    {
        if (!isReset && GameDataCache.PointEventRanking.Count > 0) { yield return null; yield break; }
        ConnectorManager.getInstance.createConnectInstance<PointEventRankList>(ConnectorManager.CONNECT_POINT_EVENT_RANKING_LIST,
            AppDefine.URL_POINT_EVENT_RANKING_LIST,
            new List<P_GET>() { new P_GET(P_GET.STRING, "eid", eventId), new P_GET(P_GET.STRING, "off", offset) }, true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_POINT_EVENT_RANKING_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_POINT_EVENT_RANKING_LIST);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                PointEventRankList res = c.c.getResult<PointEventRankList>();
                if (res != null) {
                    if (isReset) {
                        GameDataCache.PointEventRanking.Clear();
						GameDataCache.PointEventRankingStatus = 0;
                    }
                    if (res.eventRankList != null) {
                        foreach (PointEventRankData param in res.eventRankList) {
                            GameDataCache.setPointEventRankingParam(param);
                        }
						GameDataCache.PointEventRankingStatus = res.ranking_status;
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield return null;
    }

    /// <summary>
    /// ポイントイベントランキングTOPの情報を取得しにいくAPI
    /// </summary>
    /// <param name="isReset"></param>
    /// <returns></returns>
	public IEnumerator getPointEventRankingTopList(bool isReset, string eventId = "", string offset = "")
    {
        if (!isReset && GameDataCache.PointEventRankingTop.Count > 0) { yield return null; yield break; }

        ConnectorManager.getInstance.createConnectInstance<PointEventRankTopList>(ConnectorManager.CONNECT_POINT_EVENT_RANKING_TOP_LIST,
            AppDefine.URL_POINT_EVENT_RANKING_TOP_LIST,
            new List<P_GET>() { new P_GET(P_GET.STRING, "eid", eventId), new P_GET(P_GET.STRING, "off", offset) }, true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_POINT_EVENT_RANKING_TOP_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_POINT_EVENT_RANKING_TOP_LIST);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                PointEventRankTopList res = c.c.getResult<PointEventRankTopList>();
                if (res != null) {
                    if (isReset) {
                        GameDataCache.PointEventRankingTop.Clear();
						GameDataCache.PointEventRankingStatus = 0;
                    }
                    if (res.eventRankTopList != null) {
                        foreach (PointEventRankData param in res.eventRankTopList) {
                            GameDataCache.setPointEventRankingTopParam(param);
                        }
						GameDataCache.PointEventRankingStatus = res.ranking_status;
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield return null;
    }

    /// <summary>
    /// ポイントイベントランキングフレンドの情報を取得しにいくAPI
    /// </summary>
    /// <param name="isReset"></param>
    /// <returns></returns>
    public IEnumerator getPointEventRankingFriendList(bool isReset, string eventId = "")
    {
        if (!isReset && GameDataCache.PointEventRankingFriend.Count > 0) { yield return null; yield break; }
        ConnectorManager.getInstance.createConnectInstance<PointEventRankFriendList>(ConnectorManager.CONNECT_POINT_EVENT_RANKING_FRIEND_LIST,
            AppDefine.URL_POINT_EVENT_RANKING_FRIEND_LIST,
            new List<P_GET>() { new P_GET(P_GET.STRING, "eid", eventId) }, true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_POINT_EVENT_RANKING_FRIEND_LIST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_POINT_EVENT_RANKING_FRIEND_LIST);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                PointEventRankFriendList res = c.c.getResult<PointEventRankFriendList>();
                if (res != null) {
                    if (isReset) {
                        GameDataCache.PointEventRankingFriend.Clear();
						GameDataCache.PointEventRankingStatus = 0;
                    }
                    if (res.eventRankFriendList != null) {
                        foreach (PointEventRankData param in res.eventRankFriendList) {
                            GameDataCache.setPointEventRankingFriendParam(param);
                        }
						GameDataCache.PointEventRankingStatus = res.ranking_status;
                    }
                }
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }

        yield return null;
    }


    public IEnumerator sendVideoPosted(string postResult, LobiVideoPosted response)
    {
        ConnectorManager.getInstance.createConnectInstance<LobiVideoPosted>(ConnectorManager.CONNECT_VPOST,
            AppDefine.URL_LVPOST,
            new List<P_GET>() { new P_GET(P_GET.STRING, "post_result", postResult) }, true, string.Empty, false, true);

        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType(ConnectorManager.CONNECT_VPOST));

        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection(ConnectorManager.CONNECT_VPOST);
        if (clist.Count > 0) {
            foreach (CONNECTION_DATA c in clist) {
                response = c.c.getResult<LobiVideoPosted>();
                ConnectorManager.getInstance.deleteConnection(c);
            }
        }
    }
}
