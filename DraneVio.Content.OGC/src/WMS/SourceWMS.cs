using System;
using System.Collections.Generic;
using System.Drawing;
using DraneVio;

namespace DraneVio.Content.OGC.WMS
{
    /// <summary>
    /// WMS source
    /// </summary>
    [Serializable]
    public class SourceWMS : SourceWeb, ISourceRaster
    {
        #region Private members
        /// <summary>
        /// The default 1.1.1 makes the query use the SRS parameter.
        /// </summary>
        private string version = "1.1.1";
        private string queryAnnex = null;
        private string format = "image/png";
        private int width;
        private int height;
        private bool transparent = true;
        /// <summary>
        /// Only RGB is held; the default is white.
        /// </summary>
        private int bgColor = 0xffffff;
        /// <summary>
        /// The default is not sent in the query but is used to recognise error replies.
        /// </summary>
        private string exceptionFormat = "SE_XML";
        private string sld = null;
        private string wfs = null;
        private List<WMSLayerType> layers = new List<WMSLayerType>();
        private List<WMSDimensionType> dimensions = new List<WMSDimensionType>();
        private double infox = 0.0; // x coordinate of pixel to query feature info
        private double infoy = 0.0; // y coordinate of pixel to query feature info 
        private string infoFormat = null; // Info format to request. Example: "application/vnd.ogc.wms_xml"
        private string infoExceptionFormat = null; // Exception formt to request for GetFeatureInfo method
        private int infoFeatureCount = 1; // Number of featurs to report for one location
        private List<string> infoQueryLayers = new List<string>(); // List of layers to query info from
        #endregion

        /// <summary>
        /// Default constructor
        /// </summary>
        public SourceWMS()
            : base()
        {
        }

        /// <summary>
        /// Defines used WMS specification version
        /// </summary>
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// WMS protocol doesn't support POST request means
        /// </summary>
        public override string RequestMethod
        {
            get
            {
                return "GET";
            }
            set
            {
                // Only "GET" is accepted, in any case; the getter always returns "GET".
                if (value.ToUpper() != "GET")
                    throw new DraneVioException("WMS hanlder supports only 'GET' type requests");
            }
        }

        /// <summary>
        /// Extra stuff to append to get map query
        /// </summary>
        public string QueryAnnex
        {
            get
            {
                return queryAnnex;
            }
            set
            {
                queryAnnex = value;
            }
        }

        /// <summary>
        /// Format to request from map server
        /// </summary>
        public string Format
        {
            get
            {
                return format;
            }
            set
            {
                format = value;
            }
        }

        /// <summary>
        /// Width to ask from map server
        /// </summary>
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }

        /// <summary>
        /// Height to ask from map server
        /// </summary>
        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        /// <summary>
        /// Transparency of the map background, if map format supports transparency
        /// </summary>
        public bool Transparent
        {
            get
            {
                return transparent;
            }
            set
            {
                transparent = value;
            }
        }

        /// <summary>
        /// Background color if CLUT is specified in the map format
        /// </summary>
        public Color BgColor
        {
            get
            {
                return Color.FromArgb(bgColor);
            }
            set
            {
                // Alpha is dropped, for example Color.Red is stored as 0xFF0000. The getter
                // therefore returns a color with alpha 0.
                bgColor = 0xffffff & value.ToArgb();
            }
        }
        public int BgColorVal
        {
            // Stored without masking, so any high bits show up as extra hex digits in BGCOLOR.
            get { return bgColor; }
            set { bgColor = value; }
        }

        /// <summary>
        /// WMS Exception format
        /// </summary>
        public string ExceptionFormat
        {
            get
            {
                return exceptionFormat;
            }
            set
            {
                exceptionFormat = value;
            }
        }

        /// <summary>
        /// Styled Layer Descriptor URL
        /// </summary>
        public string SLD
        {
            get
            {
                return sld;
            }
            set
            {
                sld = value;
            }
        }

        /// <summary>
        /// WFS URL
        /// </summary>
        public string WFS
        {
            get
            {
                return wfs;
            }
            set
            {
                wfs = value;
            }
        }

        /// <summary>
        /// List of layers to query
        /// </summary>
        public List<WMSLayerType> Layers
        {
            // List order sets the order of both LAYERS and STYLES in the query.
            get
            {
                return layers;
            }
            set
            {
                layers = value;
            }
        }

        /// <summary>
        /// List of dimensions to query
        /// </summary>
        public List<WMSDimensionType> Dimensions
        {
            get
            {
                return dimensions;
            }
            set
            {
                dimensions = value;
            }
        }

        /// <summary>
        /// X coordinate of pixel whose feature information need to be fetched
        /// </summary>
        public double InfoX
        {
            get { return infox; }
            set { infox = value; }
        }
        /// <summary>
        /// Y coordinate of pixel whose feature information need to be fetched
        /// </summary>
        public double InfoY
        {
            get { return infoy; }
            set { infoy = value; }
        }
        /// <summary>
        /// Output format of feature information. For example: "application/vnd.ogc.wms_xml"
        /// </summary>
        public string InfoFormat
        {
            get { return infoFormat; }
            set { infoFormat = value; }
        }
        /// <summary>
        /// Exception format of feature information
        /// </summary>
        public string InfoExceptionFormat
        {
            get { return infoExceptionFormat; }
            set { infoExceptionFormat = value; }
        }
        /// <summary>
        /// Number of features to report per layer
        /// </summary>
        public int InfoFeatureCount
        {
            // The value 1 leaves FEATURE_COUNT out of the query.
            get { return infoFeatureCount; }
            set { infoFeatureCount = value; }
        }
        /// <summary>
        /// List of layers from where information should be queried.
        /// If this is zero length all layers from query are queried.
        /// </summary>
        public List<string> InfoQueryLayers
        {
            // Plain layer names, written into QUERY_LAYERS as they are.
            get { return infoQueryLayers; }
            set { infoQueryLayers = value; }
        }
    }
}
