/*
 * Forwards animation event callbacks to the GameManagerAni found at Start on the object tagged
 * "GM". The three reach-card callbacks start its CallbackReachCardEffect coroutine with index 0, 1
 * or 2.
 */
using UnityEngine;

public class CardAniClipManager : MonoBehaviour
{
    private GameManagerAni mgrAni;

    // Use this for initialization
    void Start()
    {
        mgrAni = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManagerAni>();
    }

    void CallbackPlayCardRepeatAni()
    {
        mgrAni.CallbackPlayCardRepeatAni();
    }

    void CallbackFinishCardAni()
    {
        mgrAni.CallbackFinishCardAni();
    }

    void CallbackFirstReachCardEffect()
    {
        mgrAni.StartCoroutine(mgrAni.CallbackReachCardEffect(0));
    }

    void CallbackSecondReachCardEffect()
    {
        mgrAni.StartCoroutine(mgrAni.CallbackReachCardEffect(1));
    }

    void CallbackThreeReachCardEffect()
    {
        mgrAni.StartCoroutine(mgrAni.CallbackReachCardEffect(2));
    }
}
