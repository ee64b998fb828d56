/*
 * Keeps one player's account state in memory (currencies, balls, match records, owned characters,
 * special items and settings) behind a lazily created shared instance. The Set...Json methods
 * parse server JSON strings, overwrite fields, rebuild the owned-character and item lists and, in
 * the full and update loads, re-equip the character the response names. The character list must be
 * rebuilt before that equip call, because equipping searches the list for the selected position.
 * The equipped character is held twice: as a CharacterType and as a position in the owned list,
 * with attack and defence times copied from character data at equip time. Many setters call Save
 * after changing a value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

[Serializable]
public class UserDataManager
{
    /// <summary>
    /// object的全局管理
    /// </summary>
    private static UserDataManager instance = null;

    /// 用户名
    private string characterName = null;

    /// 球数
    private int ballAmount = 0;
    /// 最后更新的时间
    private long lastTimeStamp;
    /// 현금
    private int cashAmount = 10000;
    /// 金币
    private int coinAmount = 10000;

    /// 用户记录
    private UserRecordData recordWeek = null;
    private UserRecordData recordBest = null;
    private UserRecordData recordTotal = null;

    /// <summary>
    /// Position of the equipped character in boughtCharList, or -1 when none is found or the
    /// equipped type is NONE.
    /// </summary>
    private int mSelectedCharIndex = -1;
    /// 所有角色列表
    private List<CharacterObject> boughtCharList = null;

    /// 排名 1
    private int rankFirstCnt = 0;
    /// 排名 2
    private int rankSecondCnt = 0;
    /// 排名 3
    private int rankThirdCnt = 0;

    /// 现在的角色
    private CharacterType currentChar = CharacterType.NONE;
    /// 角色剩余时间
    private int remainingTime = 0;

    /// 购买的特殊道具的列表
    private List<SpecialItem> itemList = null;

    /// sound on off
    private bool isSoundTurnOn = true;

    /// <summary>
    /// Also seeds mUUID when SetUserDataJson reads the SRID field.
    /// </summary>
    private string mClientId;
    /// 连胜
    private int winStreak = 0;
    /// <summary>
    /// Stored uncapped; the BestWinStreak getter caps what callers see at 99.
    /// </summary>
    private int bestWinStreak = 0;
    /// 用户UUID
    private XLUUID mUUID;
    /// 最后的关卡数
    private int mMissionId = 0;

    /// 接受礼物开关
    private bool mGiftReceiveOn = true;
    private int rank = 0;
    private string thumnailUrl = string.Empty;
    /// <summary>
    /// Copied from the equipped character's CharacterData by EquipThisChar, and reset to 0 when the
    /// equipped type is NONE.
    /// </summary>
    private int mAttackTime = 0;
    private int mDefenceTime = 0;
    private int mAdCount = 0;
    private int mEmblem = 0;
    private int mEmblemRemainingTime = 0;
    public int GotchaFreeCount { get; set; }
    /// <summary>
    /// Absolute deadline, recomputed from the current clock each time EmblemRemainingTime is set.
    /// </summary>
    private DateTime mEmblemEndTime;
    private int mLeagueRank = 0;
    /// <summary>
    /// Stores the value as given but reads it back one higher, so a server "league" value of 0 is
    /// reported as 1 and 4 as 5.
    /// </summary>
    public int LeagueRank
    {
        get { return mLeagueRank + 1; }
        set { mLeagueRank = value; }
    }
    private string _dummyName = string.Empty;
    /// <summary>
    /// 构造函数
    /// </summary>
    protected UserDataManager()
    {

        characterName = "User";
        ballAmount = 0;
        lastTimeStamp = Util.GetCurrentTimeStamp();
        cashAmount = 10000;
        coinAmount = 10000;
        recordWeek = new UserRecordData();
        recordBest = new UserRecordData();
        recordTotal = new UserRecordData();
        rankFirstCnt = 0;
        rankSecondCnt = 0;
        rankThirdCnt = 0;
        boughtCharList = new List<CharacterObject>();
        itemList = new List<SpecialItem>();
        isSoundTurnOn = true;
        currentChar = CharacterType.NONE;
        mGiftReceiveOn = true;
        thumnailUrl = string.Empty;
        mAttackTime = 0;
        mDefenceTime = 0;
        mAdCount = 0;
        mEmblem = 0;
        mEmblemRemainingTime = 0;
        MessageBlocked = false;
        GiftMessage = true;
        mSelectedCharIndex = -1;
    }
    /// <summary>
    /// 全局静态访问
    /// </summary>
    /// <returns></returns>
    public static UserDataManager GetInstance()
    {
        // Lazy creation: the constructor runs once, then Load runs on the fresh instance before it
        // is handed out.
        if (instance == null)
        {
            instance = new UserDataManager();
            Load();
        }
        return instance;
    }

    public static void Save()
    {
    }

    public static void Load()
    {
    }

    /// <summary>
    /// clientID的Get/Set
    /// </summary>
    public string ClientID
    {
        get { return mClientId; }
        set { mClientId = value; }
    }

    /// <summary>
    /// 姓名的Get/Set
    /// </summary>
    /// <param name="name"></param>
    public void SetCharName(string name)
    {
        // Unlike the currency setters, the name setters do not call Save.
        characterName = name;
    }
    public string GetCharName()
    {
        return characterName;
    }
    public void SetDummyName(string name)
    {
        _dummyName = name;
    }

    public string GetDummyName()
    {
        return _dummyName;
    }

    /// <summary>
    /// 球数的Get/Set
    /// </summary>
    /// <param name="cnt"></param>
    public void SetBallAmount(int cnt)
    {
        ballAmount = cnt;
        // No range check; IsBallFull and IsBallUIFull compare this count against Util limits.
        Save();
    }
    public int GetBallAmount()
    {
        return ballAmount;
    }

    /// <summary>
    /// 更新时间
    /// </summary>
    /// <param name="ts"></param>
    public void SetLastTimeStamp(long ts)
    {
        lastTimeStamp = ts;
        Save();
    }
    public long GetLastTimeStamp()
    {
        return lastTimeStamp;
    }


    /// <summary>
    /// 设置现金，保存
    /// </summary>
    /// <param name="amount"></param>
    public void SetCashAmount(int amount)
    {
        // Unlike SetCoinAmount, negative values are stored as given.
        cashAmount = amount;
        Save();
    }

    /// <summary>
    /// 声音的onoff
    /// </summary>
    /// <param name="isOn"></param>
    public void SetSoundTurnOnOrOff(bool isOn)
    {
        isSoundTurnOn = isOn;
    }

    public bool GetIsSoundTurnOn()
    {
        return isSoundTurnOn;
    }
    public int GetCashAmount()
    {
        return cashAmount;
    }

    /// <summary>
    /// 设置金币, 保存
    /// </summary>
    /// <param name="amount"></param>
    public void SetCoinAmount(int amount)
    {
        // Negative amounts are clamped, so subtracting more coins than the player holds leaves 0
        // rather than a negative balance.
        if (amount < 0) amount = 0;
        coinAmount = amount;
        Save();
    }

    public int GetCoinAmount()
    {
        return coinAmount;
    }

    /// <summary>
    /// 是否在满足状态的Ball
    /// </summary>
    /// <returns></returns>
    public bool IsBallUIFull()
    {
        // Uses the fixed Util.UI_BALL_MAX threshold for the UI, separate from the Util.BALL_COUNT
        // limit used by IsBallFull.
        return (ballAmount >= Util.UI_BALL_MAX);
    }

    /// <summary>
    /// 是否满足最大数字
    /// </summary>
    /// <returns></returns>
    public bool IsBallFull()
    {
        // True once the count reaches Util.BALL_COUNT; equality already counts as full.
        return ballAmount >= Util.BALL_COUNT;
    }

    /// <summary>
    /// 当前获得记录，设置
    /// </summary>
    /// <returns></returns>
    public UserRecordData GetRecordWeek()
    {
        // Returns the live object, so a caller's changes to it show up in GetRankPoint and
        // TotalGameCount.
        return recordWeek;
    }

    public void SetRecordWeek(UserRecordData re)
    {
        recordWeek = re;
        Save();
    }


    public UserRecordData GetRecordTotal()
    {
        return recordTotal;
    }

    public void SetRecordTotal(UserRecordData re)
    {
        recordTotal = re;
        Save();
    }

    public void SetRankPoint(int rp)
    {
        // Rank points live in the weekly record; negatives are stored as 0, so -15 becomes 0 and
        // 120 stays 120.
        recordWeek.LastRP = rp;
        if (recordWeek.LastRP < 0) recordWeek.LastRP = 0;
        Save();
    }

    public int GetRankPoint()
    {
        return recordWeek.LastRP;
    }

    /// <summary>
    /// 最佳记录，设置
    /// </summary>
    /// <returns></returns>
    public void SetBestRecord(UserRecordData re)
    {
        recordBest = re;
        Save();
    }

    public UserRecordData GetBestRecord()
    {
        return recordBest;
    }

    public void SetFirstRankCnt(int cnt)
    {
        rankFirstCnt = cnt;
    }

    public int GetFirstRankCnt()
    {
        return rankFirstCnt;
    }

    public void SetSecondRankCnt(int cnt)
    {
        rankSecondCnt = cnt;
    }

    public int GetSecondRankCnt()
    {
        return rankSecondCnt;
    }

    public void SetThirdRankCnt(int cnt)
    {
        rankThirdCnt = cnt;
    }

    public int GetThirdRankCnt()
    {
        return rankThirdCnt;
    }


    /// <summary>
    /// char是否买了
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool IsBoughtThisChar(CharacterType type, bool purchased)
    {
        // Scans in list order. With purchased true, the scan returns false at the first entry
        // whose Index is above 500, so only matches found before such an entry count. With
        // purchased false, any entry of the type counts.
        foreach (CharacterObject c in boughtCharList)
        {
            if (purchased && c.Index > 500) return false;
            if (c.CharType == type)
            {
                return true;
            }
        }
        return false;
    }

    public CharacterObject GetBougthThisChar(CharacterType type)
    {
        // Returns the first entry of that type. When none is found it returns a new default
        // CharacterObject rather than null, so callers check its contents rather than testing for
        // null.
        foreach (CharacterObject c in boughtCharList)
        {
            if (c.CharType == type)
            {
                return c;
            }
        }
        return new CharacterObject();
    }

    /// <summary>
    /// 获取买的角色
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public CharacterObject GetBoughtChar(int index)
    {
        // Only the upper bound is checked, so index must not be negative; an index past the end
        // yields null.
        if (boughtCharList.Count <= index)
        {
            return null;
        }

        return boughtCharList[index];
    }

    /// <summary>
    /// 除去已购买的角色
    /// </summary>
    public void RemoveBoughtChar(int index)
    {
        // Out-of-range indices are ignored. mSelectedCharIndex is not adjusted here, so after
        // removing an entry at or before it, the stored position names whichever entry now sits
        // there, or nothing.
        if (index < 0 || index >= boughtCharList.Count) return;
        boughtCharList.RemoveAt(index);
    }

    public List<CharacterObject> GetBoughtCharList()
    {
        return boughtCharList;
    }


    /// <summary>
    /// 增加角色
    /// </summary>
    /// <param name="type"></param>
    public void AddThisChar(CharacterType type)
    {
        CharacterObject newChar = new CharacterObject();
        // Index encodes the type as 401 plus its value: type 2 gives 403, and the JSON loaders
        // decode 403 % 100 = 3, minus 1, back to type 2.
        newChar.Index = (int)type + 401;
        newChar.CharType = type;
        newChar.Count = 0;

        boughtCharList.Add(newChar);
        Save();
    }

    /// <summary>
    /// 数量角色增加
    /// </summary>
    /// <param name="ch"></param>
    public void AddThisCountChar(CharacterObject ch)
    {
        // Appends without checking for an existing entry of the same type, so duplicates are
        // possible.
        boughtCharList.Add(ch);
        Save();
    }

    /// <summary>
    /// 装备角色
    /// </summary>
    /// <param name="type"></param>
    public void EquipThisChar(CharacterType type)
    {
        // currentChar is set even when the type is not in boughtCharList. In that case
        // mSelectedCharIndex is -1, as for NONE.
        currentChar = type;
        // The position is cleared first, so an unowned type leaves it at -1. The loop below then
        // records the first matching position.
        mSelectedCharIndex = -1;
        if (currentChar == CharacterType.NONE)
        {
            mAttackTime = 0;
            mDefenceTime = 0;

        }
        else
        {
            // The stats come from the static character table for the type, not from the owned
            // CharacterObject.
            CharacterData data = CharacterLoadManager.GetInstance().GetCharacterData(currentChar);
            mAttackTime = data.AttackTime;
            mDefenceTime = data.DefenceTime;
        }
        for (int i = 0, cnt = boughtCharList.Count; i < cnt; i++)
        {
            if (boughtCharList[i].CharType == type)
            {
                mSelectedCharIndex = i;
                break;
            }
        }
        Save();
    }

    /// <summary>
    /// 装备角色2
    /// </summary>
    /// <param name="selectedIndex"></param>
    public void EquipThisChar(int selectedIndex)
    {
        // Only the upper bound is checked, so selectedIndex must be non-negative. Unlike the type
        // overload, this one sets the position directly and does not call Save.
        if (boughtCharList.Count <= selectedIndex) return;
        CharacterObject charObj = boughtCharList[selectedIndex];
        currentChar = charObj.CharType;
        mSelectedCharIndex = selectedIndex;
        if (currentChar == CharacterType.NONE)
        {
            mAttackTime = 0;
            mDefenceTime = 0;

        }
        else
        {
            CharacterData data = CharacterLoadManager.GetInstance().GetCharacterData(currentChar);
            mAttackTime = data.AttackTime;
            mDefenceTime = data.DefenceTime;
        }
    }

    public int GetEquipCharIndex()
    {
        return mSelectedCharIndex;
    }
    public CharacterObject GetEquipCharObject()
    {
        // -1 means nothing is equipped. A stale position past the list end also yields null
        // through GetBoughtChar.
        if (mSelectedCharIndex == -1) return null;
        return GetBoughtChar(mSelectedCharIndex);
    }

    public void EquipCharRemainingTime(int remainingTime)
    {
        // Only stored; nothing shown here reads the field back.
        this.remainingTime = remainingTime;
    }

    public CharacterType GetCurrentEquippedChar()
    {
        return currentChar;
    }

    public bool IsEquippedChar(CharacterType type)
    {
        return currentChar == type;
    }


    public List<SpecialItem> GetBoughtItems()
    {
        return itemList;
    }

    /// <summary>
    /// 得到所需道具
    /// </summary>
    /// <returns></returns>
    public List<SpecialItem> GetBoughtBatItems()
    {
        // Builds a new list on each call, but the SpecialItem objects in it are the same instances
        // as in itemList, so using one through this list changes the stored item.
        List<SpecialItem> batList = new List<SpecialItem>();
        foreach (SpecialItem item in itemList)
        {
            if (SpecialItemEnumManger.IsBatItem(item.GetItemType()))
            {
                batList.Add(item);
            }
        }
        return batList;
    }

    /// <summary>
    /// 得到购买的球器具
    /// </summary>
    /// <returns></returns>
    public List<SpecialItem> GetBoughtBallItems()
    {
        // Same filtering scheme as GetBoughtBatItems, using the ball-item category test.
        List<SpecialItem> ballList = new List<SpecialItem>();
        foreach (SpecialItem item in itemList)
        {
            if (SpecialItemEnumManger.IsBallItem(item.GetItemType()))
            {
                ballList.Add(item);
            }
        }
        return ballList;
    }

    /// <summary>
    /// 得到购买的干扰道具
    /// </summary>
    /// <returns></returns>
    public List<SpecialItem> GetBoughtDisturbanceItems()
    {
        // Same filtering scheme, using the disturbance-item category test.
        List<SpecialItem> disturbanceItems = new List<SpecialItem>();
        foreach (SpecialItem item in itemList)
        {
            if (SpecialItemEnumManger.IsDisturbanceItem(item.GetItemType()))
            {
                disturbanceItems.Add(item);
            }
        }
        return disturbanceItems;
    }

    /// <summary>
    /// 使用特殊道具
    /// </summary>
    /// <param name="type"></param>
    public void UserSpecialItem(SpecialItemType type)
    {
        // idx counts entries skipped before the match. If no item has the type, the loop finishes
        // with idx equal to Count, and the bounds check below then skips removal.
        int idx = 0;
        foreach (SpecialItem item in itemList)
        {
            if (item.GetItemType() == type)
            {

                int useCount = 1;
                item.UseItem(useCount);
                break;
            }
            idx++;
        }
        // An item whose amount reaches exactly 0 after one use is dropped from the list; other
        // amounts are left in place.
        if (idx < itemList.Count && itemList[idx].GetItemAmount() == 0)
        {
            itemList.RemoveAt(idx);
        }
        Save();
    }

    public void UserSpecialItem(SpecialItem item)
    {
        int useCount = 1;
        // Uses one unit of the given instance and removes that same reference when it reaches 0.
        // The item is expected to belong to itemList.
        item.UseItem(useCount);
        if (item.GetItemAmount() == 0)
        {
            itemList.Remove(item);
        }
        Save();
    }

    public void BuySpecialItem(ShopItemSpecialData data)
    {
        SpecialItemType type = data.GetSubItemType();
        int amount = data.GetAmount();
        /// check the size in the specialItem List
        bool contains = false;
        foreach (SpecialItem item in itemList)
        {
            if (item != null && item.GetItemType() == type)
            {
                contains = true;
            }
        }
        if (contains)
        {
            // Adds the bought amount to every entry of that type, so duplicates of one type would
            // each receive it.
            foreach (SpecialItem item in itemList)
            {
                if (item != null && item.GetItemType() == type)
                {
                    item.AddItemCount(amount);
                }
            }
        }
        else
        {
            SpecialItem newItem = new SpecialItem(type);
            newItem.AddItemCount(amount);
            // A new entry takes its duration from the item table for the type before it joins the
            // list.
            newItem.SetItemTime(SpecialItemLoadManager.GetInstance().GetItemData(type).GetTime());
            itemList.Add(newItem);
        }
        Save();
    }
    /// <summary>
    /// 购买项目列表
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="amount"></param>
    private void UpdateBuyListItem(SpecialItemType itemType, int amount)
    {
        foreach (SpecialItem item in itemList)
        {
            if (item != null && item.GetItemType() == itemType)
            {
                // Overwrites the amount with the server total instead of adding to it. This path
                // returns before Save; SetPurchaseJsonString calls Save after it returns.
                item.Amount = amount;
                return;
            }
        }
        // Reached only when no entry of the type exists.
        SpecialItem newItem = new SpecialItem(itemType);
        newItem.Amount = amount;
        newItem.SetItemTime(SpecialItemLoadManager.GetInstance().GetItemData(itemType).GetTime());
        itemList.Add(newItem);
        Save();
    }

    /// <summary>
    /// 注册JSON和保存
    /// </summary>
    /// <param name="jsonString"></param>
    public bool SetUserDataJson(string jsonString)
    {
        try
        {
            // All fields are read from the "data" object of the response.
            JSONNode jsonObj = JSON.Parse(jsonString);
            JSONNode rawdata = jsonObj["data"];

            GotchaFreeCount = rawdata["gachaAmount"].AsInt;
            mClientId = (string)rawdata["SRID"];
            // The UUID is rebuilt from SRID, and IsUUID compares against it.
            mUUID = new XLUUID(mClientId);

            // The server sends the delay until the next ball as an offset, turned here into an
            // absolute timestamp: with a current stamp of 1000 and nextBallDate 300, lastTimeStamp
            // becomes 1300.
            lastTimeStamp = Util.GetCurrentTimeStamp() + rawdata["nextBallDate"].AsInt;
            
            characterName = (string)rawdata["name"];
            ballAmount = rawdata["ballAmount"].AsInt;
            cashAmount = rawdata["cashAmount"].AsInt;
            coinAmount = rawdata["coinAmount"].AsInt;

            ISingleton<GameSetting>.Instance.drb = (string)rawdata["onesk"];
            /// 本周的历史
            recordWeek.SetWinCnt(rawdata["recordWeek"]["WinCnt"].AsInt);
            // Records are filled in place through setters rather than replaced, so references
            // obtained earlier through GetRecordWeek and the other getters stay current.
            recordWeek.SetLoseCnt(rawdata["recordWeek"]["LoseCnt"].AsInt);
            recordWeek.SetDrawCnt(rawdata["recordWeek"]["DrawCnt"].AsInt);
            recordWeek.LastRP = rawdata["recordWeek"]["lastRP"].AsInt;

            /// 最高记录
            recordBest.SetWinCnt(rawdata["recordBest"]["WinCnt"].AsInt);
            recordBest.SetLoseCnt(rawdata["recordBest"]["LoseCnt"].AsInt);
            recordBest.SetDrawCnt(rawdata["recordBest"]["DrawCnt"].AsInt);
            recordBest.LastRP = rawdata["recordBest"]["lastRP"].AsInt;

            /// 全部记录
            recordTotal.SetWinCnt(rawdata["recordTotal"]["WinCnt"].AsInt);
            recordTotal.SetLoseCnt(rawdata["recordTotal"]["LoseCnt"].AsInt);
            recordTotal.SetDrawCnt(rawdata["recordTotal"]["DrawCnt"].AsInt);
            recordTotal.LastRP = rawdata["recordTotal"]["lastRP"].AsInt;

            /// 连胜
            winStreak = rawdata["winning_streak"].AsInt;
            bestWinStreak = rawdata["winning_best"].AsInt;

            this.GiftMessage = rawdata[ "GiftMessage" ].AsBool;

            this.InviteCount = rawdata["inviteCount"].AsInt;

            this.RewardReview = rawdata["rewardreview"].AsBool;

            this.MailCount = rawdata["mailcount"].AsInt;

            // Goes through the property, so the raw league value is stored and reads back one
            // higher.
            this.LeagueRank = rawdata["league"].AsInt;
            this.AdCount = rawdata["adcount"].AsInt;
            this.Emblem = rawdata["emblem"].AsInt;
            // The property setter also derives mEmblemEndTime from the current clock.
            this.EmblemRemainingTime = rawdata["emblemSeconds"].AsInt;

            /// char的购买列表的赋值
            boughtCharList.Clear();

            // Each entry's index encodes its type in the last two digits: 0 means NONE, otherwise
            // the value minus 1. For example 405 gives 5, so type 4, and 400 gives NONE.
            JSONArray arr = rawdata["ManagerList"]["list"].AsArray;
            for (int i = 0; i < arr.Count; i++)
            {
                CharacterObject charObj = new CharacterObject();
                charObj.Index = arr[i]["index"].AsInt;
                charObj.Count = arr[i]["count"].AsInt;
                charObj.RemainingTime = arr[i]["time"].AsInt;
                // Remaining seconds become an absolute end time, counted from the moment of
                // parsing.
                charObj.EndTime = DateTime.Now.AddSeconds(charObj.RemainingTime);

                int tmpIndex = charObj.Index % 100;
                if (tmpIndex == 0)
                {
                    charObj.CharType = CharacterType.NONE;
                }
                else
                {
                    charObj.CharType = (CharacterType)(tmpIndex - 1);
                }

                boughtCharList.Add(charObj);
            }


            /// current CHARA
            int equip_index = rawdata["MyManager"].AsInt;

            if (equip_index == 0)
            {
                EquipThisChar(CharacterType.NONE);

            }
            else
            {
                EquipThisChar((CharacterType)(equip_index - 1));
            }


            /// ItemList의 획득
            itemList.Clear();
            // The item list is replaced wholesale. NWSpcialItem turns the numeric index and amount
            // into the SpecialItem added.
            arr = rawdata["ItemList"]["list"].AsArray;
            for (int i = 0; i < arr.Count; i++)
            {
                NWSpcialItem nItem = new NWSpcialItem();
                nItem.Type = arr[i]["index"].AsInt;
                nItem.Amount = arr[i]["amount"].AsInt;
                itemList.Add(nItem.Item);
            }

            /// save
            Save();
            return true;
        }
        catch (Exception)
        {
            throw new Exception();
        }
    }

    public void SetUpdateJsonString(string jsonString)
    {
        JSONNode jsonObj = JSON.Parse(jsonString);
        JSONNode rawdata = jsonObj["data"];

        // Refreshes only the changing values. Name, client id, UUID, the best and total records,
        // gift and emblem fields are left as they are, and Save is not called.
        GotchaFreeCount = rawdata["gachaAmount"].AsInt;
        lastTimeStamp = Util.GetCurrentTimeStamp() + rawdata["nextBallDate"].AsInt;
        ballAmount = rawdata["ballAmount"].AsInt;
        cashAmount = rawdata["cashAmount"].AsInt;
        coinAmount = rawdata["coinAmount"].AsInt;
        winStreak = rawdata["winning_streak"].AsInt;
        bestWinStreak = rawdata["winning_best"].AsInt;
        this.RewardReview = rawdata["rewardreview"].AsBool;
        this.MailCount = rawdata["mailcount"].AsInt;
        this.LeagueRank = rawdata["league"].AsInt;

        recordWeek.SetWinCnt(rawdata["recordWeek"]["WinCnt"].AsInt);
        recordWeek.SetLoseCnt(rawdata["recordWeek"]["LoseCnt"].AsInt);
        recordWeek.SetDrawCnt(rawdata["recordWeek"]["DrawCnt"].AsInt);
        recordWeek.LastRP = rawdata["recordWeek"]["lastRP"].AsInt;

        // The items are rebuilt first, then the characters, then the equip step, which needs the
        // rebuilt character list.
        itemList.Clear();
        JSONArray arr = rawdata["ItemList"]["list"].AsArray;
        for (int i = 0; i < arr.Count; i++)
        {
            NWSpcialItem nItem = new NWSpcialItem();
            nItem.Type = arr[i]["index"].AsInt;
            nItem.Amount = arr[i]["amount"].AsInt;
            itemList.Add(nItem.Item);
        }
        boughtCharList.Clear();

        arr = rawdata["ManagerList"]["list"].AsArray;
        for (int i = 0; i < arr.Count; i++)
        {
            CharacterObject charObj = new CharacterObject();
            charObj.Index = arr[i]["index"].AsInt;
            charObj.Count = arr[i]["count"].AsInt;
            charObj.RemainingTime = arr[i]["time"].AsInt;
            charObj.EndTime = DateTime.Now.AddSeconds(charObj.RemainingTime);

            int tmpIndex = charObj.Index % 100;
            if (tmpIndex == 0)
            {
                charObj.CharType = CharacterType.NONE;
            }
            else
            {
                charObj.CharType = (CharacterType)(tmpIndex - 1);
            }
            boughtCharList.Add(charObj);
        }

        int equip_index = rawdata["MyManager"].AsInt;

        if (equip_index == 0)
        {
            EquipThisChar(CharacterType.NONE);
        }
        else
        {
            EquipThisChar((CharacterType)(equip_index - 1));
        }
    }

    public void SetPurchaseJsonString(string jsonString)
    {
        /// JSON initialize
        JSONNode jsonObj = JSON.Parse(jsonString);
        JSONNode rawdata = jsonObj["data"];

        /// +++ json parsing start
        int buykind = rawdata["product_type"].AsInt;

        // Every purchase response carries the new coin, cash and ball totals, which replace the
        // local ones whatever the product type.
        coinAmount = rawdata["coin"].AsInt;
        cashAmount = rawdata["cash"].AsInt;
        ballAmount = rawdata["playball"].AsInt;
        /// 1 = playball, 2 == char, 3 == item, 4 == point
        switch (buykind)
        {
            case 2: //Manger
                int setIndex = rawdata["value"]["index"].AsInt;
                // Decodes the type from the last two digits minus 1: index 403 gives type 2.
                CharacterType characterType = (CharacterType)((setIndex % 100) - 1);

                // Three outcomes: an existing entry with the same index gets the count added and
                // its time replaced; a type not owned gets a new entry; a type found by the
                // purchased scan only has its time and end time refreshed.
                if (!IsBoughtThisChar(characterType, true))
                {
                    if (IsBoughtThisChar(characterType, false))
                    {
                        for (int i = 0; i < boughtCharList.Count; i++)
                        {
                            if (boughtCharList[i].Index == setIndex)
                            {
                                // Count accumulates across purchases, while the time is replaced
                                // by the server value.
                                boughtCharList[i].Count += rawdata["value"]["count"].AsInt;
                                boughtCharList[i].RemainingTime = rawdata["value"]["time"].AsInt;
                                boughtCharList[i].EndTime = DateTime.Now.AddSeconds(boughtCharList[i].RemainingTime);
                            }
                        }
                    }
                    else
                    {
                        CharacterObject newChar = new CharacterObject();
                        newChar.Index = setIndex;
                        newChar.CharType = characterType;
                        newChar.Count = rawdata["value"]["count"].AsInt;
                        newChar.RemainingTime = rawdata["value"]["time"].AsInt;
                        newChar.EndTime = DateTime.Now.AddSeconds(newChar.RemainingTime);
                        AddThisCountChar(newChar);
                    }
                }
                else
                {
                    for (int i = 0; i < boughtCharList.Count; i++)
                    {
                        if (boughtCharList[i].Index == setIndex && boughtCharList[i].CharType == characterType)
                        {
                            boughtCharList[i].RemainingTime = rawdata["value"]["time"].AsInt;
                            boughtCharList[i].EndTime = DateTime.Now.AddSeconds(boughtCharList[i].RemainingTime);

                        }
                    }
                }
                break;
            case 3: /// 아이템

                // Item indices keep the type in the last three digits: 3005 gives type 5.
                int special_index = rawdata["value"]["index"].AsInt % 1000;
                SpecialItemType sp_type = (SpecialItemType)special_index;
                UpdateBuyListItem(sp_type, rawdata["value"]["amount"].AsInt);
                break;
        }
        Save();
    }

    /// <summary>
    /// type picks which reward was claimed: 1 items, 2 characters, 3 coins, 4 cash, 5 balls; 0 and
    /// any other value change nothing. Save is not called here.
    /// </summary>
    public void SetSendMessageJsonString(string jsonString, int type)
    {
        /// JSON initialize
        JSONNode jsonObj = JSON.Parse(jsonString);
        JSONNode rawdata = jsonObj["data"];
        switch (type)
        {
            case 0:
                break;
            case 1:
                {
                    // The server marks no reward with the text "null" in GetItem; otherwise the
                    // item list is replaced by the returned one.
                    if ((string)rawdata["GetItem"] != "null")
                    {
                        itemList.Clear();
                        JSONArray arr = rawdata["ItemList"].AsArray;
                        for (int i = 0; i < arr.Count; i++)
                        {
                            NWSpcialItem nItem = new NWSpcialItem();
                            nItem.Type = arr[i]["itemid"].AsInt;
                            nItem.Amount = arr[i]["count"].AsInt;
                            itemList.Add(nItem.Item);
                        }
                    }
                   break;
                }
            case 2:
                {
                    if ((string)rawdata["GetManager"] != "null")
                    {
                        // The list is cleared first, so the purchased check below only sees
                        // entries already added from this same response.
                        boughtCharList.Clear();
                        JSONArray arr = rawdata["ManagerList"].AsArray;
                        for (int i = 0; i < arr.Count; i++)
                        {
                            CharacterObject charObj = new CharacterObject();
                            charObj.Index = arr[i]["index"].AsInt;
                            charObj.Count = arr[i]["count"].AsInt;
                            charObj.RemainingTime = arr[i]["time"].AsInt;
                            charObj.EndTime = DateTime.Now.AddSeconds(charObj.RemainingTime);
                            int tmpIndex = charObj.Index % 100;
                            if (IsBoughtThisChar((CharacterType)(tmpIndex - 1), true)) continue;
                            if (tmpIndex == 0)
                            {
                                charObj.CharType = CharacterType.NONE;
                            }
                            else
                            {
                                charObj.CharType = (CharacterType)(tmpIndex - 1);
                            }
                            boughtCharList.Add(charObj);
                        }
                    }
                    break;
                }
            case 3:
               {
                   // The new total is taken only when the claimed amount is positive.
                   if (rawdata["GetCoin"].AsInt > 0)
                   {
                        coinAmount = rawdata["Coin"].AsInt;
                   }
                   break;
               }
            case 4:
                {
                    if (rawdata["GetCash"].AsInt > 0)
                    {
                        cashAmount = rawdata["Cash"].AsInt;
                    }
                    break;
                }
            case 5:
                {
                    if (rawdata["GetPlayBall"].AsInt > 0)
                    {
                        ballAmount = rawdata["PlayBall"].AsInt;
                    }
                    break;
                }

        }
    }

    /// <summary>
    /// Applies all five reward kinds of SetSendMessageJsonString in one pass: items, characters,
    /// coins, cash and balls, each under its own guard. Save is not called.
    /// </summary>
    public void SetSendAllMessageJsonString(string jsonString)
    {
        /// JSON initialize
        JSONNode jsonObj = JSON.Parse(jsonString);
        JSONNode rawdata = jsonObj["data"];
        if ((string)rawdata["GetItem"] != "null")
        {
            itemList.Clear();
            JSONArray arr = rawdata["ItemList"].AsArray;
            for (int i = 0; i < arr.Count; i++)
            {
                NWSpcialItem nItem = new NWSpcialItem();
                nItem.Type = arr[i]["itemid"].AsInt;
                nItem.Amount = arr[i]["count"].AsInt;
                itemList.Add(nItem.Item);
            }
        }
        if ((string)rawdata["GetManager"] != "null")
        {
            boughtCharList.Clear();
            JSONArray arr = rawdata["ManagerList"].AsArray;
            for (int i = 0; i < arr.Count; i++)
            {
                CharacterObject charObj = new CharacterObject();
                charObj.Index = arr[i]["index"].AsInt;
                charObj.Count = arr[i]["count"].AsInt;
                charObj.RemainingTime = arr[i]["time"].AsInt;
                charObj.EndTime = DateTime.Now.AddSeconds(charObj.RemainingTime);
                int tmpIndex = charObj.Index % 100;
                // As in the single-message case, the check runs against the partly rebuilt list.
                if (IsBoughtThisChar((CharacterType)(tmpIndex - 1), true)) continue;
                if (tmpIndex == 0)
                {
                    charObj.CharType = CharacterType.NONE;
                }
                else
                {
                    charObj.CharType = (CharacterType)(tmpIndex - 1);
                }
                boughtCharList.Add(charObj);
            }
        }
        if (rawdata["GetCoin"].AsInt > 0)
        {
            coinAmount = rawdata["Coin"].AsInt;
        }
        if (rawdata["GetCash"].AsInt > 0)
        {
            cashAmount = rawdata["Cash"].AsInt;
        }
        if (rawdata["GetPlayBall"].AsInt > 0)
        {
            ballAmount = rawdata["PlayBall"].AsInt;
        }
    }

    public void SetRestoreRPJsonString(string jsonString)
    {
        /// JSON initialize
        JSONNode jsonObj = JSON.Parse(jsonString);
        JSONNode rawdata = jsonObj["data"];

        coinAmount = rawdata["coinAmount"].AsInt;
        // Goes through SetRankPoint, so a negative value is stored as 0 and Save runs.
        this.SetRankPoint(rawdata["rankPoint"].AsInt);
    }

    public int WinStreak
    {
        // Display cap: a stored streak of 1200 reads as 999; the setter keeps the full value.
        get { return (winStreak > 999) ? 999 : winStreak; }
        set { winStreak = value; }
    }
    public int BestWinStreak
    {
        get { return (bestWinStreak > 99) ? 99 : bestWinStreak; }
        set { bestWinStreak = value; }
    }

    public bool IsUUID( XLUUID uuid )
    {
        // mUUID is set by SetUserDataJson; the comparison uses the XLUUID's own Equals.
        return mUUID.Equals( uuid );
    }

    public int Mission
    {
        get { return mMissionId; }
        set { mMissionId = value; }
    }

    public bool GiftReceiveOn
    {
        // Read-only here; the field is only set by the constructor.
        get { return mGiftReceiveOn; }
    }

    public string KakaoId { get; set; }
    public bool MessageBlocked { get; set; }
    public bool GiftMessage { get; set; }
    public bool RewardReview { get; set; }
    public int InviteCount { get; set; }

    public string ImageURL
    {
        get
        {
            return thumnailUrl;
        }
        set
        {
            thumnailUrl = value;
        }
    }
    public int AttackTime {
        get { return mAttackTime; }
    }
    public int DefenceTime
    {
        get { return mDefenceTime; }
    }
    public int MailCount { get; set; }
    public int AdCount
    {
        get
        {
            return mAdCount;
        }
        set
        {
            mAdCount = value;
        }
    }
    public int Emblem
    {
        get
        {
            return mEmblem;
        }
        set
        {
            mEmblem = value;
        }
    }
    public int EmblemRemainingTime
    {
        get
        {
            return mEmblemRemainingTime;
        }
        set
        {
            mEmblemRemainingTime = value;
            // A value of 3600 puts the end time one hour after the moment of setting;
            // GetEmblemEndTime returns it.
            mEmblemEndTime = DateTime.Now.AddSeconds(mEmblemRemainingTime);
        }
    }
    public DateTime GetEmblemEndTime()
    {
        return mEmblemEndTime;
    }

    public int TotalGameCount {
        get {
            // Returns the larger of the total and weekly game counts: a total of 10 and a week of
            // 12 give 12.
            int total = recordTotal.GetDrawCnt() + recordTotal.GetLoseCnt() + recordTotal.GetWinCnt();
            int week = recordWeek.GetDrawCnt() + recordWeek.GetLoseCnt() + recordWeek.GetWinCnt();
            return (total > week) ? total : week;
        }
    }
};
