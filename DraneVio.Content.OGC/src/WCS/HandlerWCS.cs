using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using DraneVio.Content.Features;
using DraneVio;
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using System.Xml;
using System.Net.Mime;
using DraneVio.Content.OGC.WCS;

namespace DraneVio.Content.OGC.WCS
{
    /// <summary>
    /// The handler dealing with performing WCS requests to source servers and computers
    /// </summary>
    [Serializable]
    public sealed class HandlerWCS : HandlerObject, ISpatiallyUpdatable
    {

        #region PRIVATE_TYPES
        /// <summary>
        /// An enumeration describing what call the http request is making
        /// </summary>
        private enum Mode
        {
            /// <summary>
            /// The three Describe modes send a DescribeCoverage query, and the three Get modes send
            /// a GetCoverage query.
            /// </summary>
            DescribeCoverageXml, DescribeCoverageData, DescribeCoverageToFile,
            GetCoverage, GetCoverageAsImage, GetCoverageToFile
        }

        /// <summary>
        /// A class to pass between the beginget request callback to the endget request callback to describe each request 
        /// </summary>
        private class RequestState
        {
            /// <summary>
            /// There is one instance per request. The callback checks signalAbort under a lock on
            /// this object.
            /// </summary>
            public HttpWebRequest request;
            public HttpWebResponse httpResponse;
            public IData data;
            public XmlDocument targetXml;
            public List<CoverageDescription> targetCd;
            public string filename;
            public string exceptionFormat;
            public Mode mode;
            public bool signalAbort;
            public ThreadStates state;
        }
        #endregion

        /// <summary>
        /// To keep track of the current request state object.
        /// </summary>
        [NonSerialized]
        private HttpWebRequest httpRequest = null;

        /// <summary>
        /// To keep track of the current request state object.
        /// </summary>
        [NonSerialized]
        private RequestState requestState = null;

        /// <summary>
        /// Shows that the handler is finished.
        /// </summary>
        [NonSerialized]
        private ManualResetEvent allDone;

        /// <summary>
        /// The source for the wcs handler
        /// </summary>
        private SourceWCS source;

        /// <summary>
        /// This should be one of the data classes dealing with wcs data
        /// </summary>
        private IData data;
        
        #region CONSTRUCTOR

        /// <summary>
        /// The constructor
        /// </summary>
        public HandlerWCS()
            : base()
        {

        }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="source">WCS source type</param>
        public HandlerWCS(SourceWCS source)
            : base()
        {
            // Source uses a hard cast, so a value that is not a SourceWCS throws
            // InvalidCastException.
            Source = source;
        }

        #endregion CONSTRUCTOR
        #region ACCESSORS
        /// <summary>
        /// Returns an IData object based on the last request or update
        /// </summary>
        public override IData Data
        {
            get { return data; }
        }

        /// <summary>
        /// The source for the handler
        /// </summary>
        public override ISource Source
        {
            get
            {
                return source;
            }
            set
            {
                source = (SourceWCS)value;
            }
        }

        /// <summary>
        /// Interrupts/Aborts the current activity
        /// </summary>
        public override void Abort()
        {
            // The flag is raised first so the callback skips OnOperationDone. The request is then
            // aborted and the method waits up to one second for allDone.
            if (requestState != null)
                requestState.signalAbort = true;
            if (httpRequest != null && allDone != null)
            {
                httpRequest.Abort();
                allDone.WaitOne(1000, true);
            }
            // With requestState cleared, State falls back to the base state, which is set to Ready
            // here.
            httpRequest = null;
            requestState = null;
            state = ThreadStates.READY;
        }
        #endregion ACCESSORS
        #region PUBLIC API
        /// <summary>
        /// Requests data from the source with handler's parameters
        /// </summary>
        public override void Refresh()
        {
            GetCoverage();
        }

        /// <summary>
        /// Reqeest data using the bounding box specified with the given tag
        /// </summary>
        /// <param name="boundingBox"></param>
        /// <param name="tag">Tag to be passed back to the caller</param>
        public void UpdateData(BoundingBox boundingBox, int width, int height, object tag)
        {
            // The box is cloned so later changes by the caller do not alter the source.
            if (BlockDataUpdate)
                return;
            source.BBox = boundingBox.Clone() as BoundingBox;
            source.Width = width;
            source.Height = height;
            GetCoverage();
        }

