/*
 * Builds the main menu's NGUI widgets from prefabs and loaded game data: shop tabs, panels and
 * items, the info screen's character and inventory lists, mission and mail rows, ball icons and
 * rank digit sprites. Most builders instantiate a prefab, parent it under a panel, reset its local
 * position and scale, fill labels or sprites, and register callbacks by method-name strings or
 * UIEventListener. Lists such as shopScrollPanelsList, itemsShopList and characterItemList are
 * filled here and read by index elsewhere, so their order follows enum values or source-list
 * order. MakeShopUI creates scroll panels before items, and MakeInfoCharUI fills characterItemList
 * before UpdateAllUI reads it. Mail and gift-ball handlers post JSON through WebNetworkUtil and
 * keep the clicked row in currentAcceptObj so parameterless overloads can repeat the action.
 */
using UnityEngine;


using SimpleJSON;

using System;
using System.Collections.Generic;

public partial class MainMenuManager : MonoBehaviour
{
	/// <summary>
	/// Runs Bind before Connect on the one shared UdpNetworkManager instance.
	/// </summary>
	private void NetworkBinding()
	{
		UdpNetworkManager.GetInstance().Bind();
		UdpNetworkManager.GetInstance().Connect();
	}

	/// <summary>
	/// Builds one mission row per entry in Util.missionList and reads the bonus data for the same
	/// position i, so missions and bonus data line up by index. Reposition lays the rows out at
	/// once, while other builders here set repositionNow so the grid lays out on its next update.
	/// </summary>
	public void MakeMissionUI()
	{
		UIGrid grid = popupMissionPanel.Find("Panel_Scroll_Message").GetComponent<UIGrid>();
		for (int i = 0; i < Util.missionList.Count; i++)
		{
			MissionBonusData data = GameInfoLoadManager.GetInstance().GetMissionBonus(i);
			GameObject item = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_mission_info"))) as GameObject;
			item.transform.parent = popupMissionPanel.Find("Panel_Scroll_Message");
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.transform.Find("obj_name/label_text").GetComponent<UILabel>().text = data.GetName();
			item.transform.Find("obj_info/label_text").GetComponent<UILabel>().text = data.GetInfo();
			item.transform.Find("obj_coin/label_text").GetComponent<UILabel>().text = data.GetBonusCoin().ToString();
		}

		grid.Reposition();
	}

	/// <summary>
	/// Refreshes the equipped markers first, then calls CallbackClickedChar with the equipped
	/// index, the same callback the character entries use on click. It stops early when nothing is
	/// equipped (-1), when the bought list has no character at that index, or when the stored type
	/// is NONE.
	/// </summary>
	private void InitCharUI()
	{
		UpdateEquippedCharUI();
		int charIndex = UserDataManager.GetInstance().GetEquipCharIndex();
		if (charIndex == -1) // unequipped
		{
			return;
		}
		CharacterObject charObj = UserDataManager.GetInstance().GetBoughtChar(charIndex);
		if (charObj == null)
		{
			return;
		}
		CharacterType equipChar = charObj.CharType;
		if (equipChar == CharacterType.NONE)
		{
			return;
		}
		CallbackClickedChar(charIndex);
	}


	/// <summary>
	/// Creates one tab toggle per ShopItemType value, 108 units apart from x 76 (76, 184, 292,
	/// ...), with icon names numbered from 1, so index 0 gets "img_shop_top_icon01".
	/// </summary>
	private void MakeShopTopBtns()
	{
		int topBtnLen = Enum.GetValues(typeof(ShopItemType)).Length;
		for (int i = 0; i < topBtnLen; ++i)
		{
			GameObject btn = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_shop_top_btn"))) as GameObject;
			btn.transform.parent = tranShopTopBtns;
			btn.transform.localPosition = new Vector3(76 + i * 108, 395, 0);
			btn.transform.localScale = Vector3.one;
			btn.transform.Find("spr_icon").GetComponent<UISprite>().spriteName = "img_shop_top_icon0" + (i + 1);
			btn.GetComponent<BtnToggle>().SetIndex(i);
			// btnsShopTopList[i] reaches the toggle just added only if the list starts empty.
			// Every tab starts off until MakeShopUI selects tab 0.
			btnsShopTopList.Add(btn.GetComponent<UIToggle>());
			btnsShopTopList[i].value = false;
		}
	}

	/// <summary>
	/// Creates one scroll panel per ShopItemType value. The panel and scroll button at list
	/// position i belong to the type whose value is i, which is how MakeShopItem finds its parent
	/// with (int)type.
	/// </summary>
	private void MakeShopScrollPanel()
	{
		int panelLen = Enum.GetValues(typeof(ShopItemType)).Length;
		for (int i = 0; i < panelLen; ++i)
		{
			GameObject scrollPanel = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_shop_scroll_panel"))) as GameObject;
			scrollPanel.transform.parent = objScrollPanel.transform;
			scrollPanel.transform.localPosition = Vector3.zero;
			scrollPanel.transform.localScale = Vector3.one;
			shopScrollPanelsList.Add(scrollPanel.transform.Find("Panel_Scroll_Ball").gameObject);
			shopScrollBtnsList.Add(scrollPanel.transform.Find("btn_scroll").gameObject);
		}
	}

