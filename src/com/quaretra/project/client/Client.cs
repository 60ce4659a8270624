/*
 * Queues remote API calls and runs them one at a time on a coroutine. Each call is posted as a
 * JSON packet over HTTP, encrypted if enabled, and the reply becomes a status, a code and
 * callbacks. Client is a lazily created singleton: request, requestFront and requestRetry push
 * NetworkHandler objects into handlerQueue, and startTask launches transactionPoll if it is not
 * already running. Each handler builds and sends its packet in startRequest, then polls in wait
 * until the WWW finishes or its timer expires. Both outcomes end in dispatch, which forwards
 * server "invoke" entries to named listeners and then calls either the request callback or the
 * exception handlers. The per-request random IV passes from sending to decrypting through the
 * shared keepV field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Ext.Unity3D;

using Newtonsoft.Json;

using com.quaretra.project.client.model.protocol;

namespace com.quaretra.project.client
{
    public sealed class Client
    {
        #region Constant
        /// <summary>
        /// Read by startRequest when each handler actually sends, not when it is queued, so a
        /// change affects every request sent afterward.
        /// </summary>
        public static string endpoint = "http://203.0.113.5:8888/api";
        /// <summary>
        /// Controls only the outgoing body; isDecrypted separately controls whether onComplete
        /// decrypts the reply, so each direction can be toggled on its own.
        /// </summary>
        public static bool isEncrypted = true;
        public static bool isDecrypted = false;
        /// <summary>
        /// Sent as a header string with every request.
        /// </summary>
        public static int apiVersion = 8;
        /// <summary>
        /// Values meant for setExternalOption; the handler only stores the flag and exposes it
        /// through externalOptionFlag.
        /// </summary>
        public static class ExternalOption { public const int None = 0; public const int Network = 1; } // Network: ApiExceptControl.FLAG_IGNORE
        #endregion

        #region ErrorAddition
        /// <summary>
        /// Negative codes that NetworkHandler.code returns for failures that have no API response;
        /// NetworkHandler re-exposes them under its own names.
        /// </summary>
        public const short ERROR_TIMEOUT = -32002;
        public const short ERROR_HTTP = -32003;
        public const short ERROR_TIMEOUT_AND_DISPOSE = -32004;
        #endregion

        #region Static
        /// <summary>
        /// volatile together with syncRoot supports the double-checked locking in instance, so
        /// another thread never sees a half-built Client.
        /// </summary>
        private static volatile Client uniqueInstance;
        private static object syncRoot = new object();

        /// <summary>
        /// Listeners keyed by invoke name; dispatch fires them once for each invoke entry carried
        /// in a server response.
        /// </summary>
        private static ClientObserver<string, object[]> invokeListener = new ClientObserver<string, object[]>();
        private static ClientObserverSimple<NetworkHandler> exceptionHandler = new ClientObserverSimple<NetworkHandler>();

        #region shared
        public static int selectCardCode = -1;
		public static long? userObjectID;
		public static string accessToken;
		public static int sessionID;
        public static bool isNewMessage;
		public static bool isComebackAttendance;
        public static short fenmevanCoinNumber;
        public static int diamondPaid;
        public static int diamondFree;

        /// <summary>
        /// Persisted in PlayerPrefs and defaults to 0 when the key is absent; startRequest sends it
        /// as a header on every request.
        /// </summary>
        public static int assetVersion
        {
            get { return PlayerPrefs.GetInt("assetVersion", 0); }
            set { PlayerPrefs.SetInt("assetVersion", value); }
        }
        #endregion
        #endregion

        #region Instance

        /// <summary>
        /// Double-checked locking: the outer null test avoids taking the lock once the instance
        /// exists, and the inner test stops two threads that both passed the outer test from
        /// creating two instances.
        /// </summary>
        public static Client instance
        {
            get
            {
                if (uniqueInstance == null)
                {
                    lock (syncRoot)
                    {
                        if (uniqueInstance == null) 
                        {
                            uniqueInstance = new Client();
                        }
                    }
                }

                return uniqueInstance;
            }
        }

        private Client()
        {
        }

        /// <summary>
        /// True from startTask until transactionPoll drains the queue or sees stopAll; it prevents
        /// a second poll coroutine from being started.
        /// </summary>
        public bool isWork { get; private set; }
        /// <summary>
        /// Checked only before a handler is dequeued, so pausing stops new requests from starting
        /// but does not interrupt a handler that is already being awaited.
        /// </summary>
        public bool isPaused { get; private set; }

        #endregion

        #region Observer / Static
        public static void registInvokeListener(string invokeName, Action<object[]> listener)
        {
            invokeListener.regist(invokeName, listener);
        }

        public static void unregistInvokeListener(string invokeName, Action<object[]> listener)
        {
            invokeListener.unregist(invokeName, listener);
        }

        public static void unregistInvokeListenerAllByName(string invokeName)
        {
            invokeListener.unregistAllByKey(invokeName);
        }

        public static void unregistInvokeListenerAll()
        {
            invokeListener.unregistAll();
        }

        /// <summary>
        /// Public, so other code can fire invoke listeners the same way a server response does.
        /// </summary>
        public static void notifyInvoke(string invokeName, params object[] paramz)
        {
            invokeListener.notify(invokeName, paramz);
        }
        public static void registExceptionHandler(Action<NetworkHandler> listener)
        {
            exceptionHandler.regist(listener);
        }

        public static void unregistExceptionHandler(Action<NetworkHandler> listener)
        {
            exceptionHandler.unregist(listener);
        }

        public static void unregistExceptionHandlerAll()
        {
            exceptionHandler.unregistAll();
        }

        /// <summary>
        /// Private; only dispatch raises it, once for each failed or canceled handler that reaches
        /// dispatch.
        /// </summary>
        private static void notifyException(NetworkHandler handle)
        {
            exceptionHandler.notifyAll(handle);
        }
        #endregion

        #region Fields
        /// <summary>
        /// The front node runs next: request appends, while requestFront and requestRetry prepend.
        /// A handler leaves the list as soon as transactionPoll starts it.
        /// </summary>
        private LinkedList<NetworkHandler> handlerQueue = new LinkedList<NetworkHandler>();

        /// <summary>
        /// Holds the bytes of the IV most recently produced by v; wait passes it to onComplete so
        /// the reply can be decrypted.
        /// </summary>
        public byte[] keepV;
        #endregion

        #region Method / Public
        #region serverRequest
        /// <summary>
        /// Passes a null class version, so startRequest omits the class-version header.
        /// </summary>
        public NetworkHandler request(Action<NetworkHandler> callback, bool ignoreAsset, string clazz, string method, params object[] paramz)
        {
            return request(callback, null, ignoreAsset, clazz, method, paramz);
        }

        /// <summary>
        /// Returns the queued handle, so the caller can still chain setTimer, setTestLatency or
        /// setExternalOption, or call cancel, before the handle is started.
        /// </summary>
        public NetworkHandler request(Action<NetworkHandler> callback, string clazzVersion, bool ignoreAsset, string clazz, string method, params object[] paramz)
        {
            NetworkHandler handle = new NetworkHandler(callback, clazzVersion, ignoreAsset, clazz, method, paramz);
            handlerQueue.AddLast(handle);

            startTask();

            return handle;
        }

        public NetworkHandler requestFront(Action<NetworkHandler> callback, bool ignoreAsset, string clazz, string method, params object[] paramz)
        {
            return requestFront(callback, null, ignoreAsset, clazz, method, paramz);
        }

        /// <summary>
        /// Same as request but jumps the queue; the handle runs after whatever is currently in
        /// progress.
        /// </summary>
        public NetworkHandler requestFront(Action<NetworkHandler> callback, string clazzVersion, bool ignoreAsset, string clazz, string method, params object[] paramz)
        {
            NetworkHandler handle = new NetworkHandler(callback, clazzVersion, ignoreAsset, clazz, method, paramz);
            handlerQueue.AddFirst(handle);

            startTask();

            return handle;
        }

        public NetworkHandler requestRetry(NetworkHandler handleOld)
        {
            NetworkHandler handle = null;
            if (handleOld.isRetry)
            {
                handle = handleOld;
            }
            else
            {
                NetworkHandler.Request req = handleOld.request;
                handle = new NetworkHandler(req.callback, req.clazzVersion, req.ignoreAsset, req.clazz, req.method, req.paramz);
                handleOld.cancel();
            }

            handlerQueue.AddFirst(handle);

            startTask();

            return handle;
        }

        /// <summary>
        /// Skips the queue and the network: the handle is built and dispatched synchronously, so
        /// its callback has already run when this returns. Code 1000 is non-negative, so
        /// setResponse marks the handle Succeed.
        /// </summary>
        public NetworkHandler requestFake(Action<NetworkHandler> callback, bool ignoreAsset, string clazz, string method, params object[] paramz)
        {
            NetworkHandler handle = new NetworkHandler(callback, null, ignoreAsset, clazz, method, paramz);

            Response response = new Response();
            response.code = 1000;
            response.result = null;
            response.invoke = null;

            handle.doFake(response);

            return handle;
        }
        #endregion

        #region Thread
        /// <summary>
        /// Sets isWork before adding the coroutine, so repeated requests in the same frame share
        /// one poll loop.
        /// </summary>
        void startTask()
        {
            if (isWork == false)
            {
                isWork = true;
                CoroutineTaskManager.AddTask(transactionPoll());
            }
        }

        /// <summary>
        /// Cancels only queued handlers; the one currently being awaited has already left the
        /// queue, so it runs to completion, and the loop then exits because isWork is false.
        /// </summary>
        public void stopAll()
        {
            isWork = false;

            foreach (NetworkHandler handle in handlerQueue)
            {
                if (handle != null)
                {
                    handle.cancel();
                }
            }

            handlerQueue.Clear();
        }

        public void pause(bool paused)
        {
            isPaused = paused;
        }

        /// <summary>
        /// Runs handlers strictly in sequence and stops when the queue is empty or isWork is
        /// cleared.
        /// </summary>
        IEnumerator transactionPoll()
        {
            // A single WaitForEndOfFrame is reused for every paused frame.
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();

            while ((0 < handlerQueue.Count) && isWork)
            {
                if (isPaused == true)
                {
                    yield return wfef;
                    continue;
                }

                NetworkHandler handle = handlerQueue.First.Value;
                handlerQueue.RemoveFirst();

                if (handle.isCanceled == false)
                {
                    IEnumerator process = null;
                    // A non-null WWW means the handle was requeued by requestRetry with its
                    // request already sent, so it only needs to wait again.
                    if (handle.www != null)
                    {
                        process = handle.wait(this);
                    }
                    else
                    {
                        process = handle.startRequest(this);
                    }

                    // Steps the nested enumerator by hand and forwards each yielded value, so the
                    // coroutine runner sees the inner waits.
                    while (process.MoveNext())
                    {
                        yield return process.Current;
                    }
                }
            }

            // Cleared so that the next startTask launches a new poll loop.
            isWork = false;
        }
        #endregion

        #region EncryptionAddition
        /// <summary>
        /// Each character is floor(26 * r) + 65 for r in [0, 1), which always falls between 'A' and
        /// 'Z'; for example r = 0.5 gives 78, which is 'N'.
        /// </summary>
        public string randomString(int size)
        {
            StringBuilder builder = new StringBuilder();
            System.Random random = new System.Random();

            for (int i = 0; i < size; i++)
            {
                char c = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
                builder.Append(c);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Has a side effect: the returned bytes are also stored in keepV. Sixteen ASCII letters
        /// encode to sixteen bytes.
        /// </summary>
        public byte[] v(string randStr)
        {
            return keepV = System.Text.Encoding.UTF8.GetBytes(randStr);
        }
        #endregion
        #endregion

        #region NetworkHandler
        /// <summary>
        /// Tracks one API call through sending, waiting, timing out and dispatching, and records
        /// its status and response.
        /// </summary>
        public class NetworkHandler
        {
            #region Constant
            /// <summary>
            /// By default the timeout fires after 20 seconds of unpaused waiting, and a retry can
            /// reuse the WWW for up to 120 seconds after it was sent.
            /// </summary>
            public const float timeoutDefaultSec = 20f;
            public const float disposeDefaultSec = 120f;
            public const short ERROR_HTTP = Client.ERROR_HTTP, ERROR_WWW_TIMEOUT = ERROR_TIMEOUT, ERROR_WWW_REQUEST_FAIL = ERROR_TIMEOUT_AND_DISPOSE, ERROR_NETWORK_NOTAVAILABLE = -32005;
            #endregion

            #region Static
            /// <summary>
            /// Holds WWW objects from handlers that were finalized. The finalizer runs on the
            /// garbage collector's thread, so it only queues them under the lock, and updateDispose
            /// disposes them when it is called.
            /// </summary>
            private static LinkedList<WWW> disposeList = new LinkedList<WWW>();
            public static bool updateDisposeEnabled = true;
            private static bool isDisposed = false;
            /// <summary>
            /// Returns at once unless something has been queued and disposal is enabled; otherwise
            /// it disposes and unlinks every node in turn, then clears the flag.
            /// </summary>
            public static void updateDispose()
            {
                if (isDisposed == false)
                {
                    return;
                }

                if (updateDisposeEnabled == false)
                {
                    return;
                }

                lock (disposeList)
                {
                    LinkedListNode<WWW> first = disposeList.First;
                    if (first != null)
                    {
                        while (first != null)
                        {
                            WWW www = first.Value;
                            if (www != null)
                            {
                                www.Dispose();
                            }

                            LinkedListNode<WWW> removeNode = first;
                            first = first.Next;

                            disposeList.Remove(removeNode);
                        }

                        isDisposed = false;
                    }
                }
            }

            #region MonitoringAddition
            /// <summary>
            /// Set by dispatch each time a handler fails.
            /// </summary>
            public static int lastErrorCode { get; private set; }

            /// <summary>
            /// Set by every startRequest, including for handles canceled right afterward;
            /// setSuspended acts only on this handle.
            /// </summary>
            public static NetworkHandler lastCall { get; private set; }
            #endregion

            #endregion

            #region Constructor
            /// <summary>
            /// Queues the WWW instead of disposing it here; see disposeList.
            /// </summary>
            ~NetworkHandler()
            {
                if (www == null)
                {
                    return;
                }

                lock (disposeList)
                {
                    disposeList.AddLast(www);
                    isDisposed = true;
                }
            }

            /// <summary>
            /// Starts in STATUS.None with the default 20 second timeout and 120 second dispose
            /// window.
            /// </summary>
            public NetworkHandler(Action<NetworkHandler> callback, string clazzVersion, bool ignoreAsset, string clazz, string method, params object[] paramz)
            {
                request = new Request(callback, clazzVersion, ignoreAsset, clazz, method, paramz);
                status = STATUS.None;

                setTimer(timeoutDefaultSec, disposeDefaultSec);
            }
            #endregion

            #region Method / Public / Request
            public IEnumerator startRequest(Client client)
            {
                #region MonitoringAddition
                lastCall = this;
                #endregion

                // Stops here if the handle was canceled after being dequeued and before this
                // coroutine ran.
                if (isCanceled) { yield break; }

                Request req = request;

                // A new IV is made for every request and sent in the clear as a header, so the
                // same value can be used to encrypt this body and later decrypt the reply.
                string iv = client.randomString(16);
                byte[] ivBytes = client.v(iv);

                com.quaretra.project.client.model.protocol.Request packet = new com.quaretra.project.client.model.protocol.Request();
                packet.clazz = req.clazz;
                packet.method = req.method;
                packet.paramz = req.paramz;

                byte[] data = null;
                if (Client.isEncrypted == true)
                {
                    // to json
                    data = System.Text.Encoding.UTF8.GetBytes(Cipher.encrypt(ivBytes, JsonConvert.SerializeObject(packet)));
                }
                else
                {
                    data = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(packet));
                }

                // The class-version header is added only when one was given. The ignore flag is
                // lower-cased because Convert.ToString(bool) yields "True" or "False".
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("X-SuperStar-AES-IV", iv);
                headers.Add("X-SuperStar-API-Version", Client.apiVersion.ToString());

                if (req.clazzVersion != null)
                {
                    headers.Add("X-SuperStar-Class-Version", req.clazzVersion);
                }

                headers.Add("X-SuperStar-Asset-Version", Convert.ToString(Client.assetVersion));
                headers.Add("X-SuperStar-Asset-Ignore", Convert.ToString(req.ignoreAsset).ToLower());

                // Passing post data makes WWW send a POST to the endpoint.
                www = new WWW(Client.endpoint, data, headers);
                // Real time is used, so Time.timeScale does not affect it; this clock measures the
                // request's age and is not reset when a retry waits again.
                requestStartTimeSec = Time.realtimeSinceStartup;

                // Forwards wait's yields and stops as soon as the handle is canceled.
                IEnumerator enumerator = wait(client);
                while (enumerator.MoveNext())
                {
                    yield return enumerator.Current;
                    if (isCanceled) { yield break; }
				}
            }
            #endregion

            #region Method / Public
            /// <summary>
            /// Uses two clocks. Completion needs the WWW to be done and more than
            /// testLatencyTimeSec to have passed since sending. The timeout uses the wait clock
            /// minus paused time. For example, with waitTimeSec 20 and a 5 second suspension, the
            /// timeout fires about 25 real seconds into the wait.
            /// </summary>
            public IEnumerator wait(Client client)
            {
                // Resetting these gives a requeued handle a fresh timeout window, while
                // requestStartTimeSec keeps counting from the original send.
                pausedTimeSec = 0;
                waitStartTimeSec = Time.realtimeSinceStartup;

                while (true)
                {
                    float realDeltaTime = getRequestRealDeltaTimeSec();
                    // The completion check comes before the timeout check, so a reply that has
                    // arrived is taken even if the timeout has also passed.
                    if ((testLatencyTimeSec < realDeltaTime) && (www.isDone == true))
                    {
                        onComplete(client.keepV, realDeltaTime);
                        yield break;
                    }

                    // Waits one frame between checks.
                    yield return 0;
                    if (isCanceled) { yield break; }

                    if (isPaused == false)
                    {
                        float waitDeltaTime = getWaitDeltaTimeSec();
                        // A waitTimeSec of 0 turns the timeout off, and while the handle is
                        // suspended the timeout is not checked at all.
                        if ((waitTimeSec != 0f) && (waitTimeSec < waitDeltaTime))
                        {
                            onTimeout(waitDeltaTime);
                            yield break;
                        }
                    }
                }
            }
            #endregion

            #region Method / Private
            /// <summary>
            /// False when there is no WWW, either because nothing was sent or because it was
            /// already released. With the defaults, a request that timed out at 20 seconds is still
            /// reusable until 120 seconds after it was sent.
            /// </summary>
            [JsonIgnore]
            public bool isRetry
            {
                get
                {
                    if (www != null)
                    {
                        if (www.isDone == true)
                        {
                            return true;
                        }
                        else
                        {
                            float realDeltaTime = getRequestRealDeltaTimeSec();
                            if (realDeltaTime < disposeTimeSec)
                            {
                                return true;
                            }

                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Disposes the WWW only once it has finished; in either case the reference is dropped,
            /// so isDoneWWW then reports true and requestRetry builds a new handler.
            /// </summary>
            void dispose()
            {
                if (www != null)
                {
                    if (www.isDone == true)
                    {
                        www.Dispose();
                    }

                    www = null;
                }
            }
            #endregion

            #region Field
            /// <summary>
            /// Excluded from JSON so that ToString does not try to serialize the transfer.
            /// </summary>
            [JsonIgnore] public WWW www;
            #endregion

            #region Property
            /// <summary>
            /// Returns the server's code for Succeed and FailedAPI, the fixed negative constants
            /// for transport failures, and 0 for None and Canceled.
            /// </summary>
            public int code
            { 
                get 
                {
                    switch (status)
                    {
                        case STATUS.Succeed:
                        case STATUS.FailedAPI:
                            {
                                return response.code;
                            }
                        case STATUS.FailedHttp:
                            {
                                return ERROR_HTTP;
                            }
                        case STATUS.FailedTimeout:
                            {
                                return ERROR_TIMEOUT;
                            }
                        case STATUS.FailedTimeoutAndDispose:
                            {
                                return ERROR_TIMEOUT_AND_DISPOSE;
                            }
                    }

                    return 0;
                } 
            }
            public STATUS status { get; private set; }
            public Response response { get; private set; }
            public string httpError { get; private set; }
            public string httpErrorStatus { get; private set; }
            public Request request { get; private set; }
            /// <summary>
            /// Canceled also counts as done, so isFailed is true for a canceled handle.
            /// </summary>
            public bool isDone { get { return (STATUS.None != status); } }
            public bool isSucceed { get { return (STATUS.Succeed == status); } }
            public bool isFailed { get { return (isDone && (STATUS.Succeed != status)); } }
            public bool isCanceled { get { return (STATUS.Canceled == status); } }
            /// <summary>
            /// Reports true when no WWW exists.
            /// </summary>
            public bool isDoneWWW { get { return (www != null) ? www.isDone : true; } }
            // time definitions.
            // startSec [requestSec] latencySec [disposeSec] (timeoutSec)
            public float requestStartTimeSec { get; private set; }
            /// <summary>
            /// setTimer keeps this value no lower than waitTimeSec.
            /// </summary>
            public float disposeTimeSec { get; private set; }
            public float latencyTimeSec { get; private set; }
            /// <summary>
            /// Minimum age before a finished WWW is accepted; it defaults to 0.
            /// </summary>
            public float testLatencyTimeSec { get; private set; }
            public float waitStartTimeSec { get; private set; }
            public float waitTimeSec { get; private set; }
            public bool isPaused { get; private set; }
            public float startPauseTimeSec { get; private set; }
            public float pausedTimeSec { get; private set; }

            private float getRequestRealDeltaTimeSec()
            {
                return (Time.realtimeSinceStartup - requestStartTimeSec);
            }

            private float getWaitDeltaTimeSec()
            {
                // Subtracts only the suspensions that have already ended; the span of an ongoing
                // suspension is added when resumeTimer runs.
                return (Time.realtimeSinceStartup - waitStartTimeSec - pausedTimeSec);
            }
            #endregion

            #region Method / Public
            public int externalOptionFlag { get; private set; }
            #endregion

            #region Method / Public / Request
            /// <summary>
            /// A canceled handle is skipped when dequeued, and a running startRequest or wait stops
            /// at its next yield; dispatch is not reached, so neither the callback nor the
            /// exception handlers run.
            /// </summary>
            public void cancel()
            {
                status = STATUS.Canceled;
                dispose();
            }

            /// <summary>
            /// A negative waitSec becomes 20. The dispose window falls back to waitSec when it is
            /// negative and is raised to waitSec when it is smaller. For example, setTimer(5) gives
            /// 5 and 5, and setTimer(30, 10) gives 30 and 30; a waitSec of 0 disables the timeout
            /// in wait.
            /// </summary>
            public NetworkHandler setTimer(float waitSec, float disposeSec = -1)
            {
                if (waitSec < 0f)
                {
                    waitSec = timeoutDefaultSec;
                }

                if (disposeSec < 0f)
                {
                    disposeSec = waitSec;
                }
                else if (disposeSec < waitSec)
                {
                    disposeSec = waitSec;
                }

                waitTimeSec = waitSec;
                disposeTimeSec = disposeSec;

                return this;
            }

            /// <summary>
            /// Delays acceptance of a finished reply until this many seconds have passed since
            /// sending.
            /// </summary>
            public NetworkHandler setTestLatency(float testLatencyTimeSec)
            {
                this.testLatencyTimeSec = testLatencyTimeSec;
                return this;
            }

            public NetworkHandler setExternalOption(int externalOptionFlag)
            {
                this.externalOptionFlag = externalOptionFlag;
                return this;
            }

            #region Wait
            /// <summary>
            /// Static and limited to lastCall, and does nothing once that handle is done;
            /// suspending freezes its timeout clock but not its request age.
            /// </summary>
            public static void setSuspended(bool isSuspened)
            {
                NetworkHandler handle = lastCall;

                if (handle == null) { return; }
                if (handle.isDone == true) { return; }
                
                if (isSuspened == true)
                {
                    handle.pauseTimer();
                }
                else
                {
                    handle.resumeTimer();
                }
            }

            /// <summary>
            /// Idempotent, so repeated suspensions do not reset the recorded start time.
            /// </summary>
            private void pauseTimer()
            {
                if (isPaused == true)
                {
                    return;
                }

                isPaused = true;
                startPauseTimeSec = Time.realtimeSinceStartup;
            }

            /// <summary>
            /// Adds the finished suspension to pausedTimeSec; a resume without a prior pause is
            /// ignored.
            /// </summary>
            private void resumeTimer()
            {
                if (isPaused == false)
                {
                    return;
                }

                isPaused = false;
                pausedTimeSec += (Time.realtimeSinceStartup - startPauseTimeSec);
            }
            #endregion
            #endregion

            #region Method / Private / Response
            /// <summary>
            /// Distinguishes the two failures by request age: past disposeTimeSec it is
            /// FailedTimeoutAndDispose, otherwise FailedTimeout. The WWW is kept, so a
            /// FailedTimeout handle can still be passed to requestRetry and go on waiting.
            /// </summary>
            private void onTimeout(float deltaTime)
            {
                latencyTimeSec = deltaTime;

                try
                {
                    if (disposeTimeSec < getRequestRealDeltaTimeSec())
                    {
                        status = STATUS.FailedTimeoutAndDispose;
                    }
                    else
                    {
                        status = STATUS.FailedTimeout;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

                dispatch();
            }

            public void onComplete(byte[] ivBytes, float deltaTime)
            {
                latencyTimeSec = deltaTime;

                try
                {
                    if (String.IsNullOrEmpty(www.error))
                    {
                        String s = null;

                        try
                        {
                            if (Client.isDecrypted == true)
                            {
                                s = Cipher.decrypt(ivBytes, System.Text.Encoding.UTF8.GetString(www.bytes));
                            }
                            else
                            {
                                s = System.Text.Encoding.UTF8.GetString(www.bytes);
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning(e);
                        }

                        if (s != null)
                        {
                            setResponse(JsonConvert.DeserializeObject<Response>(s));
                        }
                        else
                        {
                            Response resp = new Response();
                            resp.code = -2003;
                            resp.result = null;
                            resp.invoke = null;
                            setResponse(resp);
                        }
                    }
                    else
                    {
                        httpError = www.error;
                        httpErrorStatus = UnityExtension.GetHttpStatus(www);
                        status = STATUS.FailedHttp;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
                finally
                {
                    dispose();
                }

                dispatch();
            }

            /// <summary>
            /// A code of 0 or above counts as success. For example, 1000 gives Succeed and -2003
            /// gives FailedAPI.
            /// </summary>
            private void setResponse(Response response)
            {
                this.response = response;
                if (this.response.code >= 0)
                {
                    status = STATUS.Succeed;
                }
                else
                {
                    status = STATUS.FailedAPI;
                }
            }

            /// <summary>
            /// Invoke entries are forwarded before the outcome is examined, so listeners receive
            /// them even when the API call failed. The callback runs only on success and may be
            /// null; every other status records lastErrorCode and goes to the exception handlers
            /// instead.
            /// </summary>
            private void dispatch()
            {
                if ((response != null) && (response.invoke != null))
                {
                    foreach (Invoke invoke in response.invoke)
                    {
                        Client.notifyInvoke(invoke.method, invoke.paramz);
                    }
                }

                if (isSucceed == true)
                {
                    if (request.callback != null)
                    {
                        request.callback(this);
                    }
                }
                else
                {
                    lastErrorCode = code;
                    Client.notifyException(this);
                }
            }

            
            /// <summary>
            /// The WWW, isRetry and the request callback are excluded by JsonIgnore.
            /// </summary>
            public override string ToString()
            {
                return JsonConvert.SerializeObject(this, Formatting.Indented).ToString();
            }
            #endregion

            #region Method / Public / Fake
            public void doFake(Response response)
            {
                setResponse(response);
                dispatch();
            }
            #endregion

            #region Innerclass

            #region Request
            /// <summary>
            /// Keeps the original arguments so that requestRetry can rebuild an identical handler.
            /// </summary>
            public class Request
            {
                #region Constructor
                public Request(Action<NetworkHandler> callback, string clazzVersion, bool ignoreAsset, string clazz, string method, params object[] paramz)
                {
                    this.callback = callback;
                    this.clazzVersion = clazzVersion;
                    this.ignoreAsset = ignoreAsset;
                    this.clazz = clazz;
                    this.method = method;
                    this.paramz = paramz;
                }
                #endregion

                #region Field
                [JsonIgnore] public Action<NetworkHandler> callback;
                public string clazzVersion;
                public bool ignoreAsset;
                public string clazz;
                public string method;
                public object[] paramz;
                #endregion

                #region Override
                public override string ToString()
                {
                    return JsonConvert.SerializeObject(this, Formatting.Indented).ToString();
                }
                #endregion
            }
            #endregion

            #region Status/Enum
            /// <summary>
            /// None lasts until an outcome is set; every value except None and Succeed counts as
            /// failed.
            /// </summary>
            public enum STATUS : int
            {
                None = 0,
                Succeed,
                FailedAPI,
                FailedHttp,
                FailedTimeout,
                FailedTimeoutAndDispose,
                Canceled,
            };
                #endregion
            #endregion
        }
        #endregion
    }
}
