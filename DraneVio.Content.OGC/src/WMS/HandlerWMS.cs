/*
 * Fetches WMS responses over HTTP and turns them into a map image held in a shared DataRaster, a
 * file on disk, or feature-info text. GetMap, GetMap(filename), GetFeatureInfo and SendXml each
 * build an HttpWebRequest, pack it with a target and a mode into a RequestState, and start it
 * asynchronously; SendXml first posts its XML body through AsyncWriter. AsyncReader then reads the
 * response according to the mode, records success or failure in the request state, raises the done
 * and error events and sets the allDone event. Abort flags the current request state so late
 * callbacks skip their work, and starting a new request aborts one still in progress.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Net;
using System.Drawing;
using DraneVio;

namespace DraneVio.Content.OGC.WMS
{
    /// <summary>
    /// Handler for WMS Sources
    /// </summary>
    [Serializable]
    public sealed class HandlerWMS : HandlerObject, ISpatiallyUpdatable, IDisposable
    {
        /// <summary>
        /// Filled line by line by AsyncReader during GetFeatureInfo; replaced by a new buffer on
        /// each GetFeatureInfo call and set to null when that call fails.
        /// </summary>
        private StringBuilder featureInfoData;

        #region Private members

        /// <summary>
        /// The request in flight, replaced by each new query and cleared by Abort and by the
        /// failure paths; NonSerialized like the next two fields, so a deserialized handler starts
        /// without one.
        /// </summary>
        [NonSerialized]
        private HttpWebRequest httpRequest;
        /// <summary>
        /// Per-request state that is also handed to the async callbacks; while it is non-null, its
        /// state field is what State reports.
        /// </summary>
        [NonSerialized]
        private RequestState requestState;
        /// <summary>
        /// Created lazily on the first query, reset before each one and set by the callbacks when a
        /// request ends, so synchronous callers and Abort can wait on it.
        /// </summary>
        [NonSerialized]
        private System.Threading.ManualResetEvent allDone = null;

        private SourceWMS source;
        private bool useCaching = true;
        /// <summary>
        /// One raster object for the handler's lifetime; each map request stores a reference to it
        /// in its RequestState, so AsyncReader replaces its contents in place rather than swapping
        /// the instance.
        /// </summary>
        private DataRaster data = new DataRaster();

        /// <summary>
        /// Everything one asynchronous request needs, passed as the async state object so the
        /// callbacks work from it rather than from the handler's fields; the callbacks lock it
        /// while they check signalAbort and update state.
        /// </summary>
        private class RequestState
        {
            public HttpWebRequest request;
            public HttpWebResponse httpResponse;
            /// <summary>
            /// Content-type fragment that marks a server error reply; null skips that check.
            /// </summary>
            public string exceptionFormat;
            public DataRaster data;
            /// <summary>
            /// Copy of the source box taken when the request started. It is stored on the raster
            /// with the image so the two match the area actually requested, even if the source box
            /// changes meanwhile.
            /// </summary>
            public BoundingBox srcBBox;
            /// <summary>
            /// Target for feature-info lines; null for map requests.
            /// </summary>
            public StringBuilder info;
            /// <summary>
            /// Output path, used only in GetMapToFile mode.
            /// </summary>
            public string filename;
            public Mode mode;
            /// <summary>
            /// Set by Abort; the callbacks then stop early and skip OnOperationDone.
            /// </summary>
            public bool signalAbort;
            public ThreadStates state;
            /// <summary>
            /// XML body for SendXml POST requests; unused otherwise.
            /// </summary>
            public string query;
        }

        /// <summary>
        /// GetMap decodes an image into the raster, GetMapToFile copies the raw body to a file, and
        /// GetFeatureInfo collects text lines.
        /// </summary>
        private enum Mode { GetMap, GetMapToFile, GetFeatureInfo}

        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public HandlerWMS()
            : base()
        {
        }

        /// <summary>
        /// Constructor with a WMS source
        /// </summary>
        /// <param name="source">WMS Source</param>
        public HandlerWMS(SourceWMS source)
            : base()
        {
            Source = source;
        }

        /// <summary>
        /// WMS handler supports caching
        /// </summary>
        public override bool SupportsCaching
        {
            get { return true; }
        }

        /// <summary>
        /// Is data caching in use?
        /// </summary>
        /// <remarks>
        /// When set to false data is cleared before request is made
        /// Otherwise old data is hidden but not cleared
        /// </remarks>
        public override bool UseCaching
        {
            get
            {
                return useCaching;
            }
            set
            {
                useCaching = value;
            }
        }

        public override DraneVio.Content.IData Data
        {
            get
            {
                return data;
            }
        }

        public string GetFeatureInfoData()
        {
            // An empty string is returned both before any feature-info query and after a failed
            // one.
            if (featureInfoData == null)
                return "";
            return featureInfoData.ToString();
        }

        /// <summary>
        /// WMS Source of the handler
        /// </summary>
        public override ISource Source
        {
            get
            {
                return source;
            }
            set
            {
                // The cast throws InvalidCastException for any source that is not a SourceWMS;
                // null is accepted.
                source = (SourceWMS)value;
            }
        }

        /// <summary>
        /// Abort any ongoing processing
        /// </summary>
        public override void Abort()
        {
            // The flag is set first so callbacks already running see it under their lock and skip
            // their results and the done event.
            if (requestState != null)
                requestState.signalAbort = true;
            if ((httpRequest != null) && (allDone != null)){
                httpRequest.Abort();
                // Waits at most one second for a callback to set allDone; the handler is reset to
                // READY whether or not that happened.
                allDone.WaitOne(1000, true);
            }
            // Dropping requestState makes State fall back to the base state set below.
            httpRequest = null;
            requestState = null;
            state = ThreadStates.READY;
        }

        /// <summary>
        /// Spatial dimensions are not needed to refresh
        /// </summary>
        public override void Refresh()
        {
            // Re-requests the map with whatever bounding box and size the source already holds.
            GetMap();
        }

        /// <summary>
        /// Updates source and does a Refresh
        /// </summary>
        /// <param name="boundingBox"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="tag"></param>
        public void UpdateData(BoundingBox boundingBox, int width, int height, Object tag)
        {
            // While BlockDataUpdate is set, the update is ignored entirely, including the new box
            // and size.
            if (BlockDataUpdate)
                return;
            // Cloned so later changes to the caller's box do not alter the source between queries.
            source.BBox = boundingBox.Clone() as BoundingBox;
            source.Width = width;
            source.Height = height;
            GetMap();
        }

        /// <summary>
        /// Common handler for both types of map queries
        /// </summary>
        /// <param name="mode">Query mode</param>
        /// <param name="filename">Filename if MapToFile</param>
        private void GetMapByMode(Mode mode, string filename)
        {
            // Serializes query starts on this handler; the lock is released once the request has
            // been started, except in Synchronous mode, which waits inside it.
            lock (this)
            {
                if (Source == null)
                {
                    throw new DraneVioException("WMS Source is not set");
                }
                // Only one request runs at a time: an unfinished one is aborted before the new one
                // starts.
                if (TestState.IsWorking(State))
                    Abort();
                state = ThreadStates.WORKING;
                if (allDone == null)
                    allDone = new System.Threading.ManualResetEvent(false);
                // Reset after the possible Abort so the wait below returns only for this request.
                allDone.Reset();
                try
                {
                    // Progress counts to 5: it is 1 here, 2 before sending, 3 and 4 in
                    // AsyncReader, and set to 5 when the reader finishes.
                    ProgressMax = 5;
                    Progress = 1;
                    // Without caching, the old image is dropped now; with caching, it stays until
                    // a new image replaces it.
                    if (!useCaching)
                        data.ClearData();
                    string queryText = QueryBuilder.BuildGetMap(source);
                    httpRequest = (HttpWebRequest)WebRequest.Create(queryText);
                    if (source.Credentials != null)
                    {
                        httpRequest.Credentials = source.Credentials;
                    }
                    if (source.Proxy != null)
                    {
                        httpRequest.Proxy = source.Proxy;
                    }
                    // Global headers, and any per-domain headers for this URI, are added on top of
                    // the request's own headers.
                    httpRequest.KeepAlive = Network.KeepAliveSet;
                    if (Network.GlobalWebHeadersCollection != null)
                        httpRequest.Headers.Add(Network.GlobalWebHeadersCollection);
                    Network.AddGlobalDomainSpecificWebHeadersToCollection(httpRequest.RequestUri, httpRequest.Headers);
                    httpRequest.Timeout = Timeout;
                    requestState = new RequestState();
                    requestState.mode = mode;
                    requestState.filename = filename;
                    requestState.request = httpRequest;
                    requestState.exceptionFormat = source.ExceptionFormat;
                    // Snapshot of the box at request time; see srcBBox.
                    requestState.srcBBox = source.BBox.Clone() as BoundingBox;
                    requestState.data = data;
                    requestState.info = null;
                    requestState.state = ThreadStates.READING;
                    Progress++;
                    // AsyncReader runs on another thread. In Synchronous mode this thread blocks
                    // on allDone, which the reader's finally block always sets, on error too, for
                    // at most Timeout.
                    httpRequest.BeginGetResponse(new AsyncCallback(AsyncReader), requestState);
                    if (Synchronous && !allDone.WaitOne(Timeout, false))
                        throw new WebException("The operation has timed out", WebExceptionStatus.Timeout);
                }
                catch (Exception ee)
                {
                    // Abort resets the state to READY and clears requestState, so the FAILED set
                    // below is what State then reports through the base state.
                    Abort();
                    httpRequest = null;
                    MessagesLog.Add(ee, this);
                    state = ThreadStates.FAILED;
                    // The message carries the source address and the first layer name, if there is
                    // one, to identify the failing query.
                    string err = "Error during HandlerWMS:GetMapByMode";
                    if (source != null)
                    {
                        err += "\nSource URL = " + source.Address;
                        if (source.Layers.Count > 0)
                            err += "\nLayer name = " + source.Layers[0].Name;
                    }
                    throw new DraneVioException(err, ee);
                }
            }
        }

        /// <summary>
        /// Get map having all required information and a set dimensions
        /// </summary>
        public void GetMap()
        {
            // The image lands in Data asynchronously unless Synchronous is set; completion is
            // signalled through OnOperationDone.
            GetMapByMode(Mode.GetMap, null);
        }

        /// <summary>
        /// Get map to a file
        /// </summary>
        /// <param name="filename">Filename to where data is written</param>
        public void GetMap(string filename)
        {
            // Writes the raw response body whatever its content type, unless that type matches the
            // exception format.
            GetMapByMode(Mode.GetMapToFile, filename);
        }

        /// <summary>
        /// Get feature info from a wms pixel
        /// </summary>
        public void GetFeatureInfo()
        {
            // Same start-up sequence as GetMapByMode, but the reply goes to featureInfoData
            // instead of the raster, and the raster is never cleared.
            lock (this)
            {
                if (Source == null)
                {
                    throw new DraneVioException("WMS Source is not set");
                }
                if (TestState.IsWorking(State))
                    Abort();
                state = ThreadStates.WORKING;
                if (allDone == null)
                    allDone = new System.Threading.ManualResetEvent(false);
                allDone.Reset();
                SourceWMS wms = Source as SourceWMS;
                try
                {
                    ProgressMax = 5;
                    Progress = 1;
                    // A fresh buffer for each query, so text from a previous query is gone even if
                    // this one fails.
                    featureInfoData = new StringBuilder();
                    // The query carries the map parameters plus the pixel position and query
                    // layers set on the source.
                    string queryText = QueryBuilder.BuildGetFeatureInfo(wms);
                    httpRequest = (HttpWebRequest)WebRequest.Create(queryText);
                    if (wms.Credentials != null)
                    {
                        httpRequest.Credentials = wms.Credentials;
                    }
                    if (wms.Proxy != null)
                    {
                        httpRequest.Proxy = wms.Proxy;
                    }
                    httpRequest.KeepAlive = Network.KeepAliveSet;
                    if (Network.GlobalWebHeadersCollection != null)
                        httpRequest.Headers.Add(Network.GlobalWebHeadersCollection);
                    Network.AddGlobalDomainSpecificWebHeadersToCollection(httpRequest.RequestUri, httpRequest.Headers);
                    httpRequest.Timeout = Timeout;
                    requestState = new RequestState();
                    requestState.mode = Mode.GetFeatureInfo;
                    requestState.request = httpRequest;
                    // Feature info uses its own exception format; when that is null, AsyncReader
                    // skips the error-format check.
                    requestState.exceptionFormat = wms.InfoExceptionFormat;
                    requestState.data = null;
                    requestState.info = featureInfoData;
                    requestState.state = ThreadStates.READING;
                    Progress++;
                    httpRequest.BeginGetResponse(new AsyncCallback(AsyncReader), requestState);
                    if (Synchronous && !allDone.WaitOne(Timeout, false))
                        throw new WebException("The operation has timed out", WebExceptionStatus.Timeout);
                }
                catch (Exception ee)
                {
                    Abort();
                    // Clearing the buffer makes GetFeatureInfoData return "" after a failure.
                    featureInfoData = null;
                    httpRequest = null;
                    MessagesLog.Add(ee, this);
                    state = ThreadStates.FAILED;
                    string err = "Error during HandlerWMS:GetFeatureInfo";
                    if (source != null)
                    {
                        err += "\nSource URL = " + source.Address;
                        if (source.Layers.Count > 0)
                            err += "\nLayer name = " + source.Layers[0].Name;
                    }
                    throw new DraneVioException(err, ee);
                }
            }
        }

        /// <summary>
        /// Send a user constructed WMS query XML
        /// </summary>
        /// <param name="xml">XML document to send</param>
        public void SendXml(XmlDocument xml, string filename)
        {
            // Posts a caller-built XML query to the source address instead of building a GET URL.
            // With a filename, the reply is written to that file; otherwise it is decoded as an
            // image into Data.
            lock (this)
            {
                if (Source == null)
                {
                    throw new DraneVioException("WMS Source is not set");
                }
                // Rejects a null document or one without a root element before any state changes.
                if (xml == null || xml.DocumentElement == null)
                {
                    throw new DraneVioException("Query XML is empty");
                }
                if (TestState.IsWorking(State))
                    Abort();
                if (!useCaching)
                    data.ClearData();
                state = ThreadStates.WORKING;
                if (allDone == null)
                    allDone = new System.Threading.ManualResetEvent(false);
                allDone.Reset();
                try
                {
                    ProgressMax = 5;
                    Progress = 1;
                    httpRequest = (HttpWebRequest)WebRequest.Create(source.Address);
                    if (source.Credentials != null)
                    {
                        httpRequest.Credentials = source.Credentials;
                    }
                    if (source.Proxy != null)
                    {
                        httpRequest.Proxy = source.Proxy;
                    }
                    httpRequest.KeepAlive = Network.KeepAliveSet;
                    if (Network.GlobalWebHeadersCollection != null)
                        httpRequest.Headers.Add(Network.GlobalWebHeadersCollection);
                    Network.AddGlobalDomainSpecificWebHeadersToCollection(httpRequest.RequestUri, httpRequest.Headers);
                    httpRequest.Timeout = Timeout;
                    string queryText = xml.OuterXml;
                    httpRequest.ContentType = "text/xml;charset=utf-8";
                    // ContentLength must equal the byte count AsyncWriter writes, and AsyncWriter
                    // encodes the query as UTF-8, as the content type declares.
                    httpRequest.ContentLength = Encoding.UTF8.GetByteCount(queryText);
                    httpRequest.Method = "POST";
                    requestState = new RequestState();
                    if (filename == null)
                        requestState.mode = Mode.GetMap;
                    else
                        requestState.mode = Mode.GetMapToFile;
                    requestState.query = queryText;
                    requestState.filename = filename;
                    requestState.request = httpRequest;
                    requestState.exceptionFormat = source.ExceptionFormat;
                    requestState.data = data;
                    requestState.info = null;
                    requestState.state = ThreadStates.READING;
                    Progress++;
                    // AsyncWriter writes the body once the request stream is ready, then starts
                    // the response read itself.
                    httpRequest.BeginGetRequestStream(new AsyncCallback(AsyncWriter), requestState);
                    if (Synchronous && !allDone.WaitOne(Timeout, false))
                        throw new WebException("The operation has timed out", WebExceptionStatus.Timeout);
                }
                catch (Exception ee)
                {
                    Abort();
                    if (!useCaching)
                        data.ClearData();
                    httpRequest = null;
                    MessagesLog.Add(ee, this);
                    state = ThreadStates.FAILED;
                    // Unlike the GET paths, this failure path also raises OnOperationError and
                    // completes the progress before rethrowing.
                    OnOperationError(EventArgs.Empty);
                    Progress = ProgressMax;
                    string err = "WMS operation failed";
                    if (source != null)
                    {
                        err += "\nSource URL = " + source.Address;
                        if (source.Layers.Count > 0)
                            err += "\nLayer name = " + source.Layers[0].Name;
                    }
                    throw new DraneVioException(err, ee);
                }
            }
        }

        public void SendXml(XmlDocument xml)
        {
            SendXml(xml, null);
        }

        public override ThreadStates State
        {
            get
            {
                // Reflects the callbacks' progress (READING, WRITING, FAILED or READY) while a
                // request state exists.
                if (requestState != null)
                    return requestState.state;
                else
                    return base.State;
            }
        }

        /// <summary>
        /// Async writer for WMS query
        /// </summary>
        /// <param name="result"></param>
        private void AsyncWriter(IAsyncResult result)
        {
            // Runs on a callback thread for SendXml: writes the UTF-8 query body, then chains to
            // AsyncReader for the response.
            Stream strWriter = null;
            RequestState request = null;
            try
            {
                request = (RequestState)result.AsyncState;
                lock (request)
                {
                    // An aborted request ends here with state FAILED and allDone set, and no
                    // events raised.
                    if (request.signalAbort)
                    {
                        request.state = ThreadStates.FAILED;
                        allDone.Set();
                        return;
                    }
                    request.state = ThreadStates.WRITING;
                    // Progress goes from 2 to 3 here.
                    Progress++;
                }
                WebRequest webRequest = request.request;
                // WebExceptions from EndGetRequestStream go to the outer catch.
                strWriter = webRequest.EndGetRequestStream(result);
                Byte[] byteQuery = Encoding.UTF8.GetBytes(request.query);
                strWriter.Write(byteQuery, 0, byteQuery.Length);
                strWriter.Close();
                // The reader receives the same RequestState, so the abort flag, mode and targets
                // carry over.
                httpRequest.BeginGetResponse(new AsyncCallback(AsyncReader), request);
            }
            catch (Exception e)
            {
                MessagesLog.Add(new DraneVioException("Failed to write query to server!", e), this);
                // Failure path: marks the request FAILED, completes the progress and raises the
                // error and done events unless it was aborted; allDone is set in any case so a
                // synchronous caller is released.
                lock (request)
                {
                    if ((request != null) && (request.httpResponse != null))
                    {
                        try
                        {
                            request.httpResponse.Close();
                        }
                        catch { }
                    }
                    try
                    {
                        request.state = ThreadStates.FAILED;
                        Progress = ProgressMax;
                        if (!request.signalAbort)
                        {
                            OnOperationError(EventArgs.Empty);
                            OnOperationDone(EventArgs.Empty);
                        }
                    }
                    finally
                    {
                        try
                        {
                            allDone.Set();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            finally
            {
                try
                {
                    // Covers exits by exception between EndGetRequestStream and the normal close.
                    if (strWriter != null)
                        strWriter.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// Async reader for WMS query (for both GetMap-query types)
        /// </summary>
        /// <param name="result"></param>
        private void AsyncReader(IAsyncResult result)
        {
            // Callback for every request type. It takes the response, rejects server error replies
            // and hands the body to the target for its mode; its finally block always settles the
            // state, the events and allDone.
            Stream responseStream = null;
            RequestState request = null;
            try
            {
                request = (RequestState)result.AsyncState;
                lock (request)
                {
                    // An abort seen before the response is taken gives state FAILED; the finally
                    // block still raises OnOperationError and sets allDone, but skips
                    // OnOperationDone.
                    if (request.signalAbort)
                    {
                        request.state = ThreadStates.FAILED;
                        return;
                    }
                    request.state = ThreadStates.READING;
                    // Progress reaches 3 here, and 4 once the response has been received below.
                    Progress++;
                }
                WebRequest webRequest = request.request;
                try
                {
                    request.httpResponse = (HttpWebResponse)webRequest.EndGetResponse(result);
                }
                catch (WebException wex)
                {
                    // Closes the error response carried by the WebException before rethrowing so
                    // it is not left open.
                    if (wex.Response != null) wex.Response.Close();
                    throw;
                }
                catch
                {
                    // A failure that is not a web error is rethrown when no response was stored.
                    if (request.httpResponse == null)
                        throw;
                    return;
                }
                lock (request)
                {
                    // Checked again because Abort may have run while EndGetResponse was waiting.
                    if (request.signalAbort)
                    {
                        request.state = ThreadStates.FAILED;
                        return;
                    }
                    responseStream = request.httpResponse.GetResponseStream();
                    request.state = ThreadStates.READING;
                    Progress++;
                }
                // The reply counts as an error when its content type contains the exception
                // format, compared case-insensitively, or when a plain GetMap receives any text
                // type. For example, with exceptionFormat "SE_XML", a content type of
                // "application/vnd.ogc.se_xml" matches and is rejected. File and feature-info
                // modes accept text replies.
                if ((request.exceptionFormat != null &&
                    request.httpResponse.ContentType.ToLower().IndexOf(request.exceptionFormat.ToLower()) >= 0) ||
                    (request.mode == Mode.GetMap && request.httpResponse.ContentType.ToLower().IndexOf("text") >= 0))
                    throw new DraneVioException("Server responded with an error");
                if ((request.mode == Mode.GetMap) && (request.data != null))
                {
                    lock (request.data)
                    {
                        // Decoded before ClearData, so a decoding failure leaves the old map in
                        // place unless caching is off, in which case the catch clears it.
                        Bitmap tmpImg = DataRaster.ReadImage(responseStream);
                        request.data.ClearData();
                        // The box recorded when the request started, not the source's current one.
                        request.data.BBox = request.srcBBox;
                        request.data.Map = tmpImg;
                    }
                }
                if (request.mode == Mode.GetMapToFile)
                {
                    try
                    {
                        // FileMode.Create overwrites an existing file; the body is copied in
                        // 1024-byte chunks until ReadBytes returns an empty array at end of
                        // stream.
                        FileStream strLocal = new FileStream(request.filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 1024);
                        BinaryWriter bwOut = new BinaryWriter(strLocal);
                        BinaryReader brIn = new BinaryReader(responseStream);
                        byte[] readBuffer;
                        while ((readBuffer = brIn.ReadBytes(1024)) != null && readBuffer.Length > 0)
                        {
                            bwOut.Write(readBuffer);
                        }
                        strLocal.Close();
                    }
                    catch
                    {
                        // The stream is closed and nulled here, so the catch below does not also
                        // hand it to the log.
                        responseStream.Close();
                        responseStream = null;
                        throw;
                    }
                }
                if (request.mode == Mode.GetFeatureInfo)
                {
                    StreamReader brIn = new StreamReader(responseStream);
                    string str;
                    while ((str = brIn.ReadLine()) != null)
                    {
                        // Each line is stored ending in "\n", whatever line ending the server
                        // used.
                        request.info.AppendFormat("{0}\n", str);
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    // Without caching, a failed read also drops the old image, so no stale map
                    // remains.
                    if (!useCaching && request != null && request.data != null)
                        request.data.ClearData();
                    string err = "Reading from WMS failed";
                    if (source != null)
                    {
                        err += "\n[Source URL = " + source.Address + "]";
                        if (source.Layers.Count > 0)
                            err += "\n[Layer name = " + source.Layers[0].Name + "]";
                    }
                    MessagesLog.Add(new DraneVioException(err, e), this);
                    // The response stream, if still open, is also handed to the log.
                    if (responseStream != null)
                        MessagesLog.Add(responseStream, this);
                }
                finally
                {
                    // FAILED is set even if building or logging the message throws.
                    request.state = ThreadStates.FAILED;
                }
            }
            finally
            {
                // Closes the body stream and the response on every path; errors while closing are
                // ignored.
                if ((request != null) && (request.httpResponse != null))
                {
                    try
                    {
                        if (responseStream != null)
                            responseStream.Close();
                        request.httpResponse.Close();
                    }
                    catch { }
                }
                lock (request)
                {
                    try
                    {
                        // Any state other than FAILED becomes READY; FAILED raises
                        // OnOperationError instead.
                        if (request.state != ThreadStates.FAILED)
                            request.state = ThreadStates.READY;
                        else OnOperationError(EventArgs.Empty);
                        Progress = ProgressMax;
                        // Aborted requests still end FAILED and raise the error event, but not
                        // OnOperationDone.
                        if (!request.signalAbort)
                            OnOperationDone(EventArgs.Empty);
                    }
                    finally
                    {
                        try
                        {
                            // Always set last, so a synchronous caller or Abort waiting on it is
                            // released only after the events have run.
                            allDone.Set();
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            // Only clears the raster; a running request is not aborted.
            if (Data != null)
                Data.ClearData();
        }
    }
}
