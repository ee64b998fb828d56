using System.Collections;
using UnityEngine;

/// <summary>
/// 컴퓨터 대전 상대.
/// Keeps its three secret digits, guesses through AILogic on its attack and spends its items
/// through AILogicUseItem, while GameManagerCom's turn clock runs. A turn ends through
/// GameManagerMaster.ConfirmNums, which stops whatever the PC still had going.
/// </summary>
public class PCEnemy : MonoBehaviour
{
	/// <summary>
	/// Seconds the PC thinks before it lays each card, drawn in this range; three cards stay
	/// within the 15 s turn unless the player's ball items cut the clock.
	/// </summary>
	const float MIN_SELECT_TIME = 0.5f;
	const float MAX_SELECT_TIME = 4f;
	/// <summary>
	/// No item in the last seconds of a turn, as the player's defence items are locked then.
	/// </summary>
	const float MIN_TIME_USE_ITEM = 3f;

	GameManagerMaster mgrMas;
	AILogic aiLogic;
	AILogicUseItem aiUseItem;

	int[] nums;

	void Awake()
	{
		nums = GameUtil.MakeRandomNumThree();
	}

	public void SetManagerMaster(GameManagerMaster mas)
	{
		mgrMas = mas;
		aiLogic = new AILogic(mas);
		aiUseItem = new AILogicUseItem(mas);
	}

	public void SetNums(int[] num)
	{
		nums = num;
	}

	public int[] GetNums()
	{
		return nums;
	}

	/// <summary>
	/// The next guess; AILogic reads the results of its earlier guesses from the master.
	/// </summary>
	public int[] SelectNum()
	{
		return aiLogic.SelectNum();
	}

	public void PlayMatch()
	{
		if (mgrMas.IsUserDefence())
		{
			StartCoroutine(PlayAttack());
		}
		else
		{
			StartCoroutine(PlayDefence());
		}
	}

	/// <summary>
	/// Lays the guess card by card, may add time with a bat item after the first card, then
	/// hands its guess to the master.
	/// </summary>
	IEnumerator PlayAttack()
	{
		int[] selNums = SelectNum();
		bool useItem = aiUseItem.IsBatItemUsable();

		for (int i = 0; i < selNums.Length; i++)
		{
			yield return new WaitForSeconds(Random.Range(MIN_SELECT_TIME, MAX_SELECT_TIME));
			mgrMas.EnemySelectNum(i);

			if (useItem)
			{
				useItem = false;
				UseBatItem();
			}
		}

		mgrMas.ConfirmNums(mgrMas.GetResult(selNums));
	}

	/// <summary>
	/// While the player guesses, the PC may cut the clock with a ball item and then disturb the
	/// screen.
	/// </summary>
	IEnumerator PlayDefence()
	{
		yield return new WaitForSeconds(Random.Range(MIN_SELECT_TIME, MAX_SELECT_TIME));
		if (aiUseItem.IsBallItemUsable() && mgrMas.GetLastTime() > MIN_TIME_USE_ITEM)
		{
			aiUseItem.UseBallItem();
			mgrMas.CallbackPCEnemyUseItem(SpecialItemEnumManger.GetDefaultBallItem(Random.Range(0, Util.DEFAULT_ITEM_CNT)));
		}

		yield return new WaitForSeconds(Random.Range(MIN_SELECT_TIME, MAX_SELECT_TIME));
		if (aiUseItem.IsDisturbanceItemUsable() && mgrMas.GetLastTime() > MIN_TIME_USE_ITEM)
		{
			aiUseItem.UseBdisturbanceItem();
			mgrMas.CallbackPCEnemyUseItem(Random.Range(0, 2) == 0 ? SpecialItemType.GANGSTER : SpecialItemType.LIGHT);
		}
	}

	void UseBatItem()
	{
		if (mgrMas.GetLastTime() > MIN_TIME_USE_ITEM)
		{
			aiUseItem.UseBatItem();
			mgrMas.CallbackPCEnemyUseItem(SpecialItemEnumManger.GetDefaultBatItem(Random.Range(0, Util.DEFAULT_ITEM_CNT)));
		}
	}

	/// <summary>
	/// Extra innings give the PC its items again.
	/// </summary>
	public void CallbackLogicItemInit()
	{
		aiUseItem.CallbackInit();
	}

	/// <summary>
	/// The clock ran out on the PC's attack: as for the player, the turn counts with no digits.
	/// </summary>
	public void CallbackPCUsedAllTime()
	{
		mgrMas.ConfirmNums(mgrMas.GetResult(new int[] { -1, -1, -1 }));
	}

	public void CallbackPCStopAllAction()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// The player cut the PC's clock with a ball item; the PC answers with a bat item if it may.
	/// </summary>
	public void PlayerUseBallItemTellPC()
	{
		if (aiUseItem.IsBatItemUsable())
		{
			UseBatItem();
		}
	}
}
