using System;
using System.IO;
using System.IO.Compression;

using DraneVio.Content.Features;

namespace DraneVio.Content.GoogleEarth.KmlKmz
{
    /// <summary>
    /// Reads the .kml or .kmz file named by its source into a feature set, one feature per
    /// Placemark or GroundOverlay. It reads synchronously or on a pool thread, as Synchronous says.
    /// </summary>
    [Serializable()]
    public class HandlerKmlKmz : HandlerFile
    {
        private SourceKmlKmz m_source;

        public HandlerKmlKmz()
        {
        }

        public HandlerKmlKmz(SourceKmlKmz source)
        {
            m_source = source;
        }

        public override ISource Source
        {
            get { return m_source; }
            set { m_source = value as SourceKmlKmz; }
        }

        /// <summary>
        /// A .kmz is read from the first .kml document in the archive; any other file as KML.
        /// </summary>
        protected override void ReadFileContent(DataFeatures output)
        {
            string name = Path.GetFileNameWithoutExtension(m_source.URI);
            string folder = Path.GetDirectoryName(Path.GetFullPath(m_source.URI));
            if (!string.Equals(Path.GetExtension(m_source.URI), ".kmz", StringComparison.OrdinalIgnoreCase))
            {
                using (Stream stream = File.OpenRead(m_source.URI))
                    KmlReader.Read(stream, output, name, folder);
                return;
            }

            using (ZipArchive archive = new ZipArchive(File.OpenRead(m_source.URI)))
            {
                // The files packed with the KML (its icons and overlays) are unpacked to a folder
                // of their own, and its relative links are taken from there.
                string packed = Path.Combine(Path.GetTempPath(), "kmz" + Guid.NewGuid().ToString("N"));
                archive.ExtractToDirectory(packed);
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    if (entry.FullName.EndsWith(".kml", StringComparison.OrdinalIgnoreCase))
                    {
                        using (Stream stream = entry.Open())
                            KmlReader.Read(stream, output, name, Path.GetDirectoryName(Path.Combine(packed, entry.FullName)));
                        return;
                    }
                }
            }
            throw new DraneVioException("The KMZ file holds no KML document.");
        }
    }
}
