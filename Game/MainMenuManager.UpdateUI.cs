/*
 * Refreshes the main-menu, shop, inventory, ranking and match-ready widgets from the singleton
 * data managers (UserDataManager, EnemyDataManager and the ranking, character, shop and item load
 * managers), and applies currency, ball and purchase changes. Many numbers are drawn as one sprite
 * or spawned prefab per decimal digit rather than as text, and each helper picks its own digit
 * order and spacing. The Consume and Buy methods first write the new value into UserDataManager
 * and then call the matching Update method, because those Update methods read the value back from
 * the manager. SetBtnTouchable enables or disables controls only on panels that are active at the
 * time of the call. CallbackBtnReady starts a match either over UDP or through a web request.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

using SimpleJSON;

public partial class MainMenuManager : MonoBehaviour
{   
    /// <summary>
    /// Finds a Transform from this.anchor and returns early when there is none. Otherwise it moves
    /// sprCharMain and sprBuyCharInfo to a world-space y of -1, keeping their x and z.
    /// GetComponentInParent also searches the object itself, so when the anchor is set its own
    /// Transform is returned.
    /// </summary>
    private void UpdateEquippedCharUIPosition()
    {
		Transform anchor = null;

      	// Unity's bool conversion on a UnityEngine.Object is false for both null and destroyed
      	// objects, so a destroyed anchor also leads to the early return.
      	if(this.anchor)
			anchor = this.anchor.GetComponentInParent<Transform>();
		
		if(anchor == null)
		{
			return;
		}

		Vector3 pos;
		if(sprCharMain)
		{
			// Works on world position, not localPosition, so the -1 is independent of the parent's
			// offset.
			pos = sprCharMain.transform.position;
			sprCharMain.transform.position = new Vector3 (pos.x, -1f, pos.z);
		}
		if(sprBuyCharInfo)
		{
			pos = sprBuyCharInfo.transform.position;
			sprBuyCharInfo.transform.position = new Vector3 (pos.x, -1f, pos.z);
		}
    }

    /// <summary>
    /// Shows the big image of the given character type on the purchase info sprite. The code
    /// assumes GetCharacterData returns data for every type it is passed.
    /// </summary>
    private void UpdateClickedCharUI(CharacterType type)
    {
        CharacterData data = CharacterLoadManager.GetInstance().GetCharacterData (type);
        sprBuyCharInfo.spriteName = data.GetBigImg();
    }

    /// <summary>
    /// Spawns one digit prefab under objCash for each decimal digit of the price, left to right.
    /// Example: a price of 300 gives three objects at x 15, 33 and 51, with sprites
    /// imgPath_shopItemNum + "3", "0" and "0". Existing children are not removed here, so each call
    /// adds another set of digits.
    /// </summary>
    private void UpdateCashPrice(GameObject objCash, ShopItemData data)
    {
        string strPrice = data.GetPrice().ToString();

        for (int i = 0; i < strPrice.Length; i++)
        {
            // The prefab is loaded on every iteration. If the asset is not a GameObject, the `as`
            // cast yields null and the next line throws.
            GameObject go = Instantiate(Resources.Load("Prefab/pre_shop_num")) as GameObject;
            // Setting parent this way keeps the world transform, which is why scale and local
            // position are reset right after.
            go.transform.parent = objCash.transform;
            go.transform.localScale = Vector3.one;
            // Digits run left to right, 18 units apart, starting at an x offset of 15.
            go.transform.localPosition = new Vector3(15 + 18 * i, 2f, 0f);
            go.transform.GetChild(0).GetComponent<UISprite>().spriteName = imgPath_shopItemNum + strPrice[i].ToString();
        }
    }
    /// <summary>
    /// Price text goes straight into the label. The icon is chosen by the numeric value of the
    /// price-type enum; for example, a value of 2 gives "img_chargeicon02".
    /// </summary>
    private void UpdateNormalPrice(GameObject objNorm, ShopItemData data)
    {
        objNorm.transform.Find("label_price").GetComponent<UILabel>().text = data.GetPrice().ToString();
        objNorm.transform.Find("spr_price_icon").GetComponent<UISprite>().spriteName = "img_chargeicon0" + ((int)data.GetPriceType()).ToString();
    }
    /// <summary>
    /// Shows the user's ad count as plain text on the "1day_count" label.
    /// </summary>
    private void UpdateAdPrice(GameObject objAd)
    {
        int count = UserDataManager.GetInstance().AdCount;
        objAd.transform.Find("1day_count").GetComponent<UILabel>().text = count.ToString();
    }
	/// <summary>
	/// Draws the item amount as digit prefabs placed right to left, ones digit first, 12 units
	/// apart. Example: 150 puts "0" at x 12, "5" at x 0 and "1" at x -12, all at y -34. Like the
	/// price helper, it only adds children.
	/// </summary>
	private void UpdateItemAmount(Transform anchor, ShopItemData data)
	{
		Transform parent = anchor.Find("obj_item_amount");

		string strAmount = data.GetAmount().ToString();
		for (int i = 0; i < strAmount.Length; i++) 
		{
			GameObject go = Instantiate(Resources.Load("Prefab/pre_shop_item_amount_num")) as GameObject;
			go.transform.parent = parent;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3 (12 - 12 * i, -34f, 0f);
			// Indexing from the end of the string gives the ones digit when i is 0, matching the
			// rightmost x position.
			go.transform.GetChild (0).GetComponent<UISprite> ().spriteName = imgPath_shopItemAmountNum + strAmount[strAmount.Length - 1 - i].ToString();
		}
	}

    /// <summary>
    /// Hides the percent badge when the bonus is 0. Otherwise it spawns one digit sprite per
    /// decimal digit under spr_up, ones digit at x -22 and each further digit 9 units to the left.
    /// Example: 25 puts "img_item_up_05" at -22 and "img_item_up_02" at -31.
    /// </summary>
    private void UpdatePercentUp(Transform anchor, ShopItemData data)
    {
        GameObject objPercent = anchor.Find("obj_item_percent_up").gameObject;
        int percentUp = data.GetPercentUp();
        if (percentUp == 0)
        {
            objPercent.SetActive(false);
        }
        else
        {
            objPercent.SetActive(true);
            char[] arr = percentUp.ToString().ToCharArray();
            for (int i = 0; i < arr.Length; i++)
            {
                GameObject go = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_shop_item_percent_num"))) as GameObject;
                // spr_up is looked up again on each iteration. Because parent is set without
                // worldPositionStays false, the local values set below are what place the digit.
                go.transform.parent = objPercent.transform.Find("spr_up");
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(-22 - 9 * i, 0, 0);

                // Resets the local rotation to identity so the digit inherits only the parent's
                // rotation.
                go.transform.localEulerAngles = Vector3.zero;
                go.GetComponent<UISprite>().spriteName = "img_item_up_0" + arr[arr.Length - 1 - i].ToString();
            }
        }
    }

    /// <summary>
    /// Fills the weekly ranking row for the current user from the RankMy of WeakRankingLoadManager.
    /// The thumbnail uses ManagerId padded to two digits (7 becomes "img_char_thumb07"), the league
    /// icon uses LeagueRank the same way, and the photo texture is hidden so the sprite thumbnail
    /// shows instead.
    /// </summary>
    private void UpdateMyWeakInfoUI()
    {
        RankingResultData data = WeakRankingLoadManager.GetInstance().RankMy;

        //리그&점수 정보 UI
        this.labelNameRank.text = data.Id;
        this.labelWeekRankPoint.text = data.RankingPoint.ToString();
        objUserRankKakao.Find("obj_user_info/spr_photo/spr_char_thum").GetComponent<UISprite>().spriteName = string.Format("img_char_thumb{0:00}", data.ManagerId);
        objUserRankKakao.Find("obj_user_info/spr_icon").GetComponent<UISprite>().spriteName = string.Format("LeagueIcon_{0:00}", data.LeagueRank);
        objUserRankKakao.Find("obj_user_info/spr_photo/tex_char_thum").gameObject.SetActive(false);

        //랭킹버튼 UI
        this.UpdateRankItem(objUserRankKakao, data.Rank - 1);
    }
    /// <summary>
    /// Same as the weekly version but reads TotalRankingLoadManager. It also sets the league title
    /// mark on the sibling obj_league node, reached through objUserRankTotal.parent. Unlike the
    /// weekly row, it does not hide the photo texture.
    /// </summary>
    private void UpdateMyTotalInfoUI()
    {
        RankingResultData data = TotalRankingLoadManager.GetInstance().RankMy;

        //리그&점수 정보 UI
        this.labelNameTotalRank.text = data.Id;
        this.labelWeakTotalRankPoint.text = data.RankingPoint.ToString();
		objUserRankTotal.Find("obj_user_info/spr_photo/spr_char_thum").GetComponent<UISprite>().spriteName = string.Format("img_char_thumb{0:00}", data.ManagerId);
		objUserRankTotal.Find("obj_user_info/spr_icon").GetComponent<UISprite>().spriteName = string.Format("LeagueIcon_{0:00}", data.LeagueRank);
		objUserRankTotal.parent.Find("obj_league/spr_league_title").GetComponent<UISprite>().spriteName = string.Format("LeagueMark_{0:00}", data.LeagueRank);
        //랭킹버튼 UI
		this.UpdateTotalRankItem(objUserRankTotal, data.Rank);
    }

	//유저 정보
	private void UpdateCharInfoUI()
	{
        //리그정보
        this.labelNameMain.text = UserDataManager.GetInstance().GetCharName();
        this.labelInfoName.text = UserDataManager.GetInstance().GetCharName();

        this.labelRankPointMain.text = UserDataManager.GetInstance().GetRankPoint().ToString();
        this.labelInfoRankpoint.text = UserDataManager.GetInstance().GetRankPoint().ToString();

        // The best-week block shows LastRP and the win ratio of the best record, not of the
        // current week.
        this.labelWeekBestRankPoint.text = UserDataManager.GetInstance().GetBestRecord().LastRP.ToString();
        this.labelWeekBestWinRatio.text = UserDataManager.GetInstance().GetBestRecord().GetWinRatio();
        this.labelInfoWinRatio.text = UserDataManager.GetInstance().GetRecordWeek().GetWinRatio();
        this.labelTotalWinRatio.text = UserDataManager.GetInstance().GetRecordTotal().GetWinRatio();

        // Each group of three writes the draw, win and lose counts into a three-digit holder.
        // UpdateRecordUI clamps each count to 0..999 and swallows lookup errors.
        this.UpdateRecordUI(objRecordDrawMain, UserDataManager.GetInstance().GetRecordWeek().GetDrawCnt());
        this.UpdateRecordUI(objRecordWinMain, UserDataManager.GetInstance().GetRecordWeek().GetWinCnt());
        this.UpdateRecordUI(objRecordLoseMain, UserDataManager.GetInstance().GetRecordWeek().GetLoseCnt());

        this.UpdateRecordUI(objInfoDraw, UserDataManager.GetInstance().GetRecordWeek().GetDrawCnt());
        this.UpdateRecordUI(objInfoWin, UserDataManager.GetInstance().GetRecordWeek().GetWinCnt());
        this.UpdateRecordUI(objInfoLose, UserDataManager.GetInstance().GetRecordWeek().GetLoseCnt());

        this.UpdateRecordUI(objWeekRecordDrawInfo, UserDataManager.GetInstance().GetRecordWeek().GetDrawCnt());
        this.UpdateRecordUI(objWeekRecordWinInfo, UserDataManager.GetInstance().GetRecordWeek().GetWinCnt());
        this.UpdateRecordUI(objWeekRecordLoseInfo, UserDataManager.GetInstance().GetRecordWeek().GetLoseCnt());

        this.UpdateRecordUI(objBestRecordDrawInfo, UserDataManager.GetInstance().GetBestRecord().GetDrawCnt());
        this.UpdateRecordUI(objBestRecordWinInfo, UserDataManager.GetInstance().GetBestRecord().GetWinCnt());
        this.UpdateRecordUI(objBestRecordLoseInfo, UserDataManager.GetInstance().GetBestRecord().GetLoseCnt());

        this.UpdateRecordUI(objTotalRecordDrawInfo, UserDataManager.GetInstance().GetRecordTotal().GetDrawCnt());
        this.UpdateRecordUI(objTotalRecordWinInfo, UserDataManager.GetInstance().GetRecordTotal().GetWinCnt());
        this.UpdateRecordUI(objTotalRecordLoseInfo, UserDataManager.GetInstance().GetRecordTotal().GetLoseCnt());
        
        // The thumbnail index is one-based here: NONE leaves 0, and otherwise the enum value is
        // increased by 1. For example, an enum value of 0 gives "img_char_thumb01".
        int imgNumber = 0;
        if (UserDataManager.GetInstance().GetCurrentEquippedChar() != CharacterType.NONE)
        {
            imgNumber = (int)UserDataManager.GetInstance().GetCurrentEquippedChar() + 1;
        }
        mainPanel.Find("obj_user_info/spr_user_photo/spr_char_thum").GetComponent<UISprite>().spriteName = string.Format("img_char_thumb{0:00}", imgNumber);

        UITexture logoTex = mainPanel.Find("obj_user_info/spr_user_photo/tex_char_thum").GetComponent<UITexture>();
        // Starts a request that loads the user's image URL into the photo texture, passing this
        // MonoBehaviour and the target UITexture.
        WebNetworkUtil.requestWithImage(UserDataManager.GetInstance().ImageURL, this, logoTex); 
        
        // 로비 승수 3자리
        char[] chars = UserDataManager.GetInstance().WinStreak.ToString().ToCharArray();
        // Reversal puts the ones digit at index 0, which maps to spr_num_1. Example: a streak of
        // 47 gives chars ['7','4'], so spr_num_1 gets "img_timenum2_07", spr_num_2 gets
        // "img_timenum2_04" and spr_num_3 is set to an empty sprite name. Values of 1000 or more
        // show only their lowest three digits.
        Array.Reverse(chars);

        for(int i = 0; i < 3; i++)
        {
            if(i < chars.Length)
                mainPanel.Find("obj_user_info/obj_win-streak/spr_num_" + (i+1)).GetComponent<UISprite>().spriteName = "img_timenum2_0" + chars[i];
            else
                mainPanel.Find("obj_user_info/obj_win-streak/spr_num_" + (i+1)).GetComponent<UISprite>().spriteName = string.Empty;
        }
        // 유저정보 승수 3자리
        chars = UserDataManager.GetInstance().BestWinStreak.ToString().ToCharArray();
        // Same three-slot, ones-first layout as the lobby streak above, applied to the best streak
        // in the info panel.
        Array.Reverse(chars);
        
        for(int i = 0; i < 3; i++)
        {
            if (i < chars.Length)
                objInfoBestWinStreak.Find("spr_num_" + (i + 1)).GetComponent<UISprite>().spriteName = "img_timenum2_0" + chars[i];
            else
                objInfoBestWinStreak.Find("spr_num_" + (i + 1)).GetComponent<UISprite>().spriteName = string.Empty;
        }

        int emblemNum = UserDataManager.GetInstance().Emblem;

        // mbEmblemEndAck is reset to false only for a positive emblem number. An emblem of 0 or
        // less leaves the flag as it was.
        if (emblemNum > 0)
        {
            this.mbEmblemEndAck = false; 
        }
        
        // % 100 keeps the last two decimal digits before appending to "img_emblem0". For example,
        // 105 gives "img_emblem05", while 12 gives "img_emblem012".
        sprEmblemSmall.spriteName = "img_emblem0" + emblemNum % 100;
        sprEmblemLarge.spriteName = "img_emblem0" + emblemNum % 100;
        sprLeagueIcon.spriteName = string.Format("LeagueIcon_{0:00}", UserDataManager.GetInstance().LeagueRank);
        mainPanel.Find("obj_user_info/obj_emblem/Sprite").GetComponent<UISprite>().spriteName = "img_emblem0" + emblemNum % 100;
	}

    /// <summary>
    /// Draws a count right-aligned in the three sprites spr_num_1..3. All three are hidden first,
    /// the count is clamped to 0..999, and the ones digit goes into spr_num_3. Example: 42 shows
    /// "img_resultnum2_04" in spr_num_2 and "img_resultnum2_02" in spr_num_3, with spr_num_1 left
    /// hidden; 0 shows a single "0". Any exception, such as a missing child, is caught and ignored,
    /// leaving whatever was set before it.
    /// </summary>
    private void UpdateRecordUI(Transform obj, int num)
    {
        try
        {
            UISprite[] record = new UISprite[3];
   
            for (int i = 0; i < record.Length; i++) 
            {
                record[i] = obj.Find("spr_num_" + (i + 1).ToString()).GetComponent<UISprite>();
                record[i].gameObject.SetActive(false);
            }

            // The clamp keeps arr.Length at 3 or less, so the record indices below stay within the
            // array.
            if (num > 999)
                num = 999;
            else if (num < 0)
                num = 0;

            char[] arr = num.ToString().ToCharArray();

            for (int i = 0; i < arr.Length; i++) 
            {
                if (record.Length - 1 - i < record.Length)
                {
                    record[record.Length - 1 - i].spriteName = "img_resultnum2_0" + arr[arr.Length - 1 - i].ToString();
                    record[record.Length - 1 - i].gameObject.SetActive(true);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    //BallLobby 메인 UI에 남은 시간 표시
    private void UpdateBallLabelTimeCount( int secondTime)
    {
        // Formats seconds as minutes and zero-padded seconds; for example, 125 becomes 2 and 5 and
        // shows "2:05". Minutes are not wrapped, so 4500 shows "75:00". labelBallTime is also
        // written by UpdateBallUI, so whichever runs last decides the text.
        int leftSecondTime = secondTime;
        int leftMinute = leftSecondTime / 60;
        int leftSecond = leftSecondTime % 60;

        string strTime = string.Format("{0:0}:{1:00}", leftMinute, leftSecond);

        labelBallTime.text = strTime;
    }

    /// <summary>
    /// Fills the user half of the ready screen. When no character is equipped, the character sprite
    /// is left as it was. The record order here is win, lose, draw, each a three-digit holder via
    /// UpdateRecordUI.
    /// </summary>
    private void UpdateReadyUserUI()
    {
        CharacterType charType = UserDataManager.GetInstance().GetCurrentEquippedChar();

        labelNameReady.text = UserDataManager.GetInstance().GetCharName();
        
        if (charType != CharacterType.NONE)
        {
            string equippedCharSprName = CharacterLoadManager.GetInstance().GetCharacterData(charType).GetMainImg();
            sprUserCharReady.spriteName = equippedCharSprName;
        }
            
        this.UpdateRecordUI(objUserRecordWinReady, UserDataManager.GetInstance().GetRecordWeek().GetWinCnt());
        this.UpdateRecordUI(objUserRecordLoseReady, UserDataManager.GetInstance().GetRecordWeek().GetLoseCnt());
        this.UpdateRecordUI(objUserRecordDrawReady, UserDataManager.GetInstance().GetRecordWeek().GetDrawCnt());

        int emblemNum = UserDataManager.GetInstance().Emblem;
        // The emblem uses the same last-two-digits rule as the lobby emblem.
        readyAniNode.Find("obj_img_user/bar_info/obj_emblem/spr_emblem").GetComponent<UISprite>().spriteName = "img_emblem0" + emblemNum % 100;

        //연승정보
        char[] chars = UserDataManager.GetInstance().WinStreak.ToString().ToCharArray();
        // Same reversed three-slot streak layout as the lobby, written into objUserWinStreak.
        Array.Reverse(chars);

        for (int i = 0; i < 3; i++)
        {
            if (i < chars.Length)
                objUserWinStreak.Find("spr_num_" + (i + 1)).GetComponent<UISprite>().spriteName = "img_timenum2_0" + chars[i];
            else
                objUserWinStreak.Find("spr_num_" + (i + 1)).GetComponent<UISprite>().spriteName = string.Empty;
        }
    }

    /// <summary>
    /// Fills the enemy half of the ready screen from EnemyDataManager. Unlike the user half, the
    /// character lookup is made without a NONE check, so EnemyChar must resolve to character data.
    /// </summary>
    public void UpdateReadyEnemyUI()
    {
        string enemyCharSprName = CharacterLoadManager.GetInstance().GetCharacterData(EnemyDataManager.GetInstance().EnemyChar).GetMainImg();
        sprEnemyCharReady.spriteName = enemyCharSprName;

        this.labelEnemyNameReady.text = EnemyDataManager.GetInstance().Name;
        
        this.UpdateRecordUI(objEnemyRecordWinReady, EnemyDataManager.GetInstance().WinCnt);
        this.UpdateRecordUI(objEnemyRecordLoseReady, EnemyDataManager.GetInstance().LoseCnt);
        this.UpdateRecordUI(objEnemyRecordDrawReady, EnemyDataManager.GetInstance().DrawCnt);

        //엠블럼 UI
        int emblemNum = EnemyDataManager.GetInstance().Emblem;
        readyAniNode.Find("obj_img_enemy/bar_info/obj_emblem/spr_emblem").GetComponent<UISprite>().spriteName = "img_emblem0" + emblemNum % 100;

        //연승정보
        char[] chars = EnemyDataManager.GetInstance().WinStreak.ToString().ToCharArray();
        // The ones digit goes into spr_num_1; slots beyond the streak's digit count are cleared.
        Array.Reverse(chars);

        for (int i = 0; i < 3; i++)
        {
            if (i < chars.Length)
                objEnemyWinStreak.Find("spr_num_" + (i + 1)).GetComponent<UISprite>().spriteName = "img_timenum2_0" + chars[i];
            else
                objEnemyWinStreak.Find("spr_num_" + (i + 1)).GetComponent<UISprite>().spriteName = string.Empty;
        }
    }

    //메일창 갱신
    private void UpdateMailCountUI()
    {
        // The mail badge is shown only for a positive count. For zero or less it is hidden and its
        // label is left unchanged.
        if(UserDataManager.GetInstance().MailCount > 0)
        {
            sprMailCount.gameObject.SetActive(true);
            // Concatenating with string.Empty turns the count into its decimal text.
            labelMailCount.text = string.Empty + UserDataManager.GetInstance().MailCount;
        }
		else
		{
            sprMailCount.gameObject.SetActive(false);
        }
    }

    //강화석 UI갱신
	private void UpdateCashUI()
    {
        // Reads the balance straight from UserDataManager, so this must run after any
        // SetCashAmount for the label to match.
        labelCash.text = UserDataManager.GetInstance().GetCashAmount().ToString();
    }

    //코인UI 갱신
    private void UpdateCoinUI()
    {
        labelCoin.text = UserDataManager.GetInstance().GetCoinAmount().ToString();
    }

    //공UI 갱신
    private void UpdateBallUI()
    {
        // Hides every top ball icon, then shows one per ball up to a cap of 5, while the label
        // shows the full count (for example, 8 balls gives "x8" with five icons). The loop indexes
        // sprsComTopBall directly, so the list needs at least min(count, 5) entries. A zero or
        // negative count shows no icons.
        foreach (GameObject go in this.sprsComTopBall)
        {
            go.SetActive(false);
        }
        //공 갯수
        int ballRemain = UserDataManager.GetInstance().GetBallAmount();
        labelBallTime.text = "x" + ballRemain.ToString();

        if (ballRemain > 5)
            ballRemain = 5;

        for (int i = 0; i < ballRemain; i++)
        {
            sprsComTopBall[i].SetActive(true);
        }
    }

    //아이템 구매 후 인벤토리 갱신
    private void UpdateInventoryItemAmount(int amount, Transform parent)
    {
		// Draws the absolute value of amount to the left of spr_multi_sign, 13 units per digit,
		// ones digit nearest the sign. Example: 25 with the sign at x 0 puts "5" at -13 and "2" at
		// -26, both at y -16. The sign of amount itself is not shown.
		Transform anchor = parent.Find("spr_multi_sign");
        string sAmount = Mathf.Abs(amount).ToString();
        for (int i = 0; i < sAmount.Length; i++)
        {
            char[] arr = sAmount.ToCharArray();
            GameObject go = Instantiate(Resources.Load("Prefab/pre_shop_item_amount_num")) as GameObject;
            go.transform.parent = parent;
			go.transform.localPosition = new Vector3(anchor.localPosition.x - 13 * (i + 1) , -16f, 0f);
            go.transform.localScale = Vector3.one;
			go.transform.Find("spr_num").GetComponent<UISprite>().spriteName = imgPath_shopItemAmountNum + arr[sAmount.Length - i - 1];
        }
    }

    //시간아이템
    private void UpdateInventoryItemTime(int time, Transform parent)
    {
        // A positive time uses sprite "num_itemsec_10" for the sign, and zero or negative uses
        // "num_itemsec_11". The digits are then drawn from the absolute value.
        UISprite sprSign = parent.Find("spr_sign").GetComponent<UISprite>();
        if (time > 0)
        {
            sprSign.spriteName = "num_itemsec_10";
        }
        else
        {
            sprSign.spriteName = "num_itemsec_11";
        }

        string sAmount = Mathf.Abs(time).ToString();
        for (int i = 0; i < sAmount.Length; i++)
        {
            char[] arr = sAmount.ToCharArray();
            GameObject go = Instantiate(Resources.Load("Prefab/pre_inventory_time_num")) as GameObject;
            go.transform.parent = parent;
            // Digits step left from x=49 by 10 per digit, ones digit first.
            go.transform.localPosition = new Vector3(49 - 10 * i, sprSign.transform.localPosition.y, 0);
            go.transform.localScale = Vector3.one;
            go.transform.Find("spr_num").GetComponent<UISprite>().spriteName = "num_itemsec_0" + arr[sAmount.Length - i - 1];
        }

        //위치조정
        sprSign.transform.localPosition = new Vector3(49 - sAmount.Length * 10, sprSign.transform.localPosition.y, 0);
    }

    /// <summary>
    /// Updates one character slot, using the same index into the user's bought-character list and
    /// characterItemList, so both lists must share their order. For an owned type the type sprite
    /// is hidden, and a count label is shown only when the owned object's Index is 500 or more. For
    /// an unowned type the count is hidden and the type sprite shown.
    /// </summary>
    private void SetCharTypeUINormalization(int index)
    {
        // UI갱신
        int boughtCharArrIndex = index;
        CharacterObject boughtCharObj = UserDataManager.GetInstance().GetBoughtChar(boughtCharArrIndex);
        CharacterType type = boughtCharObj.CharType;
        if (UserDataManager.GetInstance().IsBoughtThisChar(type, false))
        {
            CharacterObject charObj = UserDataManager.GetInstance().GetBougthThisChar(type);
            // When Index is below 500, label_count is not touched and keeps its previous active
            // state.
            if (charObj.Index >= 500)
            {
                characterItemList[index].transform.Find("anchor/label_count").gameObject.SetActive(true);
                characterItemList[index].transform.Find("anchor/label_count").GetComponent<UILabel>().text = string.Empty + charObj.Count;
            }
            characterItemList[index].transform.Find("anchor/spr_char_type").gameObject.SetActive(false);
        }
        else
        {
            characterItemList[index].transform.Find("anchor/label_count").gameObject.SetActive(false);
            characterItemList[index].transform.Find("anchor/spr_char_type").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Everything under anchor is deactivated first and readyPanel is activated afterwards. This
    /// order leaves the ready panel visible even if it sits under anchor. The user and enemy halves
    /// are then filled.
    /// </summary>
    private void UpdateReadyUI()
    {
        UIUtil.SetAllActive(anchor, false);
        this.readyPanel.gameObject.SetActive(true);

        this.UpdateReadyUserUI();
        this.UpdateReadyEnemyUI();
    }

    /* 재화 얻음 or 잃음 */
    private void ConsumeCash(int amount)
    {
        // Subtracts without a floor check, so a balance can go negative, and a negative amount
        // adds instead. The label is refreshed afterwards from the stored value.
        int cash = UserDataManager.GetInstance().GetCashAmount();
        UserDataManager.GetInstance().SetCashAmount(cash - amount);

        this.UpdateCashUI();
    } 

    private void ConsumeCoin(int amount)
    {
        // Same pattern as ConsumeCash for coins: store the difference, then redraw from the
        // manager.
        int coin = UserDataManager.GetInstance().GetCoinAmount();
        UserDataManager.GetInstance().SetCoinAmount(coin - amount);

        this.UpdateCoinUI();
    }

    private void ConsumeBall()
    {
        // The full check runs before the decrement, so a new time stamp is set only when the balls
        // were in the full state at the moment one is used.
        if (UserDataManager.GetInstance().IsBallUIFull())
        {
            timeStampMgr.CallbackSetNewTimeStamp();
        }

        UserDataManager.GetInstance().SetBallAmount(UserDataManager.GetInstance().GetBallAmount() - 1);

        // Called after the decrement so the full-state check sees the new count.
        timeStampMgr.CallbackSetIsBallFull();

        this.UpdateBallUI();
    }

    private void BuyCash(ShopItemData data)
    {
        // Adds the shop item's amount to the stored cash, then redraws the label.
        int cash = UserDataManager.GetInstance().GetCashAmount();
        UserDataManager.GetInstance().SetCashAmount(cash + data.GetAmount());

        this.UpdateCashUI();
    }

    private void BuyCoin(ShopItemData data)
    {
        // Adds the shop item's amount to the stored coins, then redraws the label.
        int coin = UserDataManager.GetInstance().GetCoinAmount();
        UserDataManager.GetInstance().SetCoinAmount(coin + data.GetAmount());

        this.UpdateCoinUI();
    }

    private void BuyBall(ShopItemData data)
    {
        int ballAmount = UserDataManager.GetInstance().GetBallAmount();
        // After adding balls, the full-state callback rechecks the count, since a purchase can
        // push it to or past the full state.
        UserDataManager.GetInstance().SetBallAmount(ballAmount + data.GetAmount());

        timeStampMgr.CallbackSetIsBallFull();

        this.UpdateBallUI();
    }

    /// <summary>
    /// Records the special item purchase in UserDataManager, then clears and rebuilds the inventory
    /// scroll content so it reflects the new items.
    /// </summary>
    private void BuyItem(ShopItemSpecialData data)
    {
        //처리
        UserDataManager.GetInstance().BuySpecialItem(data);

        //인벤토리 갱신
        this.RemoveOldItemInventory();
        this.MakeInfoInventory();
    }

    /// <summary>
    /// Adds and equips the bought character, then reruns the click handler for the currently
    /// selected slot and the equipped-character refresh so both views pick up the new ownership.
    /// </summary>
    private void BuyChar(ShopItemCharData data)
    {
        CharacterType type = data.GetSubItemType();
        UserDataManager.GetInstance().AddThisChar(type);
        UserDataManager.GetInstance().EquipThisChar(type);

        //룸 UI 갱신 
        this.CallbackClickedChar(this.selectedItemIndex);
        this.UpdateEquippedCharUI();
    }

    private void RemoveOldItemInventory()
    {
        // Destroy is deferred to the end of the frame, so the old children are still under the
        // scroll panel when the rebuild right after runs.
        foreach (Transform t in this.scrollPanelInfoInventory.transform)
        {
            DestroyObject(t.gameObject);
        }
    }

    private void RemoveOldCharacter()
    {
        // Destroys every child of the character info scroll panel; the removal takes effect at the
        // end of the frame.
        foreach (Transform t in this.scrollPanelCharInfo.transform)
        {
            DestroyObject(t.gameObject);
        }
    }

    private void RemoveMessageScroll()
    {
		// Finds the message scroll view by name under the message popup and destroys all of its
		// children.
		Transform trans = popupMessagePanel.Find("Panel_Scroll_Message");
        UIScrollView scroll = trans.GetComponent<UIScrollView>();
        foreach (Transform t in scroll.transform)
        {
            DestroyObject(t.gameObject);
        }
    }

    /// <summary>
    /// Hides the message, option and mission popups when they are active in the hierarchy. A popup
    /// under an inactive parent is left alone.
    /// </summary>
    public void ClosePanel()
    {
        if (popupMessagePanel.gameObject.activeInHierarchy)
        {
            popupMessagePanel.gameObject.SetActive(false);
        }
        if (popupOptionPanel.gameObject.activeInHierarchy)
        {
            popupOptionPanel.gameObject.SetActive(false);
        }
        if (popupMissionPanel.gameObject.activeInHierarchy)
        {
            popupMissionPanel.gameObject.SetActive(false);
        }
    }

    public void SetTouchable(bool touchable)
    {
        this.SetBtnTouchable(touchable);
    }

    /// <summary>
    /// Enables or disables the controls of each panel that is currently active in the hierarchy.
    /// Controls on inactive panels keep their last state, so after switching panels this must be
    /// called again for the new panel to match.
    /// </summary>
    private void SetBtnTouchable(bool touchable)
    {
        if (comPanel.gameObject.activeInHierarchy)
        {
            // common
            this.btnHome.isEnabled = touchable;
            this.btnMessage.isEnabled = touchable;
            this.btnOption.isEnabled = touchable;
            this.btnMission.isEnabled = touchable;
            this.btnTutorial.isEnabled = touchable;
            this.btnGotcha.isEnabled = touchable;
            this.btnBuyBall.isEnabled = touchable;
            this.btnBuyCash.isEnabled = touchable;
            this.btnBuyCoin.isEnabled = touchable;
            this.btnInfo.isEnabled = touchable;
            this.btnShop.isEnabled = touchable;

            foreach (UIToggle btn in this.btnsComBottomList)
            {
                btn.gameObject.GetComponent<UIButton>().isEnabled = touchable;
            }
        }

        if (mainPanel.gameObject.activeInHierarchy)
        {
            //main
            this.scrollBarMainRank.enabled = touchable;
            this.btnStart.isEnabled = touchable;

            foreach(UIScrollView scroll in this.scrollPanelMainRank)
            {
                scroll.enabled = touchable;
            }

            foreach(UIImageButton btn in this.btnsRankVSList)
            {
                btn.isEnabled = touchable;
            }

            foreach(UIButton btn in this.btnsRankSentBallList )
            {
                btn.isEnabled = touchable;
            }

            foreach(UIToggle btn in this.btnsRankingList)
            {
                btn.enabled = touchable;
            }
        }

        if (infoPanel.gameObject.activeInHierarchy)
        { // info
            this.scrollPanelCharInfo.enabled = touchable;
            this.scrollBarCharInfo.enabled = touchable;

            this.btnCharPurchase.isEnabled = touchable;

            this.scrollBarInventory.enabled = touchable;
            this.scrollBarChar.enabled = touchable;
            this.scrollPanelInfoInventory.enabled = touchable;
            // scrollPanelCharInfo is set twice in this block with the same value.
            this.scrollPanelCharInfo.enabled = touchable;

            foreach (UIToggle btn in this.btnsInventoryList)
            {
                btn.gameObject.GetComponent<UIButton>().isEnabled = touchable;
            }

            foreach (GameObject go in this.characterItemList)
            {
                go.GetComponent<Collider>().enabled = touchable;
            }
        }

        if (invitePanel.gameObject.activeInHierarchy)
        {
            //invite
            this.scrollPanelInvite.enabled = touchable;
            this.scrollBarInvite.enabled = touchable;

            foreach (UIImageButton btn in this.btnsInviteList)
            {

            }
        }
        if (shopPanel.gameObject.activeInHierarchy)
        {
            //shop
            this.btnShopBuy.isEnabled = touchable;
            foreach (GameObject go in this.shopScrollPanelsList)
            {
                go.GetComponent<UIScrollView>().enabled = touchable;
            }
            foreach (GameObject go in this.shopScrollBtnsList)
            {
                go.GetComponent<UIScrollBar>().enabled = touchable;
            }
            foreach (UIToggle btn in this.btnsShopTopList)
            {
                btn.gameObject.GetComponent<UIButton>().isEnabled = touchable;
            }

            // Walks one entry per ShopItemType value, so itemsShopList must have at least that
            // many entries. Null lists are skipped.
            int length = Enum.GetValues(typeof(ShopItemType)).Length;
            for (int i = 0; i < length; i++)
            {
                if (null != itemsShopList[i])
                {
                    foreach (GameObject go in this.itemsShopList[i])
                    {
                        go.GetComponent<Collider>().enabled = touchable;
                    }
                }
            }
        }

    }
    
    /// <summary>
    /// Resets the background sprite of every shop item, across all ShopItemType lists, to the
    /// normal "btn_chargebg" look.
    /// </summary>
    private void SetAllItemNormalization()
    {
        int length = Enum.GetValues(typeof(ShopItemType)).Length;
        for (int i = 0; i < length; i++)
        {
            this.SetItemNormalization(this.itemsShopList[i]);
        }
    }

    /// <summary>
    /// Resets each character slot background to the normal "btn_chathum" sprite.
    /// </summary>
    private void SetCharNormalization(List<GameObject> list)
    {
        foreach (GameObject go in list)
        {
            Transform trans = go.transform.Find("anchor/spr_bg");
            trans.GetComponent<UISprite>().spriteName = "btn_chathum";
        }
    }

    private void SetItemNormalization(List<GameObject> list)
    {
        foreach (GameObject go in list)
        {
            Transform trans = go.transform.Find("anchor/spr_bg");
            trans.GetComponent<UISprite>().spriteName = "btn_chargebg";
        }
    }

    /// <summary>
    /// Creates a popup of type T under the anchor through UIUtil, then passes obj to it through
    /// SetObject.
    /// </summary>
    private void MakePopup<T>(object obj) where T : PopupBase
    {
        GameObject go = UIUtil.MakePopup<T>(anchor.transform);
        go.GetComponent<T>().SetObject(obj);
    }

    //상점 아이템 설명
    private void InitShopItemInfo()
    {
        // Clears the shop description label.
        labelShopInfo.text = string.Empty;
    }

    private void UpdateShopItemInfo()
    {
        // Converts selectedItemType to ShopItemType by its name, so the two enums must share
        // member names; otherwise Enum.Parse throws ArgumentException.
        ShopItemType type = (ShopItemType)Enum.Parse(typeof(ShopItemType), selectedItemType.ToString());
        int index = selectedItemIndex;

        List<ShopItemData> list = ShopItemLoadManager.GetInstance().GetItemList(type);
        // selectedItemIndex must be a valid index into the list for that type.
        ShopItemData data = list[index];

        string str = string.Empty;

        labelShopInfo.transform.localPosition = new Vector3(0f, 0f);
        // For characters the label shows only the intro text. For other items the localized
        // wrapper, formatted with the item name, is colored orange and put in front of the intro
        // with one space between them.
        if (type == ShopItemType.CHAR)
        {
            str = string.Format(TextLoadManager.GetInstance().LocaleText("~shopwrapperchar"), data.GetName());
            labelShopInfo.text = data.GetIntro();
        }
        else
        {
            str = string.Format(TextLoadManager.GetInstance().LocaleText("~shopwrapper"), data.GetName());
            
            string colorName = Util.SetStringColorOrange(str);
            string colorDesc = string.Format("{0} {1}", colorName, data.GetIntro());
            labelShopInfo.text = colorDesc;
        }
    }

    /// <summary>
    /// Shows the item info popup, plays its default Animation, and fills the name and info labels.
    /// The type comes from the bought item at index, and the text from SpecialItemLoadManager data
    /// for that type.
    /// </summary>
    public void CallbackOpenInventoryItemPopup(int index)
    {
        this.popupItemInfo.SetActive(true);
        this.popupItemInfo.GetComponent<Animation>().Play();
        SpecialItemType type = UserDataManager.GetInstance().GetBoughtItems()[index].GetItemType(); 
        SpecialItemData data = SpecialItemLoadManager.GetInstance().GetItemData(type);

        this.labelPopupItemName.text = data.GetName();
        this.labelPopupItemInfo.text = data.GetInfo();
    }

    public void CallbackCloseInventoryItemPopup(int index)
    {
        // Hides the item info popup.
        this.popupItemInfo.SetActive(false);
    }

    //Ready
    public void CallbackBtnReady()
    {
        // Does nothing until an enemy name is set. When the ball count is exactly 0, all buttons
        // are disabled and the lack-of-ball popup is shown. Otherwise, IsAIChecking sends a UDP
        // ready request, and the other case starts a single game through the web request below.
        if (!string.IsNullOrEmpty(EnemyDataManager.GetInstance().Name) )
        {
            if (UserDataManager.GetInstance().GetBallAmount() == 0)
            {
                this.SetBtnTouchable(false);
                UIUtil.MakePopup<PopupAlarmLackOfBaseBall>(anchor.transform);
            }
            else
            {
                if (EnemyDataManager.GetInstance().IsAIChecking)
                {
                    UdpNetworkManager.GetInstance().SendBasePacket(PacketType.PACKET_GAME_READY_REQ);

                }
                else //AI 취급 X
                {
                    this.CallbackSingleReady();
                }
            }
        }

    }

	public void CallbackSingleReady()
	{
        // Sends the client ID as "SRID" in a JSON body to "single_gamestart". SingleStartCallback
        // handles the reply, and mLoadingPanel is passed along with the request.
        JSONClass json = new JSONClass();

        json["SRID"] = UserDataManager.GetInstance().ClientID;

        WebNetworkUtil.requestWithString("single_gamestart", json.ToString(), this, SingleStartCallback, mLoadingPanel);
    }
}
