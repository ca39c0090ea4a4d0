/*
 * Builds previews for tiled web base maps and for local data files in the add-layer dialog, and
 * keeps a saved list of recently used files. The base-map buttons build a source, wrap it in a
 * handler with a cache, and hand a GeoObject to GeneratePreviewFromGeoObject. Selecting a grid row
 * calls GeneratePreviewFromFile instead. When the preview map finishes rendering, the OK/Add
 * buttons and the WFS bounding-box option are updated. Grid rows hold the full path in their Tag,
 * and the add, remove, remove-all and row-delete handlers each rewrite the XML list that
 * InitFileList reloads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using DraneVio;
using DraneVio.Drawing;
using DraneVio.Content;
using DraneVio.Content.Features;
using DraneVio.Content.OGC.WFS;
using DraneVio.Content.OGC.WMS;
using DraneVio.Content.OGC.WCS;
using DraneVio.Content.OGC.WMTS;
using DraneVio.Content.OGC.GML;
using DraneVio.Content.GoogleEarth.KmlKmz;
using DraneVio.Content.Microsoft.VirtualEarth;
using DraneVio.Content.Yahoo.Maps;
using DraneVio.Content.OpenStreet;
using Gaia.ExtenderHelper;
using DraneVio.Data;
using VirtualEarthMapStyles = DraneVio.Content.Microsoft.VirtualEarth.MapStyles;
using YahooMapStyles = DraneVio.Content.Yahoo.Maps.MapStyles;


namespace Gaia
{
	public partial class FormAddLayer : Form
	{
		#region "Disable map preview buttons if base map is empty"
		private void multiMapPreview_MapDoneRendering(object sender, System.EventArgs e)
		{
			// Rendering can finish off the UI thread, so the call is re-posted to the UI thread
			// and this pass returns; controls are only touched on the second, UI-thread pass.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(multiMapPreview_MapDoneRendering), this, e);
				return;
			}

			if (this.multiMapPreview.Layers.Count > 0)
			{
				pictureBoxNoPreview.Visible = multiMapPreview.IsMapImageEmpty();
			}
			else
			{
				// With no preview layer there is nothing to add, so both buttons are disabled.
				pictureBoxNoPreview.Visible = true;
				buttonOk.Enabled = false;
				buttonAddLayer.Enabled = false;
				return;
			}

			// A WFS preview can be added once its data holds at least one feature. With no
			// features, adding is blocked only while the bounding-box filter is checked. It
			// returns before the zoom step, so WFS previews are never re-zoomed and the checkbox
			// stays enabled.
			if (multiMapPreview.Layers[0].Handler is HandlerWFS)
			{
				this.checkBoxWFSUseBoundingBoxFilter.Enabled = true;
				DataFeatures df = multiMapPreview.Layers[0].Data as DataFeatures;
				if (df != null && df.Features != null && df.Features.Count > 0)
				{
					buttonOk.Enabled = true;
					buttonAddLayer.Enabled = true;
				}
				else
				{
					buttonOk.Enabled = !checkBoxWFSUseBoundingBoxFilter.Checked;
					buttonAddLayer.Enabled = !checkBoxWFSUseBoundingBoxFilter.Checked;
					pictureBoxNoPreview.Visible = true;
				}
				return;
			}

			if (!(multiMapPreview.Layers[0].Data is DataFeatures) && (multiMapPreview.Layers[0].BBox != null))
			{
				// Tag remembers which layer box the view was last zoomed to, compared by
				// reference. The view is then reset only when a different box object appears, not
				// on every render, which would undo the user's panning. The preview gets its own
				// clone of the box.
				if (!object.ReferenceEquals(multiMapPreview.Layers[0].BBox, multiMapPreview.Tag))
				{
					// Zoom in on this layer for preview...
					multiMapPreview.BBox = multiMapPreview.Layers[0].BBox.Clone() as BoundingBox;
					multiMapPreview.Tag = multiMapPreview.Layers[0].BBox;
				}
			}

			// Only WFS layers offer the bounding-box filter.
			this.checkBoxWFSUseBoundingBoxFilter.Enabled = false;
			pictureBoxNoPreview.Visible = multiMapPreview.IsMapImageEmpty();
		}
		#endregion

		#region "Add standard web services..."

		/// <summary>
		/// Shared by the four Virtual Earth buttons, which differ only in map style. The handler
		/// runs asynchronously, and the attribution text replaces whatever the info box held.
		/// </summary>
		private void AddMicrosoftVEBaseMap(VirtualEarthMapStyles style)
		{
			SourceVirtualEarth sVe = new SourceVirtualEarth();
			sVe.MapStyle = style;

			HandlerVirtualEarth handler = new HandlerVirtualEarth(sVe, 1000, DynamicCacheExpiryStrategy.LRU, 0.1f);
			handler.Synchronous = false;

			GeoObject geoObject = new GeoObject(handler);
			GeneratePreviewFromGeoObject(geoObject);

			textBoxSelectedLayerInfo.Text = "Bing Maps (Microsoft Virtual Earth)" + Environment.NewLine;
			textBoxSelectedLayerInfo.Text += "Copyright © Microsoft Corporation, All Rights Reserved";
		}

		private void buttonMSVERoads_Click(object sender, System.EventArgs e)
		{
			AddMicrosoftVEBaseMap(VirtualEarthMapStyles.Road);
		}

		private void buttonMSVEAerial_Click(object sender, System.EventArgs e)
		{
			AddMicrosoftVEBaseMap(VirtualEarthMapStyles.Aerial);
		}

		private void buttonMSVEHybrid_Click(object sender, System.EventArgs e)
		{

			AddMicrosoftVEBaseMap(VirtualEarthMapStyles.Hybrid);
		}

		private void buttonMSVEHillShade_Click(object sender, System.EventArgs e)
		{
			AddMicrosoftVEBaseMap(VirtualEarthMapStyles.Hillshade);
		}

		/// <summary>
		/// Same pattern as the Virtual Earth base map, for the three Yahoo styles.
		/// </summary>
		private void AddYahooBaseMap(YahooMapStyles style)
		{
			SourceYahooMaps sMaps = new SourceYahooMaps();
			sMaps.MapStyle = style;

			HandlerYahooMaps handler = new HandlerYahooMaps(sMaps, 1000, DynamicCacheExpiryStrategy.LRU, 0.1f);
			handler.Synchronous = false;

			GeoObject geoObject = new GeoObject(handler);
			GeneratePreviewFromGeoObject(geoObject);

			textBoxSelectedLayerInfo.Text = "Yahoo! Maps" + Environment.NewLine;
			textBoxSelectedLayerInfo.Text += "Copyright © Yahoo! Inc., All Rights Reserved";
		}

		private void buttonYahooRoads_Click(object sender, System.EventArgs e)
		{
			AddYahooBaseMap(YahooMapStyles.Road);
		}

		private void buttonYahooAerial_Click(object sender, System.EventArgs e)
		{
			AddYahooBaseMap(YahooMapStyles.Aerial);
		}

		private void buttonYahooTransparentRoads_Click(object sender, System.EventArgs e)
		{
			AddYahooBaseMap(YahooMapStyles.Transparent);
		}

		private void AddOpenStreet()
		{
			SourceOpenStreet sMaps = new SourceOpenStreet();
			if (!string.IsNullOrEmpty(textBoxOpenStreetURL.Text))
			{
				try
				{
					if (!textBoxOpenStreetURL.Text.StartsWith("http://") && !textBoxOpenStreetURL.Text.StartsWith("https://"))
						textBoxOpenStreetURL.Text = "http://" + textBoxOpenStreetURL.Text;

					sMaps.Address = new Uri(textBoxOpenStreetURL.Text);
				}
				catch
				{
					MessageBox.Show("Not a valid base URL!", "Gaia - Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}

			HandlerOpenStreet handler = new HandlerOpenStreet(sMaps, 1000, DynamicCacheExpiryStrategy.LRU, 0.1f);
			handler.Synchronous = false;

			GeoObject geoObject = new GeoObject(handler);
			GeneratePreviewFromGeoObject(geoObject);

			textBoxSelectedLayerInfo.Text = "OpenStreetMap (OSM)" + Environment.NewLine + Environment.NewLine;
			textBoxSelectedLayerInfo.Text += "OpenStreetMap data may be used under the terms of the \"Creative Commons Attribution-ShareAlike 2.0 license\"." + Environment.NewLine;
			textBoxSelectedLayerInfo.Text += "http://wiki.openstreetmap.org/wiki/Licence";
		}

		private void buttonOpenStreet_Click(object sender, System.EventArgs e)
		{
			AddOpenStreet();
		}
		#endregion

		#region "Prepare Open File Dialog List"
		/// <summary>
		/// The setter rebuilds the open-file filter. Five built-in pairs come first, then one entry
		/// per extender that has both extensions and a description, counted in i. After those come
		/// "All Supported Files" and "All files". FilterIndex is 1-based, so with two counted
		/// extenders "All Supported Files" is entry 5+2+1 = 8, which is i + 6.
		/// </summary>
		internal List<DataExtenderFile> DataExtenderFiles
		{
			get
			{
				return _dataExtenderFiles;
			}
			set
			{
				_dataExtenderFiles = value;
				string filters = "GML Files (*.gml)|*.gml|MapInfo Files (*.mif)|*.mif|" +
								 "AutoDesk Files (*.dxf)|*.dxf|GoogleEarth Files (*.kml; *kmz)|*.kml;*.kmz" +
								 "|ESRI Files (*.shp)|*.shp";
				string fileExt = string.Empty;
				int i = 0;

				foreach (DataExtenderFile file in _dataExtenderFiles)
				{
					// Extenders lacking extensions or a description add no entry and are not
					// counted, which keeps the FilterIndex arithmetic aligned.
					if ((file.FileExtensions != null) && (file.FileExtensions.Length > 0) && 
						(!string.IsNullOrEmpty(file.FileExtensionDescription)))
					{
						foreach (string ext in file.FileExtensions)
						{
							if (fileExt.Length > 0)
								fileExt += ";";

							fileExt += "*." + ext;
						}
						filters += "|" + file.FileExtensionDescription + " (" + fileExt + ")|" + fileExt;
						i++;
					}
				}
				// The leading semicolon joins the extender patterns onto the fixed built-in
				// pattern list below.
				if (fileExt.Length > 0)
					fileExt = ";" + fileExt;
				filters += "|All Supported Files (*.gml;*.Mif;*.dxf;*.Kml;*.Kmz;*.shp" + fileExt + ")";
				filters += "|*.gml;*.Mif;*.dxf;*.Kml;*.Kmz;*.shp" + fileExt;
				filters += "|All files (*.*)|*.*";

				openFileDialog1.Filter = filters;
				openFileDialog1.FilterIndex = i + 6;  // + 5 (Gaia file types) + "All Supported Files"
			}
		}
		#endregion

		#region "Add files"
		/// <summary>
		/// Each chosen file goes through AddFile, which reselects duplicates instead of adding
		/// them, so the status count is the number selected, not the number added. An exception
		/// stops the remaining files and skips the save; the finally block still restores the
		/// cursor and the remove-all button.
		/// </summary>
		private void buttonAddFile_Click(object sender, System.EventArgs e)
		{
			DialogResult result = openFileDialog1.ShowDialog();
			try
			{
				if (result == DialogResult.OK)
				{
					this.Cursor = Cursors.WaitCursor;
					MessagesLog.Clear();
					string[] filenames = openFileDialog1.FileNames;

					foreach (string filename in filenames)
					{
						AddFile(filename);
					}
					
					SaveFileList();
					toolStripStatusLabel1.Text = filenames.Length + " Files loaded.";
				}
			}
			catch (Exception ex)
			{
				toolStripStatusLabel1.Text = "Error loading the selected files.";
				toolStripStatusLabel1.ToolTipText = ex.Message;
				MessagesLog.Add(ex);
				return;
			}
			finally
			{
				this.Cursor = Cursors.Default;
				buttonRemoveAllFiles.Enabled = (dataGridViewFiles.Rows.Count > 0);
			}
		}
		#endregion

		#region "Remove file from list"
		private void buttonRemoveFile_Click(object sender, System.EventArgs e)
		{
			if (dataGridViewFiles.SelectedRows.Count > 0)
			{
				// The grid is focused first because the selection handler only previews a focused
				// grid, so the row that becomes selected after removal gets previewed.
				dataGridViewFiles.Focus();
				dataGridViewFiles.Rows.Remove(dataGridViewFiles.SelectedRows[0]);
			}

			if (dataGridViewFiles.SelectedRows.Count == 0)
				buttonRemoveFile.Enabled = false;

			buttonRemoveAllFiles.Enabled = (dataGridViewFiles.Rows.Count > 0);
			
			SaveFileList();
		}
		#endregion

		#region "Remove all files from list"
		private void buttonRemoveAllFiles_Click(object sender, System.EventArgs e)
		{
			// Nothing happens on an empty grid or if the user declines; otherwise the grid is
			// cleared and the emptied list is saved.
			if (dataGridViewFiles.Rows.Count <= 0) return;
			if (MessageBox.Show("Clear all files in history?", "Gaia - Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

			dataGridViewFiles.Rows.Clear();
			buttonRemoveAllFiles.Enabled = false;

			SaveFileList();
		}
		#endregion

		#region "Generate file preview when a selection is made"
		/// <summary>
		/// Clearing the selection only disables the remove button. A preview is built only when the
		/// grid has focus, so rows selected in code without focus are not previewed. The GML
		/// options panel is shown only for ".gml" files, and the chosen GML version and axis-swap
		/// setting are passed along.
		/// </summary>
		private void dataGridViewFiles_SelectionChanged(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				if (dataGridViewFiles.SelectedRows.Count <= 0)
				{
					buttonRemoveFile.Enabled = false;
					return;
				}

				buttonRemoveFile.Enabled = true;
				if (!dataGridViewFiles.Focused) return;

				string fn = (string)dataGridViewFiles.SelectedRows[0].Tag;
				string ext = Path.GetExtension(fn).ToLower();
				panelGMLOptions.Visible = (ext == ".gml");
				textBoxSelectedLayerInfo.Text = fn;
				GeneratePreviewFromFile(fn, (GmlVersions)comboBoxFileGMLVersion.SelectedItem, checkBoxReverseGMLFileXY.Checked);
			}
			catch (Exception ex)
			{
				toolStripStatusLabel1.Text = "Error reading the selected file.";
				toolStripStatusLabel1.ToolTipText = ex.Message;
				textBoxSelectedLayerInfo.Text = "";
				MessagesLog.Add(ex);
				return;
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}
		#endregion

		private void dataGridViewFiles_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
		{
			SaveFileList();
		}

		#region "Load list of recently used data files"
		/// <summary>
		/// disableUpdate makes AddFile skip focusing, scrolling and selecting while saved rows are
		/// loaded. A missing list file loads nothing. The XPath picks File children of the root
		/// whatever the root is named. If loading fails partway, rows already added stay and the
		/// error is logged.
		/// </summary>
		private void InitFileList()
		{
			this.disableUpdate = true;
			try
			{
				string sourceFilename = null;
				if (File.Exists(filesFilename))
					sourceFilename = filesFilename;
				else
					sourceFilename = null;

				if (sourceFilename != null)
				{
					XmlDocument xml = new XmlDocument();
					xml.Load(sourceFilename);
					XmlElement filesListElem = xml.DocumentElement;
					XmlNodeList files = filesListElem.SelectNodes("/*/File");
					foreach (XmlNode file in files)
					{
						AddFile(file.InnerText);
					}
				}
			}
			catch (Exception ex)
			{
				toolStripStatusLabel1.Text = "Unable to open list of data files.";
				toolStripStatusLabel1.ToolTipText = ex.Message;
				MessagesLog.Add(ex);
				return;
			}
			finally
			{
				this.disableUpdate = false;
				buttonRemoveAllFiles.Enabled = (dataGridViewFiles.Rows.Count > 0);
			}
		}
		#endregion

		#region "Save list of recently used data files"
		/// <summary>
		/// The whole list is rewritten under a FilesList root, one File element per row in grid
		/// order. Each path is rebuilt from the directory and name columns rather than from the row
		/// Tag.
		/// </summary>
		private void SaveFileList()
		{
			try
			{
				XmlDocument xml = new XmlDocument();
				XmlElement filesListElem = xml.CreateElement("FilesList");
				xml.AppendChild(filesListElem);
				
				foreach (DataGridViewRow row in this.dataGridViewFiles.Rows)
				{
					XmlElement fileElem = xml.CreateElement("File");
					fileElem.InnerText = Path.Combine(row.Cells[ColumnFullPath.Index].Value.ToString(),
						row.Cells[ColumnName.Index].Value.ToString());
					filesListElem.AppendChild(fileElem);
				}
				xml.Save(filesFilename);
			}
			catch (Exception ex)
			{
				toolStripStatusLabel1.Text = "Error saving list of files.";
				toolStripStatusLabel1.ToolTipText = ex.Message;
				MessagesLog.Add(ex);
				return;
			}
		}
		#endregion

		#region "Add file to list of recently used data files"
		/// <summary>
		/// A path matching an existing row's Tag, ignoring case, is not added again. That row is
		/// scrolled to and selected instead, unless disableUpdate is set.
		/// </summary>
		private void AddFile(string filename)
		{
			foreach (DataGridViewRow itemRow in dataGridViewFiles.Rows)
			{
				if (string.Compare(filename, (string)itemRow.Tag, true, CultureInfo.InvariantCulture) == 0)
				{
					if (!disableUpdate)
					{
						this.dataGridViewFiles.FirstDisplayedCell = itemRow.Cells[0];
						itemRow.Selected = true;
					}
					return;
				}
			}

			FileInfo fileInfo = new FileInfo(filename);
			string fileSize;
			try
			{
				// FileInfo.Length throws for a file that no longer exists, so its size shows
				// "unknown" and the row is drawn in red. For 1,500,000 bytes, 1464.84 rounds up to
				// 1465, giving "1,465 KB" with a comma group separator.
				fileSize = GetFileSize(fileInfo.Length).ToString("0,0", CultureInfo.CurrentUICulture) + " KB";
			}
			catch
			{
				fileSize = "unknown";
			}

			DataGridViewRow row = new DataGridViewRow();
			row.CreateCells(dataGridViewFiles);
			row.Cells[ColumnName.Index].Value = fileInfo.Name;
			// The extension is upper-cased and its leading dot dropped, so ".shp" becomes "SHP".
			row.Cells[ColumnType.Index].Value = fileInfo.Extension.ToUpper(CultureInfo.CurrentUICulture).Remove(0, 1);
			row.Cells[ColumnSize.Index].Value = fileSize;
			row.Cells[ColumnFullPath.Index].Value = fileInfo.DirectoryName;
			row.Tag = filename;
			if (fileSize == "unknown")
				row.DefaultCellStyle.ForeColor = Color.Red;

			// The grid is focused before the add, because the grid selects the first row added to an
			// empty list, and only a focused grid previews its selection.
			if (!disableUpdate)
				this.dataGridViewFiles.Focus();
			dataGridViewFiles.Rows.Add(row);

			if (!disableUpdate)
			{
				this.dataGridViewFiles.FirstDisplayedCell = row.Cells[0];
				row.Selected = true;
			}
		}

		/// <summary>
		/// Rounds up to whole kilobytes: 1 byte gives 1 and 0 bytes gives 0.
		/// </summary>
		private static double GetFileSize(long size)
		{
			double newSize = size / 1024.0;
			return Math.Ceiling(newSize);
		}
		#endregion

		#region "Send loaded layer to main form..."
		#region "Convert selected layer to GeoObject"
		/// <summary>
		/// Returns null when there is no preview layer or its handler kind is not handled.
		/// Otherwise the object is built by the helper for its kind. KML/KMZ is tested before the
		/// general IFileReader case, so it always reaches the label branch.
		/// </summary>
		public GeoObject GetSelectedGeoObject()
		{
			if (this.multiMapPreview.Layers.Count <= 0)
				return null;

			GeoObject rtn = multiMapPreview.Layers[0];
			if (rtn.Handler is HandlerWMS || rtn.Handler is HandlerWFS || rtn.Handler is HandlerWCS || rtn.Handler is HandlerWMTS)
			{
				return GetGeoObjFromOGCSelection();
			}
			else if (rtn.Handler is HandlerKmlKmz)
			{
				GeoObject kmlKmz = GetGeoObjFromSelectedFile();

				// Points get their "name" property drawn as white 12-pixel Arial text, offset 10
				// pixels left and up, on the newly built object's renderer.
				if (rtn.Renderer is RendererStyledFeatures)
				{
					RendererStyledFeatures rend = (RendererStyledFeatures)kmlKmz.Renderer;

					// Add text on point labels; not yet supported from KML...
					SymbolText symT = new SymbolTextSimple();
					symT.DrawBrush = new SolidBrush(Color.White);
					symT.Font = new Font("arial", 12, FontStyle.Regular, GraphicsUnit.Pixel);
					symT.OffsetY = -10;
					symT.OffsetX = -10;
					rend.LabelsTextProperties.Add("name");
					rend.SymbolLabels.Symbols.Add(symT);
				}

				return kmlKmz;
			}
			else if (rtn.Handler is IFileReader)
			{
				return GetGeoObjFromSelectedFile();
			}
			else if (rtn.Handler is HandlerYahooMaps || rtn.Handler is HandlerVirtualEarth || rtn.Handler is HandlerOpenStreet)
			{
				return GetGeoObjFromWebServiceSelection();
			}
			else
			{
				return null;
			}
		}
		#endregion
		#endregion
	}
}
