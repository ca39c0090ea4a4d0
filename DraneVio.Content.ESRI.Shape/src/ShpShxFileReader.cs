/*
 * Reads geometry records from a shapefile's .shp file, using the .shx index to find each record,
 * and for each record builds a "Geometry" ItemMember child, preceded by a "BBox" child for types
 * that store a box. Callers open both files with OpenFile, read the headers once with
 * ReadFileHeader, then call ReadRecHeader and ReadRecContent for each record, and finish with
 * CloseFile. ReadRecHeader moves the index reader forward one entry and moves the main reader to
 * the record. ReadRecContent continues from that position and uses the stored record length to
 * tell whether M values are present. Big-endian fields pass through SwapEndian32, and everything
 * else is read little-endian.
 */
using System;
using System.IO;
using DraneVio;
using DraneVio.Geometries;
using DraneVio.Content.Features;

namespace DraneVio.Content.ESRI.Shape
{
    /// <summary>
    /// Implements the FileReaderBase steps over a pair of binary readers and appends all geometry
    /// to the ItemMember passed in; most errors found in the data are added to MessagesLog and then
    /// thrown.
    /// </summary>
    internal class ShpShxFileReader : FileReaderBase
    {
        #region member variables

        /// <summary>
        /// Both are null while the files are closed. OpenFile sets them, and on the failures it
        /// detects itself it leaves neither open; CloseFile closes and clears them.
        /// </summary>
        private BinaryReader m_shpReader = null, m_shxReader = null;

        /// <summary>
        /// Both headers are filled by ReadFileHeader and must agree. The main header's ShapeType is
        /// the type that every non-null record must carry.
        /// </summary>
        private ShpShxFileHeader m_shpHeader, m_shxHeader;

        /// <summary>
        /// Holds the header of the record being read, filled by ReadRecHeader. Offset and Length
        /// are in bytes, and Length counts the content after the eight-byte record header, which
        /// the Z and M checks compare against.
        /// </summary>
        private ShapeRecordHeader m_recHeader;

        #endregion

        #region C'Tor

        public ShpShxFileReader() : base() { }

        #endregion

        #region FileReaderBase implementation

        /// <summary>
        /// Reads the 100-byte header of each file, checks that they agree, derives NumberOfRecords
        /// from the index size and copies the main file's X/Y extent into output.BBox. It leaves
        /// the index reader on its first entry, which ReadRecHeader relies on.
        /// </summary>
        public override void ReadFileHeader(ref DataFeatures output)
        {
            // Returns without reading when the readers have not been opened or have been cleared
            // by CloseFile.
            if (m_shpReader == null && m_shxReader == null)
                return;

            // Starting from byte 0 lets the header be read again after records have been read.
            m_shpReader.BaseStream.Seek(0, SeekOrigin.Begin);
            // The file code and file length are big-endian, so they are swapped; the version,
            // shape type and box that follow are little-endian and read as they are.
            m_shpHeader.FileCode = SwapEndian32(m_shpReader.ReadInt32());
            // Skips the five unused 4-byte integers (20 bytes) between the file code and the file
            // length.
            m_shpReader.BaseStream.Seek(5 * 4, SeekOrigin.Current);
            // The file length is counted in 16-bit words, not bytes.
            m_shpHeader.FileLength = SwapEndian32(m_shpReader.ReadInt32());
            m_shpHeader.Version = m_shpReader.ReadInt32();
            m_shpHeader.ShapeType = (EnumShapeType)m_shpReader.ReadInt32();
            // The extent is stored as X min, Y min, X max and Y max, followed by the Z and M
            // ranges; these eight doubles end the header at byte 100.
            m_shpHeader.BBXMin = m_shpReader.ReadDouble();
            m_shpHeader.BBYMin = m_shpReader.ReadDouble();
            m_shpHeader.BBXMax = m_shpReader.ReadDouble();
            m_shpHeader.BBYMax = m_shpReader.ReadDouble();
            m_shpHeader.BBZMin = m_shpReader.ReadDouble();
            m_shpHeader.BBZMax = m_shpReader.ReadDouble();
            m_shpHeader.BBMMin = m_shpReader.ReadDouble();
            m_shpHeader.BBMMax = m_shpReader.ReadDouble();

            // The index file begins with a header of the same layout, read the same way so that
            // the two can be compared.
            m_shxReader.BaseStream.Seek(0, SeekOrigin.Begin);
            m_shxHeader.FileCode = SwapEndian32(m_shxReader.ReadInt32());
            m_shxReader.BaseStream.Seek(5 * 4, SeekOrigin.Current);
            m_shxHeader.FileLength = SwapEndian32(m_shxReader.ReadInt32());
            m_shxHeader.Version = m_shxReader.ReadInt32();
            m_shxHeader.ShapeType = (EnumShapeType)m_shxReader.ReadInt32();
            m_shxHeader.BBXMin = m_shxReader.ReadDouble();
            m_shxHeader.BBYMin = m_shxReader.ReadDouble();
            m_shxHeader.BBXMax = m_shxReader.ReadDouble();
            m_shxHeader.BBYMax = m_shxReader.ReadDouble();
            m_shxHeader.BBZMin = m_shxReader.ReadDouble();
            m_shxHeader.BBZMax = m_shxReader.ReadDouble();
            m_shxHeader.BBMMin = m_shxReader.ReadDouble();
            m_shxHeader.BBMMax = m_shxReader.ReadDouble();

            // AreSimilar decides what must match between the two headers, and a mismatch stops
            // reading before any record is read.
            if (!ShpShxFileHeader.AreSimilar(m_shpHeader, m_shxHeader))
            {
                DraneVioException ex = new DraneVioException("The shape file and index file have incompatible headers");
                MessagesLog.Add(ex);
                throw ex;
            }

            // FileLength * 2 gives the index size in bytes, and after the 100-byte header each
            // entry takes 8 bytes (offset and length). Example: 70 words -> 140 bytes -> (140 -
            // 100) / 8 = 5 records.
            NumberOfRecords = (m_shxHeader.FileLength * 2 - 100) / 8;
            // Only the main file's X and Y extent is passed on; the Z and M ranges stay in the
            // header structs.
            output.BBox = new BoundingBox(m_shpHeader.BBXMin, m_shpHeader.BBYMin, m_shpHeader.BBXMax, m_shpHeader.BBYMax, "");
        }

