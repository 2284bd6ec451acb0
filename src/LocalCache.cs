/*
 * Maps string keys to files in an "app" folder under two roots, the temporary cache root and a
 * persistent root chosen on Android, and reads and writes strings, byte arrays, textures and
 * binary-serialized objects there. Static dictionaries sit in front of some reads. Each file name
 * is a keyed HMAC-SHA256 hex digest of its key, and these digests are memoized in a table that is
 * saved as an object and reloaded in Awake. Readers try one root and sometimes fall back to the
 * other, while every writer here targets the persistent root. The instance is created on first
 * access through getInstance, and Awake resolves the persistent root and creates both folders
 * before anything is read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

public class LocalCache : MonoBehaviour
{
	/// <summary>
	/// Lazily created singleton backing getInstance.
	/// </summary>
	private static LocalCache m_instance = null;

	/// <summary>
	/// Memory copies of strings, shared by the temporary and persistent string methods, so a key
	/// has one entry whichever side wrote or read it.
	/// </summary>
	static Dictionary<string, string> m_localTmporaryStringCacheList = new Dictionary<string, string>();
	/// <summary>
	/// Byte arrays in memory; getTemporaryBinary reads it only when isUseMemory is set, and
	/// cleanBinary and cleanBinaryAll evict from it.
	/// </summary>
	static Dictionary<string, byte[]> m_localTmporaryBinaryCacheList = new Dictionary<string, byte[]>();
	/// <summary>
	/// Decoded textures by key; getTemporaryTexture adds to it only on request, while
	/// setTemporaryTexture and loadTextureAsset always overwrite the entry.
	/// </summary>
	static Dictionary<string, Texture2D> m_Texture2DCacheList = new Dictionary<string, Texture2D>();
	/// <summary>
	/// Version part of versioned temporary file names, set from the stored master_version in Awake.
	/// </summary>
	static string CacheVersion = "0";
	static string localDirectoryName = string.Empty;

	/// <summary>
	/// Eviction threshold for cleanBinary: 4 × 1024 × 1024 = 4194304 bytes.
	/// </summary>
	const int MAX_BYTE_SIZE = 4194304; // 4M
	/// <summary>
	/// Byte count compared with MAX_BYTE_SIZE; the clean methods subtract the length of each array
	/// they drop.
	/// </summary>
	static int byteCacheSize = 0;

	/// <summary>
	/// Prefix of hashed file names inside an "app" folder; persistent names always carry it,
	/// temporary names only when versioned.
	/// </summary>
	const string LOCAL_CACHE_FILE_PREFIX = "lc_";
	const string LOCAL_CACHE_DIR_BASE = "app";
	/// <summary>
	/// HMAC key for sha256; changing it changes the names computed for any key not already in
	/// fileHashList.
	/// </summary>
	const string SHA256_SECRET_KEY = "HMAC_KEY_PLACEHOLDER";

	// cache path
	static string PersistentSaveDataPath = string.Empty;

	/// <summary>
	/// Key-to-hash memo used by sha256; Awake replaces it with the saved table and saveLCVH writes
	/// it back.
	/// </summary>
	Dictionary<string, string> fileHashList = new Dictionary<string, string>();

	// instance
	public static LocalCache getInstance
	{
		get
		{
			// AddComponent runs Awake on the new active object, so paths and the hash table are
			// set up before the instance is returned.
			if (m_instance == null) {
				GameObject gameObject = new GameObject("LocalCache");
				m_instance = gameObject.AddComponent<LocalCache>();
			}
			return m_instance;
		}
	}

	// Use this for initialization
	void Awake ()
	{
		// The root must be chosen before createCacheDirectory builds the persistent folder path
		// from it.
		setPersistentSaveDataPath_Android();
		createCacheDirectory();

		// Read from the unversioned temporary name, falling back to the persistent one; a missing
		// file gives an empty string, which leaves versioned names without a version part.
		string master_version = getTemporaryString("master_version", false, false);
		setVersionString(master_version);

		// ローカルキャッシュファイルのパス辞書取得
		object temp = loadDeserializeObject(GameDataCache.createKey("lcvh"), false);
		// If nothing was loaded, fileHashList keeps what sha256 has added so far; otherwise those
		// entries are dropped and recomputed on the next call.
		if (temp != null) {
			LC_AssetFileNameList cacheVHList = temp as LC_AssetFileNameList;

			if (cacheVHList != null) {
				fileHashList = cacheVHList.back();
			}
		}
	}

	// set path
	public void setPersistentSaveDataPath_Android(){
		// Empty until a root is chosen below; getPersistentDataPath calls this again while it is
		// still empty.
		PersistentSaveDataPath = string.Empty;

		string persistentDataPath = Application.persistentDataPath;

		if (persistentDataPath.Length > 0 && persistentDataPath[persistentDataPath.Length - 1] != '/') {
			persistentDataPath += "/";
		}

		// Canonical paths of the activity's internal files directory and of its external files
		// directory.
		string persistentDataPath_getFilesDir = getPersistentDataPath_Android("getFilesDir");

		if (persistentDataPath_getFilesDir.Length > 0 && persistentDataPath_getFilesDir[persistentDataPath_getFilesDir.Length - 1] != '/') {
			persistentDataPath_getFilesDir += "/";
		}

		string persistentDataPath_getExternalFilesDir = getPersistentDataPath_Android("getExternalFilesDir", null);

		if (persistentDataPath_getExternalFilesDir.Length > 0 && persistentDataPath_getExternalFilesDir[persistentDataPath_getExternalFilesDir.Length - 1] != '/') {
			persistentDataPath_getExternalFilesDir += "/";
		}

		// The first root that already holds an "app" folder wins, in this order, so files stay
		// where an earlier run created them; with none, the Unity path is used without a trailing
		// slash, which getPersistentDataPath adds.
		if (System.IO.Directory.Exists(persistentDataPath + "app/")) {
			PersistentSaveDataPath = persistentDataPath;
		} else if (System.IO.Directory.Exists(persistentDataPath_getFilesDir + "app/")) {
			PersistentSaveDataPath = persistentDataPath_getFilesDir;
		} else if (System.IO.Directory.Exists(persistentDataPath_getExternalFilesDir + "app/")) {
			PersistentSaveDataPath = persistentDataPath_getExternalFilesDir;
		}else{
			PersistentSaveDataPath = Application.persistentDataPath;
		}
	}

	// save LCVH only
	public void saveLCVH()
	{
		// Snapshot of the key-to-hash table, stored in the persistent root under the same "lcvh"
		// key Awake reads.
		LC_AssetFileNameList LCVH = new LC_AssetFileNameList();
		LCVH.copy(fileHashList);
		
		string cacheKey = GameDataCache.createKey("lcvh");
		getInstance.saveSerializeObject(cacheKey, LCVH, false);
	}

	// create cache directory
	public void createCacheDirectory()
	{
		// Default arguments give "<temporaryCachePath>/app/" and "<persistent root>/app/".
		string dirPath = getTemporaryCacheParh();
		string dirPath_pd = getPersistentDataPath();

		if (!System.IO.Directory.Exists(dirPath)) { System.IO.Directory.CreateDirectory(dirPath); }
		if (!System.IO.Directory.Exists(dirPath_pd)) { System.IO.Directory.CreateDirectory(dirPath_pd); }
	}

	// temporary string : getTemporaryCacheParh : Temporary
	public string getTemporaryString( string cacheKey, bool isUseMemory = false, bool addVersion = false )
	{
		string loadString = string.Empty;

		// Memory is read only when isUseMemory is set; otherwise the file is read even if an entry
		// exists.
		if (isUseMemory && m_localTmporaryStringCacheList.ContainsKey (cacheKey)) {
			loadString = m_localTmporaryStringCacheList [cacheKey];
		} else {
			string localPath_t = getTemporaryCacheParh( cacheKey, addVersion );

			// Temporary name first (versioned when addVersion), then the persistent name; only a
			// temporary hit goes into memory, and Add can't collide because this branch runs only
			// when the key was absent or memory is off.
			if(System.IO.File.Exists(localPath_t)) {
				loadString = System.IO.File.ReadAllText(localPath_t);
				if( isUseMemory )
				{
					m_localTmporaryStringCacheList.Add(cacheKey, loadString);
				}
			}else{

				string localPath_p = getPersistentDataPath( cacheKey );
				if(System.IO.File.Exists(localPath_p)) {
					loadString = System.IO.File.ReadAllText(localPath_p);
				}
			}

			// Null check
			if( loadString == null) { loadString = string.Empty;}
		}
		return loadString;
	}
	
	public bool isTemporaryFileExists( string cacheKey, bool addVersion = false ) {
		return System.IO.File.Exists(getTemporaryCacheParh( cacheKey, addVersion ));
	}

	public bool isPersistentFileExists( string cacheKey ) {
		return System.IO.File.Exists(getPersistentDataPath(cacheKey));
	}

	public bool setTemporaryString( string cacheKey, string s, bool addVersion = false )
	{
		// Null check
		if( s == null) {
			// Null is rejected without touching memory or disk; an empty string is still written.
			return false;
		}

		string localPath = string.Empty;

		// The text goes to the persistent name, which getTemporaryString reaches through its
		// fallback when no temporary file exists.
		localPath = getPersistentDataPath( cacheKey );

		// Memory cache
		if (m_localTmporaryStringCacheList.ContainsKey (cacheKey)) {
			m_localTmporaryStringCacheList[cacheKey] = s;
		} else {
			m_localTmporaryStringCacheList.Add (cacheKey, s);
		}

		// Save text
		System.IO.File.WriteAllText(localPath, s, System.Text.Encoding.UTF8);
		
		return true;
	}

	// persistent string : getPersistentDataPath : Persistent
	public string getPersistentString( string cacheKey, bool isUseMemory = false, bool addVersion = false )
	{
		string loadString = string.Empty;
	
		// Only the persistent name is read; a missing file gives an empty string and nothing is
		// cached.
		if (isUseMemory && m_localTmporaryStringCacheList.ContainsKey (cacheKey)) {
			loadString = m_localTmporaryStringCacheList [cacheKey];
		} else {
			string localPath = getPersistentDataPath( cacheKey );
			
			if( System.IO.File.Exists( localPath ) ) {
				loadString = System.IO.File.ReadAllText( localPath );
				if( isUseMemory )
				{
					m_localTmporaryStringCacheList.Add( cacheKey, loadString );
				}
			}
			
			// Null check
			if( loadString == null ) { loadString = string.Empty; }
		}
		return loadString;
	}

	public bool setPersistentString (string cacheKey, string s)
	{
		// Null check
		if (s == null) {
			return false;
		}

		string localPath = string.Empty;

		localPath = getPersistentDataPath (cacheKey);

		// Memory cache
		if (m_localTmporaryStringCacheList.ContainsKey (cacheKey)) {
			m_localTmporaryStringCacheList[cacheKey] = s;
		} else {
			m_localTmporaryStringCacheList.Add (cacheKey, s);
		}

		// Save text
		System.IO.File.WriteAllText(localPath, s, System.Text.Encoding.UTF8);
		
		return true;
	}

	// temporary image : getTemporaryCacheParh : Temporary
	public Texture2D getTemporaryTexture( string cacheKey, int width, int height, bool isUseMemory = false, TextureFormat format = TextureFormat.ARGB32, bool mipmap = false )
	{
		Texture2D tex2d = null;
		
		// A memory hit returns the shared Texture2D instance itself.
		if (isUseMemory && m_Texture2DCacheList.ContainsKey (cacheKey)) {
			tex2d = m_Texture2DCacheList [cacheKey];
		} else {
			// Persistent name first, then "app/lc_<version>_<hash>" in the temporary root.
			byte[] binary = getTemporaryBinary (cacheKey, false, true);
			if (binary != null && binary.Length > 0) {
				
				tex2d = new Texture2D(width, height, format, mipmap);
				// LoadImage resizes the texture to the image's own size, so width and height only
				// set the starting size.
				tex2d.LoadImage(binary);
				if( isUseMemory )
				{
					m_Texture2DCacheList.Add (cacheKey, tex2d);
				}

				// The raw bytes are zeroed once decoded; the texture holds its own copy.
				System.Array.Clear(binary, 0, binary.Length);
				binary = null;
			}
		}

		return tex2d;
	}

	public Texture2D setTemporaryTexture (string cacheKey, byte[] binary, int width, int height, bool isUseMemory = false, TextureFormat format = TextureFormat.ARGB32, bool mipmap = false)
	{
		Texture2D loadTex2D = null;

		// An empty array stores nothing and returns null.
		if (binary.Length <= 0) {
			// no binary data
		} else {
			this.setTemporaryBinary (cacheKey, binary, true);
			loadTex2D = new Texture2D (width, height, format, mipmap);
			loadTex2D.LoadImage (binary);

			// Cached even when isUseMemory is false, replacing any earlier texture for the key.
			m_Texture2DCacheList[cacheKey] = loadTex2D;
		}
		return loadTex2D;
	}

	// temporary image : getTemporaryCacheParh : Temporary
	public byte[] getTemporaryBinary( string cacheKey, bool isUseMemory = false, bool addVersion = false )
	{
		byte[] loadByteArray = null;

		if (isUseMemory && m_localTmporaryBinaryCacheList.ContainsKey (cacheKey)) {

			loadByteArray = m_localTmporaryBinaryCacheList [cacheKey];
		} else {

			string localPath = string.Empty;
			// Persistent name first, then the temporary name (versioned when addVersion); null
			// when neither file exists.
			localPath = getPersistentDataPath( cacheKey );
		
			if (System.IO.File.Exists(localPath)) {
				System.IO.FileStream fs = new System.IO.FileStream(localPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
				loadByteArray = br.ReadBytes((int)br.BaseStream.Length);
				br.Close();
				fs.Close();
			}else{
				localPath = getTemporaryCacheParh( cacheKey, addVersion );
				if (System.IO.File.Exists(localPath)) {
					System.IO.FileStream fs = new System.IO.FileStream(localPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
					System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
					loadByteArray = br.ReadBytes((int)br.BaseStream.Length);
					br.Close();
					fs.Close();
				}
			}
		}
		
		return loadByteArray;
	}
	
	public bool setTemporaryBinary( string cacheKey, byte[] binary, bool addVersion = false )
	{
		string localPath = string.Empty;

		localPath = getPersistentDataPath( cacheKey );
		
		// FileMode.Create truncates an existing file, so the key's earlier bytes are replaced.
		System.IO.FileStream fs = new System.IO.FileStream(localPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
		bw.Write(binary);
		bw.Close();
		fs.Close();
		
		return true;
	}

	/// <summary>
	/// Removes the key's file from both roots; an exception is swallowed, and one thrown by the
	/// first delete skips the second.
	/// </summary>
	public void deleteTemporaryBinary( string cacheKey, bool addVersion = false ) {
		try {
			string localPath = string.Empty;
			
			localPath = getTemporaryCacheParh( cacheKey, addVersion );
			
			if (System.IO.File.Exists(localPath)) {
				System.IO.File.Delete(localPath);
			}

			localPath = getPersistentDataPath( cacheKey );

			if (System.IO.File.Exists(localPath)) {
				System.IO.File.Delete(localPath);
			}
		} catch( System.Exception ) {
		}
	}

	// getCacheByteSize
	public int getCacheByteSize()
	{
		return byteCacheSize;
	}

	// clean Image Cache
	public int cleanBinary()
	{
		int deletetedSize = 0;

		if(byteCacheSize > 4194304)
		{
			int removeCount = 0;
			int removedCount = 0;
			// Each pass picks a random index in [0, Count) and walks the dictionary to it; with 5
			// entries and index 3, the fourth enumerated entry is dropped. Passes repeat until the
			// count is at or under the limit.
			do{
				removedCount = 0;
				removeCount = Random.Range( 0, m_localTmporaryBinaryCacheList.Count );
				
				foreach(KeyValuePair<string, byte[]> pair in m_localTmporaryBinaryCacheList)
				{
					if( removedCount == removeCount )
					{
						byteCacheSize -= pair.Value.Length;
						deletetedSize += pair.Value.Length;
						System.Array.Clear(pair.Value,0,pair.Value.Length); // array empty
						m_localTmporaryBinaryCacheList.Remove(pair.Key);
						// The break is required because removing from a Dictionary inside foreach
						// invalidates its enumerator.
						break;
					}
					
					removedCount++;
				}
			}while(byteCacheSize > MAX_BYTE_SIZE);
		}

		return deletetedSize;
	}
	
	public void cleanBinaryAll()
	{
		// byteCacheSize falls by the total length of all arrays.
		foreach(KeyValuePair<string, byte[]> pair in m_localTmporaryBinaryCacheList)
		{
			byteCacheSize -= pair.Value.Length;
			System.Array.Clear(pair.Value,0,pair.Value.Length); // array empty
		}

		// Entries are removed after the loop, since changing the dictionary inside foreach would
		// throw.
		m_localTmporaryBinaryCacheList.Clear();
	}

	// 永続オブジェクトのキャッシュロード処理
	public IEnumerator loadTextureAsset( string texturePath ) {
		Texture2D loadTexture = null;
		string path = texturePath + ".ast";

		AssetBundleManager assetMgr = AssetBundleManager.Instance;
		// Run with StartCoroutine; the texture is cached only after LoadSingle finishes and yields
		// a Texture2D.
		yield return StartCoroutine( assetMgr.LoadSingle( path, typeof( Texture2D ), true ) );
		loadTexture = assetMgr.GetMainAsset( path, typeof( Texture2D ) ) as Texture2D;
		if( loadTexture != null ) { 
			// Slashes become dashes, so "ui/icon/a" is cached as "ui-icon-a", the key
			// getTemporaryTexture must be given to find it in memory.
			string key = System.Text.RegularExpressions.Regex.Replace( texturePath, "[/]", "-" );

			m_Texture2DCacheList[key] = loadTexture;
		}
	}
	
	// serialize
	public void saveSerializeObject( string cacheKey, object sdata, bool addVersion = false )
	{

		try {
			string localPath = string.Empty;
			
			// Written under the persistent name, which loadDeserializeObject tries first.
			localPath = getPersistentDataPath( cacheKey );

			MBEDebug.LogWarning("path : " + localPath + " , " + cacheKey);
			
			// Create a new file
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			System.IO.FileStream fileStream = new System.IO.FileStream(localPath, System.IO.FileMode.Create);
			
			// Serialize the object into the file.
			binaryFormatter.Serialize(fileStream, sdata);
			fileStream.Close();
		} catch (System.Exception) {
		}
	}
	
	// serialize
	public void savePersistentSerializeObject(string cacheKey, object sdata)
	{
		
		try {
			string localPath = string.Empty;
			
			localPath = getPersistentDataPath(cacheKey);

			// Create a new file
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			System.IO.FileStream fileStream = new System.IO.FileStream(localPath, System.IO.FileMode.Create);
			
			// Serialize the object into the file.
			binaryFormatter.Serialize(fileStream, sdata);
			fileStream.Close();
		} catch (System.Exception) {
		}
	}
	
	public object loadDeserializeObject( string cacheKey, bool addVersion = false )
	{
		object deserializeObject = null;
		// Only when the persistent read yields null is the temporary name (versioned when
		// addVersion) tried.
		deserializeObject = loadPersistentDeserializeObject( cacheKey );
		
		if (deserializeObject != null) {
		} else {
			string localPath = getTemporaryCacheParh( cacheKey, addVersion );
		
			if(System.IO.File.Exists(localPath)) {
				try {
					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					// A type rejected by the binder makes Deserialize throw, and the catch turns
					// that into null.
					binaryFormatter.Binder = new CacheTypeBinder();
					System.IO.FileStream fileStream = new System.IO.FileStream(localPath, System.IO.FileMode.Open);
			
					// Read file
					deserializeObject = binaryFormatter.Deserialize(fileStream);
					fileStream.Close();
				} catch (System.Exception) {
				}
			}
		}
		return deserializeObject;
	}

	public object loadPersistentDeserializeObject (string cacheKey)
	{

		object deserializeObject = null;
				
		string localPath = getPersistentDataPath (cacheKey);
		// Returns null when the file is missing or the read throws.
		if (System.IO.File.Exists (localPath)) {
			try {

				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
				binaryFormatter.Binder = new CacheTypeBinder ();
				System.IO.FileStream fileStream = new System.IO.FileStream (localPath, System.IO.FileMode.Open);
			
				// Read file
				deserializeObject = binaryFormatter.Deserialize (fileStream);
				fileStream.Close ();
			} catch (System.Exception) {
			}
		}

		return deserializeObject;
	}
	
	// A cache file is read back only as the game's own saved types; any other type in it fails the read.
	class CacheTypeBinder : System.Runtime.Serialization.SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			System.Reflection.Assembly game = typeof(LocalCache).Assembly;
			// Only the simple assembly name is compared, so version and culture in the recorded
			// name are ignored; the type is then looked up inside the game's own assembly.
			System.Type type = new System.Reflection.AssemblyName(assemblyName).Name == game.GetName().Name ? game.GetType(typeName) : null;
			if (type == null) {
				throw new System.Runtime.Serialization.SerializationException(typeName);
			}
			return type;
		}
	}

	// clean temporary cache 
	public void cleanOldTemporaryCache()
	{
		string baseDirectory = getTemporaryCacheParh(string.Empty, true);
		string[] files = System.IO.Directory.GetFiles(baseDirectory);
		
		foreach(string filePath in files)
		{			
			// Keeps files whose full path starts with "<temp>/app/lc_<version>_": with version
			// "12", "lc_12_…" files stay and "lc_11_…" files are deleted; with an empty version
			// only "lc_" is required.
			if(!Regex.IsMatch(filePath, "^" + baseDirectory + LOCAL_CACHE_FILE_PREFIX + getVersionString ()))
			{
				System.IO.File.Delete(filePath);
			}
		}
	}
	
	// clean all temporary cache 
	public void cleanLocalDataAll()
	{
		// Deletes each file directly inside the temporary and persistent "app" folders; subfolders
		// are left as they are.
		string baseDirectory = getTemporaryCacheParh(string.Empty, true);
		string[] files = System.IO.Directory.GetFiles(baseDirectory);
		
		foreach(string filePath in files)
		{			
			// Paths from GetFiles begin with the directory string they were listed from, so this
			// test passes for each of them.
			if(Regex.IsMatch(filePath, "^" + baseDirectory))
			{
				System.IO.File.Delete(filePath);
			}
		}
		
		string baseDirectory_pd = getPersistentDataPath(string.Empty);
		string[] files_pd = System.IO.Directory.GetFiles(baseDirectory_pd);
		
		foreach(string filePath in files_pd)
		{			
			if(Regex.IsMatch(filePath, "^" + baseDirectory_pd))
			{
				System.IO.File.Delete(filePath);
			}
		}
	}
	
	// clean temporary data
	public void cleanLocalTemporaryData()
	{
		// Unversioned root "<temporaryCachePath>/", where unversioned temporary names live;
		// GetFiles lists only top-level files, so the "app" folder's contents stay.
		string baseDirectory = getTemporaryCacheParh(string.Empty, false);
		MBEDebug.Log("###### ------- baseDirectory false = " + baseDirectory );
		string[] files = System.IO.Directory.GetFiles(baseDirectory);
		
		
		string parent = baseDirectory;
		foreach(string filePath in files)
		{			
			if(Regex.IsMatch(filePath, "^" + parent ))
			{
				MBEDebug.Log ("DeleteFile = " + filePath );
				System.IO.File.Delete(filePath);
			}
		}
		MBEDebug.Log("###### -------------------------------");
	}
	
	// local:Directory:getDirectoryFiles
	public string[] getDirectoryFilels(string directory) {
		string[] files = System.IO.Directory.GetFiles(directory);
		return files;
	}
	
	// local:Directory:deletefile
	public bool deleteFile( string directory, string filename )
	{
		try {
			// Deletes only when filename begins with directory, used as a regex pattern; true on
			// deletion, false on mismatch or any exception.
			if(Regex.IsMatch(filename, "^" + directory))
			{
				System.IO.File.Delete(filename);
				return true;
			}
		} catch (System.Exception) {
		}
		return false;
	}

	// getCachePath.
	public string getTemporaryCacheParh( string cacheKey = "", bool addVersion = true )
	{
		string path = Application.temporaryCachePath;
		if(path[path.Length - 1] != '/') { path += "/"; }
		// For key "k" and version "12": "<temp>/app/lc_12_<hash>" with addVersion and
		// "<temp>/<hash>" without; an empty key returns the folder, "<temp>/app/" or "<temp>/".
		if (cacheKey == string.Empty && addVersion) {
			return path + LOCAL_CACHE_DIR_BASE + '/';
		} else if (cacheKey == string.Empty) {
			return path;
		}
		cacheKey = sha256 (cacheKey);
		string ver = addVersion ? LOCAL_CACHE_DIR_BASE + '/' + LOCAL_CACHE_FILE_PREFIX + getVersionString() : string.Empty;
		return path + ver + cacheKey; 
	}
	
	public string getPersistentDataPath( string dataName = "" ) {
		string path = Application.persistentDataPath;

		// Resolves the root on first use when Awake hasn't done so.
		if(PersistentSaveDataPath.Length <= 0){
			setPersistentSaveDataPath_Android();
		}

		path = PersistentSaveDataPath;

		if(path[path.Length - 1] != '/') { path += "/"; }

		// "<root>/app/" for an empty name, otherwise "<root>/app/lc_<hash>"; the version never
		// appears in persistent names.
		if( dataName == string.Empty ) {
			return path + LOCAL_CACHE_DIR_BASE + '/';
		}

		dataName = sha256 (dataName);
		return path + LOCAL_CACHE_DIR_BASE + "/" + LOCAL_CACHE_FILE_PREFIX + dataName;
	}

	// Androidの保存先取得 getFilesDir
	public string getPersistentDataPath_Android(string getDir) {
		string filePath = string.Empty;
		// Gets the current activity through JNI, calls the named method that returns a
		// java.io.File, e.g. "getFilesDir", then its getCanonicalPath.
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		filePath = currentActivity.Call<AndroidJavaObject>(getDir).Call<string>("getCanonicalPath");

		return filePath;
	}

	public string getPersistentDataPath_Android(string getDir, params object[] args) {
		string filePath = string.Empty;
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		// Same as the overload above, but passes args to the named Java method.
		filePath = currentActivity.Call<AndroidJavaObject>(getDir, args).Call<string>("getCanonicalPath");

		return filePath;
	}

	public void setVersionString( string v ) {
		CacheVersion = v;
	}

	string getVersionString() {
		// "12" becomes "12_"; an empty or null version gives an empty string.
		return CacheVersion != string.Empty && CacheVersion != null ? CacheVersion + '_' : string.Empty; 
	}

	// SHHA256 Hash String
	public string sha256(string s)
	{
		string hash = string.Empty;

		// Memoized, so a repeated key skips hashing and returns the stored name.
		if (fileHashList.ContainsKey (s)) {
			hash = fileHashList[s];
		} else {

			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();

			byte[] textBytes = encoding.GetBytes(s);
			byte[] keyBytes = encoding.GetBytes( SHA256_SECRET_KEY );

			HMACSHA256 cryptographer = new HMACSHA256(keyBytes);
			byte[] bytes = cryptographer.ComputeHash(textBytes);

			foreach( byte b in bytes ) {
				// Each of the 32 digest bytes becomes two lowercase hex digits, giving a
				// 64-character name.
				hash += string.Format( "{0,0:x2}", b );
			}

			// Add can't collide, since this branch runs only for keys not yet in the table.
			fileHashList.Add( s, hash );
		}
		
		return hash;
	}
}
