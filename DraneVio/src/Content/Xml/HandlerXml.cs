using System;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;

namespace DraneVio.Content.Xml
{
	/// <summary>
    /// Implements IHandler for the class DataXml
    /// </summary>
    /// <seealso cref="DataXml">DataXml</seealso>
    [Serializable]
    public class HandlerXml : HandlerObject
    {
        /// <summary>
        /// Selects whether the request body is written before the response is read.
        /// </summary>
        enum Mode
        {
            GetWithHttpPOST,
            GetWithHttpGet,
        }
        /// <summary>
        /// Per-request state passed to the async callbacks; Abort marks it through signalAbort,
        /// which the callbacks check under a lock on it.
        /// </summary>
        class RequestState
        {
            public Mode mode = Mode.GetWithHttpPOST;
            public HttpWebRequest   request     = null;
            public HttpWebResponse  httpResponse = null;
            public DataXml  data                = null;
            public bool     signalAbort         = false;
            public ThreadStates      state;
            public string filename              = null;
            public string query                 = null;
            public RequestState() { }
        }

        #region Private, protected members

        private SourceXml source = null;
        /// <summary>
        /// Request, state and event are runtime objects and are left out of serialization.
        /// </summary>
        [NonSerialized()]
        private HttpWebRequest httpRequest = null;
        [NonSerialized()]
        private RequestState requestState = null;
        [NonSerialized()]
        private ManualResetEvent allDone = null;
		private DataXml data=null;
        #endregion


        #region CTors

        /// <summary>
        /// Default CTor
        /// </summary>
        public HandlerXml()
        {
        }

        /// <summary>
        /// The constructor expects an instance of SourceXml that defines
        /// the handler setup and the xml data to be exchanged.
        /// </summary>
        public HandlerXml(SourceXml source)
        {
            Source = source;
        }

        #endregion

        #region Public properties/methods

        /// <summary>
        /// Gets the handler data source
        /// </summary>
        /// <value>Property provides the data source information</value>
        public override IData Data
        {
            get { return data; }
        }

        /// <summary>
        /// Gets/sets the handler data source 
        /// </summary>
        /// <seealso cref="SourceXml">SourceXml</seealso>
        /// <value>Property provides the handler data source information</value>
        public override ISource Source
        {
            // The cast throws InvalidCastException for any ISource that is not a SourceXml.
            set { this.source = (SourceXml) value; }
            get { return this.source; }
        }

        /// <summary>
        /// Aborts all processes in progess
        /// </summary>
        public override void Abort()
        {
            if (requestState != null)
            {
                requestState.signalAbort = true;
            }

            // Aborting makes the pending callback run; waiting up to one second lets it finish and
            // signal before the fields are cleared.
            if (httpRequest != null && allDone != null)
            {
                httpRequest.Abort();
                allDone.WaitOne(1000, true);
            }
            httpRequest = null;
            requestState = null;
            // The handler is made ready again even if the wait timed out.
            state = ThreadStates.READY;
        }

        /// <summary>
        /// Refreshes the data using GetWithHttpPost()
        /// </summary>
        public override void Refresh()
        {
            GetWithHttpPost();
        }