        /// <summary>
        /// Perform a byte request to get coverage from the source
        /// </summary>
        public void GetCoverage()
        {
            RequestState requestState = new RequestState();
            requestState.mode = Mode.GetCoverage;
            // For version 1.0.0, each call clears and replaces data with a new DataBuffer. For
            // later versions, an existing data object is reused. A DataWCS is only overwritten
            // when the response holds data.
            if (source.Version == "1.0.0")
            {
                if (data != null)
                    data.ClearData();
                data = new DataBuffer();
                if (source.BBox != null)
                    data.BBox = source.BBox.Clone() as BoundingBox;
                else
                    data.BBox = new BoundingBox();
            }
            else if (data == null)
                data = new DataWCS();
            requestState.data = data;
            GetByMode(requestState);
        }

        /// <summary>
        /// Perform a byte request to get coverage from the source
        /// </summary>
        public void GetCoverageAsImage()
        {
            RequestState requestState = new RequestState();
            requestState.mode = Mode.GetCoverageAsImage;
            // Version 1.0.0 decodes into a DataRaster, and later versions into a DataWCS that
            // carries the map.
            if (source.Version == "1.0.0")
                data = new DataRaster();
            else
                data = new DataWCS();
            if (source.BBox != null)
                data.BBox = source.BBox.Clone() as BoundingBox;
            else
                data.BBox = new BoundingBox();
            requestState.data = data;
            GetByMode(requestState);
        }

        /// <summary>
        /// Perform a byte request to get coverage from the source into a
        /// file format
        /// </summary>
        public void GetCoverage(string filename)
        {
            RequestState requestState = new RequestState();
            requestState.mode = Mode.GetCoverageToFile;
            // No data object is used; the response bytes are written straight to filename.
            requestState.data = null;
            requestState.filename = filename;
            GetByMode(requestState);
        }

        /// <summary>
        /// Perform a byte request to get the describe coverage xml
        /// of the source into a file format
        /// </summary>
        public void DescribeCoverage(string filename)
        {
            RequestState requestState = new RequestState();
            requestState.mode = Mode.DescribeCoverageToFile;
            requestState.filename = filename;
            GetByMode(requestState);
        }

        /// <summary>
        /// Request a describe coverage be executed and return as an xml document
        /// </summary>
        /// <param name="targetXml">The returned xml document</param>
        public void DescribeCoverageXml(out XmlDocument targetXml)
        {
            RequestState requestState = new RequestState();
            requestState.mode = Mode.DescribeCoverageXml;
            // Whitespace is preserved because the flag is set before the response is loaded.
            targetXml = new XmlDocument();
            targetXml.PreserveWhitespace = true;
            requestState.targetXml = targetXml;
            GetByMode(requestState);
        }

        /// <summary>
        /// Request a describe coverage and parse the XML into a list of coverage descriptions
        /// NOTE: Must be version 1.1.0 (WCS) or higher
        /// </summary>
        /// <param name="targetCd">The List of coverage descriptions that were returned</param>
        public void DescribeCoverage(out List<CoverageDescription> targetCds)
        {
            // Coverage descriptions are parsed only for versions after 1.0.0. Version 1.0.0 is
            // rejected before any request is sent.
            if (source.Version == "1.0.0")
                throw new DraneVioException("Must be a WCS version 1.1.0 or higher.");

            RequestState requestState = new RequestState();
            requestState.mode = Mode.DescribeCoverageData;
            targetCds = new List<CoverageDescription>();
            requestState.targetCd = targetCds;
            GetByMode(requestState);
        }

