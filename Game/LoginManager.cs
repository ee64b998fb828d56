/*
 * Runs the login screen. At start it asks the server for client versions. If this platform's
 * newest version differs from the app's, it shows the update popup and the store page; otherwise
 * it opens the notice web view and shows the guest button. A login attempt picks a LoginMethod,
 * raises the loading panel and starts a fixed chain of server requests: item, shop, manager, the
 * platform login through LoginPart, versions, gacha, then reward. Each callback stores one table
 * in its manager and sends the next request, and the chain ends in the main scene. Any failure
 * clears loginEvent and hides the panel so a new attempt can start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using Facebook.Unity;
using Facebook.MiniJSON;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 로그인 관련 처리.
/// 이메일로그인, 페이스북, 구글+, 게임센터, 유니티애드 관련
/// </summary>
public partial class LoginManager : MonoBehaviour
{
    /// <summary>
    /// The numeric values matter: CallbackLoginEvent reads the saved method back from PlayerPrefs
    /// as an int and casts it, so renumbering these members changes which method a saved value maps
    /// to.
    /// </summary>
    public enum LoginMethod
    {
        email = 0,
        guest = 1,
        googleplay = 2,
        gamecenter = 3,
        facebook = 4,
        unityads = 5
    }
    /// <summary>
    /// Static, so the chosen method survives LoginCallbackFailure reloading the login scene; it is
    /// handed to LoginPart.StartLogin once the manager table has loaded, and defaults to guest.
    /// </summary>
    private static LoginMethod method = LoginMethod.guest;
    /// <summary>
    /// True only while the current method is guest; any other button handler that assigns method
    /// makes it false.
    /// </summary>
    public static bool isGuest { get { return method == LoginMethod.guest; } }   //NGUI 쪽 팝업에서 사용

    public Transform mLoadingPanel;
    public GameObject objLoginBtn;
    public GameObject objGuestBtn;
    public GameObject objDataLoadBar;
    public GameObject objAnchorBG;
    public GameObject objInputId;
    public GameObject objInputPW;
    public GameObject panelWebviewBack;
    public GameObject objTabLoginBtn;
    public GameObject objLogo;
    public GameObject objAgree;
    public GameObject objEmailLogin;
    public GameObject objKakao;
    public GameObject objGameCenterBtn;
    public GameObject objFacebookBtn;
    public GameObject objGoogleBtn;
    public GameObject objUnityAdsBtn;
    public GameObject objInputNickName;
    public GameObject objUpdatePopup;

    /// <summary>
    /// Found under objDataLoadBar in Awake; Load adds one bundle's share to its fillAmount for each
    /// bundle that is present or downloaded.
    /// </summary>
    private UISprite sprLoadDataBar;

    public UISprite sprWebviewBG;
    public UISprite sprWebviewClose;
    public UILabel txtUpdateMessage;

    public Camera camera;
    /// <summary>
    /// Guards against a second login chain while one is running: the button handlers start a chain
    /// only when it is false, and every failure path sets it back to false.
    /// </summary>
    private bool loginEvent;

    //웹뷰
    private WebViewObject webViewObject;

    private Texture2D _imageTexture;
    
    /// <summary>
    /// Sent encrypted as the rejoin key by CallbackReJoinPopupYes; nothing in this class assigns
    /// it.
    /// </summary>
    private string kakaoid = "KAKAO_USER_ID";
    private string kakaonickname = "테스트";
    private string kakaothumnailurl = "test.png";

    private string fbid = string.Empty;
    /// <summary>
    /// Limits the Graph API retry in APICallback to one, and is reset each time DealWithFBMenus
    /// sends the first request.
    /// </summary>
    private bool fbApiRetried;
    private string fbfirstName = string.Empty;

    private LoginPart _loginPart;

    private TouchScreenKeyboard _virtualKeyboard;

    public Dictionary<string, string> profile;

    /// <summary>
    /// Index 0 mirrors the left consent check and index 1 the right one; the confirm button is
    /// shown only while both are true.
    /// </summary>
    private bool[] chkAgree = new bool[2];

    private void OnAnimatorIK(int layerIndex)
    {
	}

	private void Awake()
    {
        // FIRST is true when PlayerPrefs holds no "srid" key; CallbackLoginEvent then shows the
        // consent panel instead of logging in with the saved method.
        LoginPart.FIRST = !PlayerPrefs.HasKey("srid");

        sprLoadDataBar = objDataLoadBar.transform.Find("spr_bar").GetComponent<UISprite>();

        // The progress bar is only meaningful when bundles are downloaded, so it is shown only in
        // asset bundle mode.
        if (Util.USE_ASSETS_BUNDLE_MODE)
        {
            objDataLoadBar.SetActive(true);
        }
        else
        {
            objDataLoadBar.SetActive(false);
        }

        objKakao.SetActive(false);
        objGoogleBtn.SetActive(false);

        // LoginPart is built here but initialised in Start, so it exists before any other
        // component's Start can reach it.
        _loginPart = new LoginPart(this);
    }

    private void Start()
    {
        _loginPart.Init();

        // The version check runs before anything else; the guest button stays hidden until
        // CallbackVersions finds the client up to date.
        CheckClientVersoin();
    }

    #region 번들 파일 다운로드
    /// <summary>
    /// 번들파일 체크
    /// </summary>
    /// <returns></returns>
    public void CheckDownLoadAssetsBundle()
    {
        // Also the retry entry from the network error popup in Load, which restarts the whole
        // pass; bundles already on disk are skipped.
        StartCoroutine(Load());
    }

    /// <summary>
    /// 번들 파일 다운
    /// </summary>
    /// <param name="name"></param>
    /// <param name="version"></param>
    /// <returns></returns>
    private IEnumerator DownLoadAssetsBundle(string name, int version)
    {
        // Only the file keyed with version - 1 is deleted before the new one is written; for
        // example, downloading version 5 removes the version 4 file. On a download error nothing
        // is written, and Load detects that by checking whether the file exists.
        int oldVersion = version - 1;
        string oldKeyName = Util.MakeAssetsBundleKeyName(name, oldVersion);
        string newKeyName = Util.MakeAssetsBundleKeyName(name, version);

        using (WWW www = new WWW(Util.MakeDownLoadAssetsBundlePath(name)))
        {
            yield return www;

            if (www.error == null)
            {
                //file stream으로 write처리
                if (System.IO.File.Exists(Util.MakeAssetsBundlePath(oldKeyName)))
                {
                    System.IO.File.Delete(Util.MakeAssetsBundlePath(oldKeyName));
                }
                System.IO.File.WriteAllBytes(Util.MakeAssetsBundlePath(newKeyName) , www.bytes);
            }
        }
        yield return true;
    }  
    
    /// <summary>
    /// 번들 파일 로드
    /// </summary>
    /// <returns></returns>
    private IEnumerator Load()
    {
        List<AssetsBundleInfoData> dataList = AssetsBundleInfoLoadManager.GetInstance().GetAssetsBundleList();

        // Each bundle's share of the bar; with 4 bundles each one adds 0.25. With an empty list
        // the float division gives infinity without throwing, the loop never runs, and the buttons
        // appear at once.
        float interval = 1.0f / dataList.Count;

        foreach (AssetsBundleInfoData data in dataList)
        {
            string keyName = Util.MakeAssetsBundleKeyName(data.GetName(), data.GetVersion());

            if (System.IO.File.Exists(Util.MakeAssetsBundlePath(keyName)))
            {
                //이미 가지고 있을 경우
            }
            else
            {
                // Downloads are awaited one at a time, so bundles are fetched in list order and
                // never in parallel.
                yield return StartCoroutine(DownLoadAssetsBundle(data.GetName(), data.GetVersion()));

                // A failed download leaves the bundle missing: the load stops with the network
                // error, whose yes starts the load again.
                if (!System.IO.File.Exists(Util.MakeAssetsBundlePath(keyName)))
                {
                    UIUtil.ErrorPopupBuilderCallback(objAnchorBG.transform, delegate { CallbackRemovePopup(); CheckDownLoadAssetsBundle(); }, CallbackRemovePopup, "Load", 404, "~popupnetworkerror", string.Empty);
                    yield break;
                }
            }
             
            sprLoadDataBar.fillAmount += interval;

            // Repeated float additions can overshoot slightly, for example three additions of 1/3,
            // so the fill is clamped to 1.
            if (sprLoadDataBar.fillAmount > 1.0f)
            {
                sprLoadDataBar.fillAmount = 1.0f;
            }
        }

        // The login and guest buttons appear only after every bundle in the list is on disk.
        objLoginBtn.SetActive(true);
        objGuestBtn.SetActive(true);
        objDataLoadBar.SetActive(false);

        yield return true;
    }

    #endregion

    /// <summary>
    /// 로그인 하기
    /// </summary>
    public void doLogin()
    {
        // Starts the table chain with the item request. It neither sets loginEvent nor shows the
        // loading panel; each caller does that itself first.
        WebNetworkUtil.requestWithString("item", string.Empty, this, new WebNetworkUtil.webNetworkCallback(ItemTableCallback));
    }

    #region Server callback

    /// <summary>
    /// 재가입 확인
    /// </summary>
    /// <param name="statusCode"></param>
    /// <param name="jsonString"></param>
    public void IsJoinMemberCallback(int statusCode, string jsonString)
    {
        // Status 0 means success in every callback of the chain; any other status resets the
        // attempt and shows the server error popup.
        if (statusCode != 0)
        {
            UIUtil.RemovePopup();

            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            PopupErrorMessage popup = UIUtil.MakePopup<PopupErrorMessage>(objAnchorBG.transform).GetComponent<PopupErrorMessage>();
            UIUtil.ErrorPopupProcess(popup, "IsJoinMemberCallback", statusCode, jsonString);

            return;
        }

        JSONNode jsonNode = JSON.Parse(jsonString);
        JSONNode dataNode = jsonNode["data"];

        // A member continues straight to the item table. A non-member gets a yes/no popup whose
        // handlers are bound by name as strings, so renaming CallbackReJoinPopupYes or
        // CallbackReJoinPopupNo breaks the popup.
        bool isMember = dataNode["ismember"].AsBool;
        if (isMember == true)
        {
            WebNetworkUtil.requestWithString("item", string.Empty, this, new WebNetworkUtil.webNetworkCallback(ItemTableCallback));
        }
        else
        {
            PopupAlarm popup = UIUtil.MakePopup<PopupAlarm>(objAnchorBG.transform).GetComponent< PopupAlarm>();
            popup.SetObject(TextLoadManager.GetInstance().LocaleText("~popuprejoinmember"));
            popup.Type(PopupAlarm.PopupType.YESORNO);
            popup.YesFunctionName="CallbackReJoinPopupYes";
            popup.NoFunctionName="CallbackReJoinPopupNo";
        }
    }

    public void CallbackReJoinPopupYes()
    {
        UIUtil.RemovePopup();

        // The rejoin request carries only the encrypted kakaoid; ReJoinMemberCallback resumes the
        // chain at the item table.
        JSONClass jsonNode = new JSONClass();
        jsonNode["kakaoid"] = Util.EncryptString(kakaoid);

        WebNetworkUtil.requestWithString("rejoinmember", jsonNode.ToString(), this, new WebNetworkUtil.webNetworkCallback(ReJoinMemberCallback));
    }

    public void CallbackReJoinPopupNo()
    {
        UIUtil.RemovePopup();

        // Declining rejoin ends the attempt, so the buttons can start a new one.
        loginEvent = false;
        mLoadingPanel.gameObject.SetActive(false);
    }

    private void onUnregisterComplete()
    {
    }

    private void onUnregisterError(string status, string message)
    {
        // Shows a confirm-only popup with the unregister failure text; status and message are not
        // shown.
        PopupAlarm popup = UIUtil.MakePopup<PopupAlarm>(objAnchorBG.transform).GetComponent< PopupAlarm>();
        popup.SetObject(TextLoadManager.GetInstance().LocaleText("~popupunregisterfail"));
        popup.Type(PopupAlarm.PopupType.CONFIRM);
    }

    /// <summary>
    /// 재가입 완료
    /// </summary>
    private void ReJoinMemberCallback(int statusCode, string jsonString)
    {
        if (statusCode != 0)
        {
            UIUtil.RemovePopup();

            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            PopupErrorMessage popup = UIUtil.MakePopup<PopupErrorMessage>(objAnchorBG.transform).GetComponent<PopupErrorMessage>();
            UIUtil.ErrorPopupProcess(popup, "ReJoinMemberCallback", statusCode, jsonString);

            return;
        }

        WebNetworkUtil.requestWithString("item", string.Empty, this, new WebNetworkUtil.webNetworkCallback(ItemTableCallback));
    }

    /// <summary>
    /// 아이템테이블 받아오기
    /// </summary>
    private void ItemTableCallback(int statusCode, string jsonString)
    {
        // Same failure handling as every link in the chain: close any open popup, reset the
        // attempt, then show the server error for this callback.
        if (statusCode != 0)
        {
            UIUtil.RemovePopup();

            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            PopupErrorMessage popup = UIUtil.MakePopup<PopupErrorMessage>(objAnchorBG.transform).GetComponent<PopupErrorMessage>();
            UIUtil.ErrorPopupProcess(popup, "ItemTableCallback", statusCode, jsonString);

            return;
        }

        // A table that fails to parse ends the attempt without a popup; the next request is sent
        // only after the table is stored.
        try
        {
            SpecialItemLoadManager.GetInstance().SetJsonData(jsonString);
        }
        catch (Exception)
        {
            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            return;
        }

        WebNetworkUtil.requestWithString("shop", string.Empty, this, new WebNetworkUtil.webNetworkCallback(ShopTableCallback));
    }

    /// <summary>
    /// 샵테이블 받아오기
    /// </summary>
    private void ShopTableCallback(int statusCode, string jsonString)
    {
        if (statusCode != 0)
        {
            UIUtil.RemovePopup();

            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            PopupErrorMessage popup = UIUtil.MakePopup<PopupErrorMessage>(objAnchorBG.transform).GetComponent<PopupErrorMessage>();
            UIUtil.ErrorPopupProcess(popup, "ShopTableCallback", statusCode, jsonString);

            return;
        }

        try
        {
            ShopItemLoadManager.GetInstance().SetJsonData(jsonString);
        }
        catch (Exception)
        {
            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            return;
        }

        WebNetworkUtil.requestWithString("manager", string.Empty, this, new WebNetworkUtil.webNetworkCallback(ManagerCallback));
    }

    /// <summary>
    /// 매니저테이블 받아오기
    /// </summary>
    private void ManagerCallback(int statusCode, string jsonString)
    {
        if (statusCode != 0)
        {
            UIUtil.RemovePopup();

            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            PopupErrorMessage popup = UIUtil.MakePopup<PopupErrorMessage>(objAnchorBG.transform).GetComponent<PopupErrorMessage>();
            UIUtil.ErrorPopupProcess(popup, "ManagerCallback", statusCode, jsonString);

            return;
        }

        try
        {
            CharacterLoadManager.GetInstance().SetJsonString(jsonString);
        }
        catch (Exception)
        {
            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            return;
        }

        // The three tables are loaded before the account login, so it always runs with them in
        // place; success continues in LoginCallback and failure reloads the login scene.
        _loginPart.StartLogin(method, LoginCallback, LoginCallbackFailure);
    }

    private void LoginCallbackFailure()
    {
        // Reloading restarts the login scene from Awake; the static method keeps its value.
        Application.LoadLevel("login_scene");
    }

    /// <summary>
    /// Status 20 and 21 get their own localized email and password popups; every other failing
    /// status gets the generic server error popup.
    /// </summary>
    private void LoginCallback(int statusCode, string jsonString) {
        if (statusCode != 0) {
            UIUtil.RemovePopup();
            
            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);
            if (statusCode == 20) { // invalid_email_address 이메일 오류
                PopupAlarm popup = UIUtil.MakePopup<PopupAlarm>(objAnchorBG.transform).GetComponent<PopupAlarm>();
                popup.SetObject(TextLoadManager.GetInstance().LocaleText("~invalidemailaddress"));
                popup.Type(PopupAlarm.PopupType.CONFIRM);
            } else if (statusCode == 21) { // invalid_password 비밀번호 오류
                PopupAlarm popup = UIUtil.MakePopup<PopupAlarm>(objAnchorBG.transform).GetComponent<PopupAlarm>();
                popup.SetObject(TextLoadManager.GetInstance().LocaleText("~invalidepassword"));
                popup.Type(PopupAlarm.PopupType.CONFIRM);
            } else {
                PopupErrorMessage popup = UIUtil.MakePopup<PopupErrorMessage>(objAnchorBG.transform).GetComponent<PopupErrorMessage>();
                UIUtil.ErrorPopupProcess(popup, "LoginCallback", statusCode, jsonString);
            }
            
            return;
        }

        try
        {
            // User data is stored before the versions request, so a parse failure here stops the
            // chain before versions, gacha and reward.
            UserDataManager.GetInstance().SetUserDataJson(jsonString);
        }
        catch (Exception)
        {
            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            return;
        }

        JSONClass jsonNode = new JSONClass();
        // The OS field is always sent as "android", on every platform, the same way as in
        // CheckClientVersoin.
        jsonNode["OS"] = "android";
        WebNetworkUtil.requestWithString("versions", jsonNode.ToString(), this, new WebNetworkUtil.webNetworkCallback(VersionsCallback));
    }

    /// <summary>
    /// 버전체크 완료
    /// </summary>
    private void VersionsCallback(int statusCode, string jsonString)
    {
        if (statusCode != 0)
        {
            UIUtil.RemovePopup();

            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            PopupErrorMessage popup = UIUtil.MakePopup<PopupErrorMessage>(objAnchorBG.transform).GetComponent<PopupErrorMessage>();
            UIUtil.ErrorPopupProcess(popup, "VersionsCallback", statusCode, jsonString);

            return;
        }

        try
        {
            // Overwrites the version data that CallbackVersions stored when the scene started.
            VersionsDataManager.GetInstance().SetJsonString(jsonString);
        }
        catch (Exception)
        {
            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            return;
        }

        WebNetworkUtil.requestWithString("gacha", string.Empty, this, new WebNetworkUtil.webNetworkCallback(GotchaCallback));
    }

    /// <summary>
    /// 가챠 테이블 완료
    /// </summary>
    private void GotchaCallback(int statusCode, string jsonString)
    {
        if (statusCode != 0)
        {
            UIUtil.RemovePopup();

            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            PopupErrorMessage popup = UIUtil.MakePopup<PopupErrorMessage>(objAnchorBG.transform).GetComponent<PopupErrorMessage>();
            UIUtil.ErrorPopupProcess(popup, "GotchaCallback", statusCode, jsonString);

            return;
        }

        try
        {
            GotchaTableLoadManager.GetInstance().SetJsonString(jsonString);
        }
        catch (Exception)
        {
            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            return;
        }

        WebNetworkUtil.requestWithString("reward", string.Empty, this, new WebNetworkUtil.webNetworkCallback(RewardCallback));
    }

    /// <summary>
    /// 리워드 체크
    /// </summary>
    private void RewardCallback(int statusCode, string jsonString)
    {
        if (statusCode != 0)
        {
            UIUtil.RemovePopup();

            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            PopupErrorMessage popup = UIUtil.MakePopup<PopupErrorMessage>(objAnchorBG.transform).GetComponent<PopupErrorMessage>();
            UIUtil.ErrorPopupProcess(popup, "RewardCallback", statusCode, jsonString);

            return;
        }

        try
        {
            // The reward response is stored in VersionsDataManager as well, through its own
            // setter.
            VersionsDataManager.GetInstance().SetRewardJsonString(jsonString);
        }
        catch (Exception)
        {
            loginEvent = false;
            mLoadingPanel.gameObject.SetActive(false);

            return;
        }

        // A successful reward response is the only way this chain reaches the main scene.
        SceneChangeMain();
    }

    /// <summary>
    /// 메인으로 이동
    /// </summary>
    private void SceneChangeMain()
    {
        Application.LoadLevel("main_scene");
    }

    #endregion


    /// <summary>
    /// 로그인, 게스트 버튼 활성화 처리
    /// </summary>
    public void SetTouchable(bool touchable)
    {
        // Only the colliders are toggled, so the buttons stay visible but ignore taps.
        objLoginBtn.GetComponent<Collider>().enabled = touchable;
        objGuestBtn.GetComponent<Collider>().enabled = touchable;
    }

    /// <summary>
    /// Retry entry for an error popup; because doLogin does not set loginEvent or the loading
    /// panel, this does both before starting the chain again.
    /// </summary>
    private void CallbackErrorYes()
    {
        loginEvent = true;
        mLoadingPanel.gameObject.SetActive(true);

        CallbackRemovePopup();
        doLogin();
    }

    public void CallbackRemovePopup()
    {
        UIUtil.RemovePopup();
    }

    public void CallbackLoginEvent()
    {
        // Returning players log in with the method saved in PlayerPrefs, defaulting to guest.
        // First-time players must first pass consent and nickname entry, which then calls doLogin.
        if (false == LoginPart.FIRST)
        {
            mLoadingPanel.gameObject.SetActive(true);

            method = (LoginMethod)PlayerPrefs.GetInt("LoginMethod", (int)LoginMethod.guest);

            doLogin();
        }
        else
        {
            objAgree.SetActive(true);
        }
    }

    /// <summary>
    /// 게스트 계정 로그인.
    /// </summary>
    public void LoginBtnEventGuest()
    {
        method = LoginMethod.guest;
        if (loginEvent == false)
        {
            loginEvent = true;

            mLoadingPanel.gameObject.SetActive(true);

            doLogin();
        }
    }

    /// <summary>
    /// Same as LoginBtnEventGuest, but first closes the popup that triggered it.
    /// </summary>
    public void LoginEventGuest()
    {
        UIUtil.RemovePopup();

        method = LoginMethod.guest;
        if (loginEvent == false)
        {
            loginEvent = true;

            mLoadingPanel.gameObject.SetActive(true);

            doLogin();
        }
    }

    /// <summary>
    /// 이메일로그인 버튼.
    /// </summary>
    public void LoginBtnEventEmail()
    {
        method = LoginMethod.email; // 이메일로그인
        if (loginEvent == false)
        {
            loginEvent = true;

            mLoadingPanel.gameObject.SetActive(true);

            doLogin();
        }
    }

    /// <summary>
    /// The button toggles: if Facebook is already logged in it only logs out. Otherwise FB.Init
    /// leads through SetInit, FBlogin, AuthCallback, DealWithFBMenus and APICallback to
    /// LoginFacebook.
    /// </summary>
    public void LoginBtnFacebook()
    {
        method = LoginMethod.facebook;

        if (Facebook.Unity.FB.IsLoggedIn == true)
        {
            FBlogout();
        }
        else
        {
            FB.Init(SetInit, OnHideUnity);
        }
    }

    private void LoginFacebook()
    {
        // Reached from APICallback once a first name has arrived; the loginEvent check still stops
        // it from starting a second chain.
        method = LoginMethod.facebook;
        if (loginEvent == false)
        {
            loginEvent = true;

            mLoadingPanel.gameObject.SetActive(true);

            doLogin();
        }
    }

    /// <summary>
    /// 유니티애즈 버튼.
    /// </summary>
    public void LoginBtnUnityAds()
    {
        // Only records the method; no request or chain is started here.
        method = LoginMethod.unityads;
        
    }

    private void GooglePlayCallback()
    {
        // Continues only when the local user is authenticated, hiding the guest button and
        // starting the chain. Otherwise it drops the loading panel and clears loginEvent so the
        // user can try again.
        method = LoginMethod.googleplay;

        objGoogleBtn.SetActive(false);
        if (Social.localUser.authenticated == true)
        {
            objGuestBtn.SetActive(false);
            doLogin();
        }
        else
        {
            mLoadingPanel.gameObject.SetActive(false);

            loginEvent = false;
        }
    }

    private void GameCenterCallback()
    {
        method = LoginMethod.gamecenter;

        objGameCenterBtn.SetActive(false);

        // Sign-in counts as failed when the local user id is empty, equals "1000", or the user is
        // not authenticated; any of these resets the attempt.
        if (string.IsNullOrEmpty(Social.localUser.id) || Social.localUser.id.Equals("1000") || Social.localUser.authenticated == false)
        {
            mLoadingPanel.gameObject.SetActive(false);

            loginEvent = false;
        }
        else
        {
            objGuestBtn.SetActive(false);
            doLogin();
        }
    }

    /// <summary>
    /// 구글+ 버튼 화면.
    /// </summary>
    public void LoginBtnEventGooglePlay()
    {
        // The loading panel is raised here, before authentication starts; the callbacks that
        // receive the authentication result lower it on failure.
        method = LoginMethod.googleplay;
        if (loginEvent == false)
        {
            loginEvent = true;

            mLoadingPanel.gameObject.SetActive(true);

            SocialManager.getInstance().Authentication(objAnchorBG.transform);
        }
    }

    /// <summary>
    /// 게임센터 버튼.
    /// </summary>
    public void LoginBtnEventGameCenter()
    {
        method = LoginMethod.gamecenter;
        if (loginEvent == false)
        {
            loginEvent = true;

            mLoadingPanel.gameObject.SetActive(true);

            SocialManager.getInstance().Authentication(objAnchorBG.transform);
        }
    }

    private void onAuthorized(bool _authorized)
    {
        // An authorized user sees the notice web view; an unauthorized one starts at the consent
        // panel.
        if (_authorized)
        {
            //웹노티
            webNotification();
        }
        else
        {
            objAgree.SetActive(true);   // 개인정보 동의부터
        }
    }

    private void onInitComplete()
    {
    }

    private void onTokens()
    {
        // Ends the current attempt: clears loginEvent and hides the loading panel.
        loginEvent = false;
        mLoadingPanel.gameObject.SetActive(false);
    }

    public void onLoginComplete()
    {
        // Marks an attempt as running and shows the loading panel, but sends no request itself.
        loginEvent = true;
        mLoadingPanel.gameObject.SetActive(true);
    }

    private void onLoginError(string status, string message)
    {
        // All three error handlers reset the attempt, show both buttons again, and pass status and
        // message on.
        loginEvent = false;
        mLoadingPanel.gameObject.SetActive(false);

        objLoginBtn.SetActive(true);
        objGuestBtn.SetActive(true);

        showAlertErrorMessage(status, message);
    }

    private void onLocalUserError(string status, string message)
    {
        loginEvent = false;

        mLoadingPanel.gameObject.SetActive(false);

        objLoginBtn.SetActive(true);
        objGuestBtn.SetActive(true);

        showAlertErrorMessage(status, message);
    }

    private void onFriendsError(string status, string message)
    {
        loginEvent = false;

        mLoadingPanel.gameObject.SetActive(false);

        objLoginBtn.SetActive(true);
        objGuestBtn.SetActive(true);

        showAlertErrorMessage(status, message);
    }

    protected void showAlertErrorMessage(string code, string message)
    {
        // Each part is added only when it is not null; code "5" with a null message gives "Error
        // Code : 5" with no second line.
        string _str = string.Empty;
        if (code != null)
        {
            _str += "Error Code : " + code;
        }

        if (message != null)
        {
            _str += "\n";
            _str += "Error Message : " + message;
        }
    }

    private void webNotification()
    {
        // The notice web view opens only on the macOS editor or player, iOS and Android; on other
        // platforms this does nothing.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                {
                    panelWebviewBack.SetActive(true);
                    webViewObject =
                        (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
                    webViewObject.transform.localPosition = new Vector3(0, 0, -15);
                    webViewObject.Init(
                        (msg) => {
                            // The page closes itself by sending "close()", which removes the web
                            // view component and hides the backdrop panel.
                            if (msg == "close()")
                            {
                                Destroy(webViewObject);
                                panelWebviewBack.SetActive(false);
                            }
                        });

                    // The backdrop covers the whole screen, and the close sprite is placed at the
                    // top-right screen corner converted to world space through the assigned
                    // camera.
                    sprWebviewBG.SetDimensions(Screen.width, Screen.height);
                    sprWebviewClose.transform.position = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));


	                // Margins are one fifteenth of each screen side, never below 60 pixels: a
	                // 1920×1080 screen gives 128 and 72, and a 720×480 screen gives 60 and 60.
	                int w = System.Math.Max(60, Screen.width / 15);
	                int h = System.Math.Max(60, Screen.height / 15);
	                webViewObject.SetMargins(w, h, w , h);
	                string url = "http://m.obrolix.net/dreamnotice/numgodkakao/notice.html";
	                // iOS loads its own notice page; every other platform in this branch uses the
	                // first one.
	                if (Application.platform == RuntimePlatform.IPhonePlayer)
	                {
	                    url = "http://m.obrolix.net/dreamnotice/numgodkakao/notice_ios.html";
	                }

                    webViewObject.LoadURL(url);
                    webViewObject.SetVisibility(true);
                }
                break;
            default:
                break;
        }
    }

    public void CallbackIdAndPwSearch()
    {
        // Opens the account recovery page in the external browser; the login screen stays as it
        // is.
        Application.OpenURL("http://m.obrolix.net/join/newpwd_find.asp");
    }

    public void CallbackRegister()
    {
        // Opens the sign-up page in the external browser.
        Application.OpenURL("http://m.obrolix.net/join/newjoin.asp?game_seq=3");
    }


    public void CallbackAgreeLeft()
    {
        // Opens the terms page behind the left consent item.
        Application.OpenURL("https://policy-site.example/policies");
    }

    public void CallbackAgreeRight()
    {
        // Opens the privacy page behind the right consent item.
        Application.OpenURL("https://policy-site.example/privacy");
    }

    public void CallbackAgreeCheckLeft()
    {
        GameObject chk = objAgree.transform.Find("spr_agree_1/spr_check").gameObject;
        // The check sprite's current active state is the source of truth: it is flipped, then
        // copied into chkAgree[0]; the confirm button appears only when both entries are true.
        bool set = !chk.activeSelf;

        chk.SetActive(set);
        chkAgree[0] = set;

        bool allAgree = chkAgree[0] && chkAgree[1];
        objAgree.transform.Find("btn_confirm").gameObject.SetActive(allAgree);
    }

    public void CallbackAgreeCheckRight()
    {
        // Mirror of the left toggle for the second item, writing chkAgree[1].
        GameObject chk = objAgree.transform.Find("spr_agree_2/spr_check").gameObject;
        bool set = !chk.activeSelf;

        chk.SetActive(set);
        chkAgree[1] = set;

        bool allAgree = chkAgree[0] && chkAgree[1];
        objAgree.transform.Find("btn_confirm").gameObject.SetActive(allAgree);
    }

    public void CallbackAgree()
    {
        // After consent the nickname field is shown and focused so typing can start at once.
        objAgree.gameObject.SetActive(false);
        objInputNickName.gameObject.SetActive(true);

        UIInput uIInput = objInputNickName.transform.Find("ipt_nick").GetComponent<UIInput>();
        uIInput.isSelected = true;
    }

    private void ProcessNickname(string nick)
    {
        // A valid nickname is stored as the dummy name before doLogin, so the login chain can use
        // it; an invalid one only shows a popup and the field stays open.
        if (CheckNick(nick))
        {
            mLoadingPanel.gameObject.SetActive(true);
            UserDataManager.GetInstance().SetDummyName(nick);
            doLogin();
        }
        else
        {
            PopupAlarm popup = UIUtil.MakePopup<PopupAlarm>(objAnchorBG.transform).GetComponent<PopupAlarm>();
            popup.SetObject(TextLoadManager.GetInstance().LocaleText("~invalidnick"));
            popup.Type(PopupAlarm.PopupType.CONFIRM);
        }
    }

    private bool CheckNick(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }

        // Accepts lengths 2 to 10 inclusive: "ab" passes, "a" and an 11-character name fail.
        if (!(1 < str.Length && str.Length < 11))
        {
            return false;
        }

        // Allows only ASCII letters, digits and the precomposed Hangul syllable range; "ab_1" and
        // "a b" fail. The * would match an empty string, but the length check has already rejected
        // that case.
        Regex r = new Regex("^[a-zA-Z0-9가-힣]*$");

        if (r.IsMatch(str))
        {
            //왼쪽 체크
            if (str[0] == ' ' || str[str.Length - 1] == ' ')
            {
                return false;
            }

            return true;            
        }
        else
        {
            return false;
        }

    }

    public void CallbackNickNameSubmit()
    {
        // Submit from the keyboard and the confirm button read the same field and run the same
        // check.
        UIInput uIInput = objInputNickName.transform.Find("ipt_nick").GetComponent<UIInput>();

        ProcessNickname(uIInput.value);
    }

    public void CallbackNickNameConfirm()
    {
        UIInput uIInput = objInputNickName.transform.Find("ipt_nick").GetComponent<UIInput>();
        ProcessNickname(uIInput.value);
    }

    private void SetInit()
    {
        // Runs after FB.Init completes; a fresh sign-in is requested only when no Facebook session
        // exists yet.
        if (FB.IsLoggedIn == true)
        {

        }
        else
        {
            FBlogin();
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        // Pauses game time while Facebook UI covers the game and resumes it when the game is shown
        // again.
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    private void FBlogin()
    {
        // Only friends and public profile read permissions are requested; the Graph call below
        // then asks for the user's fields.
        var perms = new List<string>() { "user_friends", "public_profile" };

        FB.LogInWithReadPermissions(perms, AuthCallback);
    }

    private void FBlogout()
    {
        FB.LogOut();
    }

    private void AuthCallback(ILoginResult result)
    {
        // Only a logged-in result continues. A cancelled or failed sign-in does nothing, leaving
        // loginEvent and the panel untouched.
        if (FB.IsLoggedIn == true)
        {
            DealWithFBMenus(FB.IsLoggedIn);
        }
        else
        {
        }
    }

    private void DealWithFBMenus(bool isLoggedIn)
    {
        if (isLoggedIn == true)
        {
            fbApiRetried = false;
            // The first profile request; its errors fall back to the single retry in APICallback.
            FB.API("/me?fields=id,first_name,last_name,email", HttpMethod.GET, APICallback);
        }
        else
        {
        }
    }

    private void APICallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            // Asked again once with other fields; a second error ends the sign-in here.
            if (!fbApiRetried)
            {
                fbApiRetried = true;
                // The retry asks for id, first name and up to 100 friends; its result comes back
                // to this same method.
                FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, APICallback);
            }
        }
        else
        {
            // The raw Graph response is parsed with MiniJSON into a dictionary of field names.
            var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

            if (dict.ContainsKey("id"))
            {
                // The id starts the profile picture download independently of login.
                fbid = (string)dict["id"];
                StartCoroutine(LoadProfileImage(fbid));
            }

            if (dict.ContainsKey("first_name"))
            {
                fbfirstName = (string)dict["first_name"];

                // Login starts only when the response contains first_name, so a response without
                // it never reaches the chain.
                LoginFacebook();
            }

            if (dict.ContainsKey("last_name"))
            {
                // Last name and email are read into locals and go no further.
                string strlast_name = (string)dict["last_name"];
            }

            if (dict.ContainsKey("email"))
            {
                string stremail = (string)dict["email"];
            }
        }
    }

    private IEnumerator LoadProfileImage(string id)
    {
        // Requests the public picture for the given Facebook id; the result lands in
        // _imageTexture.
        var imageRequest = new WWW("http://graph.facebook.com/" + id + "/picture");

        yield return imageRequest;

        if (imageRequest.isDone)
        {
            // Setting the image
            _imageTexture = imageRequest.texture;
        }
        // The request is disposed once the wait has finished.
        imageRequest.Dispose();
    }

    private void DealWithProfilePicture(ILoginResult result)
    {
        // Returns early on an error; a successful result is not used further.
        if (result.Error != null)
        {
            return;
        }
    }

    private void DealWithUserName(IGraphResult result)
    {
        // Each error sends the same request again with this method as its callback; success does
        // nothing.
        if (result.Error != null)
        {
            FB.API("/me?field=id,first_name", HttpMethod.GET, DealWithUserName);
        }
        else
        {
        }
    }

    private void CheckClientVersoin()
    {
        // Both objects are hidden before the request so neither is visible until the version
        // answer arrives; the null checks allow either one to be unassigned.
        if (null != objUpdatePopup)
        {
            objUpdatePopup.gameObject.SetActive(false);
        }

        if (null != objGuestBtn)
        {
            objGuestBtn.gameObject.SetActive(false);
        }

        mLoadingPanel.gameObject.SetActive(true);

        JSONClass jsonNode = new JSONClass();
        jsonNode["OS"] = "android";

        // The reply is handled by CallbackVersions, which decides between the update path and
        // normal login.
        WebNetworkUtil.requestWithString("versions", jsonNode.ToString(), this, new WebNetworkUtil.webNetworkCallback(CallbackVersions));
    }

    private void CallbackVersions(int statusCode, string jsonString)
    {
        // The loading panel is hidden first, whatever the outcome; an error shows the server popup
        // and nothing retries the check.
        mLoadingPanel.gameObject.SetActive(false);

        if (statusCode != 0)
        {
            UIUtil.RemovePopup();

            PopupErrorMessage popup = UIUtil.MakePopup<PopupErrorMessage>(objAnchorBG.transform).GetComponent<PopupErrorMessage>();
            UIUtil.ErrorPopupProcess(popup, "VersionsCallback", statusCode, jsonString);

            return;
        }

        VersionsDataManager.GetInstance().SetJsonString(jsonString);

        // Each platform's newest version is its own.
        string lastest = VersionsDataManager.GetInstance().ClientLastestAndroid;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            lastest = VersionsDataManager.GetInstance().ClientLastestIos;
        }

        // Plain string inequality, not ordering: a server value of "1.0.3" against app version
        // "1.0.2" triggers the update, and so does any other mismatch, older or newer.
        if (lastest != Application.version)
        {
            if (null != objUpdatePopup)
            {
                objUpdatePopup.gameObject.SetActive(true);

                if (null != txtUpdateMessage)
                {
                    
                }
            }

            // The store page opens right away; the popup's button calls CallbackGoAppUpdatePage to
            // open it again.
            GoAppUpdatePage();
        }
        else
        {
            webNotification();

            if (null != objGuestBtn)
            {
                objGuestBtn.gameObject.SetActive(true);
            }
        }
    }

    public void CallbackGoAppUpdatePage()
    {
        GoAppUpdatePage();
    }

    private void GoAppUpdatePage()
    {
        // The store is chosen only from the Android IAP setting: GOOGLE opens the Google Play
        // listing, ONSTORE opens the other store, and any other value opens nothing.
        if (GameSetting.E_ANDROID_IAP.GOOGLE == ISingleton<GameSetting>.Instance.eCurAndroidIAP)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.obrolix.gonbkor");
        }
        else if(GameSetting.E_ANDROID_IAP.ONSTORE == ISingleton<GameSetting>.Instance.eCurAndroidIAP)
        {
            Application.OpenURL("https://onesto.re/0000737397");
        }      
    }
}
