/*
 * Shows a blinking-eye overlay for the current character. A NONE type hides the overlay and stops
 * the blink loop. Any other type loads that character's two eye-close sprite names and restarts
 * the loop. Each cycle waits 3 s, then shows sprite A, B, A for 0.02, 0.06 and 0.02 s, and hides
 * the overlay again.
 */
using UnityEngine;
using System.Collections;

public class CharacterEyeCloseEffect : MonoBehaviour
{
    public GameObject objCloseEye;

    string eyeCloseAImg;
    string eyeCloseBImg;	

    // Use this for initialization
    void Start()
    {
        objCloseEye.SetActive(false);
    }

    public void CallbackEyeClose(CharacterType currentCharType)
    {
        if(currentCharType == CharacterType.NONE)
        {
            objCloseEye.SetActive(false);

            // Stopping by string name only affects coroutines started by the same name, which is
            // why the loop is started with a string below.
            StopCoroutine("EyeCloseEffect");             
        }
        else
        {
            objCloseEye.SetActive(true);
            // The sprite names must be set before the loop restarts, because the loop reads these
            // fields on every blink.
            SetCloseEyeImgPath(currentCharType);
            // Stopping first ensures only one loop runs after a character change; two loops would
            // interleave their frames.
            StopCoroutine("EyeCloseEffect");
            StartCoroutine("EyeCloseEffect");     
        }
    }

    private void SetCloseEyeImgPath(CharacterType currentCharType)
    {
        CharacterData characterData = CharacterLoadManager.GetInstance().GetCharacterData(currentCharType);
        eyeCloseAImg = characterData.GetEyeCloseAImg();
        eyeCloseBImg = characterData.GetEyeCloseBImg();
    }

    IEnumerator EyeCloseEffect()
    {
        // The overlay stays hidden for the 3 s between blinks.
        objCloseEye.SetActive(false);            

        while (true)
        {
            yield return new WaitForSeconds(3f);
            objCloseEye.SetActive(true);
            objCloseEye.GetComponent<UISprite>().spriteName = eyeCloseAImg;

            yield return new WaitForSeconds(0.02f);
            objCloseEye.GetComponent<UISprite>().spriteName = eyeCloseBImg;

            yield return new WaitForSeconds(0.06f);
            objCloseEye.GetComponent<UISprite>().spriteName = eyeCloseAImg;

            yield return new WaitForSeconds(0.02f);
            objCloseEye.SetActive(false);
        }            
    }


}