        /// <summary>
        /// Handler operations using the data source information, handler data is the request XML.
        /// If the data source information is not valid 
        /// a exception is thrown by the function.
        /// </summary>
        /// <exception cref="DraneVioException">If the operation fails</exception>
        private void GetByMode(Mode mode, string filename, string queryAnnex)
        {
            lock (this)
            {
                // Starting a new request cancels any request still in progress on this handler.
                if (TestState.IsWorking(State)) Abort();

                state = ThreadStates.WORKING;

                // The event is created once and reset before each request; the callbacks set it
                // when they finish.
                if (allDone == null)
                {
                    allDone = new ManualResetEvent(false);
                }

                allDone.Reset();
                try
                {
                    #region Construct http request/response object using the data source information

                    this.ProgressMax = 5;
                    this.Progress = 1;

                    // When saving to a file, no DataXml is kept, so Data is null afterward.
                    if (filename == null) data = new DataXml();
                    else data = null;


                    Uri uri_request;
                    if (queryAnnex != null)
                    {
                        string AbsoluteUri = source.Address.AbsoluteUri;
                        if (AbsoluteUri.IndexOf('?') < 0) AbsoluteUri += @"?";
                        else if (!AbsoluteUri.EndsWith("&") && !AbsoluteUri.EndsWith("?")) AbsoluteUri += @"&";
                        // An empty annex string throws IndexOutOfRangeException here, which is
                        // reported through the catch below.
                        if (queryAnnex[0] == '?') AbsoluteUri += queryAnnex.Substring(1);
                        else AbsoluteUri += queryAnnex;
                        uri_request = new Uri(AbsoluteUri);
                    }
                    else uri_request = source.Address;

                    httpRequest = (HttpWebRequest)WebRequest.Create(uri_request);

                    if (source.Credentials != null)
                    {
                        httpRequest.Credentials = source.Credentials;
                    }
                    if (source.Proxy != null)
                    {
                        httpRequest.Proxy = source.Proxy;
                    }

                    httpRequest.KeepAlive = Network.KeepAliveSet;

                    // add the global web headers collection
                    if (Network.GlobalWebHeadersCollection != null)
                    {
                        httpRequest.Headers.Add(Network.GlobalWebHeadersCollection);
                    }
                    // add the headers relevant for the current web server
                    Network.AddGlobalDomainSpecificWebHeadersToCollection(httpRequest.RequestUri, httpRequest.Headers);

                    httpRequest.Timeout = this.Timeout;

                    if (mode == Mode.GetWithHttpPOST)
                    {
                        string query = source.Xml.OuterXml;
                        httpRequest.ContentType = "text/xml;charset=utf-8";
                        // ContentLength is the UTF-8 byte count, which matches the bytes
                        // AsyncWriter sends.
                        httpRequest.ContentLength = System.Text.Encoding.UTF8.GetByteCount(query);
                        httpRequest.Method = "POST";

                        requestState = new RequestState();
                        requestState.request = httpRequest;
                        requestState.data = this.data;
                        requestState.query = query;
                        requestState.mode = mode;
                        requestState.filename = filename;
                        requestState.state = ThreadStates.READING;

                        httpRequest.BeginGetRequestStream(new AsyncCallback(AsyncWriter), requestState);
                    }
                    else
                    {

                        requestState = new RequestState();
                        requestState.request = httpRequest;
                        requestState.data = this.data;
                        requestState.mode = mode;
                        requestState.filename = filename;
                        requestState.state = ThreadStates.READING;
                        this.Progress++;

                        httpRequest.BeginGetResponse(new AsyncCallback(AsyncReader), requestState);
                    }

                    #endregion

                    // In synchronous mode the call blocks until a callback sets allDone or the
                    // request timeout elapses.
                    if (Synchronous && !allDone.WaitOne(this.Timeout, false))
                        throw new WebException("The operation has timed out", WebExceptionStatus.Timeout);

                }
                catch (Exception ex)
                {
                    // Any failure while setting up the request is logged, raised as an error
                    // event, and rethrown wrapped with the source address.
                    Abort();

                    httpRequest = null;

                    MessagesLog.Add(ex, this, 0);

                    state = ThreadStates.FAILED;
                    OnOperationError(System.EventArgs.Empty);
                    this.Progress = this.ProgressMax;

                    string msg = "Operation failed";
                    if (source != null) msg += "\nSource URL = " + source.Address;
                    
                    throw new DraneVioException(msg, ex);
                }
            }
        }
 
        /// <summary>
        /// Handler operations using the data source information, the xml data of DataSource is used as
        /// request information. If the DataSource information is not valid a exception is thrown by the function.
        /// </summary>
        /// <exception cref="DraneVioException">If the source XML is empty or the operation fails</exception>
        public void GetWithHttpPost()
        {
            // The POST body is source.Xml.OuterXml, so a document without a root element is
            // rejected before any request is made.
            if (source == null || source.Xml == null || source.Xml.DocumentElement == null) 
                throw new DraneVioException("Source XML is empty");

            GetByMode(Mode.GetWithHttpPOST, null, null);
        }

