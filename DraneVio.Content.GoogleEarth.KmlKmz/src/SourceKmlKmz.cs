using System;

namespace DraneVio.Content.GoogleEarth.KmlKmz
{
    /// <summary>
    /// A .kml file, or a .kmz archive that holds one. The path is given through URI.
    /// </summary>
    [Serializable()]
    public class SourceKmlKmz : SourceFileBase
    {
        public string URI { get; set; }
    }
}
