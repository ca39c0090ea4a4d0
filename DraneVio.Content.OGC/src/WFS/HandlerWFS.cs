/*
 * Sends WFS requests over HTTP POST: feature queries, schema descriptions, caller-supplied XML and
 * transactions. It turns each reply into feature data, a file, an XmlDocument or a transaction
 * result. Public entry points pack the mode and target into a QueryContainer and pass it to
 * GetByMode, which builds the query, configures the request and starts BeginGetRequestStream.
 * AsyncWriter then writes the body and starts BeginGetResponse, and AsyncReader parses or saves
 * the reply, raises the completion events and sets allDone. A per-request RequestState carries the
 * abort flag and the thread state between these callbacks, and allDone lets synchronous callers
 * block until the reply is handled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Net;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using DraneVio.Content.OGC.GML;

namespace DraneVio.Content.OGC.WFS
{
	/// <summary>
	/// The NonSerialized fields hold only request-time objects, so after deserialization
	/// httpRequest, requestState and allDone are null; GetByMode recreates allDone on demand.
	/// </summary>
	[Serializable]
	public sealed class HandlerWFS : HandlerObject, ISpatiallyUpdatable
	{
		/// <summary>
		/// The mode decides which query GetByMode builds when no caller XML is given, and what
		/// AsyncReader does with the reply: parse it into features, copy its bytes to a file, load
		/// it into an XmlDocument, or load and interpret it as a transaction result.
		/// </summary>
		private enum Mode
		{
			GetFeature,
			GetFeatureToFile,
			GetFeatureToXml,
			GetFeatureSchema,
			GetFeatureSchemaToFile,
			GetFeatureSchemaToXml,
			WfstTransaction
		};

		/// <summary>
		/// This is a value type that is copied into RequestState.qc, but its XmlDocument fields are
		/// references, so a document loaded by AsyncReader is the same object the caller holds.
		/// </summary>
		private struct QueryContainer
		{
			public Mode mode;
			public string filename;
			public XmlDocument sourceXml;
			public XmlDocument targetXml;
			public System.Uri transactionUri;
			public string transactionStr;
			public TransactionResponse transactionResponse;

			/// <summary>
			/// Used by GetFeature() and SendTransaction; SendTransaction fills the transaction
			/// fields after construction.
			/// </summary>
			public QueryContainer(Mode mode)
			{
				this.mode = mode;
				this.filename = null;
				this.sourceXml = null;
				this.targetXml = null;
				this.transactionUri = null;
				this.transactionStr = null;
				this.transactionResponse = null;
			}

			/// <summary>
			/// For file and XML outputs; a non-null sourceXml is sent in place of the query
			/// GetByMode would build.
			/// </summary>
			public QueryContainer(Mode mode, string filename, XmlDocument sourceXml, XmlDocument targetXml)
			{
				this.mode = mode;
				this.filename = filename;
				this.sourceXml = sourceXml;
				this.targetXml = targetXml;
				this.transactionUri = null;
				this.transactionStr = null;
				this.transactionResponse = null;
			}

			public QueryContainer(Mode mode, System.Uri transactionUri, string transactionStr, TransactionResponse transactionResponse)
			{
				this.mode = mode;
				this.filename = null;
				this.sourceXml = null;
				this.targetXml = null;
				this.transactionUri = transactionUri;
				this.transactionStr = transactionStr;
				this.transactionResponse = transactionResponse;
			}
		}

		/// <summary>
		/// One instance is created per request and passed as AsyncState to both callbacks, which
		/// lock it and check signalAbort before each stage. Its state is what the State property
		/// reports while it exists, and data is the collection captured at request start that the
		/// reply is merged into.
		/// </summary>
		private class RequestState
		{
			public HttpWebRequest request;
			public HttpWebResponse httpResponse;
			public Features.DataFeatures data;
			public QueryContainer qc;
			public string query;
			public bool signalAbort;
			public ThreadStates state;
			public XmlSchemaSet schemas;

			public RequestState()
			{
			}
		}

		/// <summary>
		/// Required by every network operation; GetByMode throws when it is null.
		/// </summary>
		private SourceWFS source;
		[NonSerialized()]
		private HttpWebRequest httpRequest;
		[NonSerialized()]
		private RequestState requestState;
		// This event flag is used to signal the completion of an operation - it is only used when a synchronous operation is performed 
		[NonSerialized()]
		private ManualResetEvent allDone;
		/// <summary>
		/// Result collection exposed through Data; a fetch either replaces it or merges into it
		/// depending on useCaching.
		/// </summary>
		private Features.DataFeatures data;
        /// <summary>
        /// Items kept across refreshes, created lazily by the Add methods and guarded by a lock on
        /// the list itself.
        /// </summary>
        private Features.ItemList persistentFeatures;
		/// <summary>
		/// When true, new results are merged into the existing collection; when false, they replace
		/// it.
		/// </summary>
		private bool useCaching = true;
		/// <summary>
		/// When true, replies go through the validating parser with the source's schemas; otherwise
		/// the parser is chosen by the source's GML format.
		/// </summary>
		private bool useSchema = true;
		/// <summary>
		/// Stored by SendTransaction; the request itself uses the URI carried in the
		/// QueryContainer.
		/// </summary>
		private System.Uri transactionUri;

		public HandlerWFS()
		{

		}

		/// <summary>
		/// Goes through the Source setter, so the source is cast to SourceWFS there.
		/// </summary>
		public HandlerWFS(SourceWFS source)
		{
			this.Source = source;
		}

		/// <summary>
		/// Passed to every parser call, both for HTTP replies and for GetFeature(Stream).
		/// </summary>
		public bool ReverseXYCoordinateParsing
		{
			get;
			set;
		}

		#region HandlerObject implementation

		public override bool SupportsCaching
		{
			get
			{
				return true;
			}
		}

		public override bool UseCaching
		{
			get
			{
				return this.useCaching;
			}
			set
			{
				this.useCaching = value;
			}
		}

		public override IData Data
		{
			get
			{
				return this.data;
			}
		}

		public override ISource Source
		{
			get
			{
				return source;
			}
			set
			{
				// Any ISource that is not a SourceWFS throws InvalidCastException here.
				source = (SourceWFS)value;
			}
		}

		/// <summary>
		/// Returns a clone taken under the lock, so callers can enumerate it while other threads
		/// add or remove items. Returns null when the list was never created or has been cleared.
		/// </summary>
		public Features.ItemList GetPersistentFeatures()
		{
			if (persistentFeatures == null)
				return null;

			lock (persistentFeatures)
				return persistentFeatures.Clone() as Features.ItemList;
		}

		/// <summary>
		/// Creates the list on first use.
		/// </summary>
		public void AddPersistentFeature(Features.Item item)
		{
			if (persistentFeatures == null)
				persistentFeatures = new Features.ItemList();

			lock (persistentFeatures)
				persistentFeatures.Add(item);
		}

		public void AddRangePersistentFeatures(Features.ItemList items)
		{
			if (persistentFeatures == null)
				persistentFeatures = new Features.ItemList();

			lock (persistentFeatures)
				persistentFeatures.AddRange(items);
		}

		/// <summary>
		/// Returns false when there is no list yet, as well as when the item is not found.
		/// </summary>
		public bool RemovePersistentFeature(Features.Item item)
		{
			if (persistentFeatures == null)
				return false;

			bool ret;
			lock (persistentFeatures)
				ret = persistentFeatures.Remove(item);

			return ret;
		}

		/// <summary>
		/// Drops the whole list; the next Add creates a fresh one.
		/// </summary>
		public void ClearPersistentFeatures()
		{
			if (persistentFeatures == null)
				return;

			lock (persistentFeatures)
				persistentFeatures = null;
		}

		/// <summary>
		/// Empties data, creating it first if needed, then refills it with a copy of the persistent
		/// features, so only the pinned items remain.
		/// </summary>
		public void ClearDataPreservePersistantFeatures()
		{
			if (data == null)
				data = new Features.DataFeatures();

			data.ClearData();

			if (persistentFeatures != null)
				lock (data)
					lock (persistentFeatures)
						data.Features = persistentFeatures.Clone() as Features.ItemList;
		}

		/// <summary>
		/// Sets signalAbort so the callbacks stop at their next check, then aborts the HTTP request
		/// and waits up to one second for a callback to set allDone. Clearing requestState makes
		/// State fall back to the base state, which is reset to READY.
		/// </summary>
		public override void Abort()
		{
			if (requestState != null)
				requestState.signalAbort = true;
			if (httpRequest != null && allDone != null)
			{
				httpRequest.Abort();
				allDone.WaitOne(1000, true);
			}

			httpRequest = null;
			requestState = null;
			state = ThreadStates.READY;
		}

		public override void Refresh()
		{
			GetFeature();
		}
		#endregion

		#region ISpatiallyUpdatable implementation
		/// <summary>
		/// Copies the box into the source, so later changes to the caller's box do not alter the
		/// query, then refetches through GetFeature.
		/// </summary>
		public void UpdateData(DraneVio.BoundingBox boundingBox, int width, int height, object tag)
		{
			if (this.BlockDataUpdate)
				return;

			this.source.BBox = boundingBox.Clone() as DraneVio.BoundingBox;
			GetFeature();
		}

		public bool UseSchema
		{
			get
			{
				return this.useSchema;
			}
			set
			{
				this.useSchema = value;
			}
		}
		#endregion

		/// <summary>
		/// The whole body runs under lock(this), so two starts never interleave. A running
		/// operation is aborted first. Progress is counted on a scale of 6: it is set to 1 here,
		/// incremented after BeginGetRequestStream (2), in AsyncWriter (3), and twice in
		/// AsyncReader (4 and 5), and finally set to ProgressMax (6).
		/// </summary>
		private void GetByMode(QueryContainer qc)
		{
			lock (this)
			{
				string query;
				
				if (source == null)
					throw new DraneVio.DraneVioException("WFS Source is not set");

				// Abort previous operation
				if (TestState.IsWorking(State))
					this.Abort();

				this.state = ThreadStates.READING;

				// Created lazily because the field is not serialized. Reset keeps a Set left over
				// from an earlier request from releasing this request's wait.
				if (allDone == null)
					allDone = new ManualResetEvent(false);
				allDone.Reset();

				httpRequest = null;

				try
				{
					ProgressMax = 6;
					Progress = 1;

					// Only GetFeature mode writes into data, so only that mode needs the
					// collection to exist before the request starts.
					if (qc.mode == Mode.GetFeature && data == null)
						data = new Features.DataFeatures();

					// Caller XML is sent verbatim and overrides the mode's query builder; the mode
					// still decides how the reply is handled.
					if (qc.sourceXml != null)
						query = qc.sourceXml.OuterXml;
					else
					{
						switch (qc.mode)
						{
							case Mode.GetFeature:
							case Mode.GetFeatureToFile:
							case Mode.GetFeatureToXml:
								// With UseLock the lock variant of the GetFeature request is
								// built.
								if (source.UseLock)
									query = QueryBuilder.BuildGetFeatureWithLock(source);
								else
									query = QueryBuilder.BuildGetFeature(source);
								break;
							case Mode.GetFeatureSchema:
							case Mode.GetFeatureSchemaToFile:
							case Mode.GetFeatureSchemaToXml:
								query = QueryBuilder.BuildDescribeFeatureType(source);
								break;
							// A transaction may target a different URI than source.Address, so its
							// request is created here rather than at the shared creation step
							// below.
							case Mode.WfstTransaction:
								if (qc.transactionUri != null)
								{
									httpRequest = (HttpWebRequest)WebRequest.Create(qc.transactionUri);
								}
								query = qc.transactionStr;
								break;
							default:
								throw new DraneVio.DraneVioException("Unhanled mode in GetByMode()");
						}
					}

					// All other modes, and transactions without a URI, post to source.Address.
					if (qc.mode != Mode.WfstTransaction || qc.transactionUri == null)
					{
						httpRequest = (HttpWebRequest)WebRequest.Create(source.Address);
					}

					// Over https the credentials are sent up front as a Basic header with the
					// UTF-8 bytes of "user:password" Base64-encoded (for example "a:b" becomes
					// "YTpi"). Otherwise they are assigned to Credentials for the framework to use
					// when challenged. The scheme checked is that of source.Address.
					if (source.Credentials != null)
					{
						if (source.Address.Scheme == "https")
						{
							NetworkCredential nc = source.Credentials as NetworkCredential;
							UTF8Encoding enc = new UTF8Encoding();
							byte[] bytes = enc.GetBytes(
									nc.UserName + ":" + nc.Password);

							httpRequest.Headers["Authorization"] = "Basic " + Convert.ToBase64String(bytes);
						}
						else
							httpRequest.Credentials = source.Credentials;
					}

					if (source.Proxy != null)
						httpRequest.Proxy = source.Proxy;

					// Global headers are added first, then headers specific to the request URI's
					// domain.
					httpRequest.KeepAlive = DraneVio.Network.KeepAliveSet;

					if(DraneVio.Network.GlobalWebHeadersCollection != null)
						httpRequest.Headers.Add(Network.GlobalWebHeadersCollection);

					DraneVio.Network.AddGlobalDomainSpecificWebHeadersToCollection(httpRequest.RequestUri, httpRequest.Headers);

					// The same Timeout also limits the synchronous wait further down.
					httpRequest.Timeout = this.Timeout;

					// Relevant when $HTTP_ACCEPT_ENCODING is set:
					httpRequest.AutomaticDecompression = source.AutomaticDecompression;

					// Content-Type must either be  text/xml or application/xml (text/xml is the default)
					httpRequest.ContentType = "text/xml;charset=utf-8";

					// Set the Content-Length. 
					httpRequest.ContentLength = Encoding.UTF8.GetByteCount(query);

					// Set the Method property of the request to POST.
					httpRequest.Method = "POST";

					// Create a container instance for easy context managing
					requestState = new RequestState();

					// The RequestState snapshots everything the callbacks need, so they do not
					// read handler fields that a later request may replace.
					requestState.request = httpRequest;
					requestState.data = data;
					requestState.qc = qc;
					requestState.query = query;
					requestState.state = ThreadStates.WORKING;
					requestState.schemas = source.Schemas;

					// Start the asynchronous operation (essentially, connect to WFS)
					httpRequest.BeginGetRequestStream(new AsyncCallback(AsyncWriter), requestState);

					Progress++;

					// If we are in a synchronous operation, hold until the asynchronous operation is finished
					// or Timeout elapses; a request still running then is cut and marked failed.
					if (this.Synchronous && !allDone.WaitOne(this.Timeout, false))
					{
						// Abort sets signalAbort and resets state to READY, so FAILED is set
						// afterwards to report the timeout.
						Abort();
						state = ThreadStates.FAILED;
					}
				}
				catch (Exception e)
				{
					// Any setup failure aborts, logs and raises OperationError, then rethrows
					// wrapped with the source URL and first layer name, so the caller sees the
					// exception as well as the event.
					Abort();
					httpRequest = null;
					MessagesLog.Add(e, this, 0);
					state = ThreadStates.FAILED;
					this.OnOperationError(EventArgs.Empty);

					Progress = ProgressMax; // Just in case
					string msg = "WFS operation failed";
					if (this.source != null)
					{
						msg += "\n[Source URL = " + source.Address + "]";
						if (source.Layers.Count > 0)
							msg += "\n[Layer name = " + source.Layers[0].Name + "]";
					}
					throw new DraneVio.DraneVioException(msg, e);
				}
			}
		}

		/// <summary>
		/// Fetches features into data. When Synchronous is false it returns before the reply
		/// arrives.
		/// </summary>
		public void GetFeature()
		{
			QueryContainer qc = new QueryContainer(Mode.GetFeature);
			GetByMode(qc);
		}

		public void GetFeature(string filename)
		{
			QueryContainer qc = new QueryContainer(Mode.GetFeatureToFile, filename, null, null);
			GetByMode(qc);
		}

		/// <summary>
		/// Parses a local stream on the calling thread, with no HTTP. The parser is chosen as in
		/// AsyncReader, with null schemas when no source is set. Persistent features are not merged
		/// on this path.
		/// </summary>
		public void GetFeature(Stream stream)
		{
			Features.DataFeatures newData = new Features.DataFeatures();

			if (useSchema)
				if (source == null)
					ParserValidating.Parse(stream, newData, null, ReverseXYCoordinateParsing);
				else
					ParserValidating.Parse(stream, newData, source.Schemas, ReverseXYCoordinateParsing);
			else if (source.Format == GmlVersions.GML3 || source.Format == GmlVersions.GML3_2)
				Parse3_2.Parse(stream, newData, ReverseXYCoordinateParsing);
			else
				Parser.Parse(stream, newData, ReverseXYCoordinateParsing);
				
			// Without caching the old collection is emptied and replaced; with caching the new
			// items are appended to it by MergeFeatures.
			if (!useCaching)
			{
				if (data != null)
					data.ClearData();
				data = newData;
			}
			else
			{
				if (data == null)
					data = newData;
				else
					MergeFeatures(this.data, newData);
			}
		}

		/// <summary>
		/// The document is filled by AsyncReader, so with Synchronous false it may still be empty
		/// when it is returned.
		/// </summary>
		public XmlDocument GetFeatureXml()
		{
			XmlDocument outXml = new XmlDocument();
			// Keeps the reply's whitespace exactly as it is loaded.
			outXml.PreserveWhitespace = true;

			QueryContainer qc = new QueryContainer(Mode.GetFeatureToXml, null, null, outXml);
			GetByMode(qc);

			return outXml;
		}

		public void GetFeatureSchema(string filename)
		{
			QueryContainer qc = new QueryContainer(Mode.GetFeatureSchemaToFile, filename, null, null);
			GetByMode(qc);
		}

		public XmlDocument GetFeatureSchemaXml()
		{
			XmlDocument outXml = new XmlDocument();
			outXml.PreserveWhitespace = true;

			QueryContainer qc = new QueryContainer(Mode.GetFeatureSchemaToXml, null, null, outXml);
			GetByMode(qc);

			return outXml;
		}

		/// <summary>
		/// Same as GetFeatureSchemaXml(), but hands the document back through the out parameter.
		/// </summary>
		public void GetFeatureSchemaXml(out XmlDocument targetXml)
		{
			targetXml = new XmlDocument();
			targetXml.PreserveWhitespace = true;

			QueryContainer qc = new QueryContainer(Mode.GetFeatureSchemaToXml, null, null, targetXml);
			GetByMode(qc);
		}

		/// <summary>
		/// Documents without a root element are rejected before any request starts. GetFeature mode
		/// means the reply is parsed into data.
		/// </summary>
		public void SendXml(XmlDocument sourceXml)
		{
			if (sourceXml == null || sourceXml.DocumentElement == null)
				throw new DraneVio.DraneVioException("Query XML is empty");

			QueryContainer qc = new QueryContainer(Mode.GetFeature, null, sourceXml, null);
			GetByMode(qc);
		}

		public void SendXml(XmlDocument sourceXml, string filename)
		{
			if (sourceXml == null || sourceXml.DocumentElement == null)
				throw new DraneVio.DraneVioException("Query XML is empty");

			QueryContainer qc = new QueryContainer(Mode.GetFeatureToFile, filename, sourceXml, null);
			GetByMode(qc);
		}

		public void SendXml(XmlDocument sourceXml, out XmlDocument targetXml)
		{
			if (sourceXml == null || sourceXml.DocumentElement == null)
				throw new DraneVio.DraneVioException("Query XML is empty");

			targetXml = new XmlDocument();
			targetXml.PreserveWhitespace = true;

			QueryContainer qc = new QueryContainer(Mode.GetFeatureToXml, null, sourceXml, targetXml);
			GetByMode(qc);
		}

		/// <summary>
		/// Looks for TransactionResponse as the root element, then one level below the root. A
		/// version of "1.0.0" selects the version 1 parser and any other version selects the 1.1
		/// parser. Next it tries a TransactionResult under the root. Failing both, it keeps any
		/// exception text as the message, and status ends as FAILED.
		/// </summary>
		private static void ParseTransactionResponse(ref QueryContainer qc)
		{
			XmlNode node = null;

			// Namespace stuff, necessary for XmlNode.SelectSingleNode
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(qc.targetXml.NameTable);
			nsmgr.AddNamespace("wfs", "http://www.opengis.net/wfs");
			nsmgr.AddNamespace("ows", "http://www.opengis.net/ows");

			try
			{
				node = qc.targetXml.SelectSingleNode("wfs:TransactionResponse", nsmgr);
				// With CubeWerx server we had to insert "/*" at the beginning (to skip root element?)
				if (node == null)
				{
					// WFS version is in the attribute of TransactionResponse element!
					node = qc.targetXml.SelectSingleNode("/*/wfs:TransactionResponse", nsmgr);

				}

				// WFS-T v1.0.0
				if (node != null)
				{
					XmlNode versionnode = node.Attributes.GetNamedItem("version");
					if (versionnode.Value == "1.0.0")
					{
						ParseTransactionResponse_ver1(ref qc, nsmgr);
					}
					// WFS-T v1.1.0
					else
					{
						ParseTransactionResponse_ver1_1(ref qc, nsmgr);
					}
					// Returning here keeps the FAILED assignment at the end from overwriting the
					// parsed status.
					return;
				}

				// CubeWerx supports an odd combination where TransactionResult is taken from WFS v1.0.0 and the signature is not complying with either v1.0.0 or v1.1.0
				node = qc.targetXml.SelectSingleNode("/*/wfs:TransactionResult", nsmgr);
				if (node != null)
				{
					ParseTransactionResponse_ver1(ref qc, nsmgr);
					return;
				}

				// Get ows:ExceptionReport node in all cases
				node = qc.targetXml.SelectSingleNode("/*/ows:ExceptionReport/ows:Exception/ows:ExceptionText", nsmgr);
				if (node == null)
					node = qc.targetXml.SelectSingleNode("ows:ExceptionReport/ows:Exception/ows:ExceptionText", nsmgr);
				if (node != null)
					qc.transactionResponse.message = node.InnerText;
				if (node != null)
					qc.transactionResponse.message = node.InnerText;
			}
			catch
			{
			}

			// Reached when no known response form matched, or when any lookup above threw.
			qc.transactionResponse.status = TransactionResponseStatus.FAILED;
		}

		/// <summary>
		/// Status comes from the local name of the first child of wfs:Status: SUCCESS or PARTIAL
		/// map directly, and anything else or a missing node gives FAILED. For example,
		/// &lt;wfs:Status&gt;&lt;wfs:SUCCESS/&gt;&lt;/wfs:Status&gt; gives SUCCESS. Locator and
		/// message are read in separate tries, so a failed lookup blanks only its own field.
		/// </summary>
		private static void ParseTransactionResponse_ver1(ref QueryContainer qc, XmlNamespaceManager nsmgr)
		{
			XmlNode node = null;

			// Get "wfs:TransactionResult" node in all cases
			try
			{
				node = qc.targetXml.SelectSingleNode("/*/wfs:TransactionResult/wfs:Status", nsmgr);
			}
			catch
			{
			}

			if (node != null)
			{
				if (node.HasChildNodes && node.FirstChild.LocalName == "SUCCESS")
				{
					qc.transactionResponse.status = TransactionResponseStatus.SUCCESS;
				}
				else if (node.HasChildNodes && node.FirstChild.LocalName == "PARTIAL")
				{
					qc.transactionResponse.status = TransactionResponseStatus.PARTIAL;
				}
				else
				{
					qc.transactionResponse.status = TransactionResponseStatus.FAILED;
				}
			}
			else
			{
				qc.transactionResponse.status = TransactionResponseStatus.FAILED;
			}

			// Get "wfs:TransactionResult" node in all cases
			try
			{
				node = qc.targetXml.SelectSingleNode("/*/wfs:TransactionResult/wfs:Locator", nsmgr);
				if (node != null)
				{
					qc.transactionResponse.locator = node.InnerText;
				}
			}
			catch
			{
				qc.transactionResponse.locator = "";
			}

			// Get "wfs:TransactionResult" node in all cases
			try
			{
				node = qc.targetXml.SelectSingleNode("/*/wfs:TransactionResult/wfs:Message", nsmgr);
				if (node != null)
				{
					qc.transactionResponse.message = node.InnerText;
				}
				else
				{
					// Without a Message, the message falls back to an ExceptionText directly under
					// the root.
					node = qc.targetXml.SelectSingleNode("/*/ows:ExceptionText", nsmgr);
					if (node != null)
					{
						qc.transactionResponse.message = node.InnerText;
					}
				}
			}
			catch
			{
				qc.transactionResponse.message = "";
			}
		}

		/// <summary>
		/// Each total is read in its own try, so a missing or unparsable total leaves its previous
		/// value while the others are still read. Both the root-level path and the path one level
		/// down are tried.
		/// </summary>
		private static void ParseTransactionResponse_ver1_1(ref QueryContainer qc, XmlNamespaceManager nsmgr)
		{
			XmlNode node = null;

			// Get "wfs:TransactionSummary" node in all cases
			try
			{
				node = qc.targetXml.SelectSingleNode("wfs:TransactionResponse/wfs:TransactionSummary", nsmgr);
				if (node == null)
				{
					// With version 1.1.0 of the WFS interface, TransactionResponse was changed 
					// using "wfs:TransactionResponse/wfs:TransactionSummary"
					node = qc.targetXml.SelectSingleNode("/*/wfs:TransactionResponse/wfs:TransactionSummary", nsmgr);
				}

				if (node != null)
				{
					try
					{
						XmlNode totalInsnode = node.SelectSingleNode("wfs:totalInserted", nsmgr);
						if (totalInsnode != null)
						{
							qc.transactionResponse.totalInserted = int.Parse(totalInsnode.InnerText);
						}
					}
					catch
					{
					}
					try
					{
						XmlNode totalUpdnode = node.SelectSingleNode("wfs:totalUpdated", nsmgr);
						if (totalUpdnode != null)
						{
							qc.transactionResponse.totalUpdated = int.Parse(totalUpdnode.InnerText);
						}
					}
					catch
					{
					}
					try
					{
						XmlNode totalDelnode = node.SelectSingleNode("wfs:totalDeleted", nsmgr);
						if (totalDelnode != null)
						{
							qc.transactionResponse.totalDeleted = int.Parse(totalDelnode.InnerText);
						}
					}
					catch
					{
					}

					// Success needs at least one positive total: inserted 0, updated 2 and deleted
					// 0 gives SUCCESS, while all zeros gives FAILED.
					if (qc.transactionResponse.totalInserted > 0 ||
						qc.transactionResponse.totalUpdated > 0 ||
						qc.transactionResponse.totalDeleted > 0
					)
					{
						qc.transactionResponse.status = TransactionResponseStatus.SUCCESS;
					}
					else
					{
						qc.transactionResponse.status = TransactionResponseStatus.FAILED;
					}
				}
				else
				{
					qc.transactionResponse.status = TransactionResponseStatus.FAILED;
				}
			}
			catch
			{
				qc.transactionResponse.status = TransactionResponseStatus.FAILED;
			}

			// Get "wfs:TransactionResults" node in all cases
			try
			{
				// The message is read separately from the status, so a summary failure still lets
				// the message through.
				node = qc.targetXml.SelectSingleNode("wfs:TransactionResponse/wfs:TransactionResults/wfs:Message", nsmgr);
				if (node == null)
				{
					// With version 1.1.0 of the WFS interface, TransactionResponse was changed 
					// using "wfs:TransactionResponse/wfs:TransactionResults/wfs:Message"
					node = qc.targetXml.SelectSingleNode("/*/wfs:TransactionResponse/wfs:TransactionResults/wfs:Message", nsmgr);
				}
				if (node != null)
				{
					qc.transactionResponse.message = node.InnerText;
				}
			}
			catch
			{
				qc.transactionResponse.message = "";
			}
		}

		/// <summary>
		/// The reply is loaded into targetXml, which is also exposed as responseXml. The response
		/// is filled in by AsyncReader, so with Synchronous false it may not be complete on return.
		/// </summary>
		public TransactionResponse SendTransaction(System.Uri transactionUri, string transactionXml)
		{
			this.transactionUri = transactionUri;

			QueryContainer qc = new QueryContainer(Mode.WfstTransaction);
			qc.transactionUri = transactionUri;
			qc.transactionStr = transactionXml;
			qc.targetXml = new XmlDocument();
			qc.transactionResponse = new TransactionResponse();
			qc.transactionResponse.responseXml = qc.targetXml;
			GetByMode(qc);

			return qc.transactionResponse;
		}

		/// <summary>
		/// Posts the transaction to the source's own address.
		/// </summary>
		public TransactionResponse SendTransaction(string transactionXml)
		{
			return SendTransaction(this.source.Address, transactionXml);
		}

		/// <summary>
		/// Callbacks update requestState.state from other threads while a request runs. Abort
		/// clears requestState, which makes this property fall back to the base state.
		/// </summary>
		public override ThreadStates State
		{
			get
			{
				if (requestState != null)
					return requestState.state;
				else
					return base.State;
			}
		}

		/// <summary>
		/// Appends each new item that is not Equal to an existing item. The enumerator over old
		/// items persists across new items and resumes where the last match stopped, wrapping via
		/// Reset, so data arriving in the same order takes one step per item. For each new item the
		/// start position is remembered; returning to it without a match means the item is new.
		/// Example: old [A,B,C] and new [B,D]. B matches after one step; D scans C and A, returns
		/// to B, and is queued. The result is [A,B,C,D].
		/// </summary>
		private static void MergeFeatures(Features.DataFeatures targetFeatures, Features.DataFeatures newData)
		{
			if (newData == null || !newData.HasData())
				return;

			lock (targetFeatures)
			{
				// The new data will be added at the end of the queue

				if (!targetFeatures.HasData())
				{
					// With nothing to merge into, the new list and box are taken over directly.
					targetFeatures.Features = newData.Features;
					targetFeatures.BBox = newData.BBox;
					return;
				}

				Features.ItemQueue newFeatures = new Features.ItemQueue();

				IEnumerator<Features.Item> oldItemsEnumerator = targetFeatures.Features.GetEnumerator();
				oldItemsEnumerator.MoveNext();
				object currentFeature; // Stores the current feature so we will know where we started from (to prevent endless loops)

				foreach (Features.Item item in newData.Features)
				{
					currentFeature = oldItemsEnumerator.Current;
					try
					{
						while (!item.Equals(oldItemsEnumerator.Current))
						{
							if (!oldItemsEnumerator.MoveNext())
							{
								oldItemsEnumerator.Reset();
								oldItemsEnumerator.MoveNext();
							}
							if (object.ReferenceEquals(currentFeature, oldItemsEnumerator.Current))
							{
								newFeatures.Enqueue(item);
								break;
							}
						}
					}
					catch (System.ArgumentException) { }
				}

				targetFeatures.Features.AddRange(newFeatures);
				// The combined box grows through BoundingBox's + operator.
				if (targetFeatures.BBox == null)
					targetFeatures.BBox = newData.BBox;
				else if (newData.BBox != null)
					targetFeatures.BBox += newData.BBox;
			}
		}

		/// <summary>
		/// Persistent items replace equal items in place, so the stored instances win, and the rest
		/// are appended. A clone is consumed, leaving the stored list unchanged, and the loop stops
		/// early once every persistent item is placed. Example: data [A,B] and persistent [B',E],
		/// where B' equals B, gives [A,B',E].
		/// </summary>
		private void MergePersistentFeatures(Features.DataFeatures data)
		{
			if (persistentFeatures == null || persistentFeatures.Count == 0)
				return;

			lock (persistentFeatures)
				lock (data)
				{
					if(!data.HasData())
					{
						data.Features = persistentFeatures.Clone() as Features.ItemList;
						return;
					}

					Features.ItemList persistentFeaturesCopy = persistentFeatures.Clone() as Features.ItemList;

					for (int i = 0; i < data.Features.Count; i++)
					{
						Features.Item foundFeature = null;
						foreach (Features.Item feature in persistentFeaturesCopy)
							if (feature.Equals(data.Features[i]))
							{
								foundFeature = feature;
								break;
							}

						if (foundFeature != null)
						{
							data.Features[i] = foundFeature;
							persistentFeaturesCopy.Remove(foundFeature);

							if (persistentFeaturesCopy.Count == 0)
								return;
						}
					}

					data.Features.AddRange(persistentFeaturesCopy);
				}
		}

		/// <summary>
		/// Runs on a callback thread. It checks for an abort under the lock, finishes the
		/// request-stream call, writes the query and starts BeginGetResponse. On failure it logs
		/// with the URL, marks FAILED, raises the error and done events unless aborted, and sets
		/// allDone to release a synchronous waiter. The finally block closes the request stream,
		/// which ends the POST body.
		/// </summary>
		private void AsyncWriter(IAsyncResult result)
		{
			Stream requestStream = null;
			RequestState state = null;
			try
			{
				state = (RequestState)result.AsyncState;

				lock (state)
				{
					// allDone is set on abort so a synchronous caller is not held until its
					// timeout.
					if (state.signalAbort)
					{
						state.state = ThreadStates.FAILED;
						allDone.Set();
						return;
					}
					state.state = ThreadStates.WRITING;
					Progress++;
				}

				// No need to lock because httpRequest cannot change as we would have been aborted
				WebRequest request = state.request;

				// End the operation
				requestStream = request.EndGetRequestStream(result);

				// Convert the string into a byte array
				byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(state.query);

				// Write to the request stream
				requestStream.Write(byteArray, 0, byteArray.Length);

				// Start the asynchronous operation to get the response
				httpRequest.BeginGetResponse(new AsyncCallback(AsyncReader), state);
			}
			catch (Exception e)
			{
				string msg = "Failed to write query to server";
				if (state != null && state.request != null)
				{
					msg += " (url = " + state.request.Address + ")";
				}
				MessagesLog.Add(new DraneVio.DraneVioException(msg, e), this, 0);

				// An exception might occur
				lock (state)
				{
					if (state != null && state.httpResponse != null)
					{
						try
						{
							state.httpResponse.Close();
						}
						catch { }
					}

					try
					{
						state.state = ThreadStates.FAILED;
						this.Progress = this.ProgressMax; // Just in case
						if (!state.signalAbort)
						{
							this.OnOperationError(EventArgs.Empty);
							this.OnOperationDone(EventArgs.Empty);
						}
					}
					finally
					{
						try
						{
							allDone.Set();
						}
						catch { } // Just in case allDone is not initialized

					}
				}
			}
			finally
			{
				try
				{
					if (requestStream != null)
						requestStream.Close();
				}
				catch { }
			}
		}

		/// <summary>
		/// Moves the state through WORKING, PROCESSING and then READY or FAILED, checking for an
		/// abort before and after EndGetResponse. It then handles the reply by mode. The outer
		/// finally closes the response, raises the events and sets allDone on both success and
		/// failure.
		/// </summary>
		private void AsyncReader(IAsyncResult result)
		{
			Stream httpStream = null;
			RequestState state = null;
			try
			{
				state = (RequestState)result.AsyncState;

				lock (state)
				{
					// Returning here still runs the outer finally, which raises OperationError
					// because the state is FAILED, skips OperationDone, and sets allDone.
					if (state.signalAbort)
					{
						state.state = ThreadStates.FAILED;
						return;
					}
					state.state = ThreadStates.WORKING;
					Progress++;
				}

				WebRequest request = state.request;
				try
				{
					state.httpResponse = (HttpWebResponse)request.EndGetResponse(result);
				}
				catch (WebException wex)
				{
					// The error response is closed to free its connection before the exception
					// goes to the outer catch.
					if (wex.Response != null) wex.Response.Close();
					throw;
				}
				catch
				{
					// Other exceptions are rethrown unless a response was already stored.
					if (state.httpResponse == null)
						throw;
					else // Exception occurred because object was disposed. No need to proceed.
						return;
				}

				lock (state)
				{
					if (state.signalAbort)
					{
						state.state = ThreadStates.FAILED;
						return;
					}

					httpStream = state.httpResponse.GetResponseStream();
					state.state = ThreadStates.PROCESSING;
					Progress++;
				}

				if (state.qc.mode == Mode.GetFeature)
				{
					Features.DataFeatures newData = new Features.DataFeatures();

					// Uses the schemas captured in RequestState at request start rather than
					// reading the source again.
					if (this.useSchema)
						ParserValidating.Parse(httpStream, newData, state.schemas, ReverseXYCoordinateParsing);
					else if (source.Format == GmlVersions.GML3 || source.Format == GmlVersions.GML3_2)
						Parse3_2.Parse(httpStream, newData, ReverseXYCoordinateParsing);
					else
						Parser.Parse(httpStream, newData, ReverseXYCoordinateParsing);

					if (!this.useCaching && state.data != null)
					{
						// This is not a typo - I want to clear "state.data" rather than "data" because
						// we might switch OnOperationDone() with another operation started. This is sketchy
						// stuff which will probably be corrected later.

						lock (state.data)
							state.data.ClearData();
						// Persistent features are merged into the new collection before it is
						// published through data.
						this.MergePersistentFeatures(newData);
						data = newData;
					}
					else
					{
						// With caching, new items are appended to the captured collection by
						// MergeFeatures; persistent features are merged here only when no
						// collection was captured.
						if (state.data == null)
						{
							state.data = newData;
							MergePersistentFeatures(state.data);
						}
						else
							MergeFeatures(state.data, newData);
					}
				}

				if (state.qc.mode == Mode.GetFeatureToFile || state.qc.mode == Mode.GetFeatureSchemaToFile)
				{
					// FileMode.Create overwrites an existing file, and FileShare.ReadWrite lets
					// other readers open it while it is written.
					FileStream fileStream = new FileStream(state.qc.filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 1024);
					BinaryWriter fileBuffer = new BinaryWriter(fileStream);
					BinaryReader httpBuffer = new BinaryReader(httpStream);
					byte[] bytes;

					// Copies raw bytes in 1024-byte chunks until ReadBytes returns an empty array
					// at the end of the stream.
					while ((bytes = httpBuffer.ReadBytes(1024)) != null && bytes.Length > 0)
						fileBuffer.Write(bytes);

					fileStream.Close();
				}
				else if (state.qc.mode == Mode.GetFeatureToXml || state.qc.mode == Mode.GetFeatureSchemaToXml || state.qc.mode == Mode.WfstTransaction)
				{
					if (state.qc.targetXml == null)
						throw new DraneVio.DraneVioException("Target XML object was not allocated");
					StreamReader sr = null;
					try
					{
						sr = new StreamReader(httpStream);
						state.qc.targetXml.Load(sr);
					}
					finally
					{
						sr.Close();
					}
				}

				if (state.qc.mode == Mode.WfstTransaction)
				{
					// Passed by ref so the parsed fields are written into the QueryContainer held
					// by this RequestState.
					ParseTransactionResponse(ref state.qc);
				}
			}
			catch (Exception e)
			{
				try
				{
					// Without caching the captured collection is cleared, so a partial result from
					// a failed read is not kept.
					if (!useCaching && state != null && state.data != null)
						state.data.ClearData(); // Error has occured
					string msg = "Reading from WFS failed";
					if (this.source != null)
					{
						msg += "\n[Source URL = " + source.Address + "]";
						if (source.Layers.Count > 0)
							msg += "\n[Layer name = " + source.Layers[0].Name + "]";
					}
					MessagesLog.Add(new DraneVio.DraneVioException(msg, e), this, 0);
				}
				finally
				{
					state.state = ThreadStates.FAILED;
				}
			}
			finally
			{
				// Cleanup
				if (state != null && state.httpResponse != null)
				{
					try
					{
						if (httpStream != null)
							httpStream.Close();
						state.httpResponse.Close();
					}
					catch { }
				}

				lock (state)
				{
					try
					{

						// A successful run ends READY and a failed one raises OperationError.
						// OperationDone is skipped after an abort. allDone is set in an inner
						// finally, so a synchronous wait ends even if an event handler throws.
						if (state.state != ThreadStates.FAILED)
						{
							state.state = ThreadStates.READY;
						}
						else
						{
							this.OnOperationError(EventArgs.Empty);
						}
						Progress = this.ProgressMax; // Just in case
						if (!state.signalAbort)
							this.OnOperationDone(EventArgs.Empty);
					}
					finally
					{
						try
						{
							allDone.Set();
						}
						catch { } // Just in case allDone is not initialized
					}
				}
			}
		}
	}
}
