/*
 * Holds a single iOSManager component, created lazily on a new GameObject named iOSManager, which
 * stores a log string.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using SimpleJSON;

public class iOSManager : MonoBehaviour
{
    static iOSManager _instance;

    PurchaseDelegate   completeCallback;
    PurchaseDelegate   failedCallback;


    private string strLog	= "Unity3D iOS In App Purchase Sample";


    public static iOSManager GetInstance()
    {
        // Unlike ISingleton, no existing scene instance is searched for, and the object is not
        // kept across scene loads.
        if (_instance == null)
        {
            GameObject obj = new GameObject("iOSManager");
            _instance = obj.AddComponent<iOSManager>();
        }
        return _instance;
    }



    public void SetLog(string _strLog)
    {
        strLog = _strLog;
    }

    public string GetLog()
    {
        return strLog;
    }
}
