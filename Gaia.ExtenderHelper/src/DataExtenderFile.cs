/*
 * Describes one file type an extender can open: its extensions, a description of them, and a
 * delegate that turns a named file into a preview object.
 */
namespace Gaia.ExtenderHelper
{
	public class DataExtenderFile
	{
		private string[] _fileExtensions;
		private string _fileExtensionDescription;

		public string[] FileExtensions
		{
			get { return _fileExtensions; }
			set { _fileExtensions = value; }
		}

		public string FileExtensionDescription
		{
			get { return _fileExtensionDescription; }
			set { _fileExtensionDescription = value; }
		}

		public GetPreviewGeoObjectFromFile GetPreviewGeoObjectFromFile;
	}
}
