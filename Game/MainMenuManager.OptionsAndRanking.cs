/*
 * Runs the main menu's versus-match entry, options popup, account linking, coupon entry, ranking
 * tabs, review reward and gacha screen, mostly as UI callbacks on one partial MonoBehaviour.
 * Network work goes two ways: UDP packets through the UdpNetworkManager singleton, with receive
 * handlers registered before the first request, and JSON web requests through WebNetworkUtil,
 * whose replies come back as (statusCode, jsonString) callbacks where zero means success. Ranking
 * tabs share one time label, which ResetTimeCheck keeps refreshing while the main panel stays
 * active. The "srid" saved to PlayerPrefs on account login is the value later sent with coupon
 * requests.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RUDP;
using SimpleJSON;
using Facebook.Unity;

public partial class MainMenuManager : MonoBehaviour {

    // vs시작, 나가기 콜백
    public void CallbackNetworkStartGame()
    {

        // With fewer than one ball the match cannot start: buttons are locked and a lack-of-ball
        // popup is shown instead of contacting the server.
        if (UserDataManager.GetInstance().GetBallAmount() < 1)
        {
            // 베이스볼 부족 팝업
            SetBtnTouchable(false);
            UIUtil.MakePopup<PopupAlarmLackOfBaseBall>(anchor.transform);
            return;
        }

        // Clears the opponent to a default state with an empty name and marks that the AI offer
        // check is pending, so stale data from an earlier match is not shown.
        EnemyDataManager.GetInstance().PCSetting();
        EnemyDataManager.GetInstance().Name = string.Empty;
        EnemyDataManager.GetInstance().IsAIChecking = true;
        preEnemyName = string.Empty;

        // 패킷 콜백 등록 [대기방 접속 요청]
        UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_WAITROOM_IN_ACK, new RecvTypeCallback(RecvCallbackWaitRoomInAck, typeof(NBPBaseRecv)));
        // All wait-room, ready, start, AI and alive handlers are registered before the join
        // request goes out, so an acknowledgement arriving quickly already has a handler.
        UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_WAITROOM_JOIN_ACK, new RecvTypeCallback(RecvCallbackWaitRoomJoinAck, typeof(NBPRecvWaitRoomJoin)));
        UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_WAITROOM_OUT_ACK, new RecvTypeCallback(RecvCallbackWaitRoomOutAck, typeof(NBPBaseRecv)));
        UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_WAITROOM_PLAYER_OUT_ACK, new RecvTypeCallback(RecvCallbackWaitRoomPlayerOutAck, typeof(NBPBaseRecv)));
        UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_GAME_READY_ACK, new RecvTypeCallback(RecvCallbackGameReadyAck, typeof(NBPBaseRecv)));
        UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_GAME_READY_PLAYER_ACK, new RecvTypeCallback(RecvCallbackGameReadyPlayerAck, typeof(NBPBaseRecv)));
        UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_GAME_START_ACK, new RecvTypeCallback(RecvCallbackGameStartAck, typeof(NBPRecvGameStart)));
        UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_VS_AI_PLAY_WAIT_ACK, new RecvTypeCallback(RecvCallbackVsAIPlayWaitAck, typeof(NBPBaseRecv)));
        UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_ALIVE_ACK, new RecvTypeCallback(RecvCallbackAliveAck, typeof(NBPRecvAlive)));


        // Asks the server to enter the wait room; the reply arrives through
        // RecvCallbackWaitRoomInAck.
        NBPack_WaitRoomInReq sendPacket = UdpNetworkManager.GetInstance().CreateBasePacket<NBPack_WaitRoomInReq>(PacketType.PACKET_WAITROOM_IN_REQ);
        UdpNetworkManager.GetInstance().SendPacket<NBPack_WaitRoomInReq>(sendPacket);

        UpdateReadyUI();

        // The opponent slot starts hidden with the human emblem shown and the AI marker off;
        // CallbackAIPlayYes later flips both markers.
        sprEnemyCharReady.gameObject.SetActive(false);
        btnEnemyReady.gameObject.SetActive(false);
        PlayCharEyeCloseEffect();

		Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_ready_sound")));

		// Stops the main menu music and clears the first-play flag so the ready sound plays on its
		// own.
		Util.DeleteSound(audioMain);
		isFirstPlayMainSound = false;

        readyAniNode.Find("obj_img_enemy/bar_info/spr_ai").gameObject.SetActive(false);
        readyAniNode.Find("obj_img_enemy/bar_info/obj_emblem/spr_emblem").gameObject.SetActive(true);
    }

    /// <summary>
    /// After a 10 second wait, asks the server about AI play time, but only if the ready panel is
    /// still open; if the player left meanwhile, nothing is sent.
    /// </summary>
    IEnumerator RoutineAICheck()
    {
        yield return new WaitForSeconds(10f);
        if (readyPanel.gameObject.activeInHierarchy)
        {
            NBPBase sendPacket = UdpNetworkManager.GetInstance().CreateBasePacket<NBPPVsAiPlayTimeReq>(PacketType.PACKET_VS_AI_PLAY_TIME_REQ);
            UdpNetworkManager.GetInstance().SendPacket<NBPBase>(sendPacket);
        }
    }

    /// <summary>
    /// Accepts an AI opponent: sends m_vs_ai = 1, closes the popup, stops the AI check and fills
    /// the opponent slot as a ready player named "AI".
    /// </summary>
    public void CallbackAIPlayYes()
    {
        NBPSelectAI sendPacket = UdpNetworkManager.GetInstance().CreateBasePacket<NBPSelectAI>(PacketType.PACKET_VS_AI_PLAY_WAIT_REQ);
        sendPacket.m_vs_ai = 1;
        UdpNetworkManager.GetInstance().SendPacket<NBPSelectAI>(sendPacket);

        CallbackRemovePopup();

        EnemyDataManager.GetInstance().IsAIChecking = false;

        btnEnemyReady.target.spriteName = btnEnemyReady.pressedSprite;
        btnEnemyReady.target.MakePixelPerfect();
        EnemyDataManager.GetInstance().PCSetting();

        EnemyDataManager.GetInstance().Name = "AI";
        UpdateReadyEnemyUI();
        sprEnemyCharReady.gameObject.SetActive(true);
        btnEnemyReady.gameObject.SetActive(true);

        btnEnemyReady.target.spriteName = btnEnemyReady.pressedSprite;
        btnEnemyReady.target.MakePixelPerfect();

        // The ready animation object is turned off because the AI opponent is shown as ready at
        // once.
        objAniReady.gameObject.SetActive(false);

        // Shows the AI marker in place of the league emblem on the opponent bar, the reverse of
        // the state set when the match search began.
        readyAniNode.Find("obj_img_enemy/bar_info/spr_ai").gameObject.SetActive(true);
        readyAniNode.Find("obj_img_enemy/bar_info/obj_emblem/spr_emblem").gameObject.SetActive(false);
    }


    /// <summary>
    /// Declines the AI offer: the check flag stays on and m_vs_ai = 0 tells the server to keep
    /// waiting for a human player.
    /// </summary>
    public void CallbackAIPlayNo()
    {
        EnemyDataManager.GetInstance().IsAIChecking = true;
        NBPSelectAI sendPacket = UdpNetworkManager.GetInstance().CreateBasePacket<NBPSelectAI>(PacketType.PACKET_VS_AI_PLAY_WAIT_REQ);
        sendPacket.m_vs_ai = 0;
        UdpNetworkManager.GetInstance().SendPacket<NBPSelectAI>(sendPacket);

        CallbackRemovePopup();
    }

    // 메인에 있는 토글 콜백함수
    public void CallbackToggleRanking(int index)
    {
        // Only forwards the tab index; all tab switching happens in ActiveRankTab.
        ActiveRankTab(index);
    }

    // 인포에 있는 토글 콜백함수
    public void CallbackToggleInfo(int index)
    {
        // Every toggle is cleared first and then only the chosen one is set, so exactly one info
        // tab looks selected.
        foreach (UIToggle t in btnsInventoryList)
        {
            t.value = false;
        }

        if (index > -1)
        {
            btnsInventoryList[index].value = true;
        }

        // Both scroll bars return to the top on every tap, even when the chosen panel is already
        // open.
        scrollBarInventory.value = 0;
        scrollBarChar.value = 0;

        // Tapping the tab that is already showing stops here, so its contents are not rebuilt.
        if (panelsInfoList[index].activeInHierarchy == true)
        {
            return;
        }

        foreach (GameObject p in panelsInfoList)
        {
            p.SetActive(false);
        }

        // The coach timer object is hidden on each switch; the character branch may show the
        // remaining time again through CalcCoachRemainingTime.
        Transform infoPanelTr = infoPanel.Find("obj_coach_timer");

        if (infoPanelTr.gameObject != null)
        {
            infoPanelTr.gameObject.SetActive(false);
        }




        // Index 0 shows the inventory scroll bar and hides the character one; index 1 does the
        // reverse.
        if (index == 0) // 인벤토리
        {
            panelInfoRecord.SetActive(false);
            objBtnCharPurchase.SetActive(false);

            Transform scrollBarTr = infoPanel.Find("obj_my_info/bar_scroll_inventory");

            if (scrollBarTr != null && scrollBarTr.gameObject != null)
            {
                scrollBarTr.gameObject.SetActive(true);
            }

            Transform scrollBarCharTr = infoPanel.Find("obj_my_info/bar_scroll_char");

            if (scrollBarCharTr != null && scrollBarCharTr.gameObject != null)
            {
                scrollBarCharTr.gameObject.SetActive(false);
            }
        }
        else if (index == 1) // 캐릭터 
        {
            scrollBarInventory.value = 0;
            panelInfoRecord.SetActive(false);

            // CharacterType.NONE is still looked up in the character data to get the big and main
            // images, and the equipped-character list is normalized and repositioned.
            CharacterType currentChar = UserDataManager.GetInstance().GetCurrentEquippedChar();
            // 착용중인 캐릭이 없을 때
            if (currentChar == CharacterType.NONE)
            {
                sprBuyCharInfo.spriteName = CharacterLoadManager.GetInstance().GetCharacterData(currentChar).GetBigImg();
                sprCharMain.spriteName = CharacterLoadManager.GetInstance().GetCharacterData(currentChar).GetMainImg();
                objBtnCharPurchase.SetActive(false);
                SetCharNormalization(characterItemList);
                UpdateEquippedCharUIPosition();
            }
            else
            {
                // With a character equipped, the purchase button is shown and, if an equipped
                // object exists, its remaining coach time is computed.
                objBtnCharPurchase.SetActive(true);

                CharacterObject coach = UserDataManager.GetInstance().GetEquipCharObject();

                if (coach != null)
                {
                    CalcCoachRemainingTime(coach, currentChar);
                }
            }


            Transform scrollBarTr = infoPanel.Find("obj_my_info/bar_scroll_inventory");

            if (scrollBarTr != null && scrollBarTr.gameObject != null)
            {
                scrollBarTr.gameObject.SetActive(false);
            }

            Transform scrollBarCharTr = infoPanel.Find("obj_my_info/bar_scroll_char");

            if (scrollBarCharTr != null && scrollBarCharTr.gameObject != null)
            {
                scrollBarCharTr.gameObject.SetActive(true);
            }
        }

        // The chosen panel is turned on only after all the others were turned off, and its scroll
        // view is reset to the start.
        panelsInfoList[index].SetActive(true);
        scrollPanelCharInfo.ResetPosition();
    }




    // 통신 관련 작업 
    // 패킷 타입 
    // 시스템
    void SendAlivePacket()
    {
        // The last received packet type is cleared before the alive loop starts.
        UdpNetworkManager.GetInstance().LastRecvPacketType = default(PacketType);
        NBPBase sendPacket = UdpNetworkManager.GetInstance().CreateBasePacket<NBPAliveReq>(PacketType.PACKET_ALIVE_REQ);
        // LoopSendPacket is given this component, a 1.0 second interval and the anchor transform,
        // instead of sending the alive request once.
        UdpNetworkManager.GetInstance().LoopSendPacket<NBPBase>(this, sendPacket, 1.0f, anchor.transform);
    }

    // 팝업 관련
    // 메시지
    public void MakeMessagePopup()
    {
        popupMessagePanel.Find("label_item").GetComponent<UILabel>().text = TextLoadManager.GetInstance().LocaleText("~lbmessagesub");
    }

    // 환경설정
    public void MakeOptionPopup()
    {
        // The version label is limited to one line, and the localized "~optiontext" template gets
        // the app version as its first argument and an empty string as its second.
        popupOptionPanel.Find("obj_info_text/label_item").GetComponent<UILabel>().maxLineCount = 1;
        popupOptionPanel.Find("obj_info_text/label_item").GetComponent<UILabel>().text = string.Format(TextLoadManager.GetInstance().LocaleText("~optiontext"), Application.version, string.Empty);

        // Logout, unregister and the alarm object are hidden each time the options popup is built.
        popupOptionPanel.Find("btn_logout").gameObject.SetActive(false);
        popupOptionPanel.Find("btn_unregister").gameObject.SetActive(false);
        popupOptionPanel.Find("obj_kakao_alarm").gameObject.SetActive(false);
    }

    public void CallbackCloseOptionPopup()
    {
        popupOptionPanel.gameObject.SetActive(false);
        // Buttons locked when the popup opened are unlocked again on close.
        SetBtnTouchable(true);
    }

    public void CallbackOptionBackground(GameObject obj)
    {   
        // Acts only when the toggle differs from the stored setting, so a repeated event does not
        // restart the music loop or clear sounds a second time.
        if( SettingManager.GetInstance().IsSoundBackground != btnBackgroundSound.value)
        {
            SettingManager.GetInstance().IsSoundBackground = btnBackgroundSound.value;
            if( btnBackgroundSound.value == true ){
                Util.PlaySoundLoop(SettingManager.GetInstance().CurrentBackgroundPath);
            }
            else{
                // Turning background sound off removes every playing sound, not just the music
                // loop.
                Util.DeleteAllSound();
            }
        }

     
    }

    public void CallbackOptionEffect(GameObject obj)
    {
        // Only stores the effect flag; nothing playing is stopped here.
        SettingManager.GetInstance().IsSoundEffect = btnEffectSound.value;
    }

    public void CallbackOptionBtn(int index)
    {
        // Index 0 does nothing, 1 to 3 open external web pages, and 4 opens a yes/no popup whose
        // yes action is looked up by the method name "CallbackUnregister".
        switch (index)
        {
            case 0:
                break;
            case 1:
                Application.OpenURL("https://game-studio.example/privacy");                     // 개인정보처리방침
                break;
            case 2:
                Application.OpenURL("https://game-studio.example/inquiry");                                                                   // 1대1 문의
                break;
            case 3:
                Application.OpenURL("https://game-studio.example/policies");    // 공지사항
                break;
            case 4:
                PopupAlarm alarm = UIUtil.MakePopup<PopupAlarm>(anchor.transform).GetComponent<PopupAlarm>();
                alarm.SetObject(TextLoadManager.GetInstance().LocaleText("~popupunregister"));
                alarm.Type(PopupAlarm.PopupType.YESORNO);
                alarm.YesFunctionName = "CallbackUnregister";
                break;
        }
    }


#region Option Account Account
    /// <summary>
    /// The three account buttons differ only in the login method; all share the same loading panel
    /// and the same completion and failure handlers.
    /// </summary>
    public void CallbackOptionGooglePlay()
    {
        mLoadingPanel.gameObject.SetActive(true);
        _loginPart.StartLogin(LoginManager.LoginMethod.googleplay, new LoginPart.CallbackLoginComplete(CallbackOptionLoginComplete), new LoginPart.ClllbackLoginFailure(CallbackOptionLoginFailure));
    }

    public void CallbackOptionGameCenter()
    {
        mLoadingPanel.gameObject.SetActive(true);
        _loginPart.StartLogin(LoginManager.LoginMethod.gamecenter, new LoginPart.CallbackLoginComplete(CallbackOptionLoginComplete), new LoginPart.ClllbackLoginFailure(CallbackOptionLoginFailure));
    }

    public void CallbackOptionFacebok()
    {
        mLoadingPanel.gameObject.SetActive(true);
        _loginPart.StartLogin(LoginManager.LoginMethod.facebook, new LoginPart.CallbackLoginComplete(CallbackOptionLoginComplete), new LoginPart.ClllbackLoginFailure(CallbackOptionLoginFailure));
    }

    private void CallbackOptionLoginComplete(int statusCode, string jsonString)
    {
        // The loading panel is hidden before either branch, so it never stays up after a reply.
        mLoadingPanel.gameObject.SetActive(false);

        if (statusCode != 0)
        {
            UIUtil.RemovePopup();

            // Status 20 maps to the invalid-email text and 21 to the invalid-password text; any
            // other nonzero code is shown raw, e.g. 45 gives "errorCode : 45".
            if( statusCode == 20 ) 
            {
                String errMsg = TextLoadManager.GetInstance().LocaleText("~invalidemailaddress");
                MakePopup<PopupAlarm>( errMsg );
            }
            else if(statusCode == 21)
            {
                String errMsg = TextLoadManager.GetInstance().LocaleText("~invalidepassword");
                MakePopup<PopupAlarm>( errMsg );
            }
            else
            {
                String errMsg = string.Format("errorCode : {0}", statusCode);
                MakePopup<PopupAlarm>( errMsg );
            }


            return;
        }
        SimpleJSON.JSONNode jsonNode = SimpleJSON.JSONNode.Parse(jsonString);

        // The SRID saved here is the value CallbackOptionCouponInput later reads from PlayerPrefs
        // under "srid".
        PlayerPrefs.SetString("srid", jsonNode["data"]["SRID"]);
        
        // The login method is saved as its integer enum value.
        PlayerPrefs.SetInt("LoginMethod", (int)_loginPart.eLoginType);

        
        // The options popup is refreshed before any scene reload, so it matches the new account if
        // no reload happens.
        InitOptionPopup();

        // A reload value above zero sends the player back to the login scene; zero or a missing
        // field keeps them in the menu.
        int nReload = jsonNode["data"]["reload"].AsInt;
        if (nReload > 0)
        {
            // reload title scene
            Application.LoadLevel("login_scene");
        }
    }

    private void CallbackOptionLoginFailure()
    {
        mLoadingPanel.gameObject.SetActive(false);
        // Failure uses a fixed English message, unlike the localized texts in the completion
        // handler.
        String errMsg = "Account Failure";
        MakePopup<PopupAlarm>( errMsg );
    }

    // 회원탈퇴
    private void CallbackUnregister()
    {
    }
#endregion

#region Option Coupon


    public void CallbackOptionCouponOpen()
    {
        // Opening clears the previous entry and focuses the input so the player can type at once.
        if (goCouponPopup != null)
        {
            goCouponPopup.gameObject.SetActive(true);
            txtCoupon.value = string.Empty;
            txtCoupon.isSelected = true;
        }
    }

    public void CallbackOptionCouponClose()
    {
        if (goCouponPopup != null)
        {
            goCouponPopup.gameObject.SetActive(false);
        }
    }

    public void CallbackOptionCouponInput()
    {
       
        // The code is checked on the client first; a bad format shows "~couponfail" and no request
        // is sent.
        string coupon = txtCoupon.value;

        if( false == CheckCouponText(coupon) )
        {
            PopupAlarm alarm = UIUtil.MakePopup<PopupAlarm>(anchor.transform).GetComponent<PopupAlarm>();
            alarm.SetObject(TextLoadManager.GetInstance().LocaleText("~couponfail"));
            alarm.Type(PopupAlarm.PopupType.CONFIRM);
            return;
        }

        JSONClass json = new JSONClass();
        // The server gets the SRID saved at account login plus the typed code; the reply goes to
        // CallbackCoupon with the loading panel shown meanwhile.
        json["srid"] = PlayerPrefs.GetString("srid");
        json["coupon"] = coupon;
        WebNetworkUtil.requestWithString("coupon", json.ToString(), this, CallbackCoupon, mLoadingPanel);
    }

    private void CallbackCoupon(int statusCode, string jsonString)
    {
        // One popup is created up front and reused for both the error and the success message.
        PopupAlarm alarm = UIUtil.MakePopup<PopupAlarm>(anchor.transform).GetComponent<PopupAlarm>();

        if (statusCode != 0)
        {
            // Codes 34 to 37 get localized texts; any other nonzero code keeps this fallback
            // message.
            String errMsg = "Err Unknown(Coupon)";
            if( statusCode == 34 ){
                errMsg = TextLoadManager.GetInstance().LocaleText("~couponfail");   // 잘못된 쿠폰.
            }else if( statusCode == 35 ){
                errMsg = TextLoadManager.GetInstance().LocaleText("~couponduplicate");   // 이미 사용하신 쿠폰.
            }else if( statusCode == 36 ){
                errMsg = TextLoadManager.GetInstance().LocaleText("~couponexpired");   // 사용기간이 마감된 쿠폰.
            }else if( statusCode == 37 ){
                errMsg = TextLoadManager.GetInstance().LocaleText("~coupongiven");   // 나눠줄 수 있는 기회를 초과한 쿠폰.
            }


            alarm.SetObject(errMsg);

            alarm.Type(PopupAlarm.PopupType.CONFIRM);
            return;
        }
        // The input is cleared only on success, so a failed code stays in place to be corrected.
        txtCoupon.value = string.Empty;

        alarm.SetObject(TextLoadManager.GetInstance().LocaleText("~couponsuccess"));
        alarm.Type(PopupAlarm.PopupType.CONFIRM);
    }


    /// <summary>
    /// Accepts only strings of exactly 16 ASCII letters or digits, e.g. "AB12CD34EF56GH78" passes
    /// while a 15 character code, or one containing '-', fails; null or empty returns false before
    /// the regex runs.
    /// </summary>
    private bool CheckCouponText(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }

        Regex regex = new Regex("^[a-zA-Z0-9]{16,16}$");

        if (regex.IsMatch(str))
        {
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
#endregion


    // 메인메뉴 내부 랭킹 rank1, rank2 패널을 활성화 하는 함수
    public void ActiveRankTab(int idx)
    {

        // 주간랭킹 탭이 선택될 경우
        if ( idx == (int)E_RANKING_TAB.WEIK )
        {
            // Choosing the weekly tab asks for fresh weekly ranking data before the panels are
            // switched.
            CallKakaoRankData();
        }

        // Walks every tab up to E_RANKING_TAB.MAX, turning on the bar, toggle and scroll panel of
        // the chosen one and turning off all the rest.
        for (int i = 0; i < (int)E_RANKING_TAB.MAX; ++i)
        {
            if ( i == idx )
            {
                barUserRank[i].gameObject.SetActive(true);
                btnsRankingList[i].value = true;
                scrollPanelMainRank[i].gameObject.SetActive(true);

                // ResetPosition runs only when the panel is actually active in the hierarchy,
                // since an inactive parent would leave it hidden after SetActive(true).
                if (scrollPanelMainRank[i].gameObject.activeInHierarchy == true)
                {
                    scrollPanelMainRank[i].ResetPosition();
                }

                btnsRankingList[i].transform.Find("spr_text").localPosition = new Vector3(0, 0, -1);
            }
            else
            {
                barUserRank[i].gameObject.SetActive(false);
                btnsRankingList[i].value = false;
                scrollPanelMainRank[i].gameObject.SetActive(false);
                btnsRankingList[i].transform.Find("spr_text").localPosition = new Vector3(0, 0, -1);
            }


            // Only WEIK and TOTAL supply a reset date; any other tab value leaves the label text
            // empty.
            string resetDate = string.Empty;
            switch ((E_RANKING_TAB)i)
            {
                case E_RANKING_TAB.WEIK:
                    resetDate = WeakRankingLoadManager.GetInstance().ResetDate;
                    break;
                case E_RANKING_TAB.TOTAL:
                    resetDate = TotalRankingLoadManager.GetInstance().ResetDate;
                    break;
            }

            mainPanel.Find("bar_rankTop/label_time").GetComponent<UILabel>().text = resetDate;

            // Stopping by name before starting keeps a single ResetTimeCheck running; its first
            // pass runs at once and rewrites the label for whichever toggle is on.
            StopCoroutine("ResetTimeCheck");
            StartCoroutine("ResetTimeCheck");
        }
    }

    IEnumerator ResetTimeCheck()
    {
        // The label refreshes every 60 seconds while more than a day remains and every second in
        // the last day, e.g. 2 days left gives 60 s, 5 hours left gives 1 s.
        float sec = 60;
        bool loop = true;

        while (loop)
        {
            string resetDate = string.Empty;
            TimeSpan time;

            // The weekly toggle decides the source; any other state falls back to the total
            // ranking.
            if ( btnsRankingList[(int)E_RANKING_TAB.WEIK].value == true )
            {
                resetDate = WeakRankingLoadManager.GetInstance().ResetDate;
                time = WeakRankingLoadManager.GetInstance().RemainTime;

                // When the manager reports a reset, the matching ranking data is requested again
                // from inside this loop.
                if (WeakRankingLoadManager.GetInstance().Reset == true)
                {
                    CallKakaoRankData();
                }
            }
            else
            {
                resetDate = TotalRankingLoadManager.GetInstance().ResetDate;
                time = TotalRankingLoadManager.GetInstance().RemainTime;

                if (TotalRankingLoadManager.GetInstance().Reset == true)
                {
                    CallTotalRankData();
                }
            }

            if (time.Days == 0)
            {
                sec = 1;
            }
            else
            {
                sec = 60;
            }

            mainPanel.Find("bar_rankTop/label_time").GetComponent<UILabel>().text = resetDate;
            yield return new WaitForSeconds(sec);
            // The loop ends once the main panel is no longer active; ActiveRankTab starts it
            // again.
            loop = mainPanel.gameObject.activeInHierarchy;
        }
    }

    /// <summary>
    /// Builds RANK_COUNT weekly rank rows and collects each row's vs and sent-ball buttons; those
    /// lists grow on every call.
    /// </summary>
    void MakeRankItem()
    {
        for (int i = 0; i < RANK_COUNT; ++i)
        {
            GameObject rankItem = Instantiate(Resources.Load(loadPath_rankMainObj)) as GameObject;
            rankItem.transform.parent = scrollPanelMainRank[(int)E_RANKING_TAB.WEIK].transform;
            rankItem.transform.localPosition = Vector3.zero;
            rankItem.transform.localScale = Vector3.one;
            UpdateRankItem(rankItem.transform, i);

            UIImageButton vs = rankItem.transform.Find("btn_vs").GetComponent<UIImageButton>();
            UIButton sendBall = rankItem.transform.Find("btn_sent_ball").GetComponent<UIButton>();
            btnsRankVSList.Add(vs);
            btnsRankSentBallList.Add(sendBall);
        }

        // The grid is flagged to lay out the new rows instead of placing each one by hand, since
        // all start at the local origin.
        scrollPanelMainRank[(int)E_RANKING_TAB.WEIK].gameObject.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Builds RANK_COUNT total rank rows the same way, without collecting any buttons.
    /// </summary>
    void MakeTotalRankItem()
    {
        for (int i = 0; i < RANK_COUNT; ++i)
        {
            GameObject rankItem = Instantiate(Resources.Load(loadPath_totalRankMainObj)) as GameObject;
            rankItem.transform.parent = scrollPanelMainRank[(int)E_RANKING_TAB.TOTAL].transform;
            rankItem.transform.localPosition = Vector3.zero;
            rankItem.transform.localScale = Vector3.one;
            UpdateTotalRankItem(rankItem.transform, i);
        }

        scrollPanelMainRank[(int)E_RANKING_TAB.TOTAL].gameObject.GetComponent<UIGrid>().repositionNow = true;
    }

    // 주간 랭킹 새로 받아오는 함수
    void UpdateWeakRanking()
    {
        // Old rows are destroyed before rebuilding, so repeated updates do not stack duplicates.
        foreach (Transform child in scrollPanelMainRank[(int)E_RANKING_TAB.WEIK].transform)
        {
            DestroyObject(child.gameObject);
        }

        List<RankingResultData> rankList = WeakRankingLoadManager.GetInstance().RankList;
        int count = 0;

        foreach (RankingResultData data in rankList)
        {
            // Weekly rows are built from the total-ranking row prefab, so both tabs share one row
            // layout.
            GameObject rankItem = Instantiate(Resources.Load(loadPath_totalRankMainObj)) as GameObject;
            rankItem.transform.parent = scrollPanelMainRank[(int)E_RANKING_TAB.WEIK].transform;
            // Each row is placed 55 units below the previous one, e.g. the third row at y = -110,
            // before the grid is asked to reposition.
            rankItem.transform.localPosition = new Vector3(0, -55 * count, 0);
            rankItem.transform.localScale = Vector3.one;

            UILabel nameLabel = rankItem.transform.Find("obj_user_info/label_name").GetComponent<UILabel>();
            UILabel rankLabel = rankItem.transform.Find("obj_user_info/obj_rank/label_rank_point").GetComponent<UILabel>();
            UISprite profileSprite = rankItem.transform.Find("obj_user_info/spr_photo/spr_char_thum").GetComponent<UISprite>();
            UISprite leagueSprite = rankItem.transform.Find("obj_user_info/spr_icon").GetComponent<UISprite>();
            
            // League and profile sprites are chosen by two-digit names, e.g. LeagueRank 3 gives
            // "LeagueIcon_03" and ManagerId 7 gives "img_char_thumb07".
            leagueSprite.spriteName = string.Format("LeagueIcon_{0:00}", data.LeagueRank);
            nameLabel.text = data.Id;
            rankLabel.text = data.RankingPoint.ToString();
            profileSprite.spriteName = string.Format("img_char_thumb{0:00}", data.ManagerId);

            // The row is given the rank plus one, e.g. Rank 0 passes 1.
            UpdateTotalRankItem(rankItem.transform, data.Rank + 1);
            ++count;
        }

        // After the rebuild, the grid layout, scroll position and panel are all refreshed so the
        // new rows show from the top.
        scrollPanelMainRank[(int)E_RANKING_TAB.WEIK].gameObject.GetComponent<UIGrid>().repositionNow = true;
        scrollPanelMainRank[(int)E_RANKING_TAB.WEIK].ResetPosition();
        scrollPanelMainRank[(int)E_RANKING_TAB.WEIK].gameObject.GetComponent<UIPanel>().Refresh();

        // The shared time label is rewritten only if the weekly tab is the one showing.
        if (btnsRankingList[(int)E_RANKING_TAB.WEIK].value == true)
        {
            mainPanel.Find("bar_rankTop/label_time").GetComponent<UILabel>().text = WeakRankingLoadManager.GetInstance().ResetDate;
        }
    }

    /// <summary>
    /// Same rebuild as the weekly list, but rows start at the origin and only the grid reposition
    /// is used to lay them out.
    /// </summary>
    void UpdateTotalRanking()
    {
        foreach (Transform child in scrollPanelMainRank[(int)E_RANKING_TAB.TOTAL].transform)
        {
            DestroyObject(child.gameObject);
        }

        List<RankingResultData> rankList = TotalRankingLoadManager.GetInstance().RankList;

        foreach (RankingResultData rankingResult in rankList)
        {
            GameObject rankItem = Instantiate(Resources.Load(loadPath_totalRankMainObj)) as GameObject;
            rankItem.transform.parent = scrollPanelMainRank[(int)E_RANKING_TAB.TOTAL].transform;
            rankItem.transform.localPosition = Vector3.zero;
            rankItem.transform.localScale = Vector3.one;

            UILabel nameLabel = rankItem.transform.Find("obj_user_info/label_name").GetComponent<UILabel>();
            UILabel rankLabel = rankItem.transform.Find("obj_user_info/obj_rank/label_rank_point").GetComponent<UILabel>();
            UISprite profileSprite = rankItem.transform.Find("obj_user_info/spr_photo/spr_char_thum").GetComponent<UISprite>();
            UISprite leagueSprite = rankItem.transform.Find("obj_user_info/spr_icon").GetComponent<UISprite>();
            
            leagueSprite.spriteName = string.Format("LeagueIcon_{0:00}", rankingResult.LeagueRank);
            nameLabel.text = rankingResult.Id;
            rankLabel.text = rankingResult.RankingPoint.ToString();
            profileSprite.spriteName = string.Format("img_char_thumb{0:00}", rankingResult.ManagerId);

            UpdateTotalRankItem(rankItem.transform, rankingResult.Rank + 1);
        }

        scrollPanelMainRank[(int)E_RANKING_TAB.TOTAL].gameObject.GetComponent<UIGrid>().repositionNow = true;

        // The shared time label changes only while the total tab is selected.
        if (btnsRankingList[(int)E_RANKING_TAB.TOTAL].value == true)
        {
            mainPanel.Find("bar_rankTop/label_time").GetComponent<UILabel>().text = TotalRankingLoadManager.GetInstance().ResetDate;
        }
    }

    public void CallbackReview()
    {
        // The review popup appears only if the reward has not been claimed and more than 4 games
        // were played, i.e. from the fifth game on.
        if (UserDataManager.GetInstance().RewardReview == false && UserDataManager.GetInstance().TotalGameCount > 4)
        {
            MakePopup<PopupReview>(0);
        }
    }

    public void CallbackPopupReview()
    {
        // isReview is set on every tap, but the store page opens only when the Android IAP setting
        // is PLAYSTORE.
        isReview = true;
		if(ISingleton<GameSetting>.Instance.eCurAndroidIAP == GameSetting.E_ANDROID_IAP.PLAYSTORE)
			Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void CallbackWriteReview()
    {
        // Claims the review reward on the server with the client ID; the reply is handled by
        // ReviewCallback.
        JSONClass json = new JSONClass();
        json["SRID"] = UserDataManager.GetInstance().ClientID;
        WebNetworkUtil.requestWithString("rewardreview", json.ToString(), this, ReviewCallback, mLoadingPanel);
    }

    public void ReviewCallback(int statusCode, string jsonString)
    {
        // A failed claim returns silently with no popup and no change to the reward flag.
        if (statusCode != 0)
        {
            return;
        }

        // The flag is set before the cash update, so the review popup will not appear again.
        UserDataManager.GetInstance().RewardReview = true;
        // The reward adds 20 to the cash balance.
        UserDataManager.GetInstance().SetCashAmount(UserDataManager.GetInstance().GetCashAmount() + 20);
        // The cash label is redrawn because the balance was changed locally.
        UpdateCashUI();
    }

    public void MakeGotchaUI()
    {
        // Fills labels label_value_1 up to label_value_(MAX-1) from the gacha table rows with the
        // same index; index 0 is skipped, e.g. if MAX were 4, labels 1 to 3 are filled.
        for (int i = 1; i < (int)Gotcha.MAX; ++i)
        {
            gotchaPanel.transform.Find("obj_gotcha/obj_menual/label_value_" + i).GetComponent<UILabel>().text = GotchaTableLoadManager.GetInstance().GetData(i).info;
        }
    }


    public void CallbackGotcha()
    {
        // Reopening while the gacha panel is already showing does nothing.
        if (gotchaPanel.gameObject.activeInHierarchy == true)
        {
            return;
        }

        foreach (UIToggle t in btnsComBottomList)
        {
            t.value = false;
        }

        // Every open menu panel plays its leave animation, each with the menu sound, before the
        // gacha panel slides in.
        foreach (GameObject p in panelsList)
        {
            if (p.activeInHierarchy == true)
            {
                NGUITools.PlaySound(homeMenuAniSound);
                p.GetComponent<MainMenuPlayAni>().PlayGoAni();
            }
        }

        // With free pulls left, the free-pull text is shown on the start button; otherwise the
        // paid text is shown.
        if (UserDataManager.GetInstance().GotchaFreeCount > 0)
        {
            gotchaPanel.transform.Find("obj_gotcha/btn_start/obj_text_1").gameObject.SetActive(false);
            gotchaPanel.transform.Find("obj_gotcha/btn_start/spr_text_2").gameObject.SetActive(true);
        }
        else
        {
            gotchaPanel.transform.Find("obj_gotcha/btn_start/obj_text_1").gameObject.SetActive(true);
            gotchaPanel.transform.Find("obj_gotcha/btn_start/spr_text_2").gameObject.SetActive(false);
        }

        // The tutorial and option buttons are hidden while the gacha screen is open.
        comPanel.gameObject.SetActive(true);
        gotchaPanel.GetComponent<MainMenuPlayAni>().PlayBackAni();
        btnTutorial.gameObject.SetActive(false);
        btnOption.gameObject.SetActive(false);
    }

    public void CallbackGotchaStart()
    {
        // The server is told whether this pull is free or paid from the local free count; the
        // reply is handled by GotchaCallback.
        JSONClass json = new JSONClass();
        json["SRID"] = UserDataManager.GetInstance().ClientID;

        if (UserDataManager.GetInstance().GotchaFreeCount > 0)
        {
            json["payment"] = "free";
        }
        else
        {
            json["payment"] = "cash";
        }

        WebNetworkUtil.requestWithString("usegacha", json.ToString(), this, GotchaCallback, mLoadingPanel);
    }
}
