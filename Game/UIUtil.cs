/*
 * Scales and positions UI against an 800x480 reference screen and makes random positions, scales
 * and colors. It also spawns popup prefabs under a parent with a chosen MonoBehaviour attached.
 * The error builders use MakePopup with PopupErrorMessage, then set its text and either handler
 * names or callbacks. RemovePopup and IsShowPopup find popups only through the Util.TAG_POPUP tag,
 * so a popup without that tag is neither counted nor destroyed.
 */
using UnityEngine;

/* 인터페이스 관련 유틸리티 */
public class UIUtil  {
	
	/// <summary>
	/// Each row is an RGB triple on a 0 to 255 scale; MakeRandomColor picks one row and divides
	/// each part by 255.
	/// </summary>
	private static float[][] fireworkColor = new float[][] 
	{ 
			new float[] { 225f, 42f, 00f, }, 
			new float[] { 255f, 240f, 43f }, 
			new float[] { 43f, 159f, 255f }, 
			new float[] { 25f, 210f, 00f  }, 
			new float[] { 178f, 00f, 255f }, 
			new float[] { 255f, 118f, 223f }, 
			new float[] { 118f, 255f, 221f }, 
	};
		
	
	// 디폴트 스크린 넓이
	private static float screenWidth = 800.0f;
	// 디폴트 스크린 높이
	private static float screenHeight = 480.0f;	
	public UIUtil () {}

	// 가로 비율
	public static float GetFScaleW() {
		// Screen.width is an int and screenWidth a float, so the division is done in floats: a
		// 1600-pixel-wide screen gives 2.0.
		return Screen.width / screenWidth;
	}

	// 세로 비율
	public static float GetFScaleH() {
		return Screen.height / screenHeight;
	}
	
	// 디폴트 스크린 비율
	public static float GetDefaultScreenRatio() {
		return screenWidth / screenHeight;
	}

	// 현재 디바이스 스크린 비율
	public static float GetCurrentScreenRatio() {
		// The cast is needed because int divided by int truncates: 1280/720 would give 1 instead
		// of about 1.78.
		return (float)Screen.width / Screen.height;
	}
	
	public static Vector3 FixVec(Vector3 vec, float ratio) {
		Vector3 tempVec = vec;
		// All three components are scaled, z included; Vector3 is a struct, so the caller's vector
		// is unchanged.
		tempVec *= ratio;
		return tempVec;
	}

	// Y축 반전
	public static float ReversalY(float y) {		
		// This flips against the reference height of 480, not the real screen height: y = 100
		// gives 380.
		return screenHeight - y;		
	}

	// 파이어 워크 아이템 관련 유틸
	public static void SetAllActive(GameObject panel, bool isActive) {		
		// Only direct children are toggled; the panel itself keeps its own active flag.
		foreach(Transform t in panel.transform) {
			t.gameObject.SetActive(isActive);
		}
	}

	public static Vector3 MakeRandomPosition(int xStart, int xEnd, int yStart, int yEnd, int zStart, int zEnd) {
		// The integer overload of Random.Range never returns the upper bound, so xEnd is never
		// produced, and equal bounds return the start.
		int tempX = Random.Range (xStart, xEnd);
		int tempY = Random.Range (yStart, yEnd);
		int tempZ = Random.Range (zStart, zEnd);
		return new Vector3(tempX, tempY, tempZ);
	}

	public static Vector3 MakeRandomScale(float scaleStart, float scaleEnd) {
		// The float overload of Random.Range can return either bound; z stays 1, so only x and y
		// scale.
		float tempRanNum = Random.Range (scaleStart, scaleEnd);		
		return new Vector3 (tempRanNum, tempRanNum, 1.0f);
	}

	public static Color MakeRandomColor() {
		int tempRanNum = Random.Range (0, fireworkColor.Length);
		float[] rgb = fireworkColor[tempRanNum];
		
		float tempR = rgb[0] / 255.0f;
		float tempG = rgb[1] / 255.0f;
		float tempB = rgb[2] / 255.0f;
		
		return new Color (tempR, tempG, tempB);
	}
	
	public static Color CalculateColor(float red, float green, float blue) {
		float tempR = red / 255.0f;
		float tempG = green / 255.0f;
		float tempB = blue / 255.0f;
		
		return new Color (tempR, tempG, tempB);
	}
	
