/*
 * Reads every encrypted game data text file and hands each file's decrypted lines to the matching
 * data manager. Start launches one coroutine per file and counts them in mLoadCount, and each
 * successful read bumps the global Util.loadCount in SplitData. Update polls until both counts
 * match, then calls once into the current scene's GM object and sets Util.hasDataLoaded.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 리소스 데이터 로딩
/// </summary>
public class DataLoadManager : MonoBehaviour 
{
	string[]		sprDataPath	= new string[]{ "Spr_Character_Man", "Spr_Effect" };			// Sprite 데이터
	string[]		objDataPath = new string[]{"Obj_Lens_Flare"};								// 오브젝트 카테고리 데이터
	string[]		assetBundleInfoPath= new string[] {"CharacterAniAssetsBundle", "EffectAssetsBundle"};

	/// <summary>
	/// A single decryptor shared by every read; each line of a file is decrypted on its own.
	/// </summary>
	SymmetricMethod symMet;

	/// <summary>
	/// Number of reads launched by LoadData; Update treats loading as finished when Util.loadCount
	/// reaches this value.
	/// </summary>
	int				mLoadCount;

	void Awake()
	{
		symMet 		= new SymmetricMethod();
		mLoadCount 	= 0;

		ShopItemLoadManager.GetInstance();							// 아이템 정보 데이터
		CharacterLoadManager.GetInstance();							// 캐릭터 정보 데이터

		AniDataManager.GetInstance();								// 캐릭터/이펙트 애니메이션 데이터
		AniSceneManager.GetInstance();								// 씬에 배치되어 있는 캐릭터/이펙트 애니메이션 데이터
	}

	void Start()
	{
		LoadData();
	}

	void Update()
	{
		// The global flag makes the scene callback below fire only once, even though Update keeps
		// running every frame.
		if (Util.hasDataLoaded == true) { return; }
		
		// The check is equality, so the callback waits until every launched read has been split;
		// only the branch matching the loaded scene runs.
		if (Util.loadCount == mLoadCount)
		{
			// 메인 메뉴
			if (Application.loadedLevelName.Equals("main_scene") == true)
			{ 
				MainMenuManager mmm = GameObject.FindGameObjectWithTag("GM").GetComponent<MainMenuManager>();
				mmm.MakeShopUI();
				mmm.MakeInfoCharUI();
				mmm.MakeInfoInventory();
				mmm.MakeMissionUI();
			}
			else if (Application.loadedLevelName.Equals("game_scene") == true)
			{
				GameManagerMaster gmm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManagerMaster>();
				gmm.PlayMatchNextPhase();
			}
			else if (Application.loadedLevelName.Equals("loading_scene") == true)
			{
				GameLoadingManger gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameLoadingManger>();
				gm.CallbackStartLoad();
			}
			else if (Application.loadedLevelName.Equals("login_scene") == true && Util.USE_ASSETS_BUNDLE_MODE == true)
			{
				LoginManager lm = GameObject.FindGameObjectWithTag("GM").GetComponent<LoginManager>();
				lm.CheckDownLoadAssetsBundle();
			}
			
			Util.hasDataLoaded = true;
		}
	}

	/// <summary>
	/// Runs from Start, so the full count is set before the first Update compares against it. With
	/// the arrays shown, 8 item files, 2 sprite files, 1 object file and 2 bundle files give
	/// mLoadCount = 13 plus the number of AniSceneNameType names.
	/// </summary>
	private void LoadData()
	{
		StartCoroutine(ReadTxtFile(Util.MakeItemDataPath("Text"), 					"Text"));
		mLoadCount++;
		
		StartCoroutine(ReadTxtFile(Util.MakeItemDataPath("Image"), 					"Image"));
		mLoadCount++;
		
		StartCoroutine(ReadTxtFile(Util.MakeItemDataPath("RankPoint"), 				"RankPoint"));
		mLoadCount++;
		
		StartCoroutine(ReadTxtFile(Util.MakeItemDataPath("Reward"), 				"Reward"));
		mLoadCount++;
		
		StartCoroutine(ReadTxtFile(Util.MakeItemDataPath("MissionBonusReward"), 	"MissionBonusReward"));
		mLoadCount++;
		
		StartCoroutine(ReadTxtFile(Util.MakeItemDataPath("Character"), 				"Character"));
		mLoadCount++;
		
		StartCoroutine(ReadTxtFile(Util.MakeItemDataPath("AttackCoaching"), 		"AttackCoaching"));
		mLoadCount++;

		StartCoroutine(ReadTxtFile(Util.MakeItemDataPath("DefenceCoaching"), 		"DefenceCoaching"));
		mLoadCount++;

		for (int i = 0; i < sprDataPath.Length; i++)
		{
			StartCoroutine(ReadTxtFile(Util.MakeAniDataPath(sprDataPath[i]), 		"Animation_Sprite"));
			mLoadCount++;
		}

		for (int i = 0; i < objDataPath.Length; i++)
		{
			StartCoroutine(ReadTxtFile(Util.MakeAniDataPath(objDataPath[i]), 		"Animation_Obj"));
			mLoadCount++;
		}

		// File names come from casting 0..len-1 to the enum, so its values must run contiguously
		// from zero, or ToString yields a number instead of a name.
		int				len 		= System.Enum.GetNames(typeof(AniSceneNameType)).Length;

		for (int i = 0; i < len; i++)
		{
			AniSceneNameType e		= (AniSceneNameType)i;

			StartCoroutine(ReadTxtFile(Util.MakeAniDataPath(e.ToString()), 		"Animation_Scene"));
			mLoadCount++;
		}

		for (int i = 0; i < assetBundleInfoPath.Length; i++)
		{
			StartCoroutine (ReadTxtFile (Util.MakeAssetsBundleInfoDataPath (assetBundleInfoPath [i]), "Assets_Bundle"));
			mLoadCount++;
		}
	}
	
	/// <summary>
	/// 텍스트 파일 읽기
	/// </summary>
	/// <param name="path">Path</param>
	IEnumerator ReadTxtFile(string path, string name)
	{
		List<string>	list 	= new List<string>();

		WWW				www 	= new WWW(path);
		yield return www;

		// A failed or missing file is not parsed, so it is not counted as loaded.
		if (www.error == null)
		{
			string		str 	= www.text;
			// Splitting on both CR and LF with empty entries dropped turns CRLF endings into
			// single lines and skips blank lines, so each record reaches the decryptor on its own.
			string[]	strs	= str.Split(new char[]{'\r','\n'}, System.StringSplitOptions.RemoveEmptyEntries);

			string		strNew;

			foreach(string s in strs)
			{
				strNew = symMet.Decrypto(s);
				list.Add(strNew);
			}

			SplitData(list, name);
		}

		www.Dispose();
		www = null;
	}

	/// <summary>
	/// 읽어들인 데이터 쪼개기
	/// </summary>
	void SplitData(List<string> list, string name)
	{
		// Attack and defence coaching go to one manager and are told apart by the true or false
		// flag.
		switch (name)
		{
		case "Text":
			TextLoadManager.GetInstance().SplitData(list);
			break;

		case "Image":
			ImageLoadManager.GetInstance().SplitData(list);
			break;

		case "RankPoint":
			GameInfoLoadManager.GetInstance().SplitRankPointData		(list);
			break;
		
		case "Reward":
			GameInfoLoadManager.GetInstance().SplitRewardData			(list);
			break;
		
		case "MissionBonusReward":
			GameInfoLoadManager.GetInstance().SplitMissionBonusData		(list);
			break;

		case "Character":
			CharacterLoadManager.GetInstance().SplitData				(list);
			break;

		case "AttackCoaching":
			CoachingLoadManager.GetInstance().SplitData					(true, 	list);
			break;
		
		case "DefenceCoaching":
			CoachingLoadManager.GetInstance().SplitData					(false, 	list);
			break;

		case "Animation_Sprite":
			AniDataManager.GetInstance().SplitSprData(list);
			break;

		case "Animation_Obj":
			AniDataManager.GetInstance().SplitObjData(list);
			break;

		case "Animation_Scene":
			AniSceneManager.GetInstance().SplitData(list);
			break;
		
		case "Assets_Bundle":
			AssetsBundleInfoLoadManager.GetInstance().SplitData(list);
			break;
		}
		
		// The count is raised after the switch, so a name that matches no case still counts as
		// loaded.
		Util.loadCount++;
	}
}
