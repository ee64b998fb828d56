/*
 * Stores client configuration read from server JSON in one lazily created shared instance.
 * SetJsonString fills the version, store, relay and table fields from the "data" object.
 * SetRewardJsonString builds a coin table that GetDefenceCoin reads, so it must run before any
 * GetDefenceCoin call. Destroy drops the shared instance, and the next GetInstance call builds a
 * fresh one with the default relay address.
 */
using UnityEngine;
using System;
using SimpleJSON;
using System.Collections.Generic;

public class VersionsDataManager
{
    private static VersionsDataManager instance;

    protected VersionsDataManager()
    {
        // These relay defaults stay in effect until SetJsonString overwrites them.
        mRelayServerIP = "127.0.0.1";
        mRelayServerPort = 680;
    }

    public static VersionsDataManager GetInstance()
    {
        // The instance is created on first request and reused until Destroy clears it.
        if (null == instance)
        {
            instance = new VersionsDataManager();
        }
        return instance;
    }

    public void SetJsonString(string jsonString)
    {
        try
        {
            // Every value is read from the nested "data" object, not from the root.
            JSONNode jsonNode = JSON.Parse(jsonString);

            JSONNode jsonData = jsonNode["data"];
            mClientLastest = jsonData["clientLastest"];
            mClientLastestAndroid = jsonData["clientLastestAndroid"];
            mClientLastestIos = jsonData["clientLastestIos"];
            mAppleID = jsonData["appleID"];
            mAndroidID = jsonData["androidID"];
            mAppleKAKAOID = jsonData["appleKAKAOID"];
            mAndroidKAKAOID = jsonData["androidKAKAOID"];
            mRelayServerIP = jsonData["relayserverip"];
            mRelayServerPort = jsonData["relayserverport"].AsInt;
            mTableSetting = jsonData["table_setting"].AsInt;
            mTableError = jsonData["table_error"].AsInt;
            mTableItem = jsonData["table_item"].AsInt;
            mTableShop = jsonData["table_shop"].AsInt;
            mNextBallSec = jsonData["nextballSec"].AsInt;
            mPlayBallMax = jsonData["playballMax"].AsInt;
            mShopCashVer = jsonData["shop_cash_ver"];
        }
        catch (Exception)
        {
            // Callers get only a bare Exception, and the original parse error's type and message
            // are lost.
            throw new Exception();
        }
    }

    public void SetRewardJsonString(string jsonString)
    {
        try
        {
            JSONNode jsonNode = JSON.Parse(jsonString);

            JSONNode jsonData = jsonNode["data"];

            // The "data" node is treated as an array whose entries each carry an "Index" and a
            // "DefenceCoin".
            JSONArray CoinArr = jsonData.AsArray;
            // The list gets one slot more than there are entries and is filled with zeros, so the
            // indexed writes below have room. Any slot no entry names stays 0.
            mDefanceCoin = new List<int>(CoinArr.Count + 1);

            for (int i = 0; i < CoinArr.Count + 1; i++)
            {
                mDefanceCoin.Add(0);
            }

            for (int i = 0; i < CoinArr.Count; i++)
            {
                JSONNode temp = CoinArr[i];
                // Entries land by their own Index, not by position. For example, three entries
                // with Index 0, 1 and 2 fill slots 0 to 2 of a four-slot list, and slot 3 stays 0.
                // An Index outside 0 to Count throws, and the catch below turns that into the bare
                // exception.
                mDefanceCoin[temp["Index"].AsInt] = temp["DefenceCoin"].AsInt;
            }
        }
        catch (Exception)
        {
            throw new Exception();
        }
    }

    public int GetDefenceCoin(int gameCnt)
    { 
        // The lookup is offset by one: gameCnt 0 reads slot 1. Valid gameCnt values run from -1 to
        // Count-1, and this throws if SetRewardJsonString has not run yet.
        return mDefanceCoin[gameCnt + 1];
    }

    private string mClientLastest;
    public string ClientLastest
    {
        get { return mClientLastest; }
        set { mClientLastest = value; }
    }

    private string mClientLastestAndroid;
    public string ClientLastestAndroid
    {
        get { return mClientLastestAndroid; }
        set { mClientLastestAndroid = value; }
    }

    private string mClientLastestIos;
    public string ClientLastestIos
    {
        get { return mClientLastestIos; }
        set { mClientLastestIos = value; }
    }

    private string mAppleID;
    public string AppleID
    {
        get { return mAppleID; }
        set { mAppleID = value; }
    }

    private string mAndroidID;
    public string AndroidID
    {
        get { return mAndroidID; }
        set { mAndroidID = value; }
    }

    private string mAppleKAKAOID;
    public string AppleKAKAOID
    {
        get { return mAppleKAKAOID; }
        set { mAppleKAKAOID = value; }
    }

    private string mAndroidKAKAOID;
    public string AndroidKAKAOID
    {
        get { return mAndroidKAKAOID; }
        set { mAndroidKAKAOID = value; }
    }

    private string mRelayServerIP;
    public string RelayServerIP
    {
        get { return mRelayServerIP; }
        set { mRelayServerIP = value; }
    }

    private int mRelayServerPort;
    public int RelayServerPort
    {
        get { return mRelayServerPort; }
        set { mRelayServerPort = value; }
    }

    private int mTableSetting;
    public int TableSetting
    {
        get { return mTableSetting; }
        set { mTableSetting = value; }
    }

    private int mTableError;
    public int TableError
    {
        get { return mTableError; }
        set { mTableError = value; }
    }

    private int mTableItem;
    public int TableItem
    {
        get { return mTableItem; }
        set { mTableItem = value; }
    }

    private int mTableShop;
    public int TableShop
    {
        get { return mTableShop; }
        set { mTableShop = value; }
    }

    private int mPlayBallMax;
    public int PlayBallMax
    {
        // The value has a floor of 5: a stored 3 reads as 5, while a stored 8 reads as 8.
        get { return mPlayBallMax > 5 ? mPlayBallMax : 5; }
        set { mPlayBallMax = value; }
    }

    private int mNextBallSec;
    public int NextBallSec
    {
        // The value has a floor of 20: a stored 10 reads as 20, while a stored 30 reads as 30.
        get { return mNextBallSec > 20 ? mNextBallSec : 20; }
        set { mNextBallSec = value; }
    }

    private string mShopCashVer;
    public string ShopCashVer
    {
        get { return "tg_"; }
    }

    public void Destroy()
    {
        instance = null;
    }

    private List<int> mDefanceCoin;
}
