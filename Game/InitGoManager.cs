/*
 * Keeps one lazily created shared cache of UI atlases and asset bundles keyed by name. Destroy
 * unloads the listed bundles, empties both caches and drops the instance, so the next GetInstance
 * starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class InitGoManager {

	private static InitGoManager instance = null;
	//アトラス
	private Dictionary<string, UIAtlas> atlasDic;
	private Dictionary<string, AssetBundle> assbundleDic;

	// コンストラクタ
	protected InitGoManager()
	{
		atlasDic = new Dictionary<string, UIAtlas>();
		assbundleDic = new Dictionary<string, AssetBundle>();
	}

	public static InitGoManager GetInstance(){
		if (instance == null) {
			instance = new InitGoManager ();
		}
		return instance;
	}

	public void AddAtlas(string name,UIAtlas atlas){
		// Dictionary.Add throws on a duplicate name, so each name can be added only once per
		// instance.
		atlasDic.Add (name, atlas);
	}

	public void AddAssetBundle(string name,AssetBundle bundle){
		assbundleDic.Add (name, bundle);
	}

	public UIAtlas GetAtlas(string name){
		//なかったらnullが返される
		UIAtlas atlas;
		if (atlasDic.TryGetValue (name, out atlas)) {
			return atlas;
		}
		return null;
	}

	public void Destroy(){
		List<AssetsBundleInfoData> assbundleList = AssetsBundleInfoLoadManager.GetInstance ().GetAssetsBundleList ();
		foreach (AssetsBundleInfoData d in assbundleList) {
			// Every listed name must have been added through AddAssetBundle, or this lookup
			// throws; Unload(true) also unloads objects loaded from the bundle.
			assbundleDic [d.GetName ()].Unload (true);
		}
		//破棄処理実施
		atlasDic.Clear ();
		assbundleDic.Clear ();
		instance = null;
		Resources.UnloadUnusedAssets ();
	}

}
