/*
 * Handles the main menu's button and network callbacks: switching between the home, info and shop
 * panels, choosing and equipping characters, and running purchases. Each panel switch works the
 * same way: every active panel plays its leave animation, then the target panel plays its return
 * animation. Shop state is kept in selectedItemType and selectedItemIndex. CallbackToggleShopTop
 * and CallbackShopClickedItem set them, and the purchase path (CallbackBuyItem, a confirm popup,
 * CallbackConfirmBuyItem or CallbackIAP, then buyCallback) reads them back to find the
 * ShopItemData. Actions that open a popup or a request call SetBtnTouchable(false), and
 * CallbackRemovePopup turns touch back on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using SimpleJSON;


using UnityEngine.UI;

public partial class MainMenuManager : MonoBehaviour {

	#region EVENT_CALLBACKS

	/* Lobby panel callbacks */
	public void CallbackReadyClose() {

		// Leaving the ready screen cancels every Invoke scheduled on this MonoBehaviour, so no
		// timed call fires after the lobby is closed.
		if (IsInvoking()) {
			CancelInvoke();
		}

		// Packet에 대한 정책이 필요해서 추가
		if(UdpNetworkManager.GetInstance().IsBinding) {
			// The leave-room packet is sent only while the UDP manager reports it is bound.
			UdpNetworkManager.GetInstance().SendBasePacket(PacketType.PACKET_WAITROOM_OUT_REQ);
		}
		btnUserReady.isEnabled = true;
		// Everything under anchor is hidden first, and only then are mainPanel and comPanel
		// activated again.
		UIUtil.SetAllActive(anchor, false);
		mainPanel.gameObject.SetActive(true);
		comPanel.gameObject.SetActive(true);

		SetBtnTouchable(true);

		PlayCharEyeCloseEffect();

		// Only with sound on: destroys the looping object tagged ReadySound and starts the title
		// loop again, keeping its handle in audioMain.
		if (UserDataManager.GetInstance().GetIsSoundTurnOn()) {
			Destroy(GameObject.FindGameObjectWithTag("ReadySound"));
			audioMain = Util.PlaySoundLoop("Baseball_Main_Title_Sound_01");
		}
	}

	/// <summary>
	/// Turns on only the bottom toggle at index and animates the panelsList entry at the same
	/// position into view. index must be valid in both lists. Tapping the tab that is already open
	/// returns before any animation plays.
	/// </summary>
	public void CallbackToggleMainBottom(int index) {
		// Every toggle is cleared first, so the chosen one ends up as the only one on.
		foreach(UIToggle btn in btnsComBottomList) {
			btn.value = false;
		}

		if(index > -1) {
			btnsComBottomList[index].value = true;
		}

		if(panelsList[index].activeInHierarchy) {
			return;
		}

		// Each panel that is currently active plays its leave animation before the target plays
		// its return animation.
		foreach(GameObject panel in panelsList) {
			if (panel.activeInHierarchy) {
				panel.GetComponent<MainMenuPlayAni>().PlayGoAni();
			}
		}

		panelsList[index].GetComponent<MainMenuPlayAni>().PlayBackAni();
	}

	/// <summary>
	/// Opens the info panel, which is panelsList entry 0, with the same leave and return swap as
	/// the bottom tabs. It then scrolls the inventory list and the character list back to the top.
	/// </summary>
	public void CallbackInfo() {
		if(panelsList[0].activeInHierarchy) {
			return;
		}

		foreach(GameObject panel in panelsList) {
			if (panel.activeInHierarchy) {
				panel.GetComponent<MainMenuPlayAni>().PlayGoAni();
			}
		}

		panelsList[0].GetComponent<MainMenuPlayAni>().PlayBackAni();

		// 아이템 인벤토리 스크롤을 맨 위로 올림
		scrollPanelInfoInventory.ResetPosition();
		scrollPanelCharInfo.ResetPosition();
	}

	/// <summary>
	/// Opens the shop panel, which is panelsList entry 2, and hides the option and tutorial
	/// buttons; CallbackHome shows them again.
	/// </summary>
	public void CallbackShop () {
		if(panelsList[2].activeInHierarchy) {
			return;
		}

		foreach(GameObject panel in panelsList) {
			if (panel.activeInHierarchy) {
				panel.GetComponent<MainMenuPlayAni>().PlayGoAni();
			}
		}

		panelsList[2].GetComponent<MainMenuPlayAni>().PlayBackAni();

		btnOption.gameObject.SetActive(false);
		btnTutorial.gameObject.SetActive(false);
	}

	/// <summary>
	/// The daily event check comes before the early return, so it runs even when the main panel is
	/// already on screen.
	/// </summary>
	public void CallbackHome() {
		// Daily Event
		if (PlayerPrefs.GetInt(UserDataManager.GetInstance().ClientID) != 0) {
			CallbackDayEvent();
		}

		if (mainPanel.gameObject.activeInHierarchy) {
			return;
		}

		foreach(UIToggle btn in btnsComBottomList) {
			btn.value = false;
		}

		// The home sound plays once for each active panel that is animated away.
		foreach(GameObject panel in panelsList) {
			if (panel.activeInHierarchy) {
				NGUITools.PlaySound( homeMenuAniSound );
				panel.GetComponent<MainMenuPlayAni>().PlayGoAni();
			}
		}
		
		comPanel.gameObject.SetActive(true);
		// The rank tabs go back to the first tab every time the home screen is shown.
		ActiveRankTab(0);
		mainPanel.GetComponent<MainMenuPlayAni>().PlayBackAni();
		
		PlayCharEyeCloseEffect();

		btnOption.gameObject.SetActive(true);
		btnTutorial.gameObject.SetActive(true);

		SetBtnTouchable(true);
	}

	/// <summary>
	/// Plays the eye-close effect for the equipped character on each character sprite that is
	/// active, on the main screen and on the ready screen.
	/// </summary>
	private void PlayCharEyeCloseEffect() {
		CharacterType currentChar = UserDataManager.GetInstance().GetCurrentEquippedChar();
		if (sprCharMain.gameObject.activeInHierarchy) {
			sprCharMain.GetComponent<CharacterEyeCloseEffect>().CallbackEyeClose(currentChar);
		}

		if (sprUserCharReady.gameObject.activeInHierarchy) {
			sprUserCharReady.GetComponent<CharacterEyeCloseEffect>().CallbackEyeClose(currentChar);
		}
	}

	// Tag : Shop, Value : ShopItemType
	public void CallbackToggleShopTop(int index) {
		// index is a ShopItemType value, so the shop lists are ordered like that enum. Toggles are
		// reset and SetAllItemNormalization runs before the early return, so they still run when
		// the open tab is tapped again.
		foreach (UIToggle btn in btnsShopTopList) {
			btn.value = false;
		}

		SetAllItemNormalization();

		if (index > -1) {
			btnsShopTopList[index].value = true;
		}

		if(shopScrollPanelsList[index].activeInHierarchy) {
			return;
		}

		// Hides every category panel and its button row. Both lists are read with the same i, so
		// shopScrollBtnsList needs at least as many entries as shopScrollPanelsList.
		for (int i = 0; i < shopScrollPanelsList.Count; i++) {
			shopScrollPanelsList[i].SetActive(false);
			shopScrollBtnsList[i].SetActive(false);
		}

		shopScrollPanelsList[index].SetActive(true);
		shopScrollBtnsList[index].SetActive(true);

		// Stores the category and resets the item selection to -1, which CallbackBuyItem treats as
		// no item chosen.
		selectedItemType = index;
		selectedItemIndex = -1;


		UIScrollView scrollPanel = shopScrollPanelsList[index].GetComponent<UIScrollView>();
		// Unity's bool conversion skips the reset when the component is missing.
		if (scrollPanel) {
			scrollPanel.ResetPosition();
		}
		

		InitShopItemInfo();
	}
	
	public void CallbackClickedChar(int index) {
		// index is a slot in the bought-character list, or 1000 to deselect. With 1000 the type
		// becomes NONE and the marker of the previous selection is hidden, so charSelectedItem
		// must still hold a valid slot when that happens.
		SetCharNormalization(characterItemList);

		CharacterObject charObject;
		CharacterType charType;
		if(index == 1000) {
			charObject = null;
			charType = CharacterType.NONE;
			GameObject spr_char_select = characterItemList[charSelectedItem].transform.Find("anchor/spr_char_type").gameObject;
			spr_char_select.SetActive(false);
			charSelectedItem = -1;

		} else {
			charObject = UserDataManager.GetInstance().GetBoughtChar(index);
			charType = charObject.CharType;

			// Highlights the chosen slot after SetCharNormalization has reset all slots.
			characterItemList[index].transform.Find("anchor/spr_bg").GetComponent<UISprite>().spriteName = "btn_chathum_r";

			charSelectedItem = index;
		}

		objBtnCharPurchase.SetActive(true);
		btnCharPurchase.transform.GetComponent<UIImageButton>().isEnabled = true;
		UISprite btnCharPurchaseSpr = btnCharPurchase.transform.Find("spr_text").GetComponent<UISprite>();
		btnCharPurchaseSpr.alpha = 1.0f;
		// A bought character gets the equip label, or the cancel label if it is already equipped.
		// Both cases route to CallbackMakeEquipCharPopup, which itself decides between equip and
		// unequip. An unbought character gets the buy label and the shop popup, with its index or
		// with 0 when nothing is selected.
		if (UserDataManager.GetInstance().IsBoughtThisChar(charType, false)) {
			btnCharPurchaseSpr.spriteName = "txt_equip_kr";
			if (UserDataManager.GetInstance().IsEquippedChar(charType)) {
				btnCharPurchaseSpr.spriteName = "txt_cancel_kr";
				btnCharPurchase.transform.GetComponent<BtnCommon>().functionName = "CallbackMakeEquipCharPopup";
			} else {
				btnCharPurchase.transform.GetComponent<BtnCommon>().functionName = "CallbackMakeEquipCharPopup";
			}
		} else {
			btnCharPurchase.transform.Find("spr_text").GetComponent<UISprite>().spriteName = "txt_buy_kr";
			
			if(charType != CharacterType.NONE) {
				btnCharPurchase.transform.GetComponent<BtnCommon>().functionName = "CallbackMakeGotoShopPopup";
				btnCharPurchase.transform.GetComponent<BtnCommon>().obj = index;
			} else {
				btnCharPurchase.transform.GetComponent<BtnCommon>().functionName = "CallbackMakeGotoShopPopup";
				btnCharPurchase.transform.GetComponent<BtnCommon>().obj = 0;
			}
		}
		UpdateClickedCharUI(charType);

		CalcCoachRemainingTime(charObject, charType);
	}

	/// <summary>
	/// Shows or hides the coach contract timer. For NONE, charObj is never read, so it may be null.
	/// Otherwise EndTime is stored in m_EndCoachTime and m_UpdateCoachRemainingTime is raised so
	/// the timer keeps updating.
	/// </summary>
	public void CalcCoachRemainingTime(CharacterObject charObj, CharacterType charType) {
		GameObject objTimer = infoPanel.Find("obj_coach_timer").gameObject;

		if(charType == CharacterType.NONE) {
			objTimer.SetActive(false);
			m_UpdateCoachRemainingTime = false;
		} else {
			objTimer.SetActive(true);

			m_UpdateCoachRemainingTime = true;
			m_EndCoachTime = charObj.EndTime;
			// The localized pattern receives the year, month, day, a two-digit 24-hour hour and
			// the minute as arguments 0 to 4. The minute is passed as an int, so 9:05 gives 5
			// unless the pattern pads it.
			string s = string.Format(TextLoadManager.GetInstance().LocaleText("~contractperiod"), m_EndCoachTime.Year, m_EndCoachTime.Month, m_EndCoachTime.Day, m_EndCoachTime.ToString("HH"), m_EndCoachTime.Minute);
			labelRemainingTime.text = s;
		}
	}

	// Tag : BtnBuyChar
	public void CallbackMakeGotoShopPopup(object index) {
		// Touch stays blocked until a popup action gives it back, for example CallbackRemovePopup
		// or CallbackToShop.
		SetBtnTouchable(false);
		
		this.MakePopup<PopupGotoShop>(index);
	}

	// Tag : BtnEquipChar
	public void CallbackMakeEquipCharPopup() {
		// Sends setmanager for the selected bought character. ManagerIndex "0" unequips when the
		// character is already equipped; otherwise the index is 400 + type + 1, so enum value 2
		// gives "403". Touch stays blocked until the reply arrives.
		SetBtnTouchable(false);

		JSONClass node = new JSONClass();
		node["SRID"] = UserDataManager.GetInstance().ClientID;

		CharacterObject charObj = UserDataManager.GetInstance().GetBoughtChar(charSelectedItem);
		CharacterType charType = charObj.CharType;

		if(UserDataManager.GetInstance().IsEquippedChar(charType)) {
			node["ManagerIndex"] = "0";
		} else {
			int charShopIdx = 400 + (int)charType + 1;
			node["ManagerIndex"] = charShopIdx.ToString();
		}

		WebNetworkUtil.requestWithString(
			"setmanager", node.ToString(),
			this, EquipCharCallback, mLoadingPanel
		);
	}

	public void EquipCharCallback(int statusCode, string jsonString) {
		// A nonzero status removes the popup and builds an error popup that offers
		// CallbackMakeEquipCharPopup as the retry.
		if (statusCode != 0) {
			UIUtil.RemovePopup();
			UIUtil.ErrorPopupBuilder(anchor.transform, "CallbackMakeEquipCharPopup", null, "EquipCharCallback", statusCode, jsonString);
			return;
		}

		CharacterObject charObj = UserDataManager.GetInstance().GetBoughtChar(charSelectedItem);
		CharacterType charType = charObj.CharType;
		
		UISprite btnCharPurchaseSpr = btnCharPurchase.transform.Find("spr_text").GetComponent<UISprite>();
		// The local equip state has not changed yet, so true here means the request just sent was
		// an unequip.
		if (UserDataManager.GetInstance().IsEquippedChar(charType)) {
			btnCharPurchaseSpr.alpha = 1.0f;
			UserDataManager.GetInstance().EquipThisChar(CharacterType.NONE);
		SetBtnTouchable(true);
			UpdateCharInfoUI();
			UpdateEquippedCharUI();
			// 1000 clears the selection and resets the purchase button through
			// CallbackClickedChar.
			CallbackClickedChar(1000);
		} else {
			// In the equip branch the button text is dimmed and touch stays blocked;
			// CallbackRemovePopup inside CallbackEquipChar turns it back on.
			btnCharPurchaseSpr.alpha = 0.5f;

			UserDataManager.GetInstance().EquipThisChar(charSelectedItem);
			UIUtil.MakePopup<PopupCharacterEquippedSuccessfully>(anchor.transform);

			// The thumbnail number is the equipped type + 1, or 0 for NONE, so type 3 gives
			// "img_char_thumb04" and NONE gives "img_char_thumb00".
			int currentCharThumbIndex = 0;
			if(UserDataManager.GetInstance().GetCurrentEquippedChar() != CharacterType.NONE) {
				currentCharThumbIndex = (int)UserDataManager.GetInstance().GetCurrentEquippedChar() + 1;
			}
			mainPanel.Find("obj_user_info/spr_user_photo/spr_char_thum").GetComponent<UISprite>().spriteName = string.Format("img_char_thumb{0:00}", currentCharThumbIndex);
		}
	}

	public void CallbackOpenCharPopup(int index) {
		popupCharInfo.SetActive(true);
		popupCharInfo.GetComponent<Animation>().Play();

		// char
		CharacterObject charObject = UserDataManager.GetInstance().GetBoughtChar(index);
		CharacterType charType = charObject.CharType;

		// index is used both as a bought-character slot and as a position in the CHAR shop list,
		// so the two lists must line up for the intro text to match the character.
		CharacterData charData = CharacterLoadManager.GetInstance().GetCharacterData(charType);
		List<ShopItemData> shopItemList = ShopItemLoadManager.GetInstance().GetItemList(ShopItemType.CHAR);

		ShopItemData shopItemData = shopItemList[index];

		labelPopupCharName.text = charData.GetName();
		string charInfoLabel = string.Format("{0} \n\n{1}", charData.GetInfo(), shopItemData.GetIntro());
		labelPopupCharInfo.text = charInfoLabel;
	}


	public void CallbackCloseCharPopup(int index) {
		popupCharInfo.SetActive(false);
	}


	/// <summary>
	/// Jumps from the go-to-shop popup straight to a character item. It closes the popup, opens the
	/// shop if needed, selects the CHAR category, then selects obj. obj must be a boxed int,
	/// because the unboxing cast throws for any other type.
	/// </summary>
	public void CallbackToShop(object obj) {
		CallbackRemovePopup();

		if(!shopPanel.gameObject.activeInHierarchy) {
		CallbackShop();
		}
		int type = (int)ShopItemType.CHAR;
		CallbackToggleShopTop(type);

		selectedItemIndex = (int)obj;
		CallbackShopClickedItem(selectedItemIndex);
	}

	/// <summary>
	/// Removes the top popup and turns touch back on; CallbackRemovePopupNotTouch removes the popup
	/// but leaves touch as it is.
	/// </summary>
	public void CallbackRemovePopup() {
		CallbackRemovePopupNotTouch();
		SetBtnTouchable(true);
	}

	public void CallbackRemovePopupNotTouch() {
		UIUtil.RemovePopup();
	}

	/// <summary>
	/// idx indexes the item list of the current selectedItemType, so a category must be chosen
	/// first. The previous highlight is reset before the new item is marked.
	/// </summary>
	public void CallbackShopClickedItem(int idx) {
		List<GameObject> itemList = itemsShopList[selectedItemType];

		SetItemNormalization(itemList);

		itemList[idx].transform.Find("anchor/spr_bg").GetComponent<UISprite>().spriteName = "btn_chargebg_r";
		selectedItemIndex = idx;

		UpdateShopItemInfo();
	}

	public void CallbackCloseMissionPopup() {
		popupMissionPanel.gameObject.SetActive(false);
		SetBtnTouchable(true);
	}

	public void CallbackMission() {
		popupMissionPanel.gameObject.SetActive(true);
		SetBtnTouchable(false);
	}

	/// <summary>
	/// Loads the message data before the panel is shown; closing the panel calls
	/// RemoveMessageScroll to clear the generated entries.
	/// </summary>
	public void CallbackMessage() {
		this.CallMessageData();
		popupMessagePanel.gameObject.SetActive(true);
		SetBtnTouchable(false);
	}

	public void CallbackOption() {
		popupOptionPanel.gameObject.SetActive(true);
		SetBtnTouchable(false);

		InitOptionPopup();
	}

	public void CallbackCloseMessagePopup() {
		popupMessagePanel.gameObject.SetActive(false);
		this.RemoveMessageScroll();
		SetBtnTouchable(true);
	}
	#endregion

	/// <summary>
	/// When updateBallUi is true, only the ball UI is refreshed and secondTime is ignored. A
	/// negative secondTime reports an error to timeStampMgr and sets isApplicationPause, but the
	/// label is still updated with that value.
	/// </summary>
	public void CallbackUpdateBallTime(int secondTime, bool updateBallUi) {
		if (updateBallUi) {
			UpdateBallUI();

			return;
		}

		if (secondTime < 0) {
			timeStampMgr.ErrorTime();
			isApplicationPause = true;
		}
		
		UpdateBallLabelTimeCount(secondTime);
	}

	/// <summary>
	/// Starts the store purchase for itemId on the configured Android store. Only the OneStore path
	/// shows the loading panel here, and any other setting does nothing.
	/// </summary>
	private void BuyItemByIAP(string itemId) {
		if (GameSetting.E_ANDROID_IAP.GOOGLEPLAY == ISingleton<GameSetting>.Instance.eCurAndroidIAP)
		{
			IAPManager.Instance.BuyProductID(itemId);
		}
		else if (GameSetting.E_ANDROID_IAP.ONSTORE == ISingleton<GameSetting>.Instance.eCurAndroidIAP)
		{
			mLoadingPanel.gameObject.SetActive(true);
			OneStore.Onestore_IapCallManager.Instance.StartBuyProduct(itemId, UserDataManager.GetInstance().ClientID);
		}
	}

	/// <summary>
	/// A failed purchase only clears isInapp; touch and popups are left as they are.
	/// </summary>
	public void IAPFailed(string message) {
		isInapp = false;
	}

	/** 
	 * 인앱결제 후 구매 완료 메시지로 UserInfo 업데이트 시키고, 팝업 띄우고, 로딩팝업 제거함
	 * 결제 중 취소되면 WebNetworkUtil.cs에서 로딩팝업을 제거하기 때문에 여기서는 단순히 팝업만 제거함
	 */
	public void CallbackIAP(string message) {
		// Runs after a store purchase succeeds, with message as the receipt. The receipt is kept
		// in IAPReceipt so that CallbackConfirmBuyCash can send it again if the server call fails.
		// selectedItemType and selectedItemIndex must still point at the item that was bought.
		isInapp = false;
		// Enum.Parse accepts a numeric string, so 3 becomes the ShopItemType with value 3.
		ShopItemType type = (ShopItemType)Enum.Parse(typeof(ShopItemType), selectedItemType.ToString());
		int idx = selectedItemIndex;
		List<ShopItemData> itemList = ShopItemLoadManager.GetInstance().GetItemList(type);
		ShopItemData shopItem = itemList[ idx ];

		JSONClass node = new JSONClass();
		node["srid"] = UserDataManager.GetInstance().ClientID;
		node["productId"] = "" + shopItem.Index;
		
		IAPReceipt = message;


		string _purchaseMethod = string.Empty;

		if (GameSetting.E_ANDROID_IAP.GOOGLEPLAY == ISingleton<GameSetting>.Instance.eCurAndroidIAP)
		{
			_purchaseMethod = "googleplay";
		}
		else if (GameSetting.E_ANDROID_IAP.ONSTORE == ISingleton<GameSetting>.Instance.eCurAndroidIAP)
		{
			_purchaseMethod = "onestore";
		}
		else
		{
			// For any store setting other than the two known ones, nothing is sent to the server.
			return;
		}

		node["purchaseMethod"] = _purchaseMethod;
		node["currency"] = "KRW";

		node["OS"] = "android";

		if (GameSetting.E_ANDROID_IAP.GOOGLEPLAY == ISingleton<GameSetting>.Instance.eCurAndroidIAP)
		{
			// In the Google Play receipt, the Payload field is a JSON string, and skuDetails and
			// json inside it are JSON strings too, so each layer is parsed on its own.
			JSONNode receiptNode = JSONNode.Parse(message);
			string payload = (string)receiptNode["Payload"];
			payload.Replace("\\", String.Empty);
			JSONNode PayloadNode = JSONNode.Parse(payload);

			JSONNode skuDetailsNode = JSONNode.Parse((string)PayloadNode["skuDetails"]);
			JSONNode jsonNode = JSONNode.Parse((string)PayloadNode["json"]);

			//Purchase Data
			JSONClass purchaseData = new JSONClass();

			//receiptData
			JSONClass receiptData = new JSONClass();
			// Only these five fields of the purchase json are forwarded. receiptData is stored as
			// a serialized string next to the signature, not as a nested object.
			receiptData["packageName"] = jsonNode["packageName"];
			receiptData["purchaseState"] = jsonNode["purchaseState"];
			receiptData["orderId"] = jsonNode["orderId"];
			receiptData["purchaseTime"] = jsonNode["purchaseTime"];
			receiptData["productId"] = jsonNode["productId"];
			purchaseData["receiptData"] = new JSONClass();
			purchaseData["receiptData"] = receiptData.ToString();

			//signature
			purchaseData["signature"] = PayloadNode["signature"];

			node["purchaseData"] = purchaseData;
		}
		else if (GameSetting.E_ANDROID_IAP.ONSTORE == ISingleton<GameSetting>.Instance.eCurAndroidIAP)
		{
			//Purchase Data
			JSONClass purchaseData = new JSONClass();

			//receiptData
			string[] _aData = message.Split(','); //0 : Id, 1 : time

			// The OneStore message is split as "id,time"; a message without a comma throws when
			// index 1 is read.
			purchaseData["purchaseId"] = _aData[0];
			purchaseData["purchaseTime"] = _aData[1];
			
			node["purchaseData"] = purchaseData;
		}
		else
		{
			return;
		}

		node["price"] = shopItem.GetPrice().ToString();

		CallbackRemovePopup();
		
		// Sends the purchase request with the loading panel shown. buyCallback handles the result,
		// and touch stays blocked until a popup gives it back.
		WebNetworkUtil.requestWithString( "purchase", node.ToString(), this, buyCallback, mLoadingPanel );

		SetBtnTouchable(false);
	}


	public void CallbackJNI(String message) {
	}

	/// <summary>
	/// The retry that buyCallback's error popup uses for CASH items: it sends the stored receipt
	/// again through CallbackIAP.
	/// </summary>
	public void CallbackConfirmBuyCash() {
		ShopItemType type = (ShopItemType)Enum.Parse(typeof(ShopItemType), selectedItemType.ToString());
		int idx = selectedItemIndex;
		List<ShopItemData> itemList = ShopItemLoadManager.GetInstance().GetItemList(type);
		ShopItemData shopItem = itemList[ idx ];

		CallbackIAP(IAPReceipt);
	}

	/// <summary>
	/// Runs when a purchase is confirmed. WON-priced items go to the store with the product id
	/// ShopCashVer followed by the item Index, and the server is contacted later from CallbackIAP.
	/// Other price types post the purchase directly with purchaseMethod "currency".
	/// </summary>
	public void CallbackConfirmBuyItem() {
		ShopItemType type = (ShopItemType)Enum.Parse(typeof(ShopItemType), selectedItemType.ToString());
		int idx = selectedItemIndex;
		List<ShopItemData> itemList = ShopItemLoadManager.GetInstance().GetItemList(type);
		ShopItemData shopItem = itemList[ idx ];

		if(shopItem.GetPriceType() == PriceType.WON) {
			BuyItemByIAP(VersionsDataManager.GetInstance().ShopCashVer + shopItem.Index);
			CallbackRemovePopup();
			SetBtnTouchable(false);
			return;
		}

		JSONClass node = new JSONClass();
		node["srid"] = UserDataManager.GetInstance().ClientID;
		node["productId"] = "" + shopItem.Index;
		node["purchaseMethod"] = "currency";

		WebNetworkUtil.requestWithString( "purchase", node.ToString(), this, buyCallback, mLoadingPanel );

		CallbackRemovePopup();
		SetBtnTouchable(false);
	}

	private void buyCallback(int statusCode, string jsonString) {
		// On failure, the retry offered by the error popup depends on the category: CASH retries
		// CallbackConfirmBuyCash so the stored receipt is sent again, and every other category
		// retries CallbackConfirmBuyItem.
		if (statusCode != 0) {
			UIUtil.RemovePopup();
			ShopItemType type = (ShopItemType)Enum.Parse(typeof(ShopItemType), selectedItemType.ToString());
			if(type == ShopItemType.CASH) {
				UIUtil.ErrorPopupBuilder(anchor.transform, "CallbackConfirmBuyCash", null, "buyCallback", statusCode, jsonString);
			} else {
				UIUtil.ErrorPopupBuilder(anchor.transform, "CallbackConfirmBuyItem", null, "buyCallback", statusCode, jsonString);
			}
			return;
		}

		// The server reply is passed to UserDataManager before the popups open and before the UI
		// refresh at the end.
		UserDataManager.GetInstance().SetPurchaseJsonString(jsonString);
		
		ShopItemType type2 = (ShopItemType)Enum.Parse(typeof(ShopItemType), selectedItemType.ToString());
		int idx = selectedItemIndex;
		List<ShopItemData> itemList = ShopItemLoadManager.GetInstance().GetItemList(type2);
		ShopItemData shopItem = itemList[ idx ];
		if(type2 == ShopItemType.CHAR) {
			PopupItemBoughtSuccessfully popup = UIUtil.MakePopup<PopupItemBoughtSuccessfully>(anchor.transform).gameObject.GetComponent<PopupItemBoughtSuccessfully>();
			popup.SetChar(shopItem);

			MakeInfoCharUI();

		} else if(type2 == ShopItemType.EMBLEM) {
			// The emblem id is Index modulo 100, so Index 503 sets emblem 3; the remaining time is
			// set to the fixed value 604800.
			UserDataManager.GetInstance().Emblem = shopItem.Index % 100;
			UserDataManager.GetInstance().EmblemRemainingTime = 604800;
			this.MakePopup<PopupItemBoughtSuccessfully>(shopItem);
		} else if(type2 == ShopItemType.CASH) {
			PopupItemBoughtSuccessfully popup = UIUtil.MakePopup<PopupItemBoughtSuccessfully>(anchor.transform).gameObject.GetComponent<PopupItemBoughtSuccessfully>();
			// Cash popups confirm through buyCashCallback, which finishes the OneStore consume
			// step when that store is active.
			popup.ComfirmFunctionName = "buyCashCallback";
			popup.SetObject(shopItem);
		} else {
			this.MakePopup<PopupItemBoughtSuccessfully>(shopItem);
		}


		// Every branch ends by refreshing the UI and rebuilding the inventory list.
		UpdateAllUI();
		RemoveOldItemInventory();
		MakeInfoInventory();
	}

	public void buyCashCallback() {
		CallbackRemovePopup();

		if (GameSetting.E_ANDROID_IAP.ONSTORE == ISingleton<GameSetting>.Instance.eCurAndroidIAP)
		{
			OneStore.Onestore_IapCallManager.Instance.ConsumeServerToServerComplete();
		}
	}

	// 구매 Action 시작(팝업 준비)
	// Tag : BtnBuyItem
	public void CallbackBuyItem() {
		// -1, set by CallbackToggleShopTop, means no item is chosen, so an alarm is shown instead.
		if(selectedItemIndex == -1) {
			SetBtnTouchable(false);
			this.MakePopup<PopupAlarm>(TextLoadManager.GetInstance().LocaleText("~buynotitem"));
		} else {
			ShopItemType type = (ShopItemType)Enum.Parse(typeof(ShopItemType), selectedItemType.ToString());
			int idx = selectedItemIndex;
			List<ShopItemData> itemList = ShopItemLoadManager.GetInstance().GetItemList(type);
			ShopItemData shopItem = itemList[ idx ];

			if(itemList == null) {
				return;
			}

			// Checks funds according to price type. CASH and COIN compare the price with the
			// user's balance. ADVERTISEMENT checks AdCount, shows the reward ad and returns
			// without opening a confirm popup. Other price types, such as WON, go on to the
			// confirm popup.
			PriceType curPriceType = shopItem.GetPriceType();
			int curPrice = itemList[idx].GetPrice();
			switch(curPriceType) {
				case PriceType.CASH:
					int userCashAmount = UserDataManager.GetInstance().GetCashAmount();
					if(curPrice > userCashAmount) {
						isInapp = false;
						SetBtnTouchable(false);
						this.MakePopup<PopupAlarmLackOfMoney>(curPriceType);
						return;
					}
					break;
				case PriceType.COIN:
					if(curPrice > UserDataManager.GetInstance().GetCoinAmount()) {
						SetBtnTouchable(false);
						this.MakePopup<PopupAlarmLackOfMoney>(curPriceType);
						return;
					}
					break;
				case PriceType.ADVERTISEMENT:
					// The test is >, so a count equal to MAX_AD_COUNT still gets an ad.
					if(UserDataManager.GetInstance().AdCount > MAX_AD_COUNT) {
						isInapp = false;
						SetBtnTouchable(false);
						// Closing the notice gives the touch back.
						this.MakePopup<PopupAlarm>(TextLoadManager.GetInstance().LocaleText("~NEEDERRORMESSAGE"));
						return;
					}
					// The loading panel stays up until CallbackRewardClose hides it.
					mLoadingPanel.gameObject.SetActive(true);
					AdmobManager.instance.ShowReward();
					return;
			}
			if(type == ShopItemType.CHAR) {
				// The shop index is cast directly to CharacterType, so the CHAR shop entries must
				// be in enum order.
				CharacterType charType = (CharacterType)Enum.ToObject(typeof(CharacterType), idx);
				if(UserDataManager.GetInstance().IsBoughtThisChar(charType, true)) { // 이미 구매한 캐릭
					SetBtnTouchable(false);
					this.MakePopup<PopupAlarmBoughtExistedChar>(shopItem);
				} else {
					SetBtnTouchable(false);

					PopupAlarmBuyShopItem popup = UIUtil.MakePopup<PopupAlarmBuyShopItem>(anchor.transform).gameObject.GetComponent<PopupAlarmBuyShopItem>();
					popup.SetChar(shopItem);
				}
			} else {
				SetBtnTouchable(false);
				// Guest status is written onto the shared ShopItemData, so it goes with the item
				// into the popup.
				shopItem.isGuestLogin = LoginManager.isGuest;
				this.MakePopup<PopupAlarmBuyShopItem>(shopItem);
			}
		}
	}

	/// <summary>
	/// Both overloads send the same advertisement request with the current AdCount; this one
	/// matches the ad reward event signature and ignores its arguments.
	/// </summary>
	public void RequestAdvertisement(System.Object sender, GoogleMobileAds.Api.Reward args) {
		JSONClass node = new JSONClass();
		node["SRID"] = UserDataManager.GetInstance().ClientID;
		node["adcount"] = UserDataManager.GetInstance().AdCount.ToString();
		WebNetworkUtil.requestWithString("advertisement", node.ToString(), this, AddBallbyAdCallback );
	}

	public void RequestAdvertisement() {
		JSONClass node = new JSONClass();
		node["SRID"] = UserDataManager.GetInstance().ClientID;
		node["adcount"] = UserDataManager.GetInstance().AdCount.ToString();
		WebNetworkUtil.requestWithString("advertisement", node.ToString(), this, AddBallbyAdCallback );
	}

	// GameInfo에서 광고 시청후 close 버튼 누르면 로딩 비활성화
	public void CallbackRewardClose(System.Object sender, EventArgs args) {
		mLoadingPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Finds the manager through the GM tag to anchor its popups. On success, the server's adcount
	/// and ballcount replace the local values and a popup shows the reward text with "1".
	/// </summary>
	private void AddBallbyAdCallback(int statusCode, string jsonString) {
		MainMenuManager manager = GameObject.FindGameObjectWithTag("GM").GetComponent<MainMenuManager>();

		if (statusCode != 0) {
			UIUtil.RemovePopup();
			UIUtil.ErrorPopupBuilder(manager.anchor.transform.parent, null, null, "AddBallbyAdCallback", statusCode, jsonString);
			return;
		}

		JSONNode node = JSONNode.Parse(jsonString);
		JSONNode infoNode = node["data"];

		int curAdCount = infoNode["adcount"].AsInt;
		int curBallCount = infoNode["ballcount"].AsInt;
		
		UserDataManager.GetInstance().AdCount = curAdCount;
		UserDataManager.GetInstance().SetBallAmount(curBallCount);

		string infoText = TextLoadManager.GetInstance().LocaleText("~shop1000");

		PopupAcceptItem popup = UIUtil.MakePopup<PopupAcceptItem>(manager.anchor.transform).gameObject.GetComponent<PopupAcceptItem>();
		popup.SetText(infoText, "1");

		UpdateBallUI();
	}

	/// <summary>
	/// Goes to the ball category from any screen. It first closes the ready screen and any object
	/// tagged Popup, opens the shop if it is hidden, then switches category only if that category
	/// is not already showing.
	/// </summary>
	public void CallbackGotoShopBall() {
		if(readyPanel.gameObject.activeInHierarchy) {
		CallbackReadyClose();
		}

		if (GameObject.FindGameObjectWithTag("Popup") != null)
		{
			CallbackRemovePopup();
		}

		if(!shopPanel.gameObject.activeInHierarchy) {
			CallbackShop();
		}

		int type = (int)ShopItemType.BASE_BALL;
		if(!shopScrollPanelsList[type].activeInHierarchy) {
			CallbackToggleShopTop(type);
		}
	}

	public void CallbackBuyCash() {
	}

	/// <summary>
	/// Works like the ball route, but closes popups after switching category and does not close the
	/// ready screen.
	/// </summary>
	public void CallbackGotoShopCash () {
		if(!shopPanel.gameObject.activeInHierarchy) {
			CallbackShop();
		}

		int type = (int)ShopItemType.CASH;
		if(!shopScrollPanelsList[type].activeInHierarchy) {
			CallbackToggleShopTop(type);
		}

		if (GameObject.FindGameObjectWithTag("Popup") != null)
		{
			CallbackRemovePopup();
		}
	}

	public void CallbackGotoShopCoin() {
		if(!shopPanel.gameObject.activeInHierarchy) {
			CallbackShop();
		}

		int type = (int)ShopItemType.COIN;
		if(!shopScrollPanelsList[type].activeInHierarchy) {
			CallbackToggleShopTop(type);
		}
		
		if (GameObject.FindGameObjectWithTag("Popup") != null)
		{
			CallbackRemovePopup();
		}
	}

	/*
	 * 캐릭터 장착 성공 팝업 close 버튼과 패킷 리턴 성공시 불러짐
	 */
	public void CallbackEquipChar() {
		// Selecting charSelectedItem again through CallbackClickedChar refreshes the purchase
		// button to match the new equip state.
		CallbackRemovePopup();

		UpdateEquippedCharUI();
		CallbackClickedChar(charSelectedItem);
	}
	
	/// <summary>
	/// Touch is blocked in both branches. Starting needs at least one ball; without one, the
	/// lack-of-balls popup opens instead of the versus panel.
	/// </summary>
	public void CallbackStartGame() {
		SetBtnTouchable (false);
		if (UserDataManager.GetInstance().GetBallAmount() < 1) {
			UIUtil.MakePopup<PopupAlarmLackOfBaseBall>(anchor.transform);
		} else {
			popupVSPanel.gameObject.SetActive(true);
		}
	}


}