        /// <summary>
        /// Handler operations using the data source information, the xml data of DataSource is used as
        /// request information. If the DataSource information is not valid
        /// a exception is thrown by the function.
        /// </summary>
        /// <exception cref="DraneVioException">If the source XML or the file name is empty or the operation fails</exception>
        public void GetWithHttpPost(string filename)
        {
            if (source == null || source.Xml == null || source.Xml.DocumentElement == null) 
                throw new DraneVioException("Source XML is empty");

            // An empty name would make FileStream fail only later, inside the async reader.
            if (filename == null || filename.Length <= 0) 
                throw new DraneVioException("File name can not be empty");

            GetByMode(Mode.GetWithHttpPOST, filename, null);
        }

        /// <summary>
        /// Handler operations using the data source information, the parameter querryAnnex is used to construct
        /// the query URL. If the DataSource information is not valid a exception is thrown by the function.
        /// </summary>
        /// <exception cref="DraneVioException">If the source is not set or the operation fails</exception>
        public void GetWithHttpGet(string queryAnnex)
        {
            // GET needs no source XML, only the address.
            if (source == null) 
                throw new DraneVioException("Source XML is empty");

            GetByMode(Mode.GetWithHttpGet, null, queryAnnex);
        }

        /// <summary>
        /// Handler operations using the data source information, the parameter querryAnnex is used to construct
        /// the query URL. If the DataSource information is not valid a exception is thrown by the function.
        /// </summary>
        /// <exception cref="DraneVioException">If the source is not set or the operation fails</exception>
        public void GetWithHttpGet(string queryAnnex, string filename)
        {
            if (source == null) 
                throw new DraneVioException("Source XML is empty");

            GetByMode(Mode.GetWithHttpGet, filename, queryAnnex);
        }


        /// <summary>
        /// Gets the handler state
        /// </summary>
        /// <value>Returns a enumeration member, describing the current state of the process</value>
        public override ThreadStates State
        {
            get
            {
                // While a request exists, its state is reported instead of the handler's own.
                if (requestState != null)
                    return requestState.state;
                return base.State;
            }
        }

        #endregion

        #region Async call-backs