        /// <summary>
        /// Reads the next 8-byte index entry, whose offset locates the record in the main file, and
        /// then reads the record number and content length there. Entries are taken in order from
        /// the index reader's current position, so calls must follow ReadFileHeader and run once
        /// per record, in sequence.
        /// </summary>
        public override void ReadRecHeader(ref ItemMember output, int index)
        {
            if (m_shpReader == null && m_shxReader == null)
                return;

            // The offset is stored big-endian in 16-bit words, and doubling it gives a byte
            // position; e.g. 50 words -> byte 100, just after the main header.
            m_recHeader.Offset = SwapEndian32(m_shxReader.ReadInt32()) * 2;
            // Each record is read from the offset the index gives, so a record whose content is
            // skipped (a line of fewer than two points) does not shift the ones after it.
            m_shpReader.BaseStream.Seek(m_recHeader.Offset, SeekOrigin.Begin);

            // Number and Length are big-endian, and Length is doubled into bytes like the offset.
            // The main reader is left at the start of the record content, where ReadRecContent
            // begins.
            m_recHeader.Number = SwapEndian32(m_shpReader.ReadInt32());
            m_recHeader.Length = SwapEndian32(m_shpReader.ReadInt32()) * 2;
            // The index entry's own content length is thrown away; reading it only moves the index
            // reader onto the entry for the next call.
            SwapEndian32(m_shxReader.ReadInt32()); //advance the reader
        }

