/*
 * Fetches WMTS tiles over HTTP for the source's current bounding box and caches them in a
 * DataRasterTiles store. UpdateData or Refresh works out the tile metrics through TileHelper and
 * then calls GetTiledMap, which runs GetTiledMapAsync either inline or through BeginInvoke.
 * GetTiledMapAsync cancels pending work and posts one thread-pool request per uncached tile, keyed
 * by a string. RequestMapImage parses that key, downloads the tile through GetMapImage and
 * GetWebResponse, caches it and counts _NumberOfTilesNeeded down. When the count reaches zero it
 * sets _AllDone, which the synchronous path and OnGetTiledMapAsyncCompletion wait on;
 * _RequestQue's lock guards the queue and the progress counters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Drawing;
using System.IO;
using System.Net;
using System.Globalization;
using System.Threading;
using System.Runtime.CompilerServices;
using DraneVio;

namespace DraneVio.Content.OGC.WMTS
{
	/// <summary>
	/// The class is serializable, but the queue, event, delegate and disposed flag are
	/// NonSerialized, so OnDeserialization must rebuild them before any tile can be requested.
	/// </summary>
	[Serializable()]
	public sealed class HandlerWMTS : HandlerObject, ISpatiallyUpdatable, IDisposable, IDeserializationCallback
	{
		[NonSerialized()]
		private ManualResetEvent _AllDone;

		[NonSerialized()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal Queue<IWorkRequest> _RequestQue;

		private SourceWMTS _Source;
		private DataRasterTiles _Data;

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal TileHelper TilingParameter;

		/// <summary>
		/// Counts the tiles the current batch still waits for; RequestMapImage decrements it and
		/// sets _AllDone once it reaches zero or below.
		/// </summary>
		private long _NumberOfTilesNeeded;

		[NonSerialized()]
		private WorkRequestDelegate _RequestMapImageDelegate;

		private delegate void GetTiledMapDelegate();
		[NonSerialized()]
		private bool _IsDisposed;

		/// <summary>
		/// Counts the tiles whose RequestMapImage is running right now; a new batch adds them to
		/// its total because they still decrement _NumberOfTilesNeeded when they finish.
		/// </summary>
		private long _NumberOfWorkingTiles;
		/// <summary>
		/// Invariant-culture number format, used to parse the numbers back out of the tile key
		/// strings.
		/// </summary>
		private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

		public override IData Data
		{
			get { return this._Data; }
		}
		public override ISource Source
		{
			get { return this._Source; }
			set
			{
				// A non-null value that is not a SourceWMTS makes the cast throw
				// InvalidCastException; the Mercator correction is recomputed from the new
				// source's CRS.
				this._Source = (SourceWMTS)value;
				this.SetMercatorProjectionCorrection();
			}
		}
		public override ThreadStates State
		{
			get { return this.state; }
		}

		public HandlerWMTS()
		{
			this.InitHandlerWMTS();
		}

		/// <summary>
		/// Uses a cache of 1000 tiles with LRU expiry and a purge percentage of 0.10.
		/// </summary>
		public HandlerWMTS(SourceWMTS source) : this(source, 1000, DynamicCacheExpiryStrategy.LRU, 0.10f)
		{
		}

		public HandlerWMTS(SourceWMTS source, int maxNumberOfCachedTiles, DynamicCacheExpiryStrategy expiryStrategy, float purgePercentage)
		{
			// The store is created before InitHandlerWMTS runs, so that method keeps it instead of
			// making a default one.
			this._Data = new DataRasterTiles(maxNumberOfCachedTiles, expiryStrategy, purgePercentage);
			this.InitHandlerWMTS();
			this.Source = source;
		}

		private void InitHandlerWMTS()
		{
			if (this._Data == null) { this._Data = new DataRasterTiles(); this.SetMercatorProjectionCorrection(); }
			// These ServicePointManager values apply to the whole process; they are only raised,
			// to at least 5000 ms of idle time and 16 connections, and never lowered.
			if (ServicePointManager.MaxServicePointIdleTime < 5000) { ServicePointManager.MaxServicePointIdleTime = 5000; }
			if (ServicePointManager.DefaultConnectionLimit < 16) { ServicePointManager.DefaultConnectionLimit = 16; }
			this._RequestQue = new Queue<IWorkRequest>();
			if (!GlobalThreadPool.IsStarted) { GlobalThreadPool.Start(); }
			this._RequestMapImageDelegate = new WorkRequestDelegate(this.RequestMapImage);
		}

		public override void Abort()
		{
			if (this._RequestQue == null) { return; }
			lock (this._RequestQue)
			{
				foreach (IWorkRequest item in this._RequestQue)
				{
					item.Cancel();
				}
				this._RequestQue.Clear();
			}
		}

		private void SetMercatorProjectionCorrection()
		{
			if (this._Source != null && this._Source.TileMatrixSet.CRS != null)
			{
				string crs = this._Source.TileMatrixSet.CRS.ToString();
				// Only a URN CRS ending in :3785 gets a correction of 32; any other CRS, a missing
				// CRS or a missing source gets 0.
				if (crs.StartsWith("urn:") && crs.EndsWith(":3785"))
				{ this._Data.MercatorProjectionCorrection = 32; return; }
			}
			this._Data.MercatorProjectionCorrection = 0;
		}

		public void UpdateData(BoundingBox bbox, int width, int height, object tag)
		{
			if (this.BlockDataUpdate) { return; }
			this._Source.BBox = bbox.Clone() as BoundingBox;
			this._Source.Width = width;
			this._Source.Height = height;
			// The scale lookup table is handed to the data store only when the TileHelper is first
			// created here.
			if (this.TilingParameter == null)
			{
				this.TilingParameter = new TileHelper();
				this._Data.ScaleLUT = this.TilingParameter.GetScaleLUT();
			}
			this.TilingParameter.CalculateTileMetrics(this._Source);
			if (this.TilingParameter.Ready)
			{ this.GetTiledMap(); }
		}

		private WebResponse GetWebResponse(string url, int waitTime)
		{
			if (url == null) { return null; }
			HttpWebRequest request = null;
			WebResponse response;
			try
			{
				request = (HttpWebRequest)WebRequest.Create(url);
				if (request == null) { return null; }
				if (this._Source.Credentials != null) { request.Credentials = this._Source.Credentials; }
				if (this._Source.Proxy != null) { request.Proxy = this._Source.Proxy; }
				request.KeepAlive = Network.KeepAliveSet;
				request.Timeout = waitTime;
				response = request.GetResponse();
				// Only an HTTP 200 response is returned, and the caller must dispose it; a
				// response with any other status is closed and null is returned.
				if ((response as HttpWebResponse).StatusCode == HttpStatusCode.OK)
				{ return response; }
				else
				{
					if (response != null) { response.Close(); }
					return null;
				}
			}
			catch (Exception eWebResponse)
			{
				// Any failure, including a timeout after waitTime milliseconds, returns null; it
				// is logged only at exception log level 2 or above.
				if (MessagesLog.LogExceptionsLevel >= 2)
				{ string S = "request to WMTS failed!"; MessagesLog.Add(new DraneVioException(S, eWebResponse), this, 0L); }
				return null;
			}
		}

		~HandlerWMTS()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The finalizer passes false, so on that path only the flag is set and the managed queue
		/// and data store are left alone.
		/// </summary>
		private void Dispose(bool disposing)
		{
			this.Abort();
			if (!this._IsDisposed)
			{
				if (disposing)
				{
					this._RequestQue = null;
					this._Data.Dispose();
				}
			}
			this._IsDisposed = true;
		}

		public override void Refresh()
		{
			if (this.TilingParameter == null) { this.TilingParameter = new TileHelper(); }
			if (this._Source.BBox != null)
			{ this.TilingParameter.CalculateTileMetrics(this._Source); }
			if (this.TilingParameter.Ready) { this.GetTiledMap(); }
		}

		public void GetTiledMap()
		{
			if (this._AllDone == null) { this._AllDone = new ManualResetEvent(false); }
			this.state = ThreadStates.WORKING;
			// When not synchronous, the queueing runs on a delegate thread, and
			// OnGetTiledMapAsyncCompletion then waits for the tiles to finish.
			GetTiledMapDelegate getTiledMapDelegate = new GetTiledMapDelegate(this.GetTiledMapAsync);
			if (this.Synchronous)
			{
				// The synchronous path blocks with no time limit until every tile of the batch has
				// finished.
				getTiledMapDelegate(); this._AllDone.WaitOne();
				this.Progress = this.ProgressMax;
				this.state = ThreadStates.READY;
				this.OnOperationDone(EventArgs.Empty);
				this.OnContentReady(EventArgs.Empty);
			}
			else
			{ getTiledMapDelegate.BeginInvoke(new AsyncCallback(this.OnGetTiledMapAsyncCompletion), null); }
		}

		/// <summary>
		/// Synchronized locks on this instance, so two calls never queue batches at the same time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void GetTiledMapAsync()
		{
			if (this.TilingParameter == null || this.TilingParameter.TileMatrix == null) { return; }
			IWorkRequest wr = null;
			lock (this._RequestQue)
			{
				//empty queue without waking up any worker thread that has 
				//not yet commence working on the request
				foreach (IWorkRequest item in this._RequestQue) { item.Cancel(); }
				this._RequestQue.Clear();
				this.Progress = 0;
				// Tiles still downloading from an earlier batch keep decrementing the shared
				// countdown, so they join the new total: 2 running plus 6 newly queued gives
				// _NumberOfTilesNeeded 8 and ProgressMax 8.
				int nWorkRequests = (int)Interlocked.Read(ref this._NumberOfWorkingTiles);
				long firstCol, firstRow, lastCol, lastRow;
				// The lower-left corner gives the first column and last row, and the upper-right
				// corner gives the last column and first row, so row numbers grow downward.
				this.TilingParameter.FindTileRowCol(this._Source.BBox.MinX, this._Source.BBox.MinY, this.TilingParameter.Scale, out firstCol, out lastRow);
				this.TilingParameter.FindTileRowCol(this._Source.BBox.MaxX, this._Source.BBox.MaxY, this.TilingParameter.Scale, out lastCol, out firstRow);
				for (long iRow = firstRow; iRow <= lastRow; iRow++)
				{
					for (long iCol = firstCol; iCol <= lastCol; iCol++)
					{
						// A tile is queued only if it lies within the matrix bounds, is not
						// already cached and passes ValidateRowCol.
						if (iCol >= 0 && iRow >= 0 && iCol <= this.TilingParameter.TileMatrix.MatrixWidth && iRow <= this.TilingParameter.TileMatrix.MatrixHeight)
							if (!this.DoesTileExists(iCol, iRow, this.TilingParameter.Scale) && this.TilingParameter.ValidateRowCol(iCol, iRow))
							{
								string reqStr = string.Format("x{0}_y{1}_z{2}", iCol, iRow, this.TilingParameter.Scale);
								GlobalThreadPool.PostRequest(this._RequestMapImageDelegate, reqStr, out wr); this._RequestQue.Enqueue(wr);
							}
					}
				}
				nWorkRequests = nWorkRequests + this._RequestQue.Count;
				// With nothing to fetch, progress is set to complete and _AllDone is set at once,
				// so waiters return without delay.
				if (nWorkRequests > 0)
				{
					Interlocked.Exchange(ref this._NumberOfTilesNeeded, nWorkRequests);
					this._AllDone.Reset();
					this.ProgressMax = (uint)Interlocked.Read(ref this._NumberOfTilesNeeded);
				}
				else { this.Progress = this.ProgressMax; this._AllDone.Set(); }
			}
		}

		private void RequestMapImage(object reqObj, DateTime requestEnqueueTime)
		{
			string reqStr = reqObj as string;
			if (reqStr == null) { return; }
			// The tile counts as working before its download starts, so a batch queued in the
			// meantime includes it in its total.
			Interlocked.Increment(ref this._NumberOfWorkingTiles);
			try
			{
				string[] tileCoords = reqStr.Split('_');
				// For x3_y5_z2 the split gives x3, y5 and z2, and dropping the first character of
				// each yields col 3, row 5 and scale 2; a malformed key throws, but the finally
				// block still counts the tile down.
				int col = int.Parse(tileCoords[0].Substring(1), nfi);
				int row = int.Parse(tileCoords[1].Substring(1), nfi);
				int scale = int.Parse(tileCoords[2].Substring(1), nfi);
				BoundingBox tileBBox = this.TilingParameter.FindTileBBox(col, row, scale);
				// The cache is checked again because the tile may have been stored after it was
				// queued; either way, listeners are told that content is ready.
				if (!this._Data.IsTileCached(tileBBox, scale))
				{
					Image tileImage = null;
					tileImage = this.GetMapImage(col, row, scale);
					if (tileImage != null)
					{
						lock (this._Data) { this._Data.CacheTile(tileImage, tileBBox, scale); }
						this.OnContentReady(EventArgs.Empty);
					}
				}
				else { this.OnContentReady(EventArgs.Empty); }
			}
			finally
			{
				// These run even when the download fails or throws, so every queued tile moves the
				// count down and _AllDone is still set; under the queue's lock, so a tile that
				// finishes while its batch is still being queued counts against that batch.
				lock (this._RequestQue)
				{
					this.Progress++;
					if (Interlocked.Decrement(ref this._NumberOfTilesNeeded) <= 0)
					{ this._AllDone.Set(); }
					Interlocked.Decrement(ref this._NumberOfWorkingTiles);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal Image GetMapImage(int col, int row, int scale)
		{
			// The tile is asked at the matrix of the request's scale, which is the one it is
			// cached under, even when the view has moved to another matrix since it was queued.
			string url = QueryBuilder.BuildGetTile(this._Source, this.TilingParameter.ScaleDenominatorTable.Keys[scale], row, col);
			Image img = null;
			using (WebResponse response = this.GetWebResponse(url, this.Timeout))
			{
				// Null is returned when there is no response or when its content type does not
				// contain image.
				if (response != null && response.ContentType.Contains("image"))
				{
					using (Stream resStream = response.GetResponseStream()) { img = DataRaster.ReadImage(resStream); }
				}
			}
			return img;
		}

		private void OnGetTiledMapAsyncCompletion(IAsyncResult result)
		{
			if (result != null && result.IsCompleted)
			{
				// Runs after the queueing call ends and waits up to Timeout milliseconds for the
				// last tile to set _AllDone.
				if (this._AllDone.WaitOne(this.Timeout, true))
				{
					this.state = ThreadStates.READY;
					this.OnOperationDone(EventArgs.Empty);
					this.OnContentReady(EventArgs.Empty);
				}
				else
				{
					//_AllDone allowed to cease waiting signaled 
					//after the Timeout milliseconds elapsed!
					this.state = ThreadStates.FAILED;
					this.OnOperationError(EventArgs.Empty);
					// On timeout the event is set, so later waits do not block on the unfinished
					// batch.
					this._AllDone.Set();
				}
			}
		}

		private bool DoesTileExists(long tilex, long tiley, int scale)
		{
			bool tileExists = false;
			BoundingBox tileBBox = this.TilingParameter.FindTileBBox(tilex, tiley, scale);
			// Whether the tile lies inside or overlaps the requested box is passed to IsTileCached
			// as its third argument.
			bool shouldCache = this.Source.BBox.Contains(tileBBox) || this.Source.BBox.Intersects(tileBBox);
			lock (this._Data) { if (tileBBox != null) { tileExists = this._Data.IsTileCached(tileBBox, scale, shouldCache); } }
			return tileExists;
		}

		public void OnDeserialization(Object sender)
		{
			// Deserialization leaves the NonSerialized queue and delegate null, so they are
			// rebuilt here; the serialized data store is kept because it is not null.
			this.InitHandlerWMTS();
		}

	}
}
