/*
 * Decides whether a computer player uses its ball, bat and disturbance items, starting from three
 * of each. Each check first forces use when the remaining count equals a target based on
 * mgrMas.GetGameCount(). Otherwise it falls back to a coin flip, which for disturbance happens
 * only from game count 4 on. Use* methods decrement the counts and CallbackInit refills them.
 */
using UnityEngine;

public class AILogicUseItem 
{
    private const int USE_DISTURBANCE_ITEM_GAME_COUNT = 5;
    private int usableBallItemCount;
    private int usableBatItemCount;
    private int usableDisturbanceItemCount;
    private GameManagerMaster mgrMas;

    public AILogicUseItem(GameManagerMaster mas)
    {
        mgrMas = mas;
        Init();
    }
    private void Init()
    {
        usableBallItemCount = 3;
        usableBatItemCount = 3;
        usableDisturbanceItemCount = 3;
    }
    public void CallbackInit()
    {
        Init();
    }
	
	/* 아이템 사용 알고리즘 */
	public bool IsBatItemUsable()
    {
        // Returns false once no uses are left.
        if (usableBatItemCount > 0)
        {
            int currentCount = mgrMas.GetGameCount();
            if (currentCount > 8)
            {
                // Uses are forced when the remaining count matches the games left before 9 or 15.
                // For example, game count 6 with 3 left gives 9 - 6 = 3, so the check returns
                // true.
                if (15 - currentCount == usableBatItemCount)
                {
                    return true;
                }
            }
            else
            {
                if (9 - currentCount == usableBatItemCount)
                {
                    return true;
                }
            }
            // Random.Range(0, 2) gives 0 or 1, so this is an even chance.
            int rand = Random.Range(0, 2);
            if (rand == 0)
            {
                return true;
            }
            return false;
        }
        return false;
    }
    public bool IsBallItemUsable()
    {
        if (usableBallItemCount > 0)
        {
            int currentCount = mgrMas.GetGameCount();
            if (currentCount > 8)
            {
                if (15 - currentCount == usableBallItemCount)
                {
                    return true;
                }
            }
            else
            {
                if (9 - currentCount == usableBallItemCount)
                {
                    return true;
                }
            }
            int rand = Random.Range(0, 2);
            if (rand == 0)
            {
                return true;
            }
            return false;
        }
        return false;
    }
    public bool IsDisturbanceItemUsable()
    {
        if(usableDisturbanceItemCount > 0)
        {
            int currentCount = mgrMas.GetGameCount();
            if (currentCount >= 9)
            {
                  
                if (15 - currentCount == usableDisturbanceItemCount)
                {
                    return true;
                }
            }
            else
            {
                if(9 - currentCount == usableDisturbanceItemCount)
                {
                    return true;
                }
            }
            // Before game count 4, only the forced-use rule can return true.
            if (currentCount >= 4)
            {
                int rand = Random.Range(0, 2);
                if (rand == 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        return false;
    }
    /// <summary>
    /// Each use lowers the matching count, and the usable check returns false once it reaches zero.
    /// </summary>
    public void UseBallItem()
    {
        usableBallItemCount -= 1;
    }
    public void UseBatItem()
    {
        usableBatItemCount -= 1;
    }
    public void UseBdisturbanceItem()
    {
        usableDisturbanceItemCount -= 1;
    }
}
