/*
 * Runs the number-pick panel of a digit match. The player taps digit keys to fill Util.NUM_COUNT
 * card slots; in the Windows editor the numeric keypad does the same. The pick is then checked
 * against a local PC opponent or sent to the match server over RUDP. Awake builds the key and card
 * objects once, Init resets them for each round, and DecisionNum routes a finished pick to
 * GameManagerMaster or to the network. Receive callbacks only store a flag and a payload; Update
 * calls UpdateUdpCallback each frame while the enemy is a person, and that method runs the
 * matching handler.
 */
using RUDP;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Needs a GameManagerMaster on the same GameObject, because Awake fetches it there and almost
/// every round decision is forwarded to it.
/// </summary>
public class GameManagerSelect : MonoBehaviour
{
    /// <summary>
    /// Root of the whole UI. Awake finds every named child under it, and popups are created under
    /// its parent.
    /// </summary>
    public GameObject       mPanel;
    /// <summary>
    /// Passed to every "playresult" web request as the loading indicator. PlayTimeCheckAck hides it
    /// directly.
    /// </summary>
    public Transform        mPanelLoading;              // 로딩 UI (1000)

    private GameObject      objSelectNum;
    private GameObject      objDefenceCard;
    private GameObject      objsInputNum;
    private GameObject      objsSelectedNum;
    private GameObject      objTitleFirstNum;

    private UIImageButton   btnReset;                   // 뒤로가기
    private UIImageButton   btnDecision;                // 확인

    /// <summary>
    /// Fetched in Awake. Match state such as matching, defending, results and phase changes is read
    /// from it and written through it.
    /// </summary>
    private GameManagerMaster    mgrMas;

    /// <summary>
    /// One key per digit 0 to 9. PlayNumberSelect also uses this value as the upper bound when it
    /// validates received digits.
    /// </summary>
    const int               INPUT_NUM_COUNT         = 10;
    const int               TIME_ITEM_COUNT         = 3;
    const float             CARD_ANI_DELAY_TIME     = 0.2f;

    const string            loadPath_input          = "pre_num_select_btn";             // 0 ~ 9
    /// <summary>
    /// The same card prefab is instantiated for both the selected-number row and the defence-card
    /// row.
    /// </summary>
    const string            loadPath_selNum         = "pre_num_select_card";

    const string            imgPath_inputNum        = "num_select01_0";
    /// <summary>
    /// The digit is appended to this name, so digit 7 gives "img_numcard01_07" and an empty slot is
    /// reset to the "0" variant.
    /// </summary>
    const string            imgPath_selNum          = "img_numcard01_0";
    const string            imgPath_unknownNum      = "img_numcard02";
    const string            imgPath_defenceCard     = "img_numcard00";
    const string            aniPath_enterCard       = "enter_number_card_01";
    

    const string            sprName_inputCheckMark  = "spr_checkmark";              // 키패드 선택 시 체크마크
    const string            sprName_commonBg        = "spr_bg";                     // 카드 배경
    const string            sprName_num_card        = "spr_num";                    // 카드
    const string            sprName_timeItem        = "spr_item";                   // 아이템 아이콘
    const string            sprName_picTitle        = "txt_selectball_kr";          // 선수 선택 배경
    const string            sprName_batTitle        = "txt_selectbat_kr";           // 구장 선택 배경 
    const string            aniName_selectedCard    = "Selected_Number_Card_01";    // 숫자 선택 카드 애니 이름
    const string            aniName_canceledCard    = "Cancel_Number_Card_01";      // 숫자 취소 카드 애니 이름

    private GameObject[]    objsInput;
    private GameObject[]    objsSelNum;
    private GameObject[]    objsDefenceCard;

    /// <summary>
    /// Parallel to objsSelNum: entry i is the number sprite inside card i, filled in
    /// MakeSelectedNumCard.
    /// </summary>
    private UISprite[]      selNumImgs;                 // 선택한 숫자들
    /// <summary>
    /// One entry per card slot, in pick order, with -1 marking an empty slot. RandomNum can replace
    /// the whole array with a new one.
    /// </summary>
    private int[]           selNums;                    // 선택한 숫자들
    /// <summary>
    /// Recomputed by CheckIsFull whenever the slots change; SetIsFull and CallbackResetSelNum can
    /// overwrite it directly.
    /// </summary>
    private bool            mIsFull;

    /// <summary>
    /// Holds the same UIButtons as objsInput, in digit order, so CallbackSetIsTouchable can toggle
    /// all keys at once.
    /// </summary>
    private List<UIButton>   inputBtnList;      // 숫자입력 버튼들

    /// <summary>
    /// Resting y of the digit keys, set to 35 in MakeInputNum. SetSelectedBtnPos raises a key 15
    /// above it.
    /// </summary>
    private float            mBtnYPos;

    /// <summary>
    /// Stays null until CreateErrorPopup runs; RecvCallbackDisconnect checks for that before
    /// showing it.
    /// </summary>
    PopupErrorMessage _errorDisconnectPopup;
    /// <summary>
    /// Makes SendNumSet register its packet handlers only on the first call.
    /// </summary>
    bool bSendNumSet = false;
    /// <summary>
    /// Each bXxxAck flag is set by its receive callback and cleared by UpdateUdpCallback, which
    /// runs the matching handler on the next Update.
    /// </summary>
    bool bMyNumberSetAck = false;
    bool bGamePlayballAck = false;
    bool bPlayNumberSelectAck = false;
    bool bGameOverAck = false;
    bool bPlayItemUseAck = false;
    bool bPlayItemUseEnemyAck = false;
    bool bPlayTimeCheckAck = false;
    /// <summary>
    /// A second flag set by the time-check receive; it is consumed only through IsPlayTimeChecked
    /// and is independent of bPlayTimeCheckAck.
    /// </summary>
    bool bPlayTimeCheck = false;
    bool bExtraTimeAck = false;
    bool bPlayOutResultAck = false;
    bool bPlaySelfAIAck = false;
    bool bWaitRoomPlayerOutAck = false;
    bool bActivityItemOverAck = false;
    bool bChangeAIAck = false;

    /// <summary>
    /// Payloads stored by the receive callbacks until UpdateUdpCallback hands them to the handlers.
    /// recvObject_PlayOutResultAck is kept longer, because CallbackPlayOutResult reads it again.
    /// </summary>
    private object recvObject_PlayNumberSelect = null;
    private object recvObject_PlayItemUseAck = null;
    private object recvObject_PlayItemUseEnemyAck = null;
    private object recvObject_ExtraTimeAck = null;
    private object recvObject_PlayOutResultAck = null;
    private object recvObject_GameOverAck = null;
    private object recvObject_GamePlayballAck = null;
    private object recvObject_PlayTimeCheckAck = null;
    private object recvObject_ActivityItemOverAck = null;
    private object recvObject_ChangeAIAck = null;

    /// <summary>
    /// Read-and-clear: the first read after a time-check ack returns true and resets the flag, so a
    /// second read returns false until the next ack.
    /// </summary>
    public bool IsPlayTimeChecked
    {
        get
        {
            bool isPlayTimeChecked = bPlayTimeCheck;
            bPlayTimeCheck = false;
            return isPlayTimeChecked;
        }
    }

    /// <summary>
    /// Same read-and-clear pattern for the number-select ack, using bPlayNumberSelect.
    /// </summary>
    public bool IsNumberSelected
    {
        get
        {
            bool isNumberSelected = bPlayNumberSelect;
            bPlayNumberSelect = false;
            return isNumberSelected;
        }
    }

    bool bPlayNumberSelect = false;

    /// <summary>
    /// Counts consecutive failed "playresult" requests in CallbackPlayOutResult; it is reset before
    /// each new request chain.
    /// </summary>
    int webCount = 0;

    /// <summary>
    /// True until a lost binding has been reported. This lets UpdateUdpCallback show the disconnect
    /// popup once instead of every frame.
    /// </summary>
    bool mUdpAccept = true;
          
