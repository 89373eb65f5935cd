using System.Collections;
using UnityEngine;
using UnityEngine.Experimental.Networking;

/// <summary>
/// Runs GET requests as coroutines; each callback gets either the result with a null error or null
/// with the error text (a network failure's, or "HTTP " and an error status such as 404).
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

        if (www.isError || www.responseCode >= 400) {
            callback(null, www.isError ? www.error : "HTTP " + www.responseCode);
        }
        else {
            callback(www.downloadHandler.text, null);
        }
        www.Dispose();
    }

    IEnumerator GetBinary(string url, BinaryCallback callback) {
        var www = UnityWebRequest.Get(url);
        yield return www.Send();

        if (www.isError || www.responseCode >= 400) {
            callback(null, www.isError ? www.error : "HTTP " + www.responseCode);
        }
        else {
            callback(www.downloadHandler.data, null);
        }
        www.Dispose();
    }
}
