/*
 * Holds the shared constants and static helpers. These cover the game-rule numbers, data-load
 * names, scene names and object tags, and path builders for StreamingAssets, persistentDataPath
 * and Resources. Sound playback is gated by SettingManager's options, packets get big-endian and
 * marshalled byte conversions, and save strings get Rijndael encryption. TIME_BALL and BALL_COUNT
 * read VersionsDataManager on each access, so they follow whatever that manager holds at the
 * moment. All four Encrypt and Decrypt overloads build the cipher the same way from keyArray, so
 * text encrypted by either EncryptString decrypts with either DecryptString.
 */
using UnityEngine;

using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

/* 유틸 맨서 */
public class Util {
	/* 필요한 상수 */
	public const bool PC_TIME_RANDOM_SELECT_MODE = true;
	public const bool PC_RANDOM_USE_ITEM = true;
	public const bool RANDOM_SELECT_SIDE = true;
	public const bool TEST_SCENE_MODE = false;	// true일때는 TestScene에서 fix된 값으로 랜더링
	public const bool PC_INPUT_LOGICALLY = true;
	/* 타임 아이템의 타이머 시간 */
	public const int TIME_ITEM_SELECT_TIME = 5;
	/* 게임을 진행 하는 볼 갯수 */
	public const int NUM_COUNT = 3;
	public const int TOTAL_NUM_COUNT = 10;

	/*첫 선택 제한 시간*/
	public const int SEL_FIRST_NUM_TIME_AI = 15;
	public const int SEL_FIRST_NUM_TIME_PVP = 10;

	/* 타임 넘버의 제한 시간 */
	public const int DEFAULT_ATTACK_TIME = 10;
	
	/*일퀘에 쓸 최대 매치 갯수*/
	public const int DEFAULT_MATCH_CNT = 9;
	
	/*가챠로드의 최대 매치 갯수*/
	public const int TOTAL_MATCH_CNT = 15;
	/* 다음 볼까지의 시간(초) */
	public static int TIME_BALL{
		// Read from VersionsDataManager on every access, so TimeStampManager's recharge period
		// follows that manager's current value.
		get{
			return VersionsDataManager.GetInstance().NextBallSec;
		}
	}
	
	/* 플레이 볼 최대 갯수 */
	public static int BALL_COUNT{
		// TimeStampManager caps the ball amount at this value and stops counting once it is
		// reached.
		get{
			return VersionsDataManager.GetInstance().PlayBallMax;
		}
	}


	/* UI 볼 갯수 */
	public const int UI_BALL_MAX = 5;
	
	/* 디폴트 아이템 갯수 */
	public const int DEFAULT_ITEM_CNT = 3;
	
	/* 애니메이션 fps */
	public const int ANI_FPS = 60;

	/* 데이터 로드중 체크용 */
	public static int loadCount = 0;
		
	/* 데이터 로드 이름 */
	public const string DATA_LOAD_NAME_TEXT = "Text";
	public const string DATA_LOAD_NAME_IMAGE = "Image";
	public const string DATA_LOAD_NAME_CHAR = "Character";
	public const string DATA_LOAD_NAME_SHOP = "Shop";
	public const string DATA_LOAD_NAME_ITEM = "Item";
	public const string DATA_LOAD_NAME_ATT_COACH = "AttackCoaching";
	public const string DATA_LOAD_NAME_DEF_COACH = "DefenceCoaching";
	public const string DATA_LOAD_NAME_RANK_POINT = "RankPoint";
	public const string DATA_LOAD_NAME_REWARD = "Reward";
	public const string DATA_LOAD_NAME_BONUS_REWARD = "MissionBonusReward";

	/* 애니메이션 스프라이트 로딩 */
	public const string DATA_LOAD_NAME_ANIMATION_SPR = "Animation_Sprite";

	/* 애니메이션 오브젝트 로딩 */	
	public const string DATA_LOAD_NAME_ANIMATION_OBJ = "Animation_Obj";

	/* 애니메이션 씬 로딩 */	
	public const string DATA_LOAD_NAME_ANIMATION_SCE = "Animation_Scene";

	/* 에셋번들 로딩 */
	public const string DATA_LOAD_NAME_ASSETS_BUNDLE = "Assets_Bundle";

	/* 씬 이름 */
	public const string SCENE_NAME_MAIN = "main_scene";
	public const string SCENE_NAME_GAME = "game_scene";
	public const string SCENE_NAME_LOADING = "loading_scene";
	public const string SCENE_NAME_LOGIN = "login_scene";