        /// <summary>
        /// The thread state of the class
        /// </summary>
        public override ThreadStates State
        {
            get
            {
                // While a request is tracked, its own state is reported. Abort clears it.
                if (requestState != null)
                    return requestState.state;
                else
                    return base.State;
            }
        }     
        #endregion PUBLIC API
        #region HELPER FUNCTIONS
        /// <summary>
        /// The main request function for this class called by all public APIs
        /// </summary>
        /// <param name="requestState"></param>
        private void GetByMode(RequestState requestState)
        {
            // The lock serializes starting requests. In synchronous mode it is held until the
            // callback sets allDone.
            lock (this)
            {
                if (Source == null)
                    throw new DraneVioException("WCS Source is not set");

                // A request still running is aborted before a new one starts; only then does the
                // new request become the tracked one.
                if (TestState.IsWorking(this.State))
                    Abort();
                state = ThreadStates.WORKING;
                this.requestState = requestState;

                // Created lazily because it is not serialized and no constructor creates it. It is
                // reset so the wait below covers only this request.
                if (allDone == null)
                    allDone = new ManualResetEvent(false);
                allDone.Reset();
                try
                {
                    // Progress runs from 1 to 5. It is 1 here and 2 before sending. It rises to 3
                    // when the callback starts and to 4 once the response stream is open. It ends
                    // at 5.
                    ProgressMax = 5;
                    Progress = 1;
                    string requestString = null;

                    switch (requestState.mode)
                    {
                        case Mode.DescribeCoverageData: // Fall Through
                        case Mode.DescribeCoverageToFile:  // Fall Through
                        case Mode.DescribeCoverageXml:
                            requestString = QueryBuilder.BuildDescribeCoverage(source);
                            break;
                        case Mode.GetCoverage: // Fall Through
                        case Mode.GetCoverageAsImage: // Fall Through
                        case Mode.GetCoverageToFile:
                            try
                            {
                                // If the query cannot be built, for example with no coverage or no
                                // BBox and no Time, the method aborts and returns without
                                // throwing, leaving the state Ready.
                                requestString = QueryBuilder.BuildGetCoverage(source);
                            }
                            catch (DraneVioException)
                            {
                                Abort();
                                Progress = ProgressMax;
                                return;
                            }
                            break;
                        default:
                            throw new DraneVioException("Internal mode not supported");
                    }
                    httpRequest = (HttpWebRequest)WebRequest.Create(requestString);
                    if (source.Credentials != null)
                        httpRequest.Credentials = source.Credentials;
                    if (source.Proxy != null)
                        httpRequest.Proxy = source.Proxy;
                    // The global keep-alive setting and headers are applied to every request.
                    httpRequest.KeepAlive = Network.KeepAliveSet;
                    if (Network.GlobalWebHeadersCollection != null)
                    {
                        httpRequest.Headers.Add(Network.GlobalWebHeadersCollection);
                    }
                    Network.AddGlobalDomainSpecificWebHeadersToCollection(httpRequest.RequestUri, httpRequest.Headers);
                    httpRequest.Timeout = Timeout;
                    requestState.request = httpRequest;
                    requestState.exceptionFormat = source.ExceptionFormat;
                    requestState.state = ThreadStates.READING;
                    Progress++;
                    // The callback runs on a pool thread, and a synchronous call blocks until it
                    // sets allDone. Timeout does not hold for BeginGetResponse, so the request is
                    // aborted when no response has come within it, which ends in the callback; the
                    // body is then read under ReadWriteTimeout, so a large coverage still finishes.
                    IAsyncResult result = httpRequest.BeginGetResponse(AsyncReader, requestState);
                    ThreadPool.RegisterWaitForSingleObject(result.AsyncWaitHandle, delegate(object request, bool timedOut) { if (timedOut) ((HttpWebRequest)request).Abort(); }, httpRequest, Timeout, true);
                    if (Synchronous)
                        allDone.WaitOne();
                }
                catch (Exception e)
                {
                    Abort();
                    httpRequest = null;
                    MessagesLog.Add(e, this, 0);
                    state = ThreadStates.FAILED;
                    string s = "Error during HandlerWCS:DescribeCoverage";
                    if (source != null)
                    {
                        s += "\nSource URL = " + source.Address;
                        s += "\nCoverages = ";
                        foreach (string coverage in source.Coverages)
                        {
                            s += coverage + " ";
                        }
                    }
                    throw new DraneVioException(s, e);
                }
            }
        }

