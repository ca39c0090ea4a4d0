/*
 * Fetches an OGC GetCapabilities response over HTTP and either parses it into a
 * DataOGCCapabilities or loads it into an XmlDocument. The public overloads all lead into the
 * private GetCapabilities(data, targetXml), which builds the URL from the source, configures an
 * HttpWebRequest, stores everything in a RequestState and starts BeginGetResponse. AsyncReader
 * then runs as the callback: it reads the response, updates state and Progress, raises
 * OnOperationDone and sets allDone, which a synchronous caller waits on. Abort and AsyncReader
 * coordinate through RequestState.signalAbort, which the callback checks under a lock on that
 * object. Two other overloads skip the network and parse an existing document or stream directly.
 */
using System;
using System.Text;
using System.Threading;
using System.Net;
using System.Xml;
using DraneVio;


namespace DraneVio.Content.OGC.Capabilities
{
    [Serializable]
    public sealed class HandlerOGCCapabilities : HandlerObject
    {
        /// <summary>
        /// The per-request objects are marked NonSerialized, so after deserialization they are null
        /// and are recreated by the next request; only data and source are serialized.
        /// </summary>
        [NonSerialized]
        private HttpWebRequest httpRequest;
        [NonSerialized]
        private RequestState requestState;
        [NonSerialized]
        private ManualResetEvent allDone;
        private DataOGCCapabilities data;
        private SourceOGCCapabilities source;
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public HandlerOGCCapabilities() { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="source">The critical properties of the object.</param>
        public HandlerOGCCapabilities(SourceOGCCapabilities source)
        {
            this.Source = source;
        }

        /// <summary>
        /// Returns reference to the target DataOGCCapabilities object
        /// </summary>
        public override IData Data
        {
            get { return this.data; }
        }

        /// <summary>
        /// Gets or sets the source for the object
        /// </summary>
        public override ISource Source
        {
            // The cast means that assigning any ISource other than a SourceOGCCapabilities throws
            // InvalidCastException.
            set{ this.source = (SourceOGCCapabilities)value; }
            get{ return this.source;}
        }

        /// <summary>
        /// Cancels any asynchronous operation objects are engaged in and terminates background thread.
        /// </summary>
        public override void Abort()
        {   if (this.requestState != null)
            {   
                // Flags the in-flight request so that AsyncReader, at its next locked check, marks
                // it FAILED and returns; its finally block then skips OnOperationDone.
                this.requestState.signalAbort = true;
            }
            if (this.httpRequest != null && this.allDone != null)
            {   this.httpRequest.Abort();
                // Gives the callback up to one second to finish and set allDone, so that the old
                // callback is usually done updating Progress before a new request starts.
                this.allDone.WaitOne(1000, true);
            }
            // Dropping requestState makes the State getter fall back to the base state, which is
            // set to READY next.
            this.httpRequest = null;
            this.requestState = null;
            this.state = ThreadStates.READY;
        }


        /// <summary>
        /// Always fetches into a fresh DataOGCCapabilities, replacing whatever Data returned
        /// before.
        /// </summary>
        public override void Refresh()
        {
            GetCapabilities();
        }

        /// <summary>
        /// Only one target is used: when data is null the response is loaded into targetXml;
        /// otherwise it is parsed into data and targetXml is not touched.
        /// </summary>
        private void GetCapabilities(DataOGCCapabilities data, XmlDocument targetXml)
        {
            if (this.Source == null)
                throw new DraneVio.DraneVioException("GetCapabilities() failed: Source is not set");
            if (data == null && targetXml == null)
                throw new DraneVio.DraneVioException("GetCapabilities() failed: Target is null");
            // A request still in progress is aborted first, so each handler has at most one active
            // request.
            if (TestState.IsWorking(this.State))
                this.Abort();
            this.state = ThreadStates.READY;
            // Created lazily because the field is NonSerialized and is therefore also null after
            // deserialization.
            if (this.allDone == null)
                this.allDone = new ManualResetEvent(false);
            // Reset so that the wait below, and the wait in Abort, see only this request's
            // completion and not a Set left over from an earlier request.
            this.allDone.Reset();
            try
            {   this.ProgressMax = 5;
                // Progress runs from 1 to 5: it is 1 here, 2 just before sending, 3 when the
                // callback starts, 4 once the response stream is open, and 5 in the callback's
                // finally block, even on failure.
                this.Progress = 1;

                // The request URL is built from the source's settings by QueryBuilder.
                string mapRequest = QueryBuilder.BuildGetCapabilities(this.source);
                this.httpRequest = (HttpWebRequest)WebRequest.Create(mapRequest);
                if (this.source.Credentials != null)
                    this.httpRequest.Credentials = this.source.Credentials;
                if (this.source.Proxy != null)
                    this.httpRequest.Proxy = this.source.Proxy;
                // Keep-alive and the global and per-host headers come from the process-wide
                // Network settings, so they apply to this request whatever the source says.
                this.httpRequest.KeepAlive = Network.KeepAliveSet;
                if (Network.GlobalWebHeadersCollection != null)
                    this.httpRequest.Headers.Add(DraneVio.Network.GlobalWebHeadersCollection);
                DraneVio.Network.AddGlobalDomainSpecificWebHeadersToCollection(httpRequest.RequestUri,
                                                                                  httpRequest.Headers);
                // The same Timeout value also limits the wait on allDone below.
                this.httpRequest.Timeout = this.Timeout;
                this.requestState = new RequestState();
                // The mode decides what AsyncReader does with the body: with no data object the
                // response is loaded as XML; otherwise it is parsed.
                if (data == null)
                    this.requestState.mode = Mode.ReadToXml;
                else
                    this.requestState.mode = Mode.ReadParseData;
                this.requestState.request = this.httpRequest;
                this.requestState.data = data;
                this.requestState.targetXml = targetXml;
                // Set to WORKING before the call so that State reports busy even before the
                // callback runs.
                this.requestState.state = ThreadStates.WORKING;
                
                this.Progress++;
                // Returns at once; AsyncReader receives requestState as its AsyncState.
                this.httpRequest.BeginGetResponse(new AsyncCallback(AsyncReader), this.requestState);
                // In synchronous mode the caller blocks until the callback sets allDone, whether
                // it succeeded or failed, or until Timeout elapses.
                if (this.Synchronous && !this.allDone.WaitOne(this.Timeout, false))
                {   // The request did not finish within the timeout; it is cut and marked failed.
                    this.Abort();
                    this.state = ThreadStates.FAILED;
                }
            }
            catch (Exception e)
            {   this.Abort();
                // Setup failures, such as a malformed URL, are logged, leave the handler FAILED
                // and reach the caller wrapped in a DraneVioException. Failures inside the
                // callback are only logged, never thrown to the caller.
                MessagesLog.Add(e, this);
                this.state = ThreadStates.FAILED;
                throw new DraneVio.DraneVioException("Error during GetCapabilities()", e);
            }
        }

        /// <summary>
        /// Parses into a caller-supplied object; this.data is left unchanged, so Data does not
        /// return that object.
        /// </summary>
        public void GetCapabilities(DataOGCCapabilities data)
        { 
            this.GetCapabilities(data, null);
        }

        public void GetCapabilities()
        {
            this.data = new DataOGCCapabilities();
            this.GetCapabilities(this.data, null);
        }
        
        /// <summary>
        /// In synchronous mode the document is fully loaded when this returns; otherwise it is
        /// returned empty and filled in later by AsyncReader, with completion reported through
        /// OnOperationDone.
        /// </summary>
        public XmlDocument GetCapabilitiesXML()
        {
            XmlDocument xml = new XmlDocument();
            // Keeps whitespace nodes so that the loaded document matches the response text.
            xml.PreserveWhitespace = true;
            this.GetCapabilities(null,xml);
            return xml;
        }

        public void GetCapabilities(XmlDocument xml)
        {
            // Re-serializes the document to UTF-8 bytes and parses them at once into a new Data
            // object, with no HTTP request.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(xml.OuterXml);
            System.IO.Stream stream = new System.IO.MemoryStream(bytes);
            this.data = new DataOGCCapabilities();
            Parser.Parse(stream, this.data);
            stream.Close();
        }

        /// <summary>
        /// Parses synchronously into a new Data object; the stream is left open, so closing it is
        /// up to the caller.
        /// </summary>
        public void GetCapabilities(System.IO.Stream stream)
        {
            this.data = new DataOGCCapabilities();
            Parser.Parse(stream, this.data);
        }

        public override ThreadStates State
        {
            get
            {
                // While a request exists, its own state, which the callback thread updates, takes
                // precedence over the base state; once Abort clears requestState, the base state
                // shows again.
                if (this.requestState != null)
                    return this.requestState.state;
                else
                    return base.State;
            }
        }
        
        /// <summary>
        /// Callback for BeginGetResponse. Whatever happens, its finally block closes the response,
        /// sets the final Progress and sets allDone, which releases a synchronous caller.
        /// </summary>
        private void AsyncReader(IAsyncResult result)
        {   System.IO.Stream respStream = null; RequestState request = null;
            try
            {   // get state and response streams
                // The abort flag is checked here and again after the response arrives, so an abort
                // can stop the work at either point.
                lock (request = (RequestState)result.AsyncState)
                {   if (request.signalAbort)
                    {   request.state = ThreadStates.FAILED;
                        return;
                    }
                    request.state = ThreadStates.WORKING;
                    this.Progress++;
                }
                WebRequest webrequest = request.request;
                try
                {   request.httpResponse = (HttpWebResponse)(webrequest.EndGetResponse(result));
                }
                catch (WebException wex)
                {   if (wex.Response != null) wex.Response.Close();
                    // An HTTP error still carries a response, which is closed here before the
                    // exception goes to the outer catch for logging.
                    throw;
                }
                catch
                {   if (request.httpResponse == null)
                        throw;
                    else
                        return;
                }

                // Second abort check: a request that was aborted while waiting for the response is
                // marked FAILED before its body is read.
                lock (request)
                {   if (request.signalAbort)
                    {   request.state = ThreadStates.FAILED;
                        return;
                    }
                    respStream = request.httpResponse.GetResponseStream();
                    request.state = ThreadStates.PROCESSING;
                    this.Progress++; 
                }
                // ReadParseData fills request.data in place, parsing directly from the network
                // stream.
                if (request.mode == Mode.ReadParseData)
                {
                    Parser.Parse(respStream, request.data);
                }
 
                // Only one of these two branches runs, as chosen by the mode set in
                // GetCapabilities.
                if (request.mode == Mode.ReadToXml)
                {   if (request.targetXml == null)
                        throw new DraneVio.DraneVioException("Target XML object was not allocated");
                    System.IO.StreamReader reader = new System.IO.StreamReader(respStream);
                    request.targetXml.Load(reader);
                    reader.Close();
                }
            }
            catch (Exception e)
            {   try
                {   if (request != null && request.data != null)
                        request.data.ClearData();
                    // The exception is logged, and so is the response stream if it was opened; the
                    // ClearData call above keeps a half-parsed object from looking filled.
                    MessagesLog.Add(e, this);
                    if (respStream != null)
                        MessagesLog.Add(respStream, this);
                }
                finally
                {   request.state = ThreadStates.FAILED; }
            }
            finally
            {   // close the stream object

                // The stream and the response are closed in every outcome; errors while closing
                // are ignored.
                if (request != null && request.httpResponse != null)
                {   try
                    {   if (respStream != null) respStream.Close();
                        request.httpResponse.Close();
                    }
                    catch { }
                }
                lock (request)
                {   try
                    {   // we don't want to overload state of pocessing and let other thread think that object is Free
                        if (request.state != ThreadStates.FAILED)
                            request.state = ThreadStates.READY;
                        // Progress reaches ProgressMax on success and on failure alike.
                        this.Progress = this.ProgressMax;
                        // An aborted request finishes silently, while a failed one still raises
                        // OnOperationDone, so listeners tell success from failure by State.
                        if (!request.signalAbort) this.OnOperationDone(EventArgs.Empty);
                    }
                    finally
                    {
                        // signal that all is over
                        this.allDone.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Selects what AsyncReader does with the response body.
        /// </summary>
        private enum Mode
        {   ReadParseData,
            ReadToXml
        }

        // internal class for storing AsyncWeb reqiest state
        private class RequestState
        {   public HttpWebRequest request;
            public HttpWebResponse httpResponse;
            public DataOGCCapabilities data;
            public XmlDocument targetXml;
            public Mode mode;
            /// <summary>
            /// Set by Abort and read by AsyncReader at its locked checkpoints to stop the request
            /// and to skip OnOperationDone.
            /// </summary>
            public bool signalAbort;
            /// <summary>
            /// Returned by the State property while a request exists; AsyncReader moves it through
            /// WORKING and PROCESSING to READY or FAILED.
            /// </summary>
            public ThreadStates state;
        }
    }
}
