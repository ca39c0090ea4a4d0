/*
 * Serializable DXF file source for HandlerDxfFile, with all members inherited from SourceFileBase.
 */
using System;

using DraneVio.Content.Features;

namespace DraneVio.Content.Autodesk.DXF
{
    [Serializable()]
    public class SourceDxfFile : SourceFileBase
    {
        public SourceDxfFile()
        {
        }
    }
}