        /// <summary>
        /// This is the request callback function
        /// </summary>
        /// <param name="result"></param>
        private void AsyncReader(IAsyncResult result)
        {
            Stream streamResponse = null;
            RequestState requestState = null;
            
            try
            {
                // This is the RequestState given to BeginGetResponse. Its abort flag is checked
                // under a lock on it here, again after the response and in the finally.
                requestState = (RequestState)result.AsyncState;
                
                lock (requestState)
                {
                    if (requestState.signalAbort)
                    {
                        requestState.state = ThreadStates.FAILED;
                        return;
                    }

                    requestState.state = ThreadStates.READING;
                    Progress++;
                }

                WebRequest request = requestState.request;

                try
                {
                    requestState.httpResponse = (HttpWebResponse)request.EndGetResponse(result);
                }
                catch (WebException wex)
                {
                    if (wex.Response != null) wex.Response.Close();
                    throw;
                }
                catch
                {
                    if (requestState.httpResponse == null) // an abort occured 
                        throw;
                    else // Was aborted properly
                        return; // will go to finally
                }
                lock (requestState)
                {
                    if (requestState.signalAbort)
                    {
                        requestState.state = ThreadStates.FAILED;
                        return;
                    }

                    streamResponse = requestState.httpResponse.GetResponseStream();
                    requestState.state = ThreadStates.PROCESSING;
                    Progress++;
                }

                // Catch ServiceExceptionReport Exceptions
                if (requestState.exceptionFormat != null && requestState.httpResponse.ContentType.ToLower().IndexOf(requestState.exceptionFormat.ToLower()) >= 0)
                {
                    throw new DraneVioException("Server responded with an error");
                }

                // Read the data if the data class is set
                if (requestState.data != null)
                {
                    lock (requestState.data)
                    {
                        // The target is only replaced when the parsed response has data, so a
                        // previous result survives an empty reply.
                        if (requestState.data is DataWCS)
                        {
                            DataWCS dataTempWCS = DataWCS.ReadDataFromStream(streamResponse);
                            if (dataTempWCS.HasData()) //in the case of reading and getting an exception back we want to preserve the exception
                            {
                                DataWCS dataWCS = requestState.data as DataWCS;
                                dataWCS.ClearData();
                                dataWCS.BBox = source.BBox != null ? source.BBox.Clone() as BoundingBox : new BoundingBox();
                                dataWCS.ImagePartHeader = dataTempWCS.ImagePartHeader;
                                dataWCS.XmlPart = dataTempWCS.XmlPart;
                                dataWCS.XmlPartHeader = dataTempWCS.XmlPartHeader;
                                dataWCS.Map = dataTempWCS.Map;
                            }
                        }
                        else if (requestState.mode == Mode.GetCoverage)
                        {
                            ((DataBuffer)requestState.data).Read(streamResponse, 0);

                        }
                        else if (requestState.mode == Mode.GetCoverageAsImage && requestState.data != null)//in the case of reading and getting an exception back we want to preserve the exception
                        {
                            ((DataRaster)requestState.data).Map = DataRaster.ReadImage(streamResponse);
                        }
                    }
                }
                // Write Data if to a file 
                if (requestState.mode == Mode.DescribeCoverageToFile || requestState.mode == Mode.GetCoverageToFile)
                {
                    {
                        // FileMode.Create overwrites an existing file. The copy runs in 1024-byte
                        // chunks until ReadBytes returns an empty array at end of stream.
                        System.IO.FileStream fso = new System.IO.FileStream(requestState.filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite, 1024);
                        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(fso);
                        System.IO.BinaryReader reader = new System.IO.BinaryReader(streamResponse);
                        byte[] data;
                        while ((data = reader.ReadBytes(1024)) != null && data.Length > 0)
                            writer.Write(data);
                        fso.Close();
                    }
                }
                // Set the target Xml object if it exists
                if (requestState.mode == Mode.DescribeCoverageXml)
                {
                    if (requestState.targetXml == null)
                        throw new DraneVioException("Target XML object was not allocated");
                    // With no resolver, no external DTDs or entities are fetched while loading.
                    requestState.targetXml.XmlResolver = null;
                    using (StreamReader sr = new StreamReader(streamResponse))
                    {
                        requestState.targetXml.Load(sr);
                    }
                }
                if (requestState.mode == Mode.DescribeCoverageData)
                {
                    if (requestState.targetCd == null)
                        throw new DraneVioException("Target data object was not allocated");
                    XmlTextReader xr = new XmlTextReader(streamResponse);
                    xr.XmlResolver = null;
                    try
                    {
                        requestState.targetCd.AddRange(Parser.ParseCoverageDescriptions(xr));
                    }
                    finally
                    {
                        if (xr != null) ((IDisposable)xr).Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    // On error, the data is cleared. The exception is logged, then the URL and
                    // coverages, then the response stream if one was opened.
                    if (requestState != null && requestState.data != null)
                        requestState.data.ClearData();
                    MessagesLog.Add(e, this, 0);
                    string s = "Error during HandlerWCS:AsyncReader";
                    if (source != null)
                    {
                        s += "\nSource URL = " + source.Address;
                        s += "\nCoverages = ";
                        foreach (string coverage in source.Coverages)
                        {
                            s += coverage + " ";
                        }
                    }
                    MessagesLog.Add(s, this, 0);
                    if (streamResponse != null)
                        MessagesLog.Add(streamResponse, this, 0);
                }
                finally
                {
                    // This sits in a finally so the state is still marked Error if logging fails.
                    requestState.state = ThreadStates.FAILED;
                }
            }
            finally
            {
                // Close the message and response objects 
                // NOTE the request has already been closed with EndGetResponse
                if (requestState != null && requestState.httpResponse != null)
                {
                    try
                    {
                        if (streamResponse != null)
                            streamResponse.Close();
                        requestState.httpResponse.Close();
                    }
                    catch { }
                }
                // The state becomes Ready only if no error was recorded. OnOperationDone is raised
                // only if the request was not aborted. allDone is always set, so a synchronous
                // caller or Abort stops waiting.
                lock (requestState)
                {
                    // Initiate signaling if satisfactory
                    try
                    {
                        if (requestState.state != ThreadStates.FAILED)
                        {
                            requestState.state = ThreadStates.READY;
                        }
                        Progress = ProgressMax;
                        if (!requestState.signalAbort)
                        {
                            OnOperationDone(new EventArgs());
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
        }
        #endregion HELPER FUNCTIONS
    }
}
