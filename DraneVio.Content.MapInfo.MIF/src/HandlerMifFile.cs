using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using DraneVio.Content.Features;

namespace DraneVio.Content.MapInfo.MIF
{
    /// <summary>
    /// Reads the MIF file named by its source into a feature set, with the attributes of each
    /// record taken from the matching row of the MID file beside it, when there is one. It reads
    /// synchronously or on a pool thread, as Synchronous says.
    /// </summary>
    [Serializable()]
    public class HandlerMifFile : HandlerFile
    {
        private SourceMifFile m_source;

        public HandlerMifFile()
        {
        }

        public HandlerMifFile(SourceMifFile source)
        {
            m_source = source;
        }

        public override ISource Source
        {
            get { return m_source; }
            set { m_source = value as SourceMifFile; }
        }

        protected override void ReadFileContent(DataFeatures output)
        {
            MifFileReader reader = new MifFileReader();
            reader.FilePath = m_source.FilePath;
            reader.FileName = m_source.FileName;
            TextFileReader midReader = new TextFileReader();
            string midFile = Path.ChangeExtension(Path.Combine(m_source.FilePath, m_source.FileName), ".mid");
            output.Features = new ItemList();

            reader.OpenFile();
            try
            {
                reader.ReadFileHeader(ref output);
                if (File.Exists(midFile))
                    midReader.Open(midFile);

                for (int i = 0; !AbortRequested; i++)
                {
                    // Each feature is named after the file, without its extension.
                    ItemMember feature = new ItemMember();
                    feature.Name = Path.GetFileNameWithoutExtension(m_source.FileName);
                    reader.ReadRecHeader(ref feature, i);
                    if (reader.ReachedEOF)
                        break;
                    if (midReader.IsFileOpen())
                        ReadMidRow(midReader.ReadNextLine(), reader, feature);
                    reader.ReadRecContent(ref feature, i);
                    output.Features.Add(feature);
                }
                // Without a Bounds clause the layer's extent is the union of its geometries'
                // extents, as for KML.
                if (output.BBox == null)
                    output.BBox = FeatureAnalysis.GetBoundingBox(output.Features);
            }
            finally
            {
                reader.CloseFile();
                if (midReader.IsFileOpen())
                    midReader.Close();
            }
        }

        /// <summary>
        /// Adds one element per column of the header. Quoted values may hold the delimiter (a tab
        /// unless the header names one); integer and decimal columns are parsed, the rest are kept
        /// as text.
        /// </summary>
        private static void ReadMidRow(string row, MifFileReader reader, ItemMember feature)
        {
            if (row == null || reader.MidFields == null)
                return;

            char delimiter = string.IsNullOrEmpty(reader.MidDelimiter) ? '\t' : reader.MidDelimiter[0];
            List<string> values = new List<string>();
            StringBuilder value = new StringBuilder();
            bool quoted = false;
            foreach (char c in row)
            {
                if (c == '"')
                    quoted = !quoted;
                else if (c == delimiter && !quoted)
                {
                    values.Add(value.ToString());
                    value.Length = 0;
                }
                else
                    value.Append(c);
            }
            values.Add(value.ToString());

            for (int i = 0; i < reader.MidFields.Count && i < values.Count; i++)
            {
                TypeCode type = reader.MidFields[i].DataType;
                ItemElement element = new ItemElement();
                element.Name = reader.MidFields[i].Name;
                element.Value = (type == TypeCode.Int32 || type == TypeCode.Double) && values[i].Trim().Length > 0 ?
                    Convert.ChangeType(values[i], type, CultureInfo.InvariantCulture) : values[i];
                element.Parent = feature;
                feature.Items.Add(element);
            }
        }
    }
}
