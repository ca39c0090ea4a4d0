/*
 * Callback type: given a file name, returns an untyped preview object.
 */
namespace Gaia.ExtenderHelper
{
	public delegate object GetPreviewGeoObjectFromFile(string filename);
}
