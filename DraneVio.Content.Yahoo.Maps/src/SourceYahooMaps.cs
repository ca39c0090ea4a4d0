/*
 * Holds the settings for a raster map source that is fetched over the web: image type, map style,
 * zoom level, pixel size, address, proxy and credentials are stored as plain fields with no
 * checks. BgColor and Transparent throw when read and silently drop any value written to them.
 * RequestMethod is fixed to GET.
 */
using System;
using System.Drawing;
using System.Net;
using DraneVio;

namespace DraneVio.Content.Yahoo.Maps
{
	#region Enums
	public enum MapStyles {Aerial=0, Road=1, Transparent=2}
	#endregion
	[Serializable()]
	public class SourceYahooMaps : SourceObject, ISourceRaster, ISourceWeb
	{
		#region Member Variables
		private string _ImageType;
		/// <summary>
		/// A new instance starts with the Road style and zoom level 6 until the caller changes
		/// them.
		/// </summary>
		private MapStyles _MapStyle = MapStyles.Road;
		private int _ZoomLevel = 6;
		private int _Width, _Height;
		private Uri _Address;
		private IWebProxy _Proxy;
		private ICredentials _Credentials;
		#endregion
		#region Properties

		
		public SourceYahooMaps()
		{
		}

		public string ImageType
		{
			get{return this._ImageType;}
			set{this._ImageType=value;}
		}

		public MapStyles MapStyle
		{
			get {return this._MapStyle;}
			set {this._MapStyle = value;}
		}

		public int ZoomLevel
		{
			get {return this._ZoomLevel;}
			set {this._ZoomLevel = value;}
		}

		#endregion

		#region ISourceRaster Methods
		public int Width 
		{
			get {return this._Width;}
			set {this._Width = value;}
		}

		public int Height
		{
			get{return this._Height;}
			set{this._Height = value;}
		}

		public System.Drawing.Color BgColor 
		{
			// A read throws DraneVioException while a write is ignored, so code that copies every
			// raster property will fail on the read.
			get {throw new DraneVio.DraneVioException("This property is not used in this context");}
			set { }
		}

		public bool Transparent 
		{
			get {throw new DraneVio.DraneVioException("This property is not used in this context");}
			set { }
		}
		#endregion
		#region ISourceWeb Methods
		public Uri Address 
		{ 
			get {return this._Address;}
			set {this._Address = value;} 
		}

		public System.Net.IWebProxy Proxy 
		{ 
			get {return this._Proxy;}
			set {this._Proxy = value;} 
		}

		public System.Net.ICredentials Credentials 
		{
			get {return this._Credentials;}
			set {this._Credentials = value;} 
		}


		public string RequestMethod 
		{ 
			get {return "Get";}
			set 
			{ 
				// Any casing of GET, such as "get", passes. The value is never stored, because the
				// getter always returns "Get".
				if(value.ToUpper() != "GET")
				{
					throw new DraneVio.DraneVioException("Only 'GET' type requests are supported");
				}
			}
		}
		#endregion

	}

}