	/// <summary>
	/// Always creates five ball icons 30 units apart from x -112 (-112, -82, -52, -22, 8) and keeps
	/// all of them in sprsComTopBall. Only the first GetBallAmount() stay visible.
	/// </summary>
	private void MakeCommonTopBalls()
	{
		const int maxBallLen = 5;
		for (int i = 0; i < maxBallLen; ++i)
		{
			GameObject ball = Instantiate(Resources.Load(loadPath_ballObj)) as GameObject;
			Transform parent = comTopBars.Find("bar_top_ball/objs_ball");
			ball.transform.parent = parent;
			ball.transform.localPosition = new Vector3(-112 + 30 * i, 1, 0);
			ball.transform.localScale = Vector3.one;
			sprsComTopBall.Add(ball);
			// User's maximum ball count
			if (i >= UserDataManager.GetInstance().GetBallAmount())
			{
				// With 3 balls, icons 3 and 4 are hidden. With 0, all five are hidden, and with 5
				// or more, none are.
				ball.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Wires the friend and total ranking toggles to CallbackToggleRanking with indices 0 and 1, in
	/// that order. Only the friend toggle is turned on, so the first ranking view starts selected.
	/// </summary>
	private void MakeRankingPanelBtns()
	{
		UIToggle btnOne = mainPanel.Find("bar_rankTop/btn_toggle_friend_ranking").GetComponent<UIToggle>();
		UIToggle btnTwo = mainPanel.Find("bar_rankTop/btn_toggle_total_ranking").GetComponent<UIToggle>();
		btnsRankingList.Add(btnOne);
		btnsRankingList.Add(btnTwo);
		for (int i = 0; i < btnsRankingList.Count; ++i)
		{
			btnsRankingList[i].gameObject.GetComponent<BtnToggle>().SetIndex(i);
			btnsRankingList[i].GetComponent<BtnToggle>().functionName = "CallbackToggleRanking";
			if (0 == i)
			{
				btnsRankingList[i].value = true;
			}
			else
			{
				btnsRankingList[i].value = false;
			}
		}
	}

	/// <summary>
	/// Stores the info and shop buttons in fields and sets the callback names their BtnCommon
	/// components use.
	/// </summary>
	private void MakeCommonPanelBtns()
	{
		btnInfo = comPanel.Find("Anchor_Bottom_Left/btn_info").GetComponent<UIButton>();
		btnInfo.GetComponent<BtnCommon>().functionName = "CallbackInfo";
		btnShop = comPanel.Find("Anchor_Bottom_Left/btn_shop").GetComponent<UIButton>();
		btnShop.GetComponent<BtnCommon>().functionName = "CallbackShop";
	}

	/// <summary>
	/// Registers the inventory, coach and record toggles with indices 0, 1 and 2 and clears all
	/// three. CallbackToggleInfo(0) then makes the inventory tab the one chosen at start.
	/// </summary>
	private void MakeInfoBtns()
	{
		UIToggle inventoryBtn = infoPanel.Find("obj_my_info/btn_toggle_inventory").GetComponent<UIToggle>();
		UIToggle coachBtn = infoPanel.Find("obj_my_info/btn_toggle_coach").GetComponent<UIToggle>();
		UIToggle recordBtn = infoPanel.Find("obj_my_info/btn_toggle_record").GetComponent<UIToggle>();
		btnsInventoryList.Add(inventoryBtn);
		btnsInventoryList.Add(coachBtn);
		btnsInventoryList.Add(recordBtn);
		for (int i = 0; i < btnsInventoryList.Count; ++i)
		{
			btnsInventoryList[i].gameObject.GetComponent<BtnToggle>().SetIndex(i);
			btnsInventoryList[i].value = false;
		}
		CallbackToggleInfo(0);
	}


	/// <summary>
	/// Adds one item per ShopItemData of the given type to that type's scroll panel. The price
	/// block shown depends on the price type, and the icon on the item type. index counts items
	/// within this call, so each item's UIDragPanelContentsFixed index is its position in this
	/// type's list.
	/// </summary>
	private void MakeShopItem(ShopItemType type)
	{

		List<ShopItemData> itemList = ShopItemLoadManager.GetInstance().GetItemList(type);

		int index = 0;
		// Loads the item prefab once before the loop; NGUITools.AddChild then instantiates it
		// under the panel for each item.
		GameObject itemPrefab = Resources.Load("Prefab/pre_shop_item") as GameObject;
		foreach (ShopItemData data in itemList)
		{
			ShopItemType itemType = data.GetShopItemType();

			string functionName = "CallbackShopClickedItem";
			Transform parent = shopScrollPanelsList[(int)type].transform;

			// Instantiate item
			GameObject itemObj = NGUITools.AddChild(parent.gameObject, itemPrefab);
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.transform.localScale = Vector3.one;
			Transform newItem = itemObj.transform.Find("anchor");
			UISprite itemIcon = newItem.Find("spr_icon_item").GetComponent<UISprite>();

			GameObject normalPrice = newItem.Find("obj_price_normal").gameObject;
			GameObject cashPrice = newItem.Find("obj_price_cash").gameObject;
			Transform adPriceTrans = newItem.Find("obj_price_ad");
			GameObject adPrice = adPriceTrans ? adPriceTrans.gameObject : null;
			GameObject buyTypeObj = newItem.Find("obj_buy_type").gameObject;

			// All price blocks and the buy-type marker start hidden, so each branch below turns on
			// only the one it needs.
			cashPrice.SetActive(false);
			normalPrice.SetActive(false);
			buyTypeObj.SetActive(false);
			// obj_price_ad is checked because it may be absent from the prefab; its count is then
			// not shown.
			if (adPrice)
			{
				adPrice.SetActive(false);
			}

			// WON items show the cash price. ADVERTISEMENT items show the ad price when the prefab
			// has one and hide the amount. Every other price type shows the normal price.
			if (data.GetPriceType() == PriceType.WON)
			{
				cashPrice.SetActive(true);
				UpdateCashPrice(cashPrice, data);
			}
			else if (data.GetPriceType() == PriceType.ADVERTISEMENT)
			{
				if (adPrice)
				{
					adPrice.SetActive(true);
					UpdateAdPrice(adPrice);
				}
				newItem.Find("obj_item_amount").gameObject.SetActive(false);
			}
			else
			{
				normalPrice.SetActive(true);
				UpdateNormalPrice(normalPrice, data);
			}

			switch (itemType)
			{
				case ShopItemType.BALL:
					itemIcon.spriteName = "img_chargebtnicon01";
					break;
				case ShopItemType.CASH:
					itemIcon.spriteName = "img_chargebtnicon02";
					break;
				case ShopItemType.COIN:
					itemIcon.spriteName = "img_chargebtnicon03";
					break;
				// Replaces the generic icon with the special item's own image. The time badge
				// shows only for special items that are not disturbance items, and it uses the
				// duration from SpecialItemData.
				case ShopItemType.ITEM_DISTURBANCE:
					{
						// Emplace Image
						SpecialItemType subType = (data as ShopItemSpecialData).GetSubItemType();
						SpecialItemData itemData = SpecialItemLoadManager.GetInstance().GetItemData(subType);

						UISprite specilaItemIcon = newItem.Find("spr_icon_special_item").GetComponent<UISprite>();
						specilaItemIcon.spriteName = itemData.GetImg();
						specilaItemIcon.gameObject.SetActive(true);
						itemIcon.gameObject.SetActive(false);

						GameObject timeObj = newItem.Find("obj_item_time_num").gameObject;

						if (SpecialItemEnumManger.IsDisturbanceItem(subType))
						{
							timeObj.SetActive(false);
						}
						else
						{
							timeObj.SetActive(true);
							int time = itemData.GetTime();
							UpdateInventoryItemTime(time, timeObj.transform);
						}
					}
					break;
				// Character items show the character's shop image and a name sprite numbered from
				// 1, so type value 0 gives "ChaName01". Exactly one of the two type sprites is
				// turned on, marking the item as limited or unlimited.
				case ShopItemType.CHAR:
					{
						UISprite charIcon = newItem.Find("spr_icon_char").GetComponent<UISprite>();
						charIcon.gameObject.SetActive(true);
						itemIcon.gameObject.SetActive(false);
						CharacterType charType = (data as ShopItemCharData).GetSubItemType();
						charIcon.spriteName = CharacterLoadManager.GetInstance().GetCharacterData(charType).GetShopImg();
						newItem.Find("obj_item_amount").gameObject.SetActive(false);

						UISprite charName = newItem.Find("spr_char_name").GetComponent<UISprite>();
						charName.gameObject.SetActive(true);
						charName.spriteName = "ChaName0" + ((int)charType + 1);

						if (SpecialItemLoadManager.GetInstance().IsLimitItem(charType) == true)
						{
							buyTypeObj.SetActive(true);
							GameObject unlimitObj = buyTypeObj.transform.Find("spr_type_unlimit").gameObject;
							unlimitObj.SetActive(false);
							unlimitObj = buyTypeObj.transform.Find("spr_type_limit").gameObject;
							unlimitObj.SetActive(true);
						}
						else
						{
							buyTypeObj.SetActive(true);
							GameObject limitObj = buyTypeObj.transform.Find("spr_type_unlimit").gameObject;
							limitObj.SetActive(true);
							limitObj = buyTypeObj.transform.Find("spr_type_limit").gameObject;
							limitObj.SetActive(false);
						}
					}
					break;
				case ShopItemType.PACKAGE:
					// The package icon suffix cycles with Index modulo 10, plus 1, so it
					// starts at 1.
					itemIcon.spriteName = "img_chargebtnicon8" + (data.Index % 10 + 1);
					// Index 23 gives 23 % 10 + 1 = 4, so "img_chargebtnicon84". Package icons are
					// also enlarged to 110 by 130.
					itemIcon.width = 110;
					itemIcon.height = 130;
					newItem.Find("obj_item_amount").gameObject.SetActive(false);
					break;
				case ShopItemType.EMBLEM:
					// Emblem icons append Index % 100 to "img_emblem0": Index 105 gives
					// "img_emblem05". Emblems are always marked as limited.
					itemIcon.spriteName = "img_emblem0" + data.Index % 100;
					newItem.Find("obj_item_amount").gameObject.SetActive(false);

					buyTypeObj.SetActive(true);
					GameObject emblemUnlimitObj = buyTypeObj.transform.Find("spr_type_unlimit").gameObject;
					emblemUnlimitObj.SetActive(false);
					emblemUnlimitObj = buyTypeObj.transform.Find("spr_type_limit").gameObject;
					emblemUnlimitObj.SetActive(true);
					break;
			}

			// The list slot is picked by the item's own type from GetShopItemType, not by the type
			// argument that chose the parent panel. MakeShopUI has already added a list for each
			// type up to the current one before this call.
			itemsShopList[(int)itemType].Add(itemObj);

			itemObj.GetComponent<UIDragPanelContentsFixed>().index = index;
			itemObj.GetComponent<UIDragPanelContentsFixed>().functionName = functionName;

			// Bonus percentage and amount labels are filled last, after the branches above have
			// decided which child objects are active.
			UpdatePercentUp(newItem, data);
			UpdateItemAmount(newItem, data);

			++index;
		}

	}

	/// <summary>
	/// Builds the whole shop. Tab buttons and scroll panels come first, because MakeShopItem
	/// parents items under shopScrollPanelsList. Then the per-type item lists are filled, every
	/// grid is flagged to lay out on its next update, and tab 0 is opened.
	/// </summary>
	public void MakeShopUI()
	{

		MakeShopTopBtns();
		MakeShopScrollPanel();

		int shopItemLen = Enum.GetValues(typeof(ShopItemType)).Length;

		// By Shop Item Type
		for (int i = 0; i < shopItemLen; ++i)
		{
			// Each loop value i becomes the ShopItemType with that value, and its list is added
			// before MakeShopItem fills it, so itemsShopList position i holds type i's items.
			ShopItemType type = (ShopItemType)Enum.ToObject(typeof(ShopItemType), i);
			List<GameObject> itemList = new List<GameObject>();
			itemsShopList.Add(itemList);
			MakeShopItem(type);
		}

		// Adjust uigrids
		foreach (GameObject scrollPanel in shopScrollPanelsList)
		{
			UIGrid grid = scrollPanel.GetComponent<UIGrid>();
			grid.repositionNow = true;
		}
		CallbackToggleShopTop(0);
	}

	// Make User Character UI
	public void MakeInfoCharUI()
	{
		// Rebuilds the character list from the user's bought characters. Old entries are removed
		// and characterItemList is cleared, then each character gets an entry with index i, so the
		// list position, bought-list position and popup index agree.
		List<CharacterObject> charList = UserDataManager.GetInstance().GetBoughtCharList();

		int charLen = charList.Count;

		RemoveOldCharacter();

		characterItemList.Clear();

		for (int i = 0; i < charLen; ++i)
		{

			CharacterType charType = charList[i].CharType;

			GameObject charObj = Instantiate(Resources.Load("Prefab/pre_character")) as GameObject;
			charObj.transform.parent = scrollPanelCharInfo.transform;
			charObj.transform.localPosition = Vector3.zero;
			charObj.transform.localScale = Vector3.one;

			string infoImg = CharacterLoadManager.GetInstance().GetCharacterData(charType).GetInfoImg();
			Transform newChar = charObj.transform.Find("anchor");
			UISprite charIcon = newChar.transform.Find("spr_char").GetComponent<UISprite>();

			charObj.GetComponent<UIDragPanelContentsFixedInfoCharPopup>().index = i;
			charObj.GetComponent<UIDragPanelContentsFixedInfoCharPopup>().popupOpenFunctionName = "CallbackOpenCharPopup";
			charObj.GetComponent<UIDragPanelContentsFixedInfoCharPopup>().popupCloseFunctionName = "CallbackCloseCharPopup";
			charObj.GetComponent<UIDragPanelContentsFixedInfoCharPopup>().clickCharFunctionName = "CallbackClickedChar";

			charIcon.spriteName = infoImg;
			characterItemList.Add(charObj);

		}

		// The scroll view, grid and panel are reset after all entries exist. UpdateAllUI runs
		// after characterItemList is filled, because UpdateEquippedCharUI indexes into it, and
		// CallbackHome comes last.
		scrollPanelCharInfo.ResetPosition();
		scrollPanelCharInfo.GetComponent<UIGrid>().repositionNow = true;
		scrollPanelCharInfo.GetComponent<UIPanel>().Refresh();

		UpdateAllUI();
		CallbackHome();

	}

	/// <summary>
	/// Adds one inventory entry per bought special item, with index i matching the item's position
	/// in GetBoughtItems. Disturbance items hide the time badge, others show the item's duration,
	/// and every entry shows its owned amount.
	/// </summary>
	public void MakeInfoInventory()
	{


		List<SpecialItem> itemList = UserDataManager.GetInstance().GetBoughtItems();
		int itemLen = itemList.Count;

		for (int i = 0; i < itemLen; ++i)
		{

			GameObject itemObj = Instantiate(Resources.Load("Prefab/pre_inventory_item")) as GameObject;
			itemObj.transform.parent = scrollPanelInfoInventory.transform;
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.transform.localScale = Vector3.one;

			SpecialItemType itemType = itemList[i].GetItemType();
			SpecialItemData data = SpecialItemLoadManager.GetInstance().GetItemData(itemType);


			string img = data.GetImg();

			Transform newItem = itemObj.transform.Find("anchor");
			UISprite inventoryIcon = newItem.transform.Find("obj_item_icon/spr_icon").GetComponent<UISprite>();

			inventoryIcon.spriteName = img;

			itemObj.GetComponent<UIDragPanelContentsFixedInventoryPopup>().index = i;
			itemObj.GetComponent<UIDragPanelContentsFixedInventoryPopup>().popupOpenFunctionName = "CallbackOpenInventoryItemPopup";
			itemObj.GetComponent<UIDragPanelContentsFixedInventoryPopup>().popupCloseFunctionName = "CallbackCloseInventoryItemPopup";

			GameObject timeObj = newItem.transform.Find("obj_item_time").gameObject;
			if (SpecialItemEnumManger.IsDisturbanceItem(itemType))
			{
				timeObj.SetActive(false);
			}
			else
			{
				timeObj.SetActive(true);
				int time = data.GetTime();
				UpdateInventoryItemTime(time, timeObj.transform);
			}

			int itemAmount = itemList[i].GetItemAmount();
			UpdateInventoryItemAmount(itemAmount, newItem);
		}

		scrollPanelInfoInventory.GetComponent<UIGrid>().repositionNow = true;
		scrollPanelInfoInventory.GetComponent<UIPanel>().Refresh();

	}

	/// <summary>
	/// Refreshes currency, ball, character and mail counts, then ends with InitCharUI, which
	/// re-marks the equipped character and calls CallbackClickedChar.
	/// </summary>
	private void UpdateAllUI()
	{
		UpdateCashUI();
		UpdateCoinUI();
		UpdateBallUI();
		UpdateCharInfoUI();
		// update message mail count
		UpdateMailCountUI();
		InitCharUI();

	}

	// Invite/Recommend
	private void UpdateInviteCount(Transform item, int nums)
	{
		// Clamps the count to 999 and fills three digit sprites right-aligned, hiding the leading
		// slots. For 42, the digits reverse to ['2','4']. Slot 1 is hidden because 1 is not above
		// 3 - 2, slot 2 gets '4' and slot 3 gets '2'.
		int num = nums;
		if (num > 999)
		{
			num = 999;
		}
		char[] array = (string.Empty + num).ToCharArray();

		Array.Reverse(array);
		for (int i = 1; i < 4; i++)
		{
			if (i > 3 - array.Length)
			{
				item.Find("spr_num_" + i).GetComponent<UISprite>().spriteName = "img_rankingnum1_0" + array[3 - i];
			}
			else
			{
				item.Find("spr_num_" + i).gameObject.SetActive(false);
			}
		}
	}

	private void UpdateRankItem(Transform item, int index)
	{
		// For index -1, only the single slot is used, with sprite suffix 10 instead of a digit.
		if (index == -1)
		{
			item.Find("obj_rank_num/obj_num_double").gameObject.SetActive(false);
			item.Find("obj_rank_num/obj_num_single/spr_num_1").GetComponent<UISprite>().spriteName = "img_rankingnum1_" + 10;
			return;
		}
		int number = index + 1;

		// Ranks are 1-based (index + 1). Below 10 one digit sprite is used; otherwise the
		// number is split into a quotient and a remainder by 10 across two sprites. Only
		// two slots exist, so larger values do not fit.
		if (number < 10)
		{
			item.Find("obj_rank_num/obj_num_double").gameObject.SetActive(false);
			item.Find("obj_rank_num/obj_num_single/spr_num_1").GetComponent<UISprite>().spriteName = "img_rankingnum1_0" + number;
		}
		else
		{
			// Index 11 gives rank 12: first = 1 and second = 2, shown as "img_rankingnum1_01" and
			// "img_rankingnum1_02".
			int first = number / 10;
			int second = number % 10;
			item.Find("obj_rank_num/obj_num_single").gameObject.SetActive(false);
			item.Find("obj_rank_num/obj_num_double/spr_num_1").GetComponent<UISprite>().spriteName = "img_rankingnum1_0" + first;
			item.Find("obj_rank_num/obj_num_double/spr_num_2").GetComponent<UISprite>().spriteName = "img_rankingnum1_0" + second;
		}
	}

	private void UpdateTotalRankItem(Transform item, int index)
	{
		// For -1, the two-digit group is hidden, and only slot 3 of the five single slots gets the
		// suffix-10 sprite; the others are blanked. Unlike UpdateRankItem, other values are shown
		// as given, without adding 1.
		if (index == -1)
		{
			item.Find("obj_rank_num/obj_num_double").gameObject.SetActive(false);
			for (int i = 1; i < 6; ++i)
			{
				if (i == 3)
				{
					item.Find("obj_rank_num/obj_num_single/spr_num_" + i).GetComponent<UISprite>().spriteName = "img_rankingnum1_" + 10;
				}
				else
				{
					item.Find("obj_rank_num/obj_num_single/spr_num_" + i).GetComponent<UISprite>().spriteName = string.Empty;
				}
			}
			return;
		}
		// Digits are reversed, so indexArray[0] is the last digit. The sprite slot i shows
		// indexArray[mod + indexAmount - 1 - i], which makes the rightmost slot of the run hold the
		// first digit of the reversed array, and the number reads left to right.
		char[] indexArray = index.ToString().ToCharArray();

		Array.Reverse(indexArray);

		int indexAmount = indexArray.Length;
		int mod = 1;
		// mod is the first slot of the digit run, chosen so the run sits centred. Odd lengths use
		// the five single slots and even lengths the six double slots. Lengths 5 and 6 start at
		// slot 1.
		switch (indexAmount)
		{
			case 1:
			case 2:
				mod = 3;
				break;
			case 3:
			case 4:
				mod = 2;
				break;
			case 5:
			case 6:
				mod = 1;
				break;
		}

		if (indexAmount % 2 == 1) // odd
		{
			item.Find("obj_rank_num/obj_num_double").gameObject.SetActive(false);
			// For 123, mod is 2, so slots 1 and 5 are blank. Slot 2 gets indexArray[2] = '1', slot
			// 3 gets '2' and slot 4 gets indexArray[0] = '3'.
			for (int i = 1; i < 6; ++i)
			{

				if (i < mod || i >= (mod + indexAmount)) // empty
				{
					item.Find("obj_rank_num/obj_num_single/spr_num_" + i).GetComponent<UISprite>().spriteName = string.Empty;
				}
				else
				{
					item.Find("obj_rank_num/obj_num_single/spr_num_" + i).GetComponent<UISprite>().spriteName = "img_rankingnum1_0" + indexArray[mod + indexAmount - 1 - i];
				}
			}
		}
		else // even
		{
			item.Find("obj_rank_num/obj_num_single").gameObject.SetActive(false);
			// For 42, mod is 3, so slot 3 gets indexArray[1] = '4' and slot 4 gets indexArray[0] =
			// '2'. Slots 1, 2, 5 and 6 are blanked.
			for (int i = 1; i < 7; ++i)
			{
				if (i < mod || i >= (mod + indexAmount))
				{
					item.Find("obj_rank_num/obj_num_double/spr_num_" + i).GetComponent<UISprite>().spriteName = string.Empty;
				}
				else
				{
					item.Find("obj_rank_num/obj_num_double/spr_num_" + i).GetComponent<UISprite>().spriteName = "img_rankingnum1_0" + indexArray[mod + indexAmount - 1 - i];
				}
			}
		}
	}

	private void UpdateMessage()
	{
		// Rebuilds the mail list from MessageLoadManager. Existing rows are destroyed first, then
		// each message gets a row with its text, present icon and an accept button keyed by
		// MailKey.
		Transform messageGrid = popupMessagePanel.Find("Panel_Scroll_Message");
		foreach (Transform child in messageGrid)
		{
			GameObject.DestroyObject(child.gameObject);
		}

		List<MessageData> messageList = MessageLoadManager.GetInstance().MessageList;

		for (int i = 0; i < messageList.Count; ++i)
		{
			MessageData data = messageList[i];

			GameObject item = Instantiate(Resources.Load("Prefab/pre_message_item")) as GameObject;
			item.transform.parent = messageGrid;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;

			/// camera BUG fix
			UIPanel panel = item.transform.GetComponent<UIPanel>();
			if (panel != null)
			{
				panel.depth = 3;
			}

			GameObject acceptItem = item.transform.Find("btn_item").gameObject;

			string itemImg = string.Empty;
			string itemName = string.Empty;
			// PresentType picks the icon and name. 1 maps PresentValue % 100 to a special item
			// type, and 2 maps PresentValue % 100 - 1 to a character type. 3 to 5 use fixed coin,
			// cash and ball icons with localized names, and 0 or any other value leaves both
			// empty.
			switch (data.PresentType)
			{
				case 0:
					// No item
					break;
				case 1:
					// Item
					SpecialItemData speciData = SpecialItemLoadManager.GetInstance().GetItemData((SpecialItemType)(data.PresentValue % 100));
					itemImg = speciData.GetImg();
					itemName = speciData.GetName();
					break;
				case 2:
					// char
					acceptItem.transform.Find("spr_item").GetComponent<UISprite>().atlas = Resources.Load("Atlas/CharacterAtlas", typeof(UIAtlas)) as UIAtlas;
					CharacterData charData = CharacterLoadManager.GetInstance().GetCharacterData((CharacterType)(data.PresentValue % 100 - 1));
					itemImg = charData.GetShopImg();
					itemName = charData.GetName();
					break;
				case 3:
					// coin
					itemImg = "img_chargebtnicon03";
					itemName = TextLoadManager.GetInstance().LocaleText("~shop3000");
					break;
				case 4:
					// cash
					itemImg = "img_chargebtnicon02";
					itemName = TextLoadManager.GetInstance().LocaleText("~shop2000");
					break;
				case 5:
					// ball
					itemImg = "img_chargebtnicon01";
					itemName = TextLoadManager.GetInstance().LocaleText("~shop1000");
					break;
			}

			UILabel text = item.transform.Find("label_text").GetComponent<UILabel>();
			string tempText = string.Empty;
			// "~GIFT-BALL" passes the sender's Name as an extra first argument. Other contexts
			// containing INVITE-EVENT drop their first 13 characters, the length of
			// "~INVITE-EVENT", and pass the rest as the first argument, so "~INVITE-EVENTabc"
			// passes "abc". Any other context is its own locale key, formatted with the item name
			// and amount.
			switch (data.Context)
			{
				case "~GIFT-BALL":
					tempText = string.Format(TextLoadManager.GetInstance().LocaleTextKey(data.Context), data.Name, itemName, data.PresentAmount);
					break;
				default:
					tempText = data.Context;
					if (tempText.Contains("INVITE-EVENT") == true)
					{
						string searchText = "~INVITE-EVENT";
						tempText = tempText.Remove(0, searchText.Length);
						tempText = string.Format(TextLoadManager.GetInstance().LocaleTextKey(searchText), tempText, itemName, data.PresentAmount);
					}
					else
					{
						tempText = string.Format(TextLoadManager.GetInstance().LocaleTextKey(data.Context), itemName, data.PresentAmount);
					}
					break;
			}

			text.text = tempText;
			acceptItem.transform.Find("spr_item").GetComponent<UISprite>().spriteName = itemImg;
			// The MailKey is stored as a string on the button, so CallbackAcceptItem reads it back
			// from the clicked object.
			acceptItem.GetComponent<ValueObject>().ObjValue = data.MailKey.ToString();
			UIEventListener.Get(acceptItem.gameObject).onClick = CallbackAcceptItem;
		}
		messageGrid.GetComponent<UIGrid>().repositionNow = true;
		messageGrid.GetComponent<UIScrollView>().ResetPosition();
	}


	/// <summary>
	/// Sends an acceptmail request with the client ID and the row's MailKey, and
	/// MessageItemCallback gets the reply. currentAcceptObj keeps the row so the parameterless
	/// overload can send the same request again.
	/// </summary>
	void CallbackAcceptItem(GameObject obj)
	{
		JSONClass data = new JSONClass();
		data["SRID"] = UserDataManager.GetInstance().ClientID;
		data["MailKey"] = (string)obj.GetComponent<ValueObject>().ObjValue;

		currentAcceptObj = obj;
		WebNetworkUtil.requestWithString("acceptmail", data.ToString(), this, MessageItemCallback, mLoadingPanel);
	}

	void CallbackAcceptItem()
	{
		CallbackAcceptItem(currentAcceptObj);
	}

	/// <summary>
	/// Asks the server to accept every mail at once; only the client ID is sent.
	/// </summary>
	void CallbackAcceptAllItem()
	{

		JSONClass data = new JSONClass();
		data["SRID"] = UserDataManager.GetInstance().ClientID;

		WebNetworkUtil.requestWithString("acceptallmail", data.ToString(), this, MessageAllItemCallback, mLoadingPanel);
	}

	// Gift Ball Part
	void CallbackCheckGiftBallPopup(GameObject obj)
	{
		// Stores the clicked row in currentAcceptObj before any popup opens, because the YES
		// button reaches the argument-less CallbackCheckGiftBallVoid by name. When Cangift is
		// false, only a confirmation popup appears. A row whose ObjValue is not RankingResultData
		// does nothing.
		RankingResultData data = obj.GetComponent<ValueObject>().ObjValue as RankingResultData;
		currentAcceptObj = obj;
		if (data != null)
		{
			if (data.Cangift == true)
			{
				// check gift ball
				string question = string.Format(TextLoadManager.GetInstance().LocaleText("~popupgiftball"), data.Id);
				PopupAlarm popup = UIUtil.MakePopup<PopupAlarm>(anchor.transform).GetComponent<PopupAlarm>();
				popup.SetObject(question);
				popup.Type(PopupAlarm.PopupType.YESORNO);
				// Function Move
				popup.YesFunctionName = "CallbackCheckGiftBallVoid";
			}
			else
			{
				string warning = string.Format(TextLoadManager.GetInstance().LocaleText("~popupgiftnotmessage"), data.Id);
				PopupAlarm popup = UIUtil.MakePopup<PopupAlarm>(anchor.transform).GetComponent<PopupAlarm>();
				popup.SetObject(warning);
				popup.Type(PopupAlarm.PopupType.CONFIRM);
			}
		}
	}

	// check gift ball count
	void CallbackCheckGiftBall(GameObject obj)
	{
		RankingResultData data = obj.GetComponent<ValueObject>().ObjValue as RankingResultData;
		if (data != null)
		{
			// Reset true means the gift can be sent again. Otherwise a popup shows the hours left
			// until ResetTime instead of sending a request.
			if (data.Reset == true)
			{
				JSONClass requestData = new JSONClass();
				requestData["myid"] = UserDataManager.GetInstance().ClientID;
				// The check request carries type "1" and the target's Guid; GiftBallCheckCallback
				// handles the reply.
				requestData["type"] = "1";
				requestData["gid"] = data.Guid;

				currentAcceptObj = obj;
				WebNetworkUtil.requestWithString("checkevent", requestData.ToString(), this, GiftBallCheckCallback, mLoadingPanel);
			}
			else
			{
				string msg = TextLoadManager.GetInstance().LocaleText("~giftballalarmfail");
				// The whole hours left until ResetTime, across midnight and days too.
				int subTime = (int)(data.ResetTime - DateTime.Now).TotalHours;
				// A ResetTime 5 hours 40 minutes away gives TotalHours of about 5.67, which the
				// int cast truncates to 5.
				MakePopup<PopupAlarm>(string.Format(msg, subTime));
			}
		}
	}

	/// <summary>
	/// Target of the YES button named in CallbackCheckGiftBallPopup. It closes the popup and runs
	/// the reset check for the row saved in currentAcceptObj.
	/// </summary>
	public void CallbackCheckGiftBallVoid()
	{
		UIUtil.RemovePopup();
		CallbackCheckGiftBall(currentAcceptObj);
	}

	/// <summary>
	/// Sends the gift itself, with the same Reset gate as CallbackCheckGiftBall. It posts to
	/// giftball with the friend's Guid and hands the reply to GiftBallCallback.
	/// </summary>
	void CallbackGiftBall(GameObject obj)
	{
		RankingResultData data = obj.GetComponent<ValueObject>().ObjValue as RankingResultData;
		if (data != null)
		{
			if (data.Reset == true)
			{
				JSONClass requestData = new JSONClass();
				requestData["myid"] = UserDataManager.GetInstance().ClientID;
				requestData["friend"] = data.Guid;

				currentAcceptObj = obj;
				WebNetworkUtil.requestWithString("giftball", requestData.ToString(), this, GiftBallCallback, mLoadingPanel);
			}
			else
			{
				string msg = TextLoadManager.GetInstance().LocaleText("~giftballalarmfail");
				int subTime = (int)(data.ResetTime - DateTime.Now).TotalHours;
				MakePopup<PopupAlarm>(string.Format(msg, subTime));
			}
		}
	}


	void CallbackGiftBall()
	{
		// Repeats the gift for the row last stored in currentAcceptObj.
		CallbackGiftBall(currentAcceptObj);
	}


	// Invite/Recommend

	public void CallbackCheckInviteVoid()
	{
		// Only closes the current popup; no invite request is sent here.
		UIUtil.RemovePopup();
	}


	private void UpdateEquippedCharUI()
	{

		// Every entry is first reset through SetCharTypeUINormalization, so only the equipped one
		// ends up with the marker.
		for (int i = 0; i < characterItemList.Count; ++i)
		{
			SetCharTypeUINormalization(i);
		}

		CharacterType equippedChar = UserDataManager.GetInstance().GetCurrentEquippedChar();
		int index = UserDataManager.GetInstance().GetEquipCharIndex();
		if (index == -1 || index >= characterItemList.Count) // 장착한 캐릭터 없을 때
		{
			// In both branches, the big and main images come from GetCurrentEquippedChar. An index
			// outside characterItemList only skips the list marker and the position update.
			sprBuyCharInfo.spriteName = CharacterLoadManager.GetInstance().GetCharacterData(equippedChar).GetBigImg();
			sprCharMain.spriteName = CharacterLoadManager.GetInstance().GetCharacterData(equippedChar).GetMainImg();
			return;
		}

		// 장착한 캐릭터 있을 때
		GameObject iconTypeObj = characterItemList[index].transform.Find("anchor/spr_char_type").gameObject;
		iconTypeObj.SetActive(true);
		iconTypeObj.GetComponent<UISprite>().spriteName = "img_infoicon02";

		sprBuyCharInfo.spriteName = CharacterLoadManager.GetInstance().GetCharacterData(equippedChar).GetBigImg();
		sprCharMain.spriteName = CharacterLoadManager.GetInstance().GetCharacterData(equippedChar).GetMainImg();

		UpdateEquippedCharUIPosition();
	}

}