        /// <summary>
        /// Async writer
        /// </summary>
        private void AsyncWriter(System.IAsyncResult result)
        {

            System.IO.Stream postStream = null;
            RequestState state = null;

            try
            {
                state = (RequestState)result.AsyncState;
                // Checked under the lock, so an Abort that sets signalAbort either stops the
                // writer here or is seen later by the reader.
                lock (state)
                {
                    if (state.signalAbort)
                    {
                        state.state = ThreadStates.FAILED;
                        allDone.Set();
                        return;
                    }
                    state.state = ThreadStates.WRITING;
                    this.Progress++;
                }

                WebRequest request = state.request;

                try
                {
                    postStream = request.EndGetRequestStream(result);
                }
                catch
                {
                    // A request stream failure, such as one caused by Abort, is passed to the outer
                    // catch, which marks the request as failed and signals allDone.
                    throw;
                }
                byte[] query = System.Text.Encoding.UTF8.GetBytes(state.query);
                postStream.Write(query, 0, query.Length);
                postStream.Close();
                // The response is read only after the whole body has been written and the stream
                // closed.
                httpRequest.BeginGetResponse(new AsyncCallback(AsyncReader), state);
            }
            catch (Exception ex)
            {
                MessagesLog.Add(new DraneVioException("Failed to write query to server", ex), this, 0);
                lock (state)
                {
                    if (state != null && state.httpResponse != null)
                    {
                        try { state.httpResponse.Close(); }
                        catch { }
                    }

                    try
                    {
                        state.state = ThreadStates.FAILED;
                        this.Progress = this.ProgressMax;
                        if (!state.signalAbort)
                        {
                            OnOperationError(System.EventArgs.Empty);
                            OnOperationDone(System.EventArgs.Empty);
                        }
                    }
                    finally
                    {
                        try { allDone.Set(); }
                        catch { }
                    }
                }
            }
            finally
            {
                try
                {
                    if (postStream != null) postStream.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// Async reader
        /// </summary>
        private void AsyncReader(System.IAsyncResult result)
        {
            System.IO.Stream streamResponse = null;
            RequestState state = null;

            try
            {
                state = (RequestState)result.AsyncState;
                lock (state)
                {
                    if (state.signalAbort)
                    {
                        state.state = ThreadStates.FAILED;
                        return;
                    }
                    state.state = ThreadStates.READING;
                    this.Progress++;
                }
                WebRequest request = state.request;

                try
                {
                    state.httpResponse = (HttpWebResponse)request.EndGetResponse(result);
                }
                catch (WebException wex)
                {
                    if (wex.Response != null) wex.Response.Close();
                    throw;
                }
                catch
                {
                    // When no response was received, the error is rethrown to the outer catch,
                    // which marks the request as failed.
                    if (state.httpResponse == null) throw;

                    return;
                }

                // Abort is checked again because it may have been requested while the response was
                // pending.
                lock (state)
                {
                    if (state.signalAbort)
                    {
                        state.state = ThreadStates.FAILED;
                        return;
                    }

                    streamResponse = state.httpResponse.GetResponseStream();
                    state.state = ThreadStates.PROCESSING;
                    this.Progress++;
                }

                if (state.filename != null)
                {
                    System.IO.FileStream filestream = new System.IO.FileStream(state.filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite, 1024);
                    BinaryWriter bs = new BinaryWriter(filestream);
                    BinaryReader ds = new BinaryReader(streamResponse);

                    byte[] temp;
                    // The response is copied in 1 KB blocks until ReadBytes returns an empty array
                    // at the end of the stream.
                    while ((temp = ds.ReadBytes(1024)) != null && temp.Length > 0)
                    {
                        bs.Write(temp);
                    }
                    filestream.Close();
                }
                else
                {
                    if (state.data == null) throw new DraneVioException("Target data object is empty");

                    System.IO.StreamReader reader = null;
                    try
                    {
                        if (state.data.Xml == null) state.data.Xml = new XmlDocument();
                        // A null resolver keeps Load from fetching external DTDs or entities that
                        // the reply refers to.
                        state.data.Xml.XmlResolver = null;
                        reader = new System.IO.StreamReader(streamResponse);
                        state.data.Xml.Load(reader);
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // On failure, partly loaded XML is dropped so HasData reports false.
                    if (state != null && state.data != null) state.data.ClearData();

                    string msg = "Reading from server failed";
                    if (source != null) msg += "\n[Source URL = " + source.Address + "]";

                    MessagesLog.Add(new DraneVioException(msg, ex), this, 0);
                }
                finally
                {
                    state.state = ThreadStates.FAILED;
                }
            }
            finally
            {

                if (state != null && state.httpResponse != null)
                {
                    try
                    {
                        if (streamResponse != null) streamResponse.Close();
                        state.httpResponse.Close();
                    }
                    catch { }
                }
                // Every path through the reader ends here, so progress is completed and allDone is
                // always released.
                lock (state)
                {
                    try
                    {
 
                        this.Progress = this.ProgressMax;
                        if (state.state != ThreadStates.FAILED)
                        {
                            state.state = ThreadStates.READY;
                        }
                        else
                        {
                            OnOperationError(System.EventArgs.Empty);
                        }

                        // An aborted request gets no Done event; a failed one gets both Error and
                        // Done.
                        if (!state.signalAbort)
                            OnOperationDone(System.EventArgs.Empty);
                    }
                    finally
                    {
                        try { allDone.Set(); }
                        catch { }
                    }
                }
            }
        }

        #endregion
    }
}
