/*
 * Static yes-or-no tests on the HR, HIT and OU totals of a GameResultData, plus a membership test
 * for a list of AniSceneNameType values. HasReachAni is true for three HR, three HIT, or one HR
 * with two HIT. HasPitchAni is false only for exactly one HIT with no HR and no OU. HasThreeOutAni
 * needs exactly three OU.
 */
using System.Collections.Generic;

public class AniSceneNameEnumManager
{
    public static bool HasReachAni(GameResultData resData)
    {
        ///HR3
        //HIT3
        ///HR1 + HIT2
        if (resData.GetTotalHr() == 3 || resData.GetTotalHit() == 3 || (resData.GetTotalHr() == 1 && resData.GetTotalHit() == 2))
        {
            return true;
        }
        
        return false;
    }

    public static bool HasPitchAni(GameResultData resData)
    {
        ///HIT1 + HR0 + OU0
        if (resData.GetTotalHit() == 1 && resData.GetTotalHr() == 0 && resData.GetTotalOu() == 0)
        {
            return false;
        }

        return true;
    }

    public static bool HasThreeOutAni(GameResultData resData)
    {
        ///OU3

        if (resData.GetTotalOu() == 3)
        {
            return true;
        }
        return false;
    }

    public static bool IsExist(List<AniSceneNameType> List, AniSceneNameType type)
    {
        foreach(AniSceneNameType _t in List)
        {
            if (_t == type)
            {
                return true;
            }
        }
        return false;
    }
}
