/*
 * Fetches map tiles from an OpenStreet-style tile server and caches them in a raster tile store,
 * covering the current view. UpdateData or Refresh fixes the zoom level and tile grid through
 * TileHelper, then GetTiledMap. GetTiledMap posts one work item per grid tile that is not cached
 * yet to GlobalThreadPool. Each RequestMapImage download counts down a shared counter, and the
 * last one sets _AllDone. The caller either blocks on _AllDone or gets a completion callback that
 * raises the done or error events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net;
using System.IO;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Globalization;
using DraneVio;
using TileHelper = DraneVio.Content.Microsoft.VirtualEarth.TileHelper;

namespace DraneVio.Content.OpenStreet
{
  [Serializable]
  public sealed class HandlerOpenStreet : HandlerObject, ISpatiallyUpdatable, IDisposable, IDeserializationCallback
  {
    #region Fields
    [NonSerialized()]
    private ManualResetEvent _AllDone;
    [NonSerialized()]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal Queue<IWorkRequest> _RequestQue;
    private SourceOpenStreet _Source;
    private DataRasterTiles _Data;
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal TileHelper TilingParameter;
    /// <summary>
    /// Countdown of tiles the current batch waits for. When RequestMapImage brings it to zero or
    /// below, _AllDone is set.
    /// </summary>
    private long _NumberOfTilesNeeded;
    [NonSerialized()]
    private WorkRequestDelegate _RequestMapImageDelegate;
    [NonSerialized()]
    private bool _IsDisposed;
    /// <summary>
    /// Number of RequestMapImage calls currently running. A new batch adds these to its total so
    /// that finishing in-flight tiles are counted.
    /// </summary>
    private long _NumberOfWorkingTiles;
    /// <summary>
    /// Invariant number format for parsing the tile request strings.
    /// </summary>
    private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
    #endregion

    #region Constructor
    public HandlerOpenStreet()
    {
      InitHandlerOpenStreet();
    }

    /// <summary>
    /// Defaults: a cache of 1000 tiles with LRU expiry and a purge fraction of 0.1.
    /// </summary>
    public HandlerOpenStreet(SourceOpenStreet source)
      : this(source, 1000, DynamicCacheExpiryStrategy.LRU, 0.1F)
    { }

    public HandlerOpenStreet(SourceOpenStreet source, int maxNumberOfCachedTiles, DynamicCacheExpiryStrategy expiryStrategy, float purgePercentage)
    {
      this._Data = new DataRasterTiles(maxNumberOfCachedTiles, expiryStrategy, purgePercentage);
      this._Data.MercatorProjectionCorrection = 32;
      InitHandlerOpenStreet();
      this._Source = source;
    }
    #endregion

    #region Public Methods
    public override IData Data
    {
      get
      {
        return _Data;
      }
    }

    public override ISource Source
    {
      get
      {
        return _Source;
      }
      set
      {
        _Source = (SourceOpenStreet)value;
      }
    }

    public override ThreadStates State
    {
      get
      {
        return this.state;
      }
    }

    public override void Abort()
    {
      if (_RequestQue != null)
      {
        lock (_RequestQue)
        {
          foreach (IWorkRequest wr in _RequestQue)
            wr.Cancel();
          _RequestQue.Clear();
        }
      }
    }

    /// <summary>
    /// Does nothing while BlockDataUpdate is set. Otherwise it stores a copy of the box and the
    /// view size on the source. It then picks the zoom level that best fits the box, lays out the
    /// tile grid for it and starts fetching if the helper reports Ready.
    /// </summary>
    public void UpdateData(BoundingBox bbox, int width, int height, object tag)
    {
      if (BlockDataUpdate) return;
      _Source.BBox = bbox.Clone() as BoundingBox;
      _Source.Width = width;
      _Source.Height = height;
      if (this.TilingParameter == null)
        InitTilingParameters();
      this.TilingParameter.ViewSize = new Size(_Source.Width, _Source.Height);
      _Source.ZoomLevel = this.TilingParameter.FindBestZoomLevel(_Source.BBox);
      this.TilingParameter.ViewSize = new Size(width, height);
      this.TilingParameter.CalculateTileMetrics(_Source.ZoomLevel, bbox);
      if (this.TilingParameter.Ready)
        GetTiledMap();
    }

    /// <summary>
    /// Recomputes the zoom and grid from what the source already holds. With no source box it
    /// reuses the existing tile metrics.
    /// </summary>
    public override void Refresh()
    {
      if (this.TilingParameter == null)
        InitTilingParameters();
      this.TilingParameter.ViewSize = new Size(_Source.Width, _Source.Height);
      if (_Source.BBox != null)
      {
        _Source.ZoomLevel = this.TilingParameter.FindBestZoomLevel(_Source.BBox);
        this.TilingParameter.CalculateTileMetrics(_Source.ZoomLevel, _Source.BBox);
      }
      if (this.TilingParameter.Ready)
        GetTiledMap();
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Runs from the constructors and from OnDeserialization, because the queue and delegate are
    /// not serialized and are null after deserialization. A deserialized _Data is kept. The
    /// ServicePointManager settings are process-wide and are only ever raised, to a 5000 ms idle
    /// time and 16 connections.
    /// </summary>
    private void InitHandlerOpenStreet()
    {
      if (this._Data == null)
      {
        this._Data = new DataRasterTiles();
        this._Data.MercatorProjectionCorrection = 32;
      }
      if (ServicePointManager.MaxServicePointIdleTime < 5000)
        ServicePointManager.MaxServicePointIdleTime = 5000;
      if (ServicePointManager.DefaultConnectionLimit < 16)
        ServicePointManager.DefaultConnectionLimit = 16;
      _RequestQue = new Queue<IWorkRequest>();
      if (!GlobalThreadPool.IsStarted) GlobalThreadPool.Start();
      _RequestMapImageDelegate = new WorkRequestDelegate(RequestMapImage);
    }

    private void InitTilingParameters()
    {
      this.TilingParameter = new TileHelper();
      // Gives the tile store a sorted copy of the helper's zoom table as its scale lookup.
      this._Data.ScaleLUT = new SortedList<double, int>(TilingParameter.ZoomTable);
    }

    /// <summary>
    /// Squares the sum of the grid width, the grid height and one. For example, width 3 and height
    /// 2 give (3+2+1)^2 = 36 tile slots to scan.
    /// </summary>
    private int GetGridTileCount()
    {
      Size gsize = this.TilingParameter.GridSize;
      return (int)Math.Pow((gsize.Width + this.TilingParameter.GridSize.Height + 1), 2);
    }

    /// <summary>
    /// Returns the response only for HTTP 200. Any other status closes it and returns null.
    /// Exceptions are logged when LogExceptionsLevel is at least 2 and also yield null, so callers
    /// only need a null check.
    /// </summary>
    private WebResponse GetWebResponse(string url, int waitTime)
    {
      if (url == null) return null;
      try
      {
        var wr = (HttpWebRequest)WebRequest.Create(url);
        if (wr == null) return null;
        //config web request
        if (_Source.Credentials != null) wr.Credentials = _Source.Credentials;
        if (_Source.Proxy != null) wr.Proxy = _Source.Proxy;
        wr.KeepAlive = Network.KeepAliveSet;
        wr.Timeout = waitTime;
        WebResponse response = wr.GetResponse();
        if ((response as HttpWebResponse).StatusCode == HttpStatusCode.OK) return response;
        if (response != null) response.Close();
        return null;
      }
      catch (Exception Ex)
      {
        if (MessagesLog.LogExceptionsLevel >= 2) MessagesLog.Add(new DraneVioException("request to OpenStreet Server failed!", Ex), this, 0);
        return null;
      }
    }

    #region IDisposable Members

    ~HandlerOpenStreet()
    {
      Dispose(false);
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Abort runs on both paths. Only an explicit Dispose drops the queue and disposes the tile
    /// store. The finalizer path just cancels pending work.
    /// </summary>
    private void Dispose(bool disposing)
    {
      Abort();
      if (!this._IsDisposed)
      {
        if (disposing)
        {
          _RequestQue = null;
          this._Data.Dispose();
        }
      }
      this._IsDisposed = true;
    }
    #endregion

    private delegate void GetTiledMapDelegate();
    private enum OperationType
    {
      GetTiledMap = 0
    }

    /// <summary>
    /// Synchronous mode posts the batch on the calling thread and blocks until _AllDone. This
    /// returns at once when nothing needed fetching, because the batch sets the event itself.
    /// Asynchronous mode runs the posting on a delegate thread and finishes in
    /// OnGetTiledMapAsyncCompletion.
    /// </summary>
    private void GetTiledMap()
    {
      if (_AllDone == null) _AllDone = new ManualResetEvent(false);

      state = ThreadStates.WORKING;
      GetTiledMapDelegate runner = new GetTiledMapDelegate(GetTiledMapAsync);
      if (Synchronous)
      {
        runner.Invoke();
        _AllDone.WaitOne();
        Progress = ProgressMax;
        state = ThreadStates.READY;
        OnOperationDone(EventArgs.Empty);
        OnContentReady(EventArgs.Empty);
      }
      else
      {
        runner.BeginInvoke(new AsyncCallback(OnGetTiledMapAsyncCompletion), null);
      }
    }

    /// <summary>
    /// Synchronized on the instance, so two batches never post at the same time. Any older queued
    /// requests are cancelled before new ones go in.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private void GetTiledMapAsync()
    {
      int currentCol, currentRow, currentX, currentY;
      var ZL = TilingParameter.ZoomLevel;
      var requests = GetGridTileCount();
      IWorkRequest iWR = null;
      lock (_RequestQue)
      {
        foreach (IWorkRequest wr in _RequestQue) wr.Cancel();
        _RequestQue.Clear();
        Progress = 0;
        int workingTilesCount = (int)Interlocked.Read(ref _NumberOfWorkingTiles);
        //add work request for each tile
        for (int i = 0; i < requests; i++)
        {
          var gp = TilingParameter.GridPoints[i];
          currentCol = gp.X;
          currentRow = TilingParameter.GridPoints[i].Y;
          currentX = TilingParameter.CentroidColumn + currentCol;
          currentY = TilingParameter.CentroidRow + currentRow;
          // Rows outside 0 to MaxRow are skipped, and so are tiles already cached. Columns are not
          // range-checked here.
          if ((currentY >= 0) && (currentY < TilingParameter.MaxRow) && !IsTileExists(currentX, currentY, ZL))
          {
            // Encodes the tile as a string, for example "x5_y3_z4", which RequestMapImage parses
            // back.
            var request = String.Format("x{0}_y{1}_z{2}", currentX, currentY, ZL);
            GlobalThreadPool.PostRequest(_RequestMapImageDelegate, request, out iWR);
            _RequestQue.Enqueue(iWR); //queue works
          }
        }
        // The total covers the new requests plus tiles still running from earlier batches, since
        // those also decrement _NumberOfTilesNeeded when they finish.
        workingTilesCount += _RequestQue.Count;
        if (workingTilesCount > 0)
        {
          Interlocked.Exchange(ref _NumberOfTilesNeeded, workingTilesCount);
          _AllDone.Reset();
          ProgressMax = (uint)(Interlocked.Read(ref _NumberOfTilesNeeded));
        }
        else //no tiles to cache
        {
          Progress = ProgressMax;
          _AllDone.Set();
        }
      }
    }

    private void RequestMapImage(object reqObj, DateTime requestEnqueueTime)
    {
      // Parses the request string written by GetTiledMapAsync. "x5_y3_z4" splits on '_' into "x5",
      // "y3" and "z4", and dropping each first character gives column 5, row 3 and zoom 4.
      string requestItem = reqObj as string;
      if (requestItem != null)
      {
        Interlocked.Increment(ref _NumberOfWorkingTiles);
        try
        {
          string[] strArr = (requestItem).Split('_');
          int intTextX = Int32.Parse(strArr[0].Substring(1), nfi);
          int intTextY = Int32.Parse(strArr[1].Substring(1), nfi);
          int intZoomLevel = Int32.Parse(strArr[2].Substring(1), nfi);
          var bbox = TilingParameter.TileXYToBoundingBox(intTextX, intTextY, intZoomLevel);
          // The cache is checked again because the tile may have arrived after the batch was
          // posted. A cache hit still raises ContentReady.
          if (!_Data.IsTileCached(bbox, intZoomLevel))
          {
            //call remote imagery server for new tile
            Image bmp = null;
            bmp = GetMapImage(intTextX, intTextY, intZoomLevel);
            // A failed download just leaves the tile missing. It still counts as finished in the
            // finally block.
            if (bmp != null)
            {
              lock (_Data)
              {
                _Data.CacheTile(bmp, bbox, intZoomLevel);
              }
              OnContentReady(EventArgs.Empty);
            }

          }
          else
          {
            OnContentReady(EventArgs.Empty);
          }
        }
        finally
        {
          // In finally, so failed or missing tiles still advance progress and release _AllDone;
          // under the queue's lock, so a tile that finishes while its batch is still being posted
          // counts against that batch's total.
          lock (_RequestQue)
          {
            Progress += 1;
            if (Interlocked.Decrement(ref _NumberOfTilesNeeded) <= 0)
            {
              _AllDone.Set();
            }
            Interlocked.Decrement(ref _NumberOfWorkingTiles);
          }
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal Image GetMapImage(int col, int row, int zoomLevel)
    {
      // Builds a path of the form base/zoom/column/row.png, adding a slash after the base address
      // when it has none. Column 5, row 3 and zoom 4 become base/4/5/3.png.
      string strRequest = _Source.Address.AbsoluteUri;
      if (!strRequest.EndsWith("/")) strRequest += "/";
      strRequest += zoomLevel + "/" + col + "/" + row + ".png";
      Image imgOSMTile = null;
      using (WebResponse wRes = GetWebResponse(strRequest, Timeout))
      {
        // Only responses whose content type mentions "image" are decoded. Anything else returns
        // null.
        if ((wRes != null)&& (wRes.ContentType.Contains("image")))
        {
          using (Stream stream = wRes.GetResponseStream())
            imgOSMTile = DataRaster.ReadImage(stream);
        }
      }
      return imgOSMTile;
    }

    private string TileToQuadKey(int tx, int ty, int zl)
    {
      string qkey = "";
      for (int i = zl; i > 0; i--)
      {
        int znum = 1 << (i - 1);
        int digit = 0;
        if ((tx & znum) != 0) digit++;
        if ((ty & znum) != 0) digit += 2;
        qkey = qkey + digit;
      }
      return qkey;
    }

    private void OnGetTiledMapAsyncCompletion(IAsyncResult result)
    {
      if ((result != null) && result.IsCompleted)
      {
        // Waits up to Timeout for every tile. On timeout the state becomes FAILED and the event is
        // set so that a later synchronous wait does not hang.
        if (_AllDone.WaitOne(Timeout, true))
        {
          state = ThreadStates.READY;
          OnOperationDone(EventArgs.Empty);
          OnContentReady(EventArgs.Empty);
        }
        else
        {
          state = ThreadStates.FAILED;
          OnOperationError(EventArgs.Empty);
          _AllDone.Set();
        }
      }
    }

    private bool IsTileExists(int tilex, int tiley, int zoomLevel)
    {
      bool exists = false;
      var bbox3857 = TilingParameter.TileXYToBoundingBox(tilex, tiley, zoomLevel);
      // Flags whether the tile touches the source box. That flag goes to the cache lookup along
      // with the tile's box and zoom.
      bool inSource = Source.BBox.Contains(bbox3857) || Source.BBox.Intersects(bbox3857);
      lock (_Data)
      {
        if (bbox3857 != null)
          exists = _Data.IsTileCached(bbox3857, zoomLevel, inSource);
      }
      return exists;
    }

    #region IDeserializationCallback Members

    /// <summary>
    /// Rebuilds the non-serialized state after deserialization.
    /// </summary>
    public void OnDeserialization(object sender)
    {
      InitHandlerOpenStreet();
    }

    #endregion
    #endregion
  }
}
