using System;
using System.IO;

using DraneVio.Content.Features;

namespace DraneVio.Content.ESRI.Shape
{
    /// <summary>
    /// Reads the shape file named by its source into a feature set, one feature per record, with
    /// the attributes of the .dbf file beside it when there is one. It reads synchronously or on a
    /// pool thread, as Synchronous says.
    /// </summary>
    [Serializable()]
    public class HandlerShapeFile : HandlerFile
    {
        private SourceShapeFile m_source;

        public HandlerShapeFile()
        {
        }

        public HandlerShapeFile(SourceShapeFile source)
        {
            m_source = source;
        }

        public override ISource Source
        {
            get { return m_source; }
            set { m_source = value as SourceShapeFile; }
        }

        /// <summary>
        /// The shape reader and, when the .dbf exists, the attribute reader are stepped together
        /// through the records that the index file counts.
        /// </summary>
        protected override void ReadFileContent(DataFeatures output)
        {
            FileReaderBase[] readers = File.Exists(m_source.DbfFile) ?
                new FileReaderBase[] { new ShpShxFileReader(), new DbfFileReader() } : new FileReaderBase[] { new ShpShxFileReader() };
            output.Features = new ItemList();
            try
            {
                foreach (FileReaderBase reader in readers)
                {
                    reader.FilePath = m_source.FilePath;
                    reader.FileName = m_source.FileName;
                    reader.OpenFile();
                    reader.ReadFileHeader(ref output);
                }

                for (int i = 0; i < readers[0].GetNumberOfRecords() && !AbortRequested; i++)
                {
                    // Each feature is named after the file, without its extension.
                    ItemMember feature = new ItemMember();
                    feature.Name = Path.GetFileNameWithoutExtension(m_source.FileName);
                    foreach (FileReaderBase reader in readers)
                    {
                        reader.ReadRecHeader(ref feature, i);
                        reader.ReadRecContent(ref feature, i);
                    }
                    output.Features.Add(feature);
                }
            }
            finally
            {
                foreach (FileReaderBase reader in readers)
                    reader.CloseFile();
            }
        }
    }
}
