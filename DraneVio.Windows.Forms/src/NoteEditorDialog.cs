/*
 * Edits a map note in a modal form: its text, font, background color, picture, pushpin symbol,
 * owner name, date and one of five layouts. The handlers share two pieces of state. workNoteSymbol
 * is a private clone of the incoming symbol, and noteData is the caller's note object, which is
 * edited in place. setDataFromSymbol copies both into the controls, and setSymbolFromData copies
 * the controls back and reruns the checked layout handler. That way the NoteSymbol and NoteData
 * getters return geometry recomputed from the current text, with each layout handler sizing the
 * symbol and its regions through CalculateWidthHeightFromText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DraneVio.Drawing;
using DraneVio.Content.Features;
using DraneVio;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// The OK and Cancel buttons close the form through their DialogResult settings; Cancel first
	/// reloads the controls from the stored symbol and note.
	/// </summary>
	public class NoteEditorDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Spacing in pixels that the layout handlers add between and around the picture, info and
		/// text regions.
		/// </summary>
		private const int padding = 10;

		/// <summary>
		/// Working copy of the note symbol; the layout handlers change it directly, and it is
		/// handed out only as clones.
		/// </summary>
		private SymbolNote workNoteSymbol;
		/// <summary>
		/// The caller's note object, held by reference; setSymbolFromData writes the dialog's
		/// values into it, so a caller holding it sees the edits once a getter has run.
		/// </summary>
		private ItemNote noteData;

		/// <summary>
		/// Symbol picker reused across clicks; created on first use unless a caller supplies one
		/// through the property.
		/// </summary>
		private SymbolSelectorDialog symbolSelectorDialog;

		private System.Windows.Forms.GroupBox groupBoxText;
		private System.Windows.Forms.TextBox textBoxNoteText;
		private System.Windows.Forms.Label labelFontChange;
		private System.Windows.Forms.GroupBox groupBoxColors;
		private System.Windows.Forms.Button buttonColor1;
		private System.Windows.Forms.Label labelColorChange;
		private System.Windows.Forms.Button buttonColor10;
		private System.Windows.Forms.Button buttonColor7;
		private System.Windows.Forms.Button buttonColor8;
		private System.Windows.Forms.Button buttonColor9;
		private System.Windows.Forms.Button buttonColor3;
		private System.Windows.Forms.Button buttonColor5;
		private System.Windows.Forms.Button buttonColor6;
		private System.Windows.Forms.Button buttonColor2;
		private System.Windows.Forms.GroupBox groupBoxImage;
		private System.Windows.Forms.PictureBox pictureBoxImage;
		private System.Windows.Forms.Label labelLoadImage;
		private System.Windows.Forms.DateTimePicker dateTimePicker1;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonPushpinSymbol;
		private System.Windows.Forms.FontDialog fontDialog1;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.RadioButton radioButtonLayout1;
		private System.Windows.Forms.RadioButton radioButtonLayout2;
		private System.Windows.Forms.RadioButton radioButtonLayout3;
		private System.Windows.Forms.RadioButton radioButtonLayout4;
		private System.Windows.Forms.RadioButton radioButtonLayout5;
		private System.Windows.Forms.GroupBox groupBoxPushpinSymbol;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button buttonColor11;
		private System.Windows.Forms.Button buttonColor4;
		private System.Windows.Forms.GroupBox groupBoxLayoutStyle;
		private System.Windows.Forms.Button buttonLocationSet;
		private System.Windows.Forms.Button buttonClearImage;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Starts from a new symbol and a new note.
		/// </summary>
		public NoteEditorDialog()
			: this(null, null)
		{
		}

		/// <summary>
		/// NoWrap makes the info block (name, date, time) break only at its explicit newlines when
		/// measured.
		/// </summary>
		private static StringFormat infoStrFormat = new StringFormat(StringFormatFlags.NoWrap);
		private static StringFormat textStrFormat = new StringFormat();

		/// <summary>
		/// Lock held while cloning the incoming symbol; defaults to the shared drawing lock and can
		/// be replaced through SyncControl.
		/// </summary>
		private object syncControl = DraneVio.Drawing.Common.CommonSync;
		/// <summary>
		/// InitializeComponent has to run first because setDataFromSymbol writes into the controls.
		/// The incoming symbol is cloned under syncControl so edits do not reach the caller's
		/// symbol, while noteData is kept as the given instance.
		/// </summary>
		public NoteEditorDialog(SymbolNote note, ItemNote noteData)
		{
			// Required for Windows Form Designer support
			this.InitializeComponent();

			// Create symbol
			if (note != null)
			{
				lock (syncControl)
				{
					workNoteSymbol = note.Clone() as SymbolNote;
				}
			}
			else
			{
				workNoteSymbol = new SymbolNote();
			}

			// Create some default note data
			if (noteData == null)
			{
				this.noteData = new ItemNote();
			}
			else
			{
				this.noteData = noteData;
			}
			this.setDataFromSymbol();
		}

		public object SyncControl
		{
			get { return syncControl; }
			set { syncControl = value; }
		}

		/// <summary>
		/// The getter folds the controls into the working symbol and returns a clone. The setter
		/// stores the given instance itself, not a copy, and reloads the controls from it.
		/// </summary>
		public SymbolNote NoteSymbol
		{
			get
			{
				this.setSymbolFromData();
				return workNoteSymbol.Clone() as SymbolNote;
			}
			set
			{
				workNoteSymbol = value;
				this.setDataFromSymbol();
			}
		}

		/// <summary>
		/// The getter refreshes and returns the same object held internally, including a fresh
		/// clone of the symbol in its Symbol field.
		/// </summary>
		public ItemNote NoteData
		{
			get
			{
				this.setSymbolFromData();
				return noteData;
			}
			set
			{
				noteData = value;
				this.setDataFromSymbol();
			}
		}

		public bool EnableText
		{
			get { return groupBoxText.Enabled; }
			set { groupBoxText.Enabled = value; }
		}

		public bool EnableColors
		{
			get { return groupBoxColors.Enabled; }
			set { groupBoxColors.Enabled = value; }
		}

		public bool EnablePushpin
		{
			get { return groupBoxPushpinSymbol.Enabled; }
			set { groupBoxPushpinSymbol.Enabled = value; }
		}

		public bool EnablePicture
		{
			get { return groupBoxImage.Enabled; }
			set { groupBoxImage.Enabled = value; }
		}

		/// <summary>
		/// Name and date are switched together; the getter reads only the name box.
		/// </summary>
		public bool EnableInfo
		{
			get { return textBoxName.Enabled; }
			set { textBoxName.Enabled = value; dateTimePicker1.Enabled = value; }
		}

		/// <summary>
		/// Toggles visibility rather than Enabled.
		/// </summary>
		public bool EnableLocationButton
		{
			get { return buttonLocationSet.Visible; }
			set { buttonLocationSet.Visible = value; }
		}

		/// <summary>
		/// The getter reads the first layout button only; the setter applies the color to all five.
		/// </summary>
		public Color LayoutButtonsCheckedColor
		{
			get { return radioButtonLayout1.FlatAppearance.CheckedBackColor; }
			set
			{
				radioButtonLayout1.FlatAppearance.CheckedBackColor = value;
				radioButtonLayout2.FlatAppearance.CheckedBackColor = value;
				radioButtonLayout3.FlatAppearance.CheckedBackColor = value;
				radioButtonLayout4.FlatAppearance.CheckedBackColor = value;
				radioButtonLayout5.FlatAppearance.CheckedBackColor = value;
			}
		}
		
		public SymbolSelectorDialog SymbolSelectorDialog
		{
			get { return symbolSelectorDialog; }
			set { symbolSelectorDialog = value; }
		}

		/// <summary>
		/// Like the other handlers here, this reposts itself to the UI thread with BeginInvoke when
		/// called from another thread. The chosen font and color go to the text box, and
		/// setSymbolFromData later reads them back from fontDialog1, which keeps the selection.
		/// </summary>
		private void labelFontChange_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(labelFontChange_Click), new object[] { this, e });
			}
			else
			{
				if (fontDialog1.ShowDialog() == DialogResult.OK)
				{
					textBoxNoteText.Font = fontDialog1.Font;
					textBoxNoteText.ForeColor = fontDialog1.Color;
				}
			}
		}

		/// <summary>
		/// Full-size picture attached to the note; null means none, which disables picture layouts
		/// 1, 4 and 5.
		/// </summary>
		private Image picture = null;
		/// <summary>
		/// Renders picture into a bitmap the size of pictureBoxImage using the symbol's
		/// PictureLayout, and enables or disables the three picture layouts to match. With no
		/// picture, a checked picture layout falls back to layout 3.
		/// </summary>
		private void updateImage()
		{
			if (picture == null)
			{
				radioButtonLayout1.Enabled = false;
				radioButtonLayout4.Enabled = false;
				radioButtonLayout5.Enabled = false;

				// Color.FromName with a system color name yields that system color, so the
				// disabled buttons look inactive.
				radioButtonLayout1.BackColor = Color.FromName("InactiveBorder");
				radioButtonLayout4.BackColor = Color.FromName("InactiveBorder");
				radioButtonLayout5.BackColor = Color.FromName("InactiveBorder");

				pictureBoxImage.Image = null;

				pictureBoxImage.Invalidate();

				if (radioButtonLayout1.Checked || radioButtonLayout4.Checked || radioButtonLayout5.Checked)
				{
					radioButtonLayout3.Checked = true;
				}
			}
			else
			{
				radioButtonLayout1.Enabled = true;
				radioButtonLayout4.Enabled = true;
				radioButtonLayout5.Enabled = true;

				radioButtonLayout1.BackColor = Color.FromName("ControlLight");
				radioButtonLayout4.BackColor = Color.FromName("ControlLight");
				radioButtonLayout5.BackColor = Color.FromName("ControlLight");

				// The new preview bitmap is handed to the picture box, and the one it held before
				// is disposed below.
				Bitmap image = new Bitmap(pictureBoxImage.Width, pictureBoxImage.Height);
				Graphics g = Graphics.FromImage(image);
				g.Clear(pictureBoxImage.BackColor);

				Rectangle srcRegion = new Rectangle(0, 0, pictureBoxImage.Width, pictureBoxImage.Height);

				switch (workNoteSymbol.PictureLayout)
				{
					case PictureLayout.Stretch:
						g.DrawImage(picture, srcRegion);
						break;

					// Scales by the smaller of the two box-to-picture ratios and centres the
					// result. For example, a 256x128 picture in the 128x128 box gives scales 0.5
					// and 1.0, so it is drawn 128x64 at (0, 32).
					case PictureLayout.Zoom:
						{
							int w, h;
							double scale1 = (double)srcRegion.Width / (double)picture.Width;
							double scale2 = (double)srcRegion.Height / (double)picture.Height;
							if (scale1 < scale2)
							{
								w = (int)(scale1 * picture.Width);
								h = (int)(scale1 * picture.Height);
							}

							else
							{
								w = (int)(scale2 * picture.Width);
								h = (int)(scale2 * picture.Height);
							}

							Rectangle destRegion = new Rectangle(srcRegion.X, srcRegion.Y, srcRegion.Width, srcRegion.Height);
							destRegion.X += (srcRegion.Width / 2) - (w / 2);
							destRegion.Y += (srcRegion.Height / 2) - (h / 2);
							destRegion.Width = w;
							destRegion.Height = h;
							g.DrawImage(picture, destRegion, 0, 0, picture.Width, picture.Height, GraphicsUnit.Pixel);

							break;
						}
					case PictureLayout.Center:
						g.DrawImage(picture, srcRegion, image.Width / 2 - srcRegion.Width / 2, image.Height / 2 - srcRegion.Height / 2, srcRegion.Width, srcRegion.Height, GraphicsUnit.Pixel);
						break;
					// Copies the picture's top-left block at natural size, cropping whatever lies
					// outside the box.
					case PictureLayout.None:
						g.DrawImage(picture, srcRegion, 0, 0, srcRegion.Width, srcRegion.Height, GraphicsUnit.Pixel);
						break;
				}
				g.Dispose();

				if (pictureBoxImage.Image != null)
				{
					pictureBoxImage.Image.Dispose();
				}

				pictureBoxImage.Image = image;

				pictureBoxImage.Invalidate();
			}
		}

		/// <summary>
		/// Each preset button supplies its own BackColor as the note background.
		/// </summary>
		private void buttonColor_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(buttonColor_Click), new object[] { this, e });
			}
			else
			{
				if (sender is Button) textBoxNoteText.BackColor = ((Button)sender).BackColor;
			}
		}

		/// <summary>
		/// Seeds the picker with the current background, so cancelling the picker leaves it
		/// unchanged.
		/// </summary>
		private void labelColorChange_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(labelColorChange_Click), new object[] { this, e });
			}
			else
			{
				colorDialog1.Color = textBoxNoteText.BackColor;

				if (colorDialog1.ShowDialog() == DialogResult.OK)
				{
					textBoxNoteText.BackColor = colorDialog1.Color;
				}
			}
		}

		/// <summary>
		/// Loads a picture file after disposing the previous picture. If loading fails, the picture
		/// is cleared, the preview is reset and the error is shown.
		/// </summary>
		private void labelLoadImage_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(labelLoadImage_Click), new object[] { this, e });
			}
			else
			{
				if (openFileDialog1.ShowDialog() == DialogResult.OK)
				{
					try
					{
						if (picture != null)
						{
							picture.Dispose();
							picture = null;
						}

						this.picture = Image.FromFile(openFileDialog1.FileName);

						this.updateImage();
					}
					catch (Exception ex)
					{
						this.picture = null;

						this.updateImage();

						MessageBox.Show(ex.Message, "Error opening file", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}

				// With a picture, a checked text-only layout (2 or 3) moves to layout 1; without
				// one, a checked picture layout falls back to 3. Checking a radio button fires its
				// handler, which recomputes the symbol geometry.
				if (picture == null)
				{
					if ((radioButtonLayout1.Checked || radioButtonLayout4.Checked || radioButtonLayout5.Checked))
					{
						radioButtonLayout3.Checked = true;
					}
				}
				else if (radioButtonLayout2.Checked || radioButtonLayout3.Checked)
				{
					radioButtonLayout1.Checked = true;
				}
			}
		}

		/// <summary>
		/// Drops the picture and returns to layout 3 if a picture layout was checked.
		/// </summary>
		private void buttonClearImage_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(buttonClearImage_Click), new object[] { this, e });
			}
			else
			{
				picture = null;
				this.updateImage();

				if ((radioButtonLayout1.Checked || radioButtonLayout4.Checked || radioButtonLayout5.Checked))
				{
					radioButtonLayout3.Checked = true;
				}
			}
		}

		/// <summary>
		/// Draws the current point symbol into a bitmap the size of the pushpin button and installs
		/// it as the button background, disposing the previous background first.
		/// </summary>
		private void updatePushpinImage()
		{
			Bitmap bitmap = new Bitmap(buttonPushpinSymbol.Width, buttonPushpinSymbol.Height);
			CoordinatesTransform.GetDirectTransform(buttonPushpinSymbol.Width, buttonPushpinSymbol.Height);
			Symbol.DrawPointOnImage(workNoteSymbol.PointSymbol, bitmap, -1);

			if (buttonPushpinSymbol.BackgroundImage != null)
			{
				buttonPushpinSymbol.BackgroundImage.Dispose();
			}

			buttonPushpinSymbol.BackgroundImage = bitmap;
		}

		/// <summary>
		/// Opens the picker on the current point symbol. On OK the chosen symbol is cloned, so
		/// later picker edits do not share an object with the note's symbol, and the button preview
		/// is redrawn.
		/// </summary>
		private void buttonPushpinSymbol_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(buttonPushpinSymbol_Click), new object[] { this, e });
			}
			else
			{
				if (symbolSelectorDialog == null)
				{
					symbolSelectorDialog = new SymbolSelectorDialog(this.workNoteSymbol.PointSymbol, null, null);
				}
				else
				{
					symbolSelectorDialog.Symbol = this.workNoteSymbol.PointSymbol;
				}

				symbolSelectorDialog.StartPosition = FormStartPosition.CenterParent;
				if (symbolSelectorDialog.ShowDialog() == DialogResult.OK)
				{
					workNoteSymbol.PointSymbol = ((ICloneable)symbolSelectorDialog.Symbol).Clone() as SymbolPoint;
					updatePushpinImage();
				}
			}
		}

		/// <summary>
		/// Copies the controls into workNoteSymbol and noteData, the reverse of setDataFromSymbol.
		/// Font and text color come from fontDialog1 rather than the text box. The picture is
		/// stored as a clone in a single "Picture" element of a new Media member, which replaces
		/// any earlier media.
		/// </summary>
		private void setSymbolFromData()
		{
			workNoteSymbol.BrushColor = textBoxNoteText.BackColor;

			workNoteSymbol.TextFont = fontDialog1.Font;
			workNoteSymbol.TextColor = fontDialog1.Color;

			noteData.Text = textBoxNoteText.Text;
			noteData.DateTime = dateTimePicker1.Value;
			noteData.Contact.Name = textBoxName.Text;

			if (picture != null)
			{
				noteData.Media = new ItemMember();

				ItemElement pictureItem = new ItemElement();
				pictureItem.Name = "Picture";
				pictureItem.Value = picture.Clone();
				noteData.Media.Items.Add(pictureItem);
			}
			else
			{
				noteData.Media = null;
			}

			// Reruns the checked layout handler so sizes follow the current text. The null sender
			// works because each handler tests only its own button's Checked state.
			if (radioButtonLayout1.Checked)
			{
				radioButtonLayout1_CheckedChanged(null, EventArgs.Empty);
			}
			else if (radioButtonLayout2.Checked)
			{
				radioButtonLayout2_CheckedChanged(null, EventArgs.Empty);
			}
			else if (radioButtonLayout3.Checked)
			{
				radioButtonLayout3_CheckedChanged(null, EventArgs.Empty);
			}
			else if (radioButtonLayout4.Checked)
			{
				radioButtonLayout4_CheckedChanged(null, EventArgs.Empty);
			}
			else if (radioButtonLayout5.Checked)
			{
				radioButtonLayout5_CheckedChanged(null, EventArgs.Empty);
			}

			// noteData gets a clone, so later changes to the working symbol do not show through
			// it.
			noteData.Symbol = workNoteSymbol.Clone();
		}

		/// <summary>
		/// Loads the controls from workNoteSymbol and noteData. The first Image among the media
		/// items is cloned into picture, and other items are ignored. updateImage has to run before
		/// a layout is checked, because it enables the picture layouts.
		/// </summary>
		private void setDataFromSymbol()
		{
			textBoxNoteText.BackColor = workNoteSymbol.BrushColor;

			fontDialog1.Font = workNoteSymbol.TextFont;
			fontDialog1.Color = workNoteSymbol.TextColor;

			textBoxNoteText.Font = workNoteSymbol.TextFont;
			textBoxNoteText.ForeColor = workNoteSymbol.TextColor;
			textBoxNoteText.BackColor = workNoteSymbol.BrushColor;

			textBoxNoteText.Text = noteData.Text;
			dateTimePicker1.Value = noteData.DateTime;
			textBoxName.Text = noteData.Contact.Name;

			// Cleared first so a note without an image keeps no picture from an earlier load.
			picture = null;
			pictureBoxImage.Image = null;

			if (noteData.Media != null)
			{
				foreach (ItemElement item in noteData.Media.Items)
				{
					if (item.Value is Image)
					{
						picture = ((Image)item.Value).Clone() as Image;
						break;
					}
				}
			}

			this.updateImage();

			// Check the layout the symbol was made with, so OK keeps it.
			if (picture != null && workNoteSymbol.ShowPicture)
			{
				(workNoteSymbol.ShowText ? radioButtonLayout1 : workNoteSymbol.ShowInfo ? radioButtonLayout5 : radioButtonLayout4).Checked = true;
			}
			else if (!workNoteSymbol.ShowPicture)
			{
				(workNoteSymbol.ShowInfo ? radioButtonLayout3 : radioButtonLayout2).Checked = true;
			}

			buttonPushpinSymbol.BackgroundImage = null;
			updatePushpinImage();

			// An existing location dialog is reset to coordinate selection.
			if (noteLocationSelectionDialog != null)
			{
				noteLocationSelectionDialog.SelectionType = NoteLocationSelectionDialog.NoteLocationSelectionType.Coordinates;
			}
		}

		/// <summary>
		/// Discards edits by reloading the controls from the stored symbol and note; the button's
		/// DialogResult then closes the form.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(buttonCancel_Click), new object[] { this, e });
			}
			else
			{
				setDataFromSymbol();
			}
		}

		/// <summary>
		/// Grows a measuring box from (minWidth, minHeight) until MeasureString reports every
		/// character fitted, or the measured size reaches both maximums. It returns that size plus
		/// one pixel, raised to the minimums. Each pass adds maxWidth/maxHeight + 1 to the width
		/// and maxHeight/maxWidth + 1 to the height; for 600x450 that is about 2.33 and 1.75
		/// pixels. Blank text returns the minimum size, and null text throws at Trim.
		/// </summary>
		private Size CalculateWidthHeightFromText(Font font, string text, StringFormat stringFormat, int minWidth, int minHeight, int maxWidth, int maxHeight)
		{
			if (string.IsNullOrEmpty(text.Trim()))
			{
				return new Size(minWidth, minHeight);
			}

			SizeF size = new SizeF(minWidth, minHeight);
			int charactersFitted;
			int linesFilled;
			float incWidth = (float)maxWidth / (float)maxHeight + 1;
			float incHeight = (float)maxHeight / (float)maxWidth + 1;

			SizeF ssize = new SizeF();

			// The small bitmap only provides a Graphics for measuring in pixels.
			Bitmap image = new Bitmap(8, 8);

			Graphics g = Graphics.FromImage(image);
			g.PageUnit = GraphicsUnit.Pixel;

			bool drawn = false;

			while (!drawn)
			{
				ssize = g.MeasureString(text, font, size, stringFormat, out charactersFitted, out linesFilled);

				// Clamping lets the loop stop once both limits are reached even if the text still
				// does not fit.
				if (ssize.Height > maxHeight)
				{
					ssize.Height = maxHeight;
				}
				if (ssize.Width > maxWidth)
				{
					ssize.Width = maxWidth;
				}


				if (charactersFitted >= text.Length || (ssize.Height == (float)maxHeight && ssize.Width == (float)maxWidth))
				{
					drawn = true;
				}
				else
				{
					size.Width = size.Width + incWidth;
					size.Height = size.Height + incHeight;
				}
			}

			g.Dispose();

			// Truncates and adds one pixel so fractional measurements are not cut off.
			Size resultSize = new Size((int)ssize.Width + 1, (int)ssize.Height + 1);

			if (resultSize.Height < minHeight)
			{
				resultSize.Height = minHeight;
			}
			if (resultSize.Width < minWidth)
			{
				resultSize.Width = minWidth;
			}

			return resultSize;
		}

		/// <summary>
		/// Layout with picture, info and text: a 64x64 picture sits above the info block in the
		/// left column, with the text to its right. Text height is raised to at least info height +
		/// 64 + padding so the left column fits. For example, info 100x50 with empty text gives
		/// text (0, 124), symbol Width 140 and Height 134.
		/// </summary>
		private void radioButtonLayout1_CheckedChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(radioButtonLayout1_CheckedChanged), new object[] { this, e });
			}
			else
			{
				// Fires for both the unchecked and the checked button; only the newly checked one
				// recomputes.
				if (!radioButtonLayout1.Checked) return;

				workNoteSymbol.ShowNote = true;
				workNoteSymbol.ShowPointSymbol = true;
				workNoteSymbol.ShowText = true;
				workNoteSymbol.ShowInfo = true;
				workNoteSymbol.ShowPicture = true;

				string info = "";
				// Info is the contact name when a contact exists, then the short date and short
				// time, each followed by a newline.
				if (noteData.Contact != null)
				{
					info = noteData.Contact.Name + "\n";
				}
				info = info + noteData.DateTime.ToShortDateString() + "\n";
				info = info + noteData.DateTime.ToShortTimeString() + "\n";

				Size infoSize = CalculateWidthHeightFromText(workNoteSymbol.InfoFont, info, infoStrFormat, 64, 20, 128, 100);
				Size textSize;
				if (noteData.Text.Length == 0)
				{
					textSize = new Size(0, infoSize.Height + 64 + padding);
				}
				else
				{
					textSize = CalculateWidthHeightFromText(workNoteSymbol.TextFont, noteData.Text, StringFormat.GenericTypographic, 120, 20, 600, 450);
					if (textSize.Height < infoSize.Height + 64 + padding)
					{
						textSize.Height = infoSize.Height + 64 + padding;
					}
				}

				workNoteSymbol.Width = infoSize.Width + textSize.Width + 40;
				workNoteSymbol.Height = textSize.Height + padding;

				// Callout width and offsets are the same in all five layouts.
				workNoteSymbol.CalloutWidth = 20;
				workNoteSymbol.OffsetX = 30;
				workNoteSymbol.OffsetY = 80;

				workNoteSymbol.PictureLayout = PictureLayout.Zoom;
				workNoteSymbol.PictureRegion = new Rectangle(0, 0, 64, 64);
				workNoteSymbol.InfoRegion = new Rectangle(0, workNoteSymbol.PictureRegion.Height + padding, infoSize.Width, infoSize.Height + padding);
				workNoteSymbol.TextRegion = new Rectangle(workNoteSymbol.InfoRegion.Width + padding, 0, textSize.Width, textSize.Height + padding);
				workNoteSymbol.InfoColor = Color.DarkBlue;
			}
		}

		/// <summary>
		/// Text-only layout: the text is measured between 35x30 and 700x450, the symbol is 20 wider
		/// and padding taller, and the text region covers the whole symbol.
		/// </summary>
		private void radioButtonLayout2_CheckedChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(radioButtonLayout2_CheckedChanged), new object[] { this, e });
			}
			else
			{
				if (!radioButtonLayout2.Checked) return;

				workNoteSymbol.ShowNote = true;
				workNoteSymbol.ShowPointSymbol = true;
				workNoteSymbol.ShowText = true;
				workNoteSymbol.ShowInfo = false;
				workNoteSymbol.ShowPicture = false;

				Size textSize = CalculateWidthHeightFromText(workNoteSymbol.TextFont, noteData.Text, StringFormat.GenericTypographic, 35, 30, 700, 450);

				workNoteSymbol.Width = textSize.Width + 20;
				workNoteSymbol.Height = textSize.Height + padding;

				workNoteSymbol.CalloutWidth = 20;
				workNoteSymbol.OffsetX = 30;
				workNoteSymbol.OffsetY = 80;

				workNoteSymbol.TextRegion = new Rectangle(0, 0, workNoteSymbol.Width, workNoteSymbol.Height + padding);
			}
		}
		/// <summary>
		/// Text above info. Info uses 35 as both minimum and maximum height, so it ends up 35 or 36
		/// pixels tall. Its width becomes the text's minimum width, so the text column is never
		/// narrower than the info. The info sits below the text region plus padding.
		/// </summary>
		private void radioButtonLayout3_CheckedChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(radioButtonLayout3_CheckedChanged), new object[] { this, e });
			}
			else
			{
				if (!radioButtonLayout3.Checked) return;

				workNoteSymbol.ShowNote = true;
				workNoteSymbol.ShowPointSymbol = true;
				workNoteSymbol.ShowText = true;
				workNoteSymbol.ShowInfo = true;
				workNoteSymbol.ShowPicture = false;

				string info = "";
				if (noteData.Contact != null)
				{
					info = noteData.Contact.Name + "\n";
				}
				info = info + noteData.DateTime.ToShortDateString() + "\n";
				info = info + noteData.DateTime.ToShortTimeString() + "\n";

				Size infoSize = CalculateWidthHeightFromText(workNoteSymbol.InfoFont, info, infoStrFormat, 40, 35, 700, 35);
				Size textSize = CalculateWidthHeightFromText(workNoteSymbol.TextFont, noteData.Text, StringFormat.GenericTypographic, infoSize.Width, 30, 700, 450);

				workNoteSymbol.Width = textSize.Width + 20;
				workNoteSymbol.Height = textSize.Height + infoSize.Height + 20;

				workNoteSymbol.CalloutWidth = 20;
				workNoteSymbol.OffsetX = 30;
				workNoteSymbol.OffsetY = 80;

				workNoteSymbol.TextRegion = new Rectangle(0, 0, textSize.Width, textSize.Height + padding);
				workNoteSymbol.InfoRegion = new Rectangle(0, workNoteSymbol.TextRegion.Height + padding, infoSize.Width, infoSize.Height + padding);
				workNoteSymbol.InfoColor = Color.DarkBlue;
			}
		}

		/// <summary>
		/// Picture-only layout: the picture is scaled to fit 120x120 keeping its aspect, so 240x60
		/// gives factors 0.5 and 2 and a 120x30 symbol. Without a picture the symbol is 100x100,
		/// and the picture region fills the symbol.
		/// </summary>
		private void radioButtonLayout4_CheckedChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(radioButtonLayout4_CheckedChanged), new object[] { this, e });
			}
			else
			{
				if (!radioButtonLayout4.Checked) return;

				int width;
				int height;

				if (picture != null)
				{
					double factor1 = 120.0 / (double)picture.Width;
					double factor2 = 120.0 / (double)picture.Height;
					if (factor1 < factor2)
					{
						width = (int)(factor1 * picture.Width);
						height = (int)(factor1 * picture.Height);
					}

					else
					{
						width = (int)(factor2 * picture.Width);
						height = (int)(factor2 * picture.Height);
					}
				}
				else
				{
					width = height = 100;
				}

				workNoteSymbol.ShowNote = true;
				workNoteSymbol.ShowPointSymbol = true;
				workNoteSymbol.ShowText = false;
				workNoteSymbol.ShowInfo = false;
				workNoteSymbol.ShowPicture = true;

				workNoteSymbol.Width = width;
				workNoteSymbol.Height = height;

				workNoteSymbol.CalloutWidth = 20;
				workNoteSymbol.OffsetX = 30;
				workNoteSymbol.OffsetY = 80;

				workNoteSymbol.PictureLayout = PictureLayout.Zoom;
				workNoteSymbol.PictureRegion = new Rectangle(0, 0, workNoteSymbol.Width, workNoteSymbol.Height);
			}
		}

		/// <summary>
		/// Picture with an info overlay. Sizing matches layout 4, then the info block (at most the
		/// symbol's width) is anchored to the lower-right corner. For example, a 120x90 symbol with
		/// 80x35 info puts the info at (40, 55).
		/// </summary>
		private void radioButtonLayout5_CheckedChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(radioButtonLayout5_CheckedChanged), new object[] { this, e });
			}
			else
			{
				if (!radioButtonLayout5.Checked) return;

				int width;
				int height;

				if (picture != null)
				{
					double factor1 = 120.0 / (double)picture.Width;
					double factor2 = 120.0 / (double)picture.Height;
					if (factor1 < factor2)
					{
						width = (int)(factor1 * picture.Width);
						height = (int)(factor1 * picture.Height);
					}

					else
					{
						width = (int)(factor2 * picture.Width);
						height = (int)(factor2 * picture.Height);
					}
				}
				else
				{
					width = height = 100;
				}

				workNoteSymbol.ShowNote = true;
				workNoteSymbol.ShowPointSymbol = true;
				workNoteSymbol.ShowText = false;
				workNoteSymbol.ShowInfo = true;
				workNoteSymbol.ShowPicture = true;

				workNoteSymbol.Width = width;
				workNoteSymbol.Height = height;

				workNoteSymbol.CalloutWidth = 20;
				workNoteSymbol.OffsetX = 30;
				workNoteSymbol.OffsetY = 80;

				workNoteSymbol.PictureLayout = PictureLayout.Zoom;
				workNoteSymbol.PictureRegion = new Rectangle(0, 0, workNoteSymbol.Width, workNoteSymbol.Height);

				string info = "";
				if (noteData.Contact != null)
				{
					info = noteData.Contact.Name + "\n";
				}
				info = info + noteData.DateTime.ToShortDateString() + "\n";
				info = info + noteData.DateTime.ToShortTimeString() + "\n";

				Size infoSize = CalculateWidthHeightFromText(workNoteSymbol.InfoFont, info, infoStrFormat, 50, 35, workNoteSymbol.Width, 35);

				workNoteSymbol.InfoRegion = new Rectangle(workNoteSymbol.Width - infoSize.Width, workNoteSymbol.Height - infoSize.Height, infoSize.Width, infoSize.Height);
				workNoteSymbol.InfoColor = Color.OrangeRed;
			}
		}

		/// <summary>
		/// Created on the first click and kept for later ones.
		/// </summary>
		private NoteLocationSelectionDialog noteLocationSelectionDialog = null;
		/// <summary>
		/// Gives the location dialog the live note object and the current picture, then shows it
		/// modally.
		/// </summary>
		private void buttonLocationSet_Click(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(buttonLocationSet_Click), new object[] { this, e });
			}
			else
			{
				if (noteLocationSelectionDialog == null)
				{
					noteLocationSelectionDialog = new NoteLocationSelectionDialog();
				}

				noteLocationSelectionDialog.StartPosition = FormStartPosition.CenterParent;
				noteLocationSelectionDialog.Note = noteData;
				noteLocationSelectionDialog.SetPicture(picture);

				noteLocationSelectionDialog.ShowDialog();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.groupBoxText = new System.Windows.Forms.GroupBox();
			this.textBoxNoteText = new System.Windows.Forms.TextBox();
			this.labelFontChange = new System.Windows.Forms.Label();
			this.groupBoxColors = new System.Windows.Forms.GroupBox();
			this.button2 = new System.Windows.Forms.Button();
			this.buttonColor11 = new System.Windows.Forms.Button();
			this.buttonColor4 = new System.Windows.Forms.Button();
			this.labelColorChange = new System.Windows.Forms.Label();
			this.buttonColor10 = new System.Windows.Forms.Button();
			this.buttonColor7 = new System.Windows.Forms.Button();
			this.buttonColor8 = new System.Windows.Forms.Button();
			this.buttonColor9 = new System.Windows.Forms.Button();
			this.buttonColor3 = new System.Windows.Forms.Button();
			this.buttonColor5 = new System.Windows.Forms.Button();
			this.buttonColor6 = new System.Windows.Forms.Button();
			this.buttonColor2 = new System.Windows.Forms.Button();
			this.buttonColor1 = new System.Windows.Forms.Button();
			this.groupBoxImage = new System.Windows.Forms.GroupBox();
			this.buttonClearImage = new System.Windows.Forms.Button();
			this.labelLoadImage = new System.Windows.Forms.Label();
			this.pictureBoxImage = new System.Windows.Forms.PictureBox();
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonPushpinSymbol = new System.Windows.Forms.Button();
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.buttonLocationSet = new System.Windows.Forms.Button();
			this.groupBoxPushpinSymbol = new System.Windows.Forms.GroupBox();
			this.groupBoxLayoutStyle = new System.Windows.Forms.GroupBox();
			this.radioButtonLayout1 = new System.Windows.Forms.RadioButton();
			this.radioButtonLayout2 = new System.Windows.Forms.RadioButton();
			this.radioButtonLayout5 = new System.Windows.Forms.RadioButton();
			this.radioButtonLayout3 = new System.Windows.Forms.RadioButton();
			this.radioButtonLayout4 = new System.Windows.Forms.RadioButton();
			System.Windows.Forms.Label labelName = new System.Windows.Forms.Label();
			this.groupBoxText.SuspendLayout();
			this.groupBoxColors.SuspendLayout();
			this.groupBoxImage.SuspendLayout();
			this.groupBoxPushpinSymbol.SuspendLayout();
			this.groupBoxLayoutStyle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).BeginInit();
			this.SuspendLayout();
			// 
			// labelName
			// 
			labelName.AutoSize = true;
			labelName.Location = new System.Drawing.Point(149, 263);
			labelName.Name = "labelName";
			labelName.Size = new System.Drawing.Size(38, 13);
			labelName.TabIndex = 4;
			labelName.Text = "Name:";
			// 
			// groupBoxText
			// 
			this.groupBoxText.Controls.Add(this.textBoxNoteText);
			this.groupBoxText.Controls.Add(this.labelFontChange);
			this.groupBoxText.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBoxText.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.groupBoxText.Location = new System.Drawing.Point(0, 0);
			this.groupBoxText.Name = "groupBoxText";
			this.groupBoxText.Size = new System.Drawing.Size(358, 140);
			this.groupBoxText.TabIndex = 0;
			this.groupBoxText.TabStop = false;
			this.groupBoxText.Text = "Text";
			// 
			// textBoxNoteText
			// 
			this.textBoxNoteText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxNoteText.Location = new System.Drawing.Point(3, 16);
			this.textBoxNoteText.Multiline = true;
			this.textBoxNoteText.Name = "textBoxNoteText";
			this.textBoxNoteText.Size = new System.Drawing.Size(352, 108);
			this.textBoxNoteText.TabIndex = 0;
			// 
			// labelFontChange
			// 
			this.labelFontChange.AutoSize = true;
			this.labelFontChange.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelFontChange.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.labelFontChange.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.labelFontChange.Location = new System.Drawing.Point(3, 124);
			this.labelFontChange.Name = "labelFontChange";
			this.labelFontChange.Size = new System.Drawing.Size(74, 13);
			this.labelFontChange.TabIndex = 0;
			this.labelFontChange.Text = "Change font...";
			this.toolTip1.SetToolTip(this.labelFontChange, "Set font style for the text");
			this.labelFontChange.Click += new System.EventHandler(this.labelFontChange_Click);
			// 
			// groupBoxColors
			// 
			this.groupBoxColors.Controls.Add(this.button2);
			this.groupBoxColors.Controls.Add(this.buttonColor11);
			this.groupBoxColors.Controls.Add(this.buttonColor4);
			this.groupBoxColors.Controls.Add(this.labelColorChange);
			this.groupBoxColors.Controls.Add(this.buttonColor10);
			this.groupBoxColors.Controls.Add(this.buttonColor7);
			this.groupBoxColors.Controls.Add(this.buttonColor8);
			this.groupBoxColors.Controls.Add(this.buttonColor9);
			this.groupBoxColors.Controls.Add(this.buttonColor3);
			this.groupBoxColors.Controls.Add(this.buttonColor5);
			this.groupBoxColors.Controls.Add(this.buttonColor6);
			this.groupBoxColors.Controls.Add(this.buttonColor2);
			this.groupBoxColors.Controls.Add(this.buttonColor1);
			this.groupBoxColors.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.groupBoxColors.Location = new System.Drawing.Point(248, 140);
			this.groupBoxColors.Name = "groupBoxColors";
			this.groupBoxColors.Size = new System.Drawing.Size(103, 108);
			this.groupBoxColors.TabIndex = 1;
			this.groupBoxColors.TabStop = false;
			this.groupBoxColors.Text = "Color";
			// 
			// button2
			// 
			this.button2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
			this.button2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Location = new System.Drawing.Point(76, 24);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(16, 16);
			this.button2.TabIndex = 3;
			this.toolTip1.SetToolTip(this.button2, "Set the note\'s background color");
			this.button2.UseVisualStyleBackColor = false;
			this.button2.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// buttonColor11
			// 
			this.buttonColor11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
			this.buttonColor11.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonColor11.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor11.Location = new System.Drawing.Point(32, 24);
			this.buttonColor11.Name = "buttonColor11";
			this.buttonColor11.Size = new System.Drawing.Size(16, 16);
			this.buttonColor11.TabIndex = 1;
			this.toolTip1.SetToolTip(this.buttonColor11, "Set the note\'s background color");
			this.buttonColor11.UseVisualStyleBackColor = false;
			this.buttonColor11.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// buttonColor4
			// 
			this.buttonColor4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
			this.buttonColor4.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonColor4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor4.Location = new System.Drawing.Point(10, 68);
			this.buttonColor4.Name = "buttonColor4";
			this.buttonColor4.Size = new System.Drawing.Size(16, 16);
			this.buttonColor4.TabIndex = 8;
			this.toolTip1.SetToolTip(this.buttonColor4, "Set the note\'s background color");
			this.buttonColor4.UseVisualStyleBackColor = false;
			this.buttonColor4.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// labelColorChange
			// 
			this.labelColorChange.AutoSize = true;
			this.labelColorChange.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelColorChange.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.labelColorChange.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.labelColorChange.Location = new System.Drawing.Point(3, 92);
			this.labelColorChange.Name = "labelColorChange";
			this.labelColorChange.Size = new System.Drawing.Size(71, 13);
			this.labelColorChange.TabIndex = 12;
			this.labelColorChange.Text = "More colors...";
			this.toolTip1.SetToolTip(this.labelColorChange, "Select color for the note");
			this.labelColorChange.Click += new System.EventHandler(this.labelColorChange_Click);
			// 
			// buttonColor10
			// 
			this.buttonColor10.BackColor = System.Drawing.Color.White;
			this.buttonColor10.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonColor10.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor10.Location = new System.Drawing.Point(76, 68);
			this.buttonColor10.Name = "buttonColor10";
			this.buttonColor10.Size = new System.Drawing.Size(16, 16);
			this.buttonColor10.TabIndex = 11;
			this.toolTip1.SetToolTip(this.buttonColor10, "Set the note\'s background color");
			this.buttonColor10.UseVisualStyleBackColor = false;
			this.buttonColor10.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// buttonColor7
			// 
			this.buttonColor7.BackColor = System.Drawing.Color.Cyan;
			this.buttonColor7.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonColor7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor7.Location = new System.Drawing.Point(76, 46);
			this.buttonColor7.Name = "buttonColor7";
			this.buttonColor7.Size = new System.Drawing.Size(16, 16);
			this.buttonColor7.TabIndex = 7;
			this.toolTip1.SetToolTip(this.buttonColor7, "Set the note\'s background color");
			this.buttonColor7.UseVisualStyleBackColor = false;
			this.buttonColor7.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// buttonColor8
			// 
			this.buttonColor8.BackColor = System.Drawing.Color.Turquoise;
			this.buttonColor8.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonColor8.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor8.Location = new System.Drawing.Point(32, 46);
			this.buttonColor8.Name = "buttonColor8";
			this.buttonColor8.Size = new System.Drawing.Size(16, 16);
			this.buttonColor8.TabIndex = 5;
			this.toolTip1.SetToolTip(this.buttonColor8, "Set the note\'s background color");
			this.buttonColor8.UseVisualStyleBackColor = false;
			this.buttonColor8.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// buttonColor9
			// 
			this.buttonColor9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.buttonColor9.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonColor9.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor9.Location = new System.Drawing.Point(54, 68);
			this.buttonColor9.Name = "buttonColor9";
			this.buttonColor9.Size = new System.Drawing.Size(16, 16);
			this.buttonColor9.TabIndex = 10;
			this.toolTip1.SetToolTip(this.buttonColor9, "Set the note\'s background color");
			this.buttonColor9.UseVisualStyleBackColor = false;
			this.buttonColor9.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// buttonColor3
			// 
			this.buttonColor3.BackColor = System.Drawing.Color.LightSkyBlue;
			this.buttonColor3.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonColor3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor3.Location = new System.Drawing.Point(54, 46);
			this.buttonColor3.Name = "buttonColor3";
			this.buttonColor3.Size = new System.Drawing.Size(16, 16);
			this.buttonColor3.TabIndex = 6;
			this.toolTip1.SetToolTip(this.buttonColor3, "Set the note\'s background color");
			this.buttonColor3.UseVisualStyleBackColor = false;
			this.buttonColor3.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// buttonColor5
			// 
			this.buttonColor5.BackColor = System.Drawing.Color.Pink;
			this.buttonColor5.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonColor5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor5.Location = new System.Drawing.Point(32, 68);
			this.buttonColor5.Name = "buttonColor5";
			this.buttonColor5.Size = new System.Drawing.Size(16, 16);
			this.buttonColor5.TabIndex = 9;
			this.toolTip1.SetToolTip(this.buttonColor5, "Set the note\'s background color");
			this.buttonColor5.UseVisualStyleBackColor = false;
			this.buttonColor5.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// buttonColor6
			// 
			this.buttonColor6.BackColor = System.Drawing.Color.Gold;
			this.buttonColor6.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonColor6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor6.Location = new System.Drawing.Point(54, 24);
			this.buttonColor6.Name = "buttonColor6";
			this.buttonColor6.Size = new System.Drawing.Size(16, 16);
			this.buttonColor6.TabIndex = 2;
			this.toolTip1.SetToolTip(this.buttonColor6, "Set the note\'s background color");
			this.buttonColor6.UseVisualStyleBackColor = false;
			this.buttonColor6.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// buttonColor2
			// 
			this.buttonColor2.BackColor = System.Drawing.Color.Lime;
			this.buttonColor2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonColor2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor2.Location = new System.Drawing.Point(10, 46);
			this.buttonColor2.Name = "buttonColor2";
			this.buttonColor2.Size = new System.Drawing.Size(16, 16);
			this.buttonColor2.TabIndex = 4;
			this.toolTip1.SetToolTip(this.buttonColor2, "Set the note\'s background color");
			this.buttonColor2.UseVisualStyleBackColor = false;
			this.buttonColor2.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// buttonColor1
			// 
			this.buttonColor1.BackColor = System.Drawing.Color.Yellow;
			this.buttonColor1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonColor1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonColor1.Location = new System.Drawing.Point(10, 24);
			this.buttonColor1.Name = "buttonColor1";
			this.buttonColor1.Size = new System.Drawing.Size(16, 16);
			this.buttonColor1.TabIndex = 0;
			this.toolTip1.SetToolTip(this.buttonColor1, "Set the note\'s background color");
			this.buttonColor1.UseVisualStyleBackColor = false;
			this.buttonColor1.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// groupBoxImage
			// 
			this.groupBoxImage.Controls.Add(this.buttonClearImage);
			this.groupBoxImage.Controls.Add(this.labelLoadImage);
			this.groupBoxImage.Controls.Add(this.pictureBoxImage);
			this.groupBoxImage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBoxImage.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.groupBoxImage.Location = new System.Drawing.Point(3, 140);
			this.groupBoxImage.Name = "groupBoxImage";
			this.groupBoxImage.Size = new System.Drawing.Size(140, 166);
			this.groupBoxImage.TabIndex = 2;
			this.groupBoxImage.TabStop = false;
			this.groupBoxImage.Text = "Picture";
			// 
			// buttonClearImage
			// 
			this.buttonClearImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClearImage.BackColor = System.Drawing.Color.Transparent;
			this.buttonClearImage.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonClearImage.FlatAppearance.BorderSize = 0;
			this.buttonClearImage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonClearImage.Image = global::DraneVio.Windows.Forms.Properties.Resources.ButtonDel_small;
			this.buttonClearImage.Location = new System.Drawing.Point(119, 149);
			this.buttonClearImage.Name = "buttonClearImage";
			this.buttonClearImage.Size = new System.Drawing.Size(15, 15);
			this.buttonClearImage.TabIndex = 1;
			this.toolTip1.SetToolTip(this.buttonClearImage, "Clear picture");
			this.buttonClearImage.UseVisualStyleBackColor = false;
			this.buttonClearImage.Click += new System.EventHandler(this.buttonClearImage_Click);
			// 
			// labelLoadImage
			// 
			this.labelLoadImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelLoadImage.AutoSize = true;
			this.labelLoadImage.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelLoadImage.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.labelLoadImage.Location = new System.Drawing.Point(3, 150);
			this.labelLoadImage.Name = "labelLoadImage";
			this.labelLoadImage.Size = new System.Drawing.Size(75, 13);
			this.labelLoadImage.TabIndex = 0;
			this.labelLoadImage.Text = "Load picture...";
			this.toolTip1.SetToolTip(this.labelLoadImage, "Load picture from a file");
			this.labelLoadImage.Click += new System.EventHandler(this.labelLoadImage_Click);
			// 
			// pictureBoxImage
			// 
			this.pictureBoxImage.BackColor = System.Drawing.Color.White;
			this.pictureBoxImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxImage.Location = new System.Drawing.Point(6, 19);
			this.pictureBoxImage.Name = "pictureBoxImage";
			this.pictureBoxImage.Size = new System.Drawing.Size(128, 128);
			this.pictureBoxImage.TabIndex = 0;
			this.pictureBoxImage.TabStop = false;
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.Location = new System.Drawing.Point(149, 286);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.Size = new System.Drawing.Size(206, 20);
			this.dateTimePicker1.TabIndex = 6;
			this.toolTip1.SetToolTip(this.dateTimePicker1, "Select note\'s date and time");
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(193, 260);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(162, 20);
			this.textBoxName.TabIndex = 5;
			this.toolTip1.SetToolTip(this.textBoxName, "Set the note\'s owner name");
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(271, 389);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 10;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(190, 389);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.TabIndex = 9;
			this.buttonOk.Text = "&OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			// 
			// buttonPushpinSymbol
			// 
			this.buttonPushpinSymbol.BackColor = System.Drawing.Color.Transparent;
			this.buttonPushpinSymbol.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonPushpinSymbol.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonPushpinSymbol.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonPushpinSymbol.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buttonPushpinSymbol.Location = new System.Drawing.Point(15, 28);
			this.buttonPushpinSymbol.Name = "buttonPushpinSymbol";
			this.buttonPushpinSymbol.Size = new System.Drawing.Size(67, 65);
			this.buttonPushpinSymbol.TabIndex = 9;
			this.toolTip1.SetToolTip(this.buttonPushpinSymbol, "Select pushpin symbol for the note");
			this.buttonPushpinSymbol.UseVisualStyleBackColor = false;
			this.buttonPushpinSymbol.Click += new System.EventHandler(this.buttonPushpinSymbol_Click);
			// 
			// fontDialog1
			// 
			this.fontDialog1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.fontDialog1.FontMustExist = true;
			this.fontDialog1.ShowColor = true;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Image files(*.JPG;*.BMP;*.GIF;*.TIF;*.PNG;*.EXIF)|*.JPG;*.BMP;*.GIF;*.TIF;*.PNG;*" +
				".EXIF|All Files(*.*)|*.*";
			this.openFileDialog1.Title = "Open Picture File...";
			// 
			// buttonLocationSet
			// 
			this.buttonLocationSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonLocationSet.Location = new System.Drawing.Point(12, 389);
			this.buttonLocationSet.Name = "buttonLocationSet";
			this.buttonLocationSet.Size = new System.Drawing.Size(84, 23);
			this.buttonLocationSet.TabIndex = 8;
			this.buttonLocationSet.Text = "Set Location";
			this.toolTip1.SetToolTip(this.buttonLocationSet, "Set the location of the note on the map");
			this.buttonLocationSet.UseVisualStyleBackColor = true;
			this.buttonLocationSet.Click += new System.EventHandler(this.buttonLocationSet_Click);
			// 
			// groupBoxPushpinSymbol
			// 
			this.groupBoxPushpinSymbol.Controls.Add(this.buttonPushpinSymbol);
			this.groupBoxPushpinSymbol.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.groupBoxPushpinSymbol.Location = new System.Drawing.Point(147, 140);
			this.groupBoxPushpinSymbol.Name = "groupBoxPushpinSymbol";
			this.groupBoxPushpinSymbol.Padding = new System.Windows.Forms.Padding(15);
			this.groupBoxPushpinSymbol.Size = new System.Drawing.Size(97, 108);
			this.groupBoxPushpinSymbol.TabIndex = 3;
			this.groupBoxPushpinSymbol.TabStop = false;
			this.groupBoxPushpinSymbol.Text = "Pushpin";
			// 
			// groupBoxLayoutStyle
			// 
			this.groupBoxLayoutStyle.Controls.Add(this.radioButtonLayout1);
			this.groupBoxLayoutStyle.Controls.Add(this.radioButtonLayout2);
			this.groupBoxLayoutStyle.Controls.Add(this.radioButtonLayout5);
			this.groupBoxLayoutStyle.Controls.Add(this.radioButtonLayout3);
			this.groupBoxLayoutStyle.Controls.Add(this.radioButtonLayout4);
			this.groupBoxLayoutStyle.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.groupBoxLayoutStyle.Location = new System.Drawing.Point(3, 306);
			this.groupBoxLayoutStyle.Name = "groupBoxLayoutStyle";
			this.groupBoxLayoutStyle.Size = new System.Drawing.Size(352, 78);
			this.groupBoxLayoutStyle.TabIndex = 7;
			this.groupBoxLayoutStyle.TabStop = false;
			this.groupBoxLayoutStyle.Text = "Layout Style";
			// 
			// radioButtonLayout1
			// 
			this.radioButtonLayout1.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonLayout1.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.radioButtonLayout1.BackgroundImage = global::DraneVio.Windows.Forms.Properties.Resources.radioButtonLayout1_BackgroundImage;
			this.radioButtonLayout1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.radioButtonLayout1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.radioButtonLayout1.Enabled = false;
			this.radioButtonLayout1.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
			this.radioButtonLayout1.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightSteelBlue;
			this.radioButtonLayout1.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.radioButtonLayout1.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ControlLightLight;
			this.radioButtonLayout1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioButtonLayout1.Location = new System.Drawing.Point(3, 19);
			this.radioButtonLayout1.Name = "radioButtonLayout1";
			this.radioButtonLayout1.Size = new System.Drawing.Size(64, 50);
			this.radioButtonLayout1.TabIndex = 10;
			this.toolTip1.SetToolTip(this.radioButtonLayout1, "Select note layout showing the picture, info and text");
			this.radioButtonLayout1.UseVisualStyleBackColor = false;
			this.radioButtonLayout1.CheckedChanged += new System.EventHandler(this.radioButtonLayout1_CheckedChanged);
			// 
			// radioButtonLayout2
			// 
			this.radioButtonLayout2.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonLayout2.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.radioButtonLayout2.BackgroundImage = global::DraneVio.Windows.Forms.Properties.Resources.radioButtonLayout2_BackgroundImage;
			this.radioButtonLayout2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.radioButtonLayout2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.radioButtonLayout2.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
			this.radioButtonLayout2.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightSteelBlue;
			this.radioButtonLayout2.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.radioButtonLayout2.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ControlLightLight;
			this.radioButtonLayout2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioButtonLayout2.Location = new System.Drawing.Point(73, 19);
			this.radioButtonLayout2.Name = "radioButtonLayout2";
			this.radioButtonLayout2.Size = new System.Drawing.Size(64, 50);
			this.radioButtonLayout2.TabIndex = 11;
			this.toolTip1.SetToolTip(this.radioButtonLayout2, "Select note layout showing only the text");
			this.radioButtonLayout2.UseVisualStyleBackColor = false;
			this.radioButtonLayout2.CheckedChanged += new System.EventHandler(this.radioButtonLayout2_CheckedChanged);
			// 
			// radioButtonLayout5
			// 
			this.radioButtonLayout5.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonLayout5.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.radioButtonLayout5.BackgroundImage = global::DraneVio.Windows.Forms.Properties.Resources.radioButtonLayout5_BackgroundImage;
			this.radioButtonLayout5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.radioButtonLayout5.Cursor = System.Windows.Forms.Cursors.Hand;
			this.radioButtonLayout5.Enabled = false;
			this.radioButtonLayout5.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
			this.radioButtonLayout5.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightSteelBlue;
			this.radioButtonLayout5.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.radioButtonLayout5.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ControlLightLight;
			this.radioButtonLayout5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioButtonLayout5.Location = new System.Drawing.Point(283, 19);
			this.radioButtonLayout5.Name = "radioButtonLayout5";
			this.radioButtonLayout5.Size = new System.Drawing.Size(64, 50);
			this.radioButtonLayout5.TabIndex = 14;
			this.toolTip1.SetToolTip(this.radioButtonLayout5, "Select note layout showing the picture and the info in the picture\'s lower-right" +
					" corner");
			this.radioButtonLayout5.UseVisualStyleBackColor = false;
			this.radioButtonLayout5.CheckedChanged += new System.EventHandler(this.radioButtonLayout5_CheckedChanged);
			// 
			// radioButtonLayout3
			// 
			this.radioButtonLayout3.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonLayout3.BackColor = System.Drawing.SystemColors.ControlLight;
			this.radioButtonLayout3.BackgroundImage = global::DraneVio.Windows.Forms.Properties.Resources.radioButtonLayout3_BackgroundImage;
			this.radioButtonLayout3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.radioButtonLayout3.Checked = true;
			this.radioButtonLayout3.Cursor = System.Windows.Forms.Cursors.Hand;
			this.radioButtonLayout3.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
			this.radioButtonLayout3.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightSteelBlue;
			this.radioButtonLayout3.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.radioButtonLayout3.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ControlLightLight;
			this.radioButtonLayout3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioButtonLayout3.Location = new System.Drawing.Point(143, 19);
			this.radioButtonLayout3.Name = "radioButtonLayout3";
			this.radioButtonLayout3.Size = new System.Drawing.Size(64, 50);
			this.radioButtonLayout3.TabIndex = 12;
			this.radioButtonLayout3.TabStop = true;
			this.toolTip1.SetToolTip(this.radioButtonLayout3, "Select note layout showing info and text");
			this.radioButtonLayout3.UseVisualStyleBackColor = false;
			this.radioButtonLayout3.CheckedChanged += new System.EventHandler(this.radioButtonLayout3_CheckedChanged);
			// 
			// radioButtonLayout4
			// 
			this.radioButtonLayout4.Appearance = System.Windows.Forms.Appearance.Button;
			this.radioButtonLayout4.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.radioButtonLayout4.BackgroundImage = global::DraneVio.Windows.Forms.Properties.Resources.radioButtonLayout4_BackgroundImage;
			this.radioButtonLayout4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.radioButtonLayout4.Cursor = System.Windows.Forms.Cursors.Hand;
			this.radioButtonLayout4.Enabled = false;
			this.radioButtonLayout4.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
			this.radioButtonLayout4.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightSteelBlue;
			this.radioButtonLayout4.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.radioButtonLayout4.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.ControlLightLight;
			this.radioButtonLayout4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.radioButtonLayout4.Location = new System.Drawing.Point(213, 19);
			this.radioButtonLayout4.Name = "radioButtonLayout4";
			this.radioButtonLayout4.Size = new System.Drawing.Size(64, 50);
			this.radioButtonLayout4.TabIndex = 13;
			this.toolTip1.SetToolTip(this.radioButtonLayout4, "Select note layout showing only the picture");
			this.radioButtonLayout4.UseVisualStyleBackColor = false;
			this.radioButtonLayout4.CheckedChanged += new System.EventHandler(this.radioButtonLayout4_CheckedChanged);
			// 
			// NoteEditorDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(358, 417);
			this.Controls.Add(this.buttonLocationSet);
			this.Controls.Add(this.groupBoxLayoutStyle);
			this.Controls.Add(this.groupBoxPushpinSymbol);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(labelName);
			this.Controls.Add(this.dateTimePicker1);
			this.Controls.Add(this.groupBoxImage);
			this.Controls.Add(this.groupBoxColors);
			this.Controls.Add(this.groupBoxText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NoteEditorDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Note Editor";
			this.groupBoxText.ResumeLayout(false);
			this.groupBoxText.PerformLayout();
			this.groupBoxColors.ResumeLayout(false);
			this.groupBoxColors.PerformLayout();
			this.groupBoxImage.ResumeLayout(false);
			this.groupBoxImage.PerformLayout();
			this.groupBoxPushpinSymbol.ResumeLayout(false);
			this.groupBoxLayoutStyle.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
