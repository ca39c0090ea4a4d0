namespace DraneVio.Content.ESRI.Shape
{
    /// <summary>
    /// The 100-byte header that the shp file and its shx index both start with.
    /// </summary>
    internal struct ShpShxFileHeader
    {
        public int FileCode, FileLength, Version;
        public EnumShapeType ShapeType;
        public double BBXMin, BBYMin, BBXMax, BBYMax, BBZMin, BBZMax, BBMMin, BBMMax;

        /// <summary>
        /// The two headers agree in all but the file length, which differs between the files.
        /// </summary>
        public static bool AreSimilar(ShpShxFileHeader shp, ShpShxFileHeader shx)
        {
            return shp.FileCode == shx.FileCode && shp.Version == shx.Version && shp.ShapeType == shx.ShapeType &&
                shp.BBXMin == shx.BBXMin && shp.BBYMin == shx.BBYMin && shp.BBXMax == shx.BBXMax && shp.BBYMax == shx.BBYMax &&
                shp.BBZMin == shx.BBZMin && shp.BBZMax == shx.BBZMax && shp.BBMMin == shx.BBMMin && shp.BBMMax == shx.BBMMax;
        }
    }
}
