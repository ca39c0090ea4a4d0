using System.Drawing;
using DraneVio;
using DraneVio.Data;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// Encapsulates the atomic actions of the MapTools (MapCanvas and TiledMapCanvas)
	/// </summary>
	internal class MapToolsActions
	{
		/// <summary>
		/// Only one tool can be active at a time; every Start method checks this field and the End
		/// methods reset it to NONE.
		/// </summary>
		private MapTools currentAction = MapTools.NONE;
		// attributes for PAN action
		private int panX, panY, panToX, panToY, panWidth, panHeight;
		private BoundingBox panOriginBBox;
		private bool panChanged;
		// attributes for BBoxInterim
		private BoundingBox bboxSource;
		private BoundingBox bboxTarget;
		//attributes for RectCurrent
		private Rectangle rect;

		#region accessors and mutators

		public MapTools ActiveTool
		{
			get
			{
				return currentAction;
			}
		}

		public bool Active
		{
			get
			{
				return currentAction != MapTools.NONE;
			}
		}
		#endregion

		#region Pan action

		public bool PanChanged
		{
			get
			{
				return this.panChanged;
			}
		}
		public int PanDistX
		{
			get
			{
				return (panToX - panX);
			}
		}
		public int PanDistY
		{
			get
			{
				return (panToY - panY);
			}
		}

		/// <summary>
		/// Prepare a panning action
		/// </summary>
		/// <param name="x">X coordinate from where to pan from</param>
		/// <param name="y">Y coordinate from where to pan from</param>
		/// <param name="width">Extent in submitted values</param>
		/// <param name="height">Height in submitted values</param>
		/// <param name="originBBox">BoundingBox where map is initially located</param>
		public void PanStart(int x, int y, int width, int height, BoundingBox originBBox)
		{
			// A repeated PanStart while already panning is ignored, so the origin point and box
			// stay those of the first press.
			if (this.currentAction == MapTools.PAN)
				return;
			else if (this.currentAction != MapTools.NONE)
				throw new DraneVioException("Can not start panning while another tool is active");

			this.currentAction = MapTools.PAN;
			// Start and current points are set equal so PanDistX and PanDistY read zero until
			// PanBBox is called.
			this.panX = this.panToX = x;
			this.panY = this.panToY = y;
			this.panWidth = width;
			this.panHeight = height;
			// The origin box is cloned so that every pan step is computed from the extent at
			// PanStart and not from a box the caller changes during the drag.
			this.panOriginBBox = originBBox.Clone() as BoundingBox;
			this.panChanged = false;
		}

		public void PanEnd()
		{
			if (this.currentAction != MapTools.PAN)
				throw new DraneVioException("Not in panning mode");
			this.currentAction = MapTools.NONE;
		}

		/// <summary>
		/// Gets a new BBox to display during panning
		/// </summary>
		/// <param name="x">Current X coordinate in the panning action</param>
		/// <param name="y">Current Y coordinate in the panning action</param>
		/// <returns>New BoundingBox</returns>
		public BoundingBox PanBBox(int x, int y)
		{
			if (this.currentAction != MapTools.PAN)
				throw new DraneVioException("Not in panning mode");

			this.panToX = x;
			this.panToY = y;
			this.panChanged = true;

			BoundingBox bbox = new BoundingBox();

			// Converts the pixel drag into map units by scaling with the origin extent per pixel,
			// e.g. a 1000-unit wide box on 500 pixels dragged 50 pixels right gives dX = 100.
			// Subtracting it moves the map with the cursor.
			double dX = panOriginBBox.Width / this.panWidth * (this.panToX - this.panX);
			bbox.MaxX = panOriginBBox.MaxX - dX;
			bbox.MinX = panOriginBBox.MinX - dX;

			// Screen Y grows downward while map Y grows upward, so dY is added rather than
			// subtracted.
			double dY = panOriginBBox.Height / this.panHeight * (this.panToY - this.panY);
			bbox.MaxY = panOriginBBox.MaxY + dY;
			bbox.MinY = panOriginBBox.MinY + dY;

			bbox.CRS = this.panOriginBBox.CRS.Clone() as CoordinateReferenceSystem;

			return bbox;
		}
		#endregion

		#region Move map center to a location
		/// <summary>
		/// Prepare the CenterMap action
		/// </summary>
		public void CenterMapStart()
		{
			if (this.currentAction != MapTools.NONE)
				throw new DraneVioException("Can not start panning while another tool is active");

			this.currentAction = MapTools.CENTER;
		}

		/// <summary>
		/// Center the map around this coordinate, submitted in display units
		/// </summary>
		/// <param name="x">x center coordinate in display units</param>
		/// <param name="y">y center coordinate in display units</param>
		/// <param name="bbox">The bbox to affect</param>
		/// <param name="width">reference width</param>
		/// <param name="height">reference height</param>
		public void CenterMapTo(int x, int y, ref BoundingBox bbox, int width, int height)
		{
			double regionWidth = bbox.MaxX - bbox.MinX;
			// Each X bound is computed from MinX before MinX itself is overwritten, and the width
			// is kept. E.g. MinX 0, width 100 on 200 pixels, click x 50 gives 0 to 50.
			bbox.MaxX = (bbox.MinX + (regionWidth / width * x)) + regionWidth / 2;
			bbox.MinX = (bbox.MinX + (regionWidth / width * x)) - regionWidth / 2;
			double regionHeight = bbox.MaxY - bbox.MinY;
			// MinY is assigned first because it reads MaxY, which is overwritten on the next line;
			// the click Y is measured down from MaxY.
			bbox.MinY = (bbox.MaxY - (regionHeight / height * y)) - regionHeight / 2;
			bbox.MaxY = (bbox.MaxY - (regionHeight / height * y)) + regionHeight / 2;
		}

		/// <summary>
		/// End the CenterMap action
		/// </summary>
		public void CenterMapEnd()
		{
			this.currentAction = MapTools.NONE;
		}
		#endregion 

		#region BBoxInterim

		public BoundingBox BBoxSource
		{
			get
			{
				return this.bboxSource;
			}
			set
			{
				this.bboxSource = value;
			}
		}

		public BoundingBox BBoxTarget
		{
			get
			{
				return this.bboxTarget;
			}
			set
			{
				this.bboxTarget = value;
			}
		}

		public BoundingBox BBoxInterim(double percentage)
		{
			BoundingBox retVal = new BoundingBox();
			// Linear interpolation of each edge; percentage 0 returns the source, 1 the target,
			// and 0.5 the midpoint, e.g. MinX 0 toward 100 gives 50.
			retVal.MinX = bboxSource.MinX - (bboxSource.MinX - bboxTarget.MinX) * percentage;
			retVal.MaxX = bboxSource.MaxX - (bboxSource.MaxX - bboxTarget.MaxX) * percentage;
			retVal.MinY = bboxSource.MinY - (bboxSource.MinY - bboxTarget.MinY) * percentage;
			retVal.MaxY = bboxSource.MaxY - (bboxSource.MaxY - bboxTarget.MaxY) * percentage;
			retVal.CRS = bboxSource.CRS.Clone() as CoordinateReferenceSystem;
			return retVal;
		}
		#endregion

		#region Replace for pseudo 3d

		public BoundingBox BBoxFromRect(BoundingBox bbox, int width, int height, Rectangle rect)
		{
			DraneVio.Drawing.CoordinatesTransform trans = new DraneVio.Drawing.CoordinatesTransform(bbox, width, height);
			BoundingBox newBBox = new BoundingBox();
			newBBox.Set(trans.TransformToRegionX(rect.Left), trans.TransformToRegionY(rect.Top),
				trans.TransformToRegionX(rect.Right), trans.TransformToRegionY(rect.Bottom),
				bbox.CRS.GetSRS());

			return newBBox;
		}

		public void RectStart(int x, int y)
		{
			// A repeated start while already in rectangle mode keeps the original anchor point.
			if (currentAction == MapTools.EXTERNAL)
				return;
			else if (currentAction != MapTools.NONE)
				throw new DraneVioException("Can not start panning while another tool is active");
			
			currentAction = MapTools.EXTERNAL;
			this.rect.Width = 0;
			this.rect.Height = 0;
			this.rect.X = x;
			this.rect.Y = y;
		}
		public Rectangle RectCurrent
		{
			get
			{
				Rectangle retVal = this.rect;
				// A drag up or left leaves a negative size; the anchor is shifted by it and the
				// size negated, e.g. X 100 Width -30 becomes X 70 Width 30.
				if (retVal.Width <= 0)
				{
					retVal.X += retVal.Width;
					retVal.Width = -retVal.Width;
				}
				if (retVal.Height <= 0)
				{
					retVal.Y += retVal.Height;
					retVal.Height = -retVal.Height;
				}
				return retVal;
			}
		}

		/// <summary>
		/// Update the current rectangle end to these coordinates
		/// </summary>
		public Rectangle RectSetTo(int x, int y)
		{
			// Width and height are measured from the fixed anchor and may be negative until
			// RectCurrent normalises them.
			this.rect.Width = x - this.rect.X;
			this.rect.Height = y - this.rect.Y;
			return RectCurrent;
		}

		public void RectEnd()
		{
			currentAction = MapTools.NONE;
		}
		#endregion

	}
}
