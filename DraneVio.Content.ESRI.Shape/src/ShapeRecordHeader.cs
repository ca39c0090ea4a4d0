namespace DraneVio.Content.ESRI.Shape
{
    /// <summary>
    /// The shape record header stores the info of the shp file and shx's that are the same
    /// </summary>
    internal struct ShapeRecordHeader
    {
        /// <summary>
        /// Offset and Length hold bytes, already doubled from the 16-bit word counts in the files.
        /// </summary>
        public int Number, Offset, Length;
    }
}
