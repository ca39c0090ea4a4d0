using System;
using DraneVio.Content.Features;

namespace DraneVio.Content
{ // namespace DraneVio.Content

	/// <summary>
	/// Subclasses open the file, read the file header, then read the record header and content for
	/// each index, and close the file. NumberOfRecords is protected, so only subclasses can set the
	/// count.
	/// </summary>
	public abstract class FileReaderBase
	{ // class FileReaderBase
		private String m_fileName;
		private String m_filePath;
		private int m_numberOfRecords;

		/// <summary>
		/// Reads the header and sets the internal properties.
		/// </summary>
		/// <param name="output"></param>
		public abstract void ReadFileHeader(ref DataFeatures output);

		/// <summary>
		/// Fills the given member for the record at index; ref lets the implementation replace the
		/// instance.
		/// </summary>
		public abstract void ReadRecHeader(ref ItemMember output, int index);

		public abstract void ReadRecContent(ref ItemMember output, int index);

		public abstract void OpenFile();

		public abstract void CloseFile();

		public String FileName
		{
			get { return m_fileName; }
			set { m_fileName = value; }
		}

		public String FilePath
		{
			get { return m_filePath; }
			set { m_filePath = value; }
		}

		/* To set/get member variables */

		public int GetNumberOfRecords()
		{
			return NumberOfRecords;
		}

		/// <summary>
		/// Number of records this reader has expected to read
		/// </summary>
		protected int NumberOfRecords
		{
			get { return m_numberOfRecords; }
			set { m_numberOfRecords = value; }
		} // NumberOfRecords

	} // class FileReaderBase

} // namespace DraneVio.Content
