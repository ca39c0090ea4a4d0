/*
 * Wraps a geocoder object in a user control with an address box, a label and a search button, so
 * that an address typed by the user is passed to the geocoder's FindAddress. The control's
 * OperationDone and OperationError events forward straight to the geocoder's own events, so the
 * handlers the constructor attaches run alongside any that callers add. On success the latitude
 * and longitude are copied into fields, and on error the address box is tinted with ErrorColor
 * until the next search.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DraneVio.Content.OGC;

namespace DraneVio.Windows.Forms
{
	[ToolboxBitmap(typeof(GeoCoder), "Resources.GeoCoder.bmp")]
	public partial class GeoCoder : UserControl
	{
		private MicrosoftVEGeoCoder geoCoder;
		/// <summary>
		/// The address box's background as the designer left it, restored at the start of each
		/// search to undo an error tint.
		/// </summary>
		private Color _DefaultTextBackground;
		private Color _ErrorColor = Color.LightSalmon;
		/// <summary>
		/// Copied from the geocoder in GeoCoder_OperationDone, so both read 0 until the first
		/// successful search.
		/// </summary>
		private double _Latitude;
		private double _Longitude;

		#region Design Constructor(s)
		public GeoCoder()
		{
			InitializeComponent();
			_DefaultTextBackground = textBoxFullAddress.BackColor;
			// Must be created before the next two lines, because the event accessors add handlers
			// to this object and would fail on a null field.
			geoCoder = new MicrosoftVEGeoCoder();
			this.OperationDone+=new EventHandler(GeoCoder_OperationDone);
			this.OperationError+=new EventHandler(GeoCoder_OperationError);
		}
		#endregion

		#region Properties
		[System.ComponentModel.Browsable(false)]
		public double Latitude
		{
			get { return _Latitude; }
		}

		[System.ComponentModel.Browsable(false)]
		public double Longitude
		{
			get { return _Longitude; }
		}

		public string ErrorMessage
		{
			get { return geoCoder.ErrorMessage; }
		}

		public string Address
		{
			get { return geoCoder.Address; }
			set { geoCoder.Address = value; }
		}

		[System.ComponentModel.Category("(DraneVio)")]
		[System.ComponentModel.Description("Gets or sets the background color of the address text in case the geocoding failed")]
		public Color ErrorColor
		{
			get { return _ErrorColor; }
			// Setting Color.Empty turns tinting off, since both the reset before a search and the
			// tint on error check IsEmpty.
			set { _ErrorColor = value; }
		}
		#endregion

		#region Events
		[System.ComponentModel.Description("Occurs when the a-synchronous geocoding operation has completed")]
		[System.ComponentModel.Category("(DraneVio)")]
		public event EventHandler OperationDone
		{
			add { geoCoder.OperationDone += value; }
			remove { geoCoder.OperationDone -= value; }
		}

		[System.ComponentModel.Category("(DraneVio)")]
		[System.ComponentModel.Description("Occurs when the a-synchronous geocoding operation has failed")]
		public event EventHandler OperationError
		{
			add { geoCoder.OperationError += value; }
			remove { geoCoder.OperationError -= value; }
		}
		#endregion

		#region Other public interface
		[System.ComponentModel.Browsable(false)]
		public Label LabelControl
		{
			get { return labelGoTo; }
		}

		[System.ComponentModel.Browsable(false)]
		public TextBox AddressTextControl
		{
			get { return textBoxFullAddress; }
		}

		[System.ComponentModel.Browsable(false)]
		public Button GetLocationButtonControl
		{
			get { return buttonGetLocation; }
		}
		#endregion

		#region Private members (event handlers)
		private void buttonGetLocation_Click(object sender, EventArgs e)
		{
			// Re-runs the handler on the UI thread, since it touches the text box.
			if (this.InvokeRequired)
			{
				this.Invoke(new EventHandler(buttonGetLocation_Click), this, e);
				return;
			}
			// An empty box starts no search. After FindAddress the text is added once to the
			// autocomplete list.
			if (textBoxFullAddress.Text.Length > 0)
			{
				if (!_ErrorColor.IsEmpty) { textBoxFullAddress.BackColor = _DefaultTextBackground; }
				geoCoder.FindAddress(textBoxFullAddress.Text);
				if (!textBoxFullAddress.AutoCompleteCustomSource.Contains(textBoxFullAddress.Text))
				{
					textBoxFullAddress.AutoCompleteCustomSource.Add(textBoxFullAddress.Text);
				}
			}
		}
		private void GeoCoder_OperationError(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new EventHandler(GeoCoder_OperationError), this, e);
				return;
			}
			if (!_ErrorColor.IsEmpty) { textBoxFullAddress.BackColor = _ErrorColor; }
		}
		/// <summary>
		/// Not marshalled to the UI thread, as it only copies the two values and touches no
		/// control.
		/// </summary>
		private void GeoCoder_OperationDone(object sender, EventArgs e)
		{
			_Latitude = geoCoder.Latitude;
			_Longitude = geoCoder.Longitude;
		}
		private void textBoxFullAddress_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Enter starts the same search as the button.
			if (e.KeyCode == System.Windows.Forms.Keys.Return)
			{
				buttonGetLocation_Click(this,EventArgs.Empty);
			}
		}

		#endregion
  }
}
