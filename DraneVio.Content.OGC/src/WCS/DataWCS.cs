using System;
using System.IO;
using System.Xml.XPath;
using System.Drawing;
using System.Text;

using DraneVio;
using DraneVio.Geometries;

namespace DraneVio.Content.OGC.WCS
{
    [Serializable()]
	internal class DataWCS : DataRaster
	{
		public DataWCS()
		{
		}

        public virtual string XmlPart { get; set; }
        public string XmlPartHeader { get; set; }
        public string ImagePartHeader { get; set; }

        public override void ClearData()
        {
            base.ClearData();
            XmlPart = null;
            XmlPartHeader = String.Empty;
            ImagePartHeader = String.Empty;
        }

        /// <summary>
        /// Reads a multipart response laid out as boundary, XML part header, XML body, image part
        /// header, then the raw image bytes; parts are split on lines starting with "--wcs", and
        /// blank lines before a boundary are skipped.
        /// </summary>
        public static DataWCS ReadDataFromStream(Stream stream)
        {
            DataWCS rdata = new DataWCS();

            // Latin-1 maps every byte to one char and back, so the image bytes survive the text reader.
            using (TextReader tr = new StreamReader(stream, Encoding.GetEncoding(28591)))
            {
                string s = tr.ReadLine();
                while (s == String.Empty)
                    s = tr.ReadLine();
                // An XML declaration may precede the first boundary, so it is skipped to reach the
                // boundary or exception line.
                if (s.StartsWith("<?xml"))
                    s = tr.ReadLine();

                // The test is greater than zero, so "ExceptionReport" at column 0 of the line is
                // not caught here and fails the boundary check below instead.
                if (s.IndexOf("ExceptionReport") > 0)
                {
                    rdata.ClearData();
                    s += tr.ReadToEnd();
                    MessagesLog.Add(s);
                    throw new DraneVioException("Multipart result error.");
                }
                else if (!s.StartsWith("--wcs"))
                    throw new DraneVioException("Multipart result error.");

                // Each ReadPart call stops at a blank line or the next boundary, so the three
                // parts must be read in this order.
                rdata.XmlPartHeader = ReadPart(tr);
                rdata.XmlPart = ReadPart(tr);
                rdata.ImagePartHeader = ReadPart(tr);

                string rest = tr.ReadToEnd();
                try
                {
                    //write the rest to an in-memory stream
                    MemoryStream ms = new MemoryStream();
                    StreamWriter sw = new StreamWriter(ms, Encoding.GetEncoding(28591));
                    sw.Write(rest);
                    sw.Flush();

                    //make the image from the stream
                    // The image is copied off the memory stream while it is still open, so it no
                    // longer depends on it; GDI+ needs the stream alive for a Bitmap built from it,
                    // and a clone still reads from it.
                    rdata.Map = DataRaster.ReadImage(ms);
                    sw.Close();
                    ms.Close();
                }
                catch
                {
                    // A failed image decode is logged, not thrown, so the caller still gets the
                    // headers and XML part with Map left unset.
                    MessagesLog.Add(String.Format("Could not generate image from response stream."));
                }
            }
            return rdata;
        }

        /// <summary>
        /// Collects lines up to a blank line or boundary line, each ending in "\n", passing over a
        /// boundary line that opens the part; a part made only of blank lines yields an empty string.
        /// </summary>
        private static string ReadPart(TextReader tr)
        {
            string s = "";
            while (true)
            {
                string l = tr.ReadLine();
                if (l != null && l.StartsWith("--wcs") && s.Length == 0)
                    continue;
                if (String.IsNullOrEmpty(l) || l.StartsWith("--wcs"))
                    break;

                s += (l + "\n");
            }
            return s;
        }
	}
}
