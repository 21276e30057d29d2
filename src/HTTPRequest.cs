/*
 * Runs an HTTP.Request on a coroutine hosted by Blackboard.Instance and checks it once per frame
 * until it is done. It then calls the success callback or the failure callback. A transport
 * exception, a 2xx status and any other status each take a different path. For error statuses the
 * body is decoded as JSON to get an error code and message. Debug builds report details, and other
 * builds show the localized CONNECTION_ERROR text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HTTPRequest {

    public delegate void OnRequestDone(HTTP.Request _request);
    public delegate void OnRequestFailed(int _status, int _code, string _msg);

    /// <summary>
    /// Returns at once; either callback runs on a later frame, after the request finishes.
    /// </summary>
    public static void DoRequest(HTTP.Request _request, OnRequestDone _onRequestDoneHandler, OnRequestFailed _onRequestFailed) {
        Blackboard.Instance.StartCoroutine(DoRequestWithCompletionHandler(_request, _onRequestDoneHandler, _onRequestFailed));
    }

    private static IEnumerator DoRequestWithCompletionHandler(HTTP.Request _request, OnRequestDone _onRequestDoneHandler, OnRequestFailed _onRequestFailed) {
        _request.Send();

        while (!_request.isDone) {
            yield return new WaitForEndOfFrame();
        }

        // An exception reports status 0 and code 0 with the exception's message.
        if (_request.exception != null) {
            _onRequestFailed(0, 0, _request.exception.Message);
        } else if (_request.response.status >= 200 && _request.response.status < 300) {
            _onRequestDoneHandler(_request);
        } else {
            
            String defaultError = LocalizationManager.getInstance().GetText("CONNECTION_ERROR");

            // If the decoder returns null, the code is -1 and the message is built from the HTTP
            // status message and the URI.
            Hashtable dataHash = (Hashtable)HTTP.JsonSerializer.Decode(_request.response.Text);
            if (dataHash == null) {
                _onRequestFailed(_request.response.status, -1, Debug.isDebugBuild ? "Error (" + _request.response.status + ") " + _request.response.message + " " + _request.uri : defaultError);
            } else if(dataHash["error"] is Hashtable && dataHash.Count == 1) {
                // A body whose only key is an "error" object supplies the nested code and message.
                Hashtable error = (Hashtable)dataHash["error"];
                _onRequestFailed(_request.response.status, (int)error["code"], Debug.isDebugBuild ? "Error (" + _request.response.status + ") \n" + (String)error["message"] + "(" + error["code"] + ")" : defaultError);
            } else {
                // Otherwise the top-level "code" is used, or -1 when it is absent, together with
                // the top-level "error" string.
                _onRequestFailed(_request.response.status, dataHash["code"] != null ? (int)dataHash["code"] : -1, Debug.isDebugBuild ? "Error (" + _request.response.status + ") \n" + (String)dataHash["error"] + "(" + dataHash["code"] + ")" : defaultError);
            }
        }
    }
    
}