	public static GameObject MakePopup<T>(Transform parent) where T : MonoBehaviour {
		GameObject popupPanel = GameObject.Instantiate(Resources.Load ("Prefab/pre_popup_panel")) as GameObject;
		// Assigning parent this way keeps the world transform, so local scale and position are
		// reset right after.
		popupPanel.transform.parent = parent;
		popupPanel.transform.localScale = Vector3.one;
		popupPanel.transform.localPosition = Vector3.zero;
		
		// A new T is always added, even if the prefab already has one; GetComponent in the callers
		// returns the first T found.
		popupPanel.AddComponent<T>();
		
		return popupPanel;
	}

	public static GameObject MakePopup<T>(Transform parent, string path) where T : MonoBehaviour {
		GameObject popupPanel = GameObject.Instantiate(Resources.Load (path)) as GameObject;	
		popupPanel.transform.parent = parent;
		popupPanel.transform.localScale = Vector3.one;
		popupPanel.transform.localPosition = Vector3.zero;
		
		popupPanel.AddComponent<T>();
		
		return popupPanel;
	}


	public static void ErrorPopupBuilder(Transform trans, string YesFunctionName, string NoFunctionName,
	                                     string tag, int statusCode, string jsonString) {

		PopupErrorMessage errorPopup = MakePopup<PopupErrorMessage>(trans).GetComponent<PopupErrorMessage>();		
		// Only NOT_ENOUGH_CASH gets localized text; any other code shows the raw number, such as
		// "Error : 500".
		if(statusCode == (int)Global.ErrorCode.NOT_ENOUGH_CASH) {
			errorPopup.SetObject(TextLoadManager.GetInstance().LocaleText ("~needmorecash"));
		} else {
			errorPopup.SetObject("Error : " + statusCode.ToString());
		}
		
		// A null or empty name leaves the popup's current handler name as it is.
		if(!string.IsNullOrEmpty(YesFunctionName)) {
			errorPopup.YesFunctionName = YesFunctionName;
		}

		if(!string.IsNullOrEmpty(NoFunctionName)) {
			errorPopup.NoFunctionName = NoFunctionName;
		}
	}
	
	public static void ErrorPopupBuilderCallback(Transform trans, EventDelegate.Callback YesCallback, 
	                                             EventDelegate.Callback NoCallback, string tag, int statusCode, string jsonString) {
		
		
		PopupErrorMessage errorPopup = MakePopup<PopupErrorMessage>(trans).GetComponent<PopupErrorMessage>();

			errorPopup.SetObject("Error : " + statusCode.ToString());
		// 이벤트 처리
		errorPopup.YesFunctionName = string.Empty;
		errorPopup.NoFunctionName = string.Empty;
		
		errorPopup.YesCallback(YesCallback);
		errorPopup.NoCallback(NoCallback);
	}	
	public static void ErrorPopupBuilderCallback(Transform trans, EventDelegate.Callback YesCallback, 
	                                             EventDelegate.Callback NoCallback, string tag, int statusCode, string message, string jsonString) {
		
		
		PopupErrorMessage errorPopup = MakePopup<PopupErrorMessage>(trans).GetComponent<PopupErrorMessage>();
		
	// message is passed as a locale key for LocaleText, not shown as given.
	errorPopup.SetObject(TextLoadManager.GetInstance().LocaleText(message));
	// 이벤트 처리
	errorPopup.YesFunctionName = string.Empty;
	errorPopup.NoFunctionName = string.Empty;
	
	errorPopup.YesCallback(YesCallback);
	errorPopup.NoCallback(NoCallback);
	}	

	
	public static void ErrorPopupProcess(PopupErrorMessage popup, string tag, int statusCode, string jsonString) {
		
		// Only 404 gets the localized network text.
		if(statusCode == 404) {
			popup.SetObject(TextLoadManager.GetInstance().LocaleText ("~popupnetworkerror"));
		}
		else {
			popup.SetObject("Error : " + statusCode.ToString());
		}

		
		
	}

	public static void RemovePopup() {
		GameObject[] objs = GameObject.FindGameObjectsWithTag (Util.TAG_POPUP);
		if (objs != null) {
			foreach (GameObject obj in objs) {
				// Destroy takes effect at the end of the frame, so IsShowPopup in the same frame
				// can still return true.
				GameObject.Destroy(obj);
			}			
		}
	}

	public static bool IsShowPopup() {
		GameObject[] objs = GameObject.FindGameObjectsWithTag (Util.TAG_POPUP);
		if (objs != null && objs.Length > 0) {
			return true;
		}
		return false;
	}
}
