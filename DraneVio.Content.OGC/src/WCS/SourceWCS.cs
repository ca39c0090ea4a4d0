using System;
using System.Collections.Generic;
using DraneVio;

namespace DraneVio.Content.OGC.WCS
{
    /// <summary>
    /// Serializable carries the CRS and the coverage description with it, so those types must be
    /// serializable as well.
    /// </summary>
    [Serializable]
    public class SourceWCS : SourceWeb, ISourceRaster
    {
        public SourceWCS() { }


        private string version = "1.0.0";
        /// <summary>
        /// WCS request version
        /// </summary>
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Request method. Only Http GET requests are supported
        /// </summary>
        public override string RequestMethod
        {
            get
            {
                return "GET";
            }
            set
            {
                // Any value other than "GET" in any letter case throws; a matching value is
                // accepted but not stored, because the getter always returns "GET". A null value
                // throws a NullReferenceException from ToUpper.
                if (value.ToUpper() != "GET")
                {
                    throw new DraneVioException("Only Http GET type requests are supported");
                }
            }
        }

        private string queryAnnex;
        /// <summary>
        /// An extra annex that will be added to the query.
        /// </summary>
        public string QueryAnnex
        {
            get { return queryAnnex; }
            set { queryAnnex = value; }
        }

        private List<string> coverages = new List<string>();
        public List<string> Coverages {
            get { return coverages; }
            // The setter replaces the list reference, so it can be set to null, and the getter
            // then returns null.
            set { coverages = value; }
        }

        /// <summary>
        /// By default the service is asked to report errors as OGC service exception XML.
        /// </summary>
        private string exceptionFormat = "application/vnd.ogc.se_xml";
        public string ExceptionFormat
        {
            get { return exceptionFormat; }
            set { exceptionFormat = value; }
        }

        private string time;
        /// <summary>
        /// Represents a fixed-interval or irregular series of time points.
        /// The \"Class, KVP, and XML Encodings of TimeType for Open Web
        /// Services\" document includes a formal grammar for expressing time
        /// intervals.
        /// </summary>
        public string Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// int.MinValue marks the size as unset, so callers must test for it rather than for zero.
        /// </summary>
        private int width = int.MinValue;
        public int Width
        {
            get { return width; }
            set { width = value; }
        }
        private int height = int.MinValue;
        public int Height
        {
            get { return height; }
            set { height = value; }
        }
        private int depth = int.MinValue;
        public int Depth {
            get { return depth; }
            set { depth = value; }
        }

        /// <summary>
        /// NaN marks the resolution as unset. Test with double.IsNaN, because a NaN never compares
        /// equal to itself.
        /// </summary>
        private double resx = double.NaN;
        ///<summary>
        ///Resolution in the X Dimension
        ///</summary>
        public double ResX
        {
            get { return resx; }
            set { resx = value; }
        }
        private double resy = double.NaN;
        ///<summary>
        ///Resolution in the Y Dimension
        ///</summary>
        public double ResY
        {
            get { return resy; }
            set { resy = value; }
        }
        private double resz = double.NaN;
        ///<summary>
        ///Resolution in the Z Dimension
        ///</summary>
        public double ResZ
        {
            get { return resz; }
            set { resz = value; }
        }
        private string format;
        public string Format
        {
            get { return format; }
            set { format = value; }
        }

        private CoordinateReferenceSystem crs;
        public CoordinateReferenceSystem CRS
        {
            get
            {
                // An explicit CRS takes precedence; only when none is set does the bounding box's
                // CRS stand in. Setting CRS to null restores that fallback.
                if (crs == null && this.BBox != null)
                {
                    return this.BBox.CRS;
                }
                else
                {
                    return crs;
                }
            }
            set
            {
                crs = value;
            }
        }

        public string RangeSubset
        { get; set; }

        public CoverageDescription CoverageDescription
        { get; set; }

        /// <summary>
        /// Both accessors always throw, so any code that reads or copies every ISourceRaster
        /// property will fail on this class.
        /// </summary>
        public System.Drawing.Color BgColor
        {
            get
            {
                throw new DraneVioException("The method or operation is not implemented.");
            }
            set
            {
                throw new DraneVioException("The method or operation is not implemented.");
            }
        }
        /// <summary>
        /// This is unsupported in the WCS specification
        /// </summary>
        public bool Transparent
        {
            // Reading or assigning Transparent always throws, in the same way as BgColor.
            get
            {
                throw new DraneVioException("The method or operation is not implemented.");
            }
            set
            {
                throw new DraneVioException("The method or operation is not implemented.");
            }
        }
    }

}
