/*
 * Builds the shop catalogue as one list of entries per ShopItemType value, filled from
 * '#'-separated rows by SplitData or from a server JSON payload by SetJsonData, and hands each
 * category out through GetItemList. The JSON path gets names and intros from TextLoadManager and
 * item durations from SpecialItemLoadManager, so both must be loaded first, and it writes some
 * prices back into SpecialItemLoadManager. SetJsonData empties every list before refilling, while
 * SplitData only appends.
 */
using System;
using System.Collections.Generic;

public class ShopItemLoadManager
{
    /// <summary>
    /// The outer index is the ShopItemType value cast to int, so the enum's values must run 0..n-1
    /// for each cast in this class to reach its own list.
    /// </summary>
    private List<List<ShopItemData>> shopList;

    private static ShopItemLoadManager instance;

    protected ShopItemLoadManager()
    {
        int itemLength = Enum.GetValues(typeof(ShopItemType)).Length;

        shopList = new List<List<ShopItemData>>(itemLength);

        // One empty list per enum value is made up front, so GetItemList returns an empty list,
        // not an error, for a category with no entries.
        for (int i = 0; i < itemLength; i++)
        {
            List<ShopItemData> itemList = new List<ShopItemData>();
            shopList.Add(itemList);
        }
    }

    public static ShopItemLoadManager GetInstance()
    {
        if (instance == null)
        {
            instance = new ShopItemLoadManager();
        }

        return instance;
    }

    public void SplitData(List<string> arrList)
    {
        foreach (string str in arrList)
        {
            // Fields 0 to 2 (index, name, type) are read in order and fields 4 to 7 by fixed
            // position; field 3 is read through i only for disturbance and character rows, where
            // it names the subtype, and is ignored otherwise.
            int i = 0;
            string[] splitData = str.Split('#');
            string index = splitData[i++];
            string name = splitData[i++];
            ShopItemType shopItemType = (ShopItemType)System.Enum.Parse(typeof(ShopItemType), splitData[i++]);
            int price = int.Parse(splitData[4]);
            int amount = int.Parse(splitData[5]);
            int increasePercent = int.Parse(splitData[6]);
            PriceType priceType = (PriceType)Enum.Parse(typeof(PriceType), splitData[7]);

            if (shopItemType == ShopItemType.ITEM_DISTURBANCE)
            {
                SpecialItemType specialItemType = (SpecialItemType)System.Enum.Parse(typeof(SpecialItemType), splitData[i++]);
                ShopItemSpecialData data = new ShopItemSpecialData(index, name, shopItemType, specialItemType, price, amount, increasePercent, priceType);
                shopList[(int)shopItemType].Add(data);
            }
            else if (shopItemType == ShopItemType.CHAR)
            {
                CharacterType characterType = (CharacterType)System.Enum.Parse(typeof(CharacterType), splitData[i++]);
                ShopItemCharData data = new ShopItemCharData(index, name, shopItemType, characterType, price, amount, increasePercent, priceType);
                shopList[(int)shopItemType].Add(data);
            }
            else
            {
                ShopItemNormalData data = new ShopItemNormalData(index, name, shopItemType, price, amount, increasePercent, priceType);
                shopList[(int)shopItemType].Add(data);
            }
        }
    }

    public void SetJsonData(string jsonString)
    {
        try
        {
            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(jsonString);
            SimpleJSON.JSONNode data = root["data"];

            // The clearing happens in place, so lists already handed out by GetItemList are
            // emptied and refilled too.
            for (int i = 0; i < shopList.Count; i++)
            {
                shopList[i].Clear();
            }

            for (int i = 0; i < data.Count; i++)
            {
                SimpleJSON.JSONNode node = data[i];

                int index = node["Index"].AsInt;
                int price = node["Price"].AsInt;
                int amount = node["Amount"].AsInt;
                int up = node["Up"].AsInt;

                string name = TextLoadManager.GetInstance().ShopNameLocaleText(index);
                string introduce = TextLoadManager.GetInstance().ShopIntroLocaleText(index, amount);
                // The thousands digit picks the category, so 2005 gives 1; indices 4000 to 5999
                // (types 3 and 4) are dropped below, and higher ones shift down by two, so 6010
                // lands in list 3 and 7010 in list 4.
                int type = (index / 1000) - 1;
                PriceType priceType = (PriceType)node["PriceType"].AsInt;
                int productType = node["ProductType"].AsInt;

                if(type == 3 || type == 4)
                {
                    continue;
                }
                else if(type >= 5)
                {
                    type -= 2;
                }

                // Type 4 products add no shop entry; they only set the price of the special item
                // named by the last two digits of ReferenceIndex.
                if (productType == 4) // Use
                {
                    SpecialItemLoadManager.GetInstance().SetItemCost((SpecialItemType)(node["ReferenceIndex"].AsInt % 100), price);
                }
                // 아이템
                else if (productType == 3)
                {
                    // GetItemData throws for an item SpecialItemLoadManager has not loaded, which
                    // the catch below turns into a plain exception; the absolute value of the
                    // duration fills the intro's placeholder.
                    SpecialItemType key = (SpecialItemType)(node["ReferenceIndex"].AsInt % 1000);
                    introduce = String.Format(introduce, Math.Abs(SpecialItemLoadManager.GetInstance().GetItemData(key).GetTime()));
                    ShopItemSpecialData data1 = new ShopItemSpecialData(index, name, introduce, (ShopItemType)type, key, price, amount, up, priceType);
                    shopList[type].Add(data1);
                }
                // 캐릭터
                else if (productType == 2)
                {
                    // ReferenceIndex 2003 gives character 2; SpecialItemLoadManager.IsLimitItem
                    // uses the same last-two-digits-minus-one mapping.
                    CharacterType key = (CharacterType)(node["ReferenceIndex"].AsInt % 100 - 1);
                    ShopItemCharData data2 = new ShopItemCharData(index, name, introduce, (ShopItemType)type, key, price, amount, up, priceType);
                    shopList[type].Add(data2);
                }
                // 재화
                else
                {
                    ShopItemNormalData data3 = new ShopItemNormalData(index, name, introduce, (ShopItemType)type, price, amount, up, priceType);
                    shopList[type].Add(data3);
                }
            }
        }
        catch (Exception)
        {
            // Any failure in parsing, lookup or indexing surfaces as a plain Exception with no
            // message, and the lists keep whatever entries were added before it.
            throw new Exception();
        }
    }

    public List<ShopItemData> GetItemList(ShopItemType itemType)
    {
        // Returns the stored list itself, so callers see later reloads, and any change they make
        // alters the catalogue.
        return shopList[(int)itemType];
    }

    public void Destroy()
    {
        // Only the list is dropped; the static instance stays, so GetInstance afterwards returns
        // this same object.
        shopList.Clear();
        shopList = null;
    }

    public void SetPurchaseJsonString(string jsonString)
    {
            SimpleJSON.JSON.Parse(jsonString);
    }
}