	/* 태그 */
	public const string TAG_MAIN_CAMERA = "MainCamera";
	public const string TAG_PARTICLE_CAMERA = "ParticleCamera";
	public const string TAG_ANI_CAMERA = "AnimationCamera";
	public const string TAG_UI_CAMERA = "UICamera";
	/// <summary>
	/// The tag of the scene object that receives the SendMessage callbacks, such as the shop row
	/// taps and the Social sign-in answer.
	/// </summary>
	public const string TAG_GAME_MANAGER = "GM";
	public const string TAG_DATA_LOAD_MANAGER = "DLM";
	public const string TAG_COACHING = "Coaching";
	public const string TAG_WORLD_MANAGER = "WorldM";
	public const string TAG_TIME_ITEM_BALL_BAT = "TimeItemBallOrBat";
	public const string TAG_TIME_ITEM_NUM = "TimeItemNum";
	public const string TAG_DISTURBANCE_ITEM = "DisturbanceItem";
	public const string TAG_POPUP = "Popup";
	public const string TAG_READY_SOUND = "ReadySound";

	/* 아이템 데이터 경로 */	
	public static string MakeItemDataPath(string name) {
		// For example, MakeItemDataPath("Shop") gives streamingAssetsPath + "/Data/Data/Shop.bsd".
		// The Ani and AssetsBundle info paths use the same suffix.
		string path = Application.streamingAssetsPath + "/Data/Data/" + name + dataSuffix;
		return path;
	}

	/* 애니메이션 데이터 읽어 오기 */	
	public static string MakeAniDataPath(string keyName) {
		string path = Application.streamingAssetsPath + "/Data/Ani/" + keyName + dataSuffix;
		return path;
	}
	
	/* 에셋번들 정보 가져오기 */
	public static string MakeAssetsBundleInfoDataPath(string keyName) {
		string path = Application.streamingAssetsPath + "/Data/AssetsBundle/" + keyName + dataSuffix;
		return path;
	}

	/* 에셋번들 다운로드 */
	public static string MakeDownLoadAssetsBundlePath(string keyName) {
		string path = Application.streamingAssetsPath + "/AssetsBundle/" + keyName + assetsBundleSuffix;
		return path;
	}
	
	/* 에셋번들 기기에서 읽어오기 */
	public static string MakeAssetsBundlePath(string keyName) {
		string filePath = Application.persistentDataPath + "/AssetsBundle/";	
		
		// Creates the folder on first use so the returned path has a directory to be written into.
		// The path is returned whether or not the file itself exists.
		if(!Directory.Exists(filePath)) {
			Directory.CreateDirectory(filePath);
		}

		string path = filePath + keyName + assetsBundleSuffix;
		return path;
	}

	/* 프리팹 읽어들이기 */	
	public static string MakeLoadPrefabPath(string name) {
		string loadPath = "Prefab/" + name;
		return loadPath;
	}
	
	/* 에셋 번들 키값 만들어 주기 */	
	public static string MakeAssetsBundleKeyName(string name, int version) {
		// The version becomes part of the key, so ("ui", 3) gives "ui_3" and each bundle version
		// has its own key.
		return name + "_" + version;
	}

	/* Animation Clip Load Path*/
	public static string MakeLoadAniClipPath(string name) {
		string loadPath = "Animation/AnimationClip/" + name;
		return loadPath;
	}

	/* Sounds Load Path*/
	public static string MakeLoadAudioClipPath(string name) {
		string loadPath = "Sounds/" + name;
		return loadPath;
	}
		
	public static string MakeLoadAniClipThreeCardPath(string name) {
		// Nests under MakeLoadAniClipPath, giving "Animation/AnimationClip/05)_Card_Ani_Nunber/" +
		// name as a Resources path.
		string loadPath = MakeLoadAniClipPath("05)_Card_Ani_Nunber/" + name);
		return loadPath;
	}
	
	/* 오타리 카드 체크. */
	public static string MakeLoadAniClipReachCardPath(string name) {
		string loadPath = MakeLoadAniClipPath("09)_Card_Ani_Reach_Oatari/" + name);
		return loadPath;
	}

	/* 유저 파일 저장 경로 */
	public static string MakeUserDataPath() {
		// Uses the same .bsd suffix as the data tables but lives in persistentDataPath, which is
		// writable, rather than in StreamingAssets.
		string path = Application.persistentDataPath + "/userData.bsd";
		return path;
	}

