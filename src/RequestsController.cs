/*
 * Sends HTTP requests through UnityWebRequest with an optional bearer token, either one at a time
 * from a FIFO queue or at once. Every public Send method funnels into SendRequest, which builds
 * the request through CreateRequest and copies its body into a RequestData. In queue mode a
 * request starts only when it is alone in the queue. When a response arrives, OnResponseIsRecieved
 * updates reachability, raises the error events, retries network failures after a delay with a
 * rebuilt request, and in queue mode pops the finished entry and starts the next. The callback
 * runs only when no retry was scheduled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Utils;
using static Definitions.General;

public static class RequestsController
{
    /// <summary>
    /// Detached copy of a request body and its content type, kept so DuplicateRequest can build a
    /// new UploadHandlerRaw when the request is retried.
    /// </summary>
    public class UploadHandlerData
    {
        public byte[] data;
        public string contentType;
    }

    /// <summary>
    /// Queue entry holding the live request plus what is needed to rebuild it on retry: callback,
    /// token flag and body copy.
    /// </summary>
    public struct RequestData
    {
        public UnityWebRequest request;
        public UnityAction<UnityWebRequest> callback;
        public bool useToken;
        public UploadHandlerData uploadHandlerData;
    }

    public delegate void UnityWebRequestDelegate(UnityWebRequest request);

    public static event UnityAction<RequestData> OnEnqueueRequest;
    public static event UnityAction<RequestData> OnDequeueRequest;
    public static event UnityWebRequestDelegate OnNetWorkError;
    public static event UnityWebRequestDelegate OnHTTPError;
    public static event UnityWebRequestDelegate OnAnyError;
    public static event UnityAction<bool> OnChangeReachability;

    /// <summary>
    /// With the 5 second delay, 1200 tries keep a failing request retrying for about 6000 seconds,
    /// roughly 100 minutes, before the queue is abandoned.
    /// </summary>
    private const int MAX_REQUEST_TRIES = 1200;
    private const float DELAY_BETWEEN_RETRIES = 5f;
    private static UnityWebRequest _currentRequest = null;
    /// <summary>
    /// Request whose response is being handled; retries are rebuilt from this value.
    /// </summary>
    private static RequestData _lastSendedRequest;
    private static bool _isQueueMode = true;
    private static string _token = "YOUR_API_TOKEN";

    public static string Token
    {
        get { return _token; }
        set { _token = value; }
    }
    public static bool IsQueueMode { get => _isQueueMode; set => _isQueueMode = value; }
    public static int QueueCount => _requestsQueue.Count;
    /// <summary>
    /// Starts true, so OnChangeReachability first fires when a response reports a network error,
    /// and then on each later flip.
    /// </summary>
    public static bool WasInternetReachableLastRequest { get; private set; } = true;
    /// <summary>
    /// Shared by all requests; reset only by a response with neither network nor HTTP error, or
    /// once the limit is reached.
    /// </summary>
    private static int _currentRequestTries = 0;

    /// <summary>
    /// In queue mode the head is the request in flight, and entries leave only after a response
    /// without a network error.
    /// </summary>
    static Queue<RequestData> _requestsQueue = new Queue<RequestData>();

    public static void SendPostRequest(string url, UploadHandler uploadHandler = null, bool useToken = true, UnityAction<UnityWebRequest> requestCallback = null)
    {
        SendRequest("POST", url, uploadHandler, useToken, requestCallback);
    }

    public static void SendPostRequest(string url, object postObject, bool useToken = true, UnityAction<UnityWebRequest> requestCallback = null)
    {
        SendRequest("POST", url, GenerateUploadHandler(postObject), useToken, requestCallback);
    }

    public static void SendPutRequest(string url, UploadHandler uploadHandler, bool useToken = true, UnityAction<UnityWebRequest> requestCallback = null)
    {
        SendRequest("PUT", url, uploadHandler, useToken, requestCallback);
    }

    public static void SendPutRequest(string url, object postObject, bool useToken = true, UnityAction<UnityWebRequest> requestCallback = null)
    {
        SendRequest("PUT", url, GenerateUploadHandler(postObject), useToken, requestCallback);
    }

    public static void SendGetRequest(string url, UploadHandler uploadHandler = null, bool useToken = true, UnityAction<UnityWebRequest> requestCallback = null)
    {
        SendRequest("GET", url, uploadHandler, useToken, requestCallback);
    }

    /// <summary>
    /// Example: url "api/items" with {"page":"2","size":"10"} becomes
    /// "api/items?page=2&amp;size=10"; pairs are appended verbatim, and the counter i keeps the
    /// trailing &amp; off the last pair.
    /// </summary>
    public static void SendGetRequest(string url, Dictionary<string, string> queryParams, UploadHandler uploadHandler = null, bool useToken = true, UnityAction<UnityWebRequest> requestCallback = null)
    {
        if (queryParams != null && queryParams.Count > 0)
        {
            url += "?";
            int i = 0;
            foreach (var item in queryParams)
            {
                url += $"{item.Key}={item.Value}";
                if (i < queryParams.Count - 1)
                {
                    url += "&";
                }
                i++;
            }
        }

        SendRequest("GET", url, uploadHandler, useToken, requestCallback);
    }

    public static void SendGetRequest(string url, object getObject, bool useToken = true, UnityAction<UnityWebRequest> requestCallback = null)
    {
        SendRequest("GET", url, GenerateUploadHandler(getObject), useToken, requestCallback);
    }

    public static void SendDeleteRequest(string url, UploadHandler uploadHandler = null, bool useToken = true, UnityAction<UnityWebRequest> requestCallback = null)
    {
        SendRequest("DELETE", url, uploadHandler, useToken, requestCallback);
    }

    /// <summary>
    /// The asset text must equal "develop" or "production" exactly; anything else, including text
    /// with surrounding whitespace, falls back to development.
    /// </summary>
    public static TargetStatus GetTextsStatus()
    {
        TargetStatus state;
        var file = Resources.Load<TextAsset>("Settings/TextsPath");
        switch (file.text)
        {
            case "develop":
                state = TargetStatus.development;
                break;
            case "production":
                state = TargetStatus.production;
                break;
            default:
                state = TargetStatus.development;
                break;
        }
        return state;
    }

    /// <summary>
    /// Same matching as GetTextsStatus on Settings/HostPath, with an extra "local" option.
    /// </summary>
    public static TargetStatus GetHostStatus()
    {
        TargetStatus state;
        var file = Resources.Load<TextAsset>("Settings/HostPath");
        switch (file.text)
        {
            case "develop":
                state = TargetStatus.development;
                break;
            case "production":
                state = TargetStatus.production;
                break;
            case "local":
                state = TargetStatus.local;
                break;
            default:
                state = TargetStatus.development;
                break;
        }
        return state;
    }

    private static void SendRequest(string requestType, string url, UploadHandler uploadHandler = null, bool useToken = true, UnityAction<UnityWebRequest> requestCallback = null)
    {
        UnityWebRequest request = CreateRequest(requestType, url, useToken, uploadHandler);

        // CreateRequest returns null only for a method string it does not handle.
        if (request == null)
        {
            throw new Exception("Unable to send a request that not match any method type ready");
        }

        // The body bytes are copied element by element into a separate array, so a retry can
        // recreate the body from this copy.
        UploadHandlerData uploadHandlerData = null;
        if (uploadHandler != null)
        {
            uploadHandlerData = new UploadHandlerData();
            if (uploadHandler.data != null)
            {
                uploadHandlerData.data = new byte[uploadHandler.data.Length];
                for (int i = 0; i < uploadHandler.data.Length; i++)
                {
                    uploadHandlerData.data[i] = uploadHandler.data[i];
                }
            }
            uploadHandlerData.contentType = uploadHandler.contentType;
        }

        RequestData requestData = new RequestData()
        {
            request = request,
            callback = requestCallback,
            useToken = useToken,
            uploadHandlerData = uploadHandlerData
        };

        if (_isQueueMode)
        {
            _requestsQueue.Enqueue(requestData);
            OnEnqueueRequest?.Invoke(requestData);

            // A count of 1 means nothing else is in flight, so the request starts now; otherwise
            // it waits until OnResponseIsRecieved reaches it.
            if (_requestsQueue.Count == 1)
            {
                SendRequest(requestData);
            }
        }
        else
        {
            SendRequest(requestData);
        }
    }

    /// <summary>
    /// Delay is 0 for first sends and DELAY_BETWEEN_RETRIES for retries.
    /// </summary>
    private static void SendRequest(RequestData requestData, float delay = 0f)
    {
        UnityAction action = () => {
            _lastSendedRequest = requestData;

            if (Debug.isDebugBuild)
            {
                string uploadText = "empty";
                try
                {
                    // A null body makes GetString throw, which leaves the logged text as "empty".
                    uploadText = Encoding.Default.GetString(requestData.uploadHandlerData?.data);
                }
                catch (Exception)
                {

                }
                Debug.Log($"Sending request: <b><color=blue>{requestData.request.url}</color></b>\nRequest: {uploadText}");
            }

            requestData.request.SendWebRequest().completed += (async) => {
                if (Debug.isDebugBuild && requestData.request.method != "DELETE")
                {
                    string downloadText = requestData.request.downloadHandler == null ? "" : $"Response: {requestData.request.downloadHandler.text}";
                    Debug.Log($"Received request: <b><color=green>{requestData.request.url}</color></b>\n{downloadText}");
                }

                // Set again here so that OnResponseIsRecieved, which retries from
                // _lastSendedRequest, rebuilds the request that just finished.
                _lastSendedRequest = requestData;
                // Returns false while a retry is pending, so the callback runs once per logical
                // request: on success, on an HTTP error, or when retries run out.
                if (OnResponseIsRecieved(requestData.request) && requestData.callback != null)
                    requestData.callback.Invoke(requestData.request);
            };
        };

        if (delay == 0f)
        {
            action.Invoke();
        }
        else
        {
            // Delayed sends are handed to a DelayedTask component on a new GameObject, with the
            // delay and the action set on it.
            var delayedTask = new GameObject("Delayed-Request" + _currentRequest).AddComponent<DelayedTask>();
            delayedTask.DelayTime = delay;
            delayedTask.DelayedCallback = action;
            delayedTask.RunDelayedTask();
        }
    }

    /// <summary>
    /// Returns whether the caller should invoke the request's callback.
    /// </summary>
    private static bool OnResponseIsRecieved(UnityWebRequest request)
    {
        bool queueNextRequest = true;
        bool requestHasNotErrors = true;

        bool lastIsReachability = WasInternetReachableLastRequest;

        WasInternetReachableLastRequest = !request.isNetworkError;
        if (lastIsReachability != WasInternetReachableLastRequest)
        {
            OnChangeReachability?.Invoke(WasInternetReachableLastRequest);
        }

        // An HTTP error still counts as finished: it raises OnHTTPError but leaves
        // requestHasNotErrors true, so the queue moves on.
        if (request.isHttpError || request.isNetworkError)
        {
            if (request.isHttpError)
            {
                OnHTTPError?.Invoke(request);
            }

            if (request.isNetworkError)
            {
                requestHasNotErrors = false;
                // At the limit, the error is reported, the counter is reset and every queued
                // request is dropped; the callback still runs because queueNextRequest stays true.
                if (_currentRequestTries >= MAX_REQUEST_TRIES)
                {
                    OnNetWorkError?.Invoke(request);
                    _currentRequestTries = 0;
                    _requestsQueue.Clear();
                }
                else
                {
                    // A UnityWebRequest is sent only once, so the retry uses a new request built
                    // from the stored method, URL, body copy and token flag, and keeps the
                    // original callback.
                    queueNextRequest = false;
                    RequestData tempData = new RequestData()
                    {
                        callback = _lastSendedRequest.callback,
                        request = DuplicateRequest(_lastSendedRequest.request, _lastSendedRequest.uploadHandlerData, _lastSendedRequest.useToken),
                        useToken = _lastSendedRequest.useToken,
                        uploadHandlerData = _lastSendedRequest.uploadHandlerData
                    };
                    _currentRequestTries++;
                    Debug.Log($"Retrying request: {_currentRequestTries}/{MAX_REQUEST_TRIES}");
                    SendRequest(tempData, DELAY_BETWEEN_RETRIES);
                }
            }
        }
        else
        {
            _currentRequestTries = 0;
        }
        // Raised for every response, including successful ones.
        OnAnyError?.Invoke(request);

        if (requestHasNotErrors && _isQueueMode)
        {
            // The finished request is still at the head because a retry never dequeues it.
            var requestDone = _requestsQueue.Peek();
            _requestsQueue.Dequeue();
            OnDequeueRequest?.Invoke(requestDone);

            if (_requestsQueue.Count > 0)
            {
                // Only Peek here: the next entry stays queued until its own response arrives.
                SendRequest(_requestsQueue.Peek());
            }
        }

        return queueNextRequest;
    }

    private static UnityWebRequest DuplicateRequest(UnityWebRequest request, UploadHandlerData uploadHandlerData, bool useToken = true)
    {
        UploadHandler uploadHandler = null;
        if (uploadHandlerData != null)
        {
            uploadHandler = new UploadHandlerRaw(uploadHandlerData.data);
            uploadHandler.contentType = uploadHandlerData.contentType;
        }
        return CreateRequest(request.method, request.url, useToken, uploadHandler);
    }

    private static UnityWebRequest CreateRequest(string method, string url, bool useToken = true, UploadHandler uploadHandler = null)
    {
        UnityWebRequest request = null;

        switch (method)
        {
            case "POST":
                // POST is created with an empty string body, and its upload handler is replaced
                // when one is supplied.
                request = UnityWebRequest.Post(url, string.Empty);
                if (uploadHandler != null)
                {
                    request.uploadHandler = uploadHandler;
                }
                break;
            case "PUT":
                // PUT takes only the handler's bytes; the handler object and its contentType are
                // not attached.
                request = UnityWebRequest.Put(url, uploadHandler == null ? null : uploadHandler.data);
                break;
            case "GET":
                request = UnityWebRequest.Get(url);
                if (uploadHandler != null)
                {
                    request.uploadHandler = uploadHandler;
                }
                break;
            case "DELETE":
                request = UnityWebRequest.Delete(url);
                if (uploadHandler != null)
                {
                    request.uploadHandler = uploadHandler;
                }
                break;
            default:
                break;
        }

        // An unknown method leaves request null, and the null-conditional call skips the header so
        // that SendRequest raises its own exception.
        if (useToken)
        {
            request?.SetRequestHeader("Authorization", "Bearer " + _token);
        }

        return request;
    }

    private static void CheckReachability()
    {
        // Fetches a public page without the token and updates the same reachability flag and event
        // as real responses.
        UnityWebRequest request = CreateRequest("GET", "https://www.google.es", useToken: false);
        request.SendWebRequest().completed += (response) => {
            bool lastIsReachability = WasInternetReachableLastRequest;

            WasInternetReachableLastRequest = !request.isNetworkError;
            if (lastIsReachability != WasInternetReachableLastRequest)
            {
                OnChangeReachability?.Invoke(WasInternetReachableLastRequest);
            }
        };
    }

    /// <summary>
    /// Serializes with JsonUtility, so only the fields JsonUtility handles are sent, encoded as
    /// UTF-8.
    /// </summary>
    public static UploadHandler GenerateUploadHandler(object targetObject, string contentType = "application/json")
    {
        string json = JsonUtility.ToJson(targetObject);
        return new UploadHandlerRaw(Encoding.UTF8.GetBytes(json))
        {
            contentType = contentType
        };
    }
}
