using System.Collections;
using UnityEngine;
using UnityEngine.Experimental.Networking;

/// <summary>
/// Runs GET requests as coroutines; each callback gets either the result with a null error or null
/// with the error text.
/// </summary>
internal class WebRequestManager : MonoBehaviour {

    public delegate void BinaryCallback(byte[] data, string error);
    public delegate void TextCallback(string text, string error);

    public void getText(string url, TextCallback callback) {        
        StartCoroutine(GetText(url, callback));
    }

    public void getBinary(string url, BinaryCallback callback) {
        StartCoroutine(GetBinary(url, callback));
    }

    IEnumerator GetText(string url, TextCallback callback) {
        var www = UnityWebRequest.Get(url);
        // Yields until the request has finished before the result is read.
        yield return www.Send();

        if (www.isError) {
            callback(null, www.error);
        }
        else {
            callback(www.downloadHandler.text, null);
        }
    }

    IEnumerator GetBinary(string url, BinaryCallback callback) {
        var www = UnityWebRequest.Get(url);
        yield return www.Send();

        if (www.isError) {
            callback(null, www.error);
        }
        else {
            callback(www.downloadHandler.data, null);
        }
    }
}