	/* PlayerPrefs.SetString 함수로 넣어줄 현재 타임스탬프 */
	public static long GetCurrentTimeStamp() {
		// Subtracts the Unix epoch's tick count from UTC ticks and divides by 10,000,000 ticks per
		// second, giving whole Unix seconds. TimeStampManager subtracts this from the stored stamp
		// to get seconds left.
		return (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
	}


	/* 보상받음 체크 여부 */
	public static string GetCurrentDay() {
		// Local date as eight digits, year then month then day, so two such strings compare in
		// calendar order.
		return string.Format("{0:yyyyMMdd}", DateTime.Now);
	}

	/* 오렌지 컬러 적용 */
	public static string SetStringColorOrange(string str) {
		// NGUI colour markup: "[rrggbb]" starts a colour and "[-]" ends it. PopupAcceptItem wraps
		// the item name this way inside its localized text.
		string result = "[fd9500]" + str + "[-]";
		return result;
	}

	/* 옐로우 컬러 적용 */
	public static string SetStringColorYellow(string str) {
		string result = "[fff000]" + str + "[-]";
		return result;
	}

	
	/* 에니메이션 이름 획득 */
	public static string GetAniClipName(string aniClipPath) {
		string []splitString = aniClipPath.Split(new char[]{'/'});
		// Keeps the last segment after '/': "Animation/AnimationClip/foo" gives "foo", and a path
		// with no '/' comes back whole.
		return splitString[splitString.Length-1];
	}

	/* 아틀라스 이름 획득 */
	public static string MakeAtlasName(string atlasPath) {
		string []splitString = atlasPath.Split(new char[]{'/'});
		return splitString [splitString.Length - 1];
	}

	/* 사운드 관련 */
	public static AudioClip PlaySoundOneShot(string loadPath) {
		// The clip is loaded and returned even when effects are off. The "as" cast gives null when
		// nothing of that type is found under "Sounds/".
		AudioClip clip = Resources.Load (Util.MakeLoadAudioClipPath(loadPath)) as AudioClip;
		PlaySoundOneShot (clip, 1.0f, 1.0f);
		return clip;
	}

	public static void PlaySoundOneShot(AudioClip audioClip, float volume, float pitch) {
		if (SettingManager.GetInstance().IsSoundEffect) {			
			NGUITools.PlaySound(audioClip, volume, pitch);
		}
	}
	
	public static AudioSource PlaySoundLoopEffect(string loadPath) {
		if (SettingManager.GetInstance().IsSoundEffect) {
			// Each call adds another AudioSource to the listener's object. The caller must keep
			// the returned source to stop it with DeleteSound. Null comes back when effects are
			// off or no listener exists.
			AudioListener listener = GameObject.FindObjectOfType(typeof(AudioListener)) as AudioListener;
			
			if (listener != null) {
				AudioSource source = listener.gameObject.AddComponent<AudioSource>();
				
				AudioClip audioClip = Resources.Load (Util.MakeLoadAudioClipPath(loadPath)) as AudioClip;
				
				source.loop = true;
				
				source.clip = audioClip;
				source.Play ();
				
				return source;
			} else {
				return null;
			}
		}
		else {
			return null;
		}
	}

	/* 배경음 효과 */
	public static AudioSource PlaySoundLoop(string loadPath) {
		// Stored before the option check, so the track is remembered even when music is off and
		// can be restarted when it is turned back on.
		SettingManager.GetInstance().CurrentBackgroundPath = loadPath;
		if (SettingManager.GetInstance().IsSoundBackground) {
			AudioListener listener = GameObject.FindObjectOfType(typeof(AudioListener)) as AudioListener;
			
			if (listener != null) {
				AudioSource source = listener.gameObject.AddComponent<AudioSource>();
				
				AudioClip audioClip = Resources.Load (Util.MakeLoadAudioClipPath(loadPath)) as AudioClip;
				
				source.loop = true;
				
				source.clip = audioClip;
				source.Play ();
				
				return source;
			} else {
				return null;
			}
		}
		else {
			return null;
		}
	}

	public static void DeleteSound(AudioSource source) {
		// Destroys only the AudioSource component; the listener's object stays.
		if (source != null) {
			GameObject.Destroy(source);
		}
	}
	
	public static void DeleteAllSound(GameObject obj) {
		// Removes every AudioSource on obj, so on the listener's object it stops both the loops
		// from PlaySoundLoop and those from PlaySoundLoopEffect.
		Component[] sourceList = obj.GetComponents(typeof(AudioSource));
		
		foreach(Component sound in sourceList) {
			if (sound != null) {
				GameObject.Destroy(sound);
			}
		}
	}

	public static void DeleteAllSound() {
		UnityEngine.Object[] sourceList = GameObject.FindObjectsOfType(typeof(AudioSource));
		
		foreach(UnityEngine.Object sound in sourceList) {
			if (sound != null) {
				GameObject.Destroy(sound);
			}
		}
	}
	

	/* 연산 처리 */	
	public static byte[] IntToBytes(int value) {
		byte[] bytes = new byte[4];
		
		// Most significant byte first: 0x01020304 gives {01, 02, 03, 04}.
		bytes[0] = (byte)((value >> 24) & 0xFF);
		bytes[1] = (byte)((value >> 16) & 0xFF); 
		bytes[2] = (byte)((value >> 8) & 0xFF); 
		bytes[3] = (byte)(value & 0xFF); 

		return bytes;
	}
	
	public static byte[] FloatToBytes(float value) {
		// Uses BitConverter, so the bytes come in the machine's order, unlike the shifted
		// big-endian helpers around it.
		return BitConverter.GetBytes(value);
	}
	
	public static byte[] ShortToBytes(short value) {
		byte[] bytes = new byte[2];
		
		// The shift is arithmetic, but the mask keeps each byte, so -2 (0xFFFE) gives {FF, FE}.
		bytes[0] = (byte)((value >> 8) & 0xFF); 
		bytes[1] = (byte)(value & 0xFF); 
		
		return bytes;
	}	
	
	public static byte[] UShortToBytes(ushort value) {
		byte[] bytes = new byte[2];
		
		bytes[0] = (byte)((value >> 8) & 0xFF); 
		bytes[1] = (byte)(value & 0xFF); 
		
		return bytes;
	}	
	
	public static void Swap<T>(ref T obj1, ref T obj2) {
		T temp = obj1;
		obj1 = obj2;
		obj2 = temp;
	}
	
	public static ushort BytesToUShort(byte[] bytes) {
		// Big-endian read of the first two bytes: {0x12, 0x34} gives 0x12, shifted to 0x1200, plus
		// 0x34, so 0x1234.
		ushort result = bytes[0];
		
		result = (ushort)((result << 8) & 0xFF00);
		result += (ushort)(bytes [1] & 0XFF);
		
		return result;
	}

	public static byte[] SerializeToRaw<T>(T obj) where T : RUDP.NBPBase {		
		Type bufferType = typeof(T);		
		// Marshals obj's fields into unmanaged memory using the Sequential, Pack=1 layout the
		// packet classes declare, then copies the bytes out and frees the buffer.
		int nOriSize = Marshal.SizeOf(bufferType);
		int nNewSize = Marshal.SizeOf(obj); 
		
		IntPtr buff = Marshal.AllocHGlobal(nOriSize);

		Marshal.StructureToPtr(obj, buff, false);
			
		byte[] serData = new Byte[nNewSize];
		
	    Marshal.Copy(buff, serData, 0, nNewSize);
		
	    Marshal.FreeHGlobal(buff);
		
		return serData;
	}
	
	public static object RawToSerialize(byte[] data, Type dataType) {
	    int length = Marshal.SizeOf(dataType);

		// Input shorter than the type's marshalled size returns null rather than reading past the
		// array, so callers must check for null. Bytes beyond that size are ignored.
		if (length > data.Length) {
			return null;
		}

		IntPtr psBuff = Marshal.AllocHGlobal(length);		
		Marshal.Copy(data, 0, psBuff, length);

		object output = Marshal.PtrToStructure(psBuff, dataType);			

		Marshal.FreeHGlobal(psBuff);
		
		return output;
	}

	public static short BytesToReverse(short value) {
		byte[] sourceBytes = BitConverter.GetBytes (value);
		// Swaps byte order: 0x0102 becomes 0x0201. Applying it twice gives the value back.
		Array.Reverse (sourceBytes);
		return BitConverter.ToInt16 (sourceBytes, 0);	
	}
	
	public static ushort BytesToReverse(ushort value) {
		// The cast to short keeps the bits, so 0xFF00 becomes 0x00FF.
		return (ushort)BytesToReverse((short)value);
	}
	
	public static int BytesToReverse(int value) {
		byte[] sourceBytes = BitConverter.GetBytes (value);
		Array.Reverse (sourceBytes);
		return BitConverter.ToInt32 (sourceBytes, 0);	
	}
	
	public static T[] SubArray<T>(T[] data, int index, int length) {
		T[] result = new T[length];
		// Array.Copy throws when index plus length runs past the end of data.
		Array.Copy (data, index, result, 0, length);
		return result;
	}

	/* 저장 파일 암호화 */	
	public static string EncryptString(string text, int flag) {
		// Null or empty text passes through unchanged here, while the one-argument EncryptString
		// turns both into string.Empty.
		if(string.IsNullOrEmpty(text)) {		
			return text;
		}

		byte[] bytes = Encoding.UTF8.GetBytes(text);	
		
		RijndaelManaged crypto = new RijndaelManaged();
		crypto.Key = keyArray;
		// ECB takes no IV, so the Base64 text alone is enough for DecryptString to restore the
		// string.
		crypto.Mode = CipherMode.ECB;
		crypto.Padding = PaddingMode.PKCS7;
		
		ICryptoTransform encryptor = crypto.CreateEncryptor ();
		byte[] dest = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
		
		// Base64 turns the cipher bytes into text that can be stored as a string.
		return Convert.ToBase64String(dest,0,dest.Length);
	}
	
	public static string DecryptString(string text, int flag) {		
		if(string.IsNullOrEmpty(text)) {		
			return text;
		}
		
		try {
			// Text that is not Base64, or that fails to unpad, throws. The catch then returns the
			// input unchanged, so a plain string read from storage comes back as it was.
			byte[] bytes = Convert.FromBase64String(text);
			
			RijndaelManaged crypto = new RijndaelManaged();
			crypto.Key = keyArray;
			crypto.Mode = CipherMode.ECB;
			crypto.Padding = PaddingMode.PKCS7;
			
			ICryptoTransform decryptor = crypto.CreateDecryptor ();
			byte[] dest = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
			
			return Encoding.UTF8.GetString(dest);
		}
		catch(Exception) {
			return text;
		}
		
	}	
	
	public static string EncryptString(string text) {
		if(string.IsNullOrEmpty(text)) {		
			return string.Empty;
		}
		
		byte[] bytes = Encoding.UTF8.GetBytes(text);	
		
		RijndaelManaged crypto = new RijndaelManaged();
		crypto.Key = keyArray;
		crypto.Mode = CipherMode.ECB;
		crypto.Padding = PaddingMode.PKCS7;

		ICryptoTransform encryptor = crypto.CreateEncryptor ();
		byte[] dest = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
		
		return Convert.ToBase64String(dest,0,dest.Length);
	}
	
	public static string DecryptString(string text) {		
		if(string.IsNullOrEmpty(text)) {		
			return text;
		}
		
		try {
			// Same fallback as the two-argument overload: any failure returns the input unchanged.
			byte[] bytes = Convert.FromBase64String(text);
			
			RijndaelManaged crypto = new RijndaelManaged();
			crypto.Key = keyArray;
			crypto.Mode = CipherMode.ECB;
			crypto.Padding = PaddingMode.PKCS7;
			
			ICryptoTransform decryptor = crypto.CreateDecryptor ();
			byte[] dest = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
			
			return Encoding.UTF8.GetString(dest);
		}
		catch(Exception) {
			return text;
		}
	}		
	private static bool mHasDataLoad = false;
	public static bool hasDataLoaded {
		get {
			return mHasDataLoad;
		}
		
		set {
			mHasDataLoad = value;
		}
	}
	
	/// <summary>
	/// These are static fields rather than constants, so they can be changed while the game runs.
	/// </summary>
	public static bool USE_ASSETS_BUNDLE_MODE = false;
	
	public static bool IAP_MODE = true;
	
	/*** 수신받을 유화 정보 필요에 의해서 중복처리 막기 위해 리스트에 담아 둔다. ***/
	public static List<string> missionList = new List<string> ();


	/*** 조장님이 구 타자 애니메이션 시나리오를 위해 추가해달라는 요청으로 추가 ***/
	public static string[] insterAniStatusType = new string[]{"3_hit", "1_homerun_2_hit", "3_homerun"};

	/// <summary>
	/// Shared by the item, animation and bundle-info path builders, and matching the user save
	/// file's suffix.
	/// </summary>
	private static string dataSuffix = ".bsd";
	private static string assetsBundleSuffix = ".assetbundle";
	/// <summary>
	/// Shared by every Encrypt and Decrypt overload. If it changes, strings saved under the old key
	/// fail to decrypt, and the catch hands them back still encrypted.
	/// </summary>
	private static byte[] keyArray = Encoding.UTF8.GetBytes("PLACEHOLDER_KEY_32_BYTES_LONG___");
}
