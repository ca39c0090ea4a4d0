/*
 * Holds integer values from a table file header: version, update date, record count and sizes,
 * language and field count.
 */
using System;

namespace DraneVio.Content.ESRI.Shape
{
    internal struct DbfFileHeader
    {
        public int Version,
                    UpdatedYear, UpdatedMonth, UpdatedDay,
                    RecordCount, HeaderSize, RecordSize,
                    LanguageId,
                    FieldCount;
    }
}
