using System;
using System.Drawing;
using System.Net;
using DraneVio;

namespace DraneVio.Content.OpenStreet
{
  /// <summary>
  /// OpenStreetMap tile server source; only GET requests are accepted and BgColor and Transparent
  /// are not supported.
  /// </summary>
  [Serializable]
  public class SourceOpenStreet : SourceObject, ISourceRaster, ISourceWeb
  {
    public int ZoomLevel { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }

    public Color BgColor
    {
      get { throw new DraneVioException("This property is not used in this context"); }
      set { }
    }

    public bool Transparent
    {
      get { throw new DraneVioException("This property is not used in this context"); }
      set { }
    }

    /// <summary>
    /// Base address of the tiles, {address}{zoom}/{col}/{row}.png; the public OpenStreetMap server
    /// until it is changed.
    /// </summary>
    public Uri Address { get; set; } = new Uri("http://tile.openstreetmap.org/");

    public ICredentials Credentials { get; set; }

    public IWebProxy Proxy { get; set; }

    public string RequestMethod
    {
      get { return "Get"; }
      set
      {
        if (value.ToUpper() != "GET")
          throw new DraneVioException("Only 'GET' type requests are supported");
      }
    }
  }
}
