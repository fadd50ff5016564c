/*
 * Fetches a URL with WWW and hands the answer to the request's handler: the bytes on success, or
 * the HTTP status code (-1 when there is none) and the error message.
 */
using System.Collections;
using commons.network.http;
using UnityEngine;

public static class HttpRequestCoroutine {

    public static IEnumerator Send(string url, HttpRequest request) {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            request.handler.OnSuccess(www.bytes);
        } else {
            string status;
            int code = -1;
            if (www.responseHeaders.TryGetValue("STATUS", out status)) {
                int.TryParse(status.Split(' ')[1], out code);
            }
            request.handler.OnError(code, www.error);
        }
    }
}
