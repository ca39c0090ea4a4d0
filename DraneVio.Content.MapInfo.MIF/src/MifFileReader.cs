/*
 * Parses a MapInfo interchange (.mif) text file. OpenFile opens the .mif that sits beside the
 * configured path. ReadFileHeader then walks every clause up to the Data line and builds a
 * "Header" ItemMember tree from them. After that, ReadRecHeader and ReadRecContent are called in
 * turn for each record to build its geometry and style items. The header pass also writes the
 * bounding box into the DataFeatures it is given, and fills the column list and delimiter exposed
 * by MidFields and MidDelimiter. Records are read with one line of lookahead: m_currentLine and
 * m_currentFirstToken hold the clause that ended the previous record's style block, and
 * ReadRecHeader reads a fresh line only when the token is the "NONE" sentinel.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;

using DraneVio;
using DraneVio.Content.Features;
using DraneVio.Geometries;

namespace DraneVio.Content.MapInfo.MIF
{
    /// <summary>
    /// Implementation of the FileReaderBase class for handling MapInfo files.
    /// </summary>
    internal class MifFileReader : FileReaderBase
    {

        #region Variables

        /// <summary>
        /// Line source shared by every reader method. Each ReadNextLine call advances one line, so
        /// the order of calls across methods decides which line each parser sees.
        /// </summary>
        private TextFileReader m_reader;
        /// <summary>
        /// Column definitions from the Columns clause. Created on the first header read that meets
        /// a Columns clause, cleared on a later one and on CloseFile, and null until then.
        /// </summary>
        private Collection<FieldInfo> m_fieldsInfo;
        /// <summary>
        /// Delimiter text from the Delimiter clause with its surrounding quotes removed; it stays
        /// null when the header has no such clause.
        /// </summary>
        private string m_delimiter;
        /// <summary>
        /// Remainder of the current line after ExtractFirstToken cut off its keyword. Geometry
        /// readers parse it, and they overwrite it as they pull further lines from the reader.
        /// </summary>
        private string m_currentLine;
        /// <summary>
        /// Lookahead keyword of the clause waiting to be handled. "NONE" means nothing is pending,
        /// so ReadRecHeader must read a new line; any other value was left by ReadGeoSymbology when
        /// it met a line that is not a style clause.
        /// </summary>
        private string m_currentFirstToken = "NONE";
        /// <summary>
        /// DataFeatures passed to ReadFileHeader. Coordsys parsing writes the Bounds values into
        /// its BBox, so this must be set before any Coordsys clause is parsed.
        /// </summary>
        private DataFeatures m_data;
        /// <summary>
        /// Root "Header" member, rebuilt on every ReadFileHeader call.
        /// </summary>
        private ItemMember m_headerInfo;

        /// <summary>
        /// The NumberFormatInfo is kept as a static variable to avoid frequent allocations,
        /// since it is used almost everywhere on this class
        /// </summary>
        private static NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;

        #endregion

        #region Constructors

        /// <summary>
        /// Base constructor
        /// </summary>
        public MifFileReader()
        {
            // Only the line reader is created here; OpenFile opens the file later.
            this.m_reader = new TextFileReader();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Reads the header information from the disk.
        /// </summary>
        /// <param name="output">Output DataFeatures that should receive the information.</param>
        public override void ReadFileHeader(ref DataFeatures output)
        {
            // Kept so that GetCSEarth and GetCSNonearth can fill the bounding box of the same
            // DataFeatures.
            this.m_data = output;
            this.m_headerInfo = new ItemMember();
            this.m_headerInfo.Name = "Header";

            // Rewinds so the header is always parsed from the first line, even if records were
            // already read.
            this.m_reader.GoToBOF();
            // The loop stops at the first line equal to "Data" in any case. That line is consumed,
            // so the next ReadNextLine returns the first record line.
            string line = null;

            // Everything until 'Data' keyword
            while ((line = this.m_reader.ReadNextLine()).ToUpper() != "DATA")
            {
                // Each header line is split into a keyword and its argument text. For example,
                // "Version 300" gives the keyword "VERSION" and leaves "300" in line for
                // ReadHdrVersion.
                string fisrtToken = ExtractFirstToken(ref line).ToUpper();

                // Clause handlers receive only the argument text. ReadHdrColumns also pulls its
                // own column lines from the reader, so those lines never reach this switch.
                switch (fisrtToken)
                {
                    case "VERSION":
                        this.ReadHdrVersion(ref line, this.m_headerInfo);
                        break;
                    case "CHARSET":
                        this.ReadHdrCharset(ref line, this.m_headerInfo);
                        break;
                    case "DELIMITER":
                        this.ReadHdrDelimiter(ref line, this.m_headerInfo);
                        break;
                    case "UNIQUE":
                        this.ReadHdrUnique(ref line, this.m_headerInfo);
                        break;
                    case "INDEX":
                        this.ReadHdrIndex(ref line, this.m_headerInfo);
                        break;
                    case "COORDSYS":
                        this.ReadHdrCoordsys(ref line, this.m_headerInfo);
                        break;
                    case "TRANSFORM":
                        ReadHdrTransform(ref line, this.m_headerInfo);
                        break;
                    case "COLUMNS":
                        this.ReadHdrColumns(ref line, this.m_headerInfo);
                        break;
                    default:
                        // Any other keyword stops header parsing, including the empty token that a
                        // blank line produces. The error is logged and carries the combined file
                        // path and the reader's current line number.
                        DraneVioException exp = new DraneVioException(
                            string.Format("Unexpective clause \"{0}\" in header; file: {1}, line: {2}.", fisrtToken, Path.Combine(this.FilePath, this.FileName), this.m_reader.CurrLineNumber));
                        MessagesLog.Add(exp);
                        throw exp;
                }
            }
        }

        /// <summary>
        /// Tries to read the next line from the file.
        /// </summary>
        /// <param name="output">Output ItemMember that should receive the information. If null, no data will be read.</param>
        /// <param name="index">Integer indicating which clients records will be read.</param>
        public override void ReadRecHeader(ref ItemMember output, int index)
        {
            // A token left pending by the previous record's style block is the start of this
            // record, so no line is read.
            if (this.m_currentFirstToken != "NONE")
                return;
            
            // Reached only for the first record, or after OpenFile has reset the token to "NONE".
            this.m_currentLine = this.m_reader.ReadNextLine();
            // At end of file the token stays "NONE", and ReadRecContent returns at once on the
            // same flag.
            if (this.m_reader.EOFReached)
                return;

            // For example, "Pline 3" sets the token to "Pline" and leaves "3" in m_currentLine for
            // the geometry reader.
            this.m_currentFirstToken = ExtractFirstToken(ref this.m_currentLine);
        }

        /// <summary>
        /// Try to read the content for a line.
        /// </summary>
        /// <param name="output">Output ItemMember that should receive the information.</param>
        /// <param name="index">Integer indicating which clients records will be read.</param>
        /// <remarks>
        /// <see cref="ReadRecHeader"/> must be called first.
        /// </remarks>
        public override void ReadRecContent(ref ItemMember output, int index)
        {
            // Nothing is added to output once the end of file is reached, so the caller sees no
            // Geometry child for that call.
            if (this.m_reader.EOFReached)
                return;

            //Geometry
            ItemMember geometryMember = new ItemMember();
            // The Geometry member is attached before dispatch so that ReadGeoText can find it as
            // the last child of output.
            geometryMember.Items = new ItemList();
            geometryMember.Name = "Geometry";
            geometryMember.Parent = output;
            output.Items.Add(geometryMember);

            // The token is compared in upper case, so "Pline", "PLINE" and "pline" all match. Each
            // reader parses m_currentLine and may pull further lines.
            switch (m_currentFirstToken.ToUpper())
            {
                // A "None" geometry leaves the Geometry member empty and goes straight on to style
                // reading.
                case "NONE":
                    break;
                case "POINT":
                    this.ReadGeoPoint(ref geometryMember);
                    break;
                case "LINE":
                    this.ReadGeoLine(ref geometryMember);
                    break;
                case "PLINE":
                    this.ReadGeoPolyline(ref geometryMember);
                    break;
                case "REGION":
                    this.ReadGeoRegion(ref geometryMember);
                    break;
                case "ARC":
                    this.ReadGeoArc(ref geometryMember);
                    break;
                case "TEXT":
                    // Text receives the record member, not geometryMember. It hangs the envelope
                    // on the Geometry member just added and puts the text string on the record.
                    this.ReadGeoText(ref output);
                    break;
                case "RECTANGLE":
                    this.ReadGeoRectangle(ref geometryMember);
                    break;
                case "ROUNDED RECTANGLE":
                    this.ReadGeoRoundedRectangle(ref geometryMember);
                    break;
                case "ELLIPSE":
                    this.ReadGeoEllipse(ref geometryMember);
                    break;
                case "MULTIPOINT":
                    this.ReadGeoMultipoint(ref geometryMember);
                    break;
                case "COLLECTION":
                    this.ReadGeoCollection(ref geometryMember);
                    break;
                // Unknown tokens leave an empty Geometry member, and the style pass below then
                // reads the next line.
                default:
                    break;
            }

            //Symbology
            ItemMember symbologyMember = new ItemMember();
            // The parent is set to the record so that a Center clause, which ReadGeoSymbology
            // places on the style member's parent, lands beside Geometry rather than inside Style.
            symbologyMember.Parent = output;
            // A non-empty collection has already read each part's style and the lookahead line.
            // Reading style again here would consume the next record's first line.
            if (geometryMember.Name != "Collection" || geometryMember.Items.Count == 0)
                this.ReadGeoSymbology(ref symbologyMember);
            // An empty style member is not attached, and it only receives its "Style" name when it
            // is kept.
            if (symbologyMember.Items.Count > 0)
            {
                symbologyMember.Name = "Style";
                output.Items.Add(symbologyMember);
            }
        }

        /// <summary>
        /// Try to open the associated file if it isn't open yet.
        /// </summary>
        public override void OpenFile()
        {
            // Leave if already open
            if (this.m_reader.IsFileOpen())
                return;

            //Open the associated mif file
            string filename = Path.ChangeExtension(Path.Combine(this.FilePath, this.FileName), ".mif");

            // The extension is forced to .mif, so a FileName of "roads.tab" opens "roads.mif"
            // inside FilePath.
            if (File.Exists(filename))
            {
                this.m_reader.Open(filename);
                // Resets the lookahead so the first ReadRecHeader after opening reads a fresh
                // line.
                this.m_currentFirstToken = "NONE";
                this.m_currentLine = string.Empty;
            }
            else
            {
                // A missing file is logged before being thrown, like header clause errors.
                DraneVioException exp = new DraneVioException("File \"" + filename + "\" does not exist.");
                MessagesLog.Add(exp);
                throw exp;
            }
        }

        /// <summary>
        /// If the file is currently open, close it.
        /// </summary>
        public override void CloseFile()
        {
            // Closing when no file is open does nothing and keeps all state below.
            if (!this.m_reader.IsFileOpen())
                return;

            this.m_reader.Close();
            // Drops the DataFeatures, record count and column list, so MidFields is empty until
            // the header is read again. The lookahead token is reset by OpenFile instead.
            this.m_data = null;
            this.NumberOfRecords = 0;
            if (this.m_fieldsInfo != null)
                this.m_fieldsInfo.Clear();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the information collected from the header (or from an already existing 
        /// file) about the MapInfo file
        /// </summary>
        public ItemMember HeaderInfo
        {
            // Null until ReadFileHeader has run; CloseFile keeps it.
            get { return this.m_headerInfo; }
        }

        /// <summary>
        /// Indicates wheteher the EOF has been reached
        /// </summary>
        public bool ReachedEOF
        {
            // Reads the same reader flag that ReadRecContent and ReadGeoSymbology check before
            // doing any work.
            get { return this.m_reader.EOFReached; }
        }

        /// <summary>
        /// Returns the list of fields extracted from the "Columns" section of the MIF header.
        /// If the header hasn't been read yet, then it returns null
        /// </summary>
        public Collection<FieldInfo> MidFields
        {
            // CloseFile clears this collection rather than setting it to null, so after a close it
            // returns an empty collection.
            get { return this.m_fieldsInfo; }
        }

        /// <summary>
        /// Returns the MIF field delimiter that should be used in further readings
        /// </summary>
        public string MidDelimiter
        {
            // Set only by a Delimiter clause and kept across CloseFile.
            get { return this.m_delimiter; }
        }

        #endregion

        #region Private Methods

        #region Header

        /// <summary>
        /// The whole argument text must be one integer. For example, "300" gives 300, and any extra
        /// text makes int.Parse throw.
        /// </summary>
        private void ReadHdrVersion(ref string line, ItemMember output)
        {
            ItemElement elemVersion = new ItemElement();
            elemVersion.Name = "Version";
            elemVersion.Value = int.Parse(line, nfi);
            output.Items.Add(elemVersion);
        }

        /// <summary>
        /// Quote marks are trimmed from both ends, so the argument "abc" in quotes is stored as
        /// abc.
        /// </summary>
        private void ReadHdrCharset(ref string line, ItemMember output)
        {
            ItemElement elemCharset = new ItemElement();
            elemCharset.Name = "Charset";
            elemCharset.Value = RemoveSurroundingQuotationMarks(line);
            output.Items.Add(elemCharset);
        }

        /// <summary>
        /// Stores the delimiter for MidDelimiter as well as in the header tree. For example, a
        /// quoted comma argument gives a single comma.
        /// </summary>
        private void ReadHdrDelimiter(ref string line, ItemMember output)
        {
            ItemElement elemField = new ItemElement();
            elemField.Name = "Delimiter";
            this.m_delimiter = RemoveSurroundingQuotationMarks(line);
            // string.Copy gives the header element a separate string instance from m_delimiter.
            elemField.Value = string.Copy(this.m_delimiter);
            output.Items.Add(elemField);
        }

        /// <summary>
        /// Column numbers become elements named by their 1-based position. For example, "2,3" gives
        /// element "1" with value 2 and element "2" with value 3.
        /// </summary>
        private void ReadHdrUnique(ref string line, ItemMember output)
        {
            ItemMember uniqueMember = new ItemMember();
            uniqueMember.Name = "Unique";

            // GetTokensArray treats commas and parentheses as separators, so "2,3" and "2 3" parse
            // the same.
            string[] args = GetTokensArray(line);
            int[] nums = StringArrayToIntegerArray(args);
            for (int i = 0; i < nums.Length; i++)
            {
                ItemElement element = new ItemElement();
                element.Name = string.Format("{0}", i + 1);
                element.Value = nums[i];
                uniqueMember.Items.Add(element);
            }
            output.Items.Add(uniqueMember);
        }

        /// <summary>
        /// Same layout as Unique: "1,4" yields "1"=1 and "2"=4 under an "Index" member.
        /// </summary>
        private void ReadHdrIndex(ref string line, ItemMember output)
        {
            ItemMember indexMember = new ItemMember();
            indexMember.Name = "Index";

            string[] args = GetTokensArray(line);
            int[] nums = StringArrayToIntegerArray(args);
            for (int i = 0; i < nums.Length; i++)
            {
                ItemElement element = new ItemElement();
                element.Name = string.Format("{0}", i + 1);
                element.Value = nums[i];
                indexMember.Items.Add(element);
            }
            output.Items.Add(indexMember);
        }

        /// <summary>
        /// The argument text starts with the system kind. For example, "Earth Projection 1, 2"
        /// dispatches on "EARTH" and passes "Projection 1, 2" to GetCSEarth.
        /// </summary>
        private void ReadHdrCoordsys(ref string line, ItemMember output)
        {
            ItemMember coordsysMember = new ItemMember();
            coordsysMember.Parent = output;

            switch (ExtractFirstToken(ref line).ToUpper())
            {
                case "EARTH":
                    coordsysMember.Name = "Coordsys Earth";
                    this.GetCSEarth(ref line, coordsysMember);
                    break;
                case "NONEARTH":
                    coordsysMember.Name = "Coordsys Nonearth";
                    this.GetCSNonearth(ref line, coordsysMember);
                    break;
                case "LAYOUT":
                    coordsysMember.Name = "Coordsys Layout";
                    GetCSLayout(ref line, coordsysMember);
                    break;
                case "TABLE":
                    coordsysMember.Name = "Coordsys Table";
                    GetCSTable(ref line, coordsysMember);
                    break;
                case "WINDOW":
                    coordsysMember.Name = "Coordsys Window";
                    GetCSWindow(ref line, coordsysMember);
                    break;
                default:
                    // Unknown kinds throw without the message-log entry that other header errors
                    // get.
                    throw new DraneVioException("Unknown coordinate system in the \"Coordsys\" section.");
            }
            // The member is attached only after its sub-parser returns without throwing.
            output.Items.Add(coordsysMember);
        }

        /// <summary>
        /// Values are named by position: the first four are XMultiplier, YMultiplier, XDisplacement
        /// and YDisplacement. For example, "2, 2, 10, 20" gives XMultiplier 2 and YDisplacement 20.
        /// A fifth or later value is added without a Name being set.
        /// </summary>
        private static void ReadHdrTransform(ref string line, ItemMember output)
        {
            ItemMember transformMember = new ItemMember();
            transformMember.Name = "Transform";

            string[] args = GetTokensArray(line);
            double[] nums = StringArrayToDoubleArray(args);
            for (int i = 0; i < nums.Length; i++)
            {
                ItemElement element = new ItemElement();
                switch (i)
                {
                    case 0:
                        element.Name = "XMultiplier";
                        break;
                    case 1:
                        element.Name = "YMultiplier";
                        break;
                    case 2:
                        element.Name = "XDisplacement";
                        break;
                    case 3:
                        element.Name = "YDisplacement";
                        break;
                    default:
                        break;
                }
                element.Value = nums[i];
                transformMember.Items.Add(element);
            }
            output.Items.Add(transformMember);
        }

        /// <summary>
        /// The argument is the column count. The next that many lines are read straight from the
        /// reader, one column per line, so the header loop resumes after the last column line.
        /// Nothing is added to the header tree; the columns go only to m_fieldsInfo.
        /// </summary>
        private void ReadHdrColumns(ref string line, ItemMember output)
        {
            //Number of columns
            int numColumns = int.Parse(line, nfi);

            // The collection is reused across header reads, so a reference obtained from MidFields
            // stays the same object after the first creation.
            if (this.m_fieldsInfo == null)
                this.m_fieldsInfo = new Collection<FieldInfo>();
            else
                this.m_fieldsInfo.Clear();

            FieldInfo fieldInfo = new FieldInfo();

            for (int i = 0; i < numColumns; i++)
            {
                // Reset clears the length, decimals and type left from the previous column before
                // this line is parsed.
                fieldInfo.Reset();

                string columnLine = this.m_reader.ReadNextLine();
                // For example, "Amount Decimal(10,2)" becomes ["Amount","Decimal","10","2"],
                // giving Length 10, Decimals 2 and type Double. "Name Char(20)" gives a String of
                // Length 20.
                string[] args = GetTokensArray(columnLine);
                fieldInfo.Name = args[0];
                // Type names are compared in upper case. Integer and Smallint both map to Int32,
                // and Float and Decimal both map to Double.
                switch (args[1].ToUpper())
                {
                    case "CHAR":
                        fieldInfo.DataType = TypeCode.String;
                        fieldInfo.Length = int.Parse(args[2], nfi);
                        break;
                    case "INTEGER":
                    case "SMALLINT":
                        fieldInfo.DataType = TypeCode.Int32;
                        break;
                    case "DECIMAL":
                        fieldInfo.Length = int.Parse(args[2], nfi);
                        fieldInfo.Decimals = int.Parse(args[3], nfi);
                        fieldInfo.DataType = TypeCode.Double;
                        break;
                    case "FLOAT":
                        fieldInfo.DataType = TypeCode.Double;
                        break;
                    case "DATE":
                        fieldInfo.DataType = TypeCode.DateTime;
                        break;
                    case "LOGICAL":
                        fieldInfo.DataType = TypeCode.Boolean;
                        break;
                    default:
                        // An unknown type aborts header parsing; this exception is not written to
                        // the message log.
                        throw new DraneVioException("Unknown data type in the \"Columns\" section.");
                }
                this.m_fieldsInfo.Add(fieldInfo);
            }
        }

        /// <summary>
        /// Clauses are stripped from the right end of the argument text in a fixed order: Bounds
        /// first, then Affine Units, then Projection. This order matters because each Extract
        /// method takes everything after its keyword and cuts the line at that keyword. For
        /// example, "Projection 1, 2 Bounds (0, 0) (10, 10)" first yields bounds [0,0,10,10] and
        /// leaves "Projection 1, 2".
        /// </summary>
        private void GetCSEarth(ref string line, ItemMember output)
        {
            double[] values;

            // Bounds
            if (ExtractBounds(ref line, out values))
            {
                // BBox is created on demand and overwritten if it already exists. The four values
                // must come as min X, min Y, max X, max Y, in that order.
                if (this.m_data.BBox == null)
                    this.m_data.BBox = new BoundingBox();

                this.m_data.BBox.MinX = values[0];
                this.m_data.BBox.MinY = values[1];
                this.m_data.BBox.MaxX = values[2];
                this.m_data.BBox.MaxY = values[3];
            }

            //Affine units
            string unitName;
            // Affine values are named A, B, C and so on by position after the unit name. For
            // example, a quoted m followed by 1, 0, 0, 0, 1, 0 gives Unitname m and A=1 through
            // F=0.
            if (ExtractAffineUnits(ref line, out unitName, out values))
            {
                //Member
                ItemMember affineMember = new ItemMember();
                affineMember.Name = "Affine units";
                affineMember.Parent = output;

                //Unit name
                ItemElement element = new ItemElement();
                element.Name = "Unitname";
                element.Value = unitName;
                element.Parent = affineMember;
                affineMember.Items.Add(element);

                //Data
                char a = 'A';
                for (int i = 0; i < values.Length; i++)
                {
                    element = new ItemElement();
                    element.Name = string.Format("{0}", a);
                    // Adding one to the char moves the name to the next letter.
                    a += (char)1;
                    element.Value = values[i];
                    element.Parent = affineMember;
                    affineMember.Items.Add(element);
                }

                output.Items.Add(affineMember);
            }

            string[] projection;
            // Projection tokens come as type, datum, an optional quoted unit name, then numeric
            // parameters.
            if (ExtractProjection(ref line, out projection))
            {
                //Member
                ItemMember projectionMember = new ItemMember();
                projectionMember.Name = "Projection";
                projectionMember.Parent = output;

                //Projection type
                ItemElement element = new ItemElement();
                element.Name = "Type";
                element.Value = int.Parse(projection[0], nfi);
                element.Parent = projectionMember;
                projectionMember.Items.Add(element);

                //Datum
                element = new ItemElement();
                element.Name = "Datum";
                element.Value = int.Parse(projection[1], nfi);
                element.Parent = projectionMember;
                projectionMember.Items.Add(element);

                //Unitname
                if (projection.Length > 2)
                {
                    element = new ItemElement();
                    element.Name = "UnitName";
                    element.Value = RemoveSurroundingQuotationMarks(projection[2]);
                    element.Parent = projectionMember;
                    projectionMember.Items.Add(element);
                }

                // Parameters from the fourth token on are named by position. For example, seven
                // tokens give OriginLongitude, OriginLatitude, StandardParallel1 and
                // StandardParallel2.
                string[] pNames = new string[] { "OriginLongitude", "OriginLatitude", "StandardParallel1", "StandardParallel2", 
                  "Azimuth", "ScaleFactor", "FalseEasting", "FalseNorthing", "Range" };
                // With three tokens or fewer, Length - 3 is zero or negative, so the loop adds
                // nothing.
                for (int i = 0; i < projection.Length - 3; i++)
                {
                    element = new ItemElement();
                    element.Name = pNames[i];
                    element.Value = double.Parse(projection[i + 3], nfi);
                    element.Parent = projectionMember;
                    projectionMember.Items.Add(element);
                }

                output.Items.Add(projectionMember);
            }
        }

        /// <summary>
        /// Finds "Bounds" in any case, parses all numbers after it, and cuts line just before the
        /// keyword with trailing whitespace removed. For example, "Units "m" Bounds (0,0) (5,5)"
        /// returns [0,0,5,5] and leaves Units "m". If the keyword is absent, it returns false and
        /// leaves line unchanged.
        /// </summary>
        private static bool ExtractBounds(ref string line, out double[] values)
        {
            values = null;
            string keyword = "BOUNDS";
            int index;
            if ((index = line.IndexOf(keyword, StringComparison.OrdinalIgnoreCase)) == -1)
                return false;

            string aux = line.Substring(index + keyword.Length);
            // TrimStart(null) removes all leading whitespace characters.
            aux = aux.TrimStart(null);
            line = line.Substring(0, index);
            line = line.TrimEnd(null);

            string[] args = GetTokensArray(aux);
            values = StringArrayToDoubleArray(args);

            return true;
        }

        /// <summary>
        /// The text after the keyword is a unit name followed by numbers. For example, Affine Units
        /// "m", 1, 2 gives unitName m and values [1,2]. Only the first token is the name, with its
        /// quotes trimmed.
        /// </summary>
        private static bool ExtractAffineUnits(ref string line, out string unitName, out double[] values)
        {
            unitName = null;
            values = null;

            string keyword = "AFFINE UNITS";
            int index;
            if ((index = line.IndexOf(keyword, StringComparison.OrdinalIgnoreCase)) == -1)
                return false;

            string aux = line.Substring(index + keyword.Length);
            aux = aux.TrimStart(null);
            line = line.Substring(0, index);
            line = line.TrimEnd(null);

            string[] args = GetTokensArray(aux);
            unitName = RemoveSurroundingQuotationMarks(args[0]);
            // values has one slot per token after the name, so a name with no numbers gives an
            // empty array.
            values = new double[args.Length - 1];
            for (int i = 1; i < args.Length; i++)
                values[i - 1] = double.Parse(args[i], nfi);

            return true;
        }

        /// <summary>
        /// Returns the text after the chosen "Units" keyword as the unit name, unparsed and still
        /// quoted, and cuts line before that keyword.
        /// </summary>
        private static bool ExtractUnits(ref string line, out string unitName)
        {
            unitName = null;

            int index, auxIn;
            string auxKeyword = "AFFINE UNITS";
            string keyword = "UNITS";
            //If we have both strings "Units XXX" and "Affine Units XXX", search
            //for Units after Affine Units
            if ((auxIn = line.IndexOf("AFFINE UNITS", StringComparison.OrdinalIgnoreCase)) != -1)
            {
                // Searching from the end of "Affine Units" skips the "UNITS" inside that phrase.
                // For example, in Affine Units "m", 1 Units "km" the later clause gives "km" in
                // quotes and leaves the affine clause in line for ExtractAffineUnits.
                if ((index = line.IndexOf(keyword, auxIn + auxKeyword.Length, StringComparison.OrdinalIgnoreCase)) == -1)
                    return false;
            }
            //Otherwise just search for the plain "Units"
            else
            {
                if ((index = line.IndexOf(keyword, StringComparison.OrdinalIgnoreCase)) == -1)
                    return false;
            }

            string aux = line.Substring(index + keyword.Length);
            aux = aux.TrimStart(null);
            line = line.Substring(0, index);
            line = line.TrimEnd(null);

            // The unit name keeps its quotes; the callers trim them.
            unitName = aux;

            return true;
        }

        /// <summary>
        /// Returns every token after "Projection" as strings, and the caller parses them by
        /// position.
        /// </summary>
        private static bool ExtractProjection(ref string line, out string[] data)
        {
            data = null;
            string keyword = "PROJECTION";
            int index;
            if ((index = line.IndexOf(keyword, StringComparison.OrdinalIgnoreCase)) == -1)
                return false;

            string aux = line.Substring(index + keyword.Length);
            aux = aux.TrimStart(null);
            line = line.Substring(0, index);
            line = line.TrimEnd(null);

            data = GetTokensArray(aux);

            return true;
        }

        /// <summary>
        /// Uses the same right-to-left peeling as GetCSEarth, in the order Bounds, then plain
        /// Units, then Affine Units. This splits "Affine Units ... Units ... Bounds ..." into its
        /// three clauses.
        /// </summary>
        private void GetCSNonearth(ref string line, ItemMember output)
        {
            double[] values;

            if (ExtractBounds(ref line, out values))
            {
                if (this.m_data.BBox == null)
                    this.m_data.BBox = new BoundingBox();

                this.m_data.BBox.MinX = values[0];
                this.m_data.BBox.MinY = values[1];
                this.m_data.BBox.MaxX = values[2];
                this.m_data.BBox.MaxY = values[3];
            }

            string units;
            // ExtractUnits must run before ExtractAffineUnits. Otherwise the affine parse would
            // try to read the trailing Units clause as numbers and double.Parse would throw.
            if (ExtractUnits(ref line, out units))
            {
                ItemElement element = new ItemElement();
                element.Name = "Unitname";
                element.Value = RemoveSurroundingQuotationMarks(units);
                element.Parent = output;
                output.Items.Add(element);
            }

            if (ExtractAffineUnits(ref line, out units, out values))
            {
                ItemMember affineMember = new ItemMember();
                affineMember.Name = "Affine units";
                affineMember.Parent = output;

                ItemElement element = new ItemElement();
                element.Name = "Unitname";
                element.Value = units;
                element.Parent = affineMember;
                affineMember.Items.Add(element);

                char a = 'A';
                for (int i = 0; i < values.Length; i++)
                {
                    element = new ItemElement();
                    element.Name = string.Format("{0}", a);
                    a += (char)1;
                    element.Value = values[i];
                    element.Parent = affineMember;
                    affineMember.Items.Add(element);
                }

                output.Items.Add(affineMember);
            }
        }

        /// <summary>
        /// Layout systems carry only a unit name. For example, Units "in" gives Unitname in.
        /// </summary>
        private static void GetCSLayout(ref string line, ItemMember output)
        {
            string units;
            if (ExtractUnits(ref line, out units))
            {
                ItemElement element = new ItemElement();
                element.Name = "Unitname";
                element.Value = RemoveSurroundingQuotationMarks(units);
                element.Parent = output;
                output.Items.Add(element);
            }
        }

        /// <summary>
        /// The whole remaining text, with quotes trimmed, becomes the table name.
        /// </summary>
        private static void GetCSTable(ref string line, ItemMember output)
        {
            ItemElement element = new ItemElement();
            element.Name = "Tablename";
            element.Value = RemoveSurroundingQuotationMarks(line);
            element.Parent = output;
            output.Items.Add(element);
        }

        /// <summary>
        /// The remaining text must be a single integer, or int.Parse throws.
        /// </summary>
        private static void GetCSWindow(ref string line, ItemMember output)
        {
            ItemElement element = new ItemElement();
            element.Name = "WindowID";
            element.Value = int.Parse(line, nfi);
            element.Parent = output;
            output.Items.Add(element);
        }

        #endregion

        #region Geometry    

        /// <summary>
        /// Builds a Point item from the coordinates left in m_currentLine. For example, "Point 1.5
        /// 2.5" gives X 1.5 and Y 2.5.
        /// </summary>
        private void ReadGeoPoint(ref ItemMember output)
        {
            ItemGeometry elemGeometry = new ItemGeometry();
            elemGeometry.Name = "Point";
            elemGeometry.GeometryObject = this.ReadGeoSinglePoint();
            elemGeometry.Parent = output;
            output.Items.Add(elemGeometry);
        }

        private Point ReadGeoSinglePoint()
        {
            Point point = new Point();
            // Splits on whitespace only, without GetTokensArray, so coordinate lines must separate
            // X and Y with spaces. Tokens after the first two are ignored.
            string[] args = this.m_currentLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            point.X = double.Parse(args[0], nfi);
            point.Y = double.Parse(args[1], nfi);

            return point;
        }

        private void ReadGeoLine(ref ItemMember output)
        {
            ItemGeometry elemGeometry = new ItemGeometry();
            elemGeometry.Name = "Line";

            LineString line = new LineString();
            string[] args = GetTokensArray(this.m_currentLine);
            line.AddCoord(double.Parse(args[0], nfi), double.Parse(args[1], nfi));
            line.AddCoord(double.Parse(args[2], nfi), double.Parse(args[3], nfi));

            elemGeometry.GeometryObject = line;
            elemGeometry.Parent = output;
            output.Items.Add(elemGeometry);
        }

        /// <summary>
        /// Accepts three forms. "Pline 3" gives the point count on the same line. "Pline Multiple
        /// 2" gives a section count, and each section starts with its own count line. A bare
        /// "Pline" takes the count from the next line.
        /// </summary>
        private void ReadGeoPolyline(ref ItemMember output)
        {
            ItemGeometry elemGeometry = new ItemGeometry();
            elemGeometry.Name = "LineString";
            string[] args = this.m_currentLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

            if (args.Length > 0)
            {
                if (args[0].ToUpper() == "MULTIPLE")
                {
                    LineStringCollection multiLine = new LineStringCollection();
                    int numLineStrings = int.Parse(args[1], nfi);

                    for (int i = 0; i < numLineStrings; i++)
                        multiLine.Add(this.ReadGeoSinglePolyline());

                    elemGeometry.GeometryObject = multiLine;
                }
                else
                {
                    // The whole remainder must be the count. For example, "3" reads the next three
                    // lines as points.
                    int numPoints = int.Parse(this.m_currentLine, nfi);
                    LineString line = this.ReadGeoSinglePolyline(numPoints);
                    elemGeometry.GeometryObject = line;
                }
            }
            else
            {
                LineString line = this.ReadGeoSinglePolyline();
                elemGeometry.GeometryObject = line;
            }
            elemGeometry.Parent = output;
            output.Items.Add(elemGeometry);
        }

        /// <summary>
        /// Reads the count line itself and then delegates to the counted overload.
        /// </summary>
        private LineString ReadGeoSinglePolyline()
        {
            this.m_currentLine = this.m_reader.ReadNextLine();
            int numPoints = int.Parse(this.m_currentLine, nfi);

            return this.ReadGeoSinglePolyline(numPoints);
        }

        /// <summary>
        /// Each point sits on its own line, so m_currentLine ends up holding the last coordinate
        /// line.
        /// </summary>
        private LineString ReadGeoSinglePolyline(int numPoints)
        {
            LineString line = new LineString();
            for (int i = 0; i < numPoints; i++)
            {
                this.m_currentLine = this.m_reader.ReadNextLine();
                line.Points.Add(this.ReadGeoSinglePoint());
            }

            return line;
        }

        /// <summary>
        /// Each ring of a Region becomes the exterior of its own Polygon, and none is used as a
        /// hole. A count above one builds a PolygonCollection; for example, "Region 2" reads two
        /// count-and-points blocks.
        /// </summary>
        private void ReadGeoRegion(ref ItemMember output)
        {
            ItemGeometry elemGeometry = new ItemGeometry();
            elemGeometry.Name = "Polygon";
            int numPolygons = int.Parse(this.m_currentLine, nfi);

            if (numPolygons > 1)
            {
                PolygonCollection multiPolygon = new PolygonCollection();
                for (int i = 0; i < numPolygons; i++)
                {
                    Polygon polygon = new Polygon();
                    polygon.Exterior = this.ReadGeoSinglePolygon();
                    multiPolygon.Add(polygon);
                }
                elemGeometry.GeometryObject = multiPolygon;
            }
            else
            {
                // A count of one or less takes this branch and reads exactly one ring.
                Polygon polygon = new Polygon();
                polygon.Exterior = this.ReadGeoSinglePolygon();
                elemGeometry.GeometryObject = polygon;
            }
            elemGeometry.Parent = output;
            output.Items.Add(elemGeometry);
        }

        /// <summary>
        /// Reads one ring: a count line, then that many coordinate lines. Points are added in the
        /// order read, and no closing point is appended.
        /// </summary>
        private LinearRing ReadGeoSinglePolygon()
        {
            LinearRing polygon = new LinearRing();

            this.m_currentLine = this.m_reader.ReadNextLine();
            int numPoints = int.Parse(this.m_currentLine, nfi);

            for (int i = 0; i < numPoints; i++)
            {
                this.m_currentLine = this.m_reader.ReadNextLine();
                polygon.Points.Add(this.ReadGeoSinglePoint());
            }

            return polygon;
        }

        private void ReadGeoArc(ref ItemMember output)
        {
            // An Arc record ends reading with an exception rather than being skipped.
            throw new DraneVioException("MapInfo 'arc' geometry type is not supported.");
        }

        /// <summary>
        /// The text string is either the remainder of the "Text" line or, when that is empty, the
        /// next line. The line after it must hold the four box coordinates. The envelope goes under
        /// the Geometry member that ReadRecContent just added, and the text element goes on the
        /// record itself.
        /// </summary>
        private void ReadGeoText(ref ItemMember output)
        {
            ItemGeometry elemGeometry = new ItemGeometry();
            elemGeometry.Name = "Envelope";

            Envelope line = new Envelope();
            if (this.m_currentLine == string.Empty)
                this.m_currentLine = this.m_reader.ReadNextLine();
            // Trim strips every leading and trailing quote mark from the text.
            string text = this.m_currentLine.Trim(new char[] { '\"' });

            this.m_currentLine = this.m_reader.ReadNextLine();
            string[] args = GetTokensArray(this.m_currentLine);
            line.AddCoord(double.Parse(args[0], nfi), double.Parse(args[1], nfi));
            line.AddCoord(double.Parse(args[2], nfi), double.Parse(args[3], nfi));

            // Relies on ReadRecContent having added the Geometry member as the record's last
            // child.
            ItemMember lastGeometry = output.Items[output.Items.Count - 1] as ItemMember;
            elemGeometry.GeometryObject = line;
            elemGeometry.Parent = lastGeometry;
            lastGeometry.Items.Add(elemGeometry);

            ItemElement elemText = new ItemElement();
            elemText.Name = "Text";
            elemText.Value = text;
            elemText.Parent = output;
            output.Items.Add(elemText);
        }

        /// <summary>
        /// Builds a closed five-point ring from the two corners. For example, "0 0 10 5" gives
        /// (0,0), (0,5), (10,5), (10,0), (0,0).
        /// </summary>
        private void ReadGeoRectangle(ref ItemMember output)
        {
            ItemGeometry elemGeometry = new ItemGeometry();
            elemGeometry.Name = "Rectangle";

            Polygon polygon = new Polygon();
            string[] args = GetTokensArray(this.m_currentLine);
            double minX = double.Parse(args[0], nfi);
            double minY = double.Parse(args[1], nfi);
            double maxX = double.Parse(args[2], nfi);
            double maxY = double.Parse(args[3], nfi);

            LinearRing rectangle = new LinearRing();
            rectangle.AddCoord(minX, minY);
            rectangle.AddCoord(minX, maxY);
            rectangle.AddCoord(maxX, maxY);
            rectangle.AddCoord(maxX, minY);
            rectangle.AddCoord(minX, minY);

            polygon.Exterior = rectangle;
            elemGeometry.GeometryObject = polygon;
            elemGeometry.Parent = output;
            output.Items.Add(elemGeometry);
        }

        private void ReadGeoRoundedRectangle(ref ItemMember output)
        {
            throw new DraneVioException("MapInfo 'rounded rectangle' geometry type is not supported.");
        }

        private void ReadGeoEllipse(ref ItemMember output)
        {
            throw new DraneVioException("MapInfo 'ellipse' geometry type is not supported.");
        }

        /// <summary>
        /// The count comes from the keyword line, and each point then sits on its own line. For
        /// example, "Multipoint 2" reads the next two lines.
        /// </summary>
        private void ReadGeoMultipoint(ref ItemMember output)
        {
            ItemGeometry elemGeometry = new ItemGeometry();
            PointCollection points = new PointCollection();
            int numPoints = int.Parse(this.m_currentLine, nfi);

            for (int i = 0; i < numPoints; i++)
            {
                this.m_currentLine = this.m_reader.ReadNextLine();
                points.Add(this.ReadGeoSinglePoint());
            }

            elemGeometry.GeometryObject = points;
            elemGeometry.Parent = output;
            output.Items.Add(elemGeometry);
        }

        /// <summary>
        /// Collection parts come in a fixed order: Region, then Pline, then Multipoint, each
        /// followed by its own style clauses. The count on the keyword line says how many parts
        /// follow, and an empty remainder counts as three.
        /// </summary>
        private void ReadGeoCollection(ref ItemMember output)
        {
            // Renaming the Geometry member to "Collection" is what tells ReadRecContent to skip
            // its own style pass.
            output.Name = "Collection";
            int numItems;

            if (this.m_currentLine != string.Empty)
                numItems = int.Parse(this.m_currentLine, nfi);
            else
                numItems = 3;

            if (numItems <= 0)
                return;

            //Read Region
            if (numItems >= 1)
            {
                // The Region part starts on a new line. Its keyword is cut off here and its ring
                // count is left in m_currentLine.
                this.m_currentLine = this.m_reader.ReadNextLine();
                this.m_currentFirstToken = ExtractFirstToken(ref this.m_currentLine);

                ItemMember geometryMember = new ItemMember();
                geometryMember.Name = "Geometry";
                geometryMember.Parent = output;
                this.ReadGeoRegion(ref geometryMember);

                ItemMember symbologyMember = new ItemMember();
                symbologyMember.Parent = geometryMember;
                // The style pass stops at the next non-style line, which for a second part is the
                // "Pline" line. Its remainder stays in m_currentLine for ReadGeoPolyline.
                this.ReadGeoSymbology(ref symbologyMember);
                if (symbologyMember.Items.Count > 0)
                {
                    symbologyMember.Name = "Style";
                    geometryMember.Items.Add(symbologyMember);
                }
                output.Items.Add(geometryMember);
            }

            //Read Polyline
            if (numItems >= 2)
            {
                ItemMember geometryMember = new ItemMember();
                geometryMember.Name = "Geometry";
                geometryMember.Parent = output;
                // No line is read here, because the Pline keyword line was consumed by the
                // previous style pass.
                this.ReadGeoPolyline(ref geometryMember);

                ItemMember symbologyMember = new ItemMember();
                symbologyMember.Parent = geometryMember;
                this.ReadGeoSymbology(ref symbologyMember);
                if (symbologyMember.Items.Count > 0)
                {
                    symbologyMember.Name = "Style";
                    geometryMember.Items.Add(symbologyMember);
                }
                output.Items.Add(geometryMember);
            }

            //Read Multipoint
            if (numItems == 3)
            {
                ItemMember geometryMember = new ItemMember();
                geometryMember.Name = "Geometry";
                geometryMember.Parent = output;
                // Likewise, the Multipoint count is the remainder left behind by the polyline's
                // style pass.
                this.ReadGeoMultipoint(ref geometryMember);

                ItemMember symbologyMember = new ItemMember();
                symbologyMember.Parent = geometryMember;
                // The last style pass reads the line after the collection, and that line becomes
                // the lookahead for the next record.
                this.ReadGeoSymbology(ref symbologyMember);
                if (symbologyMember.Items.Count > 0)
                {
                    symbologyMember.Name = "Style";
                    geometryMember.Items.Add(symbologyMember);
                }
                output.Items.Add(geometryMember);
            }
        }

        /// <summary>
        /// Reads lines while they start with a style or text-attribute keyword, adding one item per
        /// clause and recursing once per recognised line. The first other line ends the pass and
        /// leaves its keyword in m_currentFirstToken and its remainder in m_currentLine, so the
        /// next record or collection part starts from it.
        /// </summary>
        private void ReadGeoSymbology(ref ItemMember output)
        {
            if (this.m_reader.EOFReached)
                return;

            this.m_currentLine = this.m_reader.ReadNextLine();
            this.m_currentFirstToken = ExtractFirstToken(ref this.m_currentLine);
            switch (this.m_currentFirstToken.ToUpper())
            {
                case "SYMBOL":
                    ItemMember symbolMember = new ItemMember();
                    symbolMember.Name = "Symbol";
                    string[] args = GetTokensArray(this.m_currentLine);
                    // The Symbol form is chosen by shape: a leading quote means a bitmap file,
                    // three values go to ReadGeoSymbolMapInfo3Format, and six values go to
                    // ReadGeoSymbolTTFont. For example, "(35,0,12)" tokenises to three values.
                    if (args[0].StartsWith("\""))
                        ReadGeoSymbolCustomBitmapFile(args, ref symbolMember);
                    else if (args.Length == 3)
                        ReadGeoSymbolMapInfo3Format(args, ref symbolMember);
                    else if (args.Length == 6)
                        ReadGeoSymbolTTFont(args, ref symbolMember);
                    else
                        throw new DraneVioException("Invalid Symbol clause syntax.");
                    symbolMember.Parent = output;
                    output.Items.Add(symbolMember);
                    break;
                case "PEN":
                    ItemMember penMember = new ItemMember();
                    penMember.Name = "Pen";
                    // For example, "Pen (1,2,0)" gives Width 1, PatternMif 2 and Color 0.
                    args = GetTokensArray(this.m_currentLine);
                    ItemElement elem = new ItemElement();
                    elem.Name = "Width"; elem.Value = int.Parse(args[0], nfi); elem.Parent = penMember;
                    penMember.Items.Add(elem);
                    elem = new ItemElement();
                    elem.Name = "PatternMif"; elem.Value = int.Parse(args[1], nfi); elem.Parent = penMember;
                    penMember.Items.Add(elem);
                    elem = new ItemElement();
                    elem.Name = "Color"; elem.Value = int.Parse(args[2], nfi); elem.Parent = penMember;
                    penMember.Items.Add(elem);
                    penMember.Parent = output;
                    output.Items.Add(penMember);
                    break;
                case "SMOOTH":
                    // Smooth takes no arguments; its presence alone adds a true flag.
                    elem = new ItemElement();
                    elem.Name = "Smooth"; elem.Value = true; elem.Parent = output;
                    output.Items.Add(elem);
                    break;
                case "BRUSH":
                    ItemMember brushMember = new ItemMember();
                    brushMember.Name = "Brush";
                    // For example, "Brush (2,1)" gives PatternMif 2 and Forecolor 1, and a third
                    // value adds Backcolor.
                    args = GetTokensArray(this.m_currentLine);
                    elem = new ItemElement();
                    elem.Name = "PatternMif"; elem.Value = int.Parse(args[0], nfi); elem.Parent = brushMember;
                    brushMember.Items.Add(elem);
                    elem = new ItemElement();
                    elem.Name = "Forecolor"; elem.Value = int.Parse(args[1], nfi); elem.Parent = brushMember;
                    brushMember.Items.Add(elem);
                    if (args.Length > 2)
                    {
                        elem = new ItemElement();
                        elem.Name = "Backcolor"; elem.Value = int.Parse(args[2], nfi); elem.Parent = brushMember;
                        brushMember.Items.Add(elem);
                    }
                    brushMember.Parent = output;
                    output.Items.Add(brushMember);
                    break;
                case "CENTER":
                    ItemMember centerMember = new ItemMember();
                    centerMember.Name = "Center";
                    args = GetTokensArray(this.m_currentLine);
                    elem = new ItemElement();
                    elem.Name = "X"; elem.Value = double.Parse(args[0], nfi); elem.Parent = centerMember;
                    centerMember.Items.Add(elem);
                    elem = new ItemElement();
                    elem.Name = "Y"; elem.Value = double.Parse(args[1], nfi); elem.Parent = centerMember;
                    centerMember.Items.Add(elem);
                    // Center is added to the parent of the style member, meaning the record or the
                    // collection part, not to Style. The parent must therefore be set before this
                    // method is called.
                    var bkpParent = output.Parent as ItemMember;
                    centerMember.Parent = bkpParent;
                    bkpParent.Items.Add(centerMember);
                    break;
                case "FONT":
                    ItemMember fontMember = new ItemMember();
                    fontMember.Name = "Font";
                    // For example, ("Sans",0,9,0) keeps the quoted "Sans" as one token because it
                    // starts and ends with a quote. The quotes are then trimmed, and Size is
                    // parsed as a double.
                    args = GetTokensArray(this.m_currentLine);
                    elem = new ItemElement();
                    elem.Name = "Fontname"; elem.Value = RemoveSurroundingQuotationMarks(args[0]); elem.Parent = fontMember;
                    fontMember.Items.Add(elem);
                    elem = new ItemElement();
                    elem.Name = "Style"; elem.Value = int.Parse(args[1], nfi); elem.Parent = fontMember;
                    fontMember.Items.Add(elem);
                    elem = new ItemElement();
                    elem.Name = "Size"; elem.Value = double.Parse(args[2], nfi); elem.Parent = fontMember;
                    fontMember.Items.Add(elem);
                    elem = new ItemElement();
                    elem.Name = "Forecolor"; elem.Value = int.Parse(args[3], nfi); elem.Parent = fontMember;
                    fontMember.Items.Add(elem);
                    // Backcolor is added only when there are exactly five values.
                    if (args.Length == 5)
                    {
                        elem = new ItemElement();
                        elem.Name = "Backcolor"; elem.Value = int.Parse(args[4], nfi); elem.Parent = fontMember;
                        fontMember.Items.Add(elem);
                    }
                    fontMember.Parent = output;
                    output.Items.Add(fontMember);
                    break;
                case "SPACING":
                case "JUSTIFY":
                case "ANGLE":
                case "LABEL":
                    // Text attributes are stored in the same member as the style items.
                    this.ReadTextAttributes(ref output);
                    break;
                default:
                    // Apart from end of file, returning here without recursing is the only way the
                    // pass ends.
                    return;
            }
            // Reads the next line; the recursion depth grows by one for each style line in the
            // record.
            this.ReadGeoSymbology(ref output);
        }

        /// <summary>
        /// Values are taken by position as ShapeMif, Color and Size, all integers.
        /// </summary>
        private static void ReadGeoSymbolMapInfo3Format(string[] input, ref ItemMember output)
        {
            ItemElement elem = new ItemElement();
            elem.Name = "ShapeMif";
            elem.Value = int.Parse(input[0], nfi);
            elem.Parent = output;
            output.Items.Add(elem);
            elem = new ItemElement();
            elem.Name = "Color";
            elem.Value = int.Parse(input[1], nfi);
            elem.Parent = output;
            output.Items.Add(elem);
            elem = new ItemElement();
            elem.Name = "Size";
            elem.Value = int.Parse(input[2], nfi);
            elem.Parent = output;
            output.Items.Add(elem);
        }

        /// <summary>
        /// Six values: three integers, a quoted font name, an integer style and a double rotation.
        /// </summary>
        private static void ReadGeoSymbolTTFont(string[] input, ref ItemMember output)
        {
            ItemElement elem = new ItemElement();
            elem.Name = "ShapeMif";
            elem.Value = int.Parse(input[0], nfi);
            elem.Parent = output;
            output.Items.Add(elem);
            elem = new ItemElement();
            elem.Name = "Color";
            elem.Value = int.Parse(input[1], nfi);
            elem.Parent = output;
            output.Items.Add(elem);
            elem = new ItemElement();
            elem.Name = "Size";
            elem.Value = int.Parse(input[2], nfi);
            elem.Parent = output;
            output.Items.Add(elem);
            elem = new ItemElement();
            elem.Name = "Fontname";
            elem.Value = RemoveSurroundingQuotationMarks(input[3]);
            elem.Parent = output;
            output.Items.Add(elem);
            elem = new ItemElement();
            elem.Name = "Fontstyle";
            elem.Value = int.Parse(input[4], nfi);
            elem.Parent = output;
            output.Items.Add(elem);
            elem = new ItemElement();
            elem.Name = "Rotation";
            elem.Value = double.Parse(input[5], nfi);
            elem.Parent = output;
            output.Items.Add(elem);
        }

        /// <summary>
        /// A quoted file name comes first, then Color, Size and Customstyle as integers.
        /// </summary>
        private static void ReadGeoSymbolCustomBitmapFile(string[] input, ref ItemMember output)
        {
            ItemElement elem = new ItemElement();
            elem.Name = "Filename";
            elem.Value = RemoveSurroundingQuotationMarks(input[0]);
            elem.Parent = output;
            output.Items.Add(elem);
            elem = new ItemElement();
            elem.Name = "Color"; elem.Value = int.Parse(input[1], nfi); elem.Parent = output;
            output.Items.Add(elem);
            elem = new ItemElement();
            elem.Name = "Size"; elem.Value = int.Parse(input[2], nfi); elem.Parent = output;
            output.Items.Add(elem);
            elem = new ItemElement();
            elem.Name = "Customstyle"; elem.Value = int.Parse(input[3], nfi); elem.Parent = output;
            output.Items.Add(elem);
        }

        /// <summary>
        /// The attribute is picked from m_currentFirstToken, set by ReadGeoSymbology, and its
        /// arguments are read from m_currentLine.
        /// </summary>
        private void ReadTextAttributes(ref ItemMember output)
        {
            ItemElement elem;
            ItemMember labelMemeber;
            string[] args;
            switch (this.m_currentFirstToken.ToUpper())
            {
                case "SPACING":
                    elem = new ItemElement();
                    elem.Name = "Spacing"; elem.Value = double.Parse(this.m_currentLine, nfi); elem.Parent = output;
                    output.Items.Add(elem);
                    break;
                case "JUSTIFY":
                    elem = new ItemElement();
                    // Justify keeps the raw argument text unparsed.
                    elem.Name = "Justify"; elem.Value = this.m_currentLine; elem.Parent = output;
                    output.Items.Add(elem);
                    break;
                case "ANGLE":
                    elem = new ItemElement();
                    elem.Name = "Angle"; elem.Value = double.Parse(this.m_currentLine, nfi); elem.Parent = output;
                    output.Items.Add(elem);
                    break;
                case "LABEL":
                    labelMemeber = new ItemMember();
                    labelMemeber.Name = "Label";
                    // Label arguments are taken by position as a line kind, X and Y. For example,
                    // "Arrow (5, 6)" gives Line Arrow, X 5 and Y 6.
                    args = GetTokensArray(this.m_currentLine);
                    elem = new ItemElement();
                    elem.Name = "Line"; elem.Value = args[0]; elem.Parent = labelMemeber;
                    labelMemeber.Items.Add(elem);
                    elem = new ItemElement();
                    elem.Name = "X"; elem.Value = double.Parse(args[1], nfi); elem.Parent = labelMemeber;
                    labelMemeber.Items.Add(elem);
                    elem = new ItemElement();
                    elem.Name = "Y"; elem.Value = double.Parse(args[2], nfi); elem.Parent = labelMemeber;
                    labelMemeber.Items.Add(elem);
                    labelMemeber.Parent = output;
                    output.Items.Add(labelMemeber);
                    break;
            }
        }


        #endregion

        #region Static methods

        /// <summary>
        /// Extracts the first token from a string. The string must be filled in based
        /// on the space character. The found token is removeds from the original
        /// string, meaning that the line is changed by this method.
        /// </summary>
        /// <param name="line">Where to extract the token (it is also used as output).</param>
        /// <returns>The first token found in the string.</returns>
        private static string ExtractFirstToken(ref string line)
        {
            // Null or empty input returns an empty token and leaves line as it was.
            if (string.IsNullOrEmpty(line))
                return string.Empty;

            // Only the space character separates, so a tab stays inside the token. For example,
            // "Pen (1,2,0)" gives "Pen" and leaves "(1,2,0)" in line.
            char[] seps = new char[] { ' ' };
            string token;
            int index = line.IndexOfAny(seps);
            
            //If the string only has one token, just returns it
            //and sets the input string to be empty.
            if (index == -1)
            {
                token = line;
                line = string.Empty;
            }
            else
            {
                token = line.Substring(0, index);
                // Whitespace after the first space is trimmed too. For example, "Region   2"
                // leaves "2".
                line = line.Substring(index + 1).TrimStart(null);
            }

            return token;
        }

        /// <summary>
        /// Splits on whitespace, commas and parentheses, then rejoins a double-quoted phrase that
        /// spans several tokens into a single token taken from the original line. For example, "Big
        /// Text Font",0,12 in quotes gives the quoted phrase, 0 and 12.
        /// </summary>
        private static string[] GetTokensArray(string line)
        {
            StringBuilder aux = new StringBuilder(line);
            aux.Replace(',', ' ');
            aux.Replace('(', ' ');
            aux.Replace(')', ' ');

            string[] filtered = aux.ToString().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            Collection<int> quotationStarts = null;
            Collection<int> quotationEnds = null;

            for (int i = 0; i < filtered.Length; i++)
            {
                // A token that both starts and ends with a quote, such as "m" in quotes, is
                // already whole and is not recorded.
                if (filtered[i].StartsWith("\"") && !filtered[i].EndsWith("\""))
                {
                    if (quotationStarts == null)
                        quotationStarts = new Collection<int>();
                    quotationStarts.Add(i);
                }
                if (filtered[i].EndsWith("\"") && !filtered[i].StartsWith("\""))
                {
                    if (quotationEnds == null)
                        quotationEnds = new Collection<int>();
                    quotationEnds.Add(i);
                }
            }

            //No string delimiters
            if (quotationStarts == null && quotationEnds == null)
                return filtered;
            else if (quotationStarts.Count != quotationEnds.Count)
                throw new DraneVioException(string.Format("Cannon handle the string '{0}'.", line));

            // Each spanning phrase collapses end - start + 1 tokens into one, removing end -
            // start. For the four tokens of "Big Text Font",0 that leaves 4 - 2 = 2.
            int numStrings = filtered.Length;
            for (int i = 0; i < quotationStarts.Count; i++)
                numStrings -= quotationEnds[i] - quotationStarts[i];

            string[] trimmed = new string[numStrings];

            string[] strings = new string[quotationStarts.Count];
            int offset = 0, offset2;
            for (int i = 0; i < quotationStarts.Count; i++)
            {
                // The phrase is cut from the original line between the first quote and the next
                // one, so any commas or parentheses inside it are kept.
                offset = line.IndexOf('\"', 0);
                offset2 = offset + 1;
                strings[i] = line.Substring(offset, (line.IndexOf('\"', offset2) - offset) + 1);
            }

            // Adding filtered.Length as a sentinel keeps quotationStarts[j] valid after the last
            // phrase has been placed.
            quotationStarts.Add(filtered.Length);

            // Walks filtered with i, the current phrase with j and the output slot with k. On
            // reaching a phrase's start it stores the whole phrase and jumps i to the phrase's end
            // token.
            for (int i = 0, j = 0, k = 0; i < filtered.Length; i++, k++)
            {
                if (i >= quotationStarts[j])
                {
                    trimmed[k] = strings[j];
                    i = quotationEnds[j];
                    j++;
                }
                else
                    trimmed[k] = filtered[i];
            }
            return trimmed;
        }

        /// <summary>
        /// Removes double quotation marks from the begin and end of a string.
        /// </summary>
        /// <param name="line">String to be trimmed.</param>
        /// <returns>New string.</returns>
        private static string RemoveSurroundingQuotationMarks(string line)
        {
            // Trim removes every leading and trailing quote mark, not just one at each end.
            return line.Trim(new char[] { '\"' });
        }

        /// <summary>
        /// Transforms a string array into an integer array.
        /// </summary>
        /// <param name="strings">Strings to be converted.</param>
        /// <returns>The converted integers.</returns>
        private static int[] StringArrayToIntegerArray(string[] strings)
        {
            // Any token that is not an integer makes int.Parse throw, and no partial array is
            // returned.
            int[] nums = new int[strings.Length];
            for (int i = 0; i < strings.Length; i++)
                nums[i] = int.Parse(strings[i], nfi);

            return nums;
        }

        /// <summary>
        /// Transforms a string array into a double array.
        /// </summary>
        /// <param name="strings">Strings to be converted.</param>
        /// <returns>The converted doubles.</returns>
        private static double[] StringArrayToDoubleArray(string[] strings)
        {
            // Parsing uses the invariant format, so "1.5" reads as one and a half whatever the
            // current culture is.
            double[] nums = new double[strings.Length];
            for (int i = 0; i < strings.Length; i++)
                nums[i] = double.Parse(strings[i], nfi);

            return nums;
        }

        #endregion

        #endregion

    }
}
