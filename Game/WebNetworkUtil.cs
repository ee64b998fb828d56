/*
 * Sends form posts to the game's web server and caches downloaded images, both through Unity
 * coroutines run on a caller-supplied MonoBehaviour. Each request posts one form field named
 * "data" and hands the status and raw response text to the callback. The JSON "code" value is
 * passed on success, and 404 with the error text on failure. The image helpers look for a cached
 * copy in the temporary cache folder first and download it only if missing. If the MonoBehaviour
 * is disabled or destroyed, Unity stops the coroutine and no callback fires.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebNetworkUtil
{
    public delegate void webNetworkCallback(int statusCode, string jsonString);

    /// <summary>
    /// Built once when the class is first used; later changes to webHost do not update it.
    /// </summary>
    public static string liveServerUrl = ISingleton<GameSetting>.Instance.webHost + "/";
    //원래는 이런 static이 아닌 하지만 편의를 위해 이렇게 !
    public static void requestWithString(string url, string data, MonoBehaviour obj, webNetworkCallback callback)
    {
        // No loading indicator: the transform is passed only to fill the parameter and is never
        // touched when loadingValue is false.
        obj.StartCoroutine(tryWithString(url, data, obj, callback, obj.transform, false));
        
    }
    /// <summary>
    /// loadingTrans is shown before the post and hidden when it completes, whether or not it
    /// succeeded.
    /// </summary>
    public static void requestWithString(string url, string data, MonoBehaviour obj, webNetworkCallback callback,Transform loadingTrans)
    {
        obj.StartCoroutine(tryWithString(url, data, obj, callback, loadingTrans , true));

    }

 

    /// <summary>
    /// Relative url is appended to liveServerUrl; the callback runs exactly once, after the
    /// response arrives.
    /// </summary>
    static IEnumerator tryWithString(string url, string data, MonoBehaviour obj, webNetworkCallback callback, Transform loadingTrans,bool loadingValue)
    {
        
        if (loadingValue)
        {
            loadingTrans.gameObject.SetActive(true);

        }

        WWWForm form = new WWWForm();
        form.AddField("data", data);
        using (WWW www = new WWW(liveServerUrl + url, form))
        {

            yield return www;

            
            if (loadingValue)
            {
                loadingTrans.gameObject.SetActive(false);

            }

            // On success the status passed on is the JSON "code" field, not the HTTP status.
            if (www.error == null)
            {
                string _jsonString = www.text;
                var json = SimpleJSON.JSON.Parse(_jsonString);
                callback(json["code"].AsInt, _jsonString);
            }
            else
            {
                // Every transport or HTTP error is reported as 404, with the error text in place
                // of the JSON string.
                callback(404, www.error);
            }
        }
        if (loadingValue)
        {
            loadingTrans.gameObject.SetActive(false);

        }
        yield return true;
    }
    /// <summary>
    /// Same post as above without a loading indicator, routing success and failure to separate
    /// callbacks.
    /// </summary>
    public static void requestWithString(string url, string data, MonoBehaviour obj, webNetworkCallback successedCallback, webNetworkCallback failedCallback)
    {
        obj.StartCoroutine(tryWithString(url, data, obj, successedCallback, failedCallback));
    }
    static IEnumerator tryWithString(string url, string data, MonoBehaviour obj, webNetworkCallback successedCallback, webNetworkCallback failedCallback)
    {
        WWWForm form = new WWWForm();
        form.AddField("data", data);
        using (WWW www = new WWW(liveServerUrl + url, form))
        {
            yield return www;

            if (www.error == null)
            {
                string _jsonString = www.text;
                var json = SimpleJSON.JSON.Parse(_jsonString);
                successedCallback(json["code"].AsInt, _jsonString);
            }
            else
            {
                failedCallback(404, www.error);
            }
        }

        yield return true;
    }

    public static void requestWithImage(string url, MonoBehaviour obj,UITexture texture, GameObject disableObj)
    {
        if(!string.IsNullOrEmpty(url))
        {
            var segments = url.Split('/');
            var filename = segments.Last();
            if(File.Exists(Application.temporaryCachePath + "/" + filename))
            {
                texture.gameObject.SetActive(false);
                byte[] bytes = System.IO.File.ReadAllBytes(Application.temporaryCachePath + "/" + filename);
                // The 1×1 size is replaced when LoadImage reads the cached bytes.
                var tex = new Texture2D(1, 1);
                tex.LoadImage(bytes);
                texture.mainTexture = tex;
                disableObj.SetActive(false);
                texture.gameObject.SetActive(true);
            }
            else
            {
                obj.StartCoroutine(downloadImage(url, filename, texture, disableObj));
            }
        }
        else
        {
            // With no url, the texture is hidden and disableObj is shown in its place.
            texture.gameObject.SetActive(false);
            disableObj.SetActive(true);
        }
    }
    public static void requestWithImage(string url, MonoBehaviour obj, UITexture texture)
    {
        if (!string.IsNullOrEmpty(url))
        {
            var segments = url.Split('/');
            var filename = segments.Last();
            if (File.Exists(Application.temporaryCachePath + "/" + filename))
            {
                texture.gameObject.SetActive(false);
                byte[] bytes = System.IO.File.ReadAllBytes(Application.temporaryCachePath + "/" + filename);
                var tex = new Texture2D(1, 1);
                tex.LoadImage(bytes);
                texture.mainTexture = tex;
                texture.gameObject.SetActive(true);
            }
            else
            {
                obj.StartCoroutine(downloadImage(url, filename, texture));
            }
        }
        else
        {
            texture.gameObject.SetActive(false);
        }
    }
    static IEnumerator downloadImage(string url, string filename, UITexture texture, GameObject disableObj)
    {
        // Success caches the image and shows the texture; failure leaves the texture hidden and
        // shows disableObj.
        WWW www = new WWW(url);
        yield return www;
        texture.gameObject.SetActive(false);
        // An error status or a zero-length response counts as a failed download, and nothing is
        // written to the cache.
        if(www.error != null || www.size == 0)
        {
            disableObj.SetActive(true);
        }
        else
        {
            // Copied into an RGBA32 texture so it can be encoded to PNG. The cached file is
            // therefore always PNG bytes, whatever the URL's extension. Each read of www.texture
            // makes a new texture, so it is read once and destroyed after the copy.
            Texture2D downloaded = www.texture;
            Texture2D tmp_Tex = new Texture2D(downloaded.width, downloaded.height, TextureFormat.RGBA32, false);
            tmp_Tex.SetPixels(0, 0, downloaded.width, downloaded.height, downloaded.GetPixels());
            tmp_Tex.Apply();
            UnityEngine.Object.Destroy(downloaded);
            byte[] bytes = tmp_Tex.EncodeToPNG();
            System.IO.File.WriteAllBytes(Application.temporaryCachePath + "/" + filename, bytes);
            texture.mainTexture = tmp_Tex;
            texture.gameObject.SetActive(true);
            disableObj.SetActive(false);
        }
        www.Dispose();
    }
    /// <summary>
    /// Same download and cache as the overload above, but on failure the texture simply stays
    /// hidden.
    /// </summary>
    static IEnumerator downloadImage(string url, string filename, UITexture texture)
    {
        WWW www = new WWW(url);
        yield return www;
        texture.gameObject.SetActive(false);
        if (www.error != null || www.size == 0)
        {

        }
        else
        {
            Texture2D downloaded = www.texture;
            Texture2D tmp_Tex = new Texture2D(downloaded.width, downloaded.height, TextureFormat.RGBA32, false);
            tmp_Tex.SetPixels(0, 0, downloaded.width, downloaded.height, downloaded.GetPixels());
            tmp_Tex.Apply();
            UnityEngine.Object.Destroy(downloaded);
            byte[] bytes = tmp_Tex.EncodeToPNG();
            System.IO.File.WriteAllBytes(Application.temporaryCachePath + "/" + filename, bytes);
            texture.mainTexture = tmp_Tex;
            texture.gameObject.SetActive(true);
        }
        www.Dispose();
    }
}