    void Awake()
    {
        mgrMas              = gameObject.GetComponent<GameManagerMaster>();

        // Sized before MakeObjs, because MakeSelectedNumCard writes into selNumImgs and Init later
        // walks selNums.
        selNumImgs          = new UISprite[Util.NUM_COUNT];
        selNums             = new int[Util.NUM_COUNT];
        inputBtnList        = new List<UIButton>();

        
        objSelectNum       = mPanel.transform.Find("obj_selectNum").gameObject;
        objDefenceCard     = mPanel.transform.Find("obj_defenceCard").gameObject;
        objsInputNum       = objSelectNum.transform.Find("objs_inputNum").gameObject;
        objsSelectedNum    = objSelectNum.transform.Find("objs_selectedNum").gameObject;
        btnReset           = objSelectNum.transform.Find("btn_reset").GetComponent<UIImageButton>();
        btnDecision        = objSelectNum.transform.Find("btn_decision").GetComponent<UIImageButton>();
        objTitleFirstNum   = mPanel.transform.Find("obj_title_first_num").gameObject;

        // Must run here, before Start calls Init, since Init touches objsInput, objsSelNum and
        // objsDefenceCard.
        MakeObjs();

        bSendNumSet = false;

        // Both title labels are checked before their localized text is assigned.
        UILabel labelUp     = objTitleFirstNum.transform.Find("label_up").GetComponent<UILabel>();
        if (labelUp)
        {
            labelUp.text    = TextLoadManager.GetInstance().LocaleText("~numselect1"); 
        }

        UILabel labelDown   = objTitleFirstNum.transform.Find("label_down").GetComponent<UILabel>();
        if (labelDown)
        {
            labelDown.text  = TextLoadManager.GetInstance().LocaleText("~numselect2");
        }

    }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Resets the panel for a new round and is called from Start, CallbackInit, DecisionNum and
    /// several packet handlers. It finishes by hiding the panel, so a caller that wants the panel
    /// visible must show it afterwards.
    /// </summary>
    void Init()
    {
        InitAllSelNumImg();
        InitAllInputNumImg();

        InitDefCard();

        InitAllSelNum();
        mIsFull = false;

        // Both branches hide every selected card, so the matching state does not change the result
        // here.
        if(mgrMas.IsMatching())
        {
            for (int j = 0; j < Util.NUM_COUNT; j++)
            {
                objsSelNum[j].SetActive(false);
            }
        }
        else
        {
            for (int j = 0; j < Util.NUM_COUNT; j++)
            {
                objsSelNum[j].SetActive(false);
            }
        }


        mPanel.GetComponent<UIPanel>().Refresh();

        mPanel.SetActive(false);

        // Registered on every Init call and removed again in OnDestroy.
        UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_DISCONNECT_ACK, new RecvTypeCallback(RecvCallbackDisconnect, typeof(NBPBaseRecv)));        
    }

    private void OnDestroy()
    {
        UdpNetworkManager.GetInstance().RecvPacketCallbackRemove(PacketType.PACKET_DISCONNECT_ACK);
    }

    /// <summary>
    /// The keypad shortcuts work only inside the Windows editor. They call the same CallbackOnClick
    /// methods that the on-screen buttons use.
    /// </summary>
    void Update()
    {
        // 키보드 입력(pc)
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKeyDown(KeyCode.Keypad0))
            {
                objsInput[0].GetComponent<BtnInputNum>().CallbackOnClick();
            }
            else if (Input.GetKeyDown(KeyCode.Keypad1))
            {
                objsInput[1].GetComponent<BtnInputNum>().CallbackOnClick();
            }
            else if (Input.GetKeyDown(KeyCode.Keypad2))
            {
                objsInput[2].GetComponent<BtnInputNum>().CallbackOnClick();
            }
            else if (Input.GetKeyDown(KeyCode.Keypad3))
            {
                objsInput[3].GetComponent<BtnInputNum>().CallbackOnClick();
            }
            else if (Input.GetKeyDown(KeyCode.Keypad4))
            {
                objsInput[4].GetComponent<BtnInputNum>().CallbackOnClick();
            }
            else if (Input.GetKeyDown(KeyCode.Keypad5))
            {
                objsInput[5].GetComponent<BtnInputNum>().CallbackOnClick();
            }
            else if (Input.GetKeyDown(KeyCode.Keypad6))
            {
                objsInput[6].GetComponent<BtnInputNum>().CallbackOnClick();
            }
            else if (Input.GetKeyDown(KeyCode.Keypad7))
            {
                objsInput[7].GetComponent<BtnInputNum>().CallbackOnClick();
            }
            else if (Input.GetKeyDown(KeyCode.Keypad8))
            {
                objsInput[8].GetComponent<BtnInputNum>().CallbackOnClick();
            }
            else if (Input.GetKeyDown(KeyCode.Keypad9))
            {
                objsInput[9].GetComponent<BtnInputNum>().CallbackOnClick();
            }

            if (Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                btnDecision.GetComponent<BtnDecision>().CallbackOnClick();
            }
            else if (Input.GetKeyDown(KeyCode.KeypadPeriod))
            {
                btnReset.GetComponent<BtnResetNum>().CallbackOnClick();
            }
        }
        
        
        // Network results are dispatched only in person-versus-person play; against the PC
        // opponent, no flag is ever processed.
        if(EnemyDataManager.GetInstance().IsPerson) 
            UpdateUdpCallback();
    }

    /// <summary>
    /// Builds a confirm popup and leaves it inactive, so that RecvCallbackDisconnect can later just
    /// activate it.
    /// </summary>
    void CreateErrorPopup()
    {
        _errorDisconnectPopup = UIUtil.MakePopup<PopupErrorMessage>(mPanel.transform.parent).GetComponent<PopupErrorMessage>();
        string res = TextLoadManager.GetInstance().LocaleText("~NEEDERRORMESSAGE");
        // Falls back to a fixed English text when the locale key has no entry.
        if (string.IsNullOrEmpty(res))
            res = "disconnected";
        _errorDisconnectPopup.Type(PopupErrorMessage.PopupType.CONFIRM);
        _errorDisconnectPopup.SetObject(res);
        _errorDisconnectPopup.gameObject.SetActive(false);
    }

    public void CallbackInit()
    {
        Init();
    }

    private void InitAllSelNumImg()
    {
        for (int i = 0; i < Util.NUM_COUNT; i++)
        {
            InitSelNumImg(i);
        }
    }
          
    /// <summary>
    /// Puts slot index back to the "0" card sprite.
    /// </summary>
    private void InitSelNumImg(int index)
    {
        selNumImgs[index].spriteName    = imgPath_selNum + 0;
    }

    private void InitAllInputNumImg()
    {
        for (int i = 0; i < INPUT_NUM_COUNT; i++)
        {
            InitInputNumImg(i);
        }
    }

    /// <summary>
    /// Unchecks the key's toggle and makes it clickable again.
    /// </summary>
    private void InitInputNumImg(int index)
    {
        objsInput[index].GetComponent<UIToggle>().value     = false;
        objsInput[index].GetComponent<UIButton>().isEnabled = true;
    }

    /// <summary>
    /// Marks every slot empty (-1). CheckIsFull and SetNumAndPlayAni treat -1 as the free marker.
    /// </summary>
    private void InitAllSelNum()
    {
        for(int i = 0; i < selNums.Length; i++)
        {
            selNums[i] = -1;
        }
    }

    /// <summary>
    /// The input keys are built first. The other two builders only fill their own arrays, so their
    /// relative order does not matter.
    /// </summary>
    private void MakeObjs()
    {
        MakeInputNum();
        MakeSelectedNumCard();       
        MakeDefenceCard(); 
    }

    private void MakeDefenceCard()
    {
        objsDefenceCard     = new GameObject[Util.NUM_COUNT];
        for(int i = 0; i < Util.NUM_COUNT; i++)
        {
            objsDefenceCard[i] = Instantiate(Resources.Load(Util.MakeLoadPrefabPath(loadPath_selNum))) as GameObject;
            objsDefenceCard[i].transform.parent        = objDefenceCard.transform;  
            objsDefenceCard[i].transform.localScale    = new Vector3(1.0f, 1.0f, 1.0f);
            // Cards are spaced 162 apart, starting at x 269. Slot 2, for example, sits at 269 +
            // 2*162 = 593, with y 229.
            objsDefenceCard[i].transform.localPosition = new Vector3((167 + 102) + 162*i, 229, 0);

            UISprite numCardImg = objsDefenceCard[i].transform.Find(sprName_num_card).GetComponent<UISprite>();
            numCardImg.spriteName               = imgPath_defenceCard;
            objsDefenceCard[i].SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same layout as the defence cards, under objsSelectedNum. It keeps each card's
    /// number sprite in selNumImgs for later sprite swaps.
    /// </summary>
    private void MakeSelectedNumCard()
    {
        objsSelNum = new GameObject[Util.NUM_COUNT];
        for (int i = 0 ; i < Util.NUM_COUNT; i++)
        {
            objsSelNum[i] = Instantiate(Resources.Load(Util.MakeLoadPrefabPath(loadPath_selNum))) as GameObject;
            objsSelNum[i].transform.parent        = objsSelectedNum.transform;     
			objsSelNum[i].transform.localScale    = new Vector3(1.0f, 1.0f, 1.0f); 
			objsSelNum[i].transform.localPosition = new Vector3((167 + 102) + 162*i, 229, 0);
			
            selNumImgs[i]   = objsSelNum[i].transform.Find(sprName_num_card).GetComponent<UISprite>();
            objsSelNum[i].SetActive(false);
        }
    }
     
    private void MakeInputNum()
    {
        objsInput   = new GameObject[INPUT_NUM_COUNT];
        for (int i = 0; i < INPUT_NUM_COUNT; i++)
        {
            objsInput[i] = Instantiate(Resources.Load(Util.MakeLoadPrefabPath(loadPath_input))) as GameObject;
            objsInput[i].name =  objsInput[i] + "_" + i;
            objsInput[i].transform.parent           = objsInputNum.transform;        
            // Keys are spaced 61 apart from x 122, so key 9 sits at 122 + 9*61 = 671, with y equal
            // to mBtnYPos.
            objsInput[i].transform.localPosition    = new Vector3(122 + 61*i, 35, 0);
            objsInput[i].transform.localScale       = new Vector3(1.0f, 1.0f, 1.0f);
            // Tells the key which digit it reports when clicked; that digit is also the index of
            // the key in objsInput.
            objsInput[i].GetComponent<BtnInputNum>().setNum(i);
            UISprite numImg     = objsInput[i].transform.Find(sprName_num_card).GetComponent<UISprite>();
            numImg.spriteName   = imgPath_inputNum + i;

            inputBtnList.Add(objsInput[i].GetComponent<UIButton>());
        }

        mBtnYPos = 35f;
    }

    /// <summary>
    /// Enables or disables all ten digit keys together with the reset and decision buttons.
    /// </summary>
    public void CallbackSetIsTouchable(bool touchable)
    {
        if(inputBtnList != null)
        {
            foreach(UIButton btn in inputBtnList)
            {
                btn.isEnabled = touchable;
            }
        }

        btnReset.isEnabled       = touchable;
        btnDecision.isEnabled    = touchable;
    }

    /// <summary>
    /// Opens the panel for a play turn. UIUtil.SetAllActive first switches off mPanel; the code
    /// then shows the defence row when the user is defending, or the number picker otherwise.
    /// </summary>
    public void CallbackPlayMatch()
    {
        if (mPanel)
        {
            mPanel.SetActive(true);
            if (objTitleFirstNum.activeInHierarchy)
            {
                objTitleFirstNum.SetActive(false);
            }
        }
        
        UIUtil.SetAllActive(mPanel, false);

        if(mgrMas.IsUserDefence())
        {
            objDefenceCard.SetActive(true);
            InitDefCard();
        }
        else
        {
            objSelectNum.SetActive(true);
			
			// Plays the picker's default clip; InitBtnPosition then lowers any key left raised
			// from the previous turn.
			objSelectNum.GetComponent<Animation>().Play();

            InitBtnPosition();
        }       
    }

    public void CallbackSideTransition()
    {
        mPanel.SetActive(false);
    }

    /// <summary>
    /// Hides each defence card; CallBackShowDefCard reveals them one by one later.
    /// </summary>
    void InitDefCard()
    {
        foreach(GameObject obj in objsDefenceCard)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Shows only the picker and the first-number title, for the opening pick before matching
    /// starts.
    /// </summary>
    public void CallbackSelectFirstNum()
    {
        if (mPanel)
        {
            mPanel.SetActive(true);
        }
        UIUtil.SetAllActive(mPanel, false);
        objSelectNum.SetActive(true);
        objTitleFirstNum.SetActive(true);
    }


    /// <summary>
    /// Hides the first-number title on the first digit, places the digit and plays the drop sound
    /// if sound is on.
    /// </summary>
    public void SetNum(int num)
    {
        if (objTitleFirstNum.activeInHierarchy)
        {
            objTitleFirstNum.SetActive(false);
        }
        // Unity runs a started coroutine up to its first yield at once, so the slot is filled
        // before SetNum returns.
        StartCoroutine(SetNumAndPlayAni(num));

		if(UserDataManager.GetInstance().GetIsSoundTurnOn())
		{
			Util.PlaySoundOneShot("sound_attack_card_drop_005");
		}
    }

    /// <summary>
    /// Puts num into the first empty slot and shows that card with its select animation. If no slot
    /// is empty, nothing changes.
    /// </summary>
    IEnumerator SetNumAndPlayAni(int num)
    {
        for (int i = 0; i < selNums.Length; i++)
        {
            if (selNums[i] == -1)
            {
                selNums[i] = num;
                selNumImgs[i].spriteName = imgPath_selNum + num;
                CheckIsFull();

                // Disables the picked digit's key after CheckIsFull, so this line, not
                // CheckIsFull, decides that key's final state.
                objsInput[num].GetComponent<UIButton>().isEnabled = false;
                objsSelNum[i].SetActive(true);
                objsSelNum[i].GetComponent<Animation>().Play(aniName_selectedCard);

                break;
            }
        }

        yield return true;
    }

    public void RemoveNum(int num)
    {
        StartCoroutine(RemoveNumAndPlayAni(num));        
    }

    /// <summary>
    /// Clears the first slot holding num and plays the cancel animation. The card object stays
    /// active; if num is not in any slot, nothing happens.
    /// </summary>
    IEnumerator RemoveNumAndPlayAni(int num)
    {
        for (int i = 0; i < selNums.Length; i++)
        {
            if (selNums[i] == num)
            {
                selNums[i] = -1;
                CheckIsFull();

                // The digit is free again, so its key can pick it again.
                objsInput[num].GetComponent<UIButton>().isEnabled = true;
                objsSelNum[i].GetComponent<Animation>().Play(aniName_canceledCard);

                break;
            }
        }

        yield return true;
    }

    /// <summary>
    /// Sets mIsFull when no slot holds -1. When full, every key is disabled except the keys of the
    /// chosen digits, so only a deselect is possible; otherwise all ten keys are enabled.
    /// </summary>
    public void CheckIsFull()
    {
        mIsFull = true;
        for (int i = 0; i < selNums.Length; i++)
        {
            if (selNums[i] == -1)
            {
                mIsFull = false;
                break;
            }
        }

        // 풀일 시 버튼 다 금지
        if (mIsFull)
        {
            for (int i = 0; i < INPUT_NUM_COUNT; i++)
            {
                objsInput[i].GetComponent<UIButton>().isEnabled = false;
            }

            // 뽑은 거 다시 풀 수 있게
            for (int i = 0; i < selNums.Length; i++)
            {
                // Every entry is a digit from 0 to 9 at this point, because a -1 would have
                // cleared mIsFull.
                objsInput[selNums[i]].GetComponent<UIButton>().isEnabled = true;               
            }
        }
        else
        {
            for (int i = 0; i < INPUT_NUM_COUNT; i++)
            {
                objsInput[i].GetComponent<UIButton>().isEnabled = true;
            }
        }
    }
    
    /// <summary>
    /// Linear scan over the slots; -1 matches while any slot is still empty.
    /// </summary>
    public bool HasThisNum(int num)
    {
        for (int i = 0; i < selNums.Length; i++)
        {
            if (selNums[i] == num)
            {
                return true;
            }
        }
        return false;
    }
    
    public void SetIsFull(bool isFull)
    {
        mIsFull = isFull;
    }

    public bool GetIsFull()
    {
        return mIsFull;
    }

    /*Signal Function*/
    public void CallbackResetSelNum()
    {
        // Each RemoveNum clears its slot immediately, so the loop sees the updated array. The two
        // Init calls then reset every key and slot, including any that the loop skipped.
        mIsFull = false;
        for(int i = 0; i < Util.NUM_COUNT; i++)
        {
            if(selNums[i] != -1)
            {
                RemoveNum(selNums[i]);
            }
        }

        InitAllInputNumImg();
        InitAllSelNum();
    }

    /// <summary>
    /// Commits the current pick. Before matching, it stores it as the user's own number; during
    /// matching it treats it as an attack guess. Against the PC opponent both steps resolve
    /// locally. Against a person the pick is sent to the server, and the result arrives later
    /// through UpdateUdpCallback.
    /// </summary>
    public void DecisionNum(bool isFullTime)
    {
        if (!mgrMas.IsMatching())
        {
            // Passes selNums before anything resets it, since Init at the end refills every slot
            // with -1.
            mgrMas.SetUserNum(selNums);

            // 컴퓨터 대전 일 때
            if (EnemyDataManager.GetInstance().IsPC == true)
            {
                // The PC opponent's numbers are read from the local PC enemy object instead of the
                // network.
                mgrMas.SetEnemyNum(mgrMas.GetPcEnemy().GetNums());
                mgrMas.PlayMatchNextPhase();
            }
            else // 유저 대전 일 때
            {
                SendNumSet(isFullTime); // 패킷을 보내고 결과창까지 값을 달라 함
                mPanel.SetActive(false);
                // Returns early and skips Init, so the slots keep their values until
                // GamePlayballAck resets the panel.
                return;
            }
        }
        else
        {
            // 컴퓨터 대전 일 때
            if (EnemyDataManager.GetInstance().IsPC == true)
            {
                // GetResult scores the guess locally and ConfirmNums shows it, with no packet
                // involved.
                GameResultData resultData = mgrMas.GetResult(selNums);
                mgrMas.ConfirmNums(resultData);
            }
            else // 유저 대전 일 때
            {
                SendNumSelect();
                // Stops the turn timer once the guess is sent; the result comes with
                // PACKET_PLAY_NUMBER_SELECT_ACK.
                mgrMas.mgrCom.CallbackFinishCountTime();
            }
        }

        Init();
    }

    /// <summary>
    /// Called when the player's timer runs out. An incomplete attack is cleared to all -1, an
    /// incomplete opening pick is filled by RandomNum, and either way DecisionNum(true) commits it.
    /// </summary>
    public void CallbackPlayerUsedAllTime()
    {
        if(!GetIsFull())
        {
            if(mgrMas.IsMatching())
            {
                // Clears every slot, so the guess that is sent or scored holds only -1 entries.
                TimeOut();
            }
            else
            {
                RandomNum(); // 숫자 입력 시간이 끝나면 3개의 숫자를 입력하지 않았을 때 랜덤으로 넣어준다.
            }
        }
        
        DecisionNum(true);
    }

    void TimeOut()
    {
        InitAllSelNum();
    }

    /// <summary>
    /// Replaces selNums with the array that GameUtil.MakeRandomNum builds from the current one.
    /// </summary>
    void RandomNum()
    {
        selNums = GameUtil.MakeRandomNum(selNums);
    }

    public void SetPanelVisible(bool visible)
    {
        mPanel.SetActive(visible);
    }

    /// <summary>
    /// Reveals a defence card once, with sound and the select animation; repeat calls for an
    /// already visible card do nothing.
    /// </summary>
    public void CallBackShowDefCard(int idx)
    {
        if (!objsDefenceCard[idx].activeSelf)
        {
			if(UserDataManager.GetInstance().GetIsSoundTurnOn())
			{
				Util.PlaySoundOneShot("Card_Drop");
			}

			objsDefenceCard[idx].SetActive(true);
            objsDefenceCard[idx].GetComponent<Animation>().Play(aniName_selectedCard);
        }
    }

    /// <summary>
    /// Rechecks fullness after a card is shown or hidden, so the key enable state follows the
    /// change.
    /// </summary>
    public void CallbackCardVisible(GameObject obj, bool visible)
    {
        obj.SetActive(visible);
        CheckIsFull();
    }        

    /// <summary>
    /// Used as the LoopSendPacket callback in SendNumSet. It gives the enemy a fresh random
    /// three-digit number, resets the panel and switches the match to the AI.
    /// </summary>
    public void ChangeAIFirstNumberSelect()
    {
        EnemyDataManager.GetInstance().Nums = GameUtil.MakeRandomNumThree();

        Init();

        ChangeAI();
    }

    /// <summary>
    /// Same switch to AI as ChangeAI, but it ends with CallbackPCUsedAllTime instead of advancing
    /// the phase.
    /// </summary>
    public void ChangeAIEnemyUsedAllTime()
    {
        EnemyDataManager.GetInstance().ChangeAI();
        mgrMas.ChangeAIPCEnemy();
        // The CHANGE_AI_ACK handler is removed before the notice is sent, so ChangeAIAck cannot
        // repeat the switch when a late ack arrives.
        UdpNetworkManager.GetInstance().RecvPacketCallbackRemove(PacketType.PACKET_CHANGE_AI_ACK);
        UdpNetworkManager.GetInstance().SendBasePacket(PacketType.PACKET_CHANGE_AI_ALREADY_REQ);
        mgrMas.CallbackPCUsedAllTime();
    }

    /// <summary>
    /// Fallback for SendNumSelect. It turns the opponent into the AI, tells the server with
    /// PACKET_CHANGE_AI_ALREADY_REQ and advances the match.
    /// </summary>
    public void ChangeAI()
    {
        EnemyDataManager.GetInstance().ChangeAI();
        mgrMas.ChangeAIPCEnemy();
        UdpNetworkManager.GetInstance().RecvPacketCallbackRemove(PacketType.PACKET_CHANGE_AI_ACK);
        UdpNetworkManager.GetInstance().SendBasePacket(PacketType.PACKET_CHANGE_AI_ALREADY_REQ);
        mgrMas.PlayMatchNextPhase();
    }

    // 패킷보내고 받기 시작
    public void SendNumSet(bool isFullTime)
    {
        // Drops any stale time-check or number-select signal before a new round of packets.
        bPlayTimeCheck = false;
        bPlayNumberSelect = false;

        // Registers every in-match packet handler once. They stay registered, apart from those
        // removed explicitly elsewhere, for example PLAYBALL after it arrives.
        if (bSendNumSet == false)
        {
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_MY_NUMBER_SET_ACK, new RecvTypeCallback(RecvCallbackMyNumberSetAck, typeof(NBPBaseRecv)));
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_GAME_PLAYBALL_ACK, new RecvTypeCallback(RecvCallbackGamePlayballAck, typeof(NBPRecvGamePlayball)));
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_PLAY_NUMBER_SELECT_ACK, new RecvTypeCallback(RecvCallbackPlayNumberSelect, typeof(NBPRecvPlayNumberSelect)));
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_GAME_OVER_ACK, new RecvTypeCallback(RecvCallbackGameOverAck, typeof(NBPRecvGameOver)));
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_PLAY_ITEM_USE_ACK, new RecvTypeCallback(RecvCallbackPlayItemUseAck, typeof(NBPRecvPlayItemUse)));
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_PLAY_ITEM_USE_ENEMY_ACK, new RecvTypeCallback(RecvCallbackPlayItemUseEnemyAck, typeof(NBPRecvPlayItemUse)));
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_PLAY_TIME_CHECK_ACK, new RecvTypeCallback(RecvCallbackPlayTimeCheckAck, typeof(NBPRecvPlayTimeCheck)));
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_EXTRA_TIME_ACK, new RecvTypeCallback(RecvCallbackExtraTimeAck, typeof(NBPRecvExtraTime)));
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_PLAY_OUT_RESULT_ACK, new RecvTypeCallback(RecvCallbackPlayOutResultAck, typeof(NBPRecvPlayOutResult)));
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_PLAY_SELF_AI_ACK, new RecvTypeCallback(RecvCallbackPlaySelfAIAck, typeof(NBPBaseRecv)));
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_WAITROOM_PLAYER_OUT_ACK, new RecvTypeCallback(RecvCallbackWaitRoomPlayerOutAck, typeof(NBPBaseRecv)));
            
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_CHANGE_AI_ACK, new RecvTypeCallback(RecvCallbackChangeAIAck, typeof(NBPChangeAI)));
            UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_ACTIVITY_ITEM_OVER_ACK, new RecvTypeCallback(RecvCallbackActivityItemOverAck, typeof(NBPRecvActivityItemOver)));
            
            bSendNumSet = true;
        }

        NBPNumberSet numSet         = UdpNetworkManager.GetInstance().CreateBasePacket<NBPNumberSet>(PacketType.PACKET_MY_NUMBER_SET_REQ);
        
        // A single empty slot is enough to run RandomNum once over the whole array, so the packet
        // always carries a complete number.
        foreach(int num in selNums)
        {
            if(num == -1)
            {
                RandomNum();
                break;
            }
        }

        numSet.SetNumber(selNums);

        // Both isFullTime branches apply the same rule. Unless the last received packet was
        // PLAYBALL, the packet is resent in a loop with ChangeAIFirstNumberSelect as its callback;
        // after PLAYBALL it is sent once.
        if (isFullTime) // 전원
            if (UdpNetworkManager.GetInstance().LastRecvPacketType != PacketType.PACKET_GAME_PLAYBALL_ACK)
                UdpNetworkManager.GetInstance().LoopSendPacket(this, numSet, 1.0f, (mPanel.transform.parent.parent), ChangeAIFirstNumberSelect);
            else
                UdpNetworkManager.GetInstance().SendPacket(numSet);
        else // 부분
            if (UdpNetworkManager.GetInstance().LastRecvPacketType != PacketType.PACKET_GAME_PLAYBALL_ACK)
                UdpNetworkManager.GetInstance().LoopSendPacket(this, numSet, 1.0f, (mPanel.transform.parent.parent), ChangeAIFirstNumberSelect);
            else
                UdpNetworkManager.GetInstance().SendPacket(numSet);
    }

    /// <summary>
    /// Sends the current guess as PLAY_NUMBER_SELECT_REQ through LoopSendPacket, with ChangeAI as
    /// the callback.
    /// </summary>
    public void SendNumSelect()
    {
        NBPNumberSet numSet     = UdpNetworkManager.GetInstance().CreateBasePacket<NBPNumberSet>(PacketType.PACKET_PLAY_NUMBER_SELECT_REQ);
        numSet.SetNumber(selNums);
        UdpNetworkManager.GetInstance().LoopSendPacket(this, numSet, 1.0f, (mPanel.transform.parent.parent), ChangeAI);
    }

    #region callback

    /// <summary>
    /// The receive callbacks below only record a flag and, where needed, the payload. They do no UI
    /// work; UpdateUdpCallback runs the real handlers from Update.
    /// </summary>
    void RecvCallbackMyNumberSetAck(object obj)
    {
        bMyNumberSetAck = true;
    }

    void RecvCallbackGamePlayballAck(object obj)
    {
        recvObject_GamePlayballAck  = obj;
        bGamePlayballAck            = true;
    }

    void RecvCallbackPlayNumberSelect(object obj)
    {
        bPlayNumberSelectAck    = true;
        // Sets both the dispatch flag and the polling flag behind IsNumberSelected.
        bPlayNumberSelect       = true;
        recvObject_PlayNumberSelect   = obj;
    }

    void RecvCallbackGameOverAck(object obj)
    {
        bGameOverAck         = true;
        recvObject_GameOverAck = obj;
    }

    void RecvCallbackPlayItemUseAck(object obj)
    {
        bPlayItemUseAck = true;
        recvObject_PlayItemUseAck = obj;
    }

    void RecvCallbackPlayItemUseEnemyAck(object obj)
    {
        bPlayItemUseEnemyAck = true;
        recvObject_PlayItemUseEnemyAck = obj;
    }

    void RecvCallbackPlayTimeCheckAck(object obj)
    {
        bPlayTimeCheckAck       = true;
        bPlayTimeCheck          = true;
        recvObject_PlayTimeCheckAck   = obj;
    }

    void RecvCallbackExtraTimeAck(object obj)
    {
        bExtraTimeAck = true;
        recvObject_ExtraTimeAck = obj;
    }

    void RecvCallbackPlayOutResultAck(object obj)
    {
        bPlayOutResultAck = true;
        recvObject_PlayOutResultAck = obj;
    }

    void RecvCallbackPlaySelfAIAck(object obj)
    {
        bPlaySelfAIAck = true;
    }

    void RecvCallbackWaitRoomPlayerOutAck(object obj)
    {
        bWaitRoomPlayerOutAck = true;
    }

    void RecvCallbackActivityItemOverAck(object obj)
    {
        bActivityItemOverAck = true;
        recvObject_ActivityItemOverAck = obj;
    }

    void RecvCallbackChangeAIAck(object obj)
    {
        bChangeAIAck = true;
        recvObject_ChangeAIAck = obj;
    }

    /// <summary>
    /// Shows the prepared popup if CreateErrorPopup has built one, then unbinds the UDP manager.
    /// </summary>
    public void RecvCallbackDisconnect(object obj)
    {
        if (_errorDisconnectPopup != null)
            _errorDisconnectPopup.gameObject.SetActive(true);
        UdpNetworkManager.GetInstance().Unbind();
    }
    #endregion


    #region UdpCallback(UpdateThread)
    /// <summary>
    /// Nothing to do on this ack; UpdateUdpCallback only clears its flag.
    /// </summary>
    public void MyNumberSetAck(object obj)
    {
    }

    public void GamePlayballAck(object obj)
    {
        // PLAYBALL is handled once per match, so its handler is removed as soon as it fires.
        UdpNetworkManager.GetInstance().RecvPacketCallbackRemove(PacketType.PACKET_GAME_PLAYBALL_ACK);

        NBPRecvGamePlayball playballAck         = obj as NBPRecvGamePlayball;
        if (playballAck != null)
        {
            // Stored one lower than the received value, so an m_mission of 1 becomes 0.
            UserDataManager.GetInstance().Mission            = playballAck.m_mission - 1;
            // Any positive m_first means the enemy goes first.
            EnemyDataManager.GetInstance().First             = playballAck.m_first > 0;            
            GameSyncManager.GetInstance().GamePlayAniIdx     = playballAck.m_ani_idx;

            EnemyDataManager.GetInstance().SetNums(playballAck.m_enemynum);
        }

        // The phase advances before Init, so the panel reset happens after GameManagerMaster moves
        // on.
        mgrMas.PlayMatchNextPhase();
        Init();
    }

    /// <summary>
    /// Turns a number-select result packet into a GameResultData for the user or the enemy,
    /// whichever sent it. If anything in the packet handling throws, an empty three-out result is
    /// used for the side currently attacking, and the game-over flag is cleared.
    /// </summary>
    public void PlayNumberSelect(object obj)
    {
        NBPRecvPlayNumberSelect playNumberSelectAck    = obj as NBPRecvPlayNumberSelect;

        try
        {
            if (playNumberSelectAck != null)
            {
                // 패킷을 보낸 사람이 유저일때
                if(UserDataManager.GetInstance().IsUUID(playNumberSelectAck.m_send_xluuid))
				{
                    playNumberSelectAck.Print();

                    GameResultData result       = new GameResultData(GameResultData.ResultType.PLAYER_RESULT);
                    for (int i = 0; i < Util.NUM_COUNT; i++)
                    {
                        int               num   = playNumberSelectAck.m_select_number[i];
                        // Values above INPUT_NUM_COUNT become -1 and are scored as NONE; 0 to 10
                        // pass through unchanged.
                        if (num > INPUT_NUM_COUNT)
                            num = -1;

                        GameNumResult     nr    = new GameNumResult();
                        nr.SetNum(num);
                        // Slots are typed by position: the first m_hr_cnt slots are HR, the next
                        // m_hit_cnt are HIT, the rest OUT. For example, with hr 1 and hit 1, slot
                        // 0 is HR, slot 1 HIT and slot 2 OUT.
                        if (num < 0)
                            nr.SetNumType(NumResultType.NONE);
                        else if (i < playNumberSelectAck.m_hr_cnt)
                            nr.SetNumType(NumResultType.HR);
                        else if (i < playNumberSelectAck.m_hr_cnt + playNumberSelectAck.m_hit_cnt)
                            nr.SetNumType(NumResultType.HIT);
                        else
                            nr.SetNumType(NumResultType.OUT);

                        result.AddNumResult(nr);
                    }

                    result.SetResult(playNumberSelectAck.m_hr_cnt, playNumberSelectAck.m_hit_cnt, playNumberSelectAck.m_out_cnt);

                    GameSyncManager.GetInstance().UserPlayNumberAniIdx            = playNumberSelectAck.m_ani_idx;
                    mgrMas.ConfirmNums(result);

                }
                // 패킷을 보낸 사람이 유저가 아닐때
                else
                {
                    playNumberSelectAck.Print();

                    GameResultData result       = new GameResultData(GameResultData.ResultType.ENEMY_RESULT);
                    for (int i = 0; i < Util.NUM_COUNT; i++)
                    {
                        int               num   = playNumberSelectAck.m_select_number[i];
                        if (num > INPUT_NUM_COUNT)
                            num = -1;

                        GameNumResult     nr    = new GameNumResult();
                        nr.SetNum(num);
                        if (num < 0)
                            nr.SetNumType(NumResultType.NONE);
                        else if (i < playNumberSelectAck.m_hr_cnt)
                            nr.SetNumType(NumResultType.HR);
                        else if (i < playNumberSelectAck.m_hr_cnt + playNumberSelectAck.m_hit_cnt)
                            nr.SetNumType(NumResultType.HIT);
                        else
                            nr.SetNumType(NumResultType.OUT);
                        result.AddNumResult(nr);
                    }

                    result.SetResult(playNumberSelectAck.m_hr_cnt, playNumberSelectAck.m_hit_cnt, playNumberSelectAck.m_out_cnt);

                    // Replaces the enemy's stored selection with the first three received digits,
                    // then stores the result and flags it with PhaseResult.
                    EnemyDataManager.GetInstance().RemoveSelectNum();
                    EnemyDataManager.GetInstance().SelectNum(playNumberSelectAck.m_select_number[0]);
                    EnemyDataManager.GetInstance().SelectNum(playNumberSelectAck.m_select_number[1]);
                    EnemyDataManager.GetInstance().SelectNum(playNumberSelectAck.m_select_number[2]);
                    EnemyDataManager.GetInstance().ResultData(result);
                    EnemyDataManager.GetInstance().PhaseResult = true;
                    GameSyncManager.GetInstance().EnemyPlayNumberAniIdx           = playNumberSelectAck.m_ani_idx;
                }

                // m_game_end from the packet is passed on; the catch path passes 0.
                mgrMas.SetGameOver(playNumberSelectAck.m_game_end);
            }
        }
        catch (System.Exception)
        {
            if (mgrMas.IsUserDefence())
            {
                GameResultData result = new GameResultData(GameResultData.ResultType.ENEMY_RESULT);
                for (int i = 0; i < Util.NUM_COUNT; i++)
                {
                    GameNumResult nr = new GameNumResult();
                    nr.SetNum(-1);
                    nr.SetNumType(NumResultType.NONE);
                    result.AddNumResult(nr);
                }

                // Zero home runs, zero hits and three outs, matching the three NONE entries.
                result.SetResult(0, 0, 3);

                EnemyDataManager.GetInstance().RemoveSelectNum();
                EnemyDataManager.GetInstance().SelectNum(playNumberSelectAck.m_select_number[0]);
                EnemyDataManager.GetInstance().SelectNum(playNumberSelectAck.m_select_number[1]);
                EnemyDataManager.GetInstance().SelectNum(playNumberSelectAck.m_select_number[2]);
                EnemyDataManager.GetInstance().ResultData(result);
                EnemyDataManager.GetInstance().PhaseResult = true;
                GameSyncManager.GetInstance().EnemyPlayNumberAniIdx = 0;
            }
            else
            {
                GameResultData result = new GameResultData(GameResultData.ResultType.PLAYER_RESULT);
                for (int i = 0; i < Util.NUM_COUNT; i++)
                {
                    GameNumResult nr = new GameNumResult();
                    nr.SetNum(-1);
                    nr.SetNumType(NumResultType.NONE);
                    result.AddNumResult(nr);
                }

                result.SetResult(0, 0, 3);

                GameSyncManager.GetInstance().UserPlayNumberAniIdx = 0;
                mgrMas.ConfirmNums(result);
            }

            mgrMas.SetGameOver(0);
        }
    }

    /// <summary>
    /// Applies the final opponent number, then either waits for extra time or asks the web server
    /// for the play result.
    /// </summary>
    void GameOverAck(object obj)
    {
        NBPRecvGameOver recvObject = obj as NBPRecvGameOver;

        if(recvObject != null)
        {
			// The packet carries both players. If the enemy is player 0, the enemy's number is
			// m_basenum_0; otherwise it is m_basenum_1.
			if(EnemyDataManager.GetInstance().UUID.Equals(recvObject.m_player_id_0))
			{
				EnemyDataManager.GetInstance().SetNums(recvObject.m_basenum_0);
			}
			else
			{
				EnemyDataManager.GetInstance().SetNums(recvObject.m_basenum_1);
			}
			bool bExtraTime									    = recvObject.m_extra_time > 0;
			EnemyDataManager.GetInstance().IsExtraTime			= bExtraTime;			
			if(!bExtraTime)
			{
				// Resets the retry counter before starting a new "playresult" request chain.
				webCount = 0;

				JSONClass requestClass	= new JSONClass();
				requestClass["SRID"]	        = UserDataManager.GetInstance().ClientID;
				requestClass["RoomKey"]         = EnemyDataManager.GetInstance().RoomKey;
				// CallbackPlayerResult receives the reply and forwards coin and RP figures to
				// GameManagerMaster.
				WebNetworkUtil.requestWithString("playresult", requestClass.ToString(), this, CallbackPlayerResult, mPanelLoading);
			}
			else
			{
                mgrMas.NotifyGameOver();
			}
		}		
    }

    void PlayItemUseAck(object obj)
    {
        NBPRecvPlayItemUse recvObject    = obj as NBPRecvPlayItemUse;

        if(recvObject != null)
        {
            mgrMas.mgrCom.CallbackRecvPlayItemUse();
        }
    }

    void PlayItemUseEnemyAck(object obj)
    {
        NBPRecvPlayItemUse recvObject    = obj as NBPRecvPlayItemUse;

        if(recvObject != null)
        {
            // Only the remainder after dividing by 1000 selects the item type, so an index of 1003
            // maps to type 3.
            mgrMas.mgrCom.CallbackEnemyUseItem((SpecialItemType)(recvObject.m_item_index % 1000));
        }
    }

    /// <summary>
    /// The server confirmed the time check, so the loading UI is hidden and the match advances.
    /// </summary>
    void PlayTimeCheckAck(object obj)
    {
        mPanelLoading.gameObject.SetActive(false);

        mgrMas.PlayMatchNextPhase();
    }

    void ExtraTimeAck(object obj)
    {
        NBPRecvExtraTime recvObject = obj as NBPRecvExtraTime;

        if(recvObject != null)
        {
            // Destroys one object tagged "Popup", if any, before the extra-time result is applied.
            if(GameObject.FindGameObjectWithTag("Popup") != null) // 팝업이 닫히지 않아서 임시 조치
            {
                Destroy(GameObject.FindGameObjectWithTag("Popup"));
            }

            mgrMas.CallbackFinishExtraPlayCountTime();
			
			// Only 0 and 1 are handled; any other m_do value leaves the finish panel unchanged.
			switch(recvObject.m_do)
			{
			case 0: // 신청핚 유저 연장 시간
				mgrMas.mgrFin.mPanel.SetActive(true);
    			mgrMas.mgrFin.CallbackSetIsTouchable(true);
				break;
			case 1: // 맊료
				mgrMas.mgrFin.mPanel.SetActive(false);
                mgrMas.ChangeSide();
				mgrMas.PlayMatchNextPhase();
				break;
			}
        }
    }

    /// <summary>
    /// Handles the end of a match caused by a player leaving. It resets the match UIs, requests the
    /// play result, and then either shows a draw popup or reports the give-up outcome.
    /// </summary>
    void PlayOutResultAck(object obj)
    {
        NBPRecvPlayOutResult recvObject = obj as NBPRecvPlayOutResult;


        if(recvObject != null)
        {

            // Each result is read from the opposite player's slot. If the enemy is player 0, the
            // user's result is m_result_1.
            int result = 0;
            // 본인을 찾아서 basenum 세팅 후 결과는 반대로 돌림
			if(EnemyDataManager.GetInstance().UUID.Equals(recvObject.m_player_id_0))
			{
				EnemyDataManager.GetInstance().SetNums(recvObject.m_basenum_0);   
                result = recvObject.m_result_1;
			}
			else
			{
				EnemyDataManager.GetInstance().SetNums(recvObject.m_basenum_1);
                result = recvObject.m_result_0;
            }

            // Values 0, 1 and 2 map to DRAW, WIN and LOSE; any other value stays DRAW.
            GameOverType overType = GameOverType.DRAW;
            switch(result)
            {
                case 0: overType = GameOverType.DRAW; break;
                case 1: overType = GameOverType.WIN; break;
                case 2: overType = GameOverType.LOSE; break;
            }

            mgrMas.mgrCom.CallbackFinishCountTime();
			Init();
            mgrMas.mgrNoti.Init();
            mgrMas.mgrAni.Init();

			webCount = 0;

			// CallbackPlayOutResult handles the reply and reads recvObject_PlayOutResultAck again,
			// which is why UpdateUdpCallback does not clear it.
			JSONClass requestClass	= new JSONClass();
			requestClass["SRID"]	= UserDataManager.GetInstance().ClientID;
			requestClass["RoomKey"]	= EnemyDataManager.GetInstance().RoomKey;
			WebNetworkUtil.requestWithString("playresult", requestClass.ToString(), this, CallbackPlayOutResult, mPanelLoading);

            if (overType == GameOverType.DRAW)
            {
                PopupAlarm popupAlarm = UIUtil.MakePopup<PopupAlarm>(mPanel.transform.parent).GetComponent<PopupAlarm>();

                if (popupAlarm != null)
                {
                    string overLapText = string.Format(TextLoadManager.GetInstance().LocaleText("~popupplayeroutwin"), UserDataManager.GetInstance().GetCharName());
                    popupAlarm.SetObject(overLapText);
                }

                // The popup's confirm button is wired by name to CallbackPlayOut, which reports a
                // WIN.
                popupAlarm.ComfirmFunctionName = "CallbackPlayOut";
            }
			else
			{
                mgrMas.NotifyGiveUp(overType);
			}
		}
    }

    /// <summary>
    /// Shows a confirm popup with the localized enemy-out text; WaitRoomPlayerOutAck below builds
    /// the same popup.
    /// </summary>
    void PlaySelfAIAck(object obj)
    {
        PopupErrorMessage popupMessage = UIUtil.MakePopup<PopupErrorMessage>(mPanel.transform.parent).GetComponent<PopupErrorMessage>();
        string res = TextLoadManager.GetInstance().LocaleText("~enemyplayout");
        if (string.IsNullOrEmpty(res)) // if there is no such string in text manager
            res = "~enemyplayout"; // show default
        popupMessage.Type(PopupErrorMessage.PopupType.CONFIRM);
        popupMessage.SetObject(res);
    }

    void WaitRoomPlayerOutAck(object obj)
    {
        PopupErrorMessage popupMessage = UIUtil.MakePopup<PopupErrorMessage>(mPanel.transform.parent).GetComponent<PopupErrorMessage>();
        string res = TextLoadManager.GetInstance().LocaleText("~enemyplayout");
        if (string.IsNullOrEmpty(res)) // if there is no such string in text manager
            res = "~enemyplayout"; // show default
        popupMessage.Type(PopupErrorMessage.PopupType.CONFIRM);
        popupMessage.SetObject(res);
    }

    /// <summary>
    /// Marks the player's bought disturbance item as used. The item is found by the type that the
    /// packet index gives after the remainder by 1000.
    /// </summary>
    void ActivityItemOverAck(object obj)
    {
        NBPRecvActivityItemOver recvObject = obj as NBPRecvActivityItemOver;

        if(recvObject != null)
        {
            SpecialItemType type            = (SpecialItemType)(recvObject.m_index % 1000);
            List<SpecialItem> items = UserDataManager.GetInstance().GetBoughtDisturbanceItems();
            for(int i = 0; i < items.Count; i++)
            {
                // Stops at the first bought item of that type, so only one is marked even if
                // several share the type.
                if(items[i].GetItemType() == type)
                {
                    mgrMas.mgrCom.UsedDisturbanceItem(i, true);             
                    break;
                }
            }
        }
    }

    void ChangeAIAck(object obj)
    {
        NBPChangeAI recvObject  = obj as NBPChangeAI;

        // Ignored once the enemy is no longer a person, which prevents a second switch when
        // ChangeAI has already run.
        if(recvObject != null && EnemyDataManager.GetInstance().IsPerson)
        {
            EnemyDataManager.GetInstance().ChangeAI();
            mgrMas.ChangeAIPCEnemy();

            // When the user is defending, the new PC enemy makes its pick at once, and the scored
            // result is stored so that the round can go on.
            if(mgrMas.IsUserDefence())
            {
                EnemyDataManager.GetInstance().ResultData(mgrMas.GetResult(mgrMas.GetPcEnemy().SelectNum()));
                EnemyDataManager.GetInstance().PhaseResult      = true;
            }
        }
    }

    /// <summary>
    /// Runs the deferred handlers in a fixed order, each at most once per frame. If PLAYBALL and
    /// NUMBER_SELECT both arrive before the same frame, PLAYBALL is handled first.
    /// </summary>
    void UpdateUdpCallback()
    {
        if(bMyNumberSetAck)
        {
            MyNumberSetAck(null);
            bMyNumberSetAck = false;
        }

        if (bGamePlayballAck)
        {
            // Each flag is cleared even when its payload is null, so one bad receive is dropped
            // rather than retried every frame.
            if(recvObject_GamePlayballAck != null)
            {
                GamePlayballAck(recvObject_GamePlayballAck);
                recvObject_GamePlayballAck = null;
            }
            
            bGamePlayballAck = false;
        }

        if (bPlayNumberSelectAck)
        {
            if(recvObject_PlayNumberSelect != null)
            {
                PlayNumberSelect(recvObject_PlayNumberSelect);
                recvObject_PlayNumberSelect = null;
            }
            
            bPlayNumberSelectAck = false;
        }

        if (bGameOverAck)
        {
            if(recvObject_GameOverAck != null)
            {
                GameOverAck(recvObject_GameOverAck);
                recvObject_GameOverAck = null;
            }

            bGameOverAck = false;
        }

        if(bPlayItemUseAck)
        {
            if(recvObject_PlayItemUseAck != null)
            {
                PlayItemUseAck(recvObject_PlayItemUseAck);
                recvObject_PlayItemUseAck = null;
            }
            
            bPlayItemUseAck = false;
        }
                                
        if(bPlayItemUseEnemyAck)
        {
            if(recvObject_PlayItemUseEnemyAck != null)
            {
                PlayItemUseEnemyAck(recvObject_PlayItemUseEnemyAck);
                recvObject_PlayItemUseEnemyAck = null;
            }
            
            bPlayItemUseEnemyAck = false;
        }

        if(bPlayTimeCheckAck)
        {
            if(recvObject_PlayTimeCheckAck != null)
            {
                PlayTimeCheckAck(recvObject_PlayTimeCheckAck);
                recvObject_PlayTimeCheckAck = null;
            }
            
            bPlayTimeCheckAck = false;
        }
        
        if(bExtraTimeAck)
        {
            if(recvObject_ExtraTimeAck != null)
            {
                ExtraTimeAck(recvObject_ExtraTimeAck);
                recvObject_ExtraTimeAck = null;
            }
            
            bExtraTimeAck = false;
        }

        if(bPlayOutResultAck)
        {
            // The payload is left in place on purpose; CallbackPlayOutResult reads it and then
            // sets it to null.
            if(recvObject_PlayOutResultAck != null)
            {
                PlayOutResultAck(recvObject_PlayOutResultAck);
            }
            
            bPlayOutResultAck = false;
        }
                                
        if(bPlaySelfAIAck)
        {
            PlaySelfAIAck(null);
			bPlaySelfAIAck = false;
		}

        if(bWaitRoomPlayerOutAck)
        {
            WaitRoomPlayerOutAck(null);
            bWaitRoomPlayerOutAck = false;
        }
                                
        if(bActivityItemOverAck)
        {
            // These last two clear the flag before their handler runs instead of after it; either
            // way the payload is handled once.
            bActivityItemOverAck = false;
            if(recvObject_ActivityItemOverAck != null)
            {
                ActivityItemOverAck(recvObject_ActivityItemOverAck);
                recvObject_ActivityItemOverAck = null;
            }
        }

        if(bChangeAIAck)
        {
            bChangeAIAck = false;
            if(recvObject_ChangeAIAck != null)
            {
                ChangeAIAck(recvObject_ChangeAIAck);
                recvObject_ChangeAIAck = null;
            }
        }

        // mUdpAccept takes the current false binding state, so the popup appears once per loss.
        // CallbackNetworkError sets it back to true.
        if(!UdpNetworkManager.GetInstance().IsBinding && mUdpAccept)
        {
            mUdpAccept = UdpNetworkManager.GetInstance().IsBinding;
            ShowDisconnecedPopup();
        }
    }

    /// <summary>
    /// Shows a confirm popup for a lost connection. The popup is wired to CallbackNetworkError and
    /// given 3 for AutoConfirm.
    /// </summary>
    public void ShowDisconnecedPopup()
    {
        PopupErrorMessage popupMessage = UIUtil.MakePopup<PopupErrorMessage>(mPanel.transform.parent).GetComponent<PopupErrorMessage>();

        string res = TextLoadManager.GetInstance().LocaleText("~networkerrorlose");
        if (string.IsNullOrEmpty(res))
            res = "error network";

        popupMessage.Type(PopupErrorMessage.PopupType.CONFIRM);
        popupMessage.SetObject(res);
        popupMessage.ComfirmFunctionName = "CallbackNetworkError";
        popupMessage.AutoConfirm(3);
    }

    public void CallbackRemovePopup()
    {
        UIUtil.RemovePopup();
    }

    /// <summary>
    /// Confirm target of the draw popup in PlayOutResultAck.
    /// </summary>
    public void CallbackPlayOut()
    {
        UIUtil.RemovePopup();
        mgrMas.NotifyGiveUp(GameOverType.WIN);
    }

	void CallbackErrorYes()
	{
		CallbackRemovePopup();
		mgrMas.CallbackConfirmResultAndGotoMainScene();
	}

    /// <summary>
    /// Leaves for the main scene and re-arms the disconnect popup for the next loss.
    /// </summary>
    void CallbackNetworkError()
    {
        CallbackRemovePopup();
        mgrMas.CallbackConfirmResultAndGotoMainScene();
        mUdpAccept = true;
    }
    

	/// <summary>
	/// Retry target for the error popup that CallbackPlayerResult builds; it sends a new request
	/// routed to CallbackPlayOutResult.
	/// </summary>
	void CallbackGameOverAck()
	{
		CallbackRemovePopup();
		JSONClass requestClass	= new JSONClass();
		requestClass["SRID"]	= UserDataManager.GetInstance().ClientID;
		requestClass["RoomKey"]	= EnemyDataManager.GetInstance().RoomKey;
		WebNetworkUtil.requestWithString("playresult", requestClass.ToString(), this, CallbackPlayOutResult, mPanelLoading);
	}
	
	/// <summary>
	/// Yes target of the error popup that CallbackPlayOutResult shows; it retries with
	/// CallbackPlayerResult as the reply handler.
	/// </summary>
	void CallbackPlayerOutAck()
	{
		CallbackRemovePopup();
		JSONClass requestClass	= new JSONClass();
		requestClass["SRID"]	= UserDataManager.GetInstance().ClientID;
		requestClass["RoomKey"]	= EnemyDataManager.GetInstance().RoomKey;
		WebNetworkUtil.requestWithString("playresult", requestClass.ToString(), this, CallbackPlayerResult, mPanelLoading);
	}

	/// <summary>
	/// Handles the "playresult" reply after a normal game over. Status 0 means success; the coin
	/// and RP fields are then copied to GameManagerMaster before NotifyGameOver.
	/// </summary>
	void CallbackPlayerResult(int statusCode, string jsonString)
	{
		if(statusCode != 0)
		{
            UIUtil.RemovePopup();

            // Any non-zero status replaces the open popup with an error popup; its buttons are
            // wired by name to the retry and network-error callbacks.
            UIUtil.ErrorPopupBuilder(
                mPanel.transform.parent, 
                "CallbackGameOverAck", 
                "CallbackNetworkError", 
                "CallbackPlayerResult", 
                statusCode, 
                jsonString
            );

            return;
		}

        // Values come from the "data" object; a missing field becomes 0 through AsInt.
        JSONNode jsonNode		    = SimpleJSON.JSONNode.Parse(jsonString);
	 	JSONNode dataNode		    = jsonNode["data"];

	 	mgrMas.ResultCoin		    = dataNode["getCoin"].AsInt;
		mgrMas.ResultRP			= dataNode["getRP"].AsInt;
		mgrMas.ResultCoinBuf    	= dataNode["getCoinBuf"].AsInt;
		mgrMas.ResultRPBuf      	= dataNode["getRPBuf"].AsInt;
        mgrMas.NotifyGameOver();
	}

	/// <summary>
	/// Handles the "playresult" reply after a player-out end. On success it stores the rewards and
	/// reports the give-up outcome rebuilt from the saved packet. On failure it retries quietly
	/// before it shows an error popup.
	/// </summary>
	void CallbackPlayOutResult(int statusCode, string jsonString)
	{
        if(statusCode != 0)
        {
            webCount++;            

            // The count rises on every failure: failures 1 to 5 resend silently, and the sixth
            // shows the popup and resets the count to 0.
            if (webCount > 5)
            {
                webCount = 0;
                PopupErrorMessage popupMessage = UIUtil.MakePopup<PopupErrorMessage>(mPanel.transform).GetComponent<PopupErrorMessage>();
                UIUtil.ErrorPopupProcess(popupMessage, "CallbackPlayOutResult", statusCode, jsonString);
                popupMessage.YesFunctionName = "CallbackPlayerOutAck";
				popupMessage.NoFunctionName = "CallbackNetworkError";
            }
	  		else
	  		{
	  			JSONClass requestClass	= new JSONClass();
				requestClass["SRID"]	= UserDataManager.GetInstance().ClientID;
				requestClass["RoomKey"]	= EnemyDataManager.GetInstance().RoomKey;
				WebNetworkUtil.requestWithString("playresult", requestClass.ToString(), this, CallbackPlayOutResult, mPanelLoading);
	  		}
            
            return;
        }
		
		JSONNode jsonNode		    = SimpleJSON.JSONNode.Parse(jsonString);
	 	JSONNode dataNode		    = jsonNode["data"];

	 	mgrMas.ResultCoin		    = dataNode["getCoin"].AsInt;
		mgrMas.ResultRP			    = dataNode["getRP"].AsInt;
		mgrMas.ResultCoinBuf    	= dataNode["getCoinBuf"].AsInt;
		mgrMas.ResultRPBuf      	= dataNode["getRPBuf"].AsInt;

		// The outcome is rebuilt from the saved packet with the same opposite-slot rule as
		// PlayOutResultAck; without the packet it stays DRAW.
		RUDP.NBPRecvPlayOutResult recvObject = recvObject_PlayOutResultAck as RUDP.NBPRecvPlayOutResult;

        GameOverType overType = GameOverType.DRAW;
		if(recvObject != null)
		{
            int result = 0;
			if(EnemyDataManager.GetInstance().UUID.Equals(recvObject.m_player_id_0))
			{
                result = recvObject.m_result_1;
			}
			else
			{
                result = recvObject.m_result_0;
            }

            switch(result)
            {
                case 0: 
                    overType = GameOverType.DRAW; 
                    break;
                case 1: 
                    overType = GameOverType.WIN;
                    break;
                case 2: 
                    overType = GameOverType.LOSE; 
                    break;
            }
			}

			mgrMas.mgrCom.CallbackFinishCountTime();
			Init();
			mgrMas.mgrNoti.Init();
			mgrMas.mgrAni.Init();
			mgrMas.NotifyGiveUp(overType);
	  		
	  		// Cleared only here, after the last reader of the player-out packet has used it.
	  		recvObject_PlayOutResultAck = null;
    }

    /// <summary>
    /// Raises key num to mBtnYPos + 15, 50 with the default 35, when it is selected, and returns it
    /// to mBtnYPos otherwise. Only y changes.
    /// </summary>
    public void SetSelectedBtnPos(bool bSelected, int num)
    {
        float yPos = 0;
        if (bSelected)
        {
            yPos = mBtnYPos + 15;
        }
        else
        {
            yPos = mBtnYPos;
        }

        Vector3 temp = objsInput[num].transform.localPosition;
        objsInput[num].transform.localPosition = new Vector3(temp.x, yPos, temp.z);
    }

    /// <summary>
    /// Returns every key to the resting y, undoing any raise from SetSelectedBtnPos.
    /// </summary>
    void InitBtnPosition()
    {
        for (int i = 0; i < INPUT_NUM_COUNT; i++)
        {
            Vector3 temp = objsInput[i].transform.localPosition;
            objsInput[i].transform.localPosition = new Vector3(temp.x, mBtnYPos, temp.z);
        }
    }

    #endregion
}
