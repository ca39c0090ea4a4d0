using System;
using System.Net;
using System.Drawing;

namespace DraneVio.Content.Microsoft.VirtualEarth
{
	/// <summary>
    /// Virtual Earth specific implementation of ISourceRaster and ISourceWeb.
    /// </summary>
    /// <remarks>
    /// This class is Serializable, usefull for caching purposes.
    /// </remarks>
    [Serializable]
    public class SourceVirtualEarth : SourceObject, ISourceRaster, ISourceWeb
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceVirtualEarth"/> class.
        /// </summary>
        public SourceVirtualEarth()
            : base()
        {
            // Empty
        }

        #endregion Constructors

        #region SourceWebInit

        /// <summary>
        /// These hold the settings passed in through the ISourceRaster and ISourceWeb properties
        /// and are read back unchanged.
        /// </summary>
        private int _Width;
        private int _Height;
        private System.Net.IWebProxy _Proxy;
        private System.Net.ICredentials _Credentials;

        #endregion

        #region Base Properties

        /// <summary>
        /// A new instance requests road-style images at zoom level 8 until these are changed.
        /// </summary>
        private int _ZoomLevel = 8;
        private MapStyles _MapStyle = MapStyles.Road;

        /// <summary>
        /// Gets or sets the zoom level.
        /// </summary>
        /// <value>A Integer representing the zoom level.</value>
        public int ZoomLevel
        {
            get { return _ZoomLevel; }
            set { _ZoomLevel = value; }
        }

        /// <summary>
        /// Gets or sets the map style.
        /// </summary>
        /// <value>A MapStyle</value>
        public MapStyles MapStyle
        {
            get { return _MapStyle; }
            set { _MapStyle = value; }
        }

        /// <summary>
        /// Market/Locale (Like "en-US")
        /// </summary>
        /// <value>The market local.</value>
        public string MarketLocal { get; set; }

        #endregion Base Properties

        #region ISourceRaster Members

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        public int Width
        {
            get
            {
                return _Width;
            }
            set
            {
                _Width = value;
            }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        public int Height
        {
            get
            {
                return _Height;
            }
            set
            {
                _Height = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public Color BgColor
        {
            get
            {
                // Reading this always throws, and writing it is ignored. Callers that copy raster
                // settings generically must skip BgColor.
                throw new DraneVioException("This property is not used in this context");
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SourceVirtualEarth"/> is transparent.
        /// </summary>
        /// <value><c>true</c> if transparent; otherwise, <c>false</c>.</value>
        public bool Transparent
        {
            get
            {
                // Reading this always throws, and writing it does nothing.
                throw new DraneVioException("This property is not used in this context");
            }
            set
            {
            }
        }

        #endregion

        #region ISourceWeb Members


        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        public Uri Address { get; set; }

        /// <summary>
        /// Gets or sets the proxy.
        /// </summary>
        public IWebProxy Proxy
        {
            get
            {
                return _Proxy;
            }
            set
            {
                _Proxy = value;
            }
        }

        /// <summary>
        /// Gets or sets the credentials.
        /// </summary>
        public ICredentials Credentials
        {
            get
            {
                return _Credentials;
            }
            set
            {
                _Credentials = value;
            }
        }

        /// <summary>
        /// Gets or sets the request method.
        /// </summary>
        public string RequestMethod
        {
            get
            {
                // Always reports "Get", whatever value was set.
                return "Get";
            }
            set
            {
                // The setter only validates and stores nothing. Any casing of GET is accepted, any
                // other value throws, and a null value throws when ToUpper is called.
                if (value.ToUpper() != "GET")
                    throw new DraneVioException("Only 'GET' type requests are supported");
            }
        }
        #endregion
    }
}
