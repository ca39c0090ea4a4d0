/*
 * Draws a point-anchored note as a rounded body joined to its anchor pixel by a callout, with an
 * optional picture, text and info block inside and a point symbol at the anchor, and hit-tests
 * clicks against that same layout. Draw and DrawShadow convert the note's Point geometry to an
 * image pixel through the CoordinatesTransform and lay everything out from that pixel: the body
 * sits OffsetX to the right of it and OffsetY above it. The picture, text and info rectangles are
 * measured from the body's top-left corner, and the hit tests add the same offsets that Draw uses.
 * Draw paints the shadow first, then the body and its contents, then the point symbol on top.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DraneVio.Content.Features;
using DraneVio.Geometries;
using Point = DraneVio.Geometries.Point;

namespace DraneVio.Drawing
{
    /// <summary>
    /// This is a Symbol designed to draw an ItemNote from Content.Features.  It 
    /// allows drawing a note in a similar way that it is drawn in the MobileApp.
    /// </summary>
    [Serializable]
    public class SymbolNote : Symbol, ISymbolShadow, IDrawPen, IDrawBrush 
    {
        /// <summary>
        /// Gap in pixels that the constructor leaves between the picture and the text to its right,
        /// and between the picture and the info block below it; nothing else uses it.
        /// </summary>
        const int padding = 10;
        bool drawAsPoint = false;

        /// <summary>
        /// Pixels from the anchor pixel to the body's left edge (offsetX) and up to the body's
        /// bottom edge (offsetY); Draw, DrawShadow and every hit test add these to the transformed
        /// anchor.
        /// </summary>
        float offsetX;
        float offsetY;
        /// <summary>
        /// Sets where the callout rejoins the body's left side: Draw places that point calloutWidth
        /// - 10 pixels above the body's bottom edge.
        /// </summary>
        int calloutWidth;
        /// <summary>
        /// These rectangles are relative to the body's top-left corner, not to the anchor; Draw and
        /// the IsPointIn methods add (ix + offsetX, iy - offsetY - height) before using them.
        /// </summary>
        Rectangle pictureRegion;
        Rectangle infoRegion;
        Rectangle textRegion;

        /// <summary>
        /// Visibility switches read by Draw, DrawShadow and the hit tests; with showNote off and
        /// showPointSymbol on, only the point symbol is drawn and hit-tested.
        /// </summary>
        bool showPicture = true;
        bool showInfo = true;
        bool showText = true;
        bool showNote = true;
        bool showPointSymbol = true;
        /// <summary>
        /// The constructor replaces these starting values with 200 by 120.
        /// </summary>
        int width = 300;
        int height = 250;

        /// <summary>
        /// Drawn at the anchor pixel; this note disposes it in Dispose and gives each copy its own
        /// in Clone.
        /// </summary>
        SymbolPoint pointSymbol = null;
        Font textFont;
        Font infoFont;
        Color textColor;
        Color infoColor;
        PictureLayout pictureLayout;

        /// <summary>
        /// Hold the pen and brush behind DrawPen and DrawBrush; Clone gives each copy its own
        /// wrappers.
        /// </summary>
        protected SerializablePen serializablePen = new SerializablePen();
        protected SerializableBrush serializableBrush = new SerializableBrush();

        public SymbolNote()
        {            
            // The default layout puts the body 30 pixels right of the anchor and 80 pixels above
            // it.
            width = 200;
            height = 120;
            calloutWidth = 20;
            offsetX = 30;
            offsetY = 80;

            pictureLayout = PictureLayout.Zoom;
            pictureRegion = new Rectangle(0, 0, 64, 64);            
            // Text fills the width beside the picture and info fills the height below it: with
            // width 200, height 120 and a 64-pixel picture, textRegion is (74, 0, 126, 120) and
            // infoRegion is (0, 74, 64, 46). They are computed only here, so later changes to
            // Width or Height do not resize them.
            textRegion = new Rectangle(pictureRegion.Width + padding, 0, width - (pictureRegion.Width + padding), height);
            infoRegion = new Rectangle(0, pictureRegion.Height + padding, pictureRegion.Width, height - pictureRegion.Height - padding);

            textFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
            infoFont = new Font(FontFamily.GenericSansSerif, 7, FontStyle.Regular);
            textColor = Color.Black;
            infoColor = Color.DarkBlue;

            // Assigned through the properties so that the wrappers hold the pen and brush.
            DrawBrush = new SolidBrush(Color.PowderBlue);
            DrawPen = new Pen(Color.Black, 1);

            // The default point symbol is a red pushpin with a black outline.
            pointSymbol = new SymbolPointSimple();
            pointSymbol.DrawBrush = new SolidBrush(Color.Red);
            pointSymbol.DrawPen = new Pen(Color.Black, 1);
            ((SymbolPointSimple)pointSymbol).Style = GenericPointStyles.PUSHPIN1;
        }

        /// <summary>
        /// Describe whether to draw the symbol as a simple point instead of as a note
        /// </summary>
        public bool DrawAsPoint
        {
            get { return drawAsPoint; }
            set { drawAsPoint = value; }
        }

        /// <summary>
        /// the x location of the mouse from the point pushpin location (which should be pixel 1,1)
        /// </summary>
        public virtual float OffsetX
        {
            get { return offsetX; }
            set { offsetX = value; }
        }

        /// <summary>
        /// the y location of the mouse from the point pushpin location (which should be pixel 1,1)
        /// </summary>
        public virtual float OffsetY
        {
            get { return offsetY; }
            set { offsetY = value; }
        }

        public int CalloutWidth
        {
            get { return calloutWidth; }
            set { calloutWidth = value; }
        }

        /// <summary>
        /// Get the region in image space that is taken up by the entire note body.
        /// </summary>
        public Rectangle NoteBodyRegion
        {
            get
            {
                // The body's top is offsetY + height above the anchor, so its y is negative: with
                // the defaults this is (30, -200, 200, 120), covering x 30 to 229 and y -200 to
                // -81 relative to the anchor. The outline that Draw paints reaches 10 pixels past
                // this rectangle on each side.
                return new Rectangle((int)offsetX, (int)(-(offsetY + height)), width, height);
            }
        }

        /// <summary>
        /// Assigning a rectangle here replaces the constructor's layout; each rectangle is still
        /// measured from the body's top-left corner.
        /// </summary>
        public Rectangle PictureRegion
        {
            get { return pictureRegion; }
            set { pictureRegion = value; }
        }

        public Rectangle InfoRegion
        {
            get { return infoRegion; }
            set { infoRegion = value; }
        }

        public Rectangle TextRegion
        {
            get { return textRegion; }
            set { textRegion = value; }
        }

        /// <summary>
        /// Determine if the picture will be drawn in the note body
        /// </summary>
        public bool ShowPicture
        {
            get { return showPicture; }
            set { showPicture = value; }
        }

        /// <summary>
        /// Determine if the info (date/time etc) will be drawn in the note body
        /// </summary>
        public bool ShowInfo
        {
            get { return showInfo; }
            set { showInfo = value; }
        }

        /// <summary>
        /// Determine if the text will be drawn in the note body
        /// </summary>
        public bool ShowText
        {
            get { return showText; }
            set { showText = value; }
        }      

        public SymbolPoint PointSymbol
        {
            get { return pointSymbol; }
            set { pointSymbol = value; }
        }

        public bool ShowNote
        {
            get { return showNote; }
            set { showNote = value; }
        }

        public bool ShowPointSymbol
        {
            get { return showPointSymbol; }
            set { showPointSymbol = value; }
        }

        public Font TextFont
        {
           get { return textFont; }
           set { textFont = value; }
        }

        public Font InfoFont
        {
           get { return infoFont; }
           set { infoFont = value; }
        }

        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        public Color InfoColor
        {
           get { return infoColor; }
           set { infoColor = value; }
        }

        /// <summary>
        /// Width and Height resize the body used by Draw, DrawShadow and NoteBodyRegion, but not
        /// the picture, text or info rectangles.
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }


        #region ISymbol Members

        /// <summary>
        /// The point here is in the coordinate space of the feature
        /// Thus, we need to convert it to image space to draw it.
        /// </summary>
        /// <param name="point">This must be a Point</param>
        public override bool IsPointInSymbol(IGeometry point, CoordinatesTransform ct, int x, int y)
        {
            // The click is compared in pixels relative to the anchor pixel, so NoteBodyRegion can
            // be used without moving it. Example: anchor at (100, 300) and a click at (150, 150)
            // give (50, -150), which lies inside the default (30, -200, 200, 120), so the result
            // is true.
            Point p = point as Point;
            if (p == null)
            {
                throw new DraneVioException("point must be of Point type");
            }

            int ix = ct.TransformToImageX(p.X);
            int iy = ct.TransformToImageY(p.Y);

            // A hidden note, point mode or a click outside the body falls back to the point
            // symbol's own test, so a click on the pushpin still counts; with no visible point
            // symbol the result is false.
            if (!showNote || drawAsPoint || !NoteBodyRegion.Contains(x - ix,y - iy))
            {
                if (showPointSymbol && pointSymbol != null)
                {
                    return pointSymbol.IsPointInSymbol(point, ct, x, y);
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Determine if the indicated point is in the picture area of the note body
        /// </summary>
        public bool IsPointInPicture(Point point, CoordinatesTransform ct, int x, int y)
        {
            // This method takes a Point directly and only checks it for null.
            Point p = point;
            if (p == null)
            {
                throw new DraneVioException("point must be of Point type");
            }

            if (!showPicture)
            {
                return false;
            }

            int ix = ct.TransformToImageX(p.X);
            int iy = ct.TransformToImageY(p.Y);

            Rectangle r = PictureRegion;
            // Subtracting the anchor, offsetX and the body's top (iy - offsetY - height) makes the
            // click relative to the body's top-left corner, where PictureRegion is measured.
            // Example with the defaults: anchor (100, 300) and click (140, 110) give (10, 10),
            // inside (0, 0, 64, 64).
            if (r.Contains(x - (int)offsetX - ix, y - (iy - (int)offsetY - height)))
            {
                // The click must also lie inside the body, so any part of the region set outside
                // the body does not count.
                return NoteBodyRegion.Contains(x-ix, y-iy);
            }

            return false;
        }

        /// <summary>
        /// Determine if the indicated point is in the info area of the note body
        /// </summary>
        public bool IsPointInInfo(Point point, CoordinatesTransform ct, int x, int y)
        {
            Point p = point;
            if (p == null)
            {
                throw new DraneVioException("point must be of Point type");
            }

            if (!showInfo)
            {
                return false;
            }

            int ix = ct.TransformToImageX(p.X);
            int iy = ct.TransformToImageY(p.Y);

            Rectangle r = InfoRegion;
            // Same test as IsPointInPicture, against InfoRegion and gated by showInfo.
            if (r.Contains(x - (int)offsetX - ix, y - (iy - (int)offsetY - height)))
            {
                return NoteBodyRegion.Contains(x - ix, y - iy);
            }

            return false;
        }

        /// <summary>
        /// Determine if the indicated point is in the text area of the note body
        /// </summary>
        public bool IsPointInText(Point point, CoordinatesTransform ct, int x, int y)
        {
            Point p = point;
            if (p == null)
            {
                throw new DraneVioException("point must be of Point type");
            }

            if (!showText)
            {
                return false;
            }

            int ix = ct.TransformToImageX(p.X);
            int iy = ct.TransformToImageY(p.Y);

            Rectangle r = TextRegion;
            // Same test against TextRegion, gated by showText.
            if (r.Contains(x - (int)offsetX - ix, y - (iy - (int)offsetY - height)))
            {
                return NoteBodyRegion.Contains(x - ix, y - iy);
            }

            return false;
        }

        /// <summary>
        /// Determine how the picture should be laid out in the note
        /// </summary>
        public PictureLayout PictureLayout
        {
            get { return pictureLayout; }
            set { pictureLayout = value; }
        }

        /// <summary>
        /// The pen used to draw the symbol.
        /// </summary>
        public virtual Pen DrawPen
        {
           get { return serializablePen.Pen; }
           set 
           {
              // The wrapper is disposed before it takes the new pen, so whatever it held is
              // released first.
              serializablePen.Dispose();
              serializablePen.Pen = value; 
           }
        }

        /// <summary>
        /// Convenience function to get the color underlying the DrawPen
        /// </summary>
        public virtual Color PenColor
        {
           get 
           {
              Color c = Color.Empty;

              // A null pen gives Color.Empty; a solid pen gives its color and a hatched pen its
              // foreground color; any other brush type gives Color.Empty.
              if(DrawPen == null)
              {
                 return c;
              }

              SolidBrush sb = DrawPen.Brush as System.Drawing.SolidBrush;
              if (sb != null)
              {
                 return sb.Color;
              }

              HatchBrush hb = DrawPen.Brush as HatchBrush;
              if (hb != null)
              {
                 return hb.ForegroundColor;
              }
              return Color.Empty;
           }
           set 
           {
              // A missing pen, or one equal to Pens.Transparent, keeps its color.
              if(DrawPen == null || DrawPen.Equals(Pens.Transparent))
              {
                 return;
              }

              HatchBrush hb = DrawPen.Brush as HatchBrush;
              if (hb != null)
              {
                 // A hatched pen is rebuilt with the same hatch style and width, the new
                 // foreground and an empty background; DrawPen.Width is read before the assignment
                 // replaces the pen, and the old hatch brush is disposed afterwards.
                 DrawPen = new Pen(new HatchBrush(hb.HatchStyle, value, Color.Empty), DrawPen.Width);
                 hb.Dispose();
                 return;
              }

              // Any other pen changes color in place.
              DrawPen.Color = value;
           }
        }

        /// <summary>
        /// Convenience function to get the width underlying the DrawPen
        /// </summary>
        public virtual float PenWidth
        {
           get 
           {
              // With no pen the width reads as 0, and the setter does nothing.
              if(DrawPen != null)
              {
                 return DrawPen.Width;
              }

              
              return 0;
           }
           set 
           {
              if(DrawPen != null)
              {
                 DrawPen.Width = value;
              }
           }
        }

        /// <summary>
        /// The brush used to fill the symbol.
        /// </summary>
        public virtual Brush DrawBrush
        {
           get { return serializableBrush.Brush; }
           set 
           {
              // Same release-then-store order as DrawPen.
              serializableBrush.Dispose();
              serializableBrush.Brush = value; 
           }
        }

        /// <summary>
        /// Convenience function to get the color underlying the fill of the DrawBrush
        /// </summary>
        public virtual Color BrushColor
        {
           get 
           {
              // A gradient brush reports the first of its two LinearColors as its color.
              SolidBrush sb = DrawBrush as System.Drawing.SolidBrush;
              if (sb != null)
              {
                 return sb.Color;
              }

              HatchBrush hb = DrawBrush as HatchBrush;
              if (hb != null)
              {
                 return hb.ForegroundColor;
              }

              LinearGradientBrush lb = DrawBrush as LinearGradientBrush;
              if (lb != null)
              {
                 return lb.LinearColors[0];
              }
              return Color.Empty;
           }
           set 
           {
              SolidBrush sb = DrawBrush as System.Drawing.SolidBrush;
              if (sb != null)
              {
                 // A solid brush is recolored in place unless it equals Brushes.Transparent, which
                 // is left as it is.
                 if (!sb.Equals(Brushes.Transparent))
                 {
                    sb.Color = value;
                 }
                 return;
              }

              HatchBrush hb = DrawBrush as HatchBrush;
              if (hb != null)
              {
                 // A hatch brush is replaced by one with the same style, the same background and
                 // the new foreground, and the old brush is disposed.
                 DrawBrush = new HatchBrush(hb.HatchStyle, value, hb.BackgroundColor);
                 hb.Dispose();
                 return;
              }

              LinearGradientBrush lb = DrawBrush as LinearGradientBrush;
              if (lb != null)
              {
                 // A gradient is replaced by a horizontal (angle 0) one over the same rectangle,
                 // running from the new color to the old end color; for example, a White-to-Blue
                 // gradient set to Red becomes Red-to-Blue.
                 DrawBrush = new LinearGradientBrush(lb.Rectangle, value, lb.LinearColors[1], 0f);
                 return;
              }
           }
        }

        /// <summary>
        /// Convenience function to get the background color underlying the fill of the DrawBrush
        /// </summary>
        public virtual Color BrushBackgroundColor
        {
           get 
           {
              // A solid brush has no background, so it gives Color.Empty; a hatch brush gives its
              // background and a gradient gives its second color.
              SolidBrush sb = DrawBrush as System.Drawing.SolidBrush;
              if (sb != null)
              {
                 return Color.Empty;
              }

              HatchBrush hb = DrawBrush as HatchBrush;
              if (hb != null)
              {
                 return hb.BackgroundColor;
              }

              LinearGradientBrush lb = DrawBrush as LinearGradientBrush;
              if (lb != null)
              {
                 return lb.LinearColors[1];
              }
              return Color.Empty;
           }
           set 
           {
              Brush b = DrawBrush;

              SolidBrush sb = DrawBrush as System.Drawing.SolidBrush;
              if (sb != null)
              {
                 // A solid brush has no background to set, so the value is ignored.
                 return;
              }

              HatchBrush hb = DrawBrush as HatchBrush;
              if (hb != null)
              {                 
                 // Rebuilt with the same style and foreground, and the old brush is disposed.
                 DrawBrush = new HatchBrush(hb.HatchStyle, hb.ForegroundColor, value);
                 hb.Dispose();
                 return;
              }

              LinearGradientBrush lb = DrawBrush as LinearGradientBrush;
              if (lb != null)
              {
                 // Rebuilt as a horizontal gradient that keeps the start color and takes the new
                 // end color.
                 DrawBrush = new LinearGradientBrush(lb.Rectangle, lb.LinearColors[0], value, 0f);
              }
           }
        }

        /// <summary>
        /// itemNote must be an ItemNote whose geometry is a Point
        /// </summary>
        public override void Draw(Graphics graphics, object itemNote, CoordinatesTransform ct)
        {
            // Both checks throw before anything is drawn, so a bad item leaves the graphics
            // untouched.
            ItemNote itemNoteObj = itemNote as ItemNote;
            if (itemNoteObj == null)
            {
                throw new DraneVioException("itemNote parameter must be of type ItemNote");
            }

            Point point = itemNoteObj.Geometry.GeometryObject as Point;
            if (point == null)
            {
                throw new DraneVioException("The geometry of the itemNote must be of type Point");
            }

            // The shadow goes first so that the body and point symbol paint over it.
            if (UseShadowWithDraw)
            {
                DrawShadow(graphics, itemNote, ct);
            }

            // In point mode, or when the note is hidden but the point symbol is shown, only the
            // point symbol is drawn and the method returns. With showNote and showPointSymbol both
            // off outside point mode, neither branch runs and nothing below draws.
            if (drawAsPoint || (showPointSymbol && !showNote))
            {
                if (pointSymbol != null)
                {
                    pointSymbol.Draw(graphics, point, ct);
                }
                return;
            }
            else if (showNote)
            {
                //draw the note
                float ix = ct.TransformToImageX(point.X);
                float iy = ct.TransformToImageY(point.Y);

                System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

                // The outline runs 10 pixels outside the body rectangle. It goes from the right
                // end of the bottom edge leftward to the callout base at x = ix + offsetX, down to
                // the anchor, back up to the left edge, then up that edge. With the defaults and
                // the anchor at (100, 300) these points are (320, 230), (130, 230), (100, 300),
                // (120, 210) and (120, 110).
                PointF[] notePoints = new PointF[5];
                notePoints[0].X = ix + offsetX + width - 10;
                notePoints[0].Y = iy - offsetY + 10;
                notePoints[1].X = ix + offsetX;
                notePoints[1].Y = notePoints[0].Y;
                notePoints[2].X = ix;
                notePoints[2].Y = iy;
                notePoints[3].X = ix + offsetX - 10;
                notePoints[3].Y = iy - offsetY - calloutWidth + 10;
                notePoints[4].X = notePoints[3].X;
                notePoints[4].Y = iy - offsetY - height + 10;

                gp.AddLines(notePoints);
                // Each 40-by-40 arc rounds a corner with radius 20; in the example this one runs
                // from (120, 110) to (140, 90), where the top edge begins.
                gp.AddArc(notePoints[4].X, notePoints[4].Y - 20, 40, 40, 180, 90);

                // The same array is reused for the top and right edges: in the example (140, 90)
                // to (320, 90), then (340, 110) down to (340, 210).
                notePoints[0].X = ix + offsetX + 10;
                notePoints[0].Y = iy - offsetY - height - 10;
                notePoints[1].X = ix + offsetX + width - 10;
                notePoints[1].Y = notePoints[0].Y;
                notePoints[2].X = ix + offsetX + width + 10;
                notePoints[2].Y = iy - offsetY - height + 10;
                notePoints[3].X = notePoints[2].X;
                notePoints[3].Y = iy - offsetY - 10;

                gp.AddLine(notePoints[0], notePoints[1]);
                gp.AddArc(notePoints[1].X - 20, notePoints[1].Y, 40, 40, 270, 90);
                gp.AddLine(notePoints[2], notePoints[3]);
                // This last arc ends at (320, 230), the first point of the path, so the drawn
                // outline meets itself.
                gp.AddArc(notePoints[3].X - 40, notePoints[3].Y - 20, 40, 40, 0, 90);

                graphics.FillPath(DrawBrush, gp);
                graphics.DrawPath(DrawPen, gp);


                Rectangle note = NoteBodyRegion;
                note.Offset((int)ix, (int)iy);

                // The picture rectangle is moved from body-relative coordinates to image pixels by
                // adding the body's top-left corner, which is (130, 100) in the example.
                Rectangle r = pictureRegion;
                r.Offset((int)(ix + offsetX), (int)(iy - offsetY - height));
                Rectangle i = infoRegion;
                i.Offset((int)(ix + offsetX), (int)(iy - offsetY - height));

                if (showPicture)
                {
                    //draw an erase background 
                    graphics.FillRectangle(Brushes.White, r);

                    
                    // Only the first item whose value is an Image is drawn; with no media or no
                    // image, the area stays white inside its gray frame.
                    if (itemNoteObj.Media != null)
                    {
                        foreach (ItemElement ie in itemNoteObj.Media.Items)
                        {
                            if (ie.Value is System.Drawing.Image)
                            {
                                System.Drawing.Image image = ie.Value as System.Drawing.Image;

                                switch (pictureLayout)
                                {
                                    case PictureLayout.Stretch:
                                        graphics.DrawImage(image, r);
                                        break;
                                    case PictureLayout.Zoom:
                                        {
                                            //maintain aspect ratio
                                            int width;
                                            int height;
                                            // The smaller of the two scale factors fits the whole
                                            // image inside r and keeps its aspect ratio, and the
                                            // result is centered. Example: for r of 64 by 64 and
                                            // an image of 320 by 160, ratio1 is 0.2 and ratio2 is
                                            // 0.4, so the image is drawn at 64 by 32 with a
                                            // vertical offset of 16.
                                            double ratio1 = (double)r.Width / (double)image.Width;
                                            double ratio2 = (double)r.Height / (double)image.Height;
                                            if (ratio1 < ratio2)
                                            {
                                                width = (int)(ratio1 * image.Width);
                                                height = (int)(ratio1 * image.Height);
                                            }
                                            else
                                            {
                                                width = (int)(ratio2 * image.Width);
                                                height = (int)(ratio2 * image.Height);
                                            }
                                            Rectangle dRect = new Rectangle(r.X, r.Y, r.Width, r.Height);
                                            dRect.X += r.Width / 2 - width / 2;
                                            dRect.Y += r.Height / 2 - height / 2;
                                            dRect.Width = width;
                                            dRect.Height = height;
                                            graphics.DrawImage(image, dRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
                                        }
                                        break;
                                    case PictureLayout.Center:
                                        // Center takes an r-sized source window from the middle of
                                        // the image at full scale; for a 320 by 160 image and a 64
                                        // by 64 area that window starts at (128, 48). Images
                                        // smaller than the area give negative source coordinates.
                                        graphics.DrawImage(image, r, (image.Width / 2) - (r.Width / 2), (image.Height / 2) - (r.Height / 2), r.Width, r.Height, GraphicsUnit.Pixel);
                                        break;
                                    case PictureLayout.None:
                                        // None crops an r-sized piece from the image's top-left
                                        // corner at full scale.
                                        graphics.DrawImage(image, r, 0, 0, r.Width, r.Height, GraphicsUnit.Pixel);
                                        break;
                                    default:
                                        break;
                                }

                                //only care about the first image
                                break;
                            }
                        }
                    }
                    // The gray frame is drawn after the image so it stays visible over it.
                    graphics.DrawRectangle(Pens.Gray, r);
                }
                gp.Dispose();

                if (showText)
                {
                    // The text rectangle is moved to image pixels in the same way as the picture;
                    // GenericTypographic lays the text out without the default format's extra
                    // padding.
                    RectangleF rf = new RectangleF(textRegion.X, textRegion.Y, textRegion.Width, textRegion.Height);
                    rf.Offset((int)(ix + offsetX), (int)(iy - offsetY - height));
                    graphics.DrawString(itemNoteObj.Text, TextFont, new SolidBrush(textColor), rf, StringFormat.GenericTypographic);
                }

                if (showInfo)
                {
                    // The info text is the contact's name when there is one, then the short date
                    // and short time, each on its own line and formatted for the current culture.
                    string info = "";
                    if (itemNoteObj.Contact != null)
                    {
                        info = itemNoteObj.Contact.Name + "\n";
                    }
                    info += itemNoteObj.DateTime.ToShortDateString() + "\n";
                    info += itemNoteObj.DateTime.ToShortTimeString() + "\n";

                    // infoStringFormat is static and shared by every SymbolNote, so these flag
                    // changes carry over to all of them; the flags in force at DrawString are
                    // NoWrap.
                    infoStringFormat.FormatFlags = StringFormatFlags.NoClip;
                    RectangleF info2 = new RectangleF(infoRegion.X, infoRegion.Y, infoRegion.Width, infoRegion.Height);
                    info2.Offset((int)(ix + offsetX), (int)(iy - offsetY - height));
                    infoStringFormat.FormatFlags = StringFormatFlags.NoWrap;
                    graphics.DrawString(info, InfoFont, new SolidBrush(infoColor), info2, infoStringFormat);
                }
                
            }

            // The point symbol is drawn last, above the note and the tip of its callout.
            if (showPointSymbol && pointSymbol != null)
            {
                pointSymbol.Draw(graphics, point, ct); //point data
            }
        }


        /// <summary>
        /// A single StringFormat shared by all instances; Draw sets its flags before each info
        /// draw.
        /// </summary>
        static StringFormat infoStringFormat = new StringFormat();


        /// <summary>
        /// Draw just the shadow of the symbol, not the actual symbol
        /// </summary>
        public void DrawShadow(Graphics graphics, object itemNote, CoordinatesTransform ct)
        {
            // Validation matches Draw, so both methods accept and reject the same items.
            ItemNote itemNoteObj = itemNote as ItemNote;
            if (itemNoteObj == null)
            {
                throw new DraneVioException("itemNote parameter must be of type ItemNote");
            }

            Point point = itemNoteObj.Geometry.GeometryObject as Point;
            if (point == null)
            {
                throw new DraneVioException("The geometry of the itemNote must be of type Point");
            }

            float x;
            float y;
            if (point != null)
            {
                x = ct.TransformToImageX(point.X);
                y = ct.TransformToImageY(point.Y);
            }
            else
            {
                throw new DraneVioException("Parameter geometry must be of type Point or an ItemGeometry with a similar geometry reference");
            }

            // The branching mirrors Draw: in point mode, or with the note hidden and the point
            // symbol shown, only the point symbol's shadow is drawn, and only if that symbol
            // implements ISymbolShadow.
            if (drawAsPoint || (showPointSymbol && !showNote))
            {
                if (pointSymbol is ISymbolShadow)
                {
                    ((ISymbolShadow)pointSymbol).DrawShadow(graphics, point, ct);
                }
                return;
            }
            else if (showNote)
            {
                //draw the note shadow
                PointF[] shadowPoints = new PointF[9];

                // The shadow is the note outline flattened and slanted. Each point's height above
                // the anchor is halved, and the point is moved right by half of that halved
                // height, so the shape leans away from the anchor. Example with the defaults: the
                // first point sits 35 pixels above the anchor, where the outline's sits 70 above,
                // and x + 237.5 across.
                shadowPoints[0].Y = y - (offsetY - 10) / 2;
                shadowPoints[0].X = x + offsetX + width - 10 - ((shadowPoints[0].Y - y) / 2);
                shadowPoints[1].Y = shadowPoints[0].Y;
                shadowPoints[1].X = x + offsetX - ((shadowPoints[1].Y - y) / 2);
                shadowPoints[2].Y = y;
                shadowPoints[2].X = x;
                shadowPoints[3].Y = y - (offsetY + calloutWidth - 10) / 2;
                shadowPoints[3].X = x + offsetX - 10 - ((shadowPoints[3].Y - y) / 2);
                shadowPoints[4].Y = y - (offsetY + height - 10) / 2;
                shadowPoints[4].X = x + offsetX - 10 - ((shadowPoints[4].Y - y) / 2);

                shadowPoints[5].Y = y - (offsetY + height + 10) / 2;
                shadowPoints[5].X = x + offsetX + 2 - ((shadowPoints[5].Y - y) / 2);
                shadowPoints[6].Y = shadowPoints[5].Y;
                shadowPoints[6].X = x + offsetX + width - 10 - ((shadowPoints[6].Y - y) / 2);
                shadowPoints[7].Y = y - (offsetY + height - 10) / 2;
                shadowPoints[7].X = x + offsetX + width + 2 - ((shadowPoints[7].Y - y) / 2);
                shadowPoints[8].Y = y - (offsetY + 10) / 2;
                shadowPoints[8].X = x + offsetX + width + 2 - ((shadowPoints[8].Y - y) / 2);

                System.Drawing.Drawing2D.GraphicsPath gps = new System.Drawing.Drawing2D.GraphicsPath();
                // A closed cardinal spline with a small tension stays close to the straight
                // segments and only softens the corners; the fill is black with a low alpha.
                gps.AddClosedCurve(shadowPoints, 0.08f);
                graphics.FillPath(new SolidBrush(Color.FromArgb(0x10000000)), gps);
                gps.Dispose();
            }
            // The point symbol's shadow is drawn after the note's so it lies above it.
            if (showPointSymbol && pointSymbol is ISymbolShadow)
            {
                ((ISymbolShadow)pointSymbol).DrawShadow(graphics, point, ct);
            }
        }

        /// <summary>
        /// When true, Draw calls DrawShadow first; when it is false, DrawShadow can still be called
        /// on its own.
        /// </summary>
        bool useShadowWithDraw = true;
        public bool UseShadowWithDraw
        {
            get
            {
                return useShadowWithDraw;
            }
            set
            {
                useShadowWithDraw = value;
            }
        }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            // MemberwiseClone copies the flags, offsets, colors and regions by value. The pen and
            // brush wrappers, fonts and point symbol are then replaced with their Clone results,
            // so the copy does not share those references with the original.
            SymbolNote sm = this.MemberwiseClone() as SymbolNote;
            sm.serializablePen = serializablePen.Clone() as SerializablePen;
            sm.serializableBrush = serializableBrush.Clone() as SerializableBrush;
            if (textFont != null)
            {
                sm.TextFont = textFont.Clone() as Font;
            }
            if (infoFont != null)
            {
                sm.InfoFont = infoFont.Clone() as Font;
            }
            if (pointSymbol != null)
            {
                sm.PointSymbol = pointSymbol.Clone() as SymbolPoint;
            }
            return sm;
        }

        #endregion

        public override void Dispose()
        {
            // Releases the pen and brush wrappers, both fonts and the point symbol; Clone gave
            // each copy its own fonts and point symbol, so disposing one copy leaves the other's
            // alone.
            serializablePen.Dispose();
            serializableBrush.Dispose();
            if (textFont != null)
            {
                textFont.Dispose();
            }
            if (infoFont != null)
            {
                infoFont.Dispose();
            }
            if (pointSymbol != null)
            {
                pointSymbol.Dispose();
            }
        }
    }
}
