/*
 * Holds one SpecialItemData per SpecialItemType plus a list of raw indices marked as limited,
 * loaded from '#'-separated rows or from a server JSON payload. The JSON path builds texts and
 * image names through TextLoadManager and ImageLoadManager, so their data must be in place first.
 * Shop loading reads item durations from here and writes prices back through SetItemCost.
 */
using System;
using System.Collections.Generic;

public class SpecialItemLoadManager
{
    private static SpecialItemLoadManager instance;
    private Dictionary<SpecialItemType, SpecialItemData> itemDic;
    /// <summary>
    /// Raw JSON indices of type-12 entries; IsLimitItem maps them to characters.
    /// </summary>
    private List<int> limitItemList;

    protected SpecialItemLoadManager()
    {
        itemDic = new Dictionary<SpecialItemType, SpecialItemData>();
        limitItemList = new List<int>();
    }

    public static SpecialItemLoadManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SpecialItemLoadManager();
        }

        return instance;
    }

    public void SplitData(List<string> arrList)
    {
        foreach (string str in arrList)
        {
            int i = 0;
            string[] splitData = str.Split('#');
            string name = splitData[i++];
            string introduce = splitData[i++];
            SpecialItemType type = (SpecialItemType)System.Enum.Parse(typeof(SpecialItemType), splitData[i++]);

            string sTime = splitData[i++];
            // The literal text null in the time or cost column stands for 0.
            int time = sTime.Equals("null") ? 0 : int.Parse(sTime);
            string image = splitData[i++];
            string sCost = splitData[i++];
            int cost = sCost.Equals("null") ? 0 : int.Parse(sCost);
            string script = splitData[i++];

            SpecialItemData data = new SpecialItemData(name, introduce, type, time, image, cost, script);
            // Add throws on a repeated item type, while SetJsonData overwrites an existing one.
            itemDic.Add(type, data);

        }
    }

    public void SetJsonData(string jsonString)
    {
        try
        {
            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(jsonString);
            SimpleJSON.JSONNode data = root["data"];

            for (int i = 0; i < data.Count; i++)
            {
                SimpleJSON.JSONNode node = data[i];

                int index = node["Index"].AsInt;

                // Indices of 1000 and up are items keyed by their last three digits (1005 gives
                // type 5); lower indices are only checked for type 12.
                if (index > 999)
                {
                    SpecialItemType type = (SpecialItemType)(index % 1000);
                    int time = node["Value"].AsInt;
                    int cost = node["CostCoin"].AsInt;
                    string name = TextLoadManager.GetInstance().ItemNameLocaleText(index);
                    string introduce = TextLoadManager.GetInstance().ItemIntroLocaleText(index, time);
                    string image = ImageLoadManager.GetInstance().ItemImageName(index);
                    string script = TextLoadManager.GetInstance().ItemScriptLocaleText(index);

                    SpecialItemData item = new SpecialItemData(name, introduce
                                                                , type, time
                                                                , image, cost, script);

                    itemDic[type] = item;
                }
                else
                {
                    int type = node["Type"].AsInt;

                    if (type == 12)
                    {
                        // Only Destroy empties this list, so each call to SetJsonData appends its
                        // entries again.
                        limitItemList.Add(index);
                    }
                }
            }
        }
        catch (Exception)
        {
            throw new Exception();
        }
    }

    public SpecialItemData GetItemData(SpecialItemType key)
    {
        // Throws KeyNotFoundException for a type that was never loaded.
        return itemDic[key];
    }

    public List<int> GetLimitItemList()
    {
        return limitItemList;
    }

    public bool IsLimitItem(CharacterType charType)
    {
        int count = limitItemList.Count;
        int chkIndex = (int)charType;
        int charIndex = 0;

        for (int i = 0; i < count; i++)
        {
            // Index 203 gives 2, which is compared with the character's enum value; the whole list
            // is walked on each call.
            charIndex = limitItemList[i] % 100 - 1;

            if(charIndex == chkIndex)
            {
                return true;
            }
        }

        return false;
    }

    public void Destroy()
    {
        itemDic.Clear();
        limitItemList.Clear();
        instance = null;
    }

    public void SetItemCost(SpecialItemType key, int cost)
    {
        SpecialItemData item = itemDic[key];
        item.Cost = cost;
        // Writing the item back keeps the new cost stored even if SpecialItemData is a struct; a
        // missing key throws at the read above.
        itemDic[key] = item;

    }
}
