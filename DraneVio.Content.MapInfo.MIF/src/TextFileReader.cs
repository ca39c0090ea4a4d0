using System.IO;

namespace DraneVio.Content.MapInfo.MIF
{
    /// <summary>
    /// Reads a text file line by line. Lines are returned trimmed, blank lines are skipped, and
    /// null is returned once the end of the file is reached.
    /// </summary>
    internal class TextFileReader
    {
        private StreamReader m_reader;
        private bool m_eofReached;
        private int m_currLineNumber;

        public void Open(string fileName)
        {
            this.m_reader = new StreamReader(fileName);
            this.GoToBOF();
        }

        public bool IsFileOpen()
        {
            return this.m_reader != null;
        }

        public void Close()
        {
            this.m_reader.Dispose();
            this.m_reader = null;
        }

        public void GoToBOF()
        {
            this.m_reader.BaseStream.Seek(0, SeekOrigin.Begin);
            this.m_reader.DiscardBufferedData();
            this.m_eofReached = false;
            this.m_currLineNumber = 0;
        }

        public string ReadNextLine()
        {
            string line;
            do
            {
                line = this.m_reader.ReadLine();
                if (line == null)
                {
                    this.m_eofReached = true;
                    return null;
                }
                this.m_currLineNumber++;
                line = line.Trim();
            } while (line.Length == 0);
            return line;
        }

        /// <summary>
        /// True once a read has found no more lines.
        /// </summary>
        public bool EOFReached
        {
            get { return this.m_eofReached; }
        }

        /// <summary>
        /// The number of the line read last, counted from 1 and including blank lines.
        /// </summary>
        public int CurrLineNumber
        {
            get { return this.m_currLineNumber; }
        }
    }
}
