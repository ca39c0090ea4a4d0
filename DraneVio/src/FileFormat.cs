/*
 * Pairs a file extension with its MIME type; both stay settable after construction.
 */
using System;

namespace DraneVio
{
    /// <summary>
    /// A file format: its extension and MIME type.
    /// </summary>
    [Serializable]
    public class FileFormat
    {
        private string extension;
        private string mime;

        public FileFormat(string extension, string mime)
        {
            this.extension = extension;
            this.mime = mime;
        }

        /// <summary>
        /// Builds a separate instance from both values of other, so setting a property on one
        /// leaves the other as it was; other must not be null.
        /// </summary>
        public FileFormat(FileFormat other)
            : this(other.Extension, other.Mime)
        {
        }

        public string Extension
        {
            get { return this.extension; }
            set { this.extension = value; }
        }

        public string Mime
        {
            get { return this.mime; }
            set { this.mime = value; }
        }

        /// <summary>
        /// Returns the MIME type only, so displaying a FileFormat shows it rather than the
        /// extension.
        /// </summary>
        public override string ToString()
        {
            return this.mime;
        }
    }
}