        /// <summary>
        /// Reads one record's content from where ReadRecHeader left the main reader: the shape
        /// type, then a "BBox" child for multi-vertex types, then a "Geometry" child filled by the
        /// reader for that type. A NullShape record, or a record that a type reader skips, leaves
        /// the "Geometry" child empty.
        /// </summary>
        public override void ReadRecContent(ref ItemMember output, int index)
        {
            if (m_shpReader == null && m_shxReader == null)
                return;

            // Every record repeats its shape type. NullShape is accepted in any file, while any
            // other type must equal the header's type.
            EnumShapeType recordShapeType = (EnumShapeType)m_shpReader.ReadInt32();
            if (recordShapeType != EnumShapeType.NullShape && recordShapeType != m_shpHeader.ShapeType)
            {
                DraneVioException ex = new DraneVioException("Shape type in the record is not consistent with the shape type in the header.");
                MessagesLog.Add(ex);
                throw ex;
            }

            // Every type except the point types and NullShape stores a box of four doubles right
            // after the type, so the box must be read here, before the part and point counts.
            if (recordShapeType == EnumShapeType.PolyLine ||
                recordShapeType == EnumShapeType.Polygon ||
                recordShapeType == EnumShapeType.MultiPoint ||
                recordShapeType == EnumShapeType.PolyLineZ ||
                recordShapeType == EnumShapeType.PolygonZ ||
                recordShapeType == EnumShapeType.MultiPointZ ||
                recordShapeType == EnumShapeType.PolyLineM ||
                recordShapeType == EnumShapeType.PolygonM ||
                recordShapeType == EnumShapeType.MultiPointM ||
                recordShapeType == EnumShapeType.MultiPatch)
            {
                ItemMember shapeBBMember = new ItemMember();
                {
                    ItemList members = new ItemList();
                    shapeBBMember.Items = members;
                }
                shapeBBMember.Name = "BBox";
                output.Items.Add(shapeBBMember);
                ReadShapeBBox(ref shapeBBMember);
            }

            // The Geometry child is added before the type is examined, so it is present even when
            // nothing is read into it.
            ItemMember recordShapeMember = new ItemMember();
            {
                ItemList members = new ItemList();
                recordShapeMember.Items = members;
            }
            recordShapeMember.Name = "Geometry";
            output.Items.Add(recordShapeMember);

            switch (recordShapeType)
            {
                case EnumShapeType.Point:
                case EnumShapeType.PointZ:
                case EnumShapeType.PointM:

                    ReadPoint(recordShapeType, ref recordShapeMember);
                    break;

                case EnumShapeType.MultiPoint:
                case EnumShapeType.MultiPointZ: 
                case EnumShapeType.MultiPointM: 

                    ReadMultipoint(recordShapeType, ref recordShapeMember);
                    break;

                case EnumShapeType.PolyLine:
                case EnumShapeType.PolyLineZ:
                case EnumShapeType.PolyLineM:
                    
                    ReadPolyLine(recordShapeType, ref recordShapeMember);
                    break;

                case EnumShapeType.Polygon:
                case EnumShapeType.PolygonZ:
                case EnumShapeType.PolygonM:

                    ReadPolygon(recordShapeType, ref recordShapeMember);
                    break;

                // A MultiPatch record has its box read above and is then rejected with an
                // exception.
                case EnumShapeType.MultiPatch:
                    
                    throw new DraneVioException("MultiPatch shape type is not yet supported.");

                // NullShape has no content beyond its type, and the empty Geometry child is kept.
                case EnumShapeType.NullShape:

                    return;

                // This case is reached only when the header itself carries a code outside the
                // listed types, because a record's type must be NullShape or equal the header's
                // type.
                default:

                    DraneVioException exp = new DraneVioException(
                        "Unknown shape detected in \"" + Path.ChangeExtension(Path.Combine(FilePath, FileName), ".shp") + "\".");
                    MessagesLog.Add(exp);
                    throw exp;
            }

        }

