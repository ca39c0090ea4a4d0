/*
 * Draws a zoom scale from a bitmap and lets the user pick a notch on it. Choosing
 * ZoomControlTemplate loads one of the bitmap resources, sizes the control to that bitmap and
 * fixes notches as 14-pixel horizontal bands, so notch n spans rows 14n to 14n+13. Scales maps
 * each notch index to a scale value. A click or the SelectedScaleNotch setter stores the index,
 * raises ZoomChanged with Scales[index] and asks the parent to repaint that area; OnPaint then
 * draws the bitmap with the selected band recoloured. The window is transparent and paints no
 * background, so the parent shows through.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// A zoom control that selects a scale from a set of notches.
	/// </summary>
	[ToolboxBitmap (typeof (Zoom), "Resources.Zoom.bmp")]
	public class Zoom : Control
	{
		/// <summary>
		/// Fields of class
		/// </summary>
		#region Fields
		private Bitmap image;
		private ZoomControlTypes zoomControlTemplate;
		private int scaleNotchHeight;
		/// <summary>
		/// -1 means no notch is selected; SelectedScale indexes Scales with this value, so Scales
		/// must contain it before that property is read.
		/// </summary>
		private int selectedScaleNotch = -1;
		/// <summary>
		/// Entry i is the scale for notch i; the control does not check that the count matches the
		/// number of bands in the bitmap.
		/// </summary>
		private List<double> scales = new List<double>();
		private System.ComponentModel.IContainer components;

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public Zoom ()
		{
			// FixedWidth and FixedHeight keep the size taken from the bitmap;
			// AllPaintingInWmPaint, together with the empty OnPaintBackground, leaves all drawing
			// to OnPaint.
			this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.FixedWidth | System.Windows.Forms.ControlStyles.FixedHeight | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
			this.UpdateStyles();
			InitializeComponent();
			// Setting the template last replaces the 62 by 188 size from InitializeComponent with
			// the size of the chosen bitmap.
			this.ZoomControlTemplate = ZoomControlTypes.Zoom10_Blue;
		}
		#region Properties
		/// <summary>
		/// Get or set the ZoomControlTemplate.
		/// </summary>
		[DefaultValue (ZoomControlTypes.Zoom10_Blue)]
		[Category ("(DraneVio)")]
		[Description("Set the form template of the zoom control.")]
		public ZoomControlTypes ZoomControlTemplate
		{
			get
			{
				return zoomControlTemplate;
			}
			set
			{
				zoomControlTemplate = value;
				// Every assignment reloads the bitmap and resizes the control, even when the value
				// is unchanged.
				this.SetControl();
			}
		}
		/// <summary>
		/// Height of a ScaleNotch.
		/// </summary>
		protected int ScaleNotchHeight
		{
			get {return this.scaleNotchHeight;}
		}
		#endregion

		#region Functions and Methods
		//this is the core of the control
		private void SetControl ()
		{
			switch (zoomControlTemplate)
			{
				case ZoomControlTypes.Zoom10_Blue:
					this.image = DraneVio.Windows.Forms.Properties.Resources.Zoom_10_Blue;
					break;
				case ZoomControlTypes.Zoom10_Blue_Hanoi:
					this.image = DraneVio.Windows.Forms.Properties.Resources.Zoom_10_Blue_Hanoi;
					break;
				case ZoomControlTypes.Zoom10_Red:
					this.image = DraneVio.Windows.Forms.Properties.Resources.Zoom_10_Red;
					break;
				case ZoomControlTypes.Zoom10_Red_Hanoi:
					this.image = DraneVio.Windows.Forms.Properties.Resources.Zoom_10_Red_Hanoi;
					break;
				case ZoomControlTypes.Zoom10_Green:
					this.image = DraneVio.Windows.Forms.Properties.Resources.Zoom_10_Green;
					break;
				case ZoomControlTypes.Zoom10_Green_Hanoi:
					this.image = DraneVio.Windows.Forms.Properties.Resources.Zoom_10_Green_Hanoi;
					break;
				case ZoomControlTypes.Zoom12_Blue:
					this.image = DraneVio.Windows.Forms.Properties.Resources.Zoom_12_Blue;
					break;
				case ZoomControlTypes.Zoom12_Red:
					this.image = DraneVio.Windows.Forms.Properties.Resources.Zoom_12_Red;
					break;
				case ZoomControlTypes.Zoom12_Green:
					this.image = DraneVio.Windows.Forms.Properties.Resources.Zoom_12_Green;
					break;
				// Reached only by casting an integer that is not a defined ZoomControlTypes value.
				default:
					throw new DraneVioException("Zoom control template no supported");
			}
			// The bitmap's default transparent colour becomes transparent, so the parent shows
			// through those pixels.
			this.image.MakeTransparent();
			this.Width = image.Width;
			this.Height = image.Height;
			// The notch height is the same for every template; OnPaint multiplies by it and
			// OnMouseClick divides by it.
			this.scaleNotchHeight = 14;
			this.InvalidateEx();
		}
		/// <summary>
		/// Redraw the Control.
		/// </summary>
		protected void InvalidateEx()
		{
			// With no parent there is nothing to redraw against. Otherwise the parent's area under
			// this control is invalidated together with its children, so the background behind the
			// transparent control is repainted before this control draws.
			if (this.Parent == null)
				return;
			Rectangle rc = new System.Drawing.Rectangle(this.Location, this.Size);
			this.Parent.Invalidate(rc, true);
		}
		protected override System.Windows.Forms.CreateParams CreateParams
		{
			get
			{
				System.Windows.Forms.CreateParams cp = base.CreateParams;
				// Lets the parent show through; redraws therefore go through InvalidateEx on the
				// parent rather than Invalidate on this control.
				cp.ExStyle |= 0x20; // WS_EX_TRANSPARENT
				return cp;
			}
		}
		/// <summary>
		/// Empty, so no background covers the parent content that WS_EX_TRANSPARENT lets through.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			if (this.image != null)
			{
				// The stored bitmap is never altered: the selected band is redrawn from it onto a
				// copy with gamma 5, and the copy is drawn to the screen and then disposed. With
				// notch 2, the band covers rows 28 to 41.
				Bitmap imageCopy = this.image.Clone() as Bitmap;
				Graphics drawingGraphics = Graphics.FromImage(imageCopy);
				System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
				attributes.SetGamma(5);
					drawingGraphics.DrawImage(this.image, new Rectangle(0, this.selectedScaleNotch * this.scaleNotchHeight, this.Width, this.scaleNotchHeight), 0, this.selectedScaleNotch * this.scaleNotchHeight, this.Width, this.scaleNotchHeight, GraphicsUnit.Pixel, attributes);
				attributes.Dispose();
				drawingGraphics.Dispose();
				pe.Graphics.DrawImage(imageCopy, 0, 0);
				imageCopy.Dispose();
			}
		}
		#endregion

		/// <summary>
		/// Indicates the selected Notch as an index.
		/// </summary>
		[DefaultValue (-1)]
		[Category("(DraneVio)")]
		[Description("Set the scale notch.")]
		public int SelectedScaleNotch
		{
			get {return this.selectedScaleNotch;}
			set 
			{
				// Assigning the current value does nothing, so ZoomChanged is not raised twice for
				// the same notch.
				if (this.selectedScaleNotch == value)
				{
					return;
				}
				this.selectedScaleNotch = value;
				// The event is raised only when Scales holds an entry for the notch; -1 or a
				// short list just repaints.
				if (this.scales != null && value >= 0 && value < this.scales.Count)
				{
					ZoomChangedEventArgs e = new ZoomChangedEventArgs();
					e.Scale = this.scales[this.selectedScaleNotch];
					this.OnZoomChanged(e);
				}
				this.InvalidateEx();
			}
		}
		/// <summary>
		/// Indicates the selected Scale.
		/// </summary>
		[Browsable (false)]
		public double SelectedScale
		{
			// Throws, as the List indexer does, when no notch is selected (-1) or the index is
			// past the end of Scales.
			get {return this.Scales[this.selectedScaleNotch];}
		}
		/// <summary>
		/// The scale values for each notch.
		/// </summary>
		[Category ("(DraneVio)")]
		[Description("A collection of zoom scales for each notch in the control.")]
		public List<double> Scales 
		{
			get {return this.scales;}
			set {this.scales = value;}
		}
		protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (this.image == null)
				return;
			// A pixel whose ARGB value equals that of Color.Empty, which is 0, is ignored, so such
			// pixels in the bitmap are not clickable.
			Color clickedColor = this.image.GetPixel(e.X, e.Y);
			if (clickedColor.ToArgb() == Color.Empty.ToArgb())
				return;
			Color color = this.image.GetPixel(e.X, e.Y);
			// Integer division maps a row to a notch: y 45 gives 45 / 14 = 3. Unlike the
			// SelectedScaleNotch setter, a click on a band with no matching entry in Scales throws
			// instead of being ignored.
			int index = e.Y / this.scaleNotchHeight;
			if (this.scales == null || this.scales.Count <= index)
			{
				throw new DraneVioException("Zoom scale not set.");
			}
			// Clicking the notch that is already selected raises nothing and does not repaint.
			if (index == this.selectedScaleNotch)
				return;
			// Like the SelectedScaleNotch setter, a click invalidates, so the highlight is
			// redrawn at once.
			this.selectedScaleNotch = index;
			ZoomChangedEventArgs args = new ZoomChangedEventArgs();
			args.Scale = this.scales[this.selectedScaleNotch];
			this.OnZoomChanged(args);
			this.InvalidateEx();
		}
		#region ZoomChanged
		/// <summary>
		/// Backing delegate for ZoomChanged; it is invoked synchronously on whichever thread
		/// changed the selection.
		/// </summary>
		private ZoomChangedEventHandler ZoomChangedEvent;
		/// <summary>
		/// Occurs when the selected zoom scale changes.
		/// </summary>
		[Category ("(DraneVio)")]
		public event ZoomChangedEventHandler ZoomChanged
		{
			add {this.ZoomChangedEvent += value;}
			remove {this.ZoomChangedEvent -= value;}
		}
		/// <summary>
		/// Raises the ZoomChanged event.
		/// </summary>
		protected virtual void OnZoomChanged(ZoomChangedEventArgs e)
		{
			if (ZoomChangedEvent != null)
			{
				ZoomChangedEvent(this, e);
			}
		}
		#endregion
		#region Code for operate the control.
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				if (this.image == null)
				{
					this.image.Dispose();
				}
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent ()
		{
			this.SuspendLayout();
			this.Name = "Zoom";
			// Design-time size only; the constructor replaces it with the bitmap's size once the
			// template is set.
			this.Size = new System.Drawing.Size(62, 188);
			this.ResumeLayout(false);
		}
		#endregion

	}
}
