/*
 * Reads a dBASE attribute table record by record and turns each record's fields into named
 * elements of a feature. OpenFile picks the text encoding and opens the stream. ReadFileHeader
 * fills the shared header and field list. Then, for each record, ReadRecHeader must position the
 * stream before ReadRecContent reads the fields in descriptor order. CloseFile resets the record
 * count and releases the stream.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using DraneVio.Content.Features;

namespace DraneVio.Content.ESRI.Shape
{
    /// <summary>
    /// Reads the attribute table (.dbf) of a shape file. Each record adds one element per field to
    /// the record member: numbers as doubles, logicals as booleans, dates as DateTime and the rest
    /// as trimmed text. Text is decoded with the code page the .cpg file names, if there is one.
    /// </summary>
    internal class DbfFileReader : FileReaderBase
    {
        private BinaryReader m_reader;
        private DbfFileHeader m_header;
        private List<FieldInfo> m_fields = new List<FieldInfo>();
        private Encoding m_encoding;

        public override void ReadFileHeader(ref DataFeatures output)
        {
            // Bytes 4 to 11 hold the record count, the header size and the record size; the header
            // size is where the first record starts.
            m_reader.BaseStream.Seek(4, SeekOrigin.Begin);
            m_header.RecordCount = m_reader.ReadInt32();
            m_header.HeaderSize = m_reader.ReadInt16();
            m_header.RecordSize = m_reader.ReadInt16();

            // 32-byte field descriptors follow the 32-byte header, up to a 0x0D terminator.
            m_reader.BaseStream.Seek(32, SeekOrigin.Begin);
            // Cleared so that a second header read does not add the same fields again.
            m_fields.Clear();
            byte[] descriptor;
            while ((descriptor = m_reader.ReadBytes(32))[0] != 0x0D)
            {
                FieldInfo field = new FieldInfo();
                // The name fills up to 11 bytes padded with NULs, so AREA followed by seven NULs
                // becomes AREA.
                field.Name = Encoding.ASCII.GetString(descriptor, 0, 11).Split('\0')[0];
                field.Length = descriptor[16];
                field.Decimals = descriptor[17];
                // Byte 11 is the type letter; any letter other than N, F, L or D, such as C, is
                // kept as text.
                switch ((char)descriptor[11])
                {
                    case 'N':
                    case 'F':
                        field.DataType = TypeCode.Double;
                        break;
                    case 'L':
                        field.DataType = TypeCode.Boolean;
                        break;
                    case 'D':
                        field.DataType = TypeCode.DateTime;
                        break;
                    default:
                        field.DataType = TypeCode.String;
                        break;
                }
                m_fields.Add(field);
            }
            m_header.FieldCount = m_fields.Count;
            NumberOfRecords = m_header.RecordCount;
        }

        /// <summary>
        /// With a 97-byte header and 20-byte records, record 2 starts at 97 + 2 * 20 = 137, so its
        /// first field is at 138. The long cast keeps the offset from overflowing an int on large
        /// tables.
        /// </summary>
        public override void ReadRecHeader(ref ItemMember output, int index)
        {
            // Skips the deletion flag that starts each record.
            m_reader.BaseStream.Seek(m_header.HeaderSize + (long)index * m_header.RecordSize + 1, SeekOrigin.Begin);
        }

        public override void ReadRecContent(ref ItemMember output, int index)
        {
            foreach (FieldInfo field in m_fields)
            {
                // Each field is Length bytes read from where the previous field ended; trimming
                // drops the padding spaces.
                string text = m_encoding.GetString(m_reader.ReadBytes(field.Length)).Trim();
                ItemElement element = new ItemElement();
                element.Name = field.Name;
                switch (field.DataType)
                {
                    case TypeCode.Double:
                        double number;
                        // Parsed with the invariant culture, so a dot is the decimal sign; blank
                        // or unparsable text gives null rather than zero.
                        element.Value = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : null;
                        break;
                    case TypeCode.Boolean:
                        // Only a first character of T, t, Y or y gives true; blank, ? and anything
                        // else give false.
                        element.Value = text.Length > 0 && "TtYy".IndexOf(text[0]) >= 0;
                        break;
                    case TypeCode.DateTime:
                        DateTime date;
                        element.Value = DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : null;
                        break;
                    default:
                        element.Value = text;
                        break;
                }
                element.Parent = output;
                output.Items.Add(element);
            }
        }

        public override void OpenFile()
        {
            string dbfFile = Path.ChangeExtension(Path.Combine(FilePath, FileName), ".dbf");
            string cpgFile = Path.ChangeExtension(dbfFile, ".cpg");
            int codePage;
            string cpg = File.Exists(cpgFile) ? File.ReadAllText(cpgFile).Trim() : null;
            // A .cpg holding a number such as 1252 selects that code page, other text is taken as
            // an encoding name, and with no .cpg the platform default is used.
            m_encoding = cpg == null ? Encoding.Default : int.TryParse(cpg, out codePage) ? Encoding.GetEncoding(codePage) : Encoding.GetEncoding(cpg);
            m_reader = new BinaryReader(File.Open(dbfFile, FileMode.Open, FileAccess.Read, FileShare.Read));
        }

        public override void CloseFile()
        {
            NumberOfRecords = 0;
            if (m_reader != null)
                m_reader.Close();
            m_reader = null;
        }
    }
}
