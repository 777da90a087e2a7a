/*
 * Sends form POSTs or plain GETs with the legacy WWW class. The requests are polled on coroutines
 * hosted by one lazily created helper object that survives scene loads. Each public method builds
 * the request and hands it to the matching WaitForComplete overload. That overload yields once per
 * frame until isDone, then calls back with either the error text or the response body with U+FEFF
 * characters removed. The Action<string> forms pass errors and bodies the same way. The
 * Action<bool,string> forms pass false with the error or true with the body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class NetworkRequestHelper : MonoBehaviour
{
    private static NetworkRequestHelper _instance;

    /// <summary>
    /// The first access creates a GameObject named "_RequestHelper", marks it DontDestroyOnLoad and
    /// adds this component, so pending requests keep running across scene changes.
    /// </summary>
    public static NetworkRequestHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("_RequestHelper");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<NetworkRequestHelper>();
            }
            return _instance;
        }
    }

    public static void Post(string url, Dictionary<string, string> parameters, Action<string> onComplete)
    {
        WWWForm form = new WWWForm();

        // Each dictionary entry becomes one form field, and a null dictionary throws here before
        // any request starts.
        foreach (KeyValuePair<string, string> pair in parameters)
        {
            form.AddField(pair.Key, pair.Value);
        }
        
        WWW www = new WWW(url, form);
        Instance.StartCoroutine(WaitForComplete(www, onComplete));
    }
    
    private static IEnumerator WaitForComplete(WWW www, Action<string> onComplete)
    {
        // isDone is polled once per frame; no timeout exists, so the callback fires only when WWW
        // itself finishes or fails.
        while (!www.isDone)
        {
            yield return null;
        }
        
        if (string.IsNullOrEmpty(www.error) == false)
        {
			Debug.Log (www.error);
            onComplete(www.error); 
        }
        else if (onComplete != null)
        {
            // Every U+FEFF in the text is removed, not only a leading byte-order mark.
            var str = www.text.Replace('\uFEFF'.ToString(), string.Empty);
            onComplete(str);
        }
    }

    /// <summary>
    /// Post the specified url, parameters and onComplete.
    /// </summary>
    /// <param name="url">URL.</param>
    /// <param name="parameters">Parameters.</param>
    /// <param name="onComplete">Success = True, message = Error || responce</param>
    public static void Post(string url, Dictionary<string, string> parameters, Action<bool,string> onComplete)
    {
        WWWForm form = new WWWForm();
        
        foreach (KeyValuePair<string, string> pair in parameters)
        {
            form.AddField(pair.Key, pair.Value);
        }
        
        WWW www = new WWW(url, form);
        Instance.StartCoroutine(WaitForComplete(www, onComplete));
    }
    
    private static IEnumerator WaitForComplete(WWW www, Action<bool, string> onComplete)
    {
        while (!www.isDone)
        {
            yield return null;
        }
        
        // A non-empty error string takes precedence over any body that was received.
        if (string.IsNullOrEmpty(www.error) == false)
        {           
            onComplete(false, www.error);
        }
        else  if (onComplete != null)
        {
            var str = www.text.Replace('\uFEFF'.ToString(), string.Empty);
            onComplete(true, str);
        }
    }


    /// <summary>
    /// Get the specified url and onComplete.
    /// </summary>
    /// <param name="url">URL.</param>
    /// <param name="onComplete">On complete.</param>
    public static void Get(string url, Action<string> onComplete)
    {
        // With no form the WWW constructor issues a GET.
        WWW www = new WWW(url);
        Instance.StartCoroutine(WaitForComplete(www, onComplete));
    }

    /// <summary>
    /// Get the specified url and onComplete.
    /// </summary>
    /// <param name="url">URL.</param>
    /// <param name="onComplete">Success.</param>
    public static void Get(string url, Action<bool, string> onComplete)
    {
        WWW www = new WWW(url);
        Instance.StartCoroutine(WaitForComplete(www, onComplete));
    }
}
