/*
 * Two independent event hubs, one for each direction named by its class, carry map, file, layer
 * and session messages between the host and an extender. Every event has a matching On method that
 * raises it with the hub itself as sender, and does nothing when no handler is subscribed.
 * Handlers run synchronously on the caller's thread in subscription order, so an exception in one
 * stops the later ones and propagates to the On caller.
 */
using System;

namespace Gaia.ExtenderHelper
{
	public class GaiaToExtenderEvents
	{
		public event EventHandler<PositionEventArgs> SetMouseLocation;
		public void OnSetMouseLocation(PositionEventArgs args)
		{
			// Skipping the call when nobody subscribed avoids the NullReferenceException that
			// invoking an empty event field would throw.
			if (this.SetMouseLocation != null) 
				this.SetMouseLocation(this, args);
		}

		public event EventHandler<BBoxEventArgs> SetMapBBox;
		public void OnSetMapBBox(BBoxEventArgs args)
		{
			if (this.SetMapBBox != null)
				this.SetMapBBox(this, args);
		}

		public event EventHandler<FileNameEventArgs> SessionLoaded;
		public void OnSessionLoaded(FileNameEventArgs args)
		{
			if (this.SessionLoaded != null)
				this.SessionLoaded(this, args);
		}
	}

	public class ExtenderToGaiaEvents
	{
		public event EventHandler<PositionEventArgs> ChangeMapCenter;
		/// <summary>
		/// The method is OnChangeCenterMap while the event is ChangeMapCenter; search for both
		/// names when changing either.
		/// </summary>
		public void OnChangeCenterMap(PositionEventArgs args)
		{
			if (this.ChangeMapCenter != null) this.ChangeMapCenter(this, args);
		}

		public event EventHandler<BBoxEventArgs> ChangeMapBBox;
		public void OnChangeMapBBox(BBoxEventArgs args)
		{
			if (this.ChangeMapBBox != null) this.ChangeMapBBox(this, args);
		}

		public event EventHandler<FileNameEventArgs> AddFile;
		public void OnAddFile(FileNameEventArgs args)
		{
			if (this.AddFile != null) this.AddFile(this, args);
		}

		public event EventHandler<ObjectEventArgs> AddGeoObject;
		/// <summary>
		/// AddGeoObject, RemoveGeoObject and RefreshLayer hand the object through ObjectEventArgs
		/// without any type.
		/// </summary>
		public void OnAddGeoObject(ObjectEventArgs args)
		{
			if (this.AddGeoObject != null) this.AddGeoObject(this, args);
		}

		public event EventHandler<ObjectEventArgs> RemoveGeoObject;
		public void OnRemoveGeoObject(ObjectEventArgs args)
		{
			if (this.RemoveGeoObject != null) this.RemoveGeoObject(this, args);
		}

		public event EventHandler<ObjectEventArgs> RefreshLayer;
		public void OnRefreshLayer(ObjectEventArgs args)
		{
			if (this.RefreshLayer != null) this.RefreshLayer(this, args);
		}

		public event EventHandler RefreshAllLayers;
		public void OnRefreshAllLayers()
		{
			// Parameterless events pass EventArgs.Empty, so their handlers receive no payload.
			if (this.RefreshAllLayers != null) this.RefreshAllLayers(this, EventArgs.Empty);
		}

		public event EventHandler MarkSessionAsUnsaved;
		public void OnMarkSessionAsUnsaved()
		{
			if (this.MarkSessionAsUnsaved != null) this.MarkSessionAsUnsaved(this, EventArgs.Empty);
		}

		public event EventHandler StartNewSession;
		public void OnStartNewSession()
		{
			if (this.StartNewSession != null) this.StartNewSession(this, EventArgs.Empty);
		}

		public event EventHandler<FileNameEventArgs> LoadSession;
		public void OnLoadSession(FileNameEventArgs args)
		{
			if (this.LoadSession != null) this.LoadSession(this, args);
		}

		/// <summary>
		/// Uses the same FileNameEventArgs payload as LoadSession; the two differ only in which
		/// event subscribers attach to.
		/// </summary>
		public event EventHandler<FileNameEventArgs> LoadInsertSession;
		public void OnLoadInsertSession(FileNameEventArgs args)
		{
			if (this.LoadInsertSession != null) this.LoadInsertSession(this, args);
		}
	}
}
