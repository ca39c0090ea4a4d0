using System.Drawing;

namespace DraneVio.Content
{
    /// <summary>
    /// Interface for a raster source.
    /// <para>This interface is kept so the graphics engine and the applications can set raster specific properties.</para>
    /// </summary>
    public interface ISourceRaster
    {
        /// <summary>
        /// Width in pixels
        /// </summary>
        int Width { get; set; }

        /// <summary>
        /// Height in pixels
        /// </summary>
        int Height { get; set; }

        /// <summary>
        /// Background color of the image resulted after a request
        /// </summary>
        Color BgColor { get; set; }

        /// <summary>
        /// Whether the image result after a request should have a transparent background
        /// </summary>
        bool Transparent { get; set; }

    }
}
