namespace Gaia
{
  using System;
  using System.Drawing;
  using System.Diagnostics;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Drawing.Imaging;
  using System.IO;
  using System.Xml;

  using DraneVio;
  using DraneVio.Data;
  using DraneVio.Content;
  using DraneVio.Content.OGC.WCS;
  using DraneVio.Content.Features;
  using DraneVio.Content.OGC.GML;
  using DraneVio.Drawing;
  using DraneVio.Geometries;
#if MSTERRAINSERVER
  using DraneVio.Content.Microsoft;
#endif
  using DraneVio.Content.Yahoo;
  using Gaia.ExtenderHelper;

  // The main GAIA application
  public partial class FormGaiaMain : Form
  {
    private void ExportToFile(GeoObject go, bool openAfterSave)
    {
      if (go == null || go.Data == null || (!go.Data.HasData()))
        return;
      this.Cursor = Cursors.WaitCursor;
      try
      {
        DataFeatures feature = go.Data as DataFeatures;
        if (feature != null)
        {
          this.saveFileDialog1.Title = "Export to Geography Markup Language (GML)";
          this.saveFileDialog1.Filter = "Geography Markup Language (*.gml)|*.gml|All Files (*.*)|*.*";
          this.saveFileDialog1.FilterIndex = 1;
          if (this.saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          {
            try
            {
              if (feature == null)
                throw new ApplicationException("No data is available for export");
              System.Xml.XmlDocument main;
              if (Gaia.Properties.Settings.Default.ExportFeaturesGMLVer < 3.0m)
                main = FeaturesToGML.GetGML(feature, null);
              else
                main = FeaturesToGML.GetGML3(feature, null);
              main.Save(this.saveFileDialog1.FileName);
            }
            catch (Exception ex)
            {
              MessageBox.Show(ex.Message, "Gaia - Error when exporting data to GML", MessageBoxButtons.OK, MessageBoxIcon.Hand);
              return;
            }
            try
            {
              if (openAfterSave)
              {
                // assume... hope it's a GML file
                SourceGMLFile source = new SourceGMLFile();
                source.FileName = this.saveFileDialog1.FileName;
                HandlerGMLFile handler = new HandlerGMLFile(source);
                handler.UseSchema = false; // dont recheck for more layers
                handler.Synchronous = false;
                handler.ReadFile();
                go = new GeoObject(handler);
                go.Renderer = new RendererSimple();
                CreateLayerEntity(go, true);

              }
            }
            catch (Exception ex)
            {
              MessageBox.Show(ex.Message, "Gaia - Error when opening the GML", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
          }
        }
        else
        {
          DataRaster raster = go.Data as DataRaster;
          if (raster != null)
          {
            this.saveFileDialog1.Title = "Export map image to file";
            this.saveFileDialog1.Filter = "Bitmap (*.BMP)|*.BMP|Joint Photographic Experts Group (*.JPEG)|*.JPG;*.JPEG|Graphics Interchange Format (*.GIF)|*.GIF;*.GIFF|Portable Network Graphics (*.PNG)|*.PNG|Tag Image File Format (*.TIFF)|*.TIF;*.TIFF|Windows metafile (*.WMF)|*.WMF";
            this.saveFileDialog1.FilterIndex = 4;
            if (this.saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
              try
              {
                System.Drawing.Imaging.ImageFormat format;
                switch (this.saveFileDialog1.FilterIndex)
                {
                  case 1:
                    format = System.Drawing.Imaging.ImageFormat.Bmp;
                    break;
                  case 2:
                    format = System.Drawing.Imaging.ImageFormat.Jpeg;
                    break;
                  case 3:
                    format = System.Drawing.Imaging.ImageFormat.Gif;
                    break;
                  case 4:
                    format = System.Drawing.Imaging.ImageFormat.Png;
                    break;
                  case 5:
                    format = System.Drawing.Imaging.ImageFormat.Tiff;
                    break;
                  case 6:
                    format = System.Drawing.Imaging.ImageFormat.Wmf;
                    break;
                  default:
                    throw new ApplicationException("Unhandled image format");
                }
                if (raster.Map == null)
                  throw new ApplicationException("No data is available for export");
                Bitmap sourceBitmap = new Bitmap(raster.Map);
                sourceBitmap.Save(this.saveFileDialog1.FileName, format);
                sourceBitmap.Dispose();
              }
              catch (Exception ex)
              {
                MessageBox.Show(ex.Message, "Gaia - Error when exporting map image", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
              }
              try
              {
                if (openAfterSave)
                {
                  Process.Start(this.saveFileDialog1.FileName);
                }
              }
              catch (Exception ex)
              {
                MessageBox.Show(ex.Message, "Gaia - Error when opening the image", MessageBoxButtons.OK, MessageBoxIcon.Hand);
              }
            }
          }
          else
          {
            HandlerWCS handlerWCS = go.Handler as HandlerWCS;
            if(handlerWCS != null)
            {
              this.saveFileDialog1.Title = "Export coverage to file";
              this.saveFileDialog1.Filter = "";
              this.saveFileDialog1.FilterIndex = 1;
              SourceWCS source = (handlerWCS.Source as SourceWCS);
              if (source.Format.ToLower().Contains("tif"))
              {
                this.saveFileDialog1.Filter = "Tag Image File Format (*.TIFF)|*.TIF;*.TIFF";
              }
              else if (source.Format.ToLower().Contains("jp2"))
              {
                this.saveFileDialog1.Filter = "Jpeg 2000 (*.jp2)|*.jp2";
              }
              else if (source.Format.ToLower().Contains("dted"))
              {
                this.saveFileDialog1.Filter = "Digital Terrain Elevation Data (*.dted)|*.dted";
              }
              else if (source.Format.ToLower().Contains("dem"))
              {
                this.saveFileDialog1.Filter = "Digital Elevation Model (*.dem)|*.dem";
              }
              else if (source.Format.ToLower().Contains("hdf"))
              {
                this.saveFileDialog1.Filter = "Heirarchical Data Format (*.hdf)|*.hdf";
              }
              else if (source.Format.ToLower().Contains("raw"))
              {
                this.saveFileDialog1.Filter = "Raw imagery data (*.raw)|*.raw";
              }
              if (this.saveFileDialog1.Filter.Length == 0)
              {
                this.saveFileDialog1.Filter += "All Files (*.*)|*.*";
              }
              else
              {
                this.saveFileDialog1.Filter += "|All Files (*.*)|*.*";
              }
              if(this.saveFileDialog1.ShowDialog() == DialogResult.OK)
              {
                try
                {
                  handlerWCS.Synchronous = true;
                  handlerWCS.GetCoverage(this.saveFileDialog1.FileName);
                  handlerWCS.Synchronous = false;
                }
                catch (Exception ex)
                {
                  MessageBox.Show(ex.Message, "Gaia - Error when exporting coverage", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                  return;
                }
                try
                {
                  if (openAfterSave)
                  {
                    Process.Start(this.saveFileDialog1.FileName);
                  }
                }
                catch(Exception ex)
                {
                  MessageBox.Show(ex.Message, "Gaia - Error when opening the coverage", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
              }
            }
          }
        }
      }
      finally
      {
        this.Cursor = Cursors.Default; 
      }
    }

    // refresh map
    private void RedrawMap()
    {
      if (suspendMapRedraw)
        return;
      multiMap1.Redraw();
    }
    // refresh map
    private void RedrawMap(GeoObject go)
    {
      if (suspendMapRedraw)
        return;
      multiMap1.Redraw(go);
    }

    // refresh map, onlly mapnotes overlays
    private void RedrawMapOverlay()
    {
      if (suspendMapRedraw)
        return;
      multiMap1.Redraw(goMyNotes);
      multiMap1.Redraw(goOverlay);
    }

    // update info on extenders, in case extender draws on my notes
    private void UpdateMapWithExternalLayers()
    {
      UpdateMyNotesInMap();
      UpdateOverlayInMap();
    }

    private void multiMap1_MapProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
    {
      if (IsDisposed)
        return;
      if (InvokeRequired)
      {
        this.BeginInvoke(new ProgressChangedEventHandler(multiMap1_MapProgressChanged), sender, e);
        return;
      }
      toolStripProgressBar1.Maximum = 100;
      toolStripProgressBar1.Value = e.ProgressPercentage;
      toolStripProgressBar1.Visible = e.ProgressPercentage < toolStripProgressBar1.Maximum;
    }

    private void multiMap1_MapDoneRendering(object sender, EventArgs e)
    {
      if (IsDisposed)
        return;
      if (InvokeRequired)
      {
        this.BeginInvoke(new EventHandler(multiMap1_MapDoneRendering), sender, e);
        return;
      }
      pictureBoxSplashImage.Visible = Gaia.Properties.Settings.Default.SplashImageShow &&
                                      !(multiMap1.Layers.Count > 0);
      // do last
      AddNewBBox();
    }

    private void multiMap1_LayerUpdated(object sender, DraneVio.Windows.Forms.LayerUpdatedEventArgs e)
    {
      if (IsDisposed)
        return;
      if (InvokeRequired)
      {
        this.BeginInvoke(new DraneVio.Windows.Forms.LayerUpdatedEventHandler(multiMap1_LayerUpdated), sender, e);
        return;
      }
      UpdateLayerEntityThumbnail(e.Layer);
    }

    private void multiMap1_InfoClicked(object sender, MouseEventArgs e)
    {
      // determine if the click was over a note
      CoordinatesTransform ct = new CoordinatesTransform(multiMap1.BBox, multiMap1.Width, multiMap1.Height);
      DataFeatures featuresForInfo = goMyNotes.Data as DataFeatures;
      for (int index = featuresForInfo.Features.Count - 1; index >= 0; index--)
      {
        ItemNote currentNote = featuresForInfo.Features[index] as ItemNote;
        DraneVio.Geometries.Point notePoint = currentNote.Geometry.GeometryObject as DraneVio.Geometries.Point;
        SymbolNote symbolNote = currentNote.Symbol as SymbolNote;
        if (symbolNote != null && !symbolNote.DrawAsPoint && symbolNote.IsPointInPicture(notePoint, ct, e.X, e.Y))
        {
          // display zoomed in image
          if (currentNote.Media != null)
          {
            foreach (ItemElement media in currentNote.Media.Items)
            {
              if (media.Value is Image)
              {
                {
                  formNotePictureView.Picture = media.Value as Image;
                  formNotePictureView.TooltipText = currentNote.Text + "\n\n" + currentNote.Contact.Name + "\n" + currentNote.DateTime.ToLongDateString();
                  formNotePictureView.ShowDialog(this);
                  break; // only 1 picture
                }
              }
            }
          }
          return; // only 1 point at a time
        }
      }
      formLayersInfo.SetInfoCoords(e.X, e.Y, ct);

      // the layers info; show form
      if (!formLayersInfo.Visible)
      {
        formLayersInfo.Show(this);
      }
      formLayersInfo.UpdateFromSelectedLayer();
      formLayersInfo.Focus();
    }

    // for mapnotes tool, show or hide image (ItemElement) for ItemNote
    private void multiMap1_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      if (multiMap1.MapTool != DraneVio.Windows.Forms.MapTools.DRAGNOTE &&
          multiMap1.MapTool != DraneVio.Windows.Forms.MapTools.INFO)
        return;
      CoordinatesTransform ct = new CoordinatesTransform(multiMap1.BBox, multiMap1.Width, multiMap1.Height);
      ItemNote thisNote = GetNoteFromLocation(ct, e.X, e.Y);
      if (thisNote == null)
        return;
      // toggle
      SymbolNote symbolNote = thisNote.Symbol as SymbolNote;
      symbolNote.DrawAsPoint = !symbolNote.DrawAsPoint;
      ClearOverlay();
      currentlySelectedNote = null;
      RedrawMapOverlay();
    }

    // focus on map so that wheel zooming and panning can be on map
    private void multiMap1_MouseEnter(object sender, EventArgs e)
    {
      multiMap1.Select();
    }

    private void multiMap1_MouseWheel(object sender, MouseEventArgs e)
    {
      BoundingBox newBBox;
      if (multiMap1.EffectRunning)
        newBBox = multiMap1.EffectTargetBBox.Clone() as BoundingBox;
      else
        lock (multiMap1.BBox)
          newBBox = multiMap1.BBox.Clone() as BoundingBox;

      double width = newBBox.Width;
      double height = newBBox.Height;
      // move to point selected
      newBBox.MaxX = newBBox.MinX + ((width / multiMap1.Width) * e.X + width / 2);
      newBBox.MinX = newBBox.MinX + ((width / multiMap1.Width) * e.X - width / 2);
      newBBox.MinY = newBBox.MaxY - ((height / multiMap1.Height) * e.Y + height / 2);
      newBBox.MaxY = newBBox.MaxY - ((height / multiMap1.Height) * e.Y - height / 2);
      // relative delta
      newBBox.Shrink(newBBox.Width * 0.2 * e.Delta / 120.0);
      multiMap1.SetMapTo(newBBox);
    }
    
    private void multiMap1_MouseMove(object sender, MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // calculate the map region coordinates
      CoordinatesTransform ct = new CoordinatesTransform(multiMap1.BBox, multiMap1.Width, multiMap1.Height);
      double x = ct.TransformToRegionX(e.X);
      double y = ct.TransformToRegionY(e.Y);
      gaiaToExtendersEventsHandler.OnSetMouseLocation(new PositionEventArgs(x, y));
      toolStripStatusLabel2.Text = x.ToString("F04", Gaia.FormGaiaMain.nfiStatus) + "," +
                                   y.ToString("F04", Gaia.FormGaiaMain.nfiStatus);

      bool redraw = false;
      if (multiMap1.MapTool == DraneVio.Windows.Forms.MapTools.EDITNOTE ||
        multiMap1.MapTool == DraneVio.Windows.Forms.MapTools.DELETENOTE ||
        (multiMap1.MapTool == DraneVio.Windows.Forms.MapTools.DRAGNOTE && e.Button != MouseButtons.Left))
      {
        if (myNotesShowNotes < 2)
        {
          ItemNote selectedNote = GetNoteFromLocation(ct, e.X, e.Y);
          if (selectedNote != null)
          {
            if (object.ReferenceEquals(selectedNote, currentlySelectedNote))
            {
              redraw = false; // the same as previous
            }
            else
            {
              ClearOverlay();
              currentlySelectedNote = selectedNote;
              AddNoteFeatureToOverlay(selectedNote);
              redraw = true;
            }
          }
          else
          {
            redraw = ClearOverlay();
            currentlySelectedNote = null;
          }
        }
      }
      else if (multiMap1.MapTool == DraneVio.Windows.Forms.MapTools.DRAGNOTE &&
              e.Button == MouseButtons.Left &&
              currentlySelectedNote != null)
      {
        // move the note to where the pointer is
        DraneVio.Geometries.Point realPoint = currentlySelectedNote.Geometry.GeometryObject as DraneVio.Geometries.Point;
        realPoint.X = x;
        realPoint.Y = y;
        redraw = true;
      }

      if (redraw)
      {
        UpdateMapWithExternalLayers();
        RedrawMapOverlay();
      }
    }
    #region Toolstrip controls
    private void Document_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
    {
      try
      {
        if (multiMap1.Layers.Count == 0)
        {
          throw new ApplicationException("No data is available for printing");
        }
        else
        {
          multiMap1.GetImage(e.Graphics, multiMap1.BBox, multiMap1.Width, multiMap1.Height);
        }

      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Gaia - Error when printing the session", MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
    }

    private void toolStripButtonSaveGSF_Click(object sender, EventArgs e)
    {
      if ((layersContainer1.Layers.Count > 0) || (notesContainerMyNotes.Notes.Count > 0))
      {
        SaveCurrentViewToGsf(false);
      }
    }

    private void toolStripButtonLoadGSF_Click(object sender, EventArgs e)
    {
      if (!VerifySave())
        return;
      LoadGsf(true, null);
    }

    private bool VerifySave()
    {
      if (gsfChanged)
      {
        if (layersContainer1.Layers.Count > 0 || notesContainerMyNotes.Notes.Count > 0)
        {
          DialogResult dr =
          MessageBox.Show("Current session was not saved. Save session now?", "Gaia - Warning",
            MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
          if (dr == System.Windows.Forms.DialogResult.Yes)
          {
            return SaveCurrentViewToGsf(false);
          }
          else if (dr == System.Windows.Forms.DialogResult.Cancel)
          {
            return false;
          }
        }
      }
      return true;
    }

    #region Save GSF Methods
    /// <summary>
    /// Save all layers and notes to a GSF file using a SaveFileDialog.
    /// </summary>
    /// <returns>true if saved, false otherwise, including cancelled</returns>
    private bool SaveCurrentViewToGsf(bool saveAs)
    {
      try
      {
        this.Cursor = Cursors.WaitCursor;
        if (string.IsNullOrEmpty(gsfFileName) || saveAs)
        {
          saveFileDialog1.Title = "Save Geospatial Session File";
          saveFileDialog1.Filter = "Geospatial Session Files (*.gsf)|*.gsf|All Files (*.*)|*.*";
          if (saveFileDialog1.ShowDialog() == DialogResult.OK)
          {
            gsfFileName = saveFileDialog1.FileName;
            string title = System.IO.Path.GetFileNameWithoutExtension(gsfFileName);
            this.Text = title + " - " + gaiaTitle;
            // when saving, you should update the saved lists
            SaveRecentSessionsList();
          }
          else
          {
            return false;
          }
        }

        toolStripStatusLabel1.Text = "Saving to \"" + gsfFileName + "\"";
        toolStripProgressBar1.Visible = true;
        toolStripProgressBar1.Value = 0;
        toolStripProgressBar1.Maximum = 40;
        toolStripProgressBar1.PerformStep();
        Application.DoEvents();
        toolStripProgressBar1.PerformStep();

        GeoPackage package = new GeoPackage();
        GeoObjectList goListToSave = new GeoObjectList();

        goListToSave.AddRange(layersContainer1.Layers);
        RemoveTIFFfromLayers(goListToSave);
        // save My Notes
        if (goMyNotes != null && goMyNotes.Data!=null && goMyNotes.Data.HasData())
        {
          RemoveTIFFfromLayers(goListToSave);
        }
        goListToSave.Add(goMyNotes);
        package.SetData(goListToSave);        
        package.BBox = multiMap1.BBox;

        toolStripProgressBar1.PerformStep();
        package.Save(gsfFileName);
        toolStripProgressBar1.PerformStep();
        gsfChanged = false;
        toolStripStatusLabel1.Text = "Saved session to \"" + gsfFileName + "\"";
        return true;
      }
      catch (Exception ex)
      {
        toolStripStatusLabel1.Text = "Error saving Geospatial Session File";
        MessagesLog.Add("Error saving Geospatial Session File. Exception: " + ex.Message);
        MessageBox.Show(ex.Message, "Gaia - Error saving Geospatial Session File", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
        return false;
      }
      finally
      {
        this.Cursor = Cursors.Default;
        toolStripProgressBar1.Visible = false;
      }
    }

    private bool SaveCurrentLayersToGsf()
    {
      // layers only; save to a file
      try
      {
        this.Cursor = Cursors.WaitCursor;
        saveFileDialog1.Title = "Export Layers only to Geospatial Session File";
        saveFileDialog1.Filter = "Geospatial Session Files (*.gsf)|*.gsf|All Files (*.*)|*.*";
        if (saveFileDialog1.ShowDialog() != DialogResult.OK)
        {
          return false;
        }
        toolStripStatusLabel1.Text = "Exporting layers without notes to \"" + saveFileDialog1.FileName + "\"";
        toolStripProgressBar1.Visible = true;
        toolStripProgressBar1.Value = 0;
        toolStripProgressBar1.Maximum = 40;
        toolStripProgressBar1.PerformStep();
        Application.DoEvents();
        toolStripProgressBar1.PerformStep();
        GeoPackage package = new GeoPackage();
        GeoObjectList goListToSave = new GeoObjectList();
        goListToSave.AddRange(layersContainer1.Layers);
        RemoveTIFFfromLayers(goListToSave);
        package.SetData(goListToSave);
        package.BBox = multiMap1.BBox;
        toolStripProgressBar1.PerformStep();
        package.Save(saveFileDialog1.FileName);
        toolStripProgressBar1.PerformStep();
        toolStripStatusLabel1.Text = "Saved layers to \"" + saveFileDialog1.FileName + "\"";
        return true;
      }
      catch (Exception ex)
      {
        toolStripStatusLabel1.Text = "Error exporting layers to Geospatial Session File";
        MessagesLog.Add("Error exporting layers to Geospatial Session File. Exception: " + ex.Message);
        MessageBox.Show(ex.Message, "Gaia - Error exporting layers to Geospatial Session File", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
        return false;
      }
      finally
      {
        this.Cursor = Cursors.Default;
        toolStripProgressBar1.Visible = false;
      }
    }

    private bool SaveCurrentNotesToGsf()
    {
      // notes only; save to a file
      try
      {
        this.Cursor = Cursors.WaitCursor;
        saveFileDialog1.Title = "Export My Notes to Geospatial Session File";
        saveFileDialog1.Filter = "Geospatial Session Files (*.gsf)|*.gsf|All Files (*.*)|*.*";
        if (saveFileDialog1.ShowDialog() != DialogResult.OK)
        {
          return false;
        }

        toolStripStatusLabel1.Text = "Exporting My Notes to \"" + saveFileDialog1.FileName + "\"";
        toolStripProgressBar1.Visible = true;
        toolStripProgressBar1.Value = 0;
        toolStripProgressBar1.Maximum = 40;
        toolStripProgressBar1.PerformStep();
        Application.DoEvents();
        toolStripProgressBar1.PerformStep();
        GeoPackage package = new GeoPackage();
        GeoObjectList goListToSave = new GeoObjectList();

        goListToSave.Add(goMyNotes);
        package.SetData(goListToSave);
        package.BBox = multiMap1.BBox;

        toolStripProgressBar1.PerformStep();
        package.Save(saveFileDialog1.FileName);
        toolStripProgressBar1.PerformStep();
        toolStripStatusLabel1.Text = "Saved My Notes to \"" + saveFileDialog1.FileName + "\"";
        return true;
      }
      catch (Exception ex)
      {
        toolStripStatusLabel1.Text = "Error exporting My Notes to Geospatial Session File";
        MessagesLog.Add("Error exporting My Notes. Exception: " + ex.Message);
        MessageBox.Show(ex.Message, "Gaia - Error exporting My Notes to Geospatial Session File", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
        return false;
      }
      finally
      {
        this.Cursor = Cursors.Default;
        toolStripProgressBar1.Visible = false;
      }
    }
    #endregion
    #endregion
  }

}
