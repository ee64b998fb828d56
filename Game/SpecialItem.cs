/*
 * Records one special item type with a time value and an amount, both starting at 0. AddItemCount
 * and UseItem add or subtract the given amount, and Amount reads or replaces the same field.
 */
using System;
using UnityEngine;

[Serializable]
public class SpecialItem {

	private SpecialItemType mItemType;
	private int mItemTime;
	private int mAmount;

	public SpecialItem (SpecialItemType itemType){
		mItemType = itemType;
		mItemTime = 0;
		mAmount = 0;
	}


	public SpecialItemType GetItemType(){
		return mItemType;
	}

	public int GetItemTime(){
		return mItemTime;
	}
	public void SetItemTime(int time){
		mItemTime = time;
	}

	public int GetItemAmount(){
		return mAmount;
	}

	public void AddItemCount(int amount){
		mAmount += amount;
	}

	public void UseItem(int amount){
		mAmount -= amount;
	}

	public int Amount {
		get { return mAmount; }
		set { mAmount = value; }
	}
}
