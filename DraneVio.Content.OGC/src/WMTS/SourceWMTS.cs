using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Xml.Serialization;

namespace DraneVio.Content.OGC.WMTS
{
    [Serializable]
    public class SourceWMTS : SourceWeb, ISourceRaster
    {
        #region PRIVATE VARIABLES

        private string requestMethod;
        private string version = "1.0.0";
        #endregion

        #region CONSTRUCTORS 

        /// <summary>C-tor.</summary>
        public SourceWMTS()
        {
                        
        }
        #endregion

        #region PUBLIC PROPERTIES
        
        /// <summary>Source width.</summary>
        public int Width
        {
            get;
            set;
        }

        /// <summary>Source height.</summary>
        public int Height
        {
            get;
            set;
        }

        /// <summary>Does not apply for this source type.</summary>
        /// <exception cref="DraneVio.DraneVioException"></exception>
        public System.Drawing.Color BgColor
        {
            // Reading throws while writing is silently ignored, so setters can be called freely
            // but reads must be avoided.
            get { throw new DraneVioException("This property is not used in this context"); }
            set { }
        }

        /// <summary>Does not apply for this source type.</summary>
        /// <exception cref="DraneVio.DraneVioException"></exception>
        public bool Transparent
        {
            get { throw new DraneVioException("This property is not used in this context"); }
            set { }
        }

        /// <summary>Gets or sets WMTS protocol version.</summary>
        public string Version
        {
            get
            {
                // A null assigned through the setter still reads back as "1.0.0".
                if (version != null) return version;
                return "1.0.0";
            }
            set
            {
                version = value;
            }
        }

        /// <summary>Gets or set preferred request method.</summary>
        public override string RequestMethod
        {
            get 
            {
                // An unset method reads as "GET", which QueryBuilder treats as KVP.
                if (requestMethod == null) return "GET";
                return requestMethod; 
            }
            set 
            {
                if (!String.IsNullOrEmpty(value))
                {
                    // Stored in one canonical spelling because QueryBuilder compares against
                    // "GET/RESTful" case-sensitively.
                    if (value.ToUpper() == "RESTFUL" || value.ToUpper() == "GET/RESTFUL") { requestMethod = "GET/RESTful"; return; }
                }
                
                // Null resets to "GET"; an empty string fails the first check and also fails here,
                // so it throws.
                if (value == null || value.ToUpper() == "GET" || value.ToUpper() == "GET/KVP")
                {
                    requestMethod = "GET"; return;
                }
                throw new DraneVioException("WMTS supports only 'GET' or 'RESTful' type requests");
            }
        }

        /// <summary>Gets or sets the layer name.</summary>
        public string LayerName
        { get; set; }

        /// <summary>Gets or sets the style of the layer.</summary>
        public string Style
        { get; set; }

        /// <summary>Gets or sets the dimension.</summary>
        public List<WMS.WMSDimensionType> Dimensions
        { get; set; }

        /// <summary>Gets or sest the associated TileMatrixSet.</summary>
        public TileMatrixSet TileMatrixSet
        { get; set; }

        /// <summary>Set the TileMatrixIdentifier key/value table.</summary>
        public Dictionary<string, TileMatrixLimits> TileMatrixSetLimits
        { get; set; }

        /// <summary>Sets the TileMatrixSetLimits from a list.</summary>
        /// <param name="tileMatrixLimits"></param>
        public void SetTileMatrixSetLimits(List<TileMatrixLimits> tileMatrixLimits)
        {
            // A null list clears the table rather than leaving earlier limits in place.
            if (tileMatrixLimits == null) { TileMatrixSetLimits = null; return; }
            TileMatrixSetLimits = new Dictionary<string, TileMatrixLimits>(tileMatrixLimits.Count);
            foreach (TileMatrixLimits limit in tileMatrixLimits)
            {
                // Add throws on a repeated TileMatrixName, so each matrix may appear only once in
                // the list.
                TileMatrixSetLimits.Add(limit.TileMatrixName, limit);
            }
        }

        /// <summary>Preferred tile image file format.</summary>
        public FileFormat Format
        {
            get;
            set;
        }

        /// <summary>Mime type.</summary>
        public string MimeType
        {
            get;
            set;
        }

        /// <summary>Gets or sets supported help object file formats.</summary>
        public List<FileFormat> InfoFormat
        { get; set; }
        #endregion
    }
}