        /// <summary>
        /// Opens the .shp and .shx files named by FilePath and FileName with the extension
        /// replaced, allowing shared reading. Returns at once when both are already open. A missing
        /// or empty file is logged and thrown, and any reader opened earlier in the same call is
        /// closed first.
        /// </summary>
        public override void OpenFile()
        {
            if (m_shpReader != null && m_shxReader != null)
                return;

            string shpFileFullName = Path.ChangeExtension(Path.Combine(FilePath, FileName), ".shp");
            string shxFileFullName = Path.ChangeExtension(Path.Combine(FilePath, FileName), ".shx");

            if (File.Exists(shpFileFullName))
            {
                m_shpReader = new BinaryReader(File.Open(shpFileFullName, FileMode.Open, FileAccess.Read, FileShare.Read));
                // PeekChar returns -1 at the end of the stream, so a zero-length file is caught
                // here rather than failing later inside ReadFileHeader.
                if (m_shpReader.PeekChar() == -1)
                {
                    m_shpReader.Close();
                    m_shpReader = null;

                    DraneVioException ex = new DraneVioException("File \"" + shpFileFullName + "\" is empty.");
                    MessagesLog.Add(ex);
                    throw ex;
                }
            }
            else
            {
                DraneVioException ex = new DraneVioException("File \"" + shpFileFullName + "\" does not exist");
                MessagesLog.Add(ex);
                throw ex;
            }

            if (File.Exists(shxFileFullName))
            {
                m_shxReader = new BinaryReader(File.Open(shxFileFullName, FileMode.Open, FileAccess.Read, FileShare.Read));
                if (m_shxReader.PeekChar() == -1)
                {
                    // The main reader opened above is closed as well, so the object goes back to a
                    // fully closed state and a later OpenFile starts over.
                    m_shpReader.Close();
                    m_shxReader.Close();
                    m_shpReader = m_shxReader = null;

                    DraneVioException ex = new DraneVioException("File \"" + shxFileFullName + "\" is empty.");
                    MessagesLog.Add(ex);
                    throw ex;
                }
            }
            else
            {
                m_shpReader.Close();
                m_shpReader = null;

                DraneVioException ex = new DraneVioException("File " + shxFileFullName + " does not exist");
                MessagesLog.Add(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Clears the record count and closes whichever readers are open. It can be called when
        /// nothing is open, and a later OpenFile reopens both files.
        /// </summary>
        public override void CloseFile()
        {
            NumberOfRecords = 0;

            if (m_shpReader != null) m_shpReader.Close();
            if (m_shxReader != null) m_shxReader.Close();
            m_shpReader = m_shxReader = null;
        }

        #endregion

        #region shape creation

        /// <summary>
        /// Reads X and Y, then a Z and an M for PointZ or only an M for PointM, and adds the result
        /// under the Geometry member as a "Point" item. Only the three point types reach this
        /// method.
        /// </summary>
        private void ReadPoint(EnumShapeType shapeType, ref ItemMember output)
        {
            double x = m_shpReader.ReadDouble();
            double y = m_shpReader.ReadDouble();

            Point pt = null;

            switch (shapeType)
            {
                case EnumShapeType.Point:

                    pt = new Point(x, y);
                    break;

                case EnumShapeType.PointZ:

                    // PointZ stores Z before M, so the two reads must stay in this order.
                    double z = m_shpReader.ReadDouble();
                    pt = new Point(x, y, z);
                    pt.M = m_shpReader.ReadDouble();
                    break;

                case EnumShapeType.PointM:

                    pt = new Point(x, y);
                    pt.M = m_shpReader.ReadDouble();
                    break;
            }

            ItemGeometry geoMember = new ItemGeometry(pt);
            geoMember.Name = "Point";
            output.Items.Add(geoMember);
        }

        /// <summary>
        /// Reads a point count and the X/Y pairs, plus the optional ranges and per-point values for
        /// the Z and M variants, then adds a "MultiPoint" item. A count of zero adds nothing.
        /// </summary>
        private void ReadMultipoint(EnumShapeType shapeType, ref ItemMember output)
        {
            PointCollection ptColl = new PointCollection();

            int numPoints = m_shpReader.ReadInt32();
            if (numPoints == 0)
                return;

            // Each X/Y pair takes 16 bytes, so a count that is negative or larger than the
            // remaining bytes could hold is rejected. The product is computed as a long, so a huge
            // count cannot wrap around to a small value.
            if (numPoints < 0 || 16L * numPoints > m_shpReader.BaseStream.Length - m_shpReader.BaseStream.Position)
            {
                DraneVioException ex = new DraneVioException("Number of points in the record is not consistent with the file size.");
                MessagesLog.Add(ex);
                throw ex;
            }

            //read points
            for (int i = 0; i < numPoints; i++)
            {
                ptColl.Add(new Point(m_shpReader.ReadDouble(), m_shpReader.ReadDouble()));
            }

            switch (shapeType)
            {
                // Z values follow all the X/Y pairs as a 16-byte range and then one double per
                // point.
                case EnumShapeType.MultiPointZ:
                    //read Z
                    ReadZLimits();
                    // Without Ms the content is 40 bytes (type, box, count), plus 16 per point,
                    // plus a Z section of 16 plus 8 per point; any other length is taken to mean
                    // an M section follows. Example: 3 points give 40 + 48 + 16 + 24 = 128 bytes.
                    ReadZValues(ptColl, numPoints);

                    //check if have Ms
                    if (m_recHeader.Length != 40 + 16 * numPoints + 16 + 8 * numPoints)
                    {
                        //read M
                        ReadMLimits();
                        ReadMValues(ptColl, numPoints);
                    }
                    break;


                // For MultiPointM the M section is optional, and it is absent exactly when the
                // content is 40 + 16 per point bytes; e.g. 2 points -> 72 bytes.
                case EnumShapeType.MultiPointM:
                    //read M
                    if (m_recHeader.Length != 40 + 16 * numPoints)
                    {
                        ReadMLimits();
                        ReadMValues(ptColl, numPoints);
                    }
                    break;
            }

            ItemGeometry geoMember = new ItemGeometry(ptColl);
            geoMember.Name = "MultiPoint";
            output.Items.Add(geoMember);
        }

        /// <summary>
        /// Reads parts, points and optional Z/M values into a "LineString" for one part or a
        /// "MultiLineString" for several. A record with no parts or fewer than two points adds
        /// nothing.
        /// </summary>
        private void ReadPolyLine(EnumShapeType shapeType, ref ItemMember output)
        {
            int numPoints, numParts;
            int[] startPoint;

            // Reads the part count, point count and part start indexes, which all come before the
            // coordinates.
            ReadPartsAndPointsCount(out numPoints, out numParts, out startPoint);

            if (numParts == 0 || numPoints < 2)
                return;

            //polyline
            if (numParts < 2)
            {
                // A single part keeps all its points in one LineString, in file order.
                LineString geo = new LineString();

                //read only one set of points
                for (int ptInd = 0; ptInd < numPoints; ptInd++)
                {
                    geo.AddCoord(m_shpReader.ReadDouble(), m_shpReader.ReadDouble());
                }

                switch (shapeType)
                {
                    // The Z section, a 16-byte range plus one double per point, follows all the
                    // X/Y pairs, and ReadZValues assigns its values by position.
                    case EnumShapeType.PolyLineZ:
                        //read Z
                        ReadZLimits();
                        // Without Ms the content is 44 bytes (type, box, two counts), plus 4 per
                        // part, 16 per point and the Z section; e.g. 1 part and 2 points give 44 +
                        // 4 + 32 + 16 + 16 = 112 bytes. Any other length means an M section
                        // follows.
                        ReadZValues(geo.Points, numPoints);

                        //check if have Ms
                        if (m_recHeader.Length != 44 + 4 * numParts + 16 * numPoints + 16 + 8 * numPoints)
                        {
                            //read M
                            ReadMLimits();
                            ReadMValues(geo.Points, numPoints);
                        }
                        break;


                    // For PolyLineM the M section is present unless the content is exactly 44 + 4
                    // per part + 16 per point bytes.
                    case EnumShapeType.PolyLineM:
                        //read M
                        if (m_recHeader.Length != 44 + 4 * numParts + 16 * numPoints)
                        {
                            ReadMLimits();
                            ReadMValues(geo.Points, numPoints);
                        }
                        break;
                }

                ItemGeometry geoMember = new ItemGeometry(geo);
                geoMember.Name = "LineString";
                output.Items.Add(geoMember);
            }
            //multipolyline
            else
            {
                // Each part becomes its own LineString. The collection starts with one, so points
                // before the second start index have somewhere to go.
                LineStringCollection geo = new LineStringCollection();
                geo.Add(new LineString());

                int partInd = 0;

                //read separate set of points
                for (int ptInd = 0; ptInd < numPoints; ptInd++)
                {
                    // startPoint[partInd + 1] is the first point of the next part, and the
                    // sentinel startPoint[numParts] equals numPoints, so the last part never
                    // advances. Example: start indexes {0, 3} with 5 points put points 0-2 in part
                    // 0 and points 3-4 in part 1.
                    if (ptInd == startPoint[partInd + 1])
                    {
                        partInd++;
                        geo.Add(new LineString());
                    }
                    geo[partInd].AddCoord(m_shpReader.ReadDouble(), m_shpReader.ReadDouble());
                }

                switch (shapeType)
                {
                    case EnumShapeType.PolyLineZ:
                        //read Z's
                        ReadZLimits();

                        // Z values follow the same point order as the coordinates, so the part
                        // boundaries are walked again; the index within a part is ptInd minus that
                        // part's start.
                        partInd = 0;
                        for (int ptInd = 0; ptInd < numPoints; ptInd++)
                        {
                            if (ptInd == startPoint[partInd + 1])
                            {
                                partInd++;
                            }
                            geo[partInd].Points[ptInd - startPoint[partInd]].Z = m_shpReader.ReadDouble();
                        }
                        //check if have Ms
                        if (m_recHeader.Length != 44 + 4 * numParts + 16 * numPoints + 16 + 8 * numPoints)
                        {
                            //read M
                            ReadMLimits();

                            // The M values are placed by the same walk over the part boundaries.
                            partInd = 0;
                            for (int ptInd = 0; ptInd < numPoints; ptInd++)
                            {
                                if (ptInd == startPoint[partInd + 1])
                                {
                                    partInd++;
                                }

                                geo[partInd].Points[ptInd - startPoint[partInd]].M = m_shpReader.ReadDouble();
                            }
                        }
                        break;

                    case EnumShapeType.PolyLineM:
                        //read M
                        if (m_recHeader.Length != 44 + 4 * numParts + 16 * numPoints)
                        {
                            ReadMLimits();

                            partInd = 0;
                            for (int ptInd = 0; ptInd < numPoints; ptInd++)
                            {
                                if (ptInd == startPoint[partInd + 1])
                                {
                                    partInd++;
                                }
                                geo[partInd].Points[ptInd - startPoint[partInd]].M = m_shpReader.ReadDouble();
                            }
                        }
                        break;
                }

                ItemGeometry geoMember = new ItemGeometry(geo);
                geoMember.Name = "MultiLineString";
                output.Items.Add(geoMember);
            }
        }

        /// <summary>
        /// Reads parts and points into rings and names the result "Polygon" or "MultiPolygon". A
        /// single part becomes the exterior of one polygon. Several parts are sorted by winding:
        /// clockwise rings are outer rings, counter-clockwise rings are holes, and each hole goes
        /// to an outer ring that contains its first point. There is no early return for zero parts
        /// or points.
        /// </summary>
        private void ReadPolygon(EnumShapeType shapeType, ref ItemMember output)
        {
            int numPoints, numParts;
            int[] startPoint;

            ItemGeometry geoMember = null;

            ReadPartsAndPointsCount(out numPoints, out numParts, out startPoint);

            //polygon
            if (numParts < 2)
            {
                // With zero or one part, all points form the exterior and there are no holes.
                Polygon geo = new Polygon();

                //read only one set of points
                for (int ptInd = 0; ptInd < numPoints; ptInd++)
                {
                    geo.Exterior.AddCoord(m_shpReader.ReadDouble(), m_shpReader.ReadDouble());
                }

                switch (shapeType)
                {
                    case EnumShapeType.PolygonZ:
                        //read Z
                        ReadZLimits();
                        ReadZValues(geo.Exterior.Points, numPoints);

                        //check if have Ms
                        if (m_recHeader.Length != 44 + 4 * numParts + 16 * numPoints + 16 + 8 * numPoints)
                        {
                            //read M
                            ReadMLimits();
                            ReadMValues(geo.Exterior.Points, numPoints);
                        }
                        break;


                    case EnumShapeType.PolygonM:
                        //read M
                        if (m_recHeader.Length != 44 + 4 * numParts + 16 * numPoints)
                        {
                            ReadMLimits();
                            ReadMValues(geo.Exterior.Points, numPoints);
                        }
                        break;
                }

                // A closed ring needs at least four points, the last repeating the first, so three
                // or fewer add no geometry; their Z and M values have already been read.
                if (numPoints > 3)
                    geoMember = new ItemGeometry(geo);
            }
            //multipolygon
            else
            {
                // Each part becomes a LinearRing, split by the start indexes the same way as in
                // ReadPolyLine.
                LinearRingCollection geo = new LinearRingCollection();
                geo.Add(new LinearRing());

                int partInd = 0;

                //read separate set of points
                for (int ptInd = 0; ptInd < numPoints; ptInd++)
                {
                    if (ptInd == startPoint[partInd + 1])
                    {
                        partInd++;
                        geo.Add(new LinearRing());
                    }
                    geo[partInd].AddCoord(m_shpReader.ReadDouble(), m_shpReader.ReadDouble());
                }

                switch (shapeType)
                {
                    // Z and then M values are placed by walking the part boundaries again, as for
                    // polylines.
                    case EnumShapeType.PolygonZ:
                        //read Z's
                        ReadZLimits();

                        partInd = 0;
                        for (int ptInd = 0; ptInd < numPoints; ptInd++)
                        {
                            if (ptInd == startPoint[partInd + 1])
                            {
                                partInd++;
                            }
                            geo[partInd].Points[ptInd - startPoint[partInd]].Z = m_shpReader.ReadDouble();
                        }
                        //check if have Ms
                        if (m_recHeader.Length != 44 + 4 * numParts + 16 * numPoints + 16 + 8 * numPoints)
                        {
                            //read M
                            ReadMLimits();

                            partInd = 0;
                            for (int ptInd = 0; ptInd < numPoints; ptInd++)
                            {
                                if (ptInd == startPoint[partInd + 1])
                                {
                                    partInd++;
                                }
                                geo[partInd].Points[ptInd - startPoint[partInd]].M = m_shpReader.ReadDouble();
                            }
                        }
                        break;

                    case EnumShapeType.PolygonM:
                        //read M
                        if (m_recHeader.Length != 44 + 4 * numParts + 16 * numPoints)
                        {
                            ReadMLimits();

                            partInd = 0;
                            for (int ptInd = 0; ptInd < numPoints; ptInd++)
                            {
                                if (ptInd == startPoint[partInd + 1])
                                {
                                    partInd++;
                                }
                                geo[partInd].Points[ptInd - startPoint[partInd]].M = m_shpReader.ReadDouble();
                            }
                        }
                        break;
                }

                // Rings are sorted by winding order, which LinearRing.IsClockwise reports.
                LinearRingCollection cwPolygons = new LinearRingCollection();
                LinearRingCollection ccwPolygons = new LinearRingCollection();

                //binning according to sense of ccw
                foreach (LinearRing ring in geo)
                {
                    if (ring.IsClockwise)
                        cwPolygons.Add(ring);
                    else
                        ccwPolygons.Add(ring);
                }

                // A multi-part polygon must contain at least one clockwise ring to serve as an
                // exterior.
                if (cwPolygons.Count == 0)
                {
                    DraneVioException ex2 = new DraneVioException("No outer rings detected.");
                    MessagesLog.Add(ex2);
                    throw ex2;
                }
                //create one polygon for possible outer rings
                else if (cwPolygons.Count < 2)
                {
                    // With exactly one outer ring the result is a single Polygon, and every hole
                    // must start inside that ring.
                    Polygon multiPoly = new Polygon();
                    multiPoly.Exterior = cwPolygons[0];

                    int counter = 0;
                    //find inner polygons within this outer polygon
                    foreach (LinearRing ring in ccwPolygons)
                    {
                        // Only the hole's first point is tested, and a point lying on a vertex
                        // counts as inside.
                        if (IsLocationInRing(multiPoly.Exterior, ring.FromPoint.X, ring.FromPoint.Y))
                        {
                            multiPoly.Interior.Add(ring);
                            counter++;
                        }
                    }

                    // A hole that lies outside the single exterior fails the whole record rather
                    // than being dropped.
                    if (counter != ccwPolygons.Count)
                    {
                        DraneVioException ex = new DraneVioException("Could not match all of the interior rings to a polygon.");
                        MessagesLog.Add(ex);
                        throw ex;
                    }

                    geoMember = new ItemGeometry(multiPoly);
                }
                //create multipolygon for each outer polygon
                else
                {
                    // With several outer rings, each becomes its own Polygon in a
                    // PolygonCollection, which is named "MultiPolygon" below.
                    PolygonCollection multiPolys = new PolygonCollection();
                    foreach (LinearRing ring in cwPolygons)
                    {
                        Polygon poly = new Polygon();
                        poly.Exterior = ring;
                        multiPolys.Add(poly);
                    }

                    // A hole that lies inside several outer rings is added only to the innermost
                    // of them, so each hole is counted once.
                    int counter = 0;
                    //find inner polygons within each outer polygon
                    foreach (LinearRing ring in ccwPolygons)
                    {
                        Polygon owner = null;
                        foreach (Polygon poly in multiPolys)
                        {
                            // An outer ring replaces the current owner only if it contains the
                            // hole and its own first point lies inside the owner's exterior, so
                            // the deeper-nested ring wins. Example: if A contains B and B contains
                            // hole H, visiting A then B makes B the owner; visiting B then A keeps
                            // B, because A's first point is not inside B.
                            if (IsLocationInRing(poly.Exterior, ring.FromPoint.X, ring.FromPoint.Y) &&
                                (owner == null || IsLocationInRing(owner.Exterior, poly.Exterior.FromPoint.X, poly.Exterior.FromPoint.Y)))
                            {
                                owner = poly;
                            }
                        }
                        if (owner != null)
                        {
                            owner.Interior.Add(ring);
                            counter++;
                        }
                    }
                    // A hole that lies inside no outer ring fails the whole record.
                    if (counter != ccwPolygons.Count)
                    {
                        DraneVioException ex = new DraneVioException("Could not match all of the interior rings to a polygon.");
                        MessagesLog.Add(ex);
                        throw ex;
                    }
                    geoMember = new ItemGeometry(multiPolys);
                }
            }

            // geoMember stays null only for a record with at most one part and three or fewer
            // points.
            if (geoMember != null)
            {
                if (geoMember.GeometryObject is PolygonCollection)
                    geoMember.Name = "MultiPolygon";
                else
                    geoMember.Name = "Polygon";

                output.Items.Add(geoMember);
            }
        }

        #endregion

        #region overall reading methods

        /// <summary>
        /// Reverses the four bytes of a value read by the little-endian BinaryReader, turning a
        /// big-endian field into its numeric value. Example: the file bytes 00 00 00 32 are read as
        /// 0x32000000 and come back as 0x32 = 50.
        /// </summary>
        private int SwapEndian32(int val)
        {
            byte[] reval = BitConverter.GetBytes(val);
            Array.Reverse(reval);
            return BitConverter.ToInt32(reval, 0);
        }

        #endregion

        #region detailed reading methods

        /// <summary>
        /// Passes the record's four box doubles, in file order (X min, Y min, X max, Y max), to an
        /// Envelope and adds it as a "Box" item under the member passed in.
        /// </summary>
        private void ReadShapeBBox(ref ItemMember output)
        {
            Envelope env = new Envelope();
            env.AddCoord(m_shpReader.ReadDouble(), m_shpReader.ReadDouble(), m_shpReader.ReadDouble(), m_shpReader.ReadDouble());
            ItemGeometry geoMember = new ItemGeometry(env);
            geoMember.Name = "Box";
            output.Items.Add(geoMember);
        }

        /// <summary>
        /// Sets Z on the first numPoints points of the collection by position, so the collection
        /// must already hold that many points, in file order.
        /// </summary>
        private void ReadZValues(PointCollection ptColl, int numPoints)
        {
            for (int i = 0; i < numPoints; i++)
            {
                ptColl[i].Z = m_shpReader.ReadDouble();
            }
        }

        /// <summary>
        /// Sets M by position in the same way as ReadZValues.
        /// </summary>
        private void ReadMValues(PointCollection ptColl, int numPoints)
        {
            for (int i = 0; i < numPoints; i++)
            {
                ptColl[i].M = m_shpReader.ReadDouble();
            }
        }

        /// <summary>
        /// Reads the part count and point count, checks them against the bytes left in the stream,
        /// then reads and checks each part's start index. startPoint gets one extra slot holding
        /// numPoints, so part k spans from startPoint[k] up to, but not including, startPoint[k +
        /// 1].
        /// </summary>
        private void ReadPartsAndPointsCount(out int numPoints, out int numParts, out int[] startPoint)
        {
            //read number of parts
            numParts = m_shpReader.ReadInt32();

            //read number of points
            numPoints = m_shpReader.ReadInt32();

            // The start indexes (4 bytes each) and X/Y pairs (16 bytes each) must fit in the
            // remaining stream. The products are longs, so large counts cannot wrap around, and
            // negative counts are rejected before the array is sized.
            long remaining = m_shpReader.BaseStream.Length - m_shpReader.BaseStream.Position;
            if (numParts < 0 || numPoints < 0 || 4L * numParts + 16L * numPoints > remaining)
            {
                DraneVioException ex = new DraneVioException("Number of parts or points in the record is not consistent with the file size.");
                MessagesLog.Add(ex);
                throw ex;
            }

            startPoint = new int[numParts + 1];

            //read the start point indexes of each part
            for (int i = 0; i < numParts; i++)
            {
                startPoint[i] = m_shpReader.ReadInt32();
                // Start indexes must begin at 0, never decrease and not exceed numPoints. With 5
                // points, {0, 3, 5} passes, while {0, 6} and {1, 3} fail.
                if (startPoint[i] < 0 || startPoint[i] > numPoints ||
                    (i == 0 && startPoint[i] != 0) ||
                    (i > 0 && startPoint[i] < startPoint[i - 1]))
                {
                    DraneVioException ex = new DraneVioException("Part start index in the record is out of range.");
                    MessagesLog.Add(ex);
                    throw ex;
                }
            }

            // The sentinel lets the part-splitting loops compare against startPoint[partInd + 1]
            // for the last part too.
            startPoint[numParts] = numPoints;
        }

        /// <summary>
        /// Even-odd ray test: it counts the ring edges crossed by a ray from (x, y) toward larger
        /// X, and an odd count means inside. The first point only seeds lastPoint; each later point
        /// then closes an edge with the point before it.
        /// </summary>
        private bool IsLocationInRing(LinearRing geo, double x, double y)
        {
            bool inside = false;
            Point lastPoint = null;

            foreach (Point pt in geo.Points)
            {
                if (lastPoint == null)
                {
                    lastPoint = pt;
                    continue;
                }

                // A location equal to a vertex counts as inside at once. The first point is not
                // checked here, but in a closed ring it comes back as the last point.
                if (pt.Y == y && pt.X == x)
                    return true;

                // The half-open range counts a vertex shared by two edges only once and never
                // selects a horizontal edge, so the division below never divides by zero.
                if (pt.Y <= y && y < lastPoint.Y || lastPoint.Y <= y && y < pt.Y)
                {
                    // This is the X where the edge crosses height y, and the crossing counts when
                    // it lies right of x. Example: for the square (0,0),(0,2),(2,2),(2,0),(0,0)
                    // and location (1,1), the edge from (2,2) to (2,0) crosses at X = 2 > 1 and
                    // counts, while the edge from (0,0) to (0,2) crosses at X = 0 and does not, so
                    // the result is inside.
                    if (x < ((lastPoint.X - pt.X) * ((y - pt.Y)) / (lastPoint.Y - pt.Y)) + pt.X)
                    {
                        inside = !inside;
                    }
                }
                lastPoint = pt;
            }

            return inside;
        }

        /// <summary>
        /// Reads past the 16-byte Z range that comes before the per-point Z values; the values are
        /// not kept, and this only moves the reader forward.
        /// </summary>
        private void ReadZLimits()
        {
            double zMin = m_shpReader.ReadDouble();
            double zMax = m_shpReader.ReadDouble();
        }

        /// <summary>
        /// Reads past the 16-byte M range before the per-point M values in the same way.
        /// </summary>
        private void ReadMLimits()
        {
            double mMin = m_shpReader.ReadDouble();
            double mMax = m_shpReader.ReadDouble();
        }

        #endregion
    }
}
