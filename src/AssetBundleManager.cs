/*
 * Keeps one persistent manager object that fetches the asset bundle version list, bulk-downloads
 * bundles ahead of time, and serves single load requests from game code. The version list comes
 * from the server and is cached locally; it fills assetBundleVersions and fullCacheAssetBundles,
 * which every later download step reads. PreLoadAssetBundle and LoadVoiceAssetBundle pick bundle
 * names and hand them to loadAssetCore, which runs limited parallel downloads and records each
 * finished version. The public Load methods add a LoadBundleRequest to requestQueue and poll
 * loadedResources for their key. Update starts the LoadUpdate coroutine, which drains the queue
 * and writes an object or a null entry under each key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// アセットバンドルマネージャー
public class AssetBundleManager : MonoBehaviour {

	/// ロードのリクエスト用構造体
	public struct LoadBundleRequest
	{
		public string		assetBundleName;        // アセットバンドルファイル名
		public LoadType		loadType;               // ロードタイプ
		public bool			cacheAssetBundle;		// アセットバンドルをキャッシュするか
		/// <summary>
		/// For MultiSelect this holds several names joined by commas; MainAsset requests leave it
		/// empty.
		/// </summary>
		public string		objectName;             // 読み込むオブジェクト名
		public Type			objectType;             // 読み込むオブジェクトの型
	};

    /// アセットバージョン用に登録するコネクションタイプ
    private const int CONNECTION_TYPE_ASSETBANDLE = 1;

    /// アセットバージョン用に登録するコネクションタイプ
    private const int CONNECTION_TYPE_ASSETBANDLE_COMPLESS = 2;

    /// アセットバージョン用に登録するコネクションタイプ
    private const int CONNECTION_TYPE_ASSETBANDLE_COMPLESS_SINGLE = 3;

    /// アセットキャッシュチェック用文字列
    private const string CACHE_CHECK_ASSETS = "^(Tutorial\\/(.*)[.]ast)";

    /// 区切り文字
    private const string DELIMITER = ",";

    /// アセットのロードタイプ
	public enum LoadType
	{
		/// <summary>
		/// The numeric order matters: the integer status from the version list is compared against
		/// these values, where 0 is MainAsset, 1 is Select, 2 is MultiSelect and 3 is All. A status
		/// of 2 or more picks the Unity cache download path, and a status of exactly 3 marks the
		/// bundle that can go either way.
		/// </summary>
		MainAsset,              // メインの物だけ読む
		Select,                 // 複数あるオブジェクトから指定のオブジェクト読む        
		MultiSelect,            // 複数あるオブジェクトから指定のオブジェクト読む（複数読む用）        
		All,                    // アセットバンドルに入っている物全て読む
	};

    /// ロードリクエストの格納用キュー
    private Queue<LoadBundleRequest> requestQueue = new Queue<LoadBundleRequest>();

	/// <summary>
	/// Update sets this before it starts LoadUpdate, and LoadUpdate clears it only when the queue
	/// is empty, so just one worker coroutine runs at a time; LoadMultiSelect and LoadAll also read
	/// it to learn that the worker is idle.
	/// </summary>
	private bool isRunning;

	/// ロード済みアセット格納用ディクショナリ
	private Dictionary<string, UnityEngine.Object> loadedResources = new Dictionary<string, UnityEngine.Object>();

	/// ロード済みアセットバンドル格納用ディクショナリ
	private Dictionary<string, AssetBundle> loadedAssetBundles = new Dictionary<string, AssetBundle>();

	/// アセットバージョン格納用ディクショナリ
	private Dictionary<string, int> assetBundleVersions = new Dictionary<string, int>();

	/// アセットバンドルをキャッシュするかどうかを格納したディクショナリ
	private Dictionary<string, int> fullCacheAssetBundles = new Dictionary<string, int>();

    /// DL,ロード数のカウント用
    private int downloadedNum;

    /// サーバ接続済み数のカウント用
    private int connectedNum;

    /// アセットバージョンの数のカウント用
    private int assetBandleVersionCount;

	/// ロード済みのSingle一覧ログ印字するかどうか
	private bool isLoadedLog = false;

    /// ターゲットのバージョン名を格納
    private string targetVersion = string.Empty;

    /// アセットバンドルのロードが完了したかどうか
    private bool isDownloadSuccess = true;

    /// ダウンロード失敗時のエラーメッセージ
    private string errorMessage = string.Empty;

    /// 初回DLかどうかを格納、アプリの本気のインストール時はtrueを
    private bool isFirstAssetDownload = true;

    /// ロード済みのSingle一覧をdisctinoaryにして管理（リリース用）
    private Dictionary<string, System.Type> loadedSingleAssetAssetBundlePath = new Dictionary<string, System.Type>();

    /// インスタンス
    private static AssetBundleManager instance = null;

    /// <summary>
    /// Builds the download location from a fixed base, an optional version folder and the fixed
    /// Android folder. targetVersion from the version list wins; failing that the app's
    /// resourceVersion is used; with neither, no version folder is added. For example,
    /// targetVersion "v2" and file "Voice/a.ast" give base + "v2/assetbundles/Android/Voice/a.ast".
    /// </summary>
    private string getAssetBundleURL(string fileName)
    {
        string versionPath = string.Empty;
        if (!string.IsNullOrEmpty(targetVersion))
        {
            versionPath = targetVersion + "/";
        }
        else if (GameDataCache.AppInfo != null)
        {
            versionPath = GameDataCache.AppInfo.resourceVersion + "/";
        }

        return "https://res.game.example/" + versionPath + "assetbundles/Android/" + fileName;
    }

    /// AssetBundleManagerのインスタンス
    public static AssetBundleManager Instance
	{
		get
		{
            // Created lazily: the first call looks for an existing component in the scene and only
            // builds a new GameObject when none is found.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(AssetBundleManager)) as AssetBundleManager;
                if (instance == null)
                {
                    GameObject container = new GameObject("AssetBundleManager");
                    instance = container.AddComponent<AssetBundleManager>();
                }
            }

            return instance;
        }
	}

    /// バージョン情報が読み込み済みかを返します。
    /// <returns>true:読み込み済み</returns>
    public bool isVersionLoaded()
    {
        // A list with zero entries also counts as not loaded, so every loader that checks this
        // will fetch the version list again.
        return assetBundleVersions.Count > 0 ? true : false;
    }

	/// 開始
	void Awake()
	{
		// Keeps the manager, its queue and its loaded-object tables alive across scene changes.
		DontDestroyOnLoad(this.gameObject);
	}

	void Update()
	{
		// Checked every frame. The flag stops a second worker from starting; requests added while
		// a worker runs are picked up by that worker's own loop.
		if (!isRunning && requestQueue.Count > 0)
		{
			isRunning = true;
			StartCoroutine(LoadUpdate());
		}
	}

    /// ダウンロードが成功しているかどうか
    public bool IsDownloadSuccess
    {
        get { return this.isDownloadSuccess; }
    }

    /// ダウンロード失敗時のエラーメッセージ取得
    public string ErrorMessage
    {
        get { return this.errorMessage; }
    }

    /// 初回DLかどうか
    public bool IsFirstAssetDownload
    {
        set { this.isFirstAssetDownload = value; }
    }

    public void resetRequestQueue()
    {
        // Pending requests are dropped without any result entry being written, so a caller still
        // polling for one of their keys keeps polling.
        requestQueue.Clear();
    }

    /// ダウンロードカウンターのカウントアップ
    public void addDownloadCount()
    {
        // Lets outside code move the numerator of GetAssetBundleLoadProgress forward.
        this.downloadedNum++;
    }

    // ロード済みのSingle一覧ログ印字フラグ
    public bool IsLoadedLog
    {
        get { return this.isLoadedLog; }
        set { this.isLoadedLog = value; }
    }

    /// ダウンロードを行う為に必要なフラグを初期化
    public void resetDownloadStatus()
    {
        // assetBandleVersionCount is not reset here; the preload methods set it themselves.
        this.isDownloadSuccess = true;
        this.downloadedNum = 0;
        this.connectedNum = 0;
        this.errorMessage = string.Empty;
    }

    /// アセットバンドルのバージョン情報を読み込む
	public IEnumerator LoadAssetVersion(bool isErrorPopupEnable = true)
	{
        // The vKey from the last successful fetch is sent to the server, which lets the server
        // send back a list with no versionData when nothing has changed.
        string versionKey = string.Empty;
        AssetVersionCommon cacheVersionData = null;

        // ローカルキャッシュから読み込み
        object assetVersionObject = LocalCache.getInstance.loadDeserializeObject(GameDataCache.createKey("assetVersion"), false);
        // A readable cached list also means this is not the first download, so
        // isFirstAssetDownload becomes false.
        if (assetVersionObject != null)
        {
            LC_AssetVersionList loadLCData = assetVersionObject as LC_AssetVersionList;
            if (loadLCData != null)
            {
                cacheVersionData = new AssetVersionCommon();
                loadLCData.back(cacheVersionData);
                isFirstAssetDownload = false;
            }
        }

        // 前回通信を行ったサーババージョンを取得
        if (cacheVersionData != null)
        {
            versionKey = cacheVersionData.vKey;
        }

        // 通信実行
        ConnectorManager.getInstance.createConnectInstance<AssetVersionList>((int)Definitions.CONNECT_TYPE.CHECK_ASSET_VERSON, "asset_version/get_version",
                                                                             (new List<P_GET>() {
                                                                                new P_GET((int)Definitions.ListType.String, "directory", "/Android"),
                                                                                new P_GET((int)Definitions.ListType.String, "vk", versionKey)}),
                                                                             false,string.Empty,
                                                                             false,
                                                                             isErrorPopupEnable);
        // Waits until the version request of this connection type has finished before its results
        // are read.
        yield return StartCoroutine(ConnectorManager.getInstance.waitConnectionByType((int)Definitions.CONNECT_TYPE.CHECK_ASSET_VERSON));

        // Every finished connection is deleted after it is read; if several carry data, the last
        // one read wins.
        List<CONNECTION_DATA> clist = ConnectorManager.getInstance.getFinishedConnection((int)Definitions.CONNECT_TYPE.CHECK_ASSET_VERSON);

        AssetVersionList listdata = null;
        AssetVersionCommon list = null;

        if (clist.Count > 0)
        {
            foreach (CONNECTION_DATA cd in clist)
            {
                listdata = cd.c.getResult<AssetVersionList>();
                if (listdata != null && listdata.data != null)
                {
                    list = listdata.data;
                }
                ConnectorManager.getInstance.deleteConnection(cd);
            }
        }

        bool isSuccess = false;

        if (list != null)
        {
            // 取得したサーババージョンと前回接続のvkが同じ場合、ローカルキャッシュからデータ取得
            if (list.versionData == null && list.vKey != string.Empty && list.vKey == versionKey && cacheVersionData != null)
            {
                list = cacheVersionData;
            }

            if (list.versionData != null)
            {
                // Success depends only on a list with versionData being found, from the server or
                // from the cache.
                isSuccess = this.addAssetVersionCommon(list);
            }
        }

        if (!isSuccess)
        {
            // Marks the whole download as failed, so the preload methods skip their final saves.
            this.setVersionError("バージョンファイルの取得に失敗");
        }
    }

    /// アセットバージョン情報の更新
    /// <param name="list">アセットの情報</param>
    /// <returns>処理の状態</returns>
    public bool addAssetVersionCommon(AssetVersionCommon list)
    {
        // Both lookup tables are rebuilt from scratch. A null versionData would throw in the loop,
        // which is why LoadAssetVersion checks it first.
        bool isSuccess = false;

        this.targetVersion = list.targetVersion;
        this.assetBundleVersions.Clear();
        this.fullCacheAssetBundles.Clear();

        foreach (AssetVersionData data in list.versionData)
        {
            // When a file name appears more than once, only its first entry is kept, with that
            // entry's version and status.
            if (!this.assetBundleVersions.ContainsKey(data.fileName))
            {
                this.assetBundleVersions.Add(data.fileName, data.version);
                this.fullCacheAssetBundles.Add(data.fileName, data.status);
            }
        }

        LC_AssetVersionList lca = new LC_AssetVersionList();
        lca.copy(list);
        // Saves the full list, including duplicates, under the same key that LoadAssetVersion
        // reads, so the next start can reuse it.
        LocalCache.getInstance.saveSerializeObject(GameDataCache.createKey("assetVersion"), lca, false);
        isSuccess = true;
        // Returns true once the tables and the cache are written; no failure case inside gives
        // false.
        GameDataCache.AssetVersionKey = list.vKey;

        return isSuccess;
    }

    /// バージョンの設定を失敗する
    /// <param name="message">エラー内容</param>
    public void setVersionError(string message)
    {
        this.isDownloadSuccess = false;
        this.errorMessage = message;
    }

    /// <summary>
    /// Picks which bundles to download from the version table, records voice entries for the voice
    /// screen, can start the game data load alongside, and then waits for loadAssetCore. The
    /// counters are reset first so progress starts at zero.
    /// </summary>
    public IEnumerator PreLoadAssetBundle(bool isFullDownload = true, string[] loadAssetNameList = null, bool isCompress = false, bool isGameDataLoad = false)
    {
        MBEDebug.Log("PreLoadAssetBundle . . . .");
        this.downloadedNum = 0;
        this.connectedNum = 0;

        bool nameCheck = true;
        if (!this.isVersionLoaded())
        {
            // Fetched without an error popup; on failure the version table stays empty and nothing
            // is selected below.
            yield return StartCoroutine(this.LoadAssetVersion(false));
        }

        Dictionary<string, bool> checkAssetNameList = new Dictionary<string, bool>();

        if (loadAssetNameList != null && loadAssetNameList.Length > 0)
        {
            foreach (string name in loadAssetNameList)
            {
                // Duplicate names in loadAssetNameList would make Add throw.
                checkAssetNameList.Add(name, true);
            }
        }

        // Matches keys that begin with "Voice/" and contain ".ast", ignoring case; group 1 is what
        // lies between them, for example "chara01/hello" for "Voice/chara01/hello.ast".
        string regexstr = "^Voice\\/(.*)[.]ast";
        Regex    voiceRegex = new Regex( regexstr, RegexOptions.IgnoreCase );

        Dictionary<string, int> tmpAssetBundleVersions = new Dictionary<string, int>();
        this.assetBandleVersionCount = 0;
        
        // When preloading is off, nothing is selected, loadAssetCore gets an empty dictionary and
        // the loop there ends on its first pass.
        if (GameDataCache.isEnablePreLoad)
        {
            foreach (KeyValuePair<string, int> assetData in this.assetBundleVersions)
            {
                nameCheck = true;
                Match m = voiceRegex.Match(assetData.Key);
                int matchCount = 0;
                // The pattern is anchored at the start, so NextMatch never finds a second match
                // and matchCount ends as 0 or 1.
                while (m.Success)
                {
                    matchCount++;
                    Group gkey = m.Groups[1];
                    Group gvalue = m.Groups[2];
                    string key = gkey.Value;
                    string value = gvalue.Value;
                    // プリローダを使うもしくは、個別ロードでボイスがロードされる時はVC画面に渡すリストに登録
                    if (isFullDownload)
                    {
                        // With a name list, only listed voice bundles are registered; without one,
                        // every voice bundle is.
                        if (checkAssetNameList.Count > 0)
                        {
                            if (checkAssetNameList.ContainsKey(assetData.Key))
                            {
                                GameDataCache.setVoiceLoadData(key,value);
                            }
                        }
                        else
                        {
                            GameDataCache.setVoiceLoadData( key,value );  
                        }
                    }
                    m = m.NextMatch();
                }

                // アセットリストに名前が記載されていない物の時はpassを行う
                if (checkAssetNameList.Count > 0 && !checkAssetNameList.ContainsKey(assetData.Key))
                {
                    nameCheck = false;
                }

                if (nameCheck)
                {
                    // A partial download skips voice bundles. For example, with isFullDownload
                    // false, "Voice/x.ast" has matchCount 1 and is left out, while "UI/title.ast"
                    // has 0 and is kept.
                    if (isFullDownload || matchCount == 0)
                    {
                        tmpAssetBundleVersions.Add(assetData.Key, assetData.Value);
                        this.assetBandleVersionCount++;
                    }
                }
            }
        }

        // The denominator for progress is the number of selected bundles; LoadGameDataAll may add
        // one more.
        this.assetBandleVersionCount = tmpAssetBundleVersions.Count;

        if (isGameDataLoad)
        {
            // Started without waiting, so the game data load runs alongside the downloads and
            // counts as one extra unit of progress.
            StartCoroutine(this.LoadGameDataAll());
        }

        MBEDebug.Log("■call loadAssetCore");
        yield return StartCoroutine(this.loadAssetCore(tmpAssetBundleVersions, isCompress));

        // Voice and load lists are saved only when no download failed.
        if (GameDataCache.isEnablePreLoad && this.isDownloadSuccess)
        {
            GameDataCache.saveVoiceLoadList();
            LocalCache.getInstance.saveLCVH();
        }
    }

    /// <summary>
    /// Counted as one progress unit: it raises the denominator at the start and connectedNum at the
    /// end. It waits for any game data connection of that type to finish before and after
    /// multiLoad, so the unit is counted only after that traffic is over.
    /// </summary>
    public IEnumerator LoadGameDataAll()
    {
        MBEDebug.Log("LoadGameDataAll . . . .");

        this.assetBandleVersionCount++;

        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType((int)Definitions.CONNECT_TYPE.GET_GAME_DATA));
        yield return StartCoroutine(VoltAPI.getInstance.multiLoad(0, 0, null, string.Empty, true));
        yield return StartCoroutine(ConnectorManager.getInstance.waitDestroyByType((int)Definitions.CONNECT_TYPE.GET_GAME_DATA));
        MBEDebug.Log("LoadGameDataAll end . . . .");

        this.connectedNum++;
    }

    /// <summary>
    /// Downloads only the voice bundles. Unlike PreLoadAssetBundle, it ignores the preload setting
    /// and any name list, and registers every voice entry it finds.
    /// </summary>
    public IEnumerator LoadVoiceAssetBundle()
    {
        MBEDebug.Log("LoadVoiceAssetBundle . . . .");
        this.downloadedNum = 0;
        this.connectedNum = 0;
        if (!this.isVersionLoaded())
        {
            yield return StartCoroutine(this.LoadAssetVersion(false));
        }

        string regexstr = "^Voice\\/(.*)[.]ast";
        Regex voiceRegex = new Regex(regexstr, RegexOptions.IgnoreCase);

        Dictionary<string, int> tmpAssetBundleVersions = new Dictionary<string, int>();
        this.assetBandleVersionCount = 0;
        foreach (KeyValuePair<string, int> assetData in this.assetBundleVersions)
        {
            Match m = voiceRegex.Match(assetData.Key);
            int matchCount = 0;
            while (m.Success)
            {
                matchCount++;
                Group gkey = m.Groups[1];
                Group gvalue = m.Groups[2];
                string key = gkey.Value;
                string value = gvalue.Value;
                // プリローダを使わない、個別ロードでボイスがロードされる時はVC画面に渡すリストに登録
                GameDataCache.setVoiceLoadData(key, value);
                m = m.NextMatch();
            }

            // Only keys that matched the voice pattern are downloaded.
            if (matchCount != 0)
            {
                tmpAssetBundleVersions.Add(assetData.Key, assetData.Value);
            }
        }

        this.assetBandleVersionCount = tmpAssetBundleVersions.Count;
        // isCompress is false, so bundles with status 3 take the Unity cache path in
        // loadAssetCore.
        yield return StartCoroutine(this.loadAssetCore(tmpAssetBundleVersions, false));

        // 全てロードし終えて何もエラーがなかったら
        if (this.isDownloadSuccess)
        {
            GameDataCache.saveVoiceLoadList();
        }
    }

    /// ゲーム情報とアセットバンドルをロードを統括で行う
    /// <param name="loadAssetBundleVersions">ロードするアセットバンドル名とバージョン情報が格納されたdictionary</param>
    /// <param name="isCompress">アセットバンドルファイルの書き出し時または、中身解析時にLZ4圧縮で行われた場合はtrueでセットしてください</param>
    protected IEnumerator loadAssetCore(Dictionary<string, int> loadAssetBundleVersions, bool isCompress = false)
    {
        // Works in two phases: first it queues one connection for each bundle whose version is
        // newer than the cached one, then it pumps those connections until every entry of the
        // dictionary has been counted.
        MBEDebug.Log("loadAssetCore . . . ."+ loadAssetBundleVersions.Count);
        string as_path = string.Empty;

        bool isFull = false;
        bool isDouble = false;
        bool isExistFile = true;
        bool isPersistentExist = true;

        // The size of the recorded load list decides below whether a stale temporary file is
        // looked for at all.
        int loadListCount = GameDataCache.getAssetLoadListCount();

        foreach (KeyValuePair<string, int> assetData in loadAssetBundleVersions)
        {
            isExistFile = true;
            isPersistentExist = true;
            // isFull means status 2 or 3 and isDouble means status 3 exactly; a name missing from
            // the status table gives false for both.
            isFull = this.fullCacheAssetBundles.ContainsKey(assetData.Key) && this.fullCacheAssetBundles[assetData.Key] >= (int)AssetBundleManager.LoadType.MultiSelect ? true : false;
            isDouble = this.fullCacheAssetBundles.ContainsKey(assetData.Key) && this.fullCacheAssetBundles[assetData.Key] == (int)AssetBundleManager.LoadType.All  ? true : false;
            as_path = this.getAssetBundleURL(assetData.Key);

            // Up to date: for example, server version 5 and recorded version 5 means no connection
            // is made, but the bundle is still counted so the loop below can end.
            if (assetData.Value <= GameDataCache.getAssetVersionByCache(assetData.Key))
            {
                this.downloadedNum++;
            }
            else
            {
                // assetVersionが変化した場合は古い情報を削除
                if (loadListCount > 0 && LocalCache.getInstance.isTemporaryFileExists(assetData.Key, false))
                {
                    LocalCache.getInstance.deleteTemporaryBinary(assetData.Key, false);
                }
                
                // Status 3 with isCompress, status 0 or 1, and names with no status all download
                // raw bytes into a temporary file; status 2, and status 3 without isCompress, go
                // through the Unity cache.
                if (isDouble && isCompress)
                {
                    ConnectorManager.getInstance.createDownloadConnection(AssetBundleManager.CONNECTION_TYPE_ASSETBANDLE_COMPLESS, assetData.Key, as_path, assetData.Value, 120f, 1);
                }
                else if(!isFull)
                {
                    ConnectorManager.getInstance.createDownloadConnection(AssetBundleManager.CONNECTION_TYPE_ASSETBANDLE_COMPLESS, assetData.Key, as_path, assetData.Value, 120f, 1);
                }
                else
                {
                    ConnectorManager.getInstance.createAssetBundleLoadFromCacheOrDownloadConnection(AssetBundleManager.CONNECTION_TYPE_ASSETBANDLE, assetData.Key, as_path, assetData.Value, 120f, 1);
                }
            }
        }
        ExWWW www = null;

        string path = string.Empty;
        List<WWW_DATA> retList = new List<WWW_DATA>();
        int connectLength = 10;
        // At most 4 download connections of the NONE type run at once; each pass tops the count
        // back up to this limit.
        connectLength = 4;

        AssetBundle loadBundle = null;
        // The load list is saved whenever the counter reaches a multiple of 80 (80, 160, …); the
        // counter includes bundles skipped as up to date.
        int savePoint = 80;

        while (true)
        {
            if (ConnectorManager.getInstance.getConnectingWWWCount((int)Definitions.CONNECT_TYPE.NONE) < connectLength)
            {
                // Example: with 1 connection running, 3 more are started.
                int tmpConnectLen = connectLength - ConnectorManager.getInstance.getConnectingWWWCount((int)Definitions.CONNECT_TYPE.NONE);
                ConnectorManager.getInstance.startExecuteMulti((int)Definitions.CONNECT_TYPE.NONE, tmpConnectLen);
            }

            retList = ConnectorManager.getInstance.getFinishedWWW((int)Definitions.CONNECT_TYPE.NONE);

            if (retList.Count > 0)
            {
                foreach (WWW_DATA wd in retList)
                {
                    www = wd.www;
                    path = wd.path;
                    if (www.IsSuccess)
                    {
                        // Raw downloads are written to the temporary cache. If a bundle object is
                        // available it is unloaded with false at once, so no bundle stays in
                        // memory after this pass.
                        if (wd.type == AssetBundleManager.CONNECTION_TYPE_ASSETBANDLE_COMPLESS)
                        {
                            if (www.bytes != null)
                            {
                                LocalCache.getInstance.setTemporaryBinary(wd.name, www.bytes, false);
                            }
                            if (www.assetBundle != null)
                            {
                                loadBundle = www.assetBundle;
                                loadBundle.Unload(false);
                                loadBundle = null;
                            }
                        }
                        else if (wd.type == AssetBundleManager.CONNECTION_TYPE_ASSETBANDLE)
                        {
                            if (www.assetBundle != null)
                            {
                                loadBundle = www.assetBundle;
                                loadBundle.Unload(false);
                                loadBundle = null;
                            }
                        }
                        GameDataCache.setAssetLoadData(wd.name, wd.version);
                    }
                    else
                    {
                        // A failure does not stop the loop; the item is still counted below so the
                        // loop can finish, and the flag blocks the final save.
                        this.isDownloadSuccess = false;
                        if (www.error != null)
                        {
                            MBEDebug.LogWarning(" PreLoadAssetBundle www is faild. error : @" + www.error + "@:" + path);
                        }
                    }

                    this.downloadedNum++;

                    if (this.downloadedNum % savePoint == 0)
                    {
                        GameDataCache.saveAssetLoadList();
                    }

                    // Each finished connection is disposed and removed, so it is not returned
                    // again on the next pass.
                    www.Dispose();
                    ConnectorManager.getInstance.removeWWW(wd);
                }
            }

            // Example: 10 bundles with 3 up to date start the counter at 3, and the loop ends
            // after the other 7 connections finish, whether they succeed or fail.
            if (this.downloadedNum >= loadAssetBundleVersions.Count)
            {
                break;
            }

            // A frame is yielded only when nothing finished, so a batch of results is handled
            // without waiting.
            if (retList.Count == 0)
            {
                yield return null;
            }
        } // while

        // PlayerPrefs.Save writes the preference changes to disk at this point, after a run with
        // no failures.
        if (this.isDownloadSuccess)
        {
            GameDataCache.saveAssetLoadList();
            PlayerPrefs.Save();
        }
        MBEDebug.Log("loadAssetCore End. . . .");
    }

    /// アセットバンドルロード全体のプログレス
    /// <returns>Load進捗率（１が100%）でロード済み/ロード予定のアセット数</returns>
    public float GetAssetBundleLoadProgress()
    {
        // Example: 20 planned units, 9 downloads and 1 finished game data load give (9 + 1) / 20 =
        // 0.5. A denominator of zero gives 0 instead of dividing.
        float ret = ( this.assetBandleVersionCount > 0f ) ? (this.downloadedNum + this.connectedNum) / (float)this.assetBandleVersionCount : 0f;
        return ret;
    }

    ///--------------------------------------
	public IEnumerator LoadSingle(string path, System.Type type, bool isInsertLog = true)
	{
		// Key format for main asset loads, e.g. "ui/title" with Texture2D gives
		// "ui/title_UnityEngine.Texture2D"; GetMainAsset and deleteLoadedResourcesSingle build the
		// same key.
		string resource_name = path + "_" + type.ToString();

		if(this.loadedResources.ContainsKey(resource_name))  yield break;                 // ロード済みの場合抜ける			
		
		LoadBundleRequest req;
		req.assetBundleName = path;
		req.loadType        = LoadType.MainAsset;
		req.cacheAssetBundle= false;
		req.objectName      = string.Empty;
		req.objectType      = type;

		// Update sees the queued request on a later frame and starts the worker if it is idle.
		this.requestQueue.Enqueue(req);

        if (this.isLoadedLog && isInsertLog)
        {
            // Recorded so that loadedAssetBundleUnload can later free this bundle and its asset
            // together.
            this.loadedAssetBundleSingleLog(path, type);
        }

		// The worker always writes this key, with the object or with null, so the wait ends even
		// when loading fails.
		while( !this.loadedResources.ContainsKey(resource_name) )
		{
			yield return null;
		}

		// ロード出来ていなかった場合丸ごと削除
		if( loadedResources[resource_name] == null )
			this.loadedResources.Remove(resource_name);

	}

	public IEnumerator LoadSelect(string path, string fileName, System.Type type)
	{
		// Key format for named loads: bundle, object name and type joined by underscores; GetAsset
		// and UnloadAsset use the same form.
		string resource_name = path + "_" + fileName + "_" + type.ToString();

		if(this.loadedResources.ContainsKey(resource_name))  yield break;                 // ロード済みの場合抜ける			
		
		LoadBundleRequest req;
		req.assetBundleName = path;
		req.loadType        = LoadType.Select;
		// Select requests keep the bundle in loadedAssetBundles, so later requests for the same
		// bundle skip downloading.
		req.cacheAssetBundle= true;
		req.objectName      = fileName;
		req.objectType      = type;
		
		this.requestQueue.Enqueue(req);

		while (!this.loadedResources.ContainsKey(resource_name))
		{
		    yield return null;
		}

		// ロード出来ていなかった場合丸ごと削除
		if( loadedResources[resource_name] == null )
			this.loadedResources.Remove(resource_name);

	}

    /// <summary>
    /// Only names not yet loaded are requested. For example, with names a, b and c where b is
    /// already loaded, objectName becomes "a,c".
    /// </summary>
    public IEnumerator LoadMultiSelect(string path, string[] fileNames, System.Type type)
	{
		bool isLoaded = true;
		string fns = string.Empty;
		foreach(string s in fileNames){
			if(!this.loadedResources.ContainsKey(path + "_" + s + "_" + type.ToString())){
				isLoaded = false;
				if(fns.Length <= 0){
					fns = s;
				}else{
					fns = fns + "," + s;	
				}
			}
		}
		
		// Nothing to do when every name is already loaded.
		if(isLoaded || fns.Length <= 0) yield break;                 // 全部ロード済みの場合抜ける			
		
		LoadBundleRequest req;
		req.assetBundleName = path;
		req.loadType        = LoadType.MultiSelect;
		req.cacheAssetBundle= false;
		req.objectName      = fns;
		req.objectType      = type;
		
		this.requestQueue.Enqueue(req);
		
		bool isfinish = false;
		
		// Ends when every key exists, or when the queue is empty and the worker is idle. The
		// second exit is needed because names missing from the bundle never get an entry. It
		// yields once more before checking again, so it always takes at least one frame.
		do{
			isfinish = true;
			foreach(string s in fileNames){
				string rn = path + "_" + s + "_" + type.ToString();
				if(!this.loadedResources.ContainsKey(rn)){
					isfinish = false;
					break;
				}
			}
			if(requestQueue.Count <= 0 && !this.isRunning){
				isfinish = true;	
			}
			yield return null;
		}while(!isfinish);
	}

    /// ロードリクエストを行う（その中身全てロードを行う）
    /// <param name="path">ロードするアセットバンドルのファイル名</param>
    public IEnumerator LoadAll(string path)
	{
		LoadBundleRequest req;
		req.assetBundleName = path;
		req.loadType        = LoadType.All;
		req.cacheAssetBundle= false;
		req.objectName      = string.Empty;
		req.objectType      = typeof(GameObject);
		
		this.requestQueue.Enqueue(req);
		
		while( requestQueue.Count > 0 || this.isRunning )
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Loads the whole bundle like LoadAll but waits only for the named object's key; the worker
	/// writes null under that key when the object is not found.
	/// </summary>
	public IEnumerator LoadInvoled(string path, string fileName, System.Type type)
	{
		string resource_name = path + "_" + fileName + "_" + type.ToString();
		
		if(this.loadedResources.ContainsKey(resource_name)) yield break;                 // ロード済みの場合抜ける
		
		LoadBundleRequest req;
		req.assetBundleName = path;
		req.loadType        = LoadType.All;
		req.cacheAssetBundle= false;
		req.objectName      = fileName;
		req.objectType      = type;
		
		this.requestQueue.Enqueue(req);
		
		while( !this.loadedResources.ContainsKey(resource_name) )
		{
			yield return null;
		}
		
		// ロード出来ていなかった場合丸ごと削除
		if( loadedResources[resource_name] == null )
			this.loadedResources.Remove(resource_name);
		
	}

	/// <summary>
	/// Returns null when the key is absent; the key must be built exactly as the matching Load call
	/// built it.
	/// </summary>
	public UnityEngine.Object GetAsset(string path, string fileName, System.Type type)
	{
		string resource_name = path + "_" + fileName + "_" + type.ToString();
		UnityEngine.Object ret_obj = null;

        if (this.loadedResources.ContainsKey(resource_name)) ret_obj = this.loadedResources[resource_name];
		
		return ret_obj;
	}
	
	public UnityEngine.Object GetMainAsset(string path, System.Type type)
	{
		UnityEngine.Object ret_obj = null;
		string resource_name = path + "_" +  type.ToString();

        if (this.loadedResources.ContainsKey(resource_name)) ret_obj = this.loadedResources[resource_name];
		
		return ret_obj;
	}

    /// 単独ロード用データを削除
    /// <param name="name">キー名0</param>
    /// <param name="type">キー型</param>
    public void deleteLoadedResourcesSingle( string name, Type type )
    {
        // Destroys the main asset object, not just its reference, and then unloads the bundle with
        // true, which also destroys objects loaded from it.
        string nt = name + "_" + type.ToString();
        if (this.loadedResources.ContainsKey(nt))
        {
            DestroyImmediate(this.loadedResources[nt], true);
            this.loadedResources[nt]=null;
            this.loadedResources.Remove(nt);
        }
        if (this.loadedAssetBundles.ContainsKey(name))
        {
            if (this.loadedAssetBundles[name] != null)
            {
                this.loadedAssetBundles[name].Unload(true);
            }

            DestroyImmediate(this.loadedAssetBundles[name], true);
            this.loadedAssetBundles[name] = null;
            this.loadedAssetBundles.Remove(name);
        }
    }

    /// ロード済みデータを強制的に削除
    public void deleteLoadedResources()
    {
        MBEDebug.LogWarning("deleteLoadedResources");
        foreach (KeyValuePair<string, UnityEngine.Object> kv in this.loadedResources)
        {
            // Entries whose key also names a BGM player are not destroyed; both tables are still
            // cleared below, so such objects simply stop being tracked here.
            if (!SingletonMonoBehaviour<SoundManager>.Instance.BgmPlayers.ContainsKey(kv.Key))
            {
                MBEDebug.LogWarning("delete res : " + kv.Key);
                DestroyImmediate(kv.Value, true);
            }
        }

        foreach (KeyValuePair<string, AssetBundle> kv in this.loadedAssetBundles)
        {
            if (!SingletonMonoBehaviour<SoundManager>.Instance.BgmPlayers.ContainsKey(kv.Key))
            {
                MBEDebug.LogWarning("delete asset : " + kv.Key);
                if (kv.Value != null)
                {
                    kv.Value.Unload(true);
                }
                DestroyImmediate(kv.Value, true);
            }
        }
        this.loadedAssetBundles.Clear();
        this.loadedResources.Clear();
    }

    /// <summary>
    /// Only drops the reference from the table; the object itself is neither destroyed nor
    /// unloaded.
    /// </summary>
    public bool UnloadAsset(string path, string fileName, System.Type type)
	{
		string resource_name = path + "_" + fileName + "_" + type.ToString();
		bool ret = false;
		if(this.loadedResources.ContainsKey(resource_name)){
			this.loadedResources.Remove(resource_name);
			ret = true;
		}
		return ret;
	}
	
	// アセットバンドル、アセットの読み込み済みデータを全て解放
	public void UnloadAll()
	{
		// Entries are forgotten first, then every held bundle is unloaded with true, which also
		// destroys objects loaded from them.
		this.UnloadAllAsset();
		this.UnloadAllAssetBundle();
	}



	
	public void UnloadAllAsset()
	{
		this.loadedResources.Clear();
	}

	// バッファからデータを削除するかどうかのフラグを立てる(trueなら削除)
	public bool UnloadAssetBundle(string path, bool releaseAllAsset = false)
	{
		bool ret = false;
		
		if(this.loadedAssetBundles.ContainsKey(path))
		{
			AssetBundle ab = this.loadedAssetBundles[path];
			this.loadedAssetBundles.Remove(path);
            if (ab != null)
			{
		        ab.Unload(false);
            }
			ab = null;
			
			ret = true;
		}

		if( releaseAllAsset )
		{
			// Keys are gathered first because removing from a Dictionary while enumerating it
			// throws. Matching is a plain StartsWith on the key, so any key beginning with the
			// same characters as path is removed.
			List<string> removeKeys = new List<string>();
			foreach(KeyValuePair<string, UnityEngine.Object> kv in this.loadedResources)
			{
				if( kv.Key.StartsWith(path) ){
					removeKeys.Add(kv.Key);
				}
			}
			foreach(string s in removeKeys){
				this.loadedResources.Remove(s);
			}
		}
		return ret;
	}

    /// 生成した全てのアセットバンドルのメモリを解放
	public void UnloadAllAssetBundle()
	{
		foreach(AssetBundle ab in this.loadedAssetBundles.Values)
		{
            if (ab != null)
			{
		        ab.Unload(true);
            }
		}
        this.loadedAssetBundles.Clear();
    }

    /// ロード処理の実態、リクエストキューに従ってロード処理を実行する
    private IEnumerator LoadUpdate()
    {
        // The version list must be present before any request is handled, because it decides both
        // the download URL version and whether a bundle is known at all.
        if (!this.isVersionLoaded())
        {
            yield return StartCoroutine(this.LoadAssetVersion());
        }

        // Requests added while this coroutine yields are handled in the same run.
        while (requestQueue.Count > 0)
        {
            LoadBundleRequest currentRequest = requestQueue.Dequeue();

            // Only MainAsset and Select requests are skipped when already loaded; All and
            // MultiSelect produce many keys, so they always run.
            if (currentRequest.loadType != LoadType.All && currentRequest.loadType != LoadType.MultiSelect)
            {
                string resource_name = currentRequest.objectName == null ? currentRequest.assetBundleName + "_" + currentRequest.objectType.ToString() : currentRequest.assetBundleName + "_" + currentRequest.objectName + "_" + currentRequest.objectType.ToString();
                if (loadedResources.ContainsKey(resource_name))
                {
                    continue;                   // ロード済みの場合抜ける
                }
            }

            AssetBundle loadBundle = null;
            bool releaseAssetBundle = false;
            // A bundle kept from an earlier Select is reused, and all download steps are skipped.
            if (this.loadedAssetBundles.ContainsKey(currentRequest.assetBundleName) == true)
            {
                loadBundle = this.loadedAssetBundles[currentRequest.assetBundleName];
            }
            else
            {

                int assetVersion = 1;

                if (assetBundleVersions.ContainsKey(currentRequest.assetBundleName) == true)
                {
                    assetVersion = assetBundleVersions[currentRequest.assetBundleName];
                }
                else
                {
                    // Unknown bundles are not downloaded; a null entry is written under the key
                    // the caller polls, so its wait ends. MultiSelect writes none and relies on
                    // LoadMultiSelect seeing the worker idle.
                    MBEDebug.LogWarning(currentRequest.assetBundleName + " is not supported version");
                    string resource_name = currentRequest.assetBundleName + "_" + currentRequest.objectName + currentRequest.objectType.ToString();

                    switch (currentRequest.loadType)
                    {
                        case LoadType.All:
                            if (currentRequest.objectName.Length > 0)
                            {
                                resource_name = currentRequest.assetBundleName + "_" + currentRequest.objectName + "_" + currentRequest.objectType.ToString();
                                loadedResources[resource_name] = null;
                            }
                            break;
                        case LoadType.MainAsset:
                            resource_name = currentRequest.assetBundleName + "_" + currentRequest.objectType.ToString();
                            loadedResources[resource_name] = null;
                            break;
                        case LoadType.MultiSelect:
                            break;
                        case LoadType.Select:
                            resource_name = currentRequest.assetBundleName + "_" + currentRequest.objectName + "_" + currentRequest.objectType.ToString();
                            loadedResources[resource_name] = null;
                            break;
                    }

                    continue;
                }

                // Status 3 falls back to the file path when the Unity cache is not ready.
                bool isFull = fullCacheAssetBundles.ContainsKey(currentRequest.assetBundleName) && fullCacheAssetBundles[currentRequest.assetBundleName] >= (int)LoadType.MultiSelect ? true : false;
                bool isDouble = false;
                if (fullCacheAssetBundles.ContainsKey(currentRequest.assetBundleName) && fullCacheAssetBundles[currentRequest.assetBundleName] == (int)LoadType.All)
                {
                    isDouble = true;
                    if (!Caching.ready)
                    {
                        isFull = false;
                    }
                }

                // File path order: use a persistent or temporary file if one exists, otherwise
                // download it now; read the file from disk into memory; build the bundle from
                // those bytes; and if that still gives no bundle, fall back to the Unity cache
                // download.
                if(!isFull){
                    ExWWW www = null;
                    bool isOnMemory = fullCacheAssetBundles.ContainsKey(currentRequest.assetBundleName) && fullCacheAssetBundles[currentRequest.assetBundleName] == (int)LoadType.Select ? true : false;
                    bool isTemporaryExist = LocalCache.getInstance.isTemporaryFileExists(currentRequest.assetBundleName, false);
                    bool isPersistentExist = LocalCache.getInstance.isPersistentFileExists(currentRequest.assetBundleName);
                    string as_path = string.Empty;

                    if (!isPersistentExist && !isTemporaryExist)
                    {
                        as_path = this.getAssetBundleURL(currentRequest.assetBundleName);

                        ConnectorManager.getInstance.createDownloadConnection(AssetBundleManager.CONNECTION_TYPE_ASSETBANDLE_COMPLESS_SINGLE, currentRequest.assetBundleName, as_path, this.assetBundleVersions[currentRequest.assetBundleName], 120f, 1);
                        // Starts just this one connection, without waiting for the shared limit
                        // used by loadAssetCore.
                        ConnectorManager.getInstance.startExecuteMulti(AssetBundleManager.CONNECTION_TYPE_ASSETBANDLE_COMPLESS_SINGLE, 1);
                        
                        string path = string.Empty;
                        List<WWW_DATA> retList = new List<WWW_DATA>();

                        // Waits at least one frame, then polls each frame for finished downloads,
                        // as loadAssetCore does.
                        do
                        {
                            yield return null;
                            retList = ConnectorManager.getInstance.getFinishedWWW((int)Definitions.CONNECT_TYPE.NONE);
                        }
                        while (retList.Count <= 0);

                        foreach (WWW_DATA wd in retList)
                        {
                            www = wd.www;
                            path = wd.path;
                            if (www.IsSuccess)
                            {
                                MBEDebug.LogWarning(";;getFinishedWWW success : " + path);
                                if (wd.type == AssetBundleManager.CONNECTION_TYPE_ASSETBANDLE_COMPLESS_SINGLE)
                                {
                                    if (www.bytes != null)
                                    {
                                        LocalCache.getInstance.setTemporaryBinary(wd.name, www.bytes, false);
                                        isPersistentExist = true;
                                    }
                                    if (www.assetBundle != null)
                                    {
                                        loadBundle = www.assetBundle;
                                        loadBundle.Unload(false);
                                        loadBundle = null;
                                    }
                                }
                                else
                                {
                                    if (www.assetBundle != null)
                                    {
                                        loadBundle = www.assetBundle;
                                        loadBundle.Unload(false);
                                        loadBundle = null;
                                    }
                                }
                            }
                            // Finished connections are disposed and removed whether they succeeded
                            // or not.
                            www.Dispose();
                            ConnectorManager.getInstance.removeWWW(wd);
                        }
                    }

                    string localFilePath = string.Empty;

                    // The persistent copy is preferred over the temporary one.
                    if (isPersistentExist)
                    {
                        localFilePath = LocalCache.getInstance.getPersistentDataPath(currentRequest.assetBundleName);
                    }
                    else if (isTemporaryExist)
                    {
                        localFilePath = LocalCache.getInstance.getTemporaryCacheParh(currentRequest.assetBundleName, false);
                    }

                    ExWWW localwww = new ExWWW("file://" + localFilePath, (int)Definitions.CONNECT_TYPE.NONE, 120f, 1);
                    localwww.setExeFile();
                    yield return StartCoroutine(localwww.Execute());
                    // Empty or failed reads leave loadBundle null, which triggers the fallback
                    // below.
                    if (localwww.IsSuccess && localwww.bytes != null && localwww.bytes.Length > 0)
                    {
                        // The loop after the first yield waits until isDone before the bundle is
                        // read.
                        AssetBundleCreateRequest req = AssetBundle.CreateFromMemory(localwww.bytes);
                        yield return req;
                        while(!req.isDone){
                            yield return null;
                        }
                        loadBundle = req.assetBundle;
                        // The memory-built bundle is stored in loadedAssetBundles whatever
                        // cacheAssetBundle says.
                        this.loadedAssetBundles[currentRequest.assetBundleName] = loadBundle;
                    }

                    localwww.Dispose();
                    localwww = null;

					if( loadBundle == null ){
		                string path = this.getAssetBundleURL(currentRequest.assetBundleName);
		                www = ExWWW.LoadFromCacheOrDownload(path, assetVersion, 120f, 1);
						www.setExeFile();
		                yield return StartCoroutine(www.Execute());
		                if (www.IsSuccess)
		                {
		                    loadBundle = www.assetBundle;
		                    // The downloaded bundle is kept for reuse only when the request asked
		                    // for it, as Select requests do.
		                    if (currentRequest.cacheAssetBundle == true)
		                    {
		                        this.loadedAssetBundles[currentRequest.assetBundleName] = www.assetBundle;

		                    }
		                }
		                else
		                {
		                    // On failure, null entries are written under the keys the caller
		                    // polls, so the caller's wait ends.
		                    MBEDebug.LogError(currentRequest.assetBundleName + "AssetBundle Load Failed : " + www.error);
		                    string resource_name = currentRequest.assetBundleName + "_" + currentRequest.objectName + currentRequest.objectType.ToString();

		                    switch (currentRequest.loadType)
		                    {
		                        case LoadType.All:
		                            if (currentRequest.objectName.Length > 0)
		                            {
		                                resource_name = currentRequest.assetBundleName + "_" + currentRequest.objectName + "_" + currentRequest.objectType.ToString();
		                                loadedResources[resource_name] = null;
		                            }
		                            break;
		                        case LoadType.MainAsset:
		                            resource_name = currentRequest.assetBundleName + "_" + currentRequest.objectType.ToString();
		                            loadedResources[resource_name] = null;
		                            break;
		                        case LoadType.MultiSelect:
		                            break;
		                        case LoadType.Select:
		                            resource_name = currentRequest.assetBundleName + "_" + currentRequest.objectName + "_" + currentRequest.objectType.ToString();
		                            loadedResources[resource_name] = null;
		                            break;
		                    }
		                }
		                www.Dispose();
					}
                }
                else
                {
                    // The Unity cache path checks assetVersion, so a cached copy of an older
                    // version is downloaded again.
                    string path = this.getAssetBundleURL(currentRequest.assetBundleName);
                    ExWWW www = ExWWW.LoadFromCacheOrDownload(path, assetVersion, 120f, 1);
					www.setExeFile();
                    yield return StartCoroutine(www.Execute());
                    if (www.IsSuccess)
                    {
                        loadBundle = www.assetBundle;
                        if (currentRequest.cacheAssetBundle == true)
                        {
                            this.loadedAssetBundles[currentRequest.assetBundleName] = www.assetBundle;

                        }
                    }
                    else
                    {
                        // No null entries are written here; the type branches below write them
                        // when loadBundle stays null, except for MultiSelect.
                        MBEDebug.LogError(currentRequest.assetBundleName + "AssetBundle Load Failed : " + www.error);
                    }

                    www.Dispose();
                }
            }

            if (currentRequest.loadType == LoadType.All)
            {
				if( loadBundle != null ){
	                // Every object is stored under its own runtime type, e.g. a GameObject "Spark"
	                // in bundle "fx/hit" becomes "fx/hit_Spark_UnityEngine.GameObject"; the
	                // requested objectType is used only for the named key below.
	                UnityEngine.Object[] loadObjects = loadBundle.LoadAll();

	                foreach (UnityEngine.Object o in loadObjects)
	                {
	                    string resource_name = currentRequest.assetBundleName + "_" + o.name + "_" + o.GetType().ToString();
	                    loadedResources[resource_name] = o;
	                }
				}
				// A named request whose object did not load gets a null entry, so LoadInvoled stops waiting.
				string involedName = currentRequest.assetBundleName + "_" + currentRequest.objectName + "_" + currentRequest.objectType.ToString();
				if( currentRequest.objectName.Length > 0 && !loadedResources.ContainsKey(involedName) ){
					loadedResources[involedName] = null;
				}

                // Bundles loaded for All are always released after their objects are stored.
                releaseAssetBundle = true;
            }
            else if (currentRequest.loadType == LoadType.MultiSelect)
            {
				List<string> reqons = new List<string>(currentRequest.objectName.Split(','));
				if( loadBundle != null ){
					if(reqons.Count <= 0){
						reqons.Add(currentRequest.objectName);
					}
					foreach(string s in reqons){
						// Names not found in the bundle get no entry; LoadMultiSelect ends its
						// wait through the idle check instead.
						if( !loadBundle.Contains(s) ){
							continue;
						}
	
		                AssetBundleRequest req = loadBundle.LoadAsync(s, currentRequest.objectType);
		                // Each load is awaited before its asset is stored, one name at a time.
		                yield return req;
		                string resource_name = currentRequest.assetBundleName + "_" + s + "_" + currentRequest.objectType.ToString();
		                loadedResources[resource_name] = req.asset;
					}
				}
                releaseAssetBundle = true;
            }
            else if (currentRequest.loadType == LoadType.Select)
            {
				// The key is set to null first, so it exists even if the object is missing; a
				// successful load then overwrites it.
				loadedResources[currentRequest.assetBundleName + "_" + currentRequest.objectName + "_" + currentRequest.objectType.ToString()] = null;
				if( loadBundle != null ){
	                UnityEngine.Object[] os = loadBundle.LoadAll();
	                if( loadBundle.Contains( currentRequest.objectName ) )
	                {
	                    AssetBundleRequest req = loadBundle.LoadAsync(currentRequest.objectName, currentRequest.objectType);
	                    string resource_name = currentRequest.assetBundleName + "_" + currentRequest.objectName + "_" + currentRequest.objectType.ToString();
	                    loadedResources[resource_name] = req.asset;
	                }
				}

                // Kept only when caching was asked for; LoadSelect always asks for it.
                releaseAssetBundle = !currentRequest.cacheAssetBundle;
            }
            else
            {
				// MainAsset requests always end with an entry, the main asset or null, so
				// LoadSingle's wait ends.
				if( loadBundle != null ){
	                if( loadBundle.mainAsset != null ) {
	                    string resource_name = currentRequest.assetBundleName + "_" + currentRequest.objectType.ToString();
	                    loadedResources[resource_name] = loadBundle.mainAsset;
	                } else {
	                    loadedResources[currentRequest.assetBundleName + "_" + currentRequest.objectType.ToString()] = null;
	                }
				}else{
                    string resource_name = currentRequest.assetBundleName + "_" + currentRequest.objectType.ToString();
                    loadedResources[resource_name] = null;
				}
                releaseAssetBundle = !currentRequest.cacheAssetBundle;
            }

            // Unload(false) frees the bundle data while the objects just stored stay usable; a
            // table entry is removed only when its value is null.
            if (releaseAssetBundle)
            {
                if (loadBundle != null)
                {
                    loadBundle.Unload(false);
                }
                loadBundle = null;
                if (loadedAssetBundles.ContainsKey(currentRequest.assetBundleName) && loadedAssetBundles[currentRequest.assetBundleName] == null)
                {
                    loadedAssetBundles.Remove(currentRequest.assetBundleName);
                }
            }
        }

        // With the worker idle, Update starts a new one the next time a request is queued.
        this.isRunning = false;
    }

    /// ロードログを管理する（リリース時の解放用）
    /// <param name="path">アセットバンドルのパス</param>
    /// <param name="type">アセットバンドルの型</param>
    public void loadedAssetBundleSingleLog(string path, Type type)
    {
        // The first type logged for a path is kept; later types for the same path are ignored.
        if (!this.loadedSingleAssetAssetBundlePath.ContainsKey(path))
        {
            this.loadedSingleAssetAssetBundlePath.Add(path, type);
        }
    }

    /// ロードログをクリア
    public void loadedAssetBundleSingleLogClear()
    {
        this.loadedSingleAssetAssetBundlePath.Clear();
    }

    /// ロードログに記録したアセットをまとめて解放
	public void loadedAssetBundleUnload()
	{
        // Each logged bundle is freed with deleteLoadedResourcesSingle, using its logged type to
        // rebuild the asset key, and then the log is emptied.
        foreach (KeyValuePair<string, System.Type> kv in this.loadedSingleAssetAssetBundlePath)
        {
            deleteLoadedResourcesSingle(kv.Key, kv.Value);
        }
        this.loadedSingleAssetAssetBundlePath.Clear();
    }
}
