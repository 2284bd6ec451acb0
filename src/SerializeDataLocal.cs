/*
 * Converts runtime collections, meaning string and int dictionaries and an AssetVersionCommon,
 * into flat serializable arrays of small record classes so they can be saved as local data, and
 * rebuilds them afterwards. Each class pairs copy(), which fills its array from a live collection,
 * with back(), which recreates the collection from that array. copy() only allocates when the
 * source is nonempty, and back() treats a null array as an empty collection.
 */
using UnityEngine;
using System.Collections.Generic;

// ローカルリソース管理ファイル名オブジェクト
[System.Serializable]
public class LC_AssetFileNameList : LocalSerializeSaveData {
	public LC_VH[] lcvhData;

	public LC_AssetFileNameList(){
		lcvhData = null;

	}
	/// <summary>
	/// The array is sized to the dictionary count and filled in enumeration order. With an empty
	/// dictionary, lcvhData keeps whatever it held before the call.
	/// </summary>
	public void copy(Dictionary<string, string> lcvList){
		if(lcvList.Count > 0){
			lcvhData = new LC_VH[(lcvList.Count)];
			int i = 0;
			foreach (KeyValuePair<string, string> item in lcvList) {
				lcvhData[i] = new LC_VH();
				lcvhData[i].k = item.Key;
				lcvhData[i].v = item.Value;
				++i;
			}
		}
	}
	
	/// <summary>
	/// Dictionary.Add throws on a repeated k, but arrays built by copy() have unique keys because
	/// they came from dictionary keys.
	/// </summary>
	public Dictionary<string, string> back(){
		Dictionary<string, string> wk = new Dictionary<string, string>();
		if(lcvhData != null){
			for (int i = 0; i < lcvhData.Length; ++i) {
				wk.Add(lcvhData[i].k, lcvhData[i].v);
			}
		}
		return wk;
	}
}
// ローカルリソース管理ファイル名オブジェクト String - String タイプ
[System.Serializable]
public class LC_VH{
	public string k;
	public string v;

	public LC_VH(){
		k = string.Empty;
		v = string.Empty;
	}
}

// アセットバージョン管理
[System.Serializable]
public class LC_AssetVersionList : LocalSerializeSaveData{
	public	AssetVersionData[]	versionData;
	public	string				targetVersion;
	public	string				vKey;

	public LC_AssetVersionList(){
		versionData = null;
		targetVersion = string.Empty;
		vKey = string.Empty;
	}
	
	/// <summary>
	/// Each AssetVersionData is copied field by field into a new object, so the saved list shares
	/// no element instances with asd. targetVersion and vKey are copied even when versionData is
	/// empty.
	/// </summary>
	public void copy(AssetVersionCommon asd){
		if(asd.versionData != null && asd.versionData.Length > 0){
			versionData = new AssetVersionData[(asd.versionData.Length)];
			for (int i = 0; i < asd.versionData.Length; ++i) {
				versionData[i] = new AssetVersionData();
				versionData[i].fileName = asd.versionData[i].fileName;
				versionData[i].version = asd.versionData[i].version;
				versionData[i].status = asd.versionData[i].status;
			}
		}
		targetVersion = asd.targetVersion;
		vKey = asd.vKey;
	}

	/// <summary>
	/// If versionData is null, asd.versionData is left as it was rather than cleared, while
	/// targetVersion and vKey are still overwritten.
	/// </summary>
	public void back(AssetVersionCommon asd){
		if(versionData != null){
			asd.versionData = new AssetVersionData[(versionData.Length)];
			for (int i = 0; i < versionData.Length; ++i) {
				asd.versionData[i] = new AssetVersionData();
				asd.versionData[i].fileName = versionData[i].fileName;
				asd.versionData[i].version = versionData[i].version;
				asd.versionData[i].status = versionData[i].status;
			}
		}
		asd.targetVersion = targetVersion;
		asd.vKey = vKey;
	}
}

// アセットバージョン管理(ロードリスト)
[System.Serializable]
public class LC_LoadAssetVersionList : LocalSerializeSaveData{
	public	AssetVersionData[]	versionData;
	
	public LC_LoadAssetVersionList(){
		versionData = null;
	}
	
	/// <summary>
	/// Each asset name and its int version go into an AssetVersionData; status is not set here.
	/// </summary>
	public void copy(Dictionary<string, int> loadAssetList){
		if(loadAssetList.Count > 0){
			versionData = new AssetVersionData[(loadAssetList.Count)];
			int i = 0;
			foreach (KeyValuePair<string, int> item in loadAssetList) {
				versionData[i] = new AssetVersionData();
				versionData[i].fileName = item.Key;
				versionData[i].version = item.Value;
				++i;
			}
		}
	}

	public Dictionary<string, int> back(){
		Dictionary<string, int> wk = new Dictionary<string, int>();
		if(versionData != null){
			for (int i = 0; i < versionData.Length; ++i) {
				wk.Add(versionData[i].fileName, versionData[i].version);
			}
		}
		return wk;
	}
}

[System.Serializable]
public class LC_LoadVoiceVersionList : LocalSerializeSaveData{
	public	LC_VoiceData[]	versionData;
	
	public LC_LoadVoiceVersionList(){
		versionData = null;
	}
	
	/// <summary>
	/// Every list is copied into a fresh string array, so for example key "a" with ["x","y"] is
	/// stored as key "a" with a two-element list.
	/// </summary>
	public void copy(Dictionary<string, List<string>> loadAssetList){
		if(loadAssetList.Count > 0){
			versionData = new LC_VoiceData[(loadAssetList.Count)];
			int i = 0;
			foreach (KeyValuePair<string, List<string>> item in loadAssetList) {
				versionData[i] = new LC_VoiceData();
				versionData[i].key = item.Key;
				versionData[i].list = new string[item.Value.Count];
				for(int j=0;j<item.Value.Count;j++) {
					versionData[i].list[j] = item.Value[j];
				}
				++i;
			}
		}
	}
	
	/// <summary>
	/// Entries that share a key are merged and strings already present are skipped, so ("a",["x"])
	/// and ("a",["x","y"]) give "a" -&gt; ["x","y"]. A key whose list is empty adds nothing, so
	/// that key is lost on the round trip.
	/// </summary>
	public Dictionary<string, List<string>> back(){
		Dictionary<string, List<string>> wk = new Dictionary<string, List<string>>();
		if(versionData != null){
			for (int i = 0; i < versionData.Length; ++i) {
				for (int j = 0; j < versionData[i].list.Length; ++j) {
					if(wk.ContainsKey(versionData[i].key)){
						if(!wk[versionData[i].key].Contains(versionData[i].list[j])){
							wk[versionData[i].key].Add(versionData[i].list[j]);
						}
					}else{
						List<string> temp = new List<string>();
						temp.Add(versionData[i].list[j]);
						wk.Add(versionData[i].key, temp);
					}
				}
			}
		}
		return wk;
	}
}

[System.Serializable]
public class LC_VoiceData {
	public	string	key;
	public	string[]	list;
	
	public LC_VoiceData(){
		key = string.Empty;
		list = null;
	}
}
