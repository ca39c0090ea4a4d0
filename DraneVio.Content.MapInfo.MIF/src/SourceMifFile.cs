using System;

namespace DraneVio.Content.MapInfo.MIF
{
    /// <summary>
    /// Adds nothing to SourceFileBase. It gives MIF handlers their own source type.
    /// </summary>
    [Serializable()]
    public class SourceMifFile : SourceFileBase
    {
        public SourceMifFile()
        {
        }
    }
}
